/*
 * Shows a list of skills that the main player unit can learn from other units of the same job,
 * then asks the server to learn the chosen one and applies the result locally. SetSkillIndex
 * stores the learner and the slot to replace, and ShowSkillSlot fills ltOtherSkill. The wrap
 * content reads that list through SetItemData as it recycles its pooled slots. ClickLearn checks
 * duplicates, the active-skill limit and gold before a yes/no popup runs ClickLearnConfirm. The
 * server response updates the user's skill IDs, the unit's level list and any in-scene character,
 * and GuideProcess drives tutorial steps 5 and 6.
 */
using UnityEngine;
using System.Collections.Generic;
using HFramework;
using GameAsset;
using VNetwork;
using VGameData;
using HFramework.Net;

public class UI_SkillLearn : MonoBehaviour
{
    /// <summary>
    /// Cached in Awake; OnStartUI expects child 1 to be the job name label and its first child the
    /// job icon.
    /// </summary>
    private Transform myTransform;
    /// <summary>
    /// Holds the six pooled slots made in InitSkillSlot; SetItemData fills them by real list index
    /// while scrolling.
    /// </summary>
    public UIWrapContent wrapContent;
    public GameObject bt_skill;
    public GameObject txt_noSkill;
    private VPlayerUnit mainPlayerUnit;
    /// <summary>
    /// Slot of the main unit's skill being replaced: 0 is the job skill, and any other value limits
    /// candidates to skill indices 1 to 3.
    /// </summary>
    private int skillIndex;
    /// <summary>
    /// Position in ltOtherSkill of the clicked entry, set in ClickLearn and read again in
    /// ClickLearnConfirm after the popup answer.
    /// </summary>
    private int selectSkillIndex;

    /// <summary>
    /// Gold cost per skill level, replaced from the table in OnStartUI; a level 3 skill costs 10000
    /// × 3 = 30000 with this default.
    /// </summary>
    private float learnCostFactor = 10000f;

    public struct stOtherSkill
    {
        /// <summary>
        /// Used later with FindUniqID to get the owner unit for attack values and for the server
        /// request.
        /// </summary>
        public long _playerUniqID;//VPlayerUnit 추출용
        /// <summary>
        /// Used to build the owner's localized name key in the confirm popup.
        /// </summary>
        public int _playerAssetID;//UI 표시용
        public int _skillIndex;
        public int _skillLevel;
        public T_Skill_Info _skillInfo;
        /// <summary>
        /// Portrait sprite name of the owning unit.
        /// </summary>
        public string _resName;
    }

    /// <summary>
    /// GuideProcess adds one before its switch, so a value of 4 makes the next call show step 5.
    /// </summary>
    private int guideIndex = 4;

    /// <summary>
    /// Rebuilt on every ShowSkillSlot; button indices and wrap real indices point into this list,
    /// so it must not change while the popup is open.
    /// </summary>
    List<stOtherSkill> ltOtherSkill = new List<stOtherSkill>();
    
    private void Awake()
    {
        myTransform = this.transform;
        // Slots are built once here, before any SetSkillIndex call fills them.
        InitSkillSlot();
    }

    private void OnStartUI()
    {
        // Table row looked up by its string key; its value becomes the per-level cost.
        T_Character_Common factor = Singleton<AssetManager>.Instance.character_Common.Find(m => m._strID == "LEARN_SKILL_COST_FACTOR");
        learnCostFactor = factor._value;
        UILabel lb_jobName = myTransform.GetChild(1).GetComponent<UILabel>();
        UISprite spr_jobIcon = myTransform.GetChild(1).GetChild(0).GetComponent<UISprite>();
        // Localization key is the job ID followed by "_name"; the same ID is the icon sprite name.
        lb_jobName.text = Localization.Get(Singleton<VUserManager>.Instance.m_userInfo.m_Data.m_job_ID + "_name", true);

        spr_jobIcon.spriteName = Singleton<VUserManager>.Instance.m_userInfo.m_Data.m_job_ID.ToString();

        // The guide runs only if the helper wants the skill-learn help and it is the current help
        // type; guideIndex is reset so the first step shown is 5.
        if (GameHelper.Instance.JudgeShowHelper(GameHelper.eHelpType.skillLearn) == true)
        {
            if (GameHelper.Instance.GetCurrentType() == GameHelper.eHelpType.skillLearn)
            {
                guideIndex = 4;
                GuideProcess();
            }
        }
    }

    /// <summary>
    /// Passes itself as the callback to ShowHelper, so finishing one step calls it again for the
    /// next; step 5 points at "bg", step 6 at a learn button, and any later index does nothing and
    /// ends the guide.
    /// </summary>
    public void GuideProcess()
    {
        Transform handTarget;
        guideIndex = guideIndex + 1;

        switch (guideIndex)
        {
            case 5:
                handTarget = myTransform.Find("bg");
                GameHelper.Instance.ShowHelper(GameHelper.eHelpType.skillLearn, guideIndex, handTarget, this.GuideProcess);
                break;
            case 6:
                Transform trans_wrapBtns = wrapContent.transform;
                Transform wrapChangeSkill = null;
                // Picks the active slot with the largest local y, which is the topmost one; for
                // slots at y 0, -120 and -240 it chooses the slot at 0.
                for (int i = 0; i < trans_wrapBtns.childCount; i++)
                {
                    Transform child = trans_wrapBtns.GetChild(i);
                    if (child.gameObject.activeInHierarchy == false)
                    {
                        continue;
                    }
                    if (wrapChangeSkill == null)
                    {
                        wrapChangeSkill = child;
                    }
                    else
                    {
                        if (wrapChangeSkill.localPosition.y < child.localPosition.y)
                        {
                            wrapChangeSkill = child;
                        }
                    }
                }
                handTarget = wrapChangeSkill.Find("bt_learn");
                GameHelper.Instance.ShowHelper(GameHelper.eHelpType.skillLearn, guideIndex, handTarget, this.GuideProcess);
                break;
            default:
                break;
        }
    }


    private void InitSkillSlot()
    {
        Transform trans_wrapBtns = wrapContent.transform;
        List<VPlayerUnit> ltUnits = Singleton<VPlayerManager>.Instance.GetPartyList();
        // Six slots are made from the bt_skill prefab, and every learn button calls ClickLearn;
        // the wrap content recycles them for lists of any length.
        for (int i = 0; i < 6; i++)
        {
            Transform trans_new = NGUITools.AddChild(trans_wrapBtns.gameObject, bt_skill).transform;
            EventDelegate.Add(trans_new.Find("bt_learn").GetComponent<UIButton>().onClick, ClickLearn);
        }
        wrapContent.InitScroll();
        // SetItemData is the callback the wrap content uses to fill a slot for a real index.
        wrapContent.onInitializeItem = SetItemData;
    }

    private void ShowSkillSlot()
    {
        List<VPlayerUnit> playerList = null;
        // During a stage only party members are candidates; otherwise the whole unit list is used.
        if (Singleton<VUserManager>.Instance.IsStage())
        {
            playerList = Singleton<VPlayerManager>.Instance.GetPartyList();
        }
        else
        {
            playerList = Singleton<VPlayerManager>.Instance.GetList();
        }
        ltOtherSkill.Clear();
        // Range is [nStart, nEnd): for the job skill slot only index 0 is checked, otherwise
        // indices 1, 2 and 3.
        int nStart = 1;
        int nEnd = 4;
        if (skillIndex == 0)
        {
            nStart = 0;
            nEnd = nStart + 1;
        }
        int playerNum = playerList.Count;
        for (int i = 0; i < playerNum; i++)
        {
            // The learner itself is never a source of skills.
            if (playerList[i].GetUniqID() == mainPlayerUnit.GetUniqID())
                continue;
            for (int j = nStart; j < nEnd; j++)
            {
                T_Skill_Info info = playerList[i].GetSkillAsset(j);
                if (info != null)
                {
                    // An entry is kept only if the asset exists, the unit has the skill, and both
                    // units share the same job ID.
                    if (playerList[i].IsExistSkill(j) == false)
                    {
                        continue;
                    }
                    if (playerList[i].m_AssetJob.ID != mainPlayerUnit.m_AssetJob.ID)
                    {
                        continue;
                    }
                    stOtherSkill otherSkill = new stOtherSkill();
                    otherSkill._playerAssetID = playerList[i].m_AssetInfo.ID;
                    otherSkill._playerUniqID = playerList[i].GetUniqID();
                    otherSkill._skillIndex = j;
                    otherSkill._skillLevel = playerList[i].GetSkillLevel(j);
                    otherSkill._skillInfo = info;
                    otherSkill._resName = playerList[i].GetResName();

                    ltOtherSkill.Add(otherSkill);
                }
            }
        }

        // With no entries the "no skill" text shows and the wrap content gets a max index of 0, so
        // every slot is hidden.
        if (ltOtherSkill.Count == 0)
        {
            txt_noSkill.SetActive(true);
            wrapContent.SetMaxIndex(0);
        }
        else
        {
            txt_noSkill.SetActive(false);
            wrapContent.SetMaxIndex(ltOtherSkill.Count);
        }
        wrapContent.StartScroll();
    }

    /// <summary>
    /// Toggles children 0, 1, 2, 4, 6 and 7 together; children 3 and 5 are left unchanged.
    /// </summary>
    private void SetEmptySlot(Transform btSlot, bool active)
    {
        btSlot.GetChild(0).gameObject.SetActive(active);
        btSlot.GetChild(1).gameObject.SetActive(active);
        btSlot.GetChild(2).gameObject.SetActive(active);
        btSlot.GetChild(4).gameObject.SetActive(active);
        btSlot.GetChild(6).gameObject.SetActive(active);
        btSlot.GetChild(7).gameObject.SetActive(active);
    }

    private void SetItemData(GameObject _go, int _wrapIndex, int _realIndex)
    {
        // Real indices outside the list hide the slot, so pooled slots beyond the last entry stay
        // invisible.
        if (_realIndex < ltOtherSkill.Count && _realIndex >= 0)
        {
            _go.SetActive(true);
            Transform trans_btSlot = _go.transform;
            _go.name = "bt_skill_learn" + _realIndex;
            SetEmptySlot(trans_btSlot, true);
            // ClickLearn reads this index from the pressed button to find the entry.
            trans_btSlot.Find("bt_learn").GetComponent<ButtonHelper>().index = _realIndex;
            string skillNameKey = ltOtherSkill[_realIndex]._skillInfo.ID + "_skill_name";
            string skillDescKey = ltOtherSkill[_realIndex]._skillInfo.ID + "_skill_desc";
            int num_skillIndex = ltOtherSkill[_realIndex]._skillIndex;
            int num_skillLevel = ltOtherSkill[_realIndex]._skillLevel;
            Transform trans_setCoolTime = trans_btSlot.Find("set_coolTime");

            trans_btSlot.GetChild(0).GetComponent<UISprite>().spriteName = ltOtherSkill[_realIndex]._skillInfo._res_name;
            // Active skills show the MP cost for the learner and the cool time; other skills hide
            // both and are labelled as job skill when slot 0 is being replaced, else as passive.
            if (ltOtherSkill[_realIndex]._skillInfo._is_active > 0)
            {
                trans_btSlot.GetChild(0).GetChild(0).GetComponent<UILabel>().text = Localization.Get("active", true);

                int needMP = mainPlayerUnit.GetSkillNeedMP(ltOtherSkill[_realIndex]._skillInfo, num_skillLevel);
                trans_btSlot.GetChild(4).gameObject.SetActive(true);
                trans_btSlot.GetChild(4).GetComponent<UILabel>().text = needMP.ToString();
                trans_setCoolTime.gameObject.SetActive(true);
                trans_setCoolTime.GetChild(0).GetComponent<UILabel>().text = ltOtherSkill[_realIndex]._skillInfo._cool_time.ToString();
            }
            else
            {
                trans_btSlot.GetChild(4).gameObject.SetActive(false);
                if (skillIndex == 0)
                {
                    trans_btSlot.GetChild(0).GetChild(0).GetComponent<UILabel>().text = Localization.Get("jobSkill", true);
                }
                else
                {
                    trans_btSlot.GetChild(0).GetChild(0).GetComponent<UILabel>().text = Localization.Get("passive", true);
                }
                trans_setCoolTime.gameObject.SetActive(false);
                
            }

            trans_btSlot.GetChild(1).GetComponent<UILabel>().text = Localization.Get(skillNameKey, true);
            trans_btSlot.GetChild(2).GetComponent<UILabel>().text = "LV. " + num_skillLevel;
            // The owner unit, not the learner, supplies the two attack values for the description;
            // "{0:#.#}" turns 12.34 into "12.3" and 5 into "5".
            VPlayerUnit basePlayerUnit = Singleton<VPlayerManager>.Instance.FindUniqID(ltOtherSkill[_realIndex]._playerUniqID);
            string descStr = Localization.Get(skillDescKey, true);
            trans_btSlot.GetChild(3).GetComponent<UILabel>().text = GameManager.Instance.StringFormat(descStr
                , "[c][00ff00]" + string.Format("{0:#.#}", basePlayerUnit.GetSkillATK_Float(num_skillIndex, 1, num_skillLevel)) + "[-][/c]"
                , "[c][00ff00]" + string.Format("{0:#.#}", basePlayerUnit.GetSkillATK_Float(num_skillIndex, 2, num_skillLevel)) + "[-][/c]");
            trans_btSlot.Find("portrait").GetComponent<UISprite>().spriteName = ltOtherSkill[_realIndex]._resName;
            // Same cost formula as ClickLearn, cast to int by truncation.
            int reqMoney = (int)(learnCostFactor * num_skillLevel);
            trans_btSlot.Find("num_price").GetComponent<UILabel>().text = "icon_gold" + reqMoney.ToString();
        }
        else
        {
            _go.SetActive(false);
        }
    }

    /// <summary>
    /// Entry point that must run before the list is used, since ShowSkillSlot and ClickLearn read
    /// mainPlayerUnit.
    /// </summary>
    public void SetSkillIndex(long _playerID, int _skillIndex)
    {
        skillIndex = _skillIndex;
        mainPlayerUnit = Singleton<VPlayerManager>.Instance.FindUniqID(_playerID);
        ShowSkillSlot();
    }

    public void ClickLearn()
    {
        // UIButton.current is the button that raised this click.
        selectSkillIndex = UIButton.current.GetComponent<ButtonHelper>().index;

        // Four IDs in slot order: 0 is the learner's job skill asset, 1 to 3 come from user data
        // with 0 for an empty slot, so a list position equals a skill slot index.
        List<int> ltSkillAssetID = new List<int>();
        ltSkillAssetID.Add(mainPlayerUnit.GetSkillAsset(0).ID);
        if (Singleton<VUserManager>.Instance.m_userInfo.m_Data.m_skill_ID1 != 0)
        {
            ltSkillAssetID.Add(Singleton<VUserManager>.Instance.m_userInfo.m_Data.m_skill_ID1);
        }
        else ltSkillAssetID.Add(0);
        if (Singleton<VUserManager>.Instance.m_userInfo.m_Data.m_skill_ID2 != 0)
        {
            ltSkillAssetID.Add(Singleton<VUserManager>.Instance.m_userInfo.m_Data.m_skill_ID2);
        }
        else ltSkillAssetID.Add(0);
        if (Singleton<VUserManager>.Instance.m_userInfo.m_Data.m_skill_ID3 != 0)
        {
            ltSkillAssetID.Add(Singleton<VUserManager>.Instance.m_userInfo.m_Data.m_skill_ID3);
        }
        else ltSkillAssetID.Add(0);
        // If the learner already holds this skill, only a higher offered level may replace it; for
        // example existing level 4 against offered 3 is rejected.
        if(ltSkillAssetID.Contains(ltOtherSkill[selectSkillIndex]._skillInfo.ID))
        {
            // This local shadows the field and is only the position of the held copy.
            int skillIndex = ltSkillAssetID.IndexOf(ltOtherSkill[selectSkillIndex]._skillInfo.ID);
            int existSkillLevel = mainPlayerUnit.GetSkillLevel(skillIndex);
            if(existSkillLevel >= ltOtherSkill[selectSkillIndex]._skillLevel)
            {
                //스킬레벨이 높다.
                CommonPopupManager.Instance.SimpleError("error_already_existSkill");
                return;
            }
        }
        else
        {
            // A new active skill is refused if another slot, other than the one being replaced,
            // holds an active skill while the replaced slot is not the unit's active skill index;
            // IDs with no asset are skipped.
            if (ltOtherSkill[selectSkillIndex]._skillInfo._is_active == 1)
            {
                string strJobType = mainPlayerUnit.m_AssetJob._job_type;
                for (int i = 0; i < ltSkillAssetID.Count; i++)
                {
                    if (skillIndex == i) continue;
                    T_Skill_Info existsSkill = Singleton<AssetManager>.Instance.skill_Info.FindID(ltSkillAssetID[i]);
                    if (existsSkill == null) continue;
                    if (existsSkill._is_active == 1 && skillIndex != mainPlayerUnit.GetActiveSkillIndex())
                    {
                        //이미 존재하는 직업 액티브 스킬
                        CommonPopupManager.Instance.SimpleError("error_already_existActiveSkill");
                        return;
                    }
                }
            }
            
        }
        int reqMoney = (int)(learnCostFactor * ltOtherSkill[selectSkillIndex]._skillLevel);
        // Gold is checked as a negative change of type 1; on failure nothing more happens here.
        if (Singleton<VRewardManager>.Instance.IsValid(1, string.Empty, -reqMoney) == false)
        {
            return;
        }
        string strSkillName = Localization.Get(ltOtherSkill[selectSkillIndex]._skillInfo.ID + "_skill_name", true);
        string strPlayerName = Localization.Get(ltOtherSkill[selectSkillIndex]._playerAssetID + "_name", true);
        // The confirm text takes the owner's name first and the skill name second.
        string str = string.Format(Localization.Get("confirm_skillLearn", true), strPlayerName, strSkillName);
        CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.YESNO, str
            , new System.Action(ClickLearnConfirm));
    }

    public void ClickLearnConfirm()
    {
        // Request type 33 names the learner by unique ID in paramStr.
        CUserRewardPacket packet = new CUserRewardPacket()
        {
            reqType = 33,
            paramStr = mainPlayerUnit.GetUniqID().ToString(),
            //기존 스킬의 인덱스
            resultStr1 = skillIndex.ToString(),
            //선택 스킬의 유니크ID
            resultStr2 = ltOtherSkill[selectSkillIndex]._playerUniqID.ToString(),
            //선택 스킬의 인덱스
            resultStr3 = ltOtherSkill[selectSkillIndex]._skillIndex.ToString()
        };
        Singleton<VRewardManager>.Instance.SendRequest(packet
            , (NetPackage netPackage) => //Success
            {
                ActionResult actionResult = netPackage.GetResponseData();
                int reqType = actionResult.Get<int>("ReqType");
                string jsonString = actionResult.Get<string>("RewardJson");
                // The reply carries a packet in JSON whose result strings now hold the slot index,
                // the new skill asset ID and its level.
                CUserRewardPacket packetRes = MathUtils.ParseJson<CUserRewardPacket>(jsonString);

                int skillIndex = ObjectExtend.ToInt(packetRes.resultStr1);
                int skillAssetID = ObjectExtend.ToInt(packetRes.resultStr2);
                int skillLevel = ObjectExtend.ToInt(packetRes.resultStr3);
                // Slots 1 to 3 store the asset ID in user data; slot 0 changes only its level
                // below.
                switch (skillIndex)
                {
                    case 1:
                        Singleton<VUserManager>.Instance.m_userInfo.m_Data.m_skill_ID1 = skillAssetID;
                        break;
                    case 2:
                        Singleton<VUserManager>.Instance.m_userInfo.m_Data.m_skill_ID2 = skillAssetID;
                        break;
                    case 3:
                        Singleton<VUserManager>.Instance.m_userInfo.m_Data.m_skill_ID3 = skillAssetID;
                        break;
                    default:
                        break;
                }
                // The level is written before InitSkillAsset and the passive reset, so both
                // rebuild from the new data.
                mainPlayerUnit.m_Data.m_skillLevelList[skillIndex] = skillLevel;
                mainPlayerUnit.InitSkillAsset();
                mainPlayerUnit.ResetCharPassiveSkill();

                Character mainPlayerChar = Singleton<CharacterContainer>.Instance.GetAlly(mainPlayerUnit);
                // The in-scene character refresh runs only if an ally character exists for the
                // unit.
                if (mainPlayerChar != null)
                {
                    mainPlayerChar.ResetCharAllSkill();

                    string strEffName = string.Empty;
                    // Uses the field, the slot chosen in SetSkillIndex, not the slot index from
                    // the reply.
                    mainPlayerChar.SkillEffLoad(this.skillIndex, out strEffName);
                    mainPlayerChar.SetActiveSkill();
                    mainPlayerChar.SetCharSkill(this.skillIndex);
                    UIRefreshManager.Instance.RefreshActiveSkillIcon(mainPlayerChar);
                }

                string skillName = Localization.Get(ltOtherSkill[selectSkillIndex]._skillInfo.ID + "_skill_name", true);
                // The success effect shows the learned level and skill name with the skill's
                // sprite.
                string txtShow = string.Format(Localization.Get("LearnSkill", true), ltOtherSkill[selectSkillIndex]._skillLevel, skillName);
                Singleton<UI_Control>.Instance.UIOn_GetSkillEf(true
                    , ltOtherSkill[selectSkillIndex]._skillInfo._res_name
                    , 0
                    , txtShow);
            }
            , (NetPackage netPackage) => //Fail
            {
                // On a failed request the learn popup is closed.
                Singleton<UI_Control>.Instance.CloseUI(eGUISetID.Popup_SkillLearn, false);
            }
            , 1);
    }

    /// <summary>
    /// Yes and No both close the Popup_SkillUpgrade UI in the same way.
    /// </summary>
    public void ClickYes()
    {
        Singleton<UI_Control>.Instance.CloseUI(eGUISetID.Popup_SkillUpgrade, false);
    }

    public void CLickNo()
    {
        Singleton<UI_Control>.Instance.CloseUI(eGUISetID.Popup_SkillUpgrade, false);
    }

}
