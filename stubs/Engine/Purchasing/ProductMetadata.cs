// Stand-in for Unity IAP's ProductMetadata: store texts and price; the stand-in store has no price list, so they are plain.
namespace UnityEngine.Purchasing
{
    public class ProductMetadata
    {
        internal ProductMetadata(string title)
        {
            localizedTitle = title;
            localizedDescription = string.Empty;
            isoCurrencyCode = string.Empty;
            localizedPrice = 0m;
        }

        public decimal localizedPrice { get; private set; }

        public string isoCurrencyCode { get; private set; }

        public string localizedDescription { get; private set; }

        public string localizedTitle { get; private set; }
    }
}
