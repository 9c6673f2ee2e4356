/*
 * Runs the screen where a unit changes job. Awake builds six reusable job slots in a wrap-content
 * scroll list, hooks each slot's change button to OnClickJobChange and reads the gold-per-level
 * factor from config. SetChaInfo picks the unit and shows its job and level. SetTabIndex fills
 * jobIDList with the jobs for one tab, and SetItemData reads that list by real index whenever the
 * scroll list asks for a slot to be drawn. A confirmed change sends a request, and its reply
 * updates the user data, the unit and any in-scene character. SetChaInfo must run first, because
 * SetItemData and OnClickJobChange both read pUnit.
 */
using UnityEngine;
using System.Linq;
using GameAsset;
using System;
using System.Collections.Generic;

public class UI_JobChange : MonoBehaviour 
{
    #region INTERFACE DELEGATE
    #endregion INTERFACE DELEGATE

    #region INSPECTOR PUBLIC

    /// <summary>
    /// Slot prefab; Awake instantiates it slotSize times under the wrap content.
    /// </summary>
    public GameObject bt_job;

    #endregion

    #region PRIVATE MEMBER

    private Transform myTransform;
    private Transform set_info;
    private VGameData.VPlayerUnit pUnit;
    private UIWrapContent wrapContent;
    /// <summary>
    /// Six slots are recycled by the wrap content however many jobs the tab holds.
    /// </summary>
    private int slotSize = 6;

    /// <summary>
    /// Count of jobs matching the tab before sealed jobs are dropped; it is only the loop bound in
    /// SetTabIndex.
    /// </summary>
    private int showingJobCount;

    /// <summary>
    /// IDs of unsealed jobs in the current tab, ordered by required level; a slot's real index
    /// indexes this list.
    /// </summary>
    private List<int> jobIDList = new List<int>();

    private VGameData.VPlayerUnit mainPlayerUnit;

    /// <summary>
    /// Index 0 is the dark red tint for jobs whose level requirement is not met, index 1 is white
    /// for usable jobs.
    /// </summary>
    private Color[] iconColors = new Color[2];

    /// <summary>
    /// Default cost factor, replaced in Awake when the JOB_CHANGE_FACTOR row exists; for example a
    /// level 12 unit pays 12 * 500 = 6000 gold.
    /// </summary>
    private int changeGoldPerLv = 500;

    /// <summary>
    /// Step counter for the tutorial guide; GuideProcess raises it before each step.
    /// </summary>
    private int guideIndex = 0;
    
    #endregion			// End of PRIVATE MEMBER

    #region PROPERTIES

    #endregion			// End of PROPERTIES

    #region MONOBEHAVIOUR METHOD

    void Awake()
    {
        myTransform = transform;
        // The wrap content is reached by a fixed child path, so reordering the prefab hierarchy
        // breaks this lookup.
        wrapContent = myTransform.GetChild(0).GetChild(0).GetChild(0).GetComponent<UIWrapContent>();
        set_info = myTransform.Find("info_cha");

        for (int i = 0; i < slotSize; i++)
        {
            Transform trans = NGUITools.AddChild(wrapContent.gameObject, bt_job).transform;

			// Every slot's button calls the same handler, which tells jobs apart by the
			// ButtonHelper index on the clicked button.
			EventDelegate.Add(trans.Find("info/bt_jobChange").GetComponent<UIButton>().onClick, OnClickJobChange);
		}

        List<GameAsset.T_Character_Job_Info> job_list = HFramework.Singleton<GameAsset.AssetManager>.Instance.character_Job.GetList();
        wrapContent.InitScroll();
        // Slot filling is delegated to SetItemData, which only draws slots whose index falls
        // inside jobIDList.
        wrapContent.onInitializeItem = SetItemData;

        iconColors[0] = new Color(0.6f, 0, 0);
        iconColors[1] = Color.white;
        mainPlayerUnit = HFramework.Singleton<VGameData.VPlayerManager>.Instance.GetMainUnit();

        GameAsset.T_Character_Common changeJobFactor = HFramework.Singleton<GameAsset.AssetManager>.Instance.character_Common.Find(m => m._strID == "JOB_CHANGE_FACTOR");
        if (changeJobFactor != null)
        {
            // The config value is truncated to an int by the cast.
            changeGoldPerLv = (int)changeJobFactor._value;
        }
    }

    private void OnStartUI()
    {
        wrapContent.StartScroll(false);

        // The guide starts only when the helper reports that the job change help should be shown.
        if (GameHelper.Instance.JudgeShowHelper(GameHelper.eHelpType.jobChange))
        {
            GuideProcess();
        }
    }

    /// <summary>
    /// Each call shows the next step and passes itself as the callback, so finishing one step
    /// starts the next. Steps 3 and 4 highlight the named child transforms, and calls after step 5
    /// do nothing.
    /// </summary>
    public void GuideProcess()
    {
        guideIndex++;

        switch (guideIndex)
        {
            case 1:
                GameHelper.Instance.ShowHelper(GameHelper.eHelpType.jobChange, guideIndex, null, GuideProcess);
                break;

            case 2:
                GameHelper.Instance.ShowHelper(GameHelper.eHelpType.jobChange, guideIndex, null, GuideProcess);
                break;

            case 3:
                Transform col_guide = myTransform.Find("guideCol");
                GameHelper.Instance.ShowHelper(GameHelper.eHelpType.jobChange, guideIndex, col_guide, GuideProcess);
                break;

            case 4:
                Transform col_guide2 = myTransform.Find("set_job/dragBg");
                GameHelper.Instance.ShowHelper(GameHelper.eHelpType.jobChange, guideIndex, col_guide2, GuideProcess);
                break;

            case 5:
                GameHelper.Instance.ShowHelper(GameHelper.eHelpType.jobChange, guideIndex, null, GuideProcess);
                break;
        }
    }
	
    public void SetChaInfo(long _uID)
    {
        // The unit is looked up by unique ID; the first tab (MELEE) is then selected.
        pUnit = HFramework.Singleton<VGameData.VPlayerManager>.Instance.FindUniqID(_uID) as VGameData.VPlayerUnit;
        ShowBaseUI();
        SetTabIndex(0);
    }

    private void ShowBaseUI()
    {
        int humanType = pUnit.m_Data.m_humanType;
        myTransform.Find("txt_job").GetComponent<UILabel>().text = Localization.Get(pUnit.m_AssetJob.ID + "_name");
        
        UILabel txt_lv = set_info.GetChild(0).GetComponent<UILabel>();
        txt_lv.text = pUnit.m_Data.m_level.ToString();
    }

    private void SetItemData(GameObject _go, int _wrapIndex, int _realIndex)
    {
        // Slots whose index is outside the job list are left unchanged.
        if (_realIndex < jobIDList.Count && _realIndex >= 0)
        {
            Transform trans = _go.transform;
            Transform set_nameLv = trans.GetChild(0);
            Transform set_info = trans.GetChild(1);
            Transform set_current = trans.GetChild(2);
            Transform set_guide = trans.GetChild(3);

            // JobInfo
            GameAsset.T_Character_Job_Info jobInfo = HFramework.Singleton<GameAsset.AssetManager>.Instance.character_Job.Find(m => m.ID == jobIDList[_realIndex]);

            // The cost depends only on the unit's level, not on the target job.
            int cost = pUnit.m_Data.m_level * changeGoldPerLv;

            // JobTitle
            UILabel txt_limitLv = set_nameLv.GetChild(0).GetComponent<UILabel>();
            UILabel txt_jobName = set_nameLv.GetChild(1).GetComponent<UILabel>();
            UISprite sp_icon = set_nameLv.GetComponent<UISprite>();

            // JobChange
            Transform bt_jobChange = set_info.Find("bt_jobChange");
            UILabel txt_cost = bt_jobChange.Find("num_cost").GetComponent<UILabel>();

            // JobChangeEffect
            ButtonHelper buttonHelper = set_info.GetChild(3).GetComponent<ButtonHelper>();

            //**** REANGE SET *****
            UI_AttackRangeSprite attackRangeSprite = set_info.GetChild(0).GetChild(1).GetChild(0).GetComponent<UI_AttackRangeSprite>();

            // Set Data
            _go.name = jobInfo.ID.ToString();
            buttonHelper.index = jobInfo.ID;
            txt_jobName.text = Localization.Get(jobInfo.ID + "_name");
            txt_limitLv.text = Localization.Get("limitLv") + jobInfo._need_level.ToString();
            // There are three slot states. The main unit's current job hides both the button and
            // the locked mark and shows the guide marker. A job whose level the unit meets shows
            // the button. Any other job shows the locked mark and a red icon. The current-job test
            // uses mainPlayerUnit, while the level test uses pUnit.
            if (jobInfo.ID == mainPlayerUnit.m_AssetJob.ID)
            {
                bt_jobChange.gameObject.SetActive(false);
                set_current.gameObject.SetActive(false);
                set_guide.gameObject.SetActive(true);
                sp_icon.color = iconColors[1];
            }
            else if (pUnit.m_Data.m_level >= jobInfo._need_level)
            {
                bt_jobChange.gameObject.SetActive(true);
                set_current.gameObject.SetActive(false);
                set_guide.gameObject.SetActive(false);
                sp_icon.color = iconColors[1];
            }
            else
            {
                bt_jobChange.gameObject.SetActive(false);
                set_current.gameObject.SetActive(true);
                set_guide.gameObject.SetActive(false);
                sp_icon.color = iconColors[0];
            }

            sp_icon.spriteName = jobInfo.ID.ToString();
            // The label text is the fixed prefix followed by the cost, e.g. "icon_gold6000".
            txt_cost.text = "icon_gold" + cost.ToString();

            GameAsset.T_Skill_Info skillInfo = HFramework.Singleton<GameAsset.AssetManager>.Instance.skill_Info.Find(m => m.ID == jobInfo._job_skill_ID);
            UILabel txt_skillDesc = set_info.GetChild(0).GetChild(0).GetComponent<UILabel>();
            txt_skillDesc.text = Localization.Get(skillInfo.ID + "_skill_simple_desc");

            //**** REANGE SET *****
            string weaponType = jobInfo._weapon_type_strID;
            // The attack range comes from the equip type matching the job's weapon type; Update is
            // called directly so the sprite redraws now.
            int attackRange = HFramework.Singleton<GameAsset.AssetManager>.Instance.item_Equip_Type.Find(m => m._equip_type == weaponType)._attack_range;
            attackRangeSprite.attackRange = attackRange;
            attackRangeSprite.Update();
            //*********************
        }
    }

    public void SetTab()
    {
        // The tab index comes from the ButtonHelper on the pressed tab button; the scroll list is
        // then restarted to redraw the slots.
        int index = UIButton.current.GetComponent<ButtonHelper>().index;
        SetTabIndex(index);
        wrapContent.StartScroll(false);
    }

    private string jobFileter = string.Empty;
    /// <summary>
    /// An index other than 0, 1 or 2 keeps the previous filter.
    /// </summary>
    private void SetTabIndex(int _index)
    {
        switch (_index)
        {
            case 0: jobFileter = "MELEE"; break;
            case 1: jobFileter = "MAGIC"; break;
            case 2: jobFileter = "RANGE"; break;
        }

        List<GameAsset.T_Character_Job_Info> possibleJobList = HFramework.Singleton<GameAsset.AssetManager>.Instance.character_Job.GetList().FindAll(m => m._job_type == jobFileter);

        showingJobCount = possibleJobList.Count;

        // Jobs are sorted by ascending required level. List.Sort is not stable, so jobs with equal
        // levels may appear in any order.
        possibleJobList.Sort((GameAsset.T_Character_Job_Info _lhs, GameAsset.T_Character_Job_Info _rhs) =>
        {
            if (_lhs._need_level < _rhs._need_level)
                return -1;
            else if (_lhs._need_level > _rhs._need_level)
                return 1;
            else
                return 0;
        });


        jobIDList.Clear();
        for(int i = 0; i < showingJobCount; i ++)
        {
            // Sealed jobs are left out, and the scroll list's maximum index is set to the unsealed
            // count.
            if(possibleJobList[i]._is_sealed >= 1) continue;

            jobIDList.Add(possibleJobList[i].ID);
        }
        wrapContent.SetMaxIndex(jobIDList.Count);
    }

    public void OnClickJobChange()
    {
		Transform parent = UIButton.current.transform;

		int ID = parent.GetComponent<ButtonHelper>().index;
		GameAsset.T_Character_Job_Info jobInfo =
			HFramework.Singleton<GameAsset.AssetManager>.Instance.character_Job.Find(m => m.ID == ID);
		// The checks run in order: level requirement, presence of the main unit, then whether the
		// job is already held.
		if (jobInfo._need_level > pUnit.m_Data.m_level)
		{
			CommonPopupManager.Instance.SimpleError("error_notEnoughMainCharacterLv");
			return;
		}

        if (mainPlayerUnit == null)
        {
            return;
        }

        if (jobInfo.ID == mainPlayerUnit.m_AssetJob.ID)
        {
            // Picking the job the unit already holds closes the screen before the error popup is
            // shown.
            HFramework.Singleton<UI_Control>.Instance.CloseUI(eGUISetID.JobChange);
            CommonPopupManager.Instance.SimpleError("error_sameJobChange");
            return;
        }

        // The cost is recomputed with the same formula as the one shown on the slot.
        int cost = pUnit.m_Data.m_level * changeGoldPerLv;
        string popupStr = string.Format(Localization.Get("confirm_jobChange"), Localization.Get(jobInfo.ID + "_name"));
        CommonPopupManager.Instance.StartPopup(
            CommonPopupManager.ePopupType.YESNO, popupStr,
            () =>
            {
                // When the reward manager rejects spending the cost, the request is not sent.
                if(false == HFramework.Singleton<VGameData.VRewardManager>.Instance.IsValid(1, string.Empty, -cost, 1))
                {
                    return;
                }

                VNetwork.CUserRewardPacket sendPacket = new VNetwork.CUserRewardPacket();

                // The packet carries the main unit's unique ID and the requested job ID.
                sendPacket.reqType = 34;
                sendPacket.paramStr = mainPlayerUnit.GetUniqID().ToString();
                sendPacket.resultStr1 = jobInfo.ID.ToString();

                HFramework.Singleton<VGameData.VRewardManager>.Instance.SendRequest(sendPacket, (HFramework.Net.NetPackage netPackage)=>
                    {
                        HFramework.Net.ActionResult resultData = netPackage.GetResponseData();
                        int reqType = resultData.Get<int>("ReqType");
                        string rewardJson = resultData.Get<string>("RewardJson");
                        
                        // The new job ID is taken from the server reply, not from the job that was
                        // requested.
                        VNetwork.CUserRewardPacket recvPacket = HFramework.MathUtils.ParseJson<VNetwork.CUserRewardPacket>(rewardJson);
                        string jobIDStr = recvPacket.resultStr1;

                        int jobID = HFramework.ObjectExtend.ToInt(jobIDStr);
                        GameAsset.T_Character_Job_Info newJobInfo = HFramework.Singleton<GameAsset.AssetManager>.Instance.character_Job.FindID(jobID);

                        // The user record and the unit are both switched to the new job.
                        HFramework.Singleton<VGameData.VUserManager>.Instance.m_userInfo.m_Data.m_job_ID = jobID;

                        pUnit.ChangeJob(newJobInfo);

                        // When the unit has a character in the scene, its weapon, weapon type,
                        // attack range and animator are updated to match the new job.
                        Character cha = HFramework.Singleton<CharacterContainer>.Instance.GetAlly(pUnit);
                        if (cha != null)
                        {
                            CharacterManager.Instance.WeaponLoader(cha.GetPlayerUnit(), cha._trans);

                            cha._weaponTypeStr = newJobInfo._weapon_type_strID;

                            GameAsset.T_Item_Equip_Type EquipType =
                                HFramework.Singleton<GameAsset.AssetManager>.Instance.item_Equip_Type.Find(m => m._equip_type == newJobInfo._weapon_type_strID);
                            cha._attack_range = EquipType._attack_range;
                            cha.SetAnimator(newJobInfo._weapon_type_strID);
                        }

                        // The job change effect is then shown for the new job ID.
                        HFramework.Singleton<UI_Control>.Instance.UIOn_JobChangeEf(newJobInfo.ID);
                    }, null, 1);

            }, null, "icon_gold", cost.ToString());
    }

    #endregion
}
