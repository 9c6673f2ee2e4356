/*
 * Lists the characters that can be recruited, showing each one's portrait, name and scout cost or
 * "already recruited" state. Row i shows the player unit found by FindIndex(11, i). Pressing a row
 * opens that unit's member info rather than buying it directly.
 */
using UnityEngine;

using HFramework;
using VNetwork;
using VGameData;

public class UI_Market_Character : MonoBehaviour {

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

		script_cam.SetFocusPos (new Vector3 (3.2f, 0, -3.2f));

		set_goods.GetComponent<UIScrollView> ().ResetPosition ();
	}
	void OnCloseUI()
	{
		script_cam.ResetFocusPos ();
		Singleton<UI_Control>.Instance.UIOff_SpeechSimple ();
	}

	void ShowGoods()
	{
		for(int i = 0; i < set_goods.childCount; i++)
		{
			set_goods.GetChild (i).gameObject.SetActive (false);
		}


		VMart_Slot1 martSlot1 = Singleton<VFieldManager>.Instance.GetMartSlot1();
		int array_Count = martSlot1.m_itemList.Count;
		for(int i = 0; i < array_Count; i++)
		{
			VDataMartSlot1 slot1Data = martSlot1.m_itemList [i].m_Data;
			VPlayerUnit playerUnit = Singleton<VPlayerManager> .Instance.FindIndex (11, i);
			// When no unit exists for a slot, its row stays hidden from the reset above.
			if (playerUnit == null)
			{
				Debug.Log ("playerUnit is Null");
				continue;
			}

			Transform item = null;

			if(set_goods.childCount <= i)
			{
				item = (NGUITools.AddChild (set_goods.gameObject, bt_goods)).transform;
				// The button index is assigned only on creation, so a reused row keeps the slot
				// index it was given then.
				item.GetComponent<ButtonHelper> ().index = i;
				EventDelegate.Add (item.GetComponent<UIButton> ().onClick, BuyItem);
				item.localPosition = GameManager.Instance.SetIconArrayPosX (array_Count, i, 180f);
			} else
			{
				item = set_goods.GetChild (i);
			}

			UITexture icon = item.GetChild (0).GetComponent<UITexture> ();
			icon.mainTexture = Singleton<VPlayerManager>.Instance.GetPortrait (playerUnit.GetResName());

			Transform cost = item.Find ("set_cost");
			// Inventory type 11 means the unit is still for sale, so its cost is shown; any other
			// type shows the completed mark.
			if (playerUnit.m_Data.m_invenType == 11) {
				item.Find ("set_complete").gameObject.SetActive (false);
				cost.gameObject.SetActive (true);
				int m_cost = playerUnit.GetScoutCost (i);
				cost.GetChild (0).GetComponent<UILabel> ().text = m_cost.ToString ();
			} else {
				item.Find ("set_complete").gameObject.SetActive (true);
				cost.gameObject.SetActive (false);
			}

			item.gameObject.SetActive (true);

			item.Find ("txt_title").GetComponent<UILabel> ().text = playerUnit.GetChaNameString();
		}
	}

	void BuyItem()
	{
		int itemIndex = UIButton.current.GetComponent<ButtonHelper> ().index;
		VMart_Slot1 martSlot1 = Singleton<VFieldManager>.Instance.GetMartSlot1();

		VDataMartSlot1 slot1Data = martSlot1.m_itemList [itemIndex].m_Data;
		// Uses the same lookup as ShowGoods, so the button index and the unit stay matched.
		VPlayerUnit playerUnit = Singleton<VPlayerManager> .Instance.FindIndex (11, itemIndex);
		if (playerUnit == null)
		{
			Debug.Log ("playerUnit is Null");
			return;
		}

		Singleton<UI_Control>.Instance.UIOn_MemberInfo (playerUnit.GetUniqID());
	}

}
