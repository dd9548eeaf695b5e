/*
 * Implements the in-app purchase interface with its own purchased-product event: callers add or
 * remove handlers that take a product id, and RiseProductPurchasedEvent passes one id to every
 * attached handler.
 */
using System;
using UnityEngine;

public class GoogleInAppManager : MonoBehaviour, IInAppManager {

    public void SubscribeProductPurchasedEvent(Action<string> delegat)
    {
        _productPurchasedEvent += delegat;
    }

    public void UnSubscribeProductPurchasedEvent(Action<string> delegat)
    {
        _productPurchasedEvent -= delegat;
    }

    private Action<string> _productPurchasedEvent;

    /// <summary>
    /// The null check keeps a raise with no subscribers from throwing a NullReferenceException.
    /// </summary>
    protected void RiseProductPurchasedEvent(string productId)
    {
        if (_productPurchasedEvent != null)
        {
            _productPurchasedEvent(productId);
        }
    }

    public void InitPlatform() {
        string key = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
    }

    public void PurchaseProduct(String sku) {
    }

    public void PurchaseConsumableProduct(string sku, string args = null)
    {
    }

    public void RestoreCompletedTransactions()  {      }
}
