/*
 * Caches the display data for store products: id, localized price, currency, description and
 * title. SetUnityProducts replaces the cache from Unity IAP products and also saves it to
 * Preferences. GetSkuInfo fills an empty cache from Preferences, or from a built-in list when
 * nothing is stored, then looks up one id.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class SkusStorage : MonoBehaviour
{
    /// <summary>
    /// Null until SetUnityProducts or the first GetSkuInfo fills it. It is static, so all callers
    /// share it.
    /// </summary>
    private static List<SkuInfo> _skusInfo;

    public struct SkuInfo
    {
        public string productId;
        public string price;
        public string priceCurrencyCode;
        public string description;
        public string title;
    }
    
    public static void SetUnityProducts(Product[] products)
    {
        List<SkuInfo> skusList = new List<SkuInfo>();
        foreach (Product p in products) {
            SkusStorage.SkuInfo skuInfo;
            skuInfo = new SkuInfo();
            skuInfo.productId = p.definition.id;
            // The price is converted from the store's decimal value with ToString, so its format
            // follows the current culture.
            skuInfo.price = p.metadata.localizedPrice.ToString();
            skuInfo.priceCurrencyCode = p.metadata.isoCurrencyCode;
            skuInfo.description = p.metadata.localizedDescription;
            skuInfo.title = p.metadata.localizedTitle;
            skusList.Add(skuInfo);
        }
        // Saving the list lets a later session show prices before the store finishes initializing.
        Singleton<Managers>.Instance.Preferences.SkusList = skusList;
        _skusInfo = skusList;
    }

    /// <summary>
    /// A linear search that returns the first match. When no id matches, it returns a default
    /// SkuInfo with all fields null.
    /// </summary>
    public static SkuInfo GetSkuInfo(string productId) {
        if (_skusInfo == null) {
            if (Singleton<Managers>.Instance.Preferences.IsSkusListExist)
            {
                _skusInfo = Singleton<Managers>.Instance.Preferences.SkusList;
            }
            else
            {
                // The built-in list is kept in the cache until SetUnityProducts replaces it.
                // Preferences are not checked again.
                _skusInfo = LoadDebugProductList();
            }
        }
        foreach (var sku in _skusInfo) {
            if (sku.productId.Equals(productId)) {
                return sku;
            }
        }
        return new SkuInfo();
    }

    /// <summary>
    /// Builds fixed sample entries. It is used only when no list is cached or stored.
    /// </summary>
    private static List<SkuInfo> LoadDebugProductList()
    {
        List<SkuInfo> skusList = new List<SkuInfo>();
        SkuInfo skuInfo;

        skuInfo = new SkuInfo();
        skuInfo.productId = "coins_small_pack";
        skuInfo.price = "55";
        skuInfo.priceCurrencyCode = "руб.";
        skuInfo.description = "пакет монеток";
        skuInfo.title = "Coins Small Pack";
        skusList.Add(skuInfo);

        skuInfo = new SkuInfo();
        skuInfo.productId = "chips_small_pack";
        skuInfo.price = "79";
        skuInfo.priceCurrencyCode = "руб.";
        skuInfo.description = "пакет фишек";
        skuInfo.title = "Chips Small Pack";
        skusList.Add(skuInfo);

        skuInfo = new SkuInfo();
        skuInfo.productId = "chips_medium_pack";
        skuInfo.price = "79";
        skuInfo.priceCurrencyCode = "руб.";
        skuInfo.description = "пакет фишек";
        skuInfo.title = "Chips Medium Pack";
        skusList.Add(skuInfo);


        skuInfo = new SkuInfo();
        skuInfo.productId = "premium_profile";
        skuInfo.price = "129";
        skuInfo.priceCurrencyCode = "руб.";
        skuInfo.description = "Премиум профиль";
        skuInfo.title = "Premium Profile";
        skusList.Add(skuInfo);

        skuInfo = new SkuInfo();
        skuInfo.productId = "vip_profile";
        skuInfo.price = "299";
        skuInfo.priceCurrencyCode = "руб.";
        skuInfo.description = "VIP профиль";
        skuInfo.title = "VIP profile";
        skusList.Add(skuInfo);

        skuInfo = new SkuInfo();
        skuInfo.productId = "eat_score";
        skuInfo.price = "29";
        skuInfo.priceCurrencyCode = "руб.";
        skuInfo.description = "скушать лист счета";
        skuInfo.title = "Eat Score";
        skusList.Add(skuInfo);

        skuInfo = new SkuInfo();
        skuInfo.productId = "coffee_cup";
        skuInfo.price = "29";
        skuInfo.priceCurrencyCode = "руб.";
        skuInfo.description = "чашка кофе";
        skuInfo.title = "Coffee cup";
        skusList.Add(skuInfo);

        return skusList;
    }
}
