// Stand-in for Unity IAP's ProductMetadata: the store's price and currency of a product; its texts are plain.
namespace UnityEngine.Purchasing
{
    public class ProductMetadata
    {
        internal ProductMetadata(string title, decimal price, string currencyCode)
        {
            localizedTitle = title;
            localizedDescription = string.Empty;
            isoCurrencyCode = currencyCode;
            localizedPrice = price;
        }

        public decimal localizedPrice { get; private set; }

        public string isoCurrencyCode { get; private set; }

        public string localizedDescription { get; private set; }

        public string localizedTitle { get; private set; }
    }
}
