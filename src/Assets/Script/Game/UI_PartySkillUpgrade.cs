/*
 * Shows the upgrade screen for one research entry. It displays the current and next level, the
 * effect at each, the level-up cost and how much of that material the player owns. Callers must
 * set select through SetSkillInfo before OnStartUI runs. OnClick_Research opens a confirmation
 * popup, and ResearchConfirm repeats the checks, sends the level-up request and, on reply, stores
 * the new level and redraws through OnStartUI. ClickLeft and ClickRight step select through the
 * entries and redraw. The guide continues here with steps 5 and 6 after the list screen's steps
 * 1–4.
 */
using UnityEngine;
using VGameData;
using VNetwork;
using HFramework;
using GameAsset;
using HFramework.Net;

public class UI_PartySkillUpgrade : MonoBehaviour {
    /// <summary>
    /// 1-based research id, the same value FindIndex takes on the list screen.
    /// </summary>
    int select;
    /// <summary>
    /// Starts at 4 so the first GuideProcess call runs step 5.
    /// </summary>
    int guideIndex = 4;

    void OnStartUI() {
        T_Party_Research_Info research_Info = Singleton<AssetManager>.Instance.party_Research_Info.FindIndex(select);
        // If no entry exists for select, for example after ClickLeft reaches 0 with no entry
        // there, the screen closes.
        if(research_Info == null) {
            Singleton<UI_Control>.Instance.CloseUI(eGUISetID.PartySkillUpgrade, false);
            return;
        }

        int researchLv = Singleton<VMPartySkill>.Instance.GetLevel(research_Info.ID);
		int mainLevel = Singleton<VPlayerManager>.Instance.GetMainLevel();
		// A locked entry below its required main level shows an error, and the screen keeps its
		// previous contents.
		if(researchLv < 0 && mainLevel < research_Info._need_character_lv) {
            CommonPopupManager.Instance.SimpleError("error_research_lock");
            return;
        }

        // Nothing can be upgraded past max level, so the screen closes.
        if(researchLv >= research_Info._max_lv)
        {
            Singleton<UI_Control>.Instance.CloseUI(eGUISetID.PartySkillUpgrade, false);
            return;
        }
		
        int cost = ResearchCost(research_Info, researchLv);
        string typeStr = research_Info._lv_up_cost_type;
        string iconName = Singleton<VRewardManager>.Instance.GetIconName(typeStr, research_Info._lv_up_cost_strID);

        Transform trans = transform;

        Transform beforeInfo = trans.GetChild(0);
        Transform afterInfo = trans.GetChild(1);

        UISprite beforeIcon = beforeInfo.GetChild(0).GetComponent<UISprite>();
        UISprite afterIcon = afterInfo.GetChild(0).GetComponent<UISprite>();

        beforeIcon.spriteName = afterIcon.spriteName = research_Info._res_name;

        UILabel title = trans.Find("txt_title").GetComponent<UILabel>();
        title.text = Localization.Get(research_Info.ID + "_name");

        UILabel beforeLevel = beforeInfo.GetChild(1).GetComponent<UILabel>();
        UILabel afterLevel = afterInfo.GetChild(1).GetComponent<UILabel>();
        researchLv = Singleton<VMPartySkill>.Instance.GetLevel(research_Info.ID);
        beforeLevel.text = "LV." + Mathf.Max(researchLv, 0) + "[sub]/" + research_Info._max_lv + "[/sub]";
        // A locked entry at level -1 shows 0 on both sides.
        afterLevel.text = "LV." + Mathf.Max((researchLv + 1), 0) + "[sub]/" + research_Info._max_lv + "[/sub]";

        UILabel beforeEffect = beforeInfo.GetChild(2).GetComponent<UILabel>();
        UILabel afterEffect = afterInfo.GetChild(2).GetComponent<UILabel>();
        
        string bdesc = string.Empty;
        if(researchLv <= 0)
        {
            bdesc = Localization.Get("noEffect");
        }
        else if(researchLv + 1 <= research_Info._max_lv)
        {
            bdesc = string.Format(Localization.Get(research_Info.ID + "_desc"), "[c][00ffff]" + (research_Info._effect_base + research_Info._effect_factor * (researchLv - 1)) + "[-][/c]");
        }
        // Shows the effect at the next level: base + factor × level. For example, base 5, factor 2
        // and level 0 give 5.
        string adesc = string.Format(Localization.Get(research_Info.ID + "_desc"), ("[c][00ffff]" + (research_Info._effect_base + research_Info._effect_factor * researchLv ) + "[-][/c]"));
        beforeEffect.text = bdesc;
        afterEffect.text = adesc;


        Transform lvUpBtn = trans.GetChild(2);
        UILabel txt_cost = lvUpBtn.GetChild(0).GetComponent<UILabel>();
        txt_cost.text = string.Format("x{0}", cost);

        UILabel txt_have = lvUpBtn.GetChild(3).GetComponent<UILabel>();
        // The owned count turns green when it covers the cost and red when it does not. With no
        // material entry it shows 0 and keeps its previous color.
        VGMaterialInfo mat = Singleton<VMaterialManager>.Instance.FindStrID(1, research_Info._lv_up_cost_strID);
        if(mat != null) {
            int hasMat = mat.m_Data.m_count;
            txt_have.text = hasMat.ToString();
            if(hasMat >= cost) {
                txt_have.color = Color.green;
            } else {
                txt_have.color = Color.red;
            }
        } else {
            txt_have.text = "0";
        }

        // The guide continues only while the research help is the helper's current type.
        // guideIndex is reset to 4, so every redraw during the guide restarts at step 5.
        if( GameHelper.Instance.JudgeShowHelper(GameHelper.eHelpType.research) && GameHelper.Instance.GetCurrentType() == GameHelper.eHelpType.research ) { 
            guideIndex = 4; 
            GuideProcess(); 
        }
    }

    /// <summary>
    /// Step 5 points at set_dummy and step 6 at the upgrade button. Each step's callback advances
    /// to the next, and any value after 6 does nothing.
    /// </summary>
    public void GuideProcess() {
        guideIndex++;

         switch(guideIndex) {

            case 5:
                Transform dummy = transform.Find("set_dummy");
                GameHelper.Instance.ShowHelper(GameHelper.eHelpType.research, guideIndex, dummy, GuideProcess);
                break;
                
            case 6:
                 Transform btn = transform.Find("set_upgrade/Btn");
                GameHelper.Instance.ShowHelper(GameHelper.eHelpType.research, guideIndex, btn, GuideProcess);
                break;
            
        }
    }

    public void SetSkillInfo(int _select) {
        select = _select;
    }

    public void OnClick_Research() {
        T_Party_Research_Info research_Info = Singleton<AssetManager>.Instance.party_Research_Info.FindIndex(select);
        int researchLv = Singleton<VMPartySkill>.Instance.GetLevel(research_Info.ID);

        string iconName = Singleton<VRewardManager>.Instance.GetIconName(research_Info._lv_up_cost_type, research_Info._lv_up_cost_strID);
        int cost = ResearchCost(research_Info, researchLv);

        CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.YESNO, Localization.Get("confirm_research"), ResearchConfirm, null, iconName, cost.ToString());
    }

    /// <summary>
    /// The cost is (base + level × factor) scaled down by the research reduction percent, cut to an
    /// integer, and never below 1. For example, base 100, factor 20, level 2 and a 10% reduction
    /// give 140 × 0.9 = 126. A 100% reduction gives 0, which becomes 1.
    /// </summary>
    int ResearchCost(T_Party_Research_Info research_Info, int researchLv) {
        float cost = (float)(research_Info._lv_up_cost_value_base + (researchLv) * research_Info._lv_up_cost_value_factor)
            * (1 - ((float)Singleton<VMPartySkill>.Instance.GetResearchReduce())/100.0f);
        int icost = (int)cost;
        return Mathf.Max(1, icost);
    }

    /// <summary>
    /// Repeats the lock and max-level checks because the level can change between the popup opening
    /// and the player confirming. Here the checks fail silently.
    /// </summary>
    void ResearchConfirm() {
        T_Party_Research_Info research_Info = Singleton<AssetManager>.Instance.party_Research_Info.FindIndex(select);
        int mainLevel = Singleton<VPlayerManager>.Instance.GetMainLevel();
        int researchLv = Singleton<VMPartySkill>.Instance.GetLevel(research_Info.ID);
        if(researchLv < 0 && mainLevel < research_Info._need_character_lv) {
            return;
        }

        if(researchLv >= research_Info._max_lv) {
            return;
        }

        researchLv = Mathf.Max(researchLv, 0);

        string typeStr = research_Info._lv_up_cost_type;
        int rewardType = defRewardType.GetType(typeStr);
        string iconIndex = research_Info._lv_up_cost_strID;

        int cost = ResearchCost(research_Info, researchLv);


        // The cost is passed as a negative change. If it is rejected, the player sees the
        // not-enough-material error.
        if(Singleton<VRewardManager>.Instance.IsValid(rewardType, iconIndex, -cost) == false) {
            CommonPopupManager.Instance.SimpleError("error_notEnoughMaterial");
            return;
        }

        CUserRewardPacket packet = new CUserRewardPacket();
        packet.reqType = (int)RequestType.LevelUpResearch;
        packet.paramStr = research_Info.ID.ToString();

Debug.Log("1111    " + research_Info.ID);		

        Singleton<VRewardManager>.Instance.SendRequest(packet, (netPackage) => {
            ActionResult response = netPackage.GetResponseData();
            var reqType = response.Get<int>("ReqType");
            var json = response.Get<string>("RewardJson");


            CUserRewardPacket resPacket = MathUtils.ParseJson<CUserRewardPacket>(json);

            int lv = resPacket.resultStr1.ToInt();
            // The level returned by the server in resultStr1 is stored locally before the screen
            // is redrawn and the success effect is shown with that level.
            Singleton<VMPartySkill>.Instance.SetLevel(research_Info.ID, lv, true);

            OnStartUI();
            Singleton<UI_Control>.Instance.UIOn_GetSkillEf(true, research_Info._res_name, lv, Localization.Get("ResearchSuccess"));


        }, null, 1);
    }

    /// <summary>
    /// Moves only through unlocked ids. With unlock 5, select stops at 4.
    /// </summary>
    public void ClickRight() {
        int unlock = Singleton<VMPartySkill>.Instance.GetCurrentUnlockIndex();

        if(select < unlock - 1) {
            select++;
            SetSkillInfo(select);
            OnStartUI();
        }
    }

    /// <summary>
    /// Stops at 0. If that value has no entry, OnStartUI closes the screen.
    /// </summary>
    public void ClickLeft() {
        if(select > 0) {
            select--;
            SetSkillInfo(select);
            OnStartUI();
        }
    }
}
