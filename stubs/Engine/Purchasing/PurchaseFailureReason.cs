// Stand-in for Unity IAP's PurchaseFailureReason: why a purchase did not go through.
namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason
    {
        PaymentDeclined,
        DuplicateTransaction
    }
}
