// Stand-in for the store behind Unity IAP: a billing service that prices products from its list (prices.csv) and answers every purchase unpaid unless a test armed a payment.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    internal sealed class BillingStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        private static readonly JsonSerializerOptions _receiptJson = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        private readonly IStoreListener _listener;
        private readonly HashSet<Product> _pending = new HashSet<Product>();

        internal BillingStore(IStoreListener listener, IEnumerable<ProductDefinition> definitions)
        {
            _listener = listener;
            Dictionary<string, ProductMetadata> prices = ReadPrices();
            var products = new List<Product>();
            foreach (ProductDefinition definition in definitions)
            {
                products.Add(new Product(definition, prices.GetValueOrDefault(definition.id) ?? new ProductMetadata(definition.id, 0m, string.Empty)));
            }
            this.products = new ProductCollection(products.ToArray());
        }

        public ProductCollection products { get; private set; }

        public void InitiatePurchase(Product product)
        {
            if (product == null)
            {
                return;
            }
            string purchaseToken = StoreTestHooks.TakePayment();
            if (purchaseToken == null)
            {
                Host.Enqueue(() => _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
                return;
            }
            product.receipt = GoogleReceipt(product.definition.id, purchaseToken);
            _pending.Add(product);
            // Here a purchase left pending is only tracked and is never delivered again, whereas
            // Unity IAP hands unconfirmed purchases to ProcessPurchase again on a later start.
            Host.Enqueue(() =>
            {
                if (_listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete)
                {
                    _pending.Remove(product);
                }
            });
        }

        public void ConfirmPendingPurchase(Product product)
        {
            if (product != null)
            {
                _pending.Remove(product);
            }
        }

        public T GetExtension<T>()
        {
            return this is T extension ? extension : default(T);
        }

        // Nothing was bought through an Apple account here, so a restore finds nothing and succeeds.
        public void RestoreTransactions(System.Action<bool> callback)
        {
            if (callback != null)
            {
                Host.Enqueue(() => callback(true));
            }
        }

        // The store's price list: a header line, then product id, price and currency a line.
        private static Dictionary<string, ProductMetadata> ReadPrices()
        {
            var prices = new Dictionary<string, ProductMetadata>();
            using (StreamReader reader = new StreamReader(typeof(BillingStore).Assembly.GetManifestResourceStream("UnityEngine.Purchasing.prices.csv")))
            {
                string[] lines = reader.ReadToEnd().Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
                foreach (string line in lines.Skip(1))
                {
                    string[] fields = line.Split(',');
                    prices[fields[0]] = new ProductMetadata(fields[0], decimal.Parse(fields[1], CultureInfo.InvariantCulture), fields[2]);
                }
            }
            return prices;
        }

        // Unity IAP's Google Play receipt: Payload holds a JSON string whose "json" member is the purchase data, itself a JSON string.
        private static string GoogleReceipt(string productId, string purchaseToken)
        {
            string purchase = JsonSerializer.Serialize(new Dictionary<string, object>
            {
                { "orderId", "GPA." + purchaseToken },
                { "productId", productId },
                { "purchaseState", 0 },
                { "purchaseToken", purchaseToken }
            }, _receiptJson);
            // The signature is left empty, while real Google Play receipts carry a signature of
            // the purchase data.
            string payload = JsonSerializer.Serialize(new Dictionary<string, string>
            {
                { "json", purchase },
                { "signature", string.Empty }
            }, _receiptJson);
            return JsonSerializer.Serialize(new Dictionary<string, string>
            {
                { "Store", "GooglePlay" },
                { "TransactionID", purchaseToken },
                { "Payload", payload }
            }, _receiptJson);
        }
    }
}
