/*
 * Drives a fixed list of table cells. On the first enable, each cell is bound once to the table
 * matching its codename, with Install and Buy as callbacks. After that, every enable and every
 * OrderListUpdatedEvent recomputes which cell is installed, opened or closed. Install makes the
 * chosen table current and redraws the list. Buy passes the codename to the in-app purchase
 * service with a quantity of 1. The handler is added on enable and removed on disable, so a hidden
 * panel gets no updates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TableControl : MonoBehaviour {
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
      item.Initialize(Managers.Instance.ProductList.GetTableByCodename(item.Codename), null, 
        Install, Buy);
    }
    
    _initialized = true;
  }

  public void UpdateListState() {
    var currentTable = Managers.Instance.ProductList.CurrentTable;
    var openedTables = Managers.Instance.ProductList.OpenedTables;
    foreach (var item in items) {
      // The current table is checked first, so it shows as installed whether or not it is also in
      // the opened list.
      if (item.Codename.Equals(currentTable.Codename)) {
        item.SetState(VirtualProductView.ItemState.installed);
      } else {
        var open = false;
        foreach (var table in openedTables) {
          if (table.Codename.Equals(item.Codename)) {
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
    Debug.Log("Install table: " + product.Codename);
    Managers.Instance.ProductList.CurrentTable = product;
    UpdateListState();
  }

  public void Buy(VirtualProduct product) {
    Managers.Instance.InApp.PurchaseVirtualProduct(product.Codename, 1);
  }
}
