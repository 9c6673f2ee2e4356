/*
 * Lists the goods of the current market slot as rows in a scroll view and buys one over the
 * network. ShowGoods builds or reuses one row per slot entry. BuyItem reads the clicked row's
 * index back from its ButtonHelper to find the same entry. After the server replies to a purchase,
 * the entry's buy count is raised, the slot data is saved and the list is redrawn, so that row
 * switches to its completed state.
 */
using UnityEngine;


using VNetwork;
using VGameData;
using GameAsset;
using HFramework;
using HFramework.Net;





public class UI_Market_Wanderer : MonoBehaviour 
{
	private Transform set_goods;

	public GameObject bt_goods;
	
	private Cam_Move script_cam;

	void Awake ()
	{
		// The first child is the scroll view that holds one row per entry.
		set_goods = transform.GetChild(0);

		script_cam = Camera.main.GetComponent<Cam_Move>();	
	}

	void OnStartUI()
	{
		ShowGoods();
		script_cam.SetFocusPos(new Vector3(2.8f,0,-2.8f));
		// Called after the rows are rebuilt so the scroll view resets against the new content.
		set_goods.GetComponent<UIScrollView>().ResetPosition();
	}

	void OnCloseUI()
	{
		script_cam.ResetFocusPos();
		UI_Control.Instance.UIOff_SpeechSimple();
	}

	void ShowGoods()
	{
		//아이템 새로 고침
		for(int i = 0; i < set_goods.childCount; i++)
		{
			set_goods.GetChild(i).gameObject.SetActive(false);
		}

		VMart_Slot2 goods = VFieldManager.Instance.GetMartSlot2();
		int totalCnt = goods.m_SlotData.m_DataList.Count;

		for(int i = 0; i < totalCnt; i++)
		{
			int id = goods.m_SlotData.m_DataList[i].m_rID;
			int type = goods.m_SlotData.m_DataList[i].m_rType;

			string name = string.Empty;
			string info = string.Empty;
			// 99999 is kept for any type other than item and material.
			int price = 99999;

			switch (type) 
			{
			case (int)eITEMFIELD.ITEM:
			{
					T_Item_Info asset = AssetManager.Instance.item_Info.FindID (id);
					
					if(asset == null)
					{
						Debug.Log("itemInfo NULL" );
						// An entry whose asset is missing is skipped and gets no visible row.
						continue;
					}

					name = asset.ID + "_name";
					info = string.Format( Localization.Get(asset.ID + "_item_desc", true), asset._effect_value);
					price = asset._buying_price;
				}
				break;
			case (int)eITEMFIELD.ITEM_MATERIAL:
			{
					T_Item_Material_Info asset = AssetManager.Instance.item_Material_Info.FindID (id);
					if(asset == null)
					{
						Debug.Log("materialInfo NULL" );
						continue;
					}

					name = asset.ID + "_name";
					info = string.Format( Localization.Get(asset.ID + "_item_desc", true), asset._effect_value);
					price = asset._buying_price;
				}
				break;
			default:
				break;
			}

			Transform ch = null;
			// A new row is made from the bt_goods template only when no child exists at this
			// index. Its button index and position are set only then, and reused rows keep the
			// values they got at creation.
			if(set_goods.childCount <= i)
			{
				ch = NGUITools.AddChild(set_goods.gameObject, bt_goods).transform;
				Transform bt_buy = ch.Find("bt_buy");
				bt_buy.GetComponent<ButtonHelper>().index = i;
				EventDelegate.Add(bt_buy.GetComponent<UIButton>().onClick, BuyItem);

				ch.localPosition = GameManager.Instance.SetIconArrayPosY(totalCnt, i, 154);
			}
			else
			{
				ch = set_goods.GetChild(i);
			}
			// Rows are laid out by child order: 0 is the icon background, 1 the name label, 2 the
			// info label and 3 the price label.
			Transform set_price = ch.GetChild(3);

			ch.gameObject.SetActive(true);

			// A bought entry hides its price and buy button and shows the completed mark instead.
			bool alreadyBuy = (goods.m_SlotData.m_DataList[i].m_buyCnt > 0) ? true : false;
			set_price.gameObject.SetActive(!alreadyBuy);
			ch.Find("bt_buy").gameObject.SetActive(!alreadyBuy);
			ch.Find("set_complete").gameObject.SetActive(alreadyBuy);

			Transform bg = ch.GetChild(0);
			UISprite sp = bg.GetChild(0).GetComponent<UISprite>();
			UISprite frame = bg.GetChild(1).GetComponent<UISprite>();
			UILabel cnt = bg.GetChild(2).GetComponent<UILabel>();

			VRewardManager.Instance.SetItemIcon(type, id.ToString(), 1, sp, frame, null, cnt, ch.GetChild(1).GetComponent<UILabel>());
			
			ch.GetChild(2).GetComponent<UILabel>().text = info;
			set_price.GetComponent<UILabel>().text = price.ToString();
		}
	}

	private void BuyItem()
	{
		// The index stored when the row was created maps the click back to its slot entry.
		int buttonIndex = UIButton.current.GetComponent<ButtonHelper>().index;

		VMart_Slot2 goods = VFieldManager.Instance.GetMartSlot2();
		int type = goods.m_SlotData.m_DataList[buttonIndex].m_rType;
		int id = goods.m_SlotData.m_DataList[buttonIndex].m_rID;
		int count = goods.m_SlotData.m_DataList[buttonIndex].m_rValue;
		
		int price = 99999;

		switch (type) 
		{
		case (int)eITEMFIELD.ITEM:
			T_Item_Info itemInfo = AssetManager.Instance.item_Info.FindID (id);
			price = itemInfo._buying_price;
			break;
		case (int)eITEMFIELD.ITEM_MATERIAL:
			T_Item_Material_Info materialInfo = AssetManager.Instance.item_Material_Info.FindID (id);
			price = materialInfo._buying_price;
			break;
		default:
			break;
		}
		
		// Both the gold check for minus the price and the item check for the entry's count must
		// pass, or nothing is sent.
		bool con_money = VRewardManager.Instance.IsValid((int)eITEMFIELD.GOLD, string.Empty, -price, 1);
		bool con_item = VRewardManager.Instance.IsValid(type, id.ToString(), count, 1);
		
		if(false == con_money)
		{
			return;
		}
		
		if(false == con_item)
		{
			return;
		}
		
		VNetwork.CUserRewardPacket send = new VNetwork.CUserRewardPacket();
		send.reqType = 13;
		send.paramStr = buttonIndex.ToString();
		// Request type 13 carries the entry index. On reply, the buy count rises, the slot data is
		// saved and the list is redrawn.
		VRewardManager.Instance.SendRequest(send, (netPacket)=>
		{
			goods.m_SlotData.m_DataList[buttonIndex].m_buyCnt ++;
			VFieldManager.Instance.SaveData_Slot2();
			GameObject.FindWithTag("Player").GetComponent<Player>().StartNpcPurchaseAction();
			ShowGoods();
		}, null, 1); 		
	}
}
