/*
 * Drives a popup that shows how long a unit stays in its coffin and lets the player spend
 * holy-water items, each counting as one hour, to shorten that time or cancel recovery.
 * SetRecoverUID must run before OnStartUI, since OnStartUI, the countdown coroutine and every
 * click handler look the unit up by uID. OnStartUI fills the labels, starts a one-second loop that
 * redraws the countdown and closes the popup at zero, and may step the coffin guide. The plus,
 * minus and max handlers adjust cnt, which OnClick_RecoverDone spends and then resets to 1.
 */
using UnityEngine;
using System.Collections;
using HFramework;
using System;
using VGameData;
using GameAsset;

public class UI_CoffinRecover : MonoBehaviour
{
	private Transform myTransform;
	private UILabel remainTime;
	private UILabel costGem;
	private UILabel hasItemCount;
	private UILabel reduceTime;
	private UILabel msg;
	private UISprite icon;
	private Transform unlockPrice;

	const short RECOVER = 0;
	const short UNLOCK = 1;

	short state;

	long uID;

	WaitForSeconds oneSecDelay;

	string ICON_GOLD = "icon_gold";
	string ICON_GEM = "icon_gem";

	int itemHasCount;

	/// <summary>
	/// Step counter for the coffin guide; OnStartUI sets it to 5 so the first GuideProcess_Coffin
	/// call shows step 6.
	/// </summary>
	int guideIndex = 5;

	System.Collections.IEnumerator coUpdate;

	/// <summary>
	/// Only the plus button raises it, and only while it is below the owned count. The minus button
	/// keeps it at 1 or more, OnClick_MaxUse may set it to 0, and it returns to 1 after a spend or
	/// on close.
	/// </summary>
	int cnt = 1; //사용할 대기서 갯수

	public void Awake()
	{
		//Widget Transform
		myTransform = transform;
		// Widgets are found by child order, so reordering the prefab's children changes which
		// widgets these fields point to.
		remainTime = myTransform.GetChild(0).GetComponent<UILabel>();

		costGem = myTransform.GetChild(2).GetComponent<UILabel>();
		msg = myTransform.GetChild(2).GetComponent<UILabel>();

		icon = myTransform.GetChild(1).GetChild(0).GetComponent<UISprite>();
		hasItemCount = myTransform.GetChild(1).GetComponent<UILabel>();

		reduceTime = myTransform.Find("num_reduceTime").GetComponent<UILabel>();

		unlockPrice = myTransform.GetChild(1);

		// One WaitForSeconds is cached and reused for every tick of UpdateTime.
		oneSecDelay = new WaitForSeconds(1f);
	}

	public void SetRecoverUID(long _uID)
	{
		uID = _uID;
	}

	void OnStartUI()
	{
		remainTime.gameObject.SetActive(true);

		// The reduction label starts at one hour, matching the initial cnt of 1.
		reduceTime.text = string.Format(Localization.Get("timeCount6", true), 1);

		VPlayerUnit selectPlayerUnit = VPlayerManager.Instance.FindUniqID(uID);

		// A missing unit stops here, before the icon, counts and countdown are set.
		if (selectPlayerUnit == null)
		{
			Debug.LogError("not found Unit :" + uID);
			return;
		}

		icon.spriteName = "ITEM_HOLY_WATER_" + selectPlayerUnit.GetGrade();
		// The recovery row is matched by the unit's grade, and its material ID is looked up in
		// material category 3.
		GameAsset.T_Camp_Coffin_Recovery_Cost recoverInfo = AssetManager.Instance.camp_coffin.Find(m => m._character_grade == selectPlayerUnit.GetGrade());



		VGMaterialInfo GInfo = VMaterialManager.Instance.FindStrID(3, recoverInfo._usable_material_strID);

		if (GInfo != null)
		{
			itemHasCount = GInfo.GetCount();
			costGem.text = "1";
		}
		else
		{
			itemHasCount = 0;
			costGem.text = "0";
		}

		hasItemCount.text = itemHasCount.ToString();

		// The enumerator is kept in coUpdate so OnClick_RecoverDone can stop and restart it.
		coUpdate = UpdateTime();
		StartCoroutine(coUpdate);


		
		if (GameHelper.Instance.GetCurrentType() == GameHelper.eHelpType.coffin)
		{
			guideIndex = 5;
			GuideProcess_Coffin();
		}
		
	}

	void OnCloseUI()
	{
		UISprite sprite = transform.Find("num_price").Find("bt_plus").Find("bg").GetComponent<UISprite>();
		// Restores the plus button's orange and cnt 1 so a reopened popup starts from one item.
		sprite.color = new Color(1f, 0.6f, 0f);

		cnt = 1;
	}

	public void GuideProcess_Coffin()
	{
		// Each call advances one step, and ShowHelper gets this method as its callback, so
		// finishing step 6 leads to step 7 on bt_useItem; step 8 matches no case and shows
		// nothing.
		guideIndex++;
		switch (guideIndex)
		{
			case 6:
				GameHelper.Instance.ShowHelper(GameHelper.eHelpType.coffin, guideIndex, remainTime.transform, GuideProcess_Coffin);
				break;

			case 7:
				GameHelper.Instance.ShowHelper(GameHelper.eHelpType.coffin, guideIndex, myTransform.Find("bt_useItem"), GuideProcess_Coffin);
				break;
		}
	}



	public void OnClick_RecoverDone()
	{


		VPlayerUnit selectPlayerUnit = VPlayerManager.Instance.FindUniqID(uID);

		string time = string.Empty;

		// Hours above 24 are shown as days and hours, e.g. cnt 30 gives 1 and 6; exactly 24 still
		// uses the hour-only format.
		if (cnt > 24)
		{
			time = string.Format(Localization.Get("timeCount", true), cnt / 24, cnt % 24);
		}
		else
		{
			time = string.Format(Localization.Get("timeCount6", true), cnt);
		}

		string text = string.Format(Localization.Get("coffin_quick_ask", true), "[c][00ffff]" + time + "[-][/c]");

		CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.YESNO
		, text
		, () =>
		{
			// Stock is checked again at confirm time against cnt; too few items opens a second
			// prompt leading to shop tab 1 instead of spending.
			bool bEnough = true;
			//소모 재화 부족 시 상점 열기
			string strID = "HOLY_WATER_" + selectPlayerUnit.GetGrade();

			VGMaterialInfo GInfo = VMaterialManager.Instance.FindStrID(3, strID);

			if (GInfo == null)
			{
				bEnough = false;
			}
			else if (GInfo.GetCount() < cnt)
			{
				bEnough = false;
			}
			if (!bEnough)
			{
				string tempStr = Localization.Get("confirm_itemShortBuy", true);
				CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.YESNO, tempStr,
					() =>
					{
						UI_Control.Instance.UIOn_Shop(1);
					}, null, string.Empty, string.Empty, string.Empty, string.Empty);

				return;
			}

			GameAsset.T_Camp_Coffin_Recovery_Cost recoverInfo = AssetManager.Instance.camp_coffin.Find(m => m._character_grade == selectPlayerUnit.GetGrade());


			// DecTime spends cnt items for uID; its callback reloads the owned count, resets the
			// selection to one item and redraws the countdown.
			VCoffinManager.Instance.DecTime(uID, cnt, () =>
			{
				VGMaterialInfo g = VMaterialManager.Instance.FindStrID(3, recoverInfo._usable_material_strID);

				if (g != null)
				{
					itemHasCount = g.GetCount();
				}
				else
				{
					itemHasCount = 0;
				}

				hasItemCount.text = itemHasCount.ToString();

				cnt = 1;
				costGem.text = cnt.ToString();


				reduceTime.text = string.Format(Localization.Get("timeCount6", true), 1);

				RefreshTime(selectPlayerUnit);
			});

			StopCoroutine(coUpdate);
			StartCoroutine(coUpdate);
		}, null, "ITEM_HOLY_WATER_" + selectPlayerUnit.GetGrade(), "x " + cnt.ToString(), string.Empty, string.Empty);
	}

	public void OnClick_RecoverCancle()
	{
		CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.YESNO, Localization.Get("coffin_cancle_ask", true)
		, () =>
		{
			VPlayerUnit selectPlayerUnit = VPlayerManager.Instance.FindUniqID(uID);
			// A value of -2 marks a unit still in its coffin; any other value only drops the unit
			// from the coffin list and leaves the popup open.
			if (selectPlayerUnit.m_Data.m_humanType != -2)
			{
				Debug.Log("Current character is not coffin state");
				VCoffinManager.Instance.RemoveCoffinList(selectPlayerUnit.GetUniqID());
				return;
			}
		
			VCoffinManager.Instance.CancleRecovering(uID, () =>
			{
				UI_Control.Instance.CloseUI(eGUISetID.Popup_Coffin, false);
			});

		}, null, string.Empty, string.Empty, string.Empty, string.Empty);
	}

	System.Collections.IEnumerator UpdateTime()
	{
		bool isUpdate = true;

		UISprite icon = costGem.transform.GetChild(0).GetComponent<UISprite>();

		VPlayerUnit unit = VPlayerManager.Instance.FindUniqID(uID);

		GameAsset.T_Camp_Coffin_Recovery_Cost recoveryCost = AssetManager.Instance.camp_coffin.Find(m => m._character_grade == unit.GetGrade());

		while (isUpdate)
		{
			// The loop ends once RefreshTime reports the time is up, and RefreshTime has already
			// closed the popup by then.
			if (RefreshTime(unit)) {
				isUpdate = false;
			}

			yield return oneSecDelay;
		}
	}


	bool RefreshTime(VGameData.VPlayerUnit pUnit)
	{
		int time = VCoffinManager.Instance.GetGradeByNeedTime(pUnit.GetGrade());
		// Remaining time is the coffin start plus the grade's required seconds, minus
		// NetDateTime.Now.
		TimeSpan ts = pUnit.m_Data.m_coffinDate.AddSeconds(time) - NetDateTime.Now;

		// With a day or more left, days, hours and minutes are shown; otherwise hours, minutes and
		// seconds.
		if (ts.Days > 0)
		{
			remainTime.text = string.Format(Localization.Get("timeCount2", true), ts.Days, ts.Hours, ts.Minutes);
		}
		else
		{
			remainTime.text = string.Format(Localization.Get("timeCount5", true), ts.Hours, ts.Minutes, ts.Seconds);
		}

		if (ts.TotalSeconds <= 0)
		{
			UI_Control.Instance.CloseUI(eGUISetID.Popup_Coffin, false);
			return true;
		}

		return false;
	}

	public void OnClick_AddRecoverItem()
	{
		// The plus button does nothing once cnt reaches the owned item count.
		if (itemHasCount <= cnt)
		{
			return;
		}

		VPlayerUnit p = VPlayerManager.Instance.FindUniqID(uID);

		int time = VCoffinManager.Instance.GetGradeByNeedTime(p.GetGrade());
		TimeSpan ts = p.m_Data.m_coffinDate.AddSeconds(time) - NetDateTime.Now;

		// cnt counts hours, so once it covers the remaining TotalHours the plus background is
		// greyed. Example: 2.5 hours left and cnt 2 passes this check, becomes 3, and since 3 ≥
		// 2.5 it is greyed below.
		if (cnt >= ts.TotalHours)
		{
			UISprite sprite = UIButton.current.transform.GetChild(1).GetComponent<UISprite>();
			sprite.color = new Color(0.5f, 0.5f, 0.5f);

			return;
		}

		cnt++;

		costGem.text = cnt.ToString();

		if (cnt >= ts.TotalHours)
		{
			UISprite sprite = UIButton.current.transform.GetChild(1).GetComponent<UISprite>();
			sprite.color = new Color(0.5f, 0.5f, 0.5f);
		}

		if (cnt > 24)
		{
			reduceTime.text = string.Format(Localization.Get("timeCount", true), cnt / 24, cnt % 24);
		}
		else
		{
			reduceTime.text = string.Format(Localization.Get("timeCount6", true), cnt);
		}
	}

	public void OnClick_DecRecoverItem()
	{
		if (cnt <= 1)
		{
			return;

		}

		// Restores the orange that OnCloseUI also uses, undoing the plus button's grey; the path
		// expects minus and plus under one parent with plus at index 0.
		UISprite sprite = UIButton.current.transform.parent.GetChild(0).GetChild(1).GetComponent<UISprite>();
		sprite.color = new Color(1f, 0.6f, 0f);

		cnt--;

		costGem.text = cnt.ToString();


		if (cnt > 24)
		{
			reduceTime.text = string.Format(Localization.Get("timeCount", true), cnt / 24, cnt % 24);
		}
		else
		{
			reduceTime.text = string.Format(Localization.Get("timeCount6", true), cnt);
		}
	}

	public void OnClick_MaxUse()
	{
		VPlayerUnit p = VPlayerManager.Instance.FindUniqID(uID);

		int time = VCoffinManager.Instance.GetGradeByNeedTime(p.GetGrade());
		TimeSpan ts = p.m_Data.m_coffinDate.AddSeconds(time) - NetDateTime.Now;

		// Remaining hours are rounded down and one is added so the whole time is covered, e.g. 2.5
		// hours gives 3.
		cnt = (int)ts.TotalHours + 1;


		bool enough = true;

		string strID = "HOLY_WATER_" + p.GetGrade();

		VGMaterialInfo GInfo = VMaterialManager.Instance.FindStrID(3, strID);

		// The count is clamped to owned items: 0 when the material is missing, else the owned
		// count if lower.
		if (GInfo == null)
		{
			enough = false;
			cnt = 0;
		}
		else if (GInfo.GetCount() < cnt)
		{
			enough = false;
			cnt = GInfo.GetCount();
		}

		costGem.text = cnt.ToString();


		// Grey is set only when the amount covers the remaining time; a stock-clamped cnt leaves
		// the colour unchanged.
		if (cnt >= ts.TotalHours)
		{
			UISprite sprite = transform.Find("num_price").Find("bt_plus").Find("bg").GetComponent<UISprite>();
			sprite.color = new Color(0.5f, 0.5f, 0.5f);
		}

		if (cnt > 24)
		{
			reduceTime.text = string.Format(Localization.Get("timeCount", true), cnt / 24, cnt % 24);
		}
		else
		{
			reduceTime.text = string.Format(Localization.Get("timeCount6", true), cnt);
		}
	}
}
