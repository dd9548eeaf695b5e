// Stand-in for Unity IAP's InitializationFailureReason: why the store could not start.
namespace UnityEngine.Purchasing
{
    public enum InitializationFailureReason
    {
        NoProductsAvailable
    }
}
