/*
 * Shows the detail and confirmation popup for one shop entry, and carries out its purchase. A
 * Setup overload chooses the source: a billing row or a goods row by ID, a character skin, or a
 * coin-shop packet. Each source is turned into a BaseInfo with common name, description, cost,
 * limit and package-content fields. OnStartUI reads that BaseInfo to fill either the package
 * layout or the goods layout, so Setup must run first. The buy button sends billing entries to the
 * store flow in PurchaseMng. Other entries go through BuyGoods, which checks the local limits and
 * then sends a reward request to the server.
 */
using UnityEngine;
using System.Collections;
using VGameData;
using GameAsset;
using System.Collections.Generic;
using HFramework;
using HFramework.Net;

public class Popup_BillingDetail : MonoBehaviour {

    /// <summary>
    /// When true, the price comes from the store and the buy goes through BuyBillingItem.
    /// InflateLayout also shows the notice label and a child of the cost label only in this case.
    /// </summary>
    bool isBilling;

    bool isSkin;
    Transform packageLayout;
    Transform goodsLayout;

	public GameObject bt_containItem;

    /// <summary>
    /// One reward line inside a package: a defRewardType code, an amount and a string ID passed to
    /// SetItemIcon.
    /// </summary>
    class PackageItem
    {
        public int type;
        public int value;
        public string strID;

        public PackageItem(int _type, int _value, string _strID)
        {
            type = _type;
            value = _value;
            strID = _strID;
        }
    }

    /// <summary>
    /// Common view of a shop entry, built by one of four constructors. costType -1 marks a
    /// real-money price looked up by strID. index is the coin-shop slot and is used only when
    /// buying with coins.
    /// </summary>
    class BaseInfo
    {
        public int aID;
        public string strID;
        public bool limitType;
        public int index;

        public int costType;
        public string costTypeStr;
        public int costValue;
        public int dailyLimit;
        public int accountLimit;
        public string descKey;
        public string descString;
        public string nameKey;
        public bool isChar;
        public int period;

        public List<PackageItem> contents = new List<PackageItem>();

        public BaseInfo(int _aID, T_Shop_Goods goodsInfo)
        {
            aID = goodsInfo.ID;
            strID = goodsInfo._strID;
            // A goods row counts as limited only when its goods type string is exactly "LIMIT".
            limitType = goodsInfo._goods_type == "LIMIT";
            // The numeric code drives the cost label and the checks. The original string is kept
            // because IsValid takes both.
            costType = defRewardType.GetType(goodsInfo._cost_type);
            costTypeStr = goodsInfo._cost_type;
            costValue = goodsInfo._cost_value;
            dailyLimit = goodsInfo._daily_limit;
            accountLimit = goodsInfo._account_limit;
            nameKey = Localization.Get(aID + "_name");
            descKey = aID + "_desc";
            descString = Localization.Get(aID + "_desc");
        }

        public BaseInfo(T_Shop_Billing billingInfo)
        {
            aID = billingInfo.ID;
            strID = billingInfo._strID;
            // A billing row counts as limited when either its daily limit or its account limit is
            // positive.
            limitType = billingInfo._daily_limit > 0 || billingInfo._account_limit > 0;
            costType = -1;
            costValue = billingInfo._price_KRW;
            dailyLimit = billingInfo._daily_limit;
            accountLimit = billingInfo._account_limit;
            nameKey = aID + "_name";
            descKey = aID + "_desc";
            descString = Localization.Get(descKey);
            period = billingInfo._period;
            // For packages, the billing row's own reward comes first, then package slot 1, which
            // is always added. Slots 2 to 10 are added only when their value is positive. For
            // example, slot values 100, 50, 0, 0... give three contents: the billing reward, slot
            // 1 and slot 2.
            if (billingInfo._product_type == "PACKAGE")
            {
                T_Shop_Package packageInfo = AssetManager.Instance.shop_Package.FindID(billingInfo._packageID);
                contents.Add(new PackageItem(defRewardType.GetType(billingInfo._reward_type), billingInfo._reward_value, billingInfo._reward_strID));
                contents.Add(new PackageItem(defRewardType.GetType(packageInfo._reward_type_1), packageInfo._reward_value_1, packageInfo._reward_strID_1));
                if(packageInfo._reward_value_2 > 0)
                    contents.Add(new PackageItem(defRewardType.GetType(packageInfo._reward_type_2), packageInfo._reward_value_2, packageInfo._reward_strID_2));
                if (packageInfo._reward_value_3 > 0)
                    contents.Add(new PackageItem(defRewardType.GetType(packageInfo._reward_type_3), packageInfo._reward_value_3, packageInfo._reward_strID_3));
                if (packageInfo._reward_value_4 > 0)
                    contents.Add(new PackageItem(defRewardType.GetType(packageInfo._reward_type_4), packageInfo._reward_value_4, packageInfo._reward_strID_4));
                if (packageInfo._reward_value_5 > 0)
                    contents.Add(new PackageItem(defRewardType.GetType(packageInfo._reward_type_5), packageInfo._reward_value_5, packageInfo._reward_strID_5));
                if (packageInfo._reward_value_6 > 0)
                    contents.Add(new PackageItem(defRewardType.GetType(packageInfo._reward_type_6), packageInfo._reward_value_6, packageInfo._reward_strID_6));
                if (packageInfo._reward_value_7 > 0)
                    contents.Add(new PackageItem(defRewardType.GetType(packageInfo._reward_type_7), packageInfo._reward_value_7, packageInfo._reward_strID_7));
                if (packageInfo._reward_value_8 > 0)
                    contents.Add(new PackageItem(defRewardType.GetType(packageInfo._reward_type_8), packageInfo._reward_value_8, packageInfo._reward_strID_8));
                if (packageInfo._reward_value_9 > 0)
                    contents.Add(new PackageItem(defRewardType.GetType(packageInfo._reward_type_9), packageInfo._reward_value_9, packageInfo._reward_strID_9));
                if (packageInfo._reward_value_10 > 0)
                    contents.Add(new PackageItem(defRewardType.GetType(packageInfo._reward_type_10), packageInfo._reward_value_10, packageInfo._reward_strID_10));
            }
            else
            {
                // Non-package descriptions are format strings, with the row's bonus text filling
                // the placeholder.
                descString = string.Format(Localization.Get(descKey), billingInfo._bonus_desc);
            }
        }

        public BaseInfo(int _aID, T_Character_Skin_Info skinInfo)
        {
            // Skins have no price of their own. The first billing row whose reward string ID
            // equals the skin's ID supplies the ID, texts, limits and store price.
            T_Shop_Billing billingInfo = AssetManager.Instance.shop_Billing.Find((m) => { return m._reward_strID == skinInfo._strID; });
            aID = billingInfo.ID;
            strID = billingInfo._strID;
            nameKey = Localization.Get(billingInfo.ID + "_name");
            descKey = billingInfo.ID + "_desc";
            descString = Localization.Get(descKey);
            period = billingInfo._period;
            dailyLimit = billingInfo._daily_limit;
            accountLimit = billingInfo._account_limit;
            costValue = billingInfo._price_KRW;
            costType = -1;
        }

        public BaseInfo(VPacketCoinShop vampInfo)
        {
            aID = vampInfo.rID.ToInt();
            costValue = vampInfo.cost;
            // Coin-shop entries are always priced in this coin, and the packet's cost field is the
            // amount.
            costType = defRewardType.T_VAMP_COIN;
            nameKey = Localization.Get(aID + "_name");
            // Reward types 11 to 15 are character entries, each with its own grade-name key. For
            // example, rType 13 selects "109003_grade_name", and the description combines the
            // grade name and the character name through "characterBuyItem".
            if(vampInfo.rType >= 11 && vampInfo.rType <= 15)
            {
                switch (vampInfo.rType)
                {
                    case 11: descKey = "109001_grade_name"; break;
                    case 12: descKey = "109002_grade_name"; break;
                    case 13: descKey = "109003_grade_name"; break;
                    case 14: descKey = "109004_grade_name"; break;
                    case 15: descKey = "109005_grade_name"; break;
                }
                isChar = true;
                descString = string.Format(Localization.Get("characterBuyItem"), Localization.Get(descKey), Localization.Get(aID + "_name"));
            }
            else
            {
                // Every other coin-shop reward uses its item description key.
                descKey = aID + "_item_desc";
                descString = Localization.Get(descKey);
            }
        }
    }

    UILabel title;
    UILabel remainTime;
    UILabel cost;
    UILabel notice;

    /// <summary>
    /// This default is replaced in InflateLayout by the currency that PurchaseMng reports.
    /// </summary>
    string moneyUnit = "KRW";

	void Awake() {
        // The layout depends on child order under the first child: 0 goods, 1 package, 2 title, 3
        // remaining time, 4 cost and 6 notice. Reordering the prefab breaks these lookups.
        Transform parent = transform.GetChild(0);

        goodsLayout = parent.GetChild(0);
        packageLayout = parent.GetChild(1);
        title = parent.GetChild(2).GetComponent<UILabel>();
        remainTime = parent.GetChild(3).GetComponent<UILabel>();
        cost = parent.GetChild(4).GetComponent<UILabel>();
        notice = parent.GetChild(6).GetComponent<UILabel>();
    }

    public void OnStartUI()
    {
        InflateLayout();
    }

    int costType;
    int costStrID;
    bool isPackage;

    /// <summary>
    /// Written by each Setup overload, then read by InflateLayout and by both buy paths.
    /// </summary>
    BaseInfo info;
    /// <summary>
    /// aid is looked up in the billing table or in the goods table, depending on the flag. Only a
    /// billing row with product type "PACKAGE" switches the popup to the package layout.
    /// </summary>
    public void Setup(int aid, bool _isBilling) {
        
        isBilling = _isBilling;
        isSkin = false;
        if(_isBilling)
        {
            T_Shop_Billing billingInfo = AssetManager.Instance.shop_Billing.FindID(aid);
            info = new BaseInfo(billingInfo);
            if(billingInfo._product_type == "PACKAGE")
            {
                isPackage = true;
            }
            else
            {
                isPackage = false;
            }
        }
        else
        {
            T_Shop_Goods goodsInfo = AssetManager.Instance.shop_Goods.FindID(aid);
            info = new BaseInfo(aid, goodsInfo);
            isPackage = false;
        }
        // Table-based entries use slot 0. Only the coin-shop overload sets a real slot index.
        info.index = 0;
    }

    /// <summary>
    /// Skins are always bought through the store flow and never use the package layout.
    /// </summary>
    public void Setup(int aID, T_Character_Skin_Info skinInfo)
    {
        isSkin = true;
        isBilling = true;
        isPackage = false;
        info = new BaseInfo(aID, skinInfo);
    }

    /// <summary>
    /// index is the coin-shop slot. BuyGoods sends it to the server and uses it to read the slot's
    /// sold-out state.
    /// </summary>
    public void Setup(int index, VGameData.VPacketCoinShop vampShopInfo)
    {
        isSkin = false;
        isBilling = false;
        isPackage = false;
        info = new BaseInfo(vampShopInfo);
        info.index = index;
    }

    void InflateLayout()
    {
        // The currency prefix for every real-money price is taken from one fixed store product.
        moneyUnit = PurchaseMng.inst.getCurrency("CONSUMED_500_GEM");
        if (isPackage)
        {
            goodsLayout.gameObject.SetActive(false);
            packageLayout.gameObject.SetActive(true);

            UILabel packageName = packageLayout.GetChild(0).GetComponent<UILabel>();

            title.text = Localization.Get(info.nameKey);
            packageName.text = info.descString;
            remainTime.gameObject.SetActive(false);
                        
            Transform contents = packageLayout.GetChild(1);
            UIScrollView sv = contents.GetComponent<UIScrollView>();
            Transform grid = contents.GetChild(0);
            // The grid only ever grows. For example, 3 existing children and 5 contents add 2
            // clones of bt_containItem. Extra children from a larger earlier package are hidden in
            // the next loop.
            if (grid.childCount < info.contents.Count)
            {
                int childCnt = grid.childCount;
                for (int i = 0; i < info.contents.Count - childCnt; i++)
                {
                    Transform child = NGUITools.AddChild(grid.gameObject, bt_containItem).transform;
                }
            }
            for (int i = 0; i < grid.childCount; i++)
            {
                if (i >= info.contents.Count)
                {
                    grid.GetChild(i).gameObject.SetActive(false);
                    continue;
                }
                PackageItem item = info.contents[i];
                Transform target = grid.GetChild(i);
                target.gameObject.SetActive(true);
                UISprite icon = target.GetChild(0).GetComponent<UISprite>();
                UISprite number = target.GetChild(1).GetComponent<UISprite>();
                UILabel CntText = target.GetChild(2).GetComponent<UILabel>();
                UISprite bg = icon.transform.GetChild(0).GetComponent<UISprite>();
                // The background color is reset to grade 0 before the icon is set, because slots
                // are reused between packages.
                bg.color = GameManager.Instance.GetGradeColor(0);
                // EMPTY entries clear every sprite and label, so a reused slot shows nothing left
                // over from an earlier item.
                if (item.type != defRewardType.EMPTY)
                {
                    VGameData.VRewardManager.Instance.SetItemIcon(item.type, item.strID, item.value, icon, number, null, CntText);
                }
                else
                {
                    icon.spriteName = string.Empty;
                    number.spriteName = string.Empty;
                    CntText.text = string.Empty;
                    bg.spriteName = string.Empty;
                }
                target.Find("txt_new").gameObject.SetActive(false);
            }
            // The grid is laid out again after the slots' active states change, and then the
            // scroll view is moved back to its start.
            grid.GetComponent<UIGrid>().Reposition();
            sv.ResetPosition();

            // In-game currencies show an icon sprite name followed by the amount. For costType -1,
            // the store price string is parsed to a float and prefixed with the currency unit, so
            // "1200" shows as the unit followed by 1200. Any other cost type leaves the label
            // unchanged.
            switch (info.costType)
            {
                case defRewardType.GEM:
                    cost.text = "icon_gem " + info.costValue;
                    break;
                case defRewardType.GOLD:
                    cost.text = "icon_gold " + info.costValue;
                    break;
                case defRewardType.T_VAMP_COIN:
                    cost.text = "icon_battlecoin" + info.costValue.ToString();
                    break;
                case -1:
                    float priceValue = 0;
                    string priceStr = PurchaseMng.inst.getPrice(info.strID);
                    priceValue = HFramework.ObjectExtend.ToFloat(priceStr);
                    cost.text = moneyUnit + priceValue;
                    break;
            }
        }
        else
        {
            goodsLayout.gameObject.SetActive(true);
            packageLayout.gameObject.SetActive(false);
            remainTime.gameObject.SetActive(false);

            UILabel goodsName = (UILabel)goodsLayout.GetChild(0).GetComponent<UILabel>();
            UILabel goodsDesc = (UILabel)goodsLayout.GetChild(0).GetComponent<UILabel>();

            title.text = Localization.Get(info.nameKey);
            goodsDesc.text = info.descString;

            switch (info.costType)
            {
                case defRewardType.GEM:
                    cost.text = "icon_gem " + info.costValue;
                    break;
                case defRewardType.GOLD:
                    cost.text = "icon_gold " + info.costValue;
                    break;
                case defRewardType.T_VAMP_COIN:
                    cost.text = "icon_battlecoin " + info.costValue.ToString(); 
                    break;
                // The ad cost type appears only in the goods layout.
                case defRewardType.T_ADVERTISING:
                    cost.text = "icon_watch " + info.costValue.ToString();
                    break;
                case -1:
                    float priceValue = 0;
                    string priceStr = PurchaseMng.inst.getPrice(info.strID);
                    priceValue = HFramework.ObjectExtend.ToFloat(priceStr);
                    cost.text = moneyUnit + priceValue;
                    break;
            }
        }

        // The notice and the second child of the cost label are store-only, so they are visible
        // just for billing entries.
        cost.transform.GetChild(1).gameObject.SetActive(isBilling);
        notice.gameObject.SetActive(isBilling);
    }

    public void OnClick_BuyAccept() {
        if (isBilling)
        {
            BuyBillingItem();
        }
        else
        {
            BuyGoods();
        }
    }

    /// <summary>
    /// Buys with in-game currency, coin-shop coins or an ad view. Ad purchases are handled and
    /// returned early. All other purchases check affordability and limits, then send one reward
    /// request. On success they refresh the mail and close the popup.
    /// </summary>
    void BuyGoods()
    {
        int purchaseType = 0;
        int costValue = 0;
        // Coin-shop purchases are type 2, and all others are type 1. The type selects the limit
        // check, the request type and parameter, and the success handling.
        if (info.costType == defRewardType.T_VAMP_COIN)
        {
            purchaseType = 2;
        }
        else
        {
            purchaseType = 1;
        }

        int BuyID = info.aID;
        {
            int costType = info.costType;
            costValue = info.costValue;
            string costTypeStr = info.costTypeStr; ;
            // Purchase history is parsed from saved server data. It may be null, in which case no
            // limit check can find a record.
            List<VPacketPurchaseItem> purchaseList = MathUtils.ParseJson<List<VPacketPurchaseItem>>(VGSaveData.GetServerData("PurchaseData"));
            VPacketPurchaseItem purchase = null;

            // Ad purchases check only the daily count and then show the ad. The reward request is
            // sent only from the ad callback, and a success reloads mail page 1.
            if (costType == defRewardType.T_ADVERTISING)
            {
                
                    if (purchaseList != null)
                    {
                        purchase = purchaseList.Find(m => m.assetID == BuyID);
                    }

                    if (purchase != null && purchase.count >= info.dailyLimit)
                    {
                        CommonPopupManager.Instance.SimpleError("error_buyOverDaily");
                        return;
                    }

                    AdsMng.Show(() =>
                    {
                        VNetwork.CUserRewardPacket packet = new VNetwork.CUserRewardPacket();
                        packet.reqType = eUserRewardType.PURCHASE;
                        packet.paramStr = BuyID.ToString();

                        VGameData.VRewardManager.Instance.SendRequest(packet, (NetPackage netPackage) =>
                        {
                            CommonPopupManager.Instance.SimpleError("msg_purchaseSuccess");
                            VGameData.VMailManager.Instance.SendLoadMail(1, (NetPackage _package) =>
                            {
                                
                            });
                        }, (NetPackage netPackage) =>
                        {
                            CommonPopupManager.Instance.SimpleError("msg_purchaseFail");
                        });
                    });
                
                return;
            }
            else
            {
                // The cost is passed as a negative change, so this checks that the balance can
                // cover it. The purchase stops when IsValid returns false.
                if (VGameData.VRewardManager.Instance.IsValid(costType, costTypeStr, -costValue) == false)
                {
                    return;
                }
            }

            if (purchaseList != null)
            {
                purchase = purchaseList.Find(m => m.assetID == BuyID);
            }

            // For goods, the account limit takes precedence, and the daily limit is checked only
            // when there is no account limit. For example, an account limit of 3 with a recorded
            // count of 3 is refused.
            if (purchaseType == 1)
            {
                if (info.accountLimit > 0)
                {
                    if (purchase != null && purchase.count >= info.accountLimit)
                    {
                        CommonPopupManager.Instance.SimpleError("error_buyOverAccount");
                        return;
                    }
                }
                else if (info.dailyLimit > 0)
                {
                    if (purchase != null && purchase.count >= info.dailyLimit)
                    {
                        CommonPopupManager.Instance.SimpleError("error_buyOverDaily");
                        return;
                    }
                }
                else if (info.accountLimit > 0 && purchase != null && purchase.count >= info.accountLimit)
                {
                    CommonPopupManager.Instance.SimpleError("error_buyOverAccount");
                    return;
                }
            }
            else
            {
                // A coin-shop slot whose buyType is positive is refused with the account-limit
                // error.
                VPacketCoinShop vampCoin = VPvPManager.Instance.GetVampCoinShopInfo(info.index);
                if (vampCoin.buyType > 0)
                {
                    CommonPopupManager.Instance.SimpleError("error_buyOverAccount");
                    return;
                }
            }

            string assetName = Localization.Get(BuyID + "_name");
            string line = string.Format(Localization.Get("confirm_purchase"), assetName);

            // Goods are requested by their asset ID, and coin-shop items by their slot index.
            VNetwork.CUserRewardPacket packet = new VNetwork.CUserRewardPacket();
            if (purchaseType == 1)
            {
                packet.reqType = eUserRewardType.PURCHASE;
                packet.paramStr = BuyID.ToString();
            }
            else if (purchaseType == 2)
            {
                packet.reqType = eUserRewardType.VAMP_COIN_BUY;
                packet.paramStr = info.index.ToString();
            }
            
            // On success, a coin-shop slot is marked sold out. If no shop mail is in the local
            // list yet, mail page 1 is reloaded before the popup closes. Otherwise the popup
            // closes at once. On failure, an error message is shown and the popup stays open.
            VGameData.VRewardManager.Instance.SendRequest(packet, (NetPackage netPackage) =>
            {
                CommonPopupManager.Instance.SimpleError("msg_purchaseSuccess");
                if (purchaseType == 1)
                {
                    VGSaveData.GetServerData("PurchaseData");
                }
                else if (purchaseType == 2)
                {
                    VPvPManager.Instance.SetSolOutItem(info.index);
                }

                int mailCnt = VMailManager.Instance.m_mailList.Count;
                bool isExist = false;
                for (int i = 0; i < mailCnt; i++)
                {
                    if (VMailManager.Instance.m_mailList[i].IsShopMail())
                    {
                        isExist = true;
                        break;
                    }
                }
                if (isExist == false)
                {
                    VMailManager.Instance.SendLoadMail(1, (NetPackage _package) =>
                    {
                        Singleton<UI_Control>.Instance.CloseUI(eGUISetID.Popup_BillingDetail);
                    });
                }
                else
                {
                    Singleton<UI_Control>.Instance.CloseUI(eGUISetID.Popup_BillingDetail);
                }

            }, (NetPackage netPackage) =>
            {
                CommonPopupManager.Instance.SimpleError("msg_purchaseFail");
            });
        }
    }

    static System.Action<NetPackage> storeHis;
   
    static System.Action<NetPackage> buyEndCallback;

    /// <summary>
    /// Refuses store purchases whose bought history shows either the account limit reached or a
    /// daily reward still pending. In either case it shows an error and closes the popup. Otherwise
    /// it starts store billing for strID with no gems used and closes the popup from the callback.
    /// </summary>
    void BuyBillingItem()
    {
        int usedGem = 0;

        usedGem = 0;

        if (Singleton<VUserManager>.Instance.HasBoughtHistroy(info.aID))
        {
            int totalBoughtNum, accountLimit, dailyRewardCnt, dailyRewardRemain;
            bool hasComingReward;
            VUserManager.Instance.GetBoughtHistoryInfo(info.aID, out totalBoughtNum, out accountLimit, 
                out dailyRewardCnt, out dailyRewardRemain, out hasComingReward);

            // An account limit below 1 means no limit. For example, a limit of 1 with 1 purchase
            // is refused, while a limit of 0 with 5 purchases passes.
            if (accountLimit <= totalBoughtNum && accountLimit >= 1)
            {
                CommonPopupManager.Instance.SimpleError("error_buyOverAccount");
                Singleton<UI_Control>.Instance.CloseUI(eGUISetID.Popup_BillingDetail);
                return;
            }
            else if (dailyRewardCnt > 0)
            {
                CommonPopupManager.Instance.SimpleError("error_buyDayRewardExist");
                Singleton<UI_Control>.Instance.CloseUI(eGUISetID.Popup_BillingDetail);
                return;
            }
        }

        PurchaseMng.sendBillingStart(info.strID, usedGem, (NetPackage _package) =>
        {
            Singleton<UI_Control>.Instance.CloseUI(eGUISetID.Popup_BillingDetail);
        });
    }
    

    IEnumerator CoRefreshTimer()
    {

        yield return null;
    }
}
