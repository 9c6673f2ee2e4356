/*
 * Shows a shop's goods as rows of item, cost and bought state, and buys one entry through a reward
 * request. Rows are created on demand and reused afterwards, so each button keeps the index it was
 * given at creation. Opening the shop moves the camera focus, and closing it resets the focus.
 */
using UnityEngine;

using HFramework;
using VNetwork;
using VGameData;

public class UI_Market_Bachiri : MonoBehaviour {

	Transform set_goods;
	public GameObject bt_goods;

	Cam_Move script_cam;

	void Awake()
	{
		set_goods = transform.GetChild (0);

		script_cam = Camera.main.GetComponent<Cam_Move> ();
	}

	void OnStartUI()
	{
		ShowGoods ();

		script_cam.SetFocusPos (new Vector3 (2.8f, 0, -2.8f));

		set_goods.GetComponent<UIScrollView> ().ResetPosition ();
	}
	void OnCloseUI()
	{
		script_cam.ResetFocusPos ();
		Singleton<UI_Control>.Instance.UIOff_SpeechSimple ();
	}

	void ShowGoods()
	{
		int itemCount = Singleton<VFieldManager>.Instance.MartItemCount;

		// All rows are hidden first, so rows beyond the current item count stay hidden.
		for(int i = 0; i < set_goods.childCount; i++)
		{
			set_goods.GetChild (i).gameObject.SetActive (false);
		}

		for(int i = 0; i < itemCount; i++)
		{
			Transform item = null;

			var itemData = Singleton<VFieldManager>.Instance.GetBarchiriMartItem (i);

			if(set_goods.childCount <= i)
			{
				item = (NGUITools.AddChild (set_goods.gameObject, bt_goods)).transform;

				Transform btn_buy = item.Find ("bt_buy");
				// The index is set only when the row is created; a reused row keeps the same
				// index, which matches i.
				btn_buy.GetComponent<ButtonHelper> ().index = i;
				EventDelegate.Add (btn_buy.GetComponent<UIButton> ().onClick, BuyItem);

				item.localPosition = GameManager.Instance.SetIconArrayPosY (itemCount, i, 110);
			} else
			{
				item = set_goods.GetChild (i);
			}

			item.gameObject.SetActive (true);

			item.GetChild (0).GetChild(0).GetComponent<UISprite> ().spriteName = ("icon_" + itemData.m_Asset._goods_type);
			item.GetChild (1).GetComponent<UILabel> ().text = Localization.Get (itemData.m_Asset._goods_type);
			item.GetChild (2).GetComponent<UILabel> ().text = Localization.Get (itemData.m_Asset._goods_type + "_desc");

			Transform cost = item.GetChild (3);
			cost.GetComponent<UILabel> ().text = itemData.m_Data.m_cost.ToString();

			// A count above zero marks the item as bought and hides its buy button and cost.
			bool isComplete = itemData.m_Data.m_count > 0;
			item.Find ("set_complete").gameObject.SetActive (isComplete);
			item.Find ("bt_buy").gameObject.SetActive (!isComplete);
			cost.gameObject.SetActive (!isComplete);
		}
	}

	void BuyItem()
	{
		int itemIndex = UIButton.current.GetComponent<ButtonHelper> ().index;
		VGBaciriMart martItem = Singleton<VFieldManager>.Instance.GetBarchiriMartItem (itemIndex);

		if (martItem.m_Data.m_count > 0)
			return;

		int requireGold = martItem.m_Data.m_cost;
		// Checks gold (reward type 1) against a negative amount equal to the cost; if gold is
		// short, the purchase ends here.
		if (!Singleton<VRewardManager>.Instance.IsValid (1, string.Empty, -requireGold, 1))
			return;

		CUserRewardPacket msg = new CUserRewardPacket ();
		// Request type 10; the mart entry ID goes as the parameter.
		msg.reqType = 10;
		msg.paramStr = martItem.m_Data.m_aID.ToString ();
		Singleton<VRewardManager>.Instance.SendRequest (msg, (netPackage) => {
			Player player = GameObject.FindWithTag("Player").GetComponent<Player>();
			if(player == null)
				return;

			// Heals the party by the item's hp and mp rates only after the server accepts the
			// purchase.
			if(martItem.m_Data.m_hp > 0)
			{
				Singleton<CharacterContainer>.Instance.Recovery_hpValueRateAll(martItem.m_Data.m_hp);
			}
			if(martItem.m_Data.m_mp > 0)
			{
				Singleton<CharacterContainer>.Instance.Recovery_mpRateAll(martItem.m_Data.m_mp);
			}
			HFramework.Net.ActionResult rspData = netPackage.GetResponseData ();
			int reqType = rspData.Get<int>("ReqType");
			string rewardJson = rspData.Get<string>("RewardJson");
			VNetwork.CUserRewardPacket getItems = HFramework.MathUtils.ParseJson<VNetwork.CUserRewardPacket>(rewardJson);

			// The bought count comes from the server's reward JSON, is saved, and is then redrawn.
			martItem.m_Data.m_count = getItems.resultStr1.ToInt();
			Singleton<VFieldManager>.Instance.SaveData_Mart();
			GameObject.FindWithTag("Player").GetComponent<Player>().StartNpcPurchaseAction();
			ShowGoods();
		});
	}

}
