/*
 * Implements the in-app purchase interface with its own purchased-product event. Handlers are
 * added or removed by delegate, and RiseProductPurchasedEvent forwards a product id to all of
 * them.
 */
using System;
using UnityEngine;

public class IOSInAppManager : MonoBehaviour, IInAppManager {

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
    /// Raising with no subscribers does nothing instead of throwing.
    /// </summary>
    protected void RiseProductPurchasedEvent(string productId)
    {
        if (_productPurchasedEvent != null)
        {
            _productPurchasedEvent(productId);
        }
    }

    public void InitPlatform() { }

    public void PurchaseProduct(String productId) {          }

    public void PurchaseConsumableProduct(String productId, String args = null) {              }

    public void RestoreCompletedTransactions() {       }
}
