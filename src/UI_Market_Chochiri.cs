/*
 * Lists equipment for sale with icon, grade, name, required class and price. A buy press opens an
 * item-detail popup with a buy action attached and hides the list until the popup closes.
 * Confirming runs the gold and inventory checks, then sends the purchase request and redraws the
 * list from the server result.
 */
using UnityEngine;

using HFramework;
using VNetwork;
using VGameData;
using GameAsset;

public class UI_Market_Chochiri : MonoBehaviour {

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

		for(int i = 0; i < set_goods.childCount; i++)
		{
			set_goods.GetChild (i).gameObject.SetActive (false);
		}

		for(int i = 0; i < itemCount; i++)
		{
			Transform item = null;

			var itemData = Singleton<VFieldManager>.Instance.GetChochiriMartItem (i);

			if(set_goods.childCount <= i)
			{
				item = (NGUITools.AddChild (set_goods.gameObject, bt_goods)).transform;

				Transform btn_buy = item.Find ("bt_buy");
				UILabel buttonLabel = btn_buy.Find ("txt").GetComponent<UILabel>();
				// The buy button is relabelled to show details, because pressing it opens the
				// detail popup rather than buying at once.
				buttonLabel.text = Localization.Get ("ShowDetail");
				btn_buy.GetComponent<ButtonHelper> ().index = i;
				EventDelegate.Add (btn_buy.GetComponent<UIButton> ().onClick, BuyItem);

				item.localPosition = GameManager.Instance.SetIconArrayPosY (itemCount, i, 154);
			} else
			{
				item = set_goods.GetChild (i);
			}
			item.gameObject.SetActive (true);

			int itemKind = itemData.m_Data.m_rType;
			int itemCode = itemData.m_Data.m_rID;
			int itemPrice = itemData.m_Asset._goods_price;

			string iconName = Singleton<VRewardManager>.Instance.GetIconName (itemKind, itemCode.ToString());
			T_Item_Equip_Info equipInfo = Singleton<AssetManager>.Instance.item_Equip_Info.FindID (itemCode);
			// The required-class text key is built from the equip type that matches the item's
			// equip type ID.
			T_Item_Equip_Type equipTypeInfo = Singleton<AssetManager>.Instance.item_Equip_Type.Find (m => m._equip_type == equipInfo._equip_type_strID);
			string characterClassDescCode = equipTypeInfo.ID + "_required_job";

			Transform itemInfoTf = item.GetChild (0);
			UISprite item_icon = itemInfoTf.GetChild (0).GetComponent<UISprite> ();
			UISprite item_gradeBG = itemInfoTf.GetChild (1).GetComponent<UISprite> ();
			UILabel item_name = itemInfoTf.GetChild (2).GetComponent<UILabel> ();
			Singleton<VRewardManager>.Instance.SetItemIcon (itemKind, itemCode.ToString(), 1, item_icon, item_gradeBG, null, item_name, item.GetChild (1).GetComponent<UILabel>());

			item.GetChild (2).GetComponent<UILabel> ().text = Localization.Get (characterClassDescCode);

			Transform cost = item.GetChild (3);
			cost.GetComponent<UILabel> ().text = itemPrice.ToString();

			// A buy type above zero marks the item as bought.
			bool isComplete = itemData.m_Data.m_buyType > 0;
			item.Find ("set_complete").gameObject.SetActive ( isComplete);
			item.Find ("bt_buy").gameObject.SetActive (!isComplete);
			cost.gameObject.SetActive (!isComplete);
		}
	}

	void StartPopDetail()
	{
		int itemIndex = UIButton.current.GetComponent<ButtonHelper> ().index;
		VGChochiriMart martItem = Singleton<VFieldManager>.Instance.GetChochiriMartItem (itemIndex);

		ItemPopupManager.Instance.StartPopup(0, martItem.m_Data.m_rUniqID, ClosePopDetail);
		set_goods.gameObject.SetActive (false);
	}

	/// <summary>
	/// Shows the list again when the popup closes; it is hidden while the popup is open.
	/// </summary>
	void ClosePopDetail()
	{
		set_goods.gameObject.SetActive(true);
	}

	/// <summary>
	/// Keeps the pressed row's index between BuyItem and BuyItemConfirm, which the popup calls
	/// later.
	/// </summary>
	int slotIndex;
	void BuyItem()
	{
		slotIndex = UIButton.current.GetComponent<ButtonHelper> ().index;
		VGChochiriMart martItem = Singleton<VFieldManager>.Instance.GetChochiriMartItem (slotIndex);

		ItemPopupManager.Instance.SetBuyAction (BuyItemConfirm);
		ItemPopupManager.Instance.StartPopup(0, martItem.m_Data.m_rUniqID, ClosePopDetail);
		set_goods.gameObject.SetActive (false);
	}

	void BuyItemConfirm()
	{
		VGChochiriMart martItem = Singleton<VFieldManager>.Instance.GetChochiriMartItem (slotIndex);

		// The item must exist in equipment lookup 201; if it does not, nothing happens.
		VGEquipInfo equipInfo = Singleton<VEquipManager>.Instance.FindUniqID (201, martItem.m_Data.m_rUniqID);
		if (equipInfo == null)
			return;

		int requireGold = martItem.m_Asset._goods_price;
		// Gold check using a negative amount equal to the price, as in the other shop.
		if (!Singleton<VRewardManager>.Instance.IsValid (1, string.Empty, -requireGold, 1))
			return;

		if(Singleton<VEquipManager>.Instance.IsMaxInventory(1))
		{
			CommonPopupManager.Instance.SimpleError ("error_invenFull");
			return;
		}

		CUserRewardPacket msg = new CUserRewardPacket ();
		// Request type 9; the mart entry ID goes as the parameter. After the response, buy type is
		// updated from the server result, saved and redrawn.
		msg.reqType = 9;
		msg.paramStr = martItem.m_Data.m_aID.ToString ();

		Singleton<VRewardManager>.Instance.SendRequest (msg, (netPackage) => {
			HFramework.Net.ActionResult rspData = netPackage.GetResponseData ();
			int reqType = rspData.Get<int>("ReqType");
			string rewardJson = rspData.Get<string>("RewardJson");
			VNetwork.CUserRewardPacket getItems = HFramework.MathUtils.ParseJson<VNetwork.CUserRewardPacket>(rewardJson);

			martItem.m_Data.m_buyType = getItems.resultStr1.ToInt();
			Singleton<VFieldManager>.Instance.SaveData_Mart();
			GameObject.FindWithTag("Player").GetComponent<Player>().StartNpcPurchaseAction();
			ShowGoods();
		});
	}


}
