/*
 * Connects Unity IAP to the game server. InitPlatform registers the product catalog. OnInitialized
 * then stores the store controller and passes product metadata to SkusStorage. Purchases go
 * through BuyProductID to the store, and the store answers in ProcessPurchase or OnPurchaseFailed.
 * Both read the Google purchase token from the receipt and send it with _lastArgs to the server.
 * When the server reports success, consumables are confirmed and the product id is raised to
 * subscribers.
 */
using System;
using UnityEngine.Purchasing;
using UnityEngine;
using SimpleJSON;

public class Purchaser : MonoBehaviour, IStoreListener, IInAppManager
{

    /// <summary>
    /// These fields are static, so all Purchaser components share one initialized store. Both are
    /// set only in OnInitialized.
    /// </summary>
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    public void SubscribeProductPurchasedEvent(Action<string> delegat)
    {
        _productPurchasedEvent += delegat;
    }

    public void UnSubscribeProductPurchasedEvent(Action<string> delegat)
    {
        _productPurchasedEvent -= delegat;
    }

    private Action<string> _productPurchasedEvent;

    /// <summary>
    /// Raised only from the server success callbacks, never straight from the store.
    /// </summary>
    protected void RiseProductPurchasedEvent(string productId)
    {
        if (_productPurchasedEvent != null)
        {
            _productPurchasedEvent(productId);
        }
    }

    /// <summary>
    /// Skips initialization once a controller exists, so repeated calls after success do nothing.
    /// </summary>
    public void InitPlatform() {
        if (m_StoreController == null) {
            InitializePurchasing();
        }
    }

    public void PurchaseProduct(String productId) {
        BuyProductID(productId);
    }

    /// <summary>
    /// Extra data for the next consumable purchase; it is kept only for eat_score and recover_promo,
    /// and cleared by other products.
    /// </summary>
    private string _lastArgs;
    public void PurchaseConsumableProduct(String productId, String args = null) {
        // Stored before the purchase starts, because ProcessPurchase runs later and reads it from
        // this field.
        _lastArgs = args;
        BuyProductID(productId);
    }




    #pragma warning disable 0618
    /// <summary>
    /// Returns at once when already initialized. Otherwise it builds the catalog, and the id
    /// strings must match the store's product ids.
    /// </summary>
    public void InitializePurchasing() 
    {
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        // With ConsumeAllProducts set, these five ids are registered as consumable. Otherwise all
        // of them except vip_profile are non-consumable; vip_profile is consumable in both
        // branches.
        if (Singleton<Managers>.Instance.Settings.ConsumeAllProducts)
        {
            builder.AddProduct("full_version", ProductType.Consumable);
            builder.AddProduct("premium_profile", ProductType.Consumable);
            builder.AddProduct("vip_profile", ProductType.Consumable);
            builder.AddProduct("club_profile", ProductType.Consumable);
            builder.AddProduct("table_sand", ProductType.Consumable);
        }
        else
        {
            builder.AddProduct("full_version", ProductType.NonConsumable);
            builder.AddProduct("premium_profile", ProductType.NonConsumable);
            builder.AddProduct("vip_profile", ProductType.Consumable);
            builder.AddProduct("club_profile", ProductType.NonConsumable);
            builder.AddProduct("table_sand", ProductType.NonConsumable);
        }

        // These ids are consumable in both modes.
        builder.AddProduct("coffee_cup", ProductType.Consumable);
        builder.AddProduct("eat_score", ProductType.Consumable);
        builder.AddProduct("recover_promo", ProductType.Consumable);
        builder.AddProduct("coins_pack_01", ProductType.Consumable);
        builder.AddProduct("coins_pack_02", ProductType.Consumable);
        builder.AddProduct("coins_pack_03", ProductType.Consumable);
        builder.AddProduct("coins_pack_04", ProductType.Consumable);
        builder.AddProduct("coins_pack_05", ProductType.Consumable);
        builder.AddProduct("coins_pack_06", ProductType.Consumable);
        builder.AddProduct("chips_pack_01", ProductType.Consumable);
        builder.AddProduct("chips_pack_02", ProductType.Consumable);
        builder.AddProduct("chips_pack_03", ProductType.Consumable);
        builder.AddProduct("chips_pack_04", ProductType.Consumable);
        builder.AddProduct("chips_pack_05", ProductType.Consumable);
        builder.AddProduct("chips_pack_06", ProductType.Consumable);
        builder.AddProduct("booster_multiply_1", ProductType.Consumable);
        builder.AddProduct("booster_multiply_2", ProductType.Consumable);
        builder.AddProduct("booster_multiply_3", ProductType.Consumable);
        builder.AddProduct("booster_protection_loose", ProductType.Consumable);
        builder.AddProduct("booster_protection_promo", ProductType.Consumable);
        builder.AddProduct("booster_bot_assistant", ProductType.Consumable);
        builder.AddProduct("booster_iddqd", ProductType.Consumable);

        // Initialization is asynchronous. The result arrives through OnInitialized or
        // OnInitializeFailed on this object.
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    /// <summary>
    /// When the store is not initialized, this starts initialization but does not queue the
    /// requested product, so the caller must ask again later.
    /// </summary>
    private void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            // WithID returns null for an id that was not registered in InitializePurchasing.
            Product product = m_StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }

        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
            InitializePurchasing();
        }
    }

    /// <summary>
    /// Only iPhone and macOS players call the Apple restore. Its callback only logs the result, and
    /// other platforms just log a failure.
    /// </summary>
    public void RestoreCompletedTransactions()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            apple.RestoreTransactions((result) => {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }


    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
        // Product metadata is copied here, so SkusStorage also saves it to Preferences for later
        // sessions.
        SkusStorage.SetUnityProducts(m_StoreController.products.all);
    }


    /// <summary>
    /// The controller stays null, so the next BuyProductID call tries to initialize again.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    /// <summary>
    /// Default purchase processor, work for most servers
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Returning Pending leaves the transaction unfinished, so the store can deliver it again
        // later.
        if (!args.purchasedProduct.hasReceipt)
        {
            return PurchaseProcessingResult.Pending;
        }

        // Purchases are not credited while signed out, so they stay pending until sign-in.
        if (!Singleton<Managers>.Instance.Login.IsSignedIn)
        {
            return PurchaseProcessingResult.Pending;
        }

        // In this mode the purchase completes locally, without the server call or the purchased
        // event.
        if (Singleton<Managers>.Instance.Settings.ConsumeAllProducts)
        {
            return PurchaseProcessingResult.Complete;
        }

        // The token is nested three levels deep. The unified receipt's Payload string is JSON, its
        // json field is JSON again, and purchaseToken sits inside that.
        JSONNode receiptJson = JSONNode.Parse(args.purchasedProduct.receipt);
        JSONNode payloadJson = JSONNode.Parse(receiptJson["Payload"].Value);
        JSONNode jsonJson = JSONNode.Parse(payloadJson["json"].Value);
        string purchaseToken = jsonJson["purchaseToken"].Value;

        if (string.IsNullOrEmpty(purchaseToken))
        {
            return PurchaseProcessingResult.Pending;
        }
        Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}', Purchase Token: {1}",
                      args.purchasedProduct.definition.id, purchaseToken));
        

        // These two products need the args set by PurchaseConsumableProduct, so without them the
        // purchase stays pending. For every other product the args are cleared, so stale args
        // never reach the server.
        if (args.purchasedProduct.definition.id.Equals("eat_score") || args.purchasedProduct.definition.id.Equals("recover_promo"))
        {
            if (_lastArgs == null)
            {
                return PurchaseProcessingResult.Pending;
            }
        }
        else
        {
            _lastArgs = null;
        }

        // The server checks the token. Only on success are consumables confirmed and the event
        // raised; non-consumables are not confirmed here.
        Singleton<Managers>.Instance.HttpWrapper.PurchaseGoogle(args.purchasedProduct.definition.id, 
                                                                purchaseToken,
                                                                (bool success, string responce)=>{
                                                                    if (success)
                                                                    {
                                                                        if (args.purchasedProduct.definition.type == ProductType.Consumable)
                                                                        {
                                                                            m_StoreController.ConfirmPendingPurchase(args.purchasedProduct);
                                                                        }
                                                                        RiseProductPurchasedEvent(args.purchasedProduct.definition.id);
                                                                    }
                                                                    else
                                                                    {
                                                                        Debug.Log("PurchaseGoogle Server Error. " +((responce!= null)?responce:string.Empty));
                                                                    }
                                                                }, _lastArgs);

        // Always Pending here. Completion happens only through ConfirmPendingPurchase in the
        // server callback.
        return PurchaseProcessingResult.Pending;
    }


    /// <summary>
    /// For a DuplicateTransaction, sends the already-owned purchase to the server again. Any other
    /// failure reason is only logged.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        JDebug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
                      product.definition.storeSpecificId, failureReason));

        // Uses the same sign-in, receipt and token guards as ProcessPurchase, and returns silently
        // if any of them fails.
        if (failureReason == PurchaseFailureReason.DuplicateTransaction)
        {
            if (!Singleton<Managers>.Instance.Login.IsSignedIn)
            {
                return;
            }
            JDebug.Log("product.hasReceipt: " + product.hasReceipt);
            if (!product.hasReceipt)
            {
                return;
            }
            JDebug.Log("product.receipt: " + product.receipt);
            JSONNode receiptJson = JSONNode.Parse(product.receipt);
            JSONNode payloadJson = JSONNode.Parse(receiptJson["Payload"].Value);
            JSONNode jsonJson = JSONNode.Parse(payloadJson["json"].Value);
            string purchaseToken = jsonJson["purchaseToken"].Value;
            JDebug.Log("purchaseToken: " + purchaseToken);
            if (string.IsNullOrEmpty(purchaseToken))
            {
                return;
            }

            JDebug.Log(string.Format("Try to restore owned transaction. productid: {0}, token: {1}", product.definition.id, purchaseToken));

            // Uses the same args rule as ProcessPurchase, but null extra data is sent below even
            // when _lastArgs is kept.
            if (product.definition.id.Equals("eat_score") || product.definition.id.Equals("recover_promo"))
            {
                if (_lastArgs == null)
                {
                    return;
                }
            }
            else
            {
                _lastArgs = null;
            }

            Singleton<Managers>.Instance.HttpWrapper.PurchaseGoogle(product.definition.id, 
                                                                    purchaseToken,
                                                                    (bool success, string responce)=>{
                                                                        if (success)
                                                                        {
                                                                            if (product.definition.type == ProductType.Consumable)
                                                                            {
                                                                                m_StoreController.ConfirmPendingPurchase(product);
                                                                            }
                                                                            RiseProductPurchasedEvent(product.definition.id);
                                                                        }
                                                                        else
                                                                        {
                                                                            JDebug.Log("PurchaseGoogle Server Error. " +((responce!= null)?responce:string.Empty));
                                                                        }
                                                                    }, null);
        }
    }
}
