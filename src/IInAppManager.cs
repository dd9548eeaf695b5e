using System;

/// <summary>
/// A store platform that sells the real-money products.
/// </summary>
public interface IInAppManager
{
    void SubscribeProductPurchasedEvent(Action<string> delegat);
    void UnSubscribeProductPurchasedEvent(Action<string> delegat);
    void InitPlatform();
    void PurchaseProduct(string sku);
    void PurchaseConsumableProduct(string sku, string args = null);
    void RestoreCompletedTransactions();
}
