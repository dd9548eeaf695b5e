// Test hook of the stand-in billing service: the only way a purchase is ever paid.
namespace UnityEngine.Purchasing
{
    public static class StoreTestHooks
    {
        private static readonly object _lock = new object();
        private static string _nextPurchaseToken;

        // Arms the store to pay the next purchase with a Google receipt carrying this token; null disarms it.
        public static void PayNextPurchase(string purchaseToken)
        {
            lock (_lock)
            {
                _nextPurchaseToken = purchaseToken;
            }
        }

        internal static string TakePayment()
        {
            lock (_lock)
            {
                string token = _nextPurchaseToken;
                _nextPurchaseToken = null;
                return token;
            }
        }
    }
}
