/*
 * One shop cell for a virtual product. Initialize fills the name, description and optional preview
 * from the product and stores the install, buy and optional uninstall callbacks. SetState then
 * chooses which buttons and labels are visible. The button handlers pass the bound product to the
 * stored callback and do nothing when it is null. Initialize must run before SetState or the
 * handlers, since both read the stored product.
 */
using System;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class VirtualProductView : MonoBehaviour {
  public string Codename;
  
  public TextMeshProUGUI ScreenName;
  public TextMeshProUGUI Description;
  public GameObject BuyButton;
  public GameObject InstallButton;
  public GameObject InstalledLabel;
  public GameObject UnavailableLabel;
  public GameObject PriceLabel;
  public Image Preview;
  public Image Backgound;
  
  public Sprite ActiveCellBackgound;
  public Sprite CellBackgound;
  
  /// <summary>
  /// closed shows the buy button and price, opened shows install, and installed shows the installed
  /// label with the active background.
  /// </summary>
  public enum ItemState {
    closed,
    opened,
    installed
  }

  private Action<VirtualProduct> _install;
  private Action<VirtualProduct> _uninstall;
  private Action<VirtualProduct> _buy;

  private VirtualProduct _product;
  
  public void Initialize(VirtualProduct product, string[] descriptionDetails, Action<VirtualProduct> install, 
    Action<VirtualProduct> buy, Action<VirtualProduct> uninstall = null) {
    
    _product = product;
    _install = install;
    _uninstall = uninstall;
    _buy = buy;
    
    ScreenName.text = product.ScreenNameRus;
    // With details, the description is used as a format string: a description containing {0},
    // given details of one element, gets that element substituted.
    Description.text = descriptionDetails == null ? product.DescriptionRus : string.Format(product.DescriptionRus, descriptionDetails);
    if (Preview != null) {
      Preview.sprite = product.Sprite;
    }
  }

  public void SetState(ItemState state) {
    // An unavailable product overrides every state: only the unavailable label stays, with the
    // normal background.
    if (!_product.IsAvailable) {
      BuyButton.SetActive(false);
      InstallButton.SetActive(false);
      InstalledLabel.SetActive(false);
      PriceLabel.SetActive(false);
      // UnavailableLabel, Backgound and Preview are optional and are checked for null before use.
      if (UnavailableLabel != null) {
        UnavailableLabel.SetActive(true);
      }
      if (Backgound != null) {
        Backgound.sprite = CellBackgound;
      }
      return;
    }

    switch (state) {
      case ItemState.opened:
        BuyButton.SetActive(false);
        InstallButton.SetActive(true);
        InstalledLabel.SetActive(false);
        PriceLabel.SetActive(false);
        if (UnavailableLabel != null) {
          UnavailableLabel.SetActive(false);
        }
        if (Backgound != null) {
          Backgound.sprite = CellBackgound;
        }
        break;
      case ItemState.closed:
        BuyButton.SetActive(true);
        InstallButton.SetActive(false);
        InstalledLabel.SetActive(false);
        PriceLabel.SetActive(true);
        if (UnavailableLabel != null) {
          UnavailableLabel.SetActive(false);
        }
        if (Backgound != null) {
          Backgound.sprite = CellBackgound;
        }
        break;
      case ItemState.installed:
        BuyButton.SetActive(false);
        InstallButton.SetActive(false);
        InstalledLabel.SetActive(true);
        PriceLabel.SetActive(false);
        if (UnavailableLabel != null) {
          UnavailableLabel.SetActive(false);
        }
        if (Backgound != null) {
          Backgound.sprite = ActiveCellBackgound;
        }
        break;
    }
  }

  public void Install() {
    if (_install != null) {
      _install.Invoke(_product);
    }
  }

  public void Uninstall() {
    if (_uninstall != null) {
      _uninstall.Invoke(_product);
    }
  }

  public void Buy() {
    if (_buy != null) {
      _buy.Invoke(_product);
    }
  }
}
