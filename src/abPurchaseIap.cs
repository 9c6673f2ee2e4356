using UnityEngine;
using UnityEngine.Purchasing;
using System;
using HFramework.Net;
using HFramework;

/// <summary>
/// Unity IAP listener. Subclasses supply init, buy and ProcessPurchase. Only OnInitialized sets the
/// two store references, so the price, currency and restore calls have nothing to work with before
/// it runs.
/// </summary>
public abstract class abPurchaseIap : IStoreListener
{
    #region enum
    public enum eBuyResult
    {
        OK,
        Fail_Not_Init,
        Fail_Not_Abailable,
        Fail_Init,
        Fail_Buy,
        Error
    }
    #endregion

    #region variable

    /// <summary>
    /// Prefix for every log line of this class; getItemPrice and getCurrencyCode add a space after
    /// it, so their lines show two.
    /// </summary>
    private const string    abPurchaseIap_TAG = "[abPurchaseIap] ";

    // Unity IAP objects 
    protected IStoreController m_StoreController;
    protected IExtensionProvider m_StoreExtensionProvider;
  
    #endregion

    #region function
    public abstract void init();

    public abstract void buy( string inProductId );

    public abstract PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

    public string getItemPrice( string inProductId )
    {
        try
        {
            if (m_StoreController != null)
            {
                
               // The null check covers a product ID the store was not configured with.
               Product find = m_StoreController.products.WithID(inProductId);
                if(find != null)
                {
                    return find.metadata.localizedPriceString;
                }

            }
        }
        catch (Exception ex)
        {
            Debug.LogError(abPurchaseIap_TAG + " getItemPrice fail. ex-" + ex);
        }
        // Empty string on every failure path: not initialized, unknown product or an exception.
        // Callers cannot tell these cases apart.
        return string.Empty;
    }

    public string getCurrencyCode(string inProductId)
    {
        try
        {
            if (m_StoreController != null)
            {
                Product find = m_StoreController.products.WithID(inProductId);
                if(find != null)
                {
                    return find.metadata.isoCurrencyCode;
                }
            }

        }
        catch (Exception ex)
        {
            Debug.LogError(abPurchaseIap_TAG + " getCurrencyCode fail. ex-" + ex);
        }
        // Same as getItemPrice: an empty string stands for every failure.
        return string.Empty;

    }

    public bool IsInitialized()
    {
        // Both references are needed, since RestorePurchase reads the extension provider without a
        // further null check.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void buyResult( eBuyResult inResult )
    {
        switch(inResult)
        {
            case eBuyResult.OK:
                break;
            case eBuyResult.Fail_Not_Init:
                break;
            case eBuyResult.Fail_Not_Abailable:
                break;
            case eBuyResult.Fail_Init:
                break;
            case eBuyResult.Fail_Buy:
                break;
            default:
                break;
        }
    }

    #endregion

    #region IStoreListener
    /// <summary>
    /// Until this runs, IsInitialized is false and the price and currency lookups return empty
    /// strings.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log(abPurchaseIap_TAG + "OnInitialized start");
        try
        {
            // Purchasing has succeeded initializing. Collect our Purchasing references.

            // Overall Purchasing system, configured with products for this application.
            m_StoreController = controller;
            // Store specific subsystem, for accessing device-specific store features.
            m_StoreExtensionProvider = extensions;
        }
        catch (Exception ex)
        {
            Debug.LogError(abPurchaseIap_TAG + "OnInitialized fail. ex:" + ex);
        }

        Debug.Log(abPurchaseIap_TAG + "OnInitialized end");
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        try
        {
            Debug.Log(abPurchaseIap_TAG + "OnInitializeFailed start-" + error);
            // An initialization failure is reported through the same result path as a purchase, as
            // Fail_Init.
            buyResult(eBuyResult.Fail_Init);     

            Debug.Log(abPurchaseIap_TAG + "OnInitializeFailed end");
        }
        catch (Exception ex)
        {
            Debug.Log(abPurchaseIap_TAG + "OnInitializeFailed fail. ex-" + ex);
        }
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        try
        {
            Debug.Log(abPurchaseIap_TAG + "OnPurchaseFailed start-" + p.ToString());
            // The failure reason is only logged; buyResult gets Fail_Buy whatever the reason.
            buyResult(eBuyResult.Fail_Buy);           

            Debug.Log(abPurchaseIap_TAG + "OnPurchaseFailed end");
        }
        catch (Exception ex)
        {
            Debug.Log(abPurchaseIap_TAG + "OnPurchaseFailed fail. ex-" + ex);
        }
    }

    /// <summary>
    /// Restored products arrive later through ProcessPurchase; the callback below only reports that
    /// the restore request finished.
    /// </summary>
    public void RestorePurchase()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log(abPurchaseIap_TAG + "RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||  Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log(abPurchaseIap_TAG + "RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log(abPurchaseIap_TAG + "RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            // Otherwise ...
            Debug.Log(abPurchaseIap_TAG + "RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }

    }

    #endregion
}
