/*
 * Concrete store wrapper that registers every billing table entry with Unity IAP and drives
 * purchases through it. init builds the product configuration and starts asynchronous
 * initialization with this object as listener. buy looks up a registered product and starts its
 * purchase. ProcessPurchase, called by Unity IAP on success, hands the receipt to PurchaseMng for
 * backup and server verification.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using HFramework.Net;
using HFramework;
using VGameData;
using GameAsset;

public class PurchaseProc : abPurchaseIap
{



    private const string TAG = "-PurchaseProc-";



    public PurchaseProc()
    {

    }

    public override void init()
    {
        Debug.Log("-PurchaseProc-Init() start");
        try
        {



            var module  = StandardPurchasingModule.Instance();
            module.useFakeStoreUIMode = FakeStoreUIMode.Default;




            var builder = ConfigurationBuilder.Instance(module);


            // Each entry is added under its _strID as a consumable, mapped to its Google Play and
            // App Store IDs, so buy and the price lookups must use that _strID.
            var billingList = AssetManager.Instance.shop_Billing.GetList();
            foreach (GameAsset.T_Shop_Billing item in billingList)
            {
                string log = "Init() AddProduct begin._strID:" + item._strID +
                    ", googleProductId:" + item._productID_google +
                    ", _productID_IOS:" + item._productID_IOS;

                Debug.Log(TAG + log);
                builder.AddProduct(item._strID, ProductType.Consumable, new IDs
                {
                    { item._productID_google, GooglePlay.Name } ,
                    { item._productID_IOS, AppleAppStore.Name } ,
                });

                Debug.Log("-PurchaseProc-Init() {" + log + "} end.");

            }

            // Initialization completes later through OnInitialized or OnInitializeFailed, and
            // IsInitialized stays false until then. Exceptions here are logged and not rethrown,
            // so callers see only an uninitialized store.
            UnityPurchasing.Initialize(this, builder);
        }
        catch (System.Exception ex)
        {
            Debug.LogError("-PurchaseProc-Init() fail. ex-" + ex);
        }
        Debug.Log("-PurchaseProc-Init() end");
    }

    public override void buy( string inProductId )
    {
        try
        {
            if (IsInitialized())
            {
                Product product = m_StoreController.products.WithID(inProductId);
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log( TAG + string.Format("buy () Purchasing product asychronously1: '{0}'", product.definition.id) );
                    Debug.Log( TAG + string.Format("buy() Purchasing product asychronously2: '{0}'" , product));
                    // The outcome arrives later, in ProcessPurchase or OnPurchaseFailed.
                    m_StoreController.InitiatePurchase(product);
                }
                else
                {
                    Debug.Log("-PurchaseProc-buy: FAIL. Not purchasing product, either is not found or is not available for purchase");
                    buyResult(eBuyResult.Fail_Not_Abailable);
                }
            }
            else
            {
                Debug.Log("-PurchaseProc-buy FAIL. Not initialized.");
                buyResult(eBuyResult.Fail_Not_Init);
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogError("-PurchaseProc-buy: FAIL. Exception during purchase. " + ex);
            buyResult(eBuyResult.Error);
        }

    }

    #region abPurchaseIap



    public override PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        try
        {
            Debug.Log("-PurchaseProc-ProcessPurchase start-" + e.ToString());
            // The guid is cleared right after reading, so a later callback that arrives without a
            // new buy gets 0 rather than this guid.
            long inGuid = PurchaseMng.inst.GetBillingGuid();
            PurchaseMng.inst.ResetBillingGuid();
            // The backup is written before sendVerify so the receipt survives if the request never
            // completes.
            PurchaseMng.AddBackupPurchaseInfo(inGuid, e.purchasedProduct.definition.id, e.purchasedProduct.receipt);

            PurchaseMng.sendVerify(inGuid, e.purchasedProduct.definition.id, e.purchasedProduct.receipt);

            Debug.Log("-PurchaseProc-ProcessPurchase end");
        }
        catch (System.Exception ex)
        {
            Debug.LogError("-PurchaseProc-ProcessPurchase fail. ex-" + ex);
            buyResult(eBuyResult.Error);
        }

        // Complete tells Unity IAP the transaction is finished, even after an exception, so from
        // here on the prefs backup is the only local record for retrying verification.
        return PurchaseProcessingResult.Complete;
    }
    #endregion


}
