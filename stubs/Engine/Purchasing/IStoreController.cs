// Stand-in for Unity IAP's IStoreController: the initialised store's products and purchase calls.
namespace UnityEngine.Purchasing
{
    public interface IStoreController
    {
        ProductCollection products { get; }

        void InitiatePurchase(Product product);

        void ConfirmPendingPurchase(Product product);
    }
}
