/*
 * Shows the party research list as a scrolling list that reuses a few rows, and routes each row's
 * buttons to the upgrade screen or to an unlock request. Awake clones five rows from bt_area and
 * hooks their Research and Unlock buttons. It also gives the wrap content SetItemData as its fill
 * callback and sets the entry count as the scroll limit. SetItemData stores each row's 1-based
 * research id in its ButtonHelper, and the button handlers read that id back from the clicked
 * button's parent. Unlock saves the id in selectIndex so that UnlockConfirm, run from the popup's
 * yes button, works on the same entry. OnStartUI refreshes the rows and may start research guide
 * steps 1–4.
 */
using UnityEngine;

using VGameData;
using GameAsset;
using VNetwork;
using HFramework;

public class UI_PartySkill : MonoBehaviour {
    /// <summary>
    /// Row prefab that Awake clones once per pooled row; it must contain set_level/bt_research,
    /// set_lock/bt_unlock, txt_title, txt_desc and a ButtonHelper.
    /// </summary>
    public GameObject bt_area;

    UIWrapContent wrapContent;
    Transform itemForHelper;
    /// <summary>
    /// Only ever incremented, so each instance runs guide steps 1–4 once.
    /// </summary>
    int guideIndex;
    /// <summary>
    /// 1-based research id handed from Unlock to UnlockConfirm.
    /// </summary>
    int selectIndex;
    /// <summary>
    /// Player main level, cached in OnStartUI and used by the lock check in Research.
    /// </summary>
    int mainLevel = 1;

    void Awake() {
        wrapContent = transform.GetChild(0).GetChild(0).GetComponent<UIWrapContent>();
        // Only five rows exist; the wrap content refills them through SetItemData as the list
        // scrolls.
        for(int i =0; i < 5; i++) {
            Transform _it =  NGUITools.AddChild(wrapContent.gameObject, bt_area).transform;
            EventDelegate.Add(_it.Find("set_level/bt_research").GetComponent<UIButton>().onClick, Research);
            EventDelegate.Add(_it.Find("set_lock/bt_unlock").GetComponent<UIButton>().onClick, Unlock);

            // Row i of 5 is placed at a position GameManager computes from the count, the index
            // and 300.
            _it.localPosition =  GameManager.Instance.SetIconArrayPosX(5, i, 300);
        }

        wrapContent.InitScroll();
        wrapContent.onInitializeItem = SetItemData;
        // The scroll stops at the last research entry, so every entry in party_Research_Info has a
        // row position.
        wrapContent.SetMaxIndex(Singleton<AssetManager>.Instance.party_Research_Info.GetCount());
    }

    void OnStartUI() {
        wrapContent.StartScroll(true, 0);
        // The level is read after the scroll restarts but before the rows below are refilled.
        mainLevel = Singleton<VPlayerManager>.Instance.GetMainLevel();

        for(int i = 0; i < wrapContent.transform.childCount; i++) {
            int _index = wrapContent.transform.GetChild(i).GetComponent<ButtonHelper>().index;
            wrapContent.UpdateItem(wrapContent.transform.GetChild(i), _index - 1);   // the item's row: its research's _index less one
        }

        if(GameHelper.Instance.JudgeShowHelper(GameHelper.eHelpType.research)) {
            Transform scrollView = wrapContent.transform;
            // The first pooled row is the one the guide highlights in steps 3 and 4.
            itemForHelper = scrollView.GetChild(0); 

            GuideProcess();
        }
    }

    
    /// <summary>
    /// Each ShowHelper call passes this method as its callback, so finishing one step advances to
    /// the next. Steps 1 and 2 have no target, step 3 points at the first row, and step 4 points at
    /// that row's research button. Later values do nothing here.
    /// </summary>
    public void GuideProcess() {
        
        guideIndex++;

        switch(guideIndex) {
        case 1:
            GameHelper.Instance.ShowHelper(GameHelper.eHelpType.research, guideIndex, null, GuideProcess);
            break;

        case 2:
            GameHelper.Instance.ShowHelper(GameHelper.eHelpType.research, guideIndex, null, GuideProcess);
            break;

        case 3:
            GameHelper.Instance.ShowHelper(GameHelper.eHelpType.research, guideIndex, itemForHelper, GuideProcess);
            break;

        case 4:
            Transform btn = itemForHelper.Find("set_level/bt_research");
            GameHelper.Instance.ShowHelper(GameHelper.eHelpType.research, guideIndex, btn, GuideProcess);
            break;
        }
    }

    public void CenterOn() {
        Transform button = UIButton.current.transform;
    }

    /// <summary>
    /// Fills one pooled row for list position _realIndex. The research id is _realIndex + 1, so
    /// position 0 shows id 1. A level below 0 means locked, 0 means unlocked with no effect, and a
    /// positive level means the effect is active.
    /// </summary>
    void SetItemData(GameObject _go, int _wrapIndex, int _realIndex) {
        // Ids below this value are unlocked, and only the id equal to it can be unlocked next.
        int unlockID = Singleton<VMPartySkill>.Instance.GetCurrentUnlockIndex();

        Transform _trans = _go.transform;

        int id = _realIndex + 1;
        T_Party_Research_Info research_Info = Singleton<AssetManager>.Instance.party_Research_Info.FindIndex(id);

        UISprite icon = _trans.GetChild(0).GetComponent<UISprite>();
        icon.spriteName = research_Info._res_name;

        string title = Localization.Get(research_Info.ID + "_name");
        string desc = string.Empty;

        Transform set_level = _trans.Find("set_level");
        Transform set_lock = _trans.Find("set_lock");
        Transform unlockInfo = set_lock.Find("bt_unlock");

        int researchLv = Singleton<VMPartySkill>.Instance.GetLevel(research_Info.ID);



        if(researchLv == 0)
        {
            
            desc = Localization.Get("noEffect");


        }
        else if(researchLv <0)
        {
            // A locked entry shows its level-1 effect in red. For example, base 5 and factor 2
            // show 7.
            desc = string.Format("[c][ff0000]" + Localization.Get(research_Info.ID + "_desc") + "[-][/c]", "[c][00ffff]" + (research_Info._effect_base + research_Info._effect_factor)+ "[-][/c]");
        }
        else
        {
            // The effect grows by factor per level above 1. For example, base 5, factor 2 and
            // level 3 give 5 + 2×2 = 9.
            desc = string.Format(Localization.Get(research_Info.ID + "_desc"), "[c][00ffff]" + (research_Info._effect_base + research_Info._effect_factor * (researchLv - 1)) + "[-][/c]");
        }

        _trans.Find("txt_title").GetComponent<UILabel>().text = title;
        _trans.Find("txt_desc").GetComponent<UILabel>().text = desc;

        // Example with unlockID 4: ids 1–3 show their level, id 4 shows the unlock button with its
        // cost, and ids 5 and up show only the required character level.
        if(id < unlockID) {
            set_level.gameObject.SetActive(true);
            set_lock.gameObject.SetActive(false);

            UILabel num_lv = set_level.Find("num_lv").GetComponent<UILabel>();
            // A locked level is shown as 0.
            researchLv = Mathf.Max(researchLv, 0);
            num_lv.text = "LV." + researchLv.ToString() + "[sub]/" + research_Info._max_lv + "[/sub]";
        
        } else { 
            set_level.gameObject.SetActive(false);
            set_lock.gameObject.SetActive(true);

            UILabel txt_lock = set_lock.Find("txt_lock").GetComponent<UILabel>();
            string lockText = string.Format(Localization.Get("story_need_lv"), research_Info._need_character_lv);

            txt_lock.text = lockText;

            if(unlockID == id) {
                int cost = research_Info._open_cost_value;
                unlockInfo.GetChild(0).GetComponent<UILabel>().text = cost.ToString();
                unlockInfo.gameObject.SetActive(true);
            } else {
                unlockInfo.gameObject.SetActive(false);
            }
        }

        // Button handlers and OnStartUI read this id to know which entry the row holds.
        _trans.GetComponent<ButtonHelper>().index = id;
    }

    /// <summary>
    /// The click comes from a child button, so the id is taken from the row's ButtonHelper above
    /// it. A locked entry is refused while the main level is below its requirement, and an entry at
    /// max level is refused. Otherwise the upgrade screen opens for that id.
    /// </summary>
    public void Research() {
        selectIndex = UIButton.current.transform.GetComponentInParent<ButtonHelper>().index;

        T_Party_Research_Info research_Info = Singleton<AssetManager>.Instance.party_Research_Info.FindIndex(selectIndex);
        int researchLv = Singleton<VMPartySkill>.Instance.GetLevel(research_Info.ID);

        if(researchLv < 0 && mainLevel < research_Info._need_character_lv) {
            CommonPopupManager.Instance.SimpleError("error_research_lock");
            return;
        }

        if(researchLv >= research_Info._max_lv) {
            CommonPopupManager.Instance.SimpleError("error_elementMaxLevel");
            return;
        }
        researchLv = Mathf.Max(researchLv, 0);

        Singleton<UI_Control>.Instance.UIOn_PartySkillUpgrade(selectIndex);
    }

    public void Unlock() {
        selectIndex = UIButton.current.transform.GetComponentInParent<ButtonHelper>().index;
        
        T_Party_Research_Info research_Info = Singleton<AssetManager>.Instance.party_Research_Info.FindIndex(selectIndex);
        int researchLv = Singleton<VMPartySkill>.Instance.GetLevel(research_Info.ID);

        // Only locked entries (level below 0) can be unlocked; other clicks do nothing.
        if(researchLv >= 0)
            return;

        int cost = research_Info._open_cost_value;

        string typeStr = research_Info._open_cost_type;
        string iconIndex = research_Info._open_cost_strID;
        string iconName = Singleton<VRewardManager>.Instance.GetIconName(typeStr, iconIndex);

        // The popup shows the cost icon and amount, and UnlockConfirm runs only if the player
        // accepts.
        CommonPopupManager.Instance.StartPopup(
            CommonPopupManager.ePopupType.YESNO, 
            string.Format(Localization.Get("confirm_research_unlock"), research_Info._need_character_lv),
            UnlockConfirm,
            null, iconName, cost.ToString(), string.Empty, string.Empty);
    }

    /// <summary>
    /// Looks up the entry again from selectIndex and stops silently if VRewardManager.IsValid
    /// rejects the cost. Otherwise it sends an UnlockResearch request carrying the research ID.
    /// </summary>
    void UnlockConfirm() {
        T_Party_Research_Info research_Info = Singleton<AssetManager>.Instance.party_Research_Info.FindIndex(selectIndex);

        int cost = research_Info._open_cost_value;

        string typeStr = research_Info._open_cost_type;
        int rewardType = defRewardType.GetType(typeStr);
        string iconIndex = research_Info._open_cost_strID;

        string iconName = Singleton<VRewardManager>.Instance.GetIconName(typeStr, iconIndex);

        if(Singleton<VRewardManager>.Instance.IsValid(rewardType, iconIndex, cost) == false) {
            return;
        }

        CUserRewardPacket packet = new CUserRewardPacket();
        packet.reqType = (int)RequestType.UnlockResearch;
        packet.paramStr = research_Info.ID.ToString();

        Singleton<VRewardManager>.Instance.SendRequest(packet, (netPackage) => {
            var response = netPackage.GetResponseData();
            var reqType = response.Get<int>("ReqType");
            var json = response.Get<string>("RewardJson");

            CUserRewardPacket resPacket = MathUtils.ParseJson<CUserRewardPacket>(json);

            // The server returns the new level in resultStr1, which replaces the local level
            // before the list is redrawn.
            Singleton<VMPartySkill>.Instance.SetLevel(research_Info.ID, resPacket.resultStr1.ToInt(), true);

            // Restarting the scroll at index 0 refills the rows, as OnStartUI does.
            wrapContent.StartScroll(true, 0);

        }, null, 1);

    }
}
