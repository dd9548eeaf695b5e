// Stand-in for Unity IAP's UnityPurchasing: starts the stand-in billing service with the registered products.
namespace UnityEngine.Purchasing
{
    public abstract class UnityPurchasing
    {
        // Answers on the frame thread, as the store answers asynchronously.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.Products.Count == 0)
            {
                Host.Enqueue(() => listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable));
                return;
            }
            var store = new BillingStore(listener, builder.Products);
            Host.Enqueue(() => listener.OnInitialized(store, store));
        }
    }
}
