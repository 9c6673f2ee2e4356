/*
 * Coordinates in-app purchases between the store wrapper and the game server, and keeps a local
 * backup of receipts until they are dealt with. Init first resends every backed-up receipt and
 * then, if the store is not ready, creates a PurchaseProc and starts its asynchronous
 * initialization. buy records the billing guid passed by the caller and asks the store to
 * purchase. When the store reports success, PurchaseProc reads and clears that guid, saves the
 * receipt with AddBackupPurchaseInfo and calls sendVerify. Saved entries live as a JSON list under
 * SAVE_KEY in prefs through Crypto, and leave it by guid through RemoveBackupPurchaseInfo or after
 * repeated failures in OnFailBackupPurchaseInfo.
 */
using Facebook.Unity;
using HFramework;
using HFramework.Net;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.Purchasing;
using VGameData;

public class PurchaseMng
{

    /// <summary>
    /// Created lazily by inst on first access; the static backup helpers below work on prefs, not
    /// on this instance.
    /// </summary>
    private static PurchaseMng _mng = null;
    /// <summary>
    /// Null until setting runs from Init, so buy, getPrice and getCurrency need Init to have been
    /// called first.
    /// </summary>
    abPurchaseIap _IapProcess;

    private const string TAG = "[PurchaseMng] ";

    /// <summary>
    /// Guid of the purchase in flight. buy sets it, and PurchaseProc.ProcessPurchase reads it and
    /// then resets it to 0, so a store callback with no preceding buy carries guid 0.
    /// </summary>
    private long billingGuid = 0;


    /// <summary>
    /// One unverified purchase as saved to prefs; _count is how many verification failures
    /// OnFailBackupPurchaseInfo has recorded for it.
    /// </summary>
    public class PurchaseItemBuyInfo
    {
        public long _guid;
        public string _itemID;
        public string _receiption;
        public int _count;
    }
    private  const int RETRY_COUNT  = 3;
    public const string SAVE_KEY   = "purchaseinfo";



    public static PurchaseMng inst
    {
        get
        {
            if (null == _mng)
            {
                _mng = new PurchaseMng();
            }
            return _mng;
        }

    }

    private string _reqCurrencyCode = string.Empty;

    public PurchaseMng()
    {

    }

    /// <summary>
    /// True only after the store's OnInitialized callback has stored both the controller and the
    /// extension provider, not merely after Init returns.
    /// </summary>
    public bool isInitComplete
    {
        get
        {
            if(null == _IapProcess)
            {
                return false;
            }
            else
            {
                return _IapProcess.IsInitialized();
            }
        }

    }

    /// <summary>
    /// Backups are resent on every call, even when the store is already initialized, so calling
    /// Init twice sends each saved receipt twice.
    /// </summary>
    public void Init()
    {
        RetrySend();
        if (isInitComplete == true)
        {
            return;
        }

        setting();
    }

    public long GetBillingGuid()
    {
        return billingGuid;
    }

    public void ResetBillingGuid()
    {
        billingGuid = 0;
    }

    /// <summary>
    /// The guid is stored before the purchase starts because the store reports the result later in
    /// ProcessPurchase, which has no other way to learn it.
    /// </summary>
    public void buy(string inProductId, long _billingGuid)
    {
        billingGuid = _billingGuid;
        _IapProcess.buy(inProductId);
    }

    /// <summary>
    /// Keeps digits and '.' and drops every other character, so a localized string like "$1,234.56"
    /// becomes "1234.56"; an empty input gives an empty result.
    /// </summary>
    private static string getPriceStr(string inPrice)
    {
        StringBuilder _builder = new StringBuilder();     
        
        for(int i = 0 ; i < inPrice.Length ; i++)
        {
            if(!char.IsNumber( inPrice[i]))
            {
                if (  inPrice[i] == '.' )
                {
                    _builder.Append(inPrice[i]);
                }
                continue;
            }
            _builder.Append(inPrice[i]);

        }

        return _builder.ToString();
    }

    public string getPrice(string inProductId)
    {
        UnityEngine.Debug.Log(_IapProcess.getItemPrice(inProductId));
        return getPriceStr(_IapProcess.getItemPrice(inProductId));
    }

    public string getCurrency(string inProductId)
    {
        return _IapProcess.getCurrencyCode(inProductId) ?? string.Empty;
    }

    private void setPlatform()
    {      
        UnityEngine.Debug.Log("[PurchaseMng] setPlatform - 1");

        _reqCurrencyCode = "GooglePlay";

        UnityEngine.Debug.Log("[PurchaseMng] setPlatform - 2");
        _IapProcess = new PurchaseProc();

        UnityEngine.Debug.Log("[PurchaseMng] setPlatform - 3");

    }
    private void setting()
    {

        UnityEngine.Debug.Log("[PurchaseMng] setting - 1");
        setPlatform();
        UnityEngine.Debug.Log("[PurchaseMng] setting - 2");

        UnityEngine.Debug.Log("[PurchaseMng] setting - 3");
        _IapProcess.init();
        UnityEngine.Debug.Log("[PurchaseMng] setting - 4");
    }
    /// <summary>
    /// Tells the server through action 3000 that a purchase of inProductId is starting; the reply
    /// goes to VRecvUser.ResInAppBuyStart and _successCall, and failure goes to OnFailInAppBuy.
    /// </summary>
    public static void sendBillingStart(string inProductId , int inReqType , Action<NetPackage> _successCall)
    {
        ActionParam param = new ActionParam();

        param["ProductId"] = inProductId;
        param["ReqType"] = inReqType;
        param["PlatformType"] = PlatformUtil.PlatformType;

        SendAction.SendTcp(3000, param, true, VRecvUser.ResInAppBuyStart, _successCall , VRecvUser.OnFailInAppBuy, null);
    }

    public static void sendVerify(long inGuid , string inProductId , string inPurchaseData)
    {
        ActionParam param = new ActionParam();

        param["Guid"] = inGuid;
        param["ProductId"] = inProductId;
        param["PurchaseData"] = inPurchaseData;

        // Action 3001 is used on Android and 3002 on iOS; on any other platform actionNum stays 0.
        int actionNum = 0;
        switch (UnityEngine.Application.platform)
        {
            case UnityEngine.RuntimePlatform.Android:
                actionNum = 3001;
                break;
            case UnityEngine.RuntimePlatform.IPhonePlayer:
                actionNum = 3002;
                break;
        }
        SendAction.SendTcp(actionNum, param, true, VRecvUser.ResInAppBuy, null , VRecvUser.OnFailInAppBuy, null);

    }



    /// <summary>
    /// Appends the receipt to the saved list before verification is sent, so a failed request still
    /// leaves it for RetrySend. The new entry starts with _count 0, and nothing stops two entries
    /// from sharing a guid.
    /// </summary>
    public static void AddBackupPurchaseInfo( long inGuid , string inItemID , string inReceiption)
    {
        PurchaseItemBuyInfo add     = new PurchaseItemBuyInfo();
        add._guid                   = inGuid;
        add._itemID                 = inItemID;
        add._receiption             = inReceiption;
        add._count                  = 0;

        string _loadedJson = Crypto.GetPrefsString(SAVE_KEY , string.Empty);
        List<PurchaseItemBuyInfo> _loadedObjs = _loadedJson.ParseJson< List<PurchaseItemBuyInfo>>();
        // Starts a fresh list when parsing yields null.
        if(null == _loadedObjs )
        {
            _loadedObjs = new List<PurchaseItemBuyInfo>();
        }

        _loadedObjs.Add(add);
        string _saveJson                                        = _loadedObjs.ToJson();
        Crypto.SetPrefsString(SAVE_KEY, _saveJson);
    }

    public static void RemoveBackupPurchaseInfo( long inGuid )
    {         
        string _loadedJson = Crypto.GetPrefsString(SAVE_KEY , string.Empty);
        List<PurchaseItemBuyInfo> _loadedObjs = _loadedJson.ParseJson<List<PurchaseItemBuyInfo>>();
        if (null == _loadedObjs)
        {
            return;
        }

        // Find returns only the first match, so one call removes at most one entry per guid.
        var _target = _loadedObjs.Find( x => x._guid == inGuid ); 
        if ( _target != null )
        {
            _loadedObjs.Remove(_target);

        }

        // When the last entry is gone the key is set to an empty string instead of a serialized
        // empty list.
        if( 0 < _loadedObjs.Count )
        {
            string _saveJson = _loadedObjs.ToJson();
            Crypto.SetPrefsString(SAVE_KEY, _saveJson);
        }
        else
        {
            Crypto.SetPrefsString(SAVE_KEY, string.Empty);
        }
        
    }

    public static void OnFailBackupPurchaseInfo ( long inGuid )
    {
        string _loadedJson = Crypto.GetPrefsString(SAVE_KEY, string.Empty);
        List<PurchaseItemBuyInfo> _loadedObjs = _loadedJson.ParseJson<List<PurchaseItemBuyInfo>>();
        if (null == _loadedObjs)
        {
            return;
        }

        var _target = _loadedObjs.Find(x => x._guid == inGuid);
        if (_target != null)
        {
            _target._count++;
            // The limit comes from the BillingRetryCount config value, 3 if unset. With 3, the
            // entry survives failures one and two and is removed when _count reaches 3.
            int _retryCount = Singleton<VGConfig>.Instance.Get("BillingRetryCount", 3).ToInt();

            if (_target._count >= _retryCount)
            {
                _loadedObjs.Remove(_target);
            }

            // Prefs are rewritten only when the guid was found; otherwise nothing is saved.
            if ( 0 < _loadedObjs.Count )
            {
             
                string _saveJson = _loadedObjs.ToJson();
                Crypto.SetPrefsString(SAVE_KEY, _saveJson);
            }
            else
            {
                Crypto.SetPrefsString(SAVE_KEY, string.Empty);
            }
        }
    }

    /// <summary>
    /// Sends verification for every saved entry without removing any; entries leave the list only
    /// through RemoveBackupPurchaseInfo or OnFailBackupPurchaseInfo.
    /// </summary>
    public static void RetrySend ( )
    {
        string _loadedJson = Crypto.GetPrefsString(SAVE_KEY, string.Empty);
        List<PurchaseItemBuyInfo> _loadedObjs = _loadedJson.ParseJson<List<PurchaseItemBuyInfo>>();
        if (null == _loadedObjs)
        {
            return;
        }

        foreach( PurchaseItemBuyInfo _item in _loadedObjs)
        {
            sendVerify(_item._guid, _item._itemID, _item._receiption);
        }


    }


}
