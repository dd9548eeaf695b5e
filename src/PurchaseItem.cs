/*
 * Binds a shop button to one product id: on enable it shows the stored price, and its button
 * handlers forward to the InApp manager.
 */
using UnityEngine;
using TMPro;

public class PurchaseItem : MonoBehaviour {

    public string ProductId;
    public TextMeshProUGUI CostLabel;
    public string PriceFormat = "{0} {1}";

    void OnEnable() {
        if (CostLabel != null)
        {
            SkusStorage.SkuInfo skuInfo = SkusStorage.GetSkuInfo(ProductId);
            // An unknown id returns a default SkuInfo with null price and currency, so the default
            // format prints a single space.
            CostLabel.text = string.Format(PriceFormat, skuInfo.price, skuInfo.priceCurrencyCode);
        }
    }

    public void PurchuseProduct()
    {
        Singleton<Managers>.Instance.InApp.PurchaseProduct(ProductId);
    }

    public void PurchuseConsumableProduct()
    {
        // No extra args are passed, so for eat_score or recover_promo Purchaser leaves the
        // purchase pending.
        Singleton<Managers>.Instance.InApp.PurchaseConsumableProduct(ProductId);
    }

    public void RestoreCompletedTransactions()
    {
        Singleton<Managers>.Instance.InApp.RestoreCompletedTransactions();
    }
}
