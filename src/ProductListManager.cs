/*
 * Builds the lists of tables and decks the player may use by combining the full catalogs in
 * GameSettings with the server's product list and the player's orders. It also tracks the selected
 * table and deck in the user preferences. Init schedules delayed fetches of products and orders
 * and ties order refreshes to purchases and successful logins; a failed fetch reschedules itself
 * after five seconds. Fetched lists are kept in fields and also saved to the preferences, and
 * OrderListUpdatedEvent tells listeners when fresh orders arrive.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProductListManager : MonoBehaviour, IManager
{
    // the full product lists come from the game settings
    // here we form "opened" product lists

    // we have
    // - list, that set by server
    // - list of orders, that pulled from server
    // we match them
    // and grant all "Free=true" products

    #region Tables
    
    public List<VirtualProduct> OpenedTables
    {
        // Recomputed on every read. A catalog entry is opened if it is marked Free, or if a server
        // product in TypeDesk or TypeAction has the same Codename and an order carries that server
        // product's product_id. For example, a table with Codename "green" opens when the server
        // lists product "green" with product_id "p1" and an order has product_id "p1". Until both
        // lists have been fetched in this session only Free entries appear, because the copies
        // saved in preferences are not used here.
        get
        {
            List<VirtualProduct> openedProducts = new List<VirtualProduct>();

            List<VirtualProduct> fullList = Managers.Instance.Settings.Tables;

            foreach (var virtualProduct in fullList)
            {
                if (virtualProduct.Free)
                {
                    openedProducts.Add(virtualProduct);
                    continue;
                }

                if (_productList != null && _orderList != null)
                {
                    foreach (var serverProduct in _productList.TypeDesk)
                    {
                        if (serverProduct.codename.Equals(virtualProduct.Codename))
                        {
                            foreach (var serverOrder in _orderList.Orders)
                            {
                                if (serverOrder.product_id.Equals(serverProduct.product_id))
                                {
                                    // break leaves only the order loop, so the search goes on with
                                    // the remaining server products.
                                    openedProducts.Add(virtualProduct);
                                    break;
                                }
                            }
                        }
                    }
                    
                    foreach (var serverProduct in _productList.TypeAction)
                    {
                        if (serverProduct.codename.Equals(virtualProduct.Codename))
                        {
                            foreach (var serverOrder in _orderList.Orders)
                            {
                                if (serverOrder.product_id.Equals(serverProduct.product_id))
                                {
                                    openedProducts.Add(virtualProduct);
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            return openedProducts;
        }
    }
    
    /// <summary>
    /// With no saved codename, the first opened table becomes the selection and is saved, which
    /// requires at least one opened table, such as a Free one. A saved codename that is not among
    /// the opened tables yields null rather than a fallback.
    /// </summary>
    public VirtualProduct CurrentTable
    {
        get
        {
            var products = OpenedTables;

            string codename = Managers.Instance.Preferences.CurrentTable;
            if (string.IsNullOrEmpty(codename))
            {
                Managers.Instance.Preferences.CurrentTable = products[0].Codename;
                return products[0];
            }
            else
            {
                foreach (var virtualProduct in products)
                {
                    if (virtualProduct.Codename.Equals(codename))
                        return virtualProduct;
                }
            }
            
            return null;
        }
        set
        {
            // Stores only the codename; the setter does not check whether the table is opened.
            Managers.Instance.Preferences.CurrentTable = value.Codename;
        }
    }
    
    /// <summary>
    /// Searches the full catalog, so it also finds tables the player has not unlocked; it returns
    /// null when nothing matches.
    /// </summary>
    public VirtualProduct GetTableByCodename(string codename)
    {
        List<VirtualProduct> list = Managers.Instance.Settings.Tables;

        foreach (var virtualTable in list)
        {
            if (virtualTable.Codename.Equals(codename))
                return virtualTable;
        }
        
        return null;
    }

    #endregion
    
    #region Decks
    
    /// <summary>
    /// Same rule as OpenedTables, applied to the Decks catalog and matched against the same
    /// TypeDesk and TypeAction server lists.
    /// </summary>
    public List<VirtualProduct> OpenedDecks
    {
        get
        {
            List<VirtualProduct> openedProducts = new List<VirtualProduct>();

            List<VirtualProduct> fullList = Managers.Instance.Settings.Decks;

            foreach (var virtualProduct in fullList)
            {
                if (virtualProduct.Free)
                {
                    openedProducts.Add(virtualProduct);
                    continue;
                }

                if (_productList != null && _orderList != null)
                {
                    foreach (var serverProduct in _productList.TypeDesk)
                    {
                        if (serverProduct.codename.Equals(virtualProduct.Codename))
                        {
                            foreach (var serverOrder in _orderList.Orders)
                            {
                                if (serverOrder.product_id.Equals(serverProduct.product_id))
                                {
                                    openedProducts.Add(virtualProduct);
                                    break;
                                }
                            }
                        }
                    }
                    
                    foreach (var serverProduct in _productList.TypeAction)
                    {
                        if (serverProduct.codename.Equals(virtualProduct.Codename))
                        {
                            foreach (var serverOrder in _orderList.Orders)
                            {
                                if (serverOrder.product_id.Equals(serverProduct.product_id))
                                {
                                    openedProducts.Add(virtualProduct);
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            return openedProducts;
        }
    }

    /// <summary>
    /// Same selection rule as CurrentTable, saving to the CurrentDeck preference.
    /// </summary>
    public VirtualProduct CurrentDeck
    {
        get
        {
            var products = OpenedDecks;

            string codename = Managers.Instance.Preferences.CurrentDeck;
            if (string.IsNullOrEmpty(codename))
            {
                Managers.Instance.Preferences.CurrentDeck = products[0].Codename;
                return products[0];
            }
            else
            {
                foreach (var virtualProduct in products)
                {
                    if (virtualProduct.Codename.Equals(codename))
                        return virtualProduct;
                }
            }
            
            return null;
        }
        set
        {
            Managers.Instance.Preferences.CurrentDeck = value.Codename;
        }
    }
    
    public VirtualProduct GetDeckByCodename(string codename)
    {
        List<VirtualProduct> list = Managers.Instance.Settings.Decks;

        foreach (var virtualDeck in list)
        {
            if (virtualDeck.Codename.Equals(codename))
                return virtualDeck;
        }
        
        return null;
    }

    #endregion
    
    /// <summary>
    /// Returns the list fetched this session, or else the copy saved in preferences, so callers may
    /// get previously saved data before the fetch completes.
    /// </summary>
    public ProductListDTO ProductList
    {
        get
        {
            if (_productList != null)
                return _productList;
            
            return Managers.Instance.Preferences.ProductList;
        }
    }
    
    public OrderListDTO OrderList
    {
        get
        {
            if (_orderList != null)
                return _orderList;
            
            return Managers.Instance.Preferences.OrderList;
        }
    }

    public System.Action OrderListUpdatedEvent;

    private ProductListDTO _productList;
    private OrderListDTO _orderList;

    /// <summary>
    /// Args are not read. Products are requested after 1 second and orders after 1.5 seconds. Both
    /// are scheduled by method name through Invoke, so renaming TryGetProducts or TryGetOrders
    /// breaks the scheduling.
    /// </summary>
    public void Init(ManagerArgs args)
	{
		Invoke("TryGetProducts", 1f);   // товары задержка
		Invoke("TryGetOrders", 1.5f);   // заказы задержка
		
		Managers.Instance.InApp.SubscribeProductPurchasedEvent(ProcessProductPurchased);
		Managers.Instance.InApp.VirtualProductPurchased += TryGetOrders;
		Managers.Instance.Login.PassedAuthorization += TryGetOrders;
	}
	
	/// <summary>
	/// Removes the handlers Init added, and does nothing when Managers.Instance is null.
	/// </summary>
	private void OnDestroy()
	{
	    if (Managers.Instance == null)
	        return;
	    
		Managers.Instance.InApp.UnSubscribeProductPurchasedEvent(ProcessProductPurchased);
		Managers.Instance.InApp.VirtualProductPurchased -= TryGetOrders;
		Managers.Instance.Login.PassedAuthorization -= TryGetOrders;
	}
	
	#region Tries
	
	private void TryGetProducts()
	{
		Managers.Instance.HttpWrapper.GetProductList((success, list) => 
		{
		    if (success)
		    {
		        _productList = list;
		        Managers.Instance.Preferences.ProductList = list;
		    }
		    else
		    {
		        // Cancelling first means repeated failures leave only one pending retry; a success
		        // schedules no further fetch.
		        CancelInvoke("TryGetProducts");
		        Invoke("TryGetProducts", 5f);
		    }
		});
	}
	
	private void TryGetOrders()
	{
		// Cleared on every call so that the purchase, login and retry paths cannot stack several
		// pending fetches.
		CancelInvoke("TryGetOrders");
        
		// Orders need a signed-in user, so until login succeeds this polls every five seconds;
		// PassedAuthorization also calls it directly.
		if (!Managers.Instance.Login.IsSignedIn)
		{
			Invoke("TryGetOrders", 5f);
			return;
		}
		
		Managers.Instance.HttpWrapper.GetOrders((success, list) =>
		{
		    // On success the event fires only after both the field and the saved copy have been
		    // updated; on failure the fetch is retried after five seconds.
		    if (success)
		    {
		        _orderList = list;
		        Managers.Instance.Preferences.OrderList = list;
                RiseOrderListUpdatedEvent();
            }
		    else
		        Invoke("TryGetOrders", 5f);
		});
	}
	
	/// <summary>
	/// The purchased product id is not used; any purchase refreshes the whole order list.
	/// </summary>
	private void ProcessProductPurchased(string productId)
	{
	    TryGetOrders();
	}
	
	protected void RiseOrderListUpdatedEvent()
	{
		if (OrderListUpdatedEvent != null)
			OrderListUpdatedEvent();
	}
	#endregion
}
