/*
 * Shows the teleport price from the current market slot and, if the gold check passes, sends a
 * teleport request whose reply moves the player by portal. Opening the UI focuses the camera on a
 * fixed point, and closing it restores the camera and hides the simple speech UI.
 */
using UnityEngine;
using VNetwork;
using VGameData;
using HFramework;
using HFramework.Net;

public class UI_Market_Teleport : MonoBehaviour 
{
	private Cam_Move script_cam;

	void Awake ()
	{
		script_cam = Camera.main.GetComponent<Cam_Move>();	
	}

	void OnStartUI()
	{
		ShowGoods();
		script_cam.SetFocusPos(new Vector3(2.8f,0,-2.8f));
	}

	void OnCloseUI()
	{
		script_cam.ResetFocusPos();
		UI_Control.Instance.UIOff_SpeechSimple();
	}

	void ShowGoods()
	{
		VMart_Slot2 goods = VFieldManager.Instance.GetMartSlot2();
		// With no slot data, the price label keeps whatever text it had before.
		if(goods == null)
		{
			return;
		}
		int id = goods.m_SlotData.m_Data2.m_aID;
		int price = goods.m_Asset._teleport_cost_value;
		
		UILabel txt_price = transform.Find("txt_price").GetComponent<UILabel>();
		txt_price.text = price.ToString();
	}

	public void Teleport()
	{
		VMart_Slot2 goods = VFieldManager.Instance.GetMartSlot2();
		int price = goods.m_Asset._teleport_cost_value;
		
		// The gold check is asked about a change of minus the price. If it fails, no request is
		// sent.
		bool con_money = VRewardManager.Instance.IsValid((int)eITEMFIELD.GOLD, string.Empty, -price, 1);
		
		if(false == con_money)
		{
			return;
		}
		
		VNetwork.CUserRewardPacket send = new VNetwork.CUserRewardPacket();
		send.reqType = 12;
		VRewardManager.Instance.SendRequest(send, this.Teleport_CB, null, 1);
	}
	
	/// <summary>
	/// Runs only on the server's reply to request type 12. It marks the portal as used, then plays
	/// the purchase action and the feather on the Player-tagged object.
	/// </summary>
	private void Teleport_CB(NetPackage netPackage)
	{
		VFieldManager.Instance.SetUsePortal();
		
		Player player = GameObject.FindWithTag("Player").GetComponent<Player>();
		player.StartNpcPurchaseAction();
		player.UseFeather();
	}
}
