/*
 * Fills and confirms a soul upgrade screen for one player unit, which shows its max level going
 * from the current value up to the cap of its grade. SetPlayer stores the unit and calls ShowUI.
 * ShowUI reads the grade info and the unsealing row for the unit's grade, then fills the portrait,
 * level, exp, max-level range and cost labels. ClickYes repeats the cap and row checks, asks for
 * confirmation, checks gold and material, and sends a request. The response applies the returned
 * flag to the unit and opens the result screen. SetPlayer must run before ClickYes does anything.
 */
using UnityEngine;
using VNetwork;
using GameAsset;

public class UI_SoulUpgrade : MonoBehaviour
{
	private Transform myTransform;

	private Transform set_info;

	private Transform set_cost;

	private Transform set_baseInfo;

	private Transform[] set_soul = new Transform[2];

	private VGameData.VPlayerUnit pPlayerUnit;

	void Awake()
	{
		Transform tr = this.transform;

		// Child order is fixed: 0 is status info, 1 is cost and 2 is base info; reordering the
		// prefab's children breaks every lookup in ShowUI.
		set_info = tr.GetChild(0);
		set_cost = tr.GetChild(1);
		set_baseInfo = tr.GetChild(2);
	}

	private void OnStartUI()
	{

	}

	public void SetPlayer(VGameData.VPlayerUnit _player)
	{
		pPlayerUnit = _player;
		ShowUI();
	}

	/// <summary>
	/// Redraws from the stored unit, so pPlayerUnit must already be set.
	/// </summary>
	private void ReOpenUI()
	{
		ShowUI();
	}

	private void ShowUI()
	{
		int grade = pPlayerUnit.GetGrade();
		T_Character_Grade_Info info = AssetManager.Instance.character_Grade.FindIndex(grade);
		int nextMax = info._end_LV_max;

		// Once the max level has reached the grade's _end_LV_max, no upgrade is left at this
		// grade. Below grade 5 a popup offers awakening; at grade 5 or above a plain error shows.
		// The popup is closed either way.
		if (nextMax <= pPlayerUnit.GetMaxLevel())
		{
			if (grade < 5)
			{
				CommonPopupManager.Instance.StartPopup(
					CommonPopupManager.ePopupType.ACTION,
					Localization.Get("error_maxSoulUpgrade1"),
					delegate ()
					{
						// Captures pPlayerUnit and runs only when the popup's action button is
						// pressed.
						UI_Control.Instance.UIOn_SoulAwaken(pPlayerUnit);

					},
					null, string.Empty, Localization.Get("go_to_soulAwaken"));
			}
			else
			{
				CommonPopupManager.Instance.SimpleError("error_maxSoulUpgrade2");
			}

			UI_Control.Instance.CloseUI(eGUISetID.Popup_SoulUpgrade, false);
		}

		set_baseInfo.GetChild(0).GetComponent<MeshRenderer>().material.mainTexture = VGameData.VPlayerManager.Instance.GetPortrait(pPlayerUnit.GetResName());
		set_baseInfo.GetChild(1).GetComponent<UILabel>().text = pPlayerUnit.GetLevel().ToString();
		set_baseInfo.GetChild(1).GetChild(0).GetComponent<UILabel>().text = "/ " + pPlayerUnit.GetMaxLevel().ToString();
		set_baseInfo.GetChild(3).GetComponent<UISprite>().spriteName = "grade_" + pPlayerUnit.GetGrade();
		set_baseInfo.GetChild(4).GetComponent<UILabel>().text = Localization.Get(pPlayerUnit.GetJobKeyString());
		set_baseInfo.GetChild(5).GetComponent<UISprite>().spriteName = pPlayerUnit.m_AssetJob.ID.ToString();
		set_baseInfo.GetChild(6).GetComponent<UILabel>().text = pPlayerUnit.GetChaNameString();
		// The exp ratio is shown as a percent with one decimal, e.g. 0.4567 becomes "45.7%".
		set_baseInfo.GetChild(2).GetComponent<UILabel>().text = (pPlayerUnit.GetExpRatio() * 100).ToString("N1") + "%";
	
		//status
		Transform beforeInfo = set_info.GetChild(0);
		Transform nextInfo = set_info.GetChild(1);

		beforeInfo.GetChild(1).GetComponent<UILabel>().text = pPlayerUnit.GetMaxLevel().ToString();
		// Shows the range the next upgrade opens, e.g. max 30 and nextMax 40 give "31~40".
		nextInfo.GetChild(1).GetComponent<UILabel>().text = (pPlayerUnit.GetMaxLevel() + 1).ToString() + "~" + nextMax.ToString();

		// get data
		T_Character_Unsealing unsealing = AssetManager.Instance.character_Unsealing.Find(m => m._character_grade == grade);
		// With no unsealing row for this grade, the cost labels keep whatever they showed before.
		if (unsealing == null)
		{
			return;
		}

		string needStrID = unsealing._need_strID;
		int needType = VGameData.defRewardType.GetType(unsealing._need_type);
		int needValue = unsealing._need_value;

		int itemCount = VGameData.VMaterialManager.Instance.GetItemCount((int)eItemType.DEF_EXP, needStrID);
		int needGold = unsealing._need_gold;

		string spriteName = VGameData.VRewardManager.Instance.GetIconName(needType, needStrID);
		UILabel count = set_cost.GetChild(0).GetComponent<UILabel>();
		UILabel gold = set_cost.GetChild(1).GetComponent<UILabel>();

		// NGUI color tags turn the count green when owned covers need, else red, e.g.
		// "[c][00ff00]12[-][/c] / 10".
		string color = "[c][ff0000]";
		if (itemCount >= needValue)
			color = "[c][00ff00]";
		else
			color = "[c][ff0000]";
		count.text = color + itemCount + "[-][/c] / " + needValue;

		if (VGameData.VUserManager.Instance.GetGold() >= needGold)
			gold.color = Color.green;
		else
			gold.color = Color.red;

		set_cost.GetChild(0).GetChild(0).GetComponent<UISprite>().spriteName = VGameData.VRewardManager.Instance.GetIconName(needType, needStrID);
		gold.text = needGold.ToString();
	}

	public void ClickYes()
	{
		//need check
		if(pPlayerUnit == null)
		{
			return;
		}

		int grade = pPlayerUnit.m_Data.m_grade;
		T_Character_Unsealing unsealing = AssetManager.Instance.character_Unsealing.Find(m => m._character_grade == grade);
		if (unsealing == null)
		{
			return;
		}

		//check max
		T_Character_Grade_Info info = AssetManager.Instance.character_Grade.FindIndex(grade);
		int nextMax = info._end_LV_max;
		int nowMax = pPlayerUnit.m_Data.m_maxLevel;
		// Same cap check as ShowUI, but here it returns before any popup or request is made.
		if (nowMax >= nextMax)
		{
			if(grade < 5)
			{
				CommonPopupManager.Instance.SimpleError("error_maxSoulUpgrade1");
			}
			else
			{
				CommonPopupManager.Instance.SimpleError("error_maxSoulUpgrade2");
			}
			return;
		}

		string needStrID = unsealing._need_strID;
		int needType = VGameData.defRewardType.GetType(unsealing._need_type);
		int needValue = unsealing._need_value;

		int needGold = unsealing._need_gold;

		string spriteName = VGameData.VRewardManager.Instance.GetIconName(needType, needStrID);

		CommonPopupManager.Instance.StartPopup(
			CommonPopupManager.ePopupType.YESNO,
			Localization.Get("confirm_soulUpgrade"),
			delegate ()
			{
				// These checks run when Yes is pressed, so balance changes while the popup is open
				// are still caught; negative amounts express spending.
				if (VGameData.VRewardManager.Instance.IsValid((int)eRewardType.REWARD_GOLD, string.Empty, -needGold) == false)
				{
					return;
				}

				if (VGameData.VRewardManager.Instance.IsValid(needType, needStrID, -needValue) == false)
				{
					return;
				}

				//send
				CUserRewardPacket ps = new CUserRewardPacket();
				ps.reqType = (int)eReqType.REQ_SOULUPGRADE;
				// The request carries only the request type and the unit's unique ID as a string.
				ps.paramStr = pPlayerUnit.GetUniqID().ToString();
				VGameData.VRewardManager.Instance.SendRequest(ps,
					delegate (HFramework.Net.NetPackage netPackage)
					{
						HFramework.Net.ActionResult actionResult = netPackage.GetResponseData();
						int reqType = actionResult.Get<int>("ReqType");

						string rewardJson = actionResult.Get<string>("RewardJson");
						CUserRewardPacket req = HFramework.MathUtils.ParseJson<CUserRewardPacket>(rewardJson);
						// resultStr1 from the parsed reward JSON becomes the int flag passed to
						// SoulUpgrade.
						int rewardFlag = HFramework.ObjectExtend.ToInt(req.resultStr1);

						// The old max level is captured before SoulUpgrade changes it, so the
						// result screen gets both values.
						int before = pPlayerUnit.GetMaxLevel();
						if (pPlayerUnit.SoulUpgrade(rewardFlag) == true)
						{
							UI_Control.Instance.UIOn_GetCharacter((int)eGetCharacterType.SOUL_UP, before, pPlayerUnit);
						}
					}
				);
			}, null, spriteName, needValue.ToString());
	}
}
