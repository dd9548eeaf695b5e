/*
 * Acts as the entry point that game code uses for purchases. Init must run first: it adds a
 * Purchaser component and initializes it, and later purchase, restore and subscribe calls forward
 * to that component. Virtual-currency purchases go to the game server instead and report through
 * VirtualProductPurchased.
 */
using System;
using UnityEngine;



public class InAppManager : MonoBehaviour, IInAppManager,  IManager
{
    public Action VirtualProductPurchased;

    /// <summary>
    /// Stays null until InitPlatform runs, so any forwarding call made before Init throws.
    /// </summary>
    public IInAppManager ConcreteManager;

    public void Init(ManagerArgs args)
    {
        InitPlatform();
    }

    public void SubscribeProductPurchasedEvent(Action<string> delegat)
    {
        ConcreteManager.SubscribeProductPurchasedEvent(delegat);
    }

    public void UnSubscribeProductPurchasedEvent(Action<string> delegat)
    {
        ConcreteManager.UnSubscribeProductPurchasedEvent(delegat);
    }

    public void InitPlatform() {
        ConcreteManager = gameObject.AddComponent<Purchaser>();
        if (ConcreteManager == null)
        {
            ConcreteManager = gameObject.AddComponent<GoogleInAppManager>();
        }
        ConcreteManager.InitPlatform();
    }

    /// <summary>
    /// The server decides whether the purchase succeeds. On failure, tab selects which shop tab
    /// opens, so the player can buy what was missing. It defaults to 1.
    /// </summary>
    public void PurchaseVirtualProduct(string codename, int tab = 1)
    {
        Singleton<Managers>.Instance.HttpWrapper.PurchaseVirtualProduct(codename, (bool success, string responce) =>
            {
                if (success)
                {
                    RiseVirtualProductPurchasedEvent();
                }
                else
                {
                    // A null response is logged as an empty string.
                    Debug.Log("Error. PurchaseVirtualProduct: >" + codename + "<, responce: " + ((responce != null)?responce:string.Empty));
                    PopupShopArgs args = new PopupShopArgs();
                    args.Tab = tab;
                    PopupController.instance.ShowPopup(PopupType.Shop, args);
                }
            });
    }

    public void PurchaseProduct(String sku) {
        ConcreteManager.PurchaseProduct(sku);
    }

    public void PurchaseConsumableProduct(String sku, String args = null) {
        ConcreteManager.PurchaseConsumableProduct(sku, args);
    }

    public void RestoreCompletedTransactions() {
        ConcreteManager.RestoreCompletedTransactions();
    }

    protected void RiseVirtualProductPurchasedEvent()
    {
        if (VirtualProductPurchased != null)
        {
            VirtualProductPurchased();
        }
    }
}
