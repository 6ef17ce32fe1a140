using System;
using UnityEngine;
using UnityEngine.Purchasing;
using Firebase.Analytics;

/// <summary>
/// Singleton store listener for the single non-consumable "remove ads" product. The store
/// references are static and are set only in OnInitialized.
/// </summary>
public class Purchaser : IStoreListener
{

    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    /// <summary>
    /// Created eagerly. The private constructor makes this the only instance passed to
    /// UnityPurchasing as the listener.
    /// </summary>
    public static Purchaser Instance = new Purchaser();

    private string _REMOVE_ADS_KEY = "remove_ads";

    private Purchaser() { }

    public void InitializePurchasing()
    {
        // After a successful initialize, later calls do nothing. While the first initialize is
        // still pending, the references are still null, so another call starts another initialize.
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        // This id must match the product configured in the store. ProcessPurchase compares against
        // the same key.
        builder.AddProduct(_REMOVE_ADS_KEY, ProductType.NonConsumable);
        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }


    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyRemoveAds()
    {
        BuyProductID(_REMOVE_ADS_KEY);
    }

    /// <summary>
    /// Every path logs exactly one analytics event: an attempt, or a failure with reason
    /// "not_available" or "not_init".
    /// </summary>
    private void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // WithID returns null when the id was not added to the configuration builder.
            UnityEngine.Purchasing.Product product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                FirebaseAnalytics.LogEvent("z_try_remove_ads");
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
                m_StoreController.InitiatePurchase(product);
            }
            // Otherwise ...
            else
            {
                FirebaseAnalytics.LogEvent("z_no_ads_fld", "z_reason", "not_available");
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        // Otherwise ...
        else
        {
            FirebaseAnalytics.LogEvent("z_no_ads_fld", "z_reason", "not_init");
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }


    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP.
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) =>
            {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        // Otherwise ...
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }


    // --- IStoreListener

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        FirebaseAnalytics.LogEvent("z_store_init");
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {

        // The event carries the enum's integer value, not its name.
        FirebaseAnalytics.LogEvent("z_store_init_f", "z_reason", (int)error);
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    /// <summary>
    /// Runs for new and restored purchases alike, so granting must be repeatable. Returning
    /// Complete tells the store the transaction is finished, including for unrecognized ids.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Ordinal comparison: the id must match exactly, including case.
        if (String.Equals(args.purchasedProduct.definition.id, _REMOVE_ADS_KEY, StringComparison.Ordinal))
        {
            FirebaseAnalytics.LogEvent("z_no_ads_p_suc");
            // The entitlement is stored before the banner is hidden, so a later ShowBunner call
            // already sees the ads as removed.
            user_data.Instance.RemoveAds();
            abmob_manager.Instance.HideBunner();
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
        }
        else
        {
            FirebaseAnalytics.LogEvent("z_no_ads_p_fld", "z_reason", "z_unrecognized");
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        return PurchaseProcessingResult.Complete;
    }


    public void OnPurchaseFailed(UnityEngine.Purchasing.Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.

        FirebaseAnalytics.LogEvent("z_no_ads_p_fld", "z_reason", (int)failureReason);
        // Logs storeSpecificId, which may differ from definition.id used everywhere else in this
        // class.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
