/*
 * Shows the player's mailbox as a scrolling list with two tabs and lets the player claim
 * attachments one at a time or all together. SetDirty rebuilds the local mailList from
 * VMailManager's mail list, filtered by the current tab, and the wrap content then fills its five
 * pooled rows through SetItemData. Claims go through SendReceiveMail, which checks the reward and
 * inventory before asking VMailManager to receive the mail. GuideProcess runs a four-step tutorial
 * for new mail, and the receive-all coroutine moves it forward from step 3.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using HFramework;
using VNetwork;
using GameAsset;
using VGameData;

public class UI_MailBox : MonoBehaviour
{
	public GameObject bt_mailItem;

	private Transform myTransform;
	private Transform set_list;
	private UILabel label_guide;
	private UIWrapContent wrapContent;
	/// <summary>
	/// Filtered copy of VMailManager's mails for the current tab; realIndex values from the wrap
	/// content index into it.
	/// </summary>
	private List<VPacketMailInfo> mailList = new List<VPacketMailInfo>();
	private Transform tabs;

	private UILabel	mailCount;

	private WaitForSeconds	oneMinuteDelay;

	private int tabIndex;
	private int guideIndex = 0;

	/// <summary>
	/// Set by SetDirty, so OnStartUI only rebuilds the list the first time the UI opens or after
	/// SendReceiveMail resets it.
	/// </summary>
	private bool isDirty = false;
	private bool isContinue = false;

	public void Awake()
	{
		myTransform			= transform;
		// Relies on a fixed child layout: child 0 holds the list at 0 and the empty-list guide
		// label at 1.
		set_list			= myTransform.GetChild(0).GetChild (0);
		label_guide			= myTransform.GetChild(0).GetChild (1).GetComponent<UILabel>();
		wrapContent			= set_list.GetChild (0).GetComponent<UIWrapContent>();
		tabs				= myTransform.Find("tabs");

		// Five row instances are recycled by the wrap content; each receive button is child 5 of a
		// row.
		for(int i = 0; i < 5; i++)
		{
			Transform go = (NGUITools.AddChild (wrapContent.gameObject, bt_mailItem)).transform;
			UIButton btn_receive = go.GetChild (5).GetComponent<UIButton> ();
			EventDelegate.Add (btn_receive.onClick, OnClick_Receive);
		}
		wrapContent.InitScroll ();
		// From here on the wrap content calls SetItemData with each row and the mail index it
		// should show.
		wrapContent.onInitializeItem = SetItemData;

		mailCount 			= myTransform.Find("num_mailCount").GetComponent<UILabel>();
		oneMinuteDelay		= new WaitForSeconds(60);
	}

	public void OnStartUI()
	{
		// While IsStage is true, tab 0 is disabled; SetDirty shows a "cannot open" message for
		// that tab in the same case.
		if(Singleton<VUserManager>.Instance.IsStage())
			tabs.GetComponent<UI_Tabs>().SetDisableIndex (0);
		else
			tabs.GetComponent<UI_Tabs>().SetDisableIndex (-1);
		if(!isDirty)
			SetDirty ();
	}

	public void OnCloseUI()
	{
		StopAllCoroutines ();
	}

	public void ClearMailInfo()
	{
		mailList.Clear ();
	}

	public void SetTabIndex_Send(int _index)
	{
		Debug.Log ("Send Refresh Mail");
		isContinue = false;
		tabIndex = _index;
		myTransform.Find("tabs").GetComponent<UI_Tabs> ().SetIndex_NoExecute(tabIndex);
		// Reloads mail from the server and rebuilds the list only after the response arrives; the
		// tutorial starts from that callback.
		Singleton<VMailManager>.Instance.SendLoadMail (0, delegate(HFramework.Net.NetPackage _package) {
			SetDirty ();

			if(GameHelper.Instance.GetCurrentType() == GameHelper.eHelpType.newMail)
			{
				GuideProcess ();
			}
		});
	}

	public void GuideProcess()
	{
		// Each call moves one step forward; steps that pass GuideProcess as a callback go on to
		// the next step when the helper closes.
		guideIndex++;

		switch(guideIndex)
		{
			case 1:
				GameHelper.Instance.ShowHelper(GameHelper.eHelpType.newMail, guideIndex, null, GuideProcess);
				break;
			

			case 2:
			{
				// Points at tab 0 only if another tab is selected; if tab 0 is already selected,
				// the step is skipped by calling straight through to step 3.
				if(tabIndex != 0)
				{
					Transform tarTf = tabs.GetChild (0);
					GameHelper.Instance.ShowHelper (GameHelper.eHelpType.newMail, guideIndex, tarTf, GuideProcess);
				} else
				{
					GuideProcess ();
				}
			}
				break;

			case 3:
				{
					Transform tarTf = myTransform.Find ("Btns/bt_allread");
					// No callback here: step 4 is started by ReceiveAllMail_Coroutine once
					// guideIndex is 3 and every mail has been handled.
					GameHelper.Instance.ShowHelper(GameHelper.eHelpType.newMail, guideIndex, tarTf);
				}
				break;

			case 4:
				{
					if(mailList.Count > 0)
					{
						Transform targetTf = null;
						Transform parent = wrapContent.transform;
						// Points at the receive button of the first row that is active; if no row
						// is active, the guide is finished.
						for(int i = 0; i < parent.childCount; i++)
						{
							Transform child = parent.GetChild (i);
							if(child.gameObject.activeInHierarchy)
							{
								targetTf = child;
								break;
							}
						}
						if(targetTf != null)
						{
							Transform tarTf = targetTf.Find ("bt_receive");
							GameHelper.Instance.ShowHelper (GameHelper.eHelpType.newMail, guideIndex, tarTf, GuideProcess);
						}
						else
						{
							GameHelper.Instance.FinishHelper (GameHelper.eHelpType.newMail, guideIndex, null, null, true);
						}
					}
					else
					{
						GameHelper.Instance.FinishHelper (GameHelper.eHelpType.newMail, guideIndex, null, null, true);
					}
				}
				break;
		}
	}

	public void SetTabIndex(int _index)
	{
		isContinue = false;
		tabIndex		= _index;
		SetDirty ();
	}

	public void ShowNormalMails()
	{

	}

	public void ShowClanMails()
	{

	}

	public void ShowSystemMails()
	{

	}

	public void SetItemData(GameObject go, int wrapIndex, int realIndex)
	{	
		// Indices outside mailList hide the row, so a list shorter than the pool shows only as
		// many rows as there are mails.
		if(realIndex < mailList.Count && realIndex > -1)
		{
			go.gameObject.SetActive (true);

			var mData = mailList[realIndex];

			var lType = go.transform.GetChild (0).GetComponent<UISprite> ();
			var lTitle = go.transform.GetChild (1).GetComponent<UILabel>();
			var lBody = go.transform.GetChild (2).GetComponent<UILabel> ();
			Transform imgSet = go.transform.Find ("reward");
			var sItemIcon = imgSet.GetChild (0).GetComponent<UISprite> ();
			var sGradeBG = imgSet.GetChild (2).GetComponent<UISprite> ();
			var sFrame = imgSet.GetChild (1).GetComponent<UISprite> ();
			var lCount = imgSet.GetChild (3).GetComponent<UILabel> ();
			var lExpire = go.transform.GetChild (3).GetComponent<UILabel> ();
			var uiButton = go.transform.GetChild (5).GetComponent<UIButton> ();

			EventDelegate.Add (uiButton.onClick, OnClick_Receive);

			ButtonHelper_Long helper = go.transform.GetComponent<ButtonHelper_Long> ();
			if(helper != null)
			{
				// The mail uID is stored on the row so OnClick_Receive can find the mail again
				// from the clicked button.
				helper.index = mData.uID;
			} else
			{
				Debug.LogError ("not found btnHelper component");
			}

			lTitle.text = Localization.Get("mail_type_" + mData.MailType);

			switch(mData.MsgType)
			{
			case 0:		//string
				lBody.text = mData.Body;
				break;
			case 1:		//string + name
				lBody.text = Localization.Get( mData.Body + "_name");
				break;
			case 2:		//string + desc
				lBody.text = Localization.Get (mData.Body);
				break;
			case 3:		//Stage
				// For stage mails, Body holds a numeric field ID, which is used to look up the
				// zone, the tile-set name and the difficulty.
				T_Field_Info assetField = Singleton<AssetManager>.Instance.field_Info.FindID ( HFramework.ObjectExtend.ToInt(mData.Body) );
				T_Field_Zone_Info zoneLevel = Singleton<AssetManager>.Instance.zoneInfo.Find(_info => _info._zone == assetField._zone);
				string set_name = Localization.Get ("Tile_Set_Name_" + zoneLevel._tile_set);
				lBody.text = string.Format (Localization.Get ("mail_msgTpye_3"),
					set_name, Localization.Get (zoneLevel._difficulty_name), assetField._stage_number);
				break;
			default:
				lBody.text = mData.Body;
				break;
			}

			int rewardType = defRewardType.GetType (mData.ItemType);
			Singleton<VRewardManager>.Instance.SetItemIcon (rewardType, mData.ItemCode, mData.ItemCount, sItemIcon, sFrame, sGradeBG, lCount);

			if(mData.IsEternal())
				lExpire.text = Localization.Get("unlimitTime");
			else
			{
				int currentTime = mData.GetRemainTime ();
				// The remaining time is in seconds, and only days and hours are shown; for
				// example, 90000 s gives 1 day 1 hour.
				TimeSpan timeExpire = new TimeSpan (0, 0, currentTime);
				lExpire.text = string.Format (Localization.Get ("timeCount"), timeExpire.Days, timeExpire.Hours);
			}
		} else
		{
			go.gameObject.SetActive (false);
		}
	}

	public void OnClick_Tab()
	{
		int index = UIButton.current.GetComponent<ButtonHelper> ().index;
		SetTabIndex (index);
	}

	public void OnClick_ReceiveAll()
	{
		StartCoroutine (ReceiveAllMail_Coroutine ());

	}
	IEnumerator ReceiveAllMail_Coroutine()
	{
		WaitForSeconds wait = new WaitForSeconds (0.3f);

		GameManager.Instance.DisableInput (true);

		bool recvContinue = true;
		// Works on a copy so that mailList can be cleared by SetDirty during server responses
		// without disturbing this loop.
		List<VPacketMailInfo> recvMails = new List<VPacketMailInfo>(mailList);
		while(recvContinue)
		{
			if (recvMails.Count == 0) {
				GameManager.Instance.DisableInput (false);
				if(guideIndex == 3)
				{
					GuideProcess ();
				}
				yield break;
			}
			VPacketMailInfo mailInfo = recvMails [0];
			if (mailInfo == null) {
				recvContinue = false;
				GameManager.Instance.DisableInput (false);
				yield break;
			}
			// Reward types 9–15 are skipped and their mails are left unclaimed; other mails are
			// sent one by one, 0.3 s apart.
			if (defRewardType.GetType (mailInfo.ItemType) >= 11 && defRewardType.GetType (mailInfo.ItemType) <= 15) {
				recvMails.RemoveAt (0);
				continue;
			} else if (defRewardType.GetType (mailInfo.ItemType) >= 9 && defRewardType.GetType (mailInfo.ItemType) <= 10) {
				recvMails.RemoveAt (0);
				continue;
			} else {
				// A failed claim stops the whole run; every exit turns input back on.
				if (!SendReceiveMail (mailInfo)) {
					GameManager.Instance.DisableInput (false);
					yield break;
				} else {
					recvMails.RemoveAt (0);
					yield return wait;
				}
			}
		}
	}

	bool SendReceiveMail(VPacketMailInfo _mailInfo)
	{
		int rewardType = defRewardType.GetType (_mailInfo.ItemType);

		Debug.Log (_mailInfo.ItemType + "   :   " + _mailInfo.ItemCode);
		// Mail with a reward that does not exist as an asset is deleted, and false is returned,
		// which also ends a receive-all run.
		if (!VRewardManager.IsValid_Asset (rewardType, _mailInfo.ItemCode)) {
			Singleton<VMailManager>.Instance.DeleteMail (_mailInfo.uID);
			return false;
		}


		// Checks whether the reward fits; if not, an inventory-full error is shown and the mail is
		// kept.
		if(!Singleton<VRewardManager>.Instance.IsValid(rewardType, _mailInfo.ItemCode, _mailInfo.ItemCount, 1))
		{
			CommonPopupManager.Instance.SimpleError ("error_invenFull");
			return false;
		}

		if (defRewardType.GetType (_mailInfo.ItemType) >= 11 && defRewardType.GetType (_mailInfo.ItemType) <= 15) {
			isDirty = false;
		}
		Singleton<VMailManager>.Instance.SendReceiveMail (_mailInfo.uID);
		return true;
	}

	public void OnClick_DeleteAll()
	{
	}

	public void OnClick_Receive()
	{
		Transform go = UIButton.current.transform;
		long checkerID = go.parent.GetComponent<ButtonHelper_Long> ().index;
		// Finds the mail through the uID that SetItemData stored on the row that owns the button.
		VPacketMailInfo mailInfo = mailList.Find (m => m.uID == checkerID);
		SendReceiveMail (mailInfo);
	}

	public void SetDirty()
	{
		isDirty = true;
		set_list.gameObject.SetActive (true);
		mailList.Clear ();
		int idx = 0;
		int num = Singleton<VMailManager>.Instance.m_mailList.Count;
		string guideMessage = Localization.Get ("emptyMail");
		bool b_new = false;
		// Tab 0 lists mails that are not shop mails, and tab 1 lists shop mails; b_new records
		// whether the other tab has any mail.
		switch (tabIndex) {
		case 0:
			if (Singleton<VUserManager> .Instance.IsStage()) {
				guideMessage = Localization.Get ("cantOpenMail_stage");
			} else {
				for (idx = 0; idx < num; ++idx) {
					if (!Singleton<VMailManager>.Instance.m_mailList [idx].IsShopMail ())
						mailList.Add (Singleton<VMailManager>.Instance.m_mailList [idx]);
					else
						b_new = true;
				}
			}
			break;
		case 1:
			for (idx = 0; idx < num; ++idx) {
				if (Singleton<VMailManager>.Instance.m_mailList [idx].IsShopMail ())
					mailList.Add (Singleton<VMailManager>.Instance.m_mailList [idx]);
				else
					b_new = true;
			}
			break;
		}


		mailCount.text = mailList.Count.ToString ();

		// An empty list hides the scroll area and shows the guide text in its place.
		if(mailList.Count == 0)
		{
			set_list.gameObject.SetActive (false);

			label_guide.gameObject.SetActive (true);
			label_guide.text = guideMessage;

			tabs.GetChild (tabIndex).Find ("icon_new").gameObject.SetActive (false);
		}
		else
		{
			set_list.gameObject.SetActive (true);
			label_guide.gameObject.SetActive (false);

			wrapContent.SetMaxIndex (mailList.Count);
			wrapContent.StartScroll (false, 0);
			isContinue		= true;
			tabs.GetChild (tabIndex).Find ("icon_new").gameObject.SetActive (true);
		}
		// (tabIndex + 1) % 2 picks the other tab, 1 for 0 and 0 for 1, so its new-mail icon shows
		// mail found for the other tab.
		tabs.GetChild ((tabIndex + 1) % 2).Find ("icon_new").gameObject.SetActive (b_new);
	}
}
