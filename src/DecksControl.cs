/*
 * Drives a fixed list of deck cells. On the first enable, each cell is bound once to the deck
 * matching its codename, with Install and Buy as callbacks. After that, every enable and every
 * OrderListUpdatedEvent recomputes which cell is installed, opened or closed. Install makes the
 * chosen deck current and redraws the list. Buy passes the codename to the in-app purchase service
 * with a quantity of 1. The handler is added on enable and removed on disable, so a hidden panel
 * gets no updates.
 */
using System.Collections.Generic;
using UnityEngine;

public class DecksControl : MonoBehaviour {
  public List<VirtualProductView> items;

  private bool _initialized = false;
  
  void OnEnable() {
    Initialize();
    UpdateListState();
    Managers.Instance.ProductList.OrderListUpdatedEvent += UpdateListState;
  }

  private void OnDisable() {
    Managers.Instance.ProductList.OrderListUpdatedEvent -= UpdateListState;
  }

  public void Initialize() {
    // Guard so repeated OnEnable calls do not rebind the cells.
    if (_initialized) {
      return;
    }
    foreach (var item in items) {
      item.Initialize(Managers.Instance.ProductList.GetDeckByCodename(item.Codename), null, 
        Install, Buy);
    }

    _initialized = true;
  }

  public void UpdateListState() {
    var currentDeck = Managers.Instance.ProductList.CurrentDeck;
    var openDecks = Managers.Instance.ProductList.OpenedDecks;
    foreach (var item in items) {
      var codename = item.Codename;
      // The current deck is checked first, so it shows as installed whether or not it is also in
      // the opened list.
      if (codename.Equals(currentDeck.Codename)) {
        item.SetState(VirtualProductView.ItemState.installed);
      } else {
        var open = false;
        foreach (var deck in openDecks) {
          if (deck.Codename.Equals(codename)) {
            item.SetState(VirtualProductView.ItemState.opened);
            open = true;
            break;
          } 
        }
        if (!open) {
          item.SetState(VirtualProductView.ItemState.closed);    
        }
      }
    }
  }

  public void Install(VirtualProduct product) {
    Debug.Log("Install deck: " + product.Codename);
    Managers.Instance.ProductList.CurrentDeck = product;
    UpdateListState();
  }

  public void Buy(VirtualProduct product) {
    Managers.Instance.InApp.PurchaseVirtualProduct(product.Codename, 1);
  }
}
