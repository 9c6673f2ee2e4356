/*
 * Drives an NGUI shop window with six tabs: package deals, limited and unlimited goods, paid gem
 * bundles, character skins and a PvP coin shop. When the UI opens, it waits for the purchase
 * manager to finish initialising and takes the store currency. It then calls SetTabIndex, which
 * clears both product lists, refills one from the asset tables filtered by type, and calls one of
 * three Show methods. Each Show method fills a reusable pool of buttons, and buttons created here
 * send clicks to BuyItem, which opens the billing detail UI. Countdown labels run as coroutines
 * that share refreshLeagueTimerCoroutine, and SetTabIndex stops all coroutines before rebuilding a
 * tab.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using HFramework;
using HFramework.Net;
using GameAsset;
using VGameData;
using VNetwork;

public class UI_Shop : MonoBehaviour {

	// Resource
	public GameObject bt_goods;
	/// <summary>
	/// Prefabs cloned with NGUITools.AddChild when a container has fewer children than visible
	/// products: bt_goods_package for packages and bt_skinGoods for skins. set_loading is shown
	/// while the purchase manager initialises.
	/// </summary>
	public GameObject bt_goods_package;
	public GameObject bt_skinGoods;
	public GameObject set_loading;

	/// <summary>
	/// Containers whose children are the product buttons. Awake caches them, and each one's parent
	/// is the panel shown or hidden when switching between the goods, package and skin views.
	/// </summary>
	Transform set_goods;
	Transform set_goods_special;
	Transform set_skin;

	// UI State
    public enum eShopTab
    {
        /// <summary>
        /// Integer tab values. SetTab casts the clicked button's ButtonHelper index to this type,
        /// and code also compares tabIndex against these numbers directly, where 5 is the coin
        /// shop.
        /// </summary>
        SpecialPackage = 0,
        LimitGoods = 1,
        UnlimitGoods = 2,
		ConsumedGoods = 3,
		Skin = 4,
		VampCoin = 5
    }

    /// <summary>
    /// Shape of one entry in the PurchaseData JSON read by RefreshBuyCount: a shop goods ID and how
    /// many times it has been bought.
    /// </summary>
    private class VPacketPurchaseItem
    {
        public int assetID;
        public int count;
    }

	int tabIndex = 0;
    /// <summary>
    /// Pairs of goods ID and bought count, rebuilt by RefreshBuyCount with one pair per
    /// ltShop_Goods entry. ShowGoods reads it to fill the limit labels.
    /// </summary>
    List<Pair<int, int>> dailyBuyCountList = new List<Pair<int, int>>();

	// Asset
	List<T_Shop_Billing> ltShop_Billing = new List<T_Shop_Billing>();
	/// <summary>
	/// Products for the current tab. SetTabIndex clears both lists and refills one or neither; the
	/// Skin tab fills ltShop_Billing alongside lstSkin_Goods.
	/// </summary>
	List<T_Shop_Goods> ltShop_Goods = new List<T_Shop_Goods>();

	public Transform bt_recieveItem;
	/// <summary>
	/// Set to false when the tab changes. Each Show method then resets its scroll view once and
	/// sets the flag back to true, so rebuilding the same tab keeps the scroll position.
	/// </summary>
	private bool isContinue;

    /// <summary>
    /// Tint applied to the portrait of a skin that is already owned or bought.
    /// </summary>
    public Color SkinEmptyColor;

	/// <summary>
	/// Currency code placed before real-money prices. WaitInit replaces it with the currency the
	/// purchase manager reports for CONSUMED_500_GEM.
	/// </summary>
	string moneyUnit = "KRW";

    /// <summary>
    /// Handle of the one countdown the shop tracks, used for both the coin shop refresh timer and
    /// the daily limit timer. Null means no timer is tracked, and both timer coroutines set it back
    /// to null when they finish.
    /// </summary>
    private Coroutine refreshLeagueTimerCoroutine = null;
    private List<IEnumerator> skinTimer = new List<IEnumerator>( );
    /// <summary>
    /// Cached waits reused by every timer coroutine: one minute while the time left is shown in
    /// days or hours, one second below that.
    /// </summary>
    WaitForSeconds waitMinutes = new WaitForSeconds( 60.0f );
    WaitForSeconds waitSecond = new WaitForSeconds( 1.0f );

	void Awake()
	{
		// Caches the inner container of each view: child 0 holds goods, child 1 holds packages,
		// and set_skin_goods holds skins. PurchaseMng.Init is started here so WaitInit can poll
		// isInitComplete later.
		set_goods = transform.GetChild(0).GetChild(0);
		set_goods_special = transform.GetChild(1).GetChild(0);
		set_skin = transform.Find("set_skin_goods").GetChild(0);
		PurchaseMng.inst.Init();
	}

	/// <summary>
	/// Keeps the loading overlay visible and yields one frame at a time until the purchase manager
	/// is ready, because prices and the currency come from it. Only then does it build the current
	/// tab.
	/// </summary>
	IEnumerator WaitInit()
	{
		set_loading.SetActive(true);
		while (PurchaseMng.inst.isInitComplete == false)
		{
			yield return null;
		}

		set_loading.SetActive(false);
		moneyUnit = PurchaseMng.inst.getCurrency("CONSUMED_500_GEM");
		SetTabIndex(tabIndex);
	}

	private List<T_Character_Skin_Info> lstSkin_Goods = new List<T_Character_Skin_Info>();

	public void RefreshShop()
	{
		SetTabIndex(tabIndex);
	}

	/// <summary>
	/// Runs when the shop opens. It starts WaitInit, sets up the refresh button and timer for the
	/// coin shop tab (5) or hides them and reloads buy counts for other tabs, then updates the mail
	/// badge, loading mail first if the mail manager has not loaded it yet.
	/// </summary>
	void OnStartUI()
	{
		StartCoroutine(WaitInit());

		// In the coin shop tab, the paid refresh button is shown only when no free refresh is
		// available. The countdown starts only when no timer handle is already tracked.
		if (tabIndex == 5)
		{
			if (VPvPManager.Instance.AbleFreeRefreshCount())
			{
				transform.Find("bt_refresh").gameObject.SetActive(false);
			}
			else
			{
				transform.Find("bt_refresh").gameObject.SetActive(true);
			}
			UILabel timer = transform.Find("num_remainningTime").GetComponent<UILabel>();
			timer.gameObject.SetActive( true );

			if ( VPvPManager.Instance.AbleFreeRefreshCount() )
			{
				timer.text = string.Empty;
			}
			else if ( refreshLeagueTimerCoroutine == null )
			{
				refreshLeagueTimerCoroutine = StartCoroutine( CoRefreshTime( timer ) );
			}
		}
		else
		{
			transform.Find("bt_refresh").gameObject.SetActive(false);

			Transform remainTime = transform.Find("num_remainingTime");
			remainTime.gameObject.SetActive( false );

			HideRemainTime( );

			// Fills dailyBuyCountList from saved server data. WaitInit later calls SetTabIndex,
			// which rebuilds this list again for the goods tabs.
			RefreshBuyCount();
		}

		int totalMailCount = VMailManager.Instance.m_mailList.Count;

		if (!VMailManager.Instance.IsLoaded())
		{
			VMailManager.Instance.SendLoadMail(0,(NetPackage _package) =>
			{
				RefreshShopMailCount();
			});
		}
		else
		{
			RefreshShopMailCount();
		}
	}

	/// <summary>
	/// Turns on the icon_new badge of the receive button when any mail passes IsShopMail, stopping
	/// at the first match. It then shows the first_purchase helper on that button if the helper
	/// system allows it.
	/// </summary>
	void RefreshShopMailCount()
	{
		int totalMailCount = VMailManager.Instance.m_mailList.Count;
		bool isHadShopMail = false;
		for(int i=0 ; i<totalMailCount ; i++)
		{
			if (VMailManager.Instance.m_mailList[i].IsShopMail())
			{
				isHadShopMail = true;
				break;
			}
		}

		bt_recieveItem.Find("icon_new").gameObject.SetActive(isHadShopMail);

		if (isHadShopMail)
		{
			if (GameHelper.Instance.JudgeShowHelper (GameHelper.eHelpType.first_purchase))
			{
				GameHelper.Instance.ShowHelper (GameHelper.eHelpType.first_purchase, bt_recieveItem);
			}
		}
	}

	/// <summary>
	/// Stops every coroutine on this component and forgets the tracked timer handle. This way the
	/// next opening starts a fresh countdown instead of seeing an old non-null handle.
	/// </summary>
	void OnCloseUI()
	{
		StopAllCoroutines();
		if ( refreshLeagueTimerCoroutine != null )
		{
			StopCoroutine( refreshLeagueTimerCoroutine );
			refreshLeagueTimerCoroutine = null;
		}
	}

	/// <summary>
	/// Reads the store's price string for the product's _strID and converts it with the ToFloat
	/// extension. The result is shown after moneyUnit.
	/// </summary>
	float GetBillingCost(T_Shop_Billing _billingAsset)
	{
		float cost = 0;

		string strCost = PurchaseMng.inst.getPrice(_billingAsset._strID);
		cost = strCost.ToFloat();

		return cost;
	}

	/// <summary>
	/// Builds the package view. It sorts packages by _showing_order, hides every existing button,
	/// then walks the list and fills the next button slot for each package inside its date window,
	/// creating a new button when the pool runs out.
	/// </summary>
	public void ShowGoods_Special()
	{
		Debug.Log("ShowGoods_Special");
		set_goods.parent.gameObject.SetActive(false);
		set_goods_special.parent.gameObject.SetActive(true);
		set_skin.parent.gameObject.SetActive(false);

		int maxCount = ltShop_Billing.Count;
		// Sorts in ascending _showing_order. The comparer returns 1 whenever a is not smaller,
		// including ties.
		ltShop_Billing.Sort(delegate(T_Shop_Billing a, T_Shop_Billing b) {
			if (a._showing_order < b._showing_order)
				return -1;
			else
				return 1;
        });

		for (int i = 0; i < set_goods_special.childCount; i++)
		{
			set_goods_special.GetChild(i).gameObject.SetActive(false);
		}

        // 패키지 날짜 표시
        long nowTime = NetTimeUtil.NowTimeStamp;
		int iBtCount = 0;
        for (int listIndex = 0; listIndex < maxCount; listIndex++)
        {
			Transform bt_goods;

			long startTime =
                    NetTimeUtil.TimestampFromDateTime(ltShop_Billing[listIndex]._start_date.ToDateTime());

			long endTime =
				NetTimeUtil.TimestampFromDateTime(ltShop_Billing[listIndex]._end_date.ToDateTime());

			// Skips packages outside the inclusive start-to-end window, measured in the same
			// timestamp units as NowTimeStamp. Skipped entries do not use a button slot because
			// iBtCount is not advanced.
			if (startTime > nowTime || nowTime > endTime)
				continue;

			// Reuses slot iBtCount if it exists. Otherwise it clones the package prefab and
			// attaches BuyItem to its click, so each new button gets the handler once.
			if (set_goods_special.childCount <= iBtCount)
			{
				bt_goods = NGUITools.AddChild(set_goods_special.gameObject, bt_goods_package).transform;

				EventDelegate.Add(bt_goods.GetComponent<UIButton>().onClick,BuyItem);
			}
			else
			{
				bt_goods = set_goods_special.GetChild(iBtCount);
			}

			// Each package button holds artwork children named by the product's _index. If no
			// child matches, the package is skipped, and its slot stays hidden for the next
			// package to reuse.
			Transform txt_img = bt_goods.GetChild(0).Find(ltShop_Billing[listIndex]._index.ToString());
			if (txt_img == null)
				continue;

			txt_img.gameObject.SetActive(true);
			bt_goods.GetComponent<ButtonHelper>().index = ltShop_Billing[listIndex].ID;

            // Bt position
			bt_goods.localPosition = GameManager.Instance.SetIconArrayPosY(maxCount, iBtCount, 210);

			bt_goods.gameObject.SetActive(true);

			// SALE leaves txt_hot as it is, HOT shows it, and any other flag hides it.
			switch(ltShop_Billing[listIndex]._showing_flag)
				{
					case "SALE":
						break;
					case "HOT":
						bt_goods.Find("txt_hot").gameObject.SetActive(true);
                        break;
					default:
						bt_goods.Find("txt_hot").gameObject.SetActive(false);
						break;
					
				}

			float goodsCost = GetBillingCost(ltShop_Billing[listIndex]);
			string str_costType = string.Empty;

			// Title, Desc
			string goodsTitle = Localization.Get(ltShop_Billing[listIndex].ID + "_name");
			bt_goods.Find("txt_title").GetComponent<UILabel>().text = goodsTitle;

			string goodsDesc = Localization.Get(ltShop_Billing[listIndex].ID + "_desc2");
			bt_goods.Find("txt_desc").GetComponent<UILabel>().text = goodsDesc;

			string goodsSpeech = Localization.Get(ltShop_Billing[listIndex].ID + "_desc");
			bt_goods.Find("txt_speech").GetComponent<UILabel>().text = goodsSpeech;


			str_costType = moneyUnit;

			// One-time Sale title
			Transform bt_bought = bt_goods.Find("set_bought");
			Transform txt_day = bt_goods.Find("txt_day");

			// Products with a purchase history show the set_bought block and hide the price.
			// Others show moneyUnit followed by the parsed cost with no space, so KRW and 3300
			// give KRW3300.
			if (VUserManager.Instance.HasBoughtHistroy(ltShop_Billing[listIndex].ID)) // if Billing History exist
			{
				bt_bought.gameObject.SetActive(true);
				int buyCount;
				int dayCount;
				int limitCount;
				int startDate;
				bool hasDayReward;
				VUserManager.Instance.GetBoughtHistoryInfo(ltShop_Billing[listIndex].ID,
				                                           out buyCount,
				                                           out dayCount,
				                                           out limitCount,
				                                           out startDate,
				                                           out hasDayReward);

				UILabel buyDayCountLabel = bt_bought.GetChild(0).GetComponent<UILabel>();
				// The days-reward label appears only when the product has a day reward and has
				// been bought at least once. Its number is startDate minus limitCount.
				if(hasDayReward){
					if(buyCount <= 0){
						txt_day.gameObject.SetActive(false);
					}
					else{
						txt_day.gameObject.SetActive(true);
						txt_day.GetComponent<UILabel>().text = string.Format(Localization.Get("daysReward"),startDate-limitCount);
					}
				}
				else{
					txt_day.gameObject.SetActive(false);
				}

				// With a positive daily count, the label reads bought over daily, for example 1 /
				// 3. The second label under set_bought appears once buyCount reaches dayCount.
				// When dayCount is 0 the whole block is hidden.
				if (dayCount > 0) // per 1daysss
				{
					UILabel buyCountText = bt_bought.GetChild(1).GetComponent<UILabel>();
					
					if (dayCount <= buyCount)
					{
						buyCountText.gameObject.SetActive(true);
					}
					else
					{
						buyCountText.gameObject.SetActive(false);
					}
					
					buyDayCountLabel.gameObject.SetActive(true);
					buyDayCountLabel.text = string.Format("{0} / {1}", buyCount, dayCount);
				}
				else // 1회제한
				{
					bt_bought.gameObject.SetActive (false);
				}
				bt_goods.Find("set_cost").gameObject.SetActive(true);
				bt_goods.Find("set_cost/num_cost").gameObject.SetActive(false);
			}
			else
			{
				UILabel num_cost = bt_goods.Find("set_cost/num_cost").GetComponent<UILabel>();
				num_cost.gameObject.SetActive(true);
				num_cost.text = str_costType + goodsCost;
				bt_bought.gameObject.SetActive(false);
			}

			iBtCount++;
		}

		// Runs only on the first build after a tab change, then sets the flag so later rebuilds of
		// this tab keep the scroll position.
		if (!isContinue) {
			set_goods_special.GetComponent<UIScrollView>().ResetPosition();
			isContinue = true;
		}
	}

	/// <summary>
	/// Builds the grid view used by the limited, unlimited, paid gem and coin shop tabs. It sizes
	/// the pool from the larger product list, fills each slot from the list the current tab uses,
	/// then sets the limit, sold-out and cost labels.
	/// </summary>
	void ShowGoods()
	{
		Debug.Log("Show Goods-----");
		set_goods_special.parent.gameObject.SetActive(false);
		set_goods.parent.gameObject.SetActive(true);
		set_skin.parent.gameObject.SetActive(false);

		// In the coin shop tab SetTabIndex leaves both lists empty, so maxCount falls back to the
		// coin item count. In the other tabs one list is empty and the other sets the count.
		int maxCount = Mathf.Max(ltShop_Billing.Count, ltShop_Goods.Count);
		if (maxCount <= 0)
		{
			maxCount = VPvPManager.Instance.GetVampCoinShipItemCount();
		}

		for (int i = 0; i < set_goods.childCount; i++)
		{
			set_goods.GetChild(i).gameObject.SetActive(false);
		}

		for (int listIndex = 0; listIndex < maxCount; listIndex++)
		{
			Transform bt_goods;
			// Unlike the package view, slots match list indexes one to one and are laid out three
			// per row, 250 units apart on both axes.
			if (set_goods.childCount <= listIndex)
			{
				bt_goods = NGUITools.AddChild(set_goods.gameObject, this.bt_goods).transform;
				EventDelegate.Add(bt_goods.GetComponent<UIButton>().onClick,BuyItem);
			}
			else
			{
				bt_goods = set_goods.GetChild(listIndex);
			}

			// Bt position
			bt_goods.localPosition = GameManager.Instance.SetIconArrayPosXY2(maxCount,3, listIndex,250.0f,250.0f);
			
			bt_goods.gameObject.SetActive(true);

			// Set Icon, Name
			string str_iconSprite = string.Empty;
			string str_name = string.Empty;
            float goodsCost = 0;
			string str_costType = string.Empty;

			Transform bt_desc = bt_goods.GetChild(0);
			Transform bt_character = bt_goods.GetChild(1);
			Transform set_icon_event = bt_goods.Find("set_event");
			set_icon_event.gameObject.SetActive(false);
			
			UISprite icon = bt_desc.GetComponent<UISprite>();

			int goodsIndex = 0;
			switch((eShopTab)tabIndex)
			{
			// Paid gem bundle with its icon taken from _res_name at 220x150. A positive
			// BonusGemRate config value adds an event tag worth that percentage of _reward_value,
			// with no decimals; a rate of 20 on a reward of 500 gives + icon_gem100.
			case eShopTab.ConsumedGoods: // 유료 상품
				{
					bt_goods.GetComponent<ButtonHelper>().index = ltShop_Billing[listIndex].ID;
					int bonusRate = Singleton<VGConfig>.Instance.Get("BonusGemRate", 0).ToInt();
					bt_desc.gameObject.SetActive(true);
					bt_character.gameObject.SetActive(false);
					str_iconSprite = ltShop_Billing[listIndex]._res_name;
					goodsIndex = ltShop_Billing[listIndex].ID;
					str_name = Localization.Get(ltShop_Billing[listIndex].ID + "_name");
					goodsCost = GetBillingCost(ltShop_Billing[listIndex]);
					str_costType = moneyUnit;

					icon.SetDimensions(220,150);

					if (bonusRate > 0)
					{
						set_icon_event.gameObject.SetActive(true);
						set_icon_event.GetChild(0).GetComponent<UILabel>().text = "+ icon_gem" + ((bonusRate * 0.01f) * ltShop_Billing[listIndex]._reward_value).ToString("n0");
					}
					else
					{
						set_icon_event.gameObject.SetActive(false);
					}
				}
				break;
			// Goods bought with in-game currency. The cost icon name comes from the reward manager
			// for _cost_type, and the icon is 110x110.
			case eShopTab.UnlimitGoods:
			case eShopTab.LimitGoods:
				{
					bt_goods.GetComponent<ButtonHelper>().index = ltShop_Goods[listIndex].ID;
					bt_desc.gameObject.SetActive(true);
					bt_character.gameObject.SetActive(false);
					
					string str_rewardType = ltShop_Goods[listIndex]._reward_type;
					string str_rewardID = ltShop_Goods[listIndex]._reward_strID;
					str_iconSprite = ltShop_Goods[listIndex]._res_name;
					goodsIndex = ltShop_Goods[listIndex].ID;
					str_name = Localization.Get(ltShop_Goods[listIndex].ID + "_name");
					goodsCost = ltShop_Goods[listIndex]._cost_value;
					string costType = ltShop_Goods[listIndex]._cost_type;
					str_costType = VRewardManager.Instance.GetIconName(costType, string.Empty);

					icon.SetDimensions(110,110);
				}
				break;
			// Coin shop items are addressed by list index, which BuyItem passes back to
			// GetVampCoinShopInfo. Character rewards with a grade show a portrait and a grade_N
			// badge instead of the sprite; other rewards use a 72x72 sprite, and the cost icon
			// comes from GetIconName with 6.
			case eShopTab.VampCoin:
				{
					bt_goods.GetComponent<ButtonHelper>().index = listIndex;
					VPacketCoinShop info = VPvPManager.Instance.GetVampCoinShopInfo(listIndex);
					int gradeId = VGameData.defRewardType.IsCharacterTypeGrade(info.rType);
					if (gradeId > 0)
					{
						bt_desc.gameObject.SetActive(false);
						bt_character.gameObject.SetActive(true);
						T_Character_Info charData = Singleton<AssetManager>.Instance.character_Info.FindID(info.rID.ToInt());
						if (charData != null)
						{
							bt_character.GetComponent<UITexture>().mainTexture = Singleton<VPlayerManager>.Instance.GetPortrait(VPlayerUnit.GetChaResName(charData.GetAssetID()));
							bt_character.GetChild(0).GetComponent<UISprite>().spriteName = "grade_"+gradeId;							
						}
					}
					else
					{
						bt_desc.gameObject.SetActive(true);
						bt_character.gameObject.SetActive(false);
						str_iconSprite = VRewardManager.Instance.GetIconName(info.rType, info.rID);
						icon.SetDimensions(72,72);
					}

					str_name = VRewardManager.Instance.GetName(info.rType, info.rID);

					goodsCost = info.cost;
					str_costType = VRewardManager.Instance.GetIconName(6, string.Empty);
				}
				break;
			}
			icon.spriteName = str_iconSprite;

			bt_goods.GetChild(2).GetComponent<UILabel>().text = str_name;

			Transform txt_limit = bt_goods.Find("txt_limit");
			int maxValue = 0;
			string limitKey = string.Empty;
			bool hasLimit = false;
			bool isSoldOut = false;
			// Limits apply only when ltShop_Goods has entries. An account limit takes priority
			// over a daily limit, and when neither is positive there is no limit label.
			if (ltShop_Goods.Count > 0)
			{
				if (ltShop_Goods[listIndex]._account_limit > 0)
				{
					maxValue = ltShop_Goods[listIndex]._account_limit;
					limitKey = "1timeLimited";
					hasLimit = true;
				}
				else if (ltShop_Goods[listIndex]._daily_limit > 0)
				{
					maxValue = ltShop_Goods[listIndex]._daily_limit;
					limitKey = "Limited Goods";
					hasLimit = true;
				}
				else
				{
					hasLimit = false;
				}
			}

			if (hasLimit)
			{
				txt_limit.gameObject.SetActive(true);
				UILabel saleCount = txt_limit.GetChild(0).GetComponent<UILabel>();
				UILabel limitType = txt_limit.GetComponent<UILabel>();
				// The bought count comes from dailyBuyCountList, and the label shows remaining
				// over maximum. A limit of 3 with 1 bought reads 2 / 3, and the item is sold out
				// once the bought count reaches the limit.
				int buyCount = dailyBuyCountList.Find(m=>m.item1 == ltShop_Goods[listIndex].ID).item2.ToInt();
				limitType.text = Localization.Get(limitKey);
				saleCount.text = string.Format("{0} / {1}",maxValue - buyCount, maxValue);

				if (buyCount >= maxValue) isSoldOut = true;
				else isSoldOut = false;
			}
			else
			{
				txt_limit.gameObject.SetActive(false);
				// Coin shop items have no limit label and count as sold out when buyType is
				// positive.
				if (tabIndex == (int)eShopTab.VampCoin)
				{
					VGameData.VPacketCoinShop info = VPvPManager.Instance.GetVampCoinShopInfo(listIndex);
					if (info.buyType > 0)
					{
						isSoldOut = true;
					}
				}
			}

			if (isSoldOut)
			{
				bt_goods.Find("soldOut").gameObject.SetActive(true);
				// Goods 910004 also shows the next supply level, which is the main level rounded
				// up to the next multiple of ten strictly above it. Level 23 gives 30, and level
				// 30 gives 40.
				if (goodsIndex == 910004)
				{
					UILabel txt_nextDate = bt_goods.Find("txt_nextSupply").GetComponent<UILabel>();
					txt_nextDate.gameObject.SetActive(true);
					int supplyLevel = (VPlayerManager.Instance.GetMainLevel() + 10) / 10 * 10;
					txt_nextDate.text = string.Format(Localization.Get("nextSupply"), supplyLevel);
				}
				else
				{
					bt_goods.Find("txt_nextSupply").gameObject.SetActive(false);
				}
			}
			else
			{
				bt_goods.Find("soldOut").gameObject.SetActive(false);
				bt_goods.Find("txt_nextSupply").gameObject.SetActive(false);
			}
			
			Transform set_cost = bt_goods.Find("set_cost/num_cost");
			// Shows the cost icon name or currency code, a space, then the cost.
			set_cost.GetComponent<UILabel>().text = str_costType + " " + goodsCost;
		}

		if (!isContinue) {
			set_goods.GetComponent<UIScrollView>().ResetPosition();
			isContinue = true;
		}
	}

	/// <summary>
	/// Builds the skin view from lstSkin_Goods, reading dates, names and prices from ltShop_Billing
	/// at the same index, so the two lists are walked in step. Skins outside the billing date
	/// window are skipped without using a slot.
	/// </summary>
	void ShowSkinGoods()
	{
		set_goods_special.parent.gameObject.SetActive(false);
		set_goods.parent.gameObject.SetActive(false);
		set_skin.parent.gameObject.SetActive(true);
		
		int maxCount = lstSkin_Goods.Count;
		for (int i = 0; i < set_skin.childCount; i++)
		{
			set_skin.GetChild(i).gameObject.SetActive(false);
		}
		
		long nowTime = NetTimeUtil.NowTimeStamp;
		
		int btActivedCount = 0;
        int totalNum = 0;
		for (int listIndex = 0; listIndex < maxCount; listIndex++)
		{
			long startTime =
				NetTimeUtil.TimestampFromDateTime(ltShop_Billing[listIndex]._start_date.ToDateTime());
            
			long endTime =
				NetTimeUtil.TimestampFromDateTime(ltShop_Billing[listIndex]._end_date.ToDateTime());

            TimeSpan dueDate = ltShop_Billing[listIndex]._end_date.ToDateTime() - NetTimeUtil.Now;
				
			if (startTime > nowTime || nowTime > endTime)
				continue;

			bool hasSkin = false;


			Transform bt_skin;
			if (set_skin.childCount <= btActivedCount)
			{
				bt_skin = NGUITools.AddChild(set_skin.gameObject, bt_skinGoods).transform;
				EventDelegate.Add(bt_skin.GetComponent<UIButton>().onClick,BuyItem);
			}
			else
			{
				bt_skin = set_skin.GetChild(btActivedCount);
			}

			// The button carries the skin ID for BuyItem. Buttons are laid out three per row at
			// 250 by 475 units, positioned by visible count rather than list index.
			bt_skin.GetComponent<ButtonHelper>().index = lstSkin_Goods[listIndex].ID;
            bt_skin.localPosition = GameManager.Instance.SetIconArrayPosXY2(maxCount, 3, btActivedCount, 250.0f, 475.0f);
			bt_skin.gameObject.SetActive(true);

			// Skin Icon
			UITexture img_skin = bt_skin.GetChild(0).GetComponent<UITexture>();

			// Name
			UILabel txt_name = bt_skin.GetChild(1).GetComponent<UILabel>();
	
			// Class Name
			UILabel txt_country = bt_skin.GetChild(2).GetComponent<UILabel>();
			
			// Desc
			UILabel txt_desc = bt_skin.GetChild(3).GetComponent<UILabel>();
			UILabel txt_skinEffect = bt_skin.Find("txt_skinEffect").GetComponent<UILabel>();
			UILabel txt_ability = txt_skinEffect.transform.GetChild(0).GetComponent<UILabel>();
			
			img_skin.mainTexture = VPlayerManager.Instance.GetPortrait(lstSkin_Goods[listIndex]._res_name);
            
			T_Character_Info characterInfo = Singleton<AssetManager>.Instance.character_Info.Find( delegate( T_Character_Info _item ) { return _item._strID == lstSkin_Goods[listIndex]._link_character_strID; });
			
			txt_name.text = Localization.Get(ltShop_Billing[listIndex].GetAssetID() + "_name");

			btActivedCount++;
			string str_costType = moneyUnit;

			UILabel num_cost = bt_skin.Find("set_cost/num_cost").GetComponent<UILabel>();
			num_cost.text = str_costType + " " + GetBillingCost(ltShop_Billing[listIndex]);
			txt_skinEffect.text = string.Format(Localization.Get(lstSkin_Goods[listIndex].ID + "_desc"),lstSkin_Goods[listIndex]._option_value);
            
			txt_ability.text = Localization.Get( lstSkin_Goods[ listIndex ].ID + "_target_desc" );

            // A skin counts as owned when the skin manager has it or its billing product has a
            // purchase history. Owned skins show soldOut, hide the sale timer and use
            // SkinEmptyColor on the portrait.
            hasSkin = VMSkin.Instance.HasSkin(lstSkin_Goods[listIndex]._strID);
            if (VUserManager.Instance.HasBoughtHistroy(ltShop_Billing[listIndex].ID))
            {
                hasSkin = true;
            }
            if ( hasSkin )
            {
                bt_skin.Find("soldOut").gameObject.SetActive( true );
                UILabel txt_timer = bt_skin.Find( "txt_saleLimit" ).GetComponent<UILabel>();
                txt_timer.gameObject.SetActive( false );
                img_skin.color = SkinEmptyColor;
            }
            else
            {
                bt_skin.Find( "soldOut" ).gameObject.SetActive( false );
                UILabel txt_timer = bt_skin.Find( "txt_saleLimit" ).GetComponent<UILabel>();
                txt_timer.gameObject.SetActive( true );
                // One countdown to the billing end date per unowned skin. These handles are not
                // stored, so they stop at zero or when SetTabIndex or OnCloseUI stops all
                // coroutines.
                StartCoroutine( CoRefreshSkinTimer( txt_timer, ltShop_Billing[listIndex]._end_date.ToDateTime( ) ) );
                img_skin.color = Color.white;
            }

            totalNum++;
		}

		// The empty-state text appears when no skin passed the date check.
		set_skin.parent.Find( "txt_empty" ).gameObject.SetActive( totalNum == 0 );

		if (!isContinue) {
			set_skin.GetComponent<UIScrollView>().ResetPosition();
			isContinue = true;
		}
	}

	/// <summary>
	/// Counts down to the coin shop refresh time reported by VPvPManager. With an hour or more left
	/// it shows hours and minutes and updates each minute; below that it shows minutes and seconds,
	/// or seconds alone, and updates each second. At zero it shows the free-refresh text, ends and
	/// clears the tracked handle; 2h15m left shows timeCount3 with 2 and 15.
	/// </summary>
	IEnumerator CoRefreshTime( UILabel timer )
	{
		bool loop = true;
		while ( loop )
		{
			WaitForSeconds waiter = waitSecond;

			TimeSpan refrehSpan = VPvPManager.Instance.GetVampShopTimeSpan();
			if ( ( int )refrehSpan.TotalHours > 0 )
			{
				timer.text = string.Format( Localization.Get( "timeCount3" ), refrehSpan.Hours, refrehSpan.Minutes );
				waiter = waitMinutes;
			}
			else if ( ( int )refrehSpan.TotalMinutes > 0 )
			{
				timer.text = string.Format( Localization.Get( "timeCount4" ), refrehSpan.Minutes, refrehSpan.Seconds );
				waiter = waitSecond;
			}
            else if ( refrehSpan.TotalSeconds > 0 )
			{
				timer.text = string.Format( Localization.Get( "createTicketTime2" ), refrehSpan.Seconds );
				waiter = waitSecond;
			}
			else
			{
                loop = false;
				timer.text = Localization.Get( "refreshGoodsListFree" );
				waiter = null;
            }

			yield return waiter;
		}

		refreshLeagueTimerCoroutine = null;
	}
	
	/// <summary>
	/// Steps through hours, minutes and seconds like CoRefreshTime, but counts the gap from
	/// VUserManager.NextDateGap and hides the label at zero. It also clears the shared handle when
	/// it finishes.
	/// </summary>
	IEnumerator CoRefreshDailyLimitTimer( UILabel timer )
	{
		bool loop = true;
		while ( loop )
		{
			WaitForSeconds waiter = waitSecond;
			
			TimeSpan refrehSpan = VUserManager.Instance.NextDateGap();
			timer.gameObject.SetActive( true );
			if ( ( int )refrehSpan.TotalHours > 0 )
			{
				timer.text = string.Format( Localization.Get( "timeCount3" ), refrehSpan.Hours, refrehSpan.Minutes );
				waiter = waitMinutes;
			}
			else if ( ( int )refrehSpan.TotalMinutes > 0 )
			{
				timer.text = string.Format( Localization.Get( "timeCount4" ), refrehSpan.Minutes, refrehSpan.Seconds );
				waiter = waitSecond;
			}
			else if ( refrehSpan.TotalSeconds > 0 )
			{
				timer.text = string.Format( Localization.Get( "createTicketTime2" ), refrehSpan.Seconds );
				waiter = waitSecond;
			}
			else
			{
				loop = false;
				timer.gameObject.SetActive( false );
				waiter = null;
			}
			
			yield return waiter;
		}
		
		refreshLeagueTimerCoroutine = null;
	}

    /// <summary>
    /// If more than 31 days are left, hides the label and stops at once. Otherwise it shows whole
    /// days with timeCount9 and updates each minute, then hours, minutes and seconds like the other
    /// timers; 5 days 3 hours left shows 5 with timeCount9.
    /// </summary>
    IEnumerator CoRefreshSkinTimer( UILabel timer, DateTime endTime )
    {
        bool loop = true;
        while ( loop )
        {
            WaitForSeconds waiter = waitSecond;

            TimeSpan dueDate = endTime - NetTimeUtil.Now;
            timer.gameObject.SetActive( true );
            if ( dueDate.TotalDays > 31.0f )
            {
                loop = false;
                timer.gameObject.SetActive( false );
                break;
            }
            else if ( ( int )dueDate.TotalDays > 0 )
            {
                timer.text = string.Format( Localization.Get( "timeCount9" ), dueDate.Days );
                waiter = waitMinutes;
            }
            else if ( ( int )dueDate.TotalHours > 0 )
            {
                timer.text = string.Format( Localization.Get( "timeCount3" ), dueDate.Hours, dueDate.Minutes );
                waiter = waitMinutes;
            }
            else if ( ( int )dueDate.TotalMinutes > 0 )
            {
                timer.text = string.Format( Localization.Get( "timeCount4" ), dueDate.Minutes, dueDate.Seconds );
                waiter = waitSecond;
            }
            else if ( dueDate.TotalSeconds > 0 )
            {
                timer.text = string.Format( Localization.Get( "createTicketTime2" ), dueDate.Seconds );
                waiter = waitSecond;
            }
            else
            {
                loop = false;
                timer.gameObject.SetActive( false );
                waiter = null;
            }

            yield return waiter;
        }
    }

    /// <summary>
    /// Click handler for the tab buttons. The tab number is read from the clicked button's
    /// ButtonHelper index.
    /// </summary>
    public void SetTab()
	{
		int index = UIButton.current.GetComponent<ButtonHelper>().index;
		SetTabIndex(index);
	}

    /// <summary>
    /// Rebuilds the goods ID and bought count pairs from the PurchaseData JSON. Goods missing from
    /// the saved data, or every good when the data cannot be parsed into a list, get a count of 0.
    /// </summary>
    void RefreshBuyCount()
    {
        dailyBuyCountList.Clear();
        List<VPacketPurchaseItem> infoList = MathUtils.ParseJson<List<VPacketPurchaseItem>>(VGSaveData.GetServerData("PurchaseData", string.Empty));
        if (dailyBuyCountList == null)
        {
            dailyBuyCountList = new List<Pair<int, int>>();
        }

        for (int i = 0; i < ltShop_Goods.Count; i++)
        {
            VPacketPurchaseItem item = null;
            if (infoList != null)
            {
                item = infoList.Find(m => m.assetID == ltShop_Goods[i].ID);
            }

            if (item == null)
            {
                Pair<int, int> pair = new Pair<int, int>(ltShop_Goods[i].ID, 0);
                dailyBuyCountList.Add(pair);
            }
            else
            {
                Pair<int, int> pair = new Pair<int, int>(ltShop_Goods[i].ID, item.count);
                dailyBuyCountList.Add(pair);
            }
        }
    }

	/// <summary>
	/// Switches to a tab and rebuilds it. It clears both product lists and the timer label, stops
	/// all coroutines, fills the list the tab needs, calls the matching Show method and sets up
	/// timers and refresh buttons.
	/// </summary>
	void SetTabIndex(int _index)
	{
		if (tabIndex != _index)
		{
			isContinue = false;
		}
		tabIndex = _index;
		ltShop_Billing.Clear();
		ltShop_Goods.Clear();

		Transform remainTime = transform.Find("num_remainingTime");
		remainTime.gameObject.SetActive(false);

		StopAllCoroutines();
		switch ( ( eShopTab )_index )
		{
		// Packages are billing products of type PACKAGE. This tab has no tracked timer, so the
		// handle is cleared.
		case eShopTab.SpecialPackage: 
			ltShop_Billing = Singleton<AssetManager>.Instance.shop_Billing.FindAll(delegate (T_Shop_Billing m) { return m._product_type == "PACKAGE";});
			ShowGoods_Special();
			refreshLeagueTimerCoroutine = null;
			break;
		// Limited goods also start the daily countdown on num_remainingTime. If a handle is still
		// tracked, that coroutine is stopped and a new one replaces it.
		case eShopTab.LimitGoods:
			ltShop_Goods = Singleton<AssetManager>.Instance.shop_Goods.FindAll(delegate (T_Shop_Goods m) { return m._goods_type == "LIMIT";});
			RefreshBuyCount();

            remainTime.gameObject.SetActive( true );
			if ( refreshLeagueTimerCoroutine == null )
			{
				refreshLeagueTimerCoroutine = StartCoroutine( CoRefreshDailyLimitTimer( remainTime.GetComponent<UILabel>( ) ) );
			}
			else
			{
				StopCoroutine( refreshLeagueTimerCoroutine );
				refreshLeagueTimerCoroutine = StartCoroutine( CoRefreshDailyLimitTimer( remainTime.GetComponent<UILabel>( ) ) );
			}
			ShowGoods();
			break;
		case eShopTab.UnlimitGoods:
			ltShop_Goods = Singleton<AssetManager>.Instance.shop_Goods.FindAll(delegate (T_Shop_Goods m) { return m._goods_type == "UNLIMIT";});
			RefreshBuyCount();
			ShowGoods();
			refreshLeagueTimerCoroutine = null;
			break;
		case eShopTab.ConsumedGoods:
			ltShop_Billing = Singleton<AssetManager>.Instance.shop_Billing.FindAll(delegate(T_Shop_Billing m) { return m._product_type == "CONSUMED";});
			ShowGoods();
			refreshLeagueTimerCoroutine = null;
			break;
		case eShopTab.Skin:
			// The Skin tab opens only when the SkinOpen config value is 1 (the default). Otherwise
			// it shows the For_Update error popup and leaves the view as it was.
			int skinOpen = Singleton<VGConfig>.Instance.GetInt("SkinOpen",1);
			
			if (skinOpen == 1) {
				ltShop_Billing = Singleton<AssetManager>.Instance.shop_Billing.FindAll(delegate(T_Shop_Billing m) { return m._product_type == "SKIN";});
				lstSkin_Goods = Singleton<AssetManager>.Instance.character_skin.GetList();
				ShowSkinGoods();
				refreshLeagueTimerCoroutine = null;
			}
			else{
				CommonPopupManager.Instance.SimpleError("For_Update");
			}
			break;
		// With a free refresh available, only the free button shows and the countdown is hidden.
		// Otherwise the paid button shows the PVP_MARKET_RESET_COST value and the countdown starts
		// again.
		case eShopTab.VampCoin:
			ShowGoods();

			if (VPvPManager.Instance.AbleFreeRefreshCount())
			{
				transform.Find("bt_refresh").gameObject.SetActive(false);
                transform.Find("bt_refresh_Free").gameObject.SetActive(true);

				HideRemainTime();
			}
			else
			{
				Transform refreshBtn = transform.Find("bt_refresh");
				refreshBtn.gameObject.SetActive(true);
				transform.Find ("bt_refresh_Free").gameObject.SetActive (false);
				
				int refreshCost = VGConfig.Instance.Get("PVP_MARKET_RESET_COST").ToInt();
				UILabel costText = refreshBtn.GetChild (0).GetComponent<UILabel> ();
				
				costText.text = refreshCost.ToString();
				
				UILabel timer = transform.Find ("num_remainningTime").GetComponent<UILabel> ();
				timer.gameObject.SetActive (true);

				if ( refreshLeagueTimerCoroutine == null )
				{
					refreshLeagueTimerCoroutine = StartCoroutine (CoRefreshTime (timer));
				}
				else
				{
					StopCoroutine( refreshLeagueTimerCoroutine );
					refreshLeagueTimerCoroutine = StartCoroutine (CoRefreshTime (timer));
				}
			}

			break;
		}

		// Every tab numbered below the coin shop hides both refresh buttons and calls
		// HideRemainTime.
		if( tabIndex < (int)eShopTab.VampCoin )
		{
			transform.Find("bt_refresh").gameObject.SetActive(false);
            transform.Find("bt_refresh_Free").gameObject.SetActive(false);

			HideRemainTime();
		}
	}

	/// <summary>
	/// Hides the coin shop countdown label and stops whichever timer coroutine the handle currently
	/// tracks.
	/// </summary>
	void HideRemainTime()
	{
		transform.Find("num_remainningTime").gameObject.SetActive(false);

		if ( refreshLeagueTimerCoroutine != null )
		{
			StopCoroutine( refreshLeagueTimerCoroutine );
			refreshLeagueTimerCoroutine = null;
		}
	}

	/// <summary>
	/// Switches the tab from outside the tab buttons, then updates the tabs control's index through
	/// SetIndex_NoExecute.
	/// </summary>
	public void SetTabIndex_Direct(int _index)
	{
		SetTabIndex(_index);
		transform.Find("tabs").GetComponent<UI_Tabs>().SetIndex_NoExecute(_index);
	}

	/// <summary>
	/// Opens the billing detail UI for the clicked button. ButtonHelper.index holds a coin shop
	/// list index in the coin tab and a product or skin ID elsewhere.
	/// </summary>
	void BuyItem()
	{
		int goodsIndex = UIButton.current.GetComponent<ButtonHelper>().index;

		if (tabIndex == (int)eShopTab.VampCoin)
		{
			VPacketCoinShop buyInfo = VPvPManager.Instance.GetVampCoinShopInfo(goodsIndex);

			// Returns without opening the detail UI when the reward manager rejects this reward
			// for a count of 1.
			if (VRewardManager.Instance.IsValid(buyInfo.rType, buyInfo.rID, 1) == false)
				return;

			UI_Control.Instance.UIOn_BillingDetail(goodsIndex,buyInfo);
		}
		else if (tabIndex == (int)eShopTab.Skin)
		{
			// Finds the skin and its billing product by reward string ID. It refuses with
			// error_buyOverAccount if the skin is owned or that product already has a purchase
			// history.
			T_Character_Skin_Info skinInfo = lstSkin_Goods.Find(m=>m.ID ==  goodsIndex);

			T_Shop_Billing shopBilling = ltShop_Billing.Find(m=>
			                                                 m._reward_strID ==  skinInfo._strID );
			
			bool hasSkin = VMSkin.Instance.HasSkin(skinInfo._strID);
			if (!hasSkin && VUserManager.Instance.HasBoughtHistroy(shopBilling.ID))
			{
				hasSkin = true;
			}
			
			if (hasSkin)
			{
				CommonPopupManager.Instance.SimpleError(Localization.Get("error_buyOverAccount"));
				return;
			}

			UI_Control.Instance.UIOn_BillingDetail(goodsIndex,skinInfo);		
	
		}
		else
		{
			// Each remaining tab fills only one list, so this passes false when goods are listed
			// and true when billing products are listed.
			if (ltShop_Goods.Count > 0) UI_Control.Instance.UIOn_BillingDetail(goodsIndex, false);
			if (ltShop_Billing.Count > 0) UI_Control.Instance.UIOn_BillingDetail(goodsIndex, true);
		}
	}

	/// <summary>
	/// Draws a random normal unit and opens its member info. Nothing happens when no unit is
	/// returned.
	/// </summary>
	public void GetNormalCha()
	{
		VPlayerUnit newCharacter = VPlayerManager.Instance.NewRandomUnit(VPlayerManager.eRandomUnitType.Normal);
		if ( newCharacter != null )
		{
			UI_Control.Instance.UIOn_MemberInfo( newCharacter.m_Data.m_uniqID );
		}
	}

	/// <summary>
	/// Same as GetNormalCha, but draws a random premium unit.
	/// </summary>
	public void GetPremiumCha()
	{
		VPlayerUnit newCharacter = VPlayerManager.Instance.NewRandomUnit(VPlayerManager.eRandomUnitType.Premium);
		if ( newCharacter != null )
		{
			UI_Control.Instance.UIOn_MemberInfo( newCharacter.m_Data.m_uniqID );
		}
	}

	/// <summary>
	/// Opens the mailbox UI with argument 1.
	/// </summary>
	public void UIOn_MailBox()
	{
		UI_Control.Instance.UIOn_MailBox(1);
	}

	/// <summary>
	/// Asks for confirmation with the PVP_MARKET_RESET_COST value, then sends a refresh request of
	/// type 59 with paramStr "1".
	/// </summary>
	public void OnClick_RefreshVampCoin()
	{
		int cost = VGConfig.Instance.Get("PVP_MARKET_RESET_COST").ToInt();
		string content = String.Format(Localization.Get("confirm_VampShopRefresh"),cost);
		CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.YESNO, content,()=>
		{
			// Before sending, checks type 2 with the negative cost and stops if IsValid returns
			// false.
			if (VRewardManager.Instance.IsValid(2,string.Empty, -cost) == false)
				return;
			
			CUserRewardPacket reqLetter = new CUserRewardPacket();
			reqLetter.reqType = 59;
			reqLetter.paramStr = "1";

			VRewardManager.Instance.SendRequest(reqLetter, (package) =>
			                           {
				// The response carries RewardJson, whose resultStr1 holds the new store contents
				// and resultStr2 the next refresh time. Both go to VPvPManager before the grid is
				// rebuilt.
				ActionResult result = package.GetResponseData();
				string rewardJson = result.Get<string>("RewardJson");
				CUserRewardPacket rewardInfo = MathUtils.ParseJson<CUserRewardPacket>(rewardJson);				

				string refreshJson = rewardInfo.resultStr1;
				long nextRefreshTime = rewardInfo.resultStr2.ToLong();
				
				VPvPManager.Instance.UpdateVampStore(refreshJson, nextRefreshTime);
				ShowGoods();
			});
		});
		
	}

	/// <summary>
	/// The free refresh sends the same request type 59 with paramStr "0", without a cost check.
	/// </summary>
	public void OnClick_FreeFresh()
	{
        CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.YESNO, Localization.Get("confirm_VampShopFreeRefresh"), () =>
			{
				CUserRewardPacket reqLetter = new CUserRewardPacket();
				reqLetter.reqType = 59;
				reqLetter.paramStr = "0";

				VRewardManager.Instance.SendRequest(reqLetter, (package) =>
				                           {
					ActionResult result = package.GetResponseData();
					string rewardJson = result.Get<string>("RewardJson");
					CUserRewardPacket rewardInfo = MathUtils.ParseJson<CUserRewardPacket>(rewardJson);
					
					string refreshJson = rewardInfo.resultStr1;
					long nextRefreshTime = rewardInfo.resultStr2.ToLong();
					
					VPvPManager.Instance.UpdateVampStore(refreshJson, nextRefreshTime);

					// After a free refresh it switches to the paid button and the countdown, as
					// SetTabIndex does when no free refresh is left. The countdown starts only if
					// no handle is tracked.
					Transform refreshBtn = transform.Find("bt_refresh");
					refreshBtn.gameObject.SetActive(true);
					transform.Find ("bt_refresh_Free").gameObject.SetActive (false);
					
					int refreshCost = VGConfig.Instance.Get("PVP_MARKET_RESET_COST").ToInt();
					UILabel costText = refreshBtn.GetChild (0).GetComponent<UILabel> ();
					
					costText.text = refreshCost.ToString();
					
					UILabel timer = transform.Find ("num_remainningTime").GetComponent<UILabel> ();
					timer.gameObject.SetActive (true);
					
					if ( refreshLeagueTimerCoroutine == null )
					{
						refreshLeagueTimerCoroutine = StartCoroutine (CoRefreshTime (timer));
					}

					ShowGoods();
				});
			});
	}
}
