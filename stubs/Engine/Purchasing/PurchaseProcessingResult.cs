// Stand-in for Unity IAP's PurchaseProcessingResult: whether the game finished with a delivered purchase.
namespace UnityEngine.Purchasing
{
    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }
}
