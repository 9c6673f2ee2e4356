/*
 * Runs a character list panel that works in four modes chosen by uiMode: party setup, coffin
 * storage and recovery, feeding units to the main character for experience, and dismissing units
 * for stone rewards. SetUIMode and then RefreshUI lead through OnStartUI to SetList, which
 * rebuilds partyUnitList for the mode, shows that mode's side panel and restarts the recycled
 * scroll list. The list then paints each visible slot through SetItemData and RefreshCharSlot.
 * Taps go to OnClickUnitSelectTrans, which opens a submenu or toggles selectUnitList. Party edits
 * stay in curPartyUnitList until OnClick_ConfirmSetParty writes them to the deck, which OnCloseUI
 * also triggers when isDirty is set. Tab buttons sort the list with SortObj comparers, and
 * guideIndex steps the tutorial helpers through their callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using VGameData;
using GameAsset;
using HFramework;

/// <summary>
/// Awake reads its panels by child position, so the object's first five children must be, in this
/// order, the list, deck, coffin, breed and extractor panels.
/// </summary>
public class UI_CharSelectList : MonoBehaviour
{
    /// <summary>
    /// Prefab cloned slotCount times into the wrap content. Each clone's UIButton calls
    /// OnClickUnit, and its ButtonHelper_Long holds the shown unit's unique ID, with 0 for an empty
    /// slot.
    /// </summary>
    public GameObject bt_charSelect;
    /// <summary>
    /// Deck portrait prefab. ShowDeck clones it only when the deck row has fewer children than it
    /// needs, and wires each clone's press to PressCha.
    /// </summary>
    public GameObject bt_charDeck;
    /// <summary>
    /// Coffin slot prefab, cloned once per Def_Coffin_MaxSize in Awake. ShowCoffin later fills
    /// every clone by its child index.
    /// </summary>
    public GameObject bt_coffinSlot;

    /// <summary>
    /// Recycles a fixed set of child slots while scrolling. The data index for a slot arrives as
    /// _realIndex in SetItemData, not as the child's position.
    /// </summary>
    UIWrapContent wrapContent;
    Transform setChaList; //캐릭터 목록창
    Transform set_deck;
    Transform set_coffin;
    Transform set_breed; //합성UI
    Transform set_extractor; //추출UI
    Transform set_breedSelectUnit; //합성UI의 합성 추가 슬롯들
    Transform set_extractorUnit; //추출UI춸 추출 추가 슬롯들
    Transform bt_sides;

    /// <summary>
    /// Number of visual slots created, not a limit on units. The scroll length comes from
    /// SetMaxIndex in SetList.
    /// </summary>
    int slotCount = 10;
    /// <summary>
    /// Units shown in the list for the current mode, indexed by the real scroll index. SetList
    /// clears and refills it on every call.
    /// </summary>
    List<VPlayerUnit> partyUnitList = new List<VPlayerUnit>(); //부를수 있는 전체 캐릭터 목록
    /// <summary>
    /// Units picked in breed mode (at most MAXBiteSlot) or extractor mode (at most MAXExtractUnit).
    /// SetList clears it, so a selection never survives a rebuild.
    /// </summary>
    List<VPlayerUnit> selectUnitList = new List<VPlayerUnit>(); //합성or추출할 캐
    /// <summary>
    /// Working copy of the party as unique IDs in slot order. After a drag reorder it can hold 0
    /// for empty deck slots. Only OnClick_ConfirmSetParty copies it into the saved deck.
    /// </summary>
    List<long> curPartyUnitList = new List<long>();
    /// <summary>
    /// Holds one of the def*Mode constants below.
    /// </summary>
    int uiMode = 1; //0 출전 , 1 관 보관 , 2 합성 , 3 추출
    /// <summary>
    /// The comparers are created lazily in SetTabIndex and then reused, which is what lets a second
    /// tap on the same tab flip descOrder.
    /// </summary>
    SortLV sortLv;
    SortGrade sortGrade;
    SortJobType sortJob;
    SortPartyMember sortMember;
    SortHuman sortHuman;
    /// <summary>
    /// One (mode, tab index) pair per mode 0 to 3, built in Awake and updated by SetTabIndex.
    /// </summary>
    List<Pair<int, int>> modeAndSort = new List<Pair<int, int>>();

    int MAX_Thirst;

    UI_Camp script_ui;
    UILabel memberCountLabel;

    /// <summary>
    /// Mode active when the panel last closed, set in OnCloseUI. SetUIMode and SetList compare
    /// against it to decide whether to keep the sort and the scroll position.
    /// </summary>
    int beforeUiMode;
    const int MAXBiteSlot = 5;
    const int MAXExtractUnit = 10;

    public const int defChaSelectMode = 0;
    public const int defCoffinMode = 1;
    public const int defBreedMode = 2;
    public const int defExtractorMode = 3;

    /// <summary>
    /// Current step of whichever tutorial guide is running. Each GuideProcess_* method increments
    /// it before choosing what to show.
    /// </summary>
    int guideIndex;
    public Transform set_subMenu;
    /// <summary>
    /// Set by every party edit and cleared by OnStartUI and the confirm path. When set in party
    /// mode, OnCloseUI commits the party automatically.
    /// </summary>
    bool isDirty;

    /// <summary>
    /// Lets SortPartyMember ask whether a unit is in the working party; this is a linear search
    /// over curPartyUnitList.
    /// </summary>
    public bool IsSelectUnit(long uID)
    {
        return curPartyUnitList.Contains(uID);
    }

    void Awake()
    {
        // Awake runs once per component, so the slot clones and the modeAndSort pairs are built
        // only once and never duplicated.
        Transform trans = transform;
        setChaList = trans.GetChild(0);
        set_deck = trans.GetChild(1);
        set_coffin = trans.GetChild(2);
        set_breed = trans.GetChild(3);
        set_extractor = trans.GetChild(4);

        Transform trans1 = setChaList.GetChild(0);
        // Starting a drag on the list closes any open submenu, so it does not float over slots
        // that have moved.
        trans1.GetComponent<UIScrollView>().onDragStarted = SubMenuOff;
        wrapContent = trans1.GetChild(0).GetComponent<UIWrapContent>();

        // Needs a GameObject tagged "ui" that carries UI_Camp. FindWithTag returns null when no
        // such object exists, and this statement then throws.
        script_ui = GameObject.FindWithTag("ui").GetComponent<UI_Camp>();

        //캐릭터선택 슬롯 생성
        for (int i = 0; i < slotCount; ++i)
        {
            Transform tr = NGUITools.AddChild(wrapContent.gameObject, bt_charSelect).transform;
            // Every recycled slot shares this handler, which reads the tapped unit from the slot's
            // ButtonHelper_Long.
            EventDelegate.Add(tr.GetComponent<UIButton>().onClick, OnClickUnit);
        }
        wrapContent.InitScroll();
        // From here on, SetItemData paints a recycled slot whenever the list assigns it a real
        // index.
        wrapContent.onInitializeItem = SetItemData;

        bt_sides = trans.Find("bts_side");

        // The value 1000 is the fallback passed to Get together with the key.
        MAX_Thirst = HFramework.ObjectExtend.ToInt(Singleton<VGConfig>.Instance.Get("Def_Vampire_Thirst", 1000));

        // The slot count comes from config, with 8 as the fallback. ShowCoffin walks all of these
        // children, unlocked or not.
        int coffinMaxSlot = HFramework.ObjectExtend.ToInt(Singleton<VGConfig>.Instance.Get("Def_Coffin_MaxSize", 8));
        Transform trans2 = set_coffin.GetChild(0);
        for (int i = 0; i < coffinMaxSlot; ++i)
        {
            NGUITools.AddChild(trans2.gameObject, bt_coffinSlot);
        }

        // Reached by a fixed child path inside the deck panel, so reordering that hierarchy breaks
        // this lookup.
        memberCountLabel = trans.Find("set_deck").GetChild(1).GetChild(3).GetChild(0).GetComponent<UILabel>();

        if (modeAndSort == null)
        {
            modeAndSort = new List<Pair<int, int>>();
        }

        // Pairs are created for modes 0 to 3 only, so SetTabIndex finds a pair only when uiMode is
        // one of those values.
        for (int i = 0; i <= 3; ++i)
        {
            Pair<int, int> item = new Pair<int, int>(i, 0);
            modeAndSort.Add(item);
        }
    }

    /// <summary>
    /// Call before RefreshUI. Moving to a different mode from the last closed one drops beforeSort,
    /// so the party list does not reapply another mode's sort. Example: closed in coffin mode (1),
    /// opened in party mode (0): 1 differs from 0, so beforeSort becomes null and SetList also
    /// scrolls back to the top.
    /// </summary>
    public void SetUIMode(int _mode)
    {
        uiMode = _mode;

        if (beforeUiMode != uiMode)
        {
            beforeSort = null;
        }
    }

    public void RefreshUI()
    {
        OnStartUI();
    }

    void OnStartUI()
    {
        // A fresh open discards any unconfirmed edit flag, because SetList reloads
        // curPartyUnitList from the saved party anyway.
        isDirty = false;
        //부를수 있는 캐릭터 목록
        setChaList.gameObject.SetActive(true);

        SubMenuOff();
        SetList(); // 캐릭터List 생성

        switch (uiMode)
        {
            case defChaSelectMode :
                if (GameHelper.Instance.JudgeShowHelper(GameHelper.eHelpType.setParty))
                {
                    // The party guide starts only while the player owns more units than the party
                    // holds and the party has fewer than 4 members, so step 3 can always point at
                    // a unit to add.
                    if (Singleton<VPlayerManager>.Instance.GetList().Count > curPartyUnitList.Count && curPartyUnitList.Count < 4)
                    {
                        guideIndex = 0;
                        GuideProcess_Party();
                    }
                }

                break;
            case defBreedMode :
                if (GameHelper.Instance.JudgeShowHelper(GameHelper.eHelpType.breed))
                {
                    VPlayerUnit tmpUnit = null;
                    // The breed guide starts only if some grade-1 unit of NORMAL type exists,
                    // which is the same test step 3 uses to pick its highlighted slot.
                    tmpUnit = Singleton<VPlayerManager>.Instance.m_UnitList.Find(delegate (VPlayerUnit m)
                    {
                        if (m.GetGrade() == (int)eCharGrade.GRADE_1 && m.m_Data.m_humanType == (int)VPlayerUnit.ORDER.NORMAL)
                            return true;
                        return false;
                    });
                    if (tmpUnit != null)
                    {
                        guideIndex = 0;
                        GuideProcess_Breed();
                    }
                }
                break;
            case defCoffinMode :
                if (GameHelper.Instance.JudgeShowHelper(GameHelper.eHelpType.coffin))
                {
                    VPlayerUnit tmpUnit = null;
                    // The coffin guide needs at least one DEAD-type unit to place in a coffin.
                    tmpUnit = Singleton<VPlayerManager>.Instance.m_UnitList.Find(delegate (VPlayerUnit m)
                    {
                        if (m.m_Data.m_humanType == (int)VPlayerUnit.ORDER.DEAD)
                            return true;
                        return false;
                    });

                    if (tmpUnit != null)
                    {
                        guideIndex = 0;
                        GuideProcess_Coffin();
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Each ShowHelper call passes this method as its callback, so closing a helper step re-enters
    /// here and advances guideIndex. Steps 1 and 2 have no target. Step 3 points at the first
    /// visible unit not yet in the party, step 4 at the submenu join button, and step 5 ends the
    /// sequence.
    /// </summary>
    public void GuideProcess_Party()
    {
        ++guideIndex;

        switch (guideIndex)
        {
        case 1 :
            GameHelper.Instance.ShowHelper(GameHelper.eHelpType.setParty, guideIndex, null, GuideProcess_Party);
            break;
        case 2 :
            GameHelper.Instance.ShowHelper(GameHelper.eHelpType.setParty, guideIndex, null, GuideProcess_Party);
            break;
        case 3 :
            // 타겟으로 추가
            Transform trans_target = wrapContent.transform;

            // Only the visible recycled slots are searched. If none holds a unit outside the
            // party, no helper is shown and the guide stops at this step.
            for (int i = 0; i < trans_target.childCount; ++i)
            {
                Transform trans = trans_target.GetChild(i);
                long uniqID = trans.GetComponent<ButtonHelper_Long>().index;

                if (uniqID == 0)
                {
                    continue;
                }
                if (curPartyUnitList.Contains(uniqID) == false)
                {
                    GameHelper.Instance.ShowHelper(GameHelper.eHelpType.setParty, guideIndex, trans, GuideProcess_Party);
                    break;
                }
            }
            break;
        case 4 :
            // 추가할 수 있으면 목표.
            if (Singleton<VPlayerManager>.Instance.GetList().Count > curPartyUnitList.Count + 1 && curPartyUnitList.Count + 1 < 4)
            {
                guideIndex = 2;
            }

            GameHelper.Instance.ShowHelper(GameHelper.eHelpType.setParty, guideIndex, set_subMenu.GetChild(1), GuideProcess_Party);
            break;
        case 5 :
            GameHelper.Instance.ShowHelper(GameHelper.eHelpType.setParty, guideIndex, null, GuideProcess_Party);
            break;
        }
    }

    /// <summary>
    /// Same callback loop as the party guide. Step 3 highlights the first visible slot holding a
    /// grade-1 NORMAL unit, and step 4 highlights the first button under the breed panel's "bts"
    /// group.
    /// </summary>
    public void GuideProcess_Breed()
    {
        ++guideIndex;

        switch (guideIndex)
        {
        case 1 :
            GameHelper.Instance.ShowHelper(GameHelper.eHelpType.breed, guideIndex, null, GuideProcess_Breed);
            break;
        case 2 :
            GameHelper.Instance.ShowHelper(GameHelper.eHelpType.breed, guideIndex, null, GuideProcess_Breed);
            break;
        case 3 : // 타겟으로 추가
            Transform trans_target = wrapContent.transform;

            for (int i = 0; i < trans_target.childCount; ++i)
            {
                Transform trans = trans_target.GetChild(i);
                long uniqID = trans.GetComponent<ButtonHelper_Long>().index;

                if (uniqID == 0)
                {
                    continue;
                }

                // Slots can carry an ID that no longer resolves to a unit, so a null result is
                // skipped rather than dereferenced.
                VPlayerUnit unit = Singleton<VPlayerManager>.Instance.FindUniqID(uniqID);

                if (unit == null)
                {
                    continue;
                }

                if (unit.GetGrade() == (int)eCharGrade.GRADE_1 && unit.m_Data.m_humanType == (int)VPlayerUnit.ORDER.NORMAL)
                {
                    GameHelper.Instance.ShowHelper(GameHelper.eHelpType.breed, guideIndex, trans, GuideProcess_Breed);
                    break;
                }
            }
            break;
        case 4 :
            Transform trans4 = set_breed.Find("bts").GetChild(0);
            GameHelper.Instance.ShowHelper(GameHelper.eHelpType.breed, guideIndex, trans4, GuideProcess_Breed);
            break;
        case 5 :
            GameHelper.Instance.ShowHelper(GameHelper.eHelpType.breed, guideIndex, null, GuideProcess_Breed);
            break;
        }
    }

    /// <summary>
    /// Coffin tutorial. Step 3 highlights the first filled list slot, step 4 the recovery button in
    /// the submenu, and step 5 the first coffin slot.
    /// </summary>
    public void GuideProcess_Coffin()
    {
        ++guideIndex;

        switch (guideIndex)
        {
        case 1 :
            GameHelper.Instance.ShowHelper(GameHelper.eHelpType.coffin, guideIndex, null, GuideProcess_Coffin);
            break;
        case 2 :
            GameHelper.Instance.ShowHelper(GameHelper.eHelpType.coffin, guideIndex, null, GuideProcess_Coffin);
            break;
        case 3 :
            // With an empty list nothing is shown and the callback chain ends. With a list but no
            // filled visible slot, FinishHelper closes the guide instead.
            if (partyUnitList.Count > 0)
            {
                Transform trans_target = wrapContent.transform;
                Transform trans3 = null;

                for (int i = 0; i <trans_target.childCount; ++i)
                {
                    Transform trans = trans_target.GetChild(i);
                    long uniqID = trans.GetComponent<ButtonHelper_Long>().index;
                    if (uniqID != 0)
                    {
                        trans3 = trans;
                        break;
                    }
                }

                if (trans3 != null)
                {
                    GameHelper.Instance.ShowHelper(GameHelper.eHelpType.coffin, guideIndex, trans3, GuideProcess_Coffin);
                }
                else
                {
                    GameHelper.Instance.FinishHelper(GameHelper.eHelpType.coffin, guideIndex, null, null, true);
                }

            }
            break;
        case 4 :
            GameHelper.Instance.ShowHelper(GameHelper.eHelpType.coffin, guideIndex, set_subMenu.GetChild(3), GuideProcess_Coffin);
            break;
        case 5 :
            GameHelper.Instance.ShowHelper(GameHelper.eHelpType.coffin, guideIndex, set_coffin.GetChild(0).GetChild(0), GuideProcess_Coffin);
            break;
        }
    }

    /// <summary>
    /// Rebuilds the displayed list for uiMode, shows the matching side panel, then restarts the
    /// scroll. The scroll length is the member slot limit, not the unit count, so indexes past the
    /// last unit paint as empty slots through SetItemData.
    /// </summary>
    void SetList()
    {
        partyUnitList.Clear();

        int maxMemberSlot = Singleton<VUserManager>.Instance.GetMaxSlot_Member();
        wrapContent.SetMaxIndex(maxMemberSlot);
        // The selection is dropped on every rebuild, so units picked for breeding or extraction
        // must be picked again after a refresh.
        selectUnitList.Clear();    // 재추가

        switch (uiMode)
        {
            case defChaSelectMode :
                List<VPlayerUnit> tmpList = Singleton<VPlayerManager>.Instance.GetList();
                for (int i = 0; i < tmpList.Count; ++i)
                {
                    partyUnitList.Add(tmpList[i]);
                }

                curPartyUnitList.Clear();
                // The party is truncated to the first 4 entries, and null entries are skipped, so
                // curPartyUnitList holds at most 4 IDs.
                List<VPlayerUnit> list = Singleton<VPlayerManager>.Instance.GetPartyList();
                if (list.Count > 4)
                {
                    list.RemoveRange(4, list.Count - 4);
                }
                for (int i = 0; i < list.Count; ++i)
                {
                    VPlayerUnit tmp = list[i];
                    if (tmp != null)
                        curPartyUnitList.Add(tmp.GetUniqID());
                }
                
                // Only party mode reapplies the last comparer here. The coffin mode sorts through
                // SetTabIndex, and the other two modes keep the manager's order.
                if (beforeSort != null)
                {
                    partyUnitList.Sort(beforeSort);
                }
                // Party skills are recalculated from the freshly loaded party before ShowDeck
                // draws it.
                ApplyPartySkill();

                ShowDeck();
                var mode = Singleton<VUserManager>.Instance.GetGameMode();
                transform.Find("Frame/txt_title").GetComponent<UILabel>().text = Localization.Get("SetParty" + mode);

                break;
            case defCoffinMode :
                //회복슬롯에 들어있는 캐릭터는 출력하지 않는다.
                List<VPlayerUnit> aliveList = Singleton<VPlayerManager>.Instance.GetList();
                for (int i = 0; i < aliveList.Count; ++i)
                {
                    if (aliveList[i].IsAliveType() == false)
                    {
                        partyUnitList.Add(aliveList[i]);
                    }
                }

                // Tab 4 selects SortHuman, sorts and restarts the scroll. If beforeSort is already
                // sortHuman, this call also flips its order (see SetTabIndex).
                SetTabIndex(4);
                ShowCoffin();
                var mode1 = Singleton<VUserManager>.Instance.GetGameMode();
                transform.Find("Frame/txt_title").GetComponent<UILabel>().text = Localization.Get("SetParty" + 4);
                break;
            case defBreedMode :
                //뱀파이어만 출력하지않는다.
                List<VPlayerUnit> breedBreedList = Singleton<VPlayerManager>.Instance.GetList();
                for (int i = 0; i < breedBreedList.Count; ++i)
                {
                    bool isRest = Singleton<VCoffinManager>.Instance.IsRestUnit(breedBreedList[i]);
                    // Only human types below HUMAN_C are listed, excluding SLEEP (units resting in
                    // a coffin).
                    if (breedBreedList[i].m_Data.m_humanType < (int)VPlayerUnit.ORDER.HUMAN_C &&
                        breedBreedList[i].m_Data.m_humanType != (int)VPlayerUnit.ORDER.SLEEP)
                    {
                        partyUnitList.Add(breedBreedList[i]);
                    }

                    
                }

                ShowBreed();
                transform.Find("Frame/txt_title").GetComponent<UILabel>().text = Localization.Get("SetParty" + 5);
                break;
            case defExtractorMode :
                // The panel is drawn before the list is filled. That is harmless because
                // RefreshExtractCha only reads selectUnitList, which was cleared above.
                ShowExtractor();
                List<VPlayerUnit> extractList = Singleton<VPlayerManager>.Instance.GetList();
                for (int i = 0; i < extractList.Count; ++i)
                {
                    // Units of VAMPIRE type or higher cannot be extracted and are left out.
                    if (extractList[i].m_Data.m_humanType >= (int)VPlayerUnit.ORDER.VAMPIRE)
                    {
                        continue;
                    }

                    partyUnitList.Add(extractList[i]);
                }
                break;
        }
        {
            if (partyUnitList.Count == 0)
            {
                // Child 1 of the list panel is the "no units" notice, shown only when the filtered
                // list is empty.
                setChaList.GetChild(1).gameObject.SetActive(true);
            }
            else
            {
                setChaList.GetChild(1).gameObject.SetActive(false);
            }
        }
        // Reopening the same mode restores scrollPos, the real index most recently painted by
        // SetItemData. A mode change starts at the top.
        if (beforeUiMode != uiMode)
        {
            wrapContent.StartScroll(false, 0);
        }
        else
        {
            wrapContent.StartScroll(true, scrollPos);
        }
        // Shows the filtered unit count against the member slot limit. Example: 12 listed units
        // with 40 slots reads "12 / 40".
        memberCountLabel.text = string.Format("{0} / {1}", partyUnitList.Count, maxMemberSlot);

        if (Singleton<VCoffinManager>.Instance.RecoveringUnitCount > 0)
        {
            // Starts the once-a-minute repaint of recovery timers whenever any coffin is
            // recovering.
            StartCoroutine(CoRefreshCoffinTime());
        }
    }

    void SetTitle()
    {

    }

    /// <summary>
    /// Saves the mode for the next SetUIMode comparison, commits unconfirmed party edits, then
    /// empties the working party. The human sort is reset to descending for the next coffin open.
    /// </summary>
    void OnCloseUI()
    {
        beforeUiMode = uiMode;

        if (isDirty && uiMode == defChaSelectMode)
        {
            OnClick_ConfirmSetParty();
        }

        curPartyUnitList.Clear();

        if (sortHuman != null)
        {
            sortHuman.descOrder = true;
        }
    }

    /// <summary>
    /// Draws the party row: 4 portrait slots, or 8 in AI mode. Surplus children are hidden and
    /// missing ones are cloned. Slot i shows curPartyUnitList[i] or an empty frame, and every slot
    /// is then laid out 116 units apart.
    /// </summary>
    void ShowDeck()
    {
        Debug.Log("ShowDeck");
        set_deck.gameObject.SetActive(true);
        set_coffin.gameObject.SetActive(false);
        set_breed.gameObject.SetActive(false);
        set_extractor.gameObject.SetActive(false);
        bt_sides.gameObject.SetActive(true);
        var mode = Singleton<VUserManager>.Instance.GetGameMode();
        transform.Find("Frame/txt_title").GetComponent<UILabel>().text = Localization.Get("SetParty" + mode);

        Transform tr = set_deck.GetChild(0);

        int charSlot = 4;

        if (Singleton<VUserManager>.Instance.GameMode == (int)VUserManager.DEFGAMEMODE.AI_MODE)
        {
            charSlot = 8;
        }

        if (charSlot < tr.childCount)
        {
            for (int i = tr.childCount - 1; i >= charSlot; i--)
            {
                tr.GetChild(i).gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < charSlot; ++i)
        {
            Transform trans2 = null;
            // Slots are created on demand, so switching from 4 to 8 slots adds clones only once
            // and reuses them afterwards.
            if (tr.childCount <= i)
            {
                trans2 = NGUITools.AddChild(tr.gameObject, bt_charDeck).transform;
                EventDelegate.Add(trans2.GetComponent<UIDragSimple>().onPress, PressCha);
            }
            else
            {
                trans2 = tr.GetChild(i);
            }

            if (trans2.gameObject.activeInHierarchy == false)
            {
                trans2.gameObject.SetActive(true);
            }

            VPlayerUnit playerUnitS = null;
            if (curPartyUnitList.Count <= i)
            {
                playerUnitS = null;
            }
            else
            {
                playerUnitS = Singleton<VPlayerManager>.Instance.FindUniqID(curPartyUnitList[i]);
            }

            Transform setPortrait = trans2.GetChild(0);
            Transform icon = trans2.GetChild(1);
            Transform set_status = setPortrait.Find("set_status");
            Transform tex = setPortrait.GetChild(0);
            Transform dead_icon = setPortrait.Find("icon_dead");
            if (playerUnitS != null)
            {
                // The portrait's ButtonHelper_Long carries the unit ID, which
                // ChangePosition_Coroutine reads to rebuild the party order after a drag.
                trans2.GetComponent<ButtonHelper_Long>().index = playerUnitS.GetUniqID();
                setPortrait.gameObject.SetActive(true);
                Texture portrait = Singleton<VPlayerManager>.Instance.GetPortrait(playerUnitS.GetResName());
                // Reading Renderer.material gives this renderer its own material instance, so the
                // texture and tint below affect only this portrait.
                var matarial = tex.GetComponent<MeshRenderer>().material;
                matarial.mainTexture = portrait;
                //등급
                set_status.Find("icon_grade").GetComponent<UISprite>().spriteName = "grade_" + playerUnitS.m_Data.m_grade;

                UILabel lvNum = set_status.Find("num_level").GetComponent<UILabel>();
                lvNum.text = "LV." + playerUnitS.m_Data.m_level;
                lvNum.color = Singleton<VPlayerManager>.Instance.GetNameColor(playerUnitS.m_Data.m_humanType);


                if (playerUnitS.IsAliveType())
                {
                    dead_icon.gameObject.SetActive(false);
                    matarial.SetColor(Hash.shader_color, Color.gray);

                    //HP 맥스HP 현재HP 맥스HP
                    Transform gauge = setPortrait.Find("set_gauge");

                    // Types from HUMAN_C upward show full bars instead of an HP and MP ratio. The
                    // ratios use float division, so a zero maximum gives NaN or infinity rather
                    // than an exception.
                    if (playerUnitS.m_Data.m_humanType >= (int)VPlayerUnit.ORDER.HUMAN_C)
                    {
                        gauge.GetChild(0).GetComponent<UIProgressBar>().value = 1f;
                        gauge.GetChild(1).GetComponent<UIProgressBar>().value = 1f;
                    }
                    else
                    {
                        gauge.GetChild(0).GetComponent<UIProgressBar>().value = (float)playerUnitS.GetHP() / (float)playerUnitS.GetMaxHP();
                        gauge.GetChild(1).GetComponent<UIProgressBar>().value = (float)playerUnitS.GetMP() / (float)playerUnitS.GetMaxMP();
                    }
                }
                else
                {
                    dead_icon.gameObject.SetActive(true);
                    matarial.SetColor(Hash.shader_color, new Color(0.1f, 0.1f, 0.1f, 0.7f));
                }
            }
            else
            {
                // Empty slots carry ID 0, which OnClickUnitSelectTrans treats as "close the
                // submenu".
                trans2.GetComponent<ButtonHelper_Long>().index = 0;
                setPortrait.gameObject.SetActive(false);
                icon.GetChild(0).GetComponent<UISprite>().color = Color.black * 0.5f;
                continue;
            }
        }

        for (int i = 0; i < charSlot; ++i)
        {
            Transform trans5 = tr.GetChild(i);
            // Positions are recomputed for every active slot, so the row re-centers after each
            // party change.
            trans5.localPosition = GameManager.Instance.SetIconArrayPosX(charSlot, i, 116f);
        }
    }

    /// <summary>
    /// Draws the coffin panel. Each slot is locked, empty, or shows its unit either as ready (the
    /// recovery end has passed) or as still recovering with a grayscale sprite.
    /// </summary>
    void ShowCoffin()
    {
        set_deck.gameObject.SetActive(false);
        set_coffin.gameObject.SetActive(true);
        set_breed.gameObject.SetActive(false);
        set_extractor.gameObject.SetActive(false);
        bt_sides.gameObject.SetActive(false);
        transform.Find("Frame/txt_title").GetComponent<UILabel>().text = Localization.Get("SetParty" + 4);

        int loadedCount = Singleton<VCoffinManager>.Instance.RecoveringUnitCount;
        // The total is a literal 8, independent of the Def_Coffin_MaxSize value used to create the
        // slots.
        set_coffin.GetChild(1).GetChild(2).GetComponent<UILabel>().text = string.Format("{0} / {1}",
            loadedCount, 8);

        Transform tr_parent = set_coffin.GetChild(0);

        for (int i = 0; i < tr_parent.childCount; ++i)
        {
            
            Transform trans = tr_parent.GetChild(i);
            UIButton button = trans.GetComponent<UIButton>();
            // ShowCoffin runs many times, so the handler is attached only while the list is empty
            // to avoid stacking duplicate calls.
            if (button.onClick.Count == 0)
            {
                EventDelegate.Add(button.onClick, OnClick_RecoveringUnit);
            }
            ButtonHelper bHelper = trans.GetComponent<ButtonHelper>();
            // OnClick_RecoveringUnit reads this index back as the coffin number.
            bHelper.index = i;
            Transform set_info = trans.GetChild(0);
            Transform tex_lock = trans.GetChild(1);
            Transform tex_nothing = trans.GetChild(2);
            // Slots below the unlocked count are usable. Example: with 3 unlocked, slots 0 to 2
            // open and slots 3 and up show the lock.
            bool isValid = Singleton<VCoffinManager>.Instance.unlockedCoffinSlotCount > i;

            if (isValid)
            {
                tex_lock.gameObject.SetActive(false);
                long uID = Singleton<VCoffinManager>.Instance.GetCoffinInfo(i);
                if (uID <= 0)
                {
                    set_info.gameObject.SetActive(false);
                    tex_nothing.gameObject.SetActive(true);
                }
                else
                {
                    set_info.gameObject.SetActive(true);
                    tex_nothing.gameObject.SetActive(false);
                    VPlayerUnit unit = Singleton<VPlayerManager>.Instance.FindUniqID(uID);

                    int loadTime = Singleton<VCoffinManager>.Instance.GetGradeByNeedTime(unit.GetGrade());
					// The recovery end is the coffin entry time plus the grade's required seconds.
					// Example: 3600 required seconds and an entry 30 minutes ago leave +30
					// minutes, so the slot still counts as recovering.
					System.TimeSpan timeGap = unit.m_Data.m_coffinDate.AddSeconds(loadTime) - NetDateTime.Now;

                    Transform ready_icon = set_info.GetChild(0);
                    Transform timeLabel = set_info.GetChild(1);
                    UISprite sprite = set_info.GetComponent<UISprite>();
                    sprite.spriteName = unit.GetResName();
                    if (timeGap.TotalMinutes < 0d)
                    {
                        timeLabel.gameObject.SetActive(false);
                        ready_icon.gameObject.SetActive(true);
                        sprite.GrayScale(false);
                    }
                    else
                    {
                        timeLabel.gameObject.SetActive(true);
                        ready_icon.gameObject.SetActive(false);
                        sprite.GrayScale(true);
                    }

                    
                }
            }
            else
            {
                set_info.gameObject.SetActive(false);
                tex_lock.gameObject.SetActive(true);
                tex_nothing.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Draws the breed panel: fills the selected-unit slots, totals the experience they give, and
    /// previews how far the main unit would level. Returns early, leaving the slots untouched, when
    /// there is no main unit.
    /// </summary>
    void ShowBreed()
    {
        set_deck.gameObject.SetActive(false);
        set_coffin.gameObject.SetActive(false);
        set_breed.gameObject.SetActive(true);
        set_extractor.gameObject.SetActive(false);
        bt_sides.gameObject.SetActive(false);

        if (set_breedSelectUnit == null)
        {
            set_breedSelectUnit = set_breed.Find("set_selectedCha").GetChild(0);
        }

        VPlayerUnit main = Singleton<VPlayerManager>.Instance.GetMainUnit();

        if (main == null)
            return;
		// 추가되는 총경험치
		int totalAddExp = 0;

        UILabel baseExptext = set_breed.Find("set_selectedCha").GetChild(1).GetComponent<UILabel>();
        if (selectUnitList.Count == 0)
        {
            baseExptext.text = "0";
        }
        // 선택된 슬롯
        for (int i = 0; i < set_breedSelectUnit.childCount; ++i)
        {
            if (selectUnitList.Count > i)
            {
                set_breedSelectUnit.GetChild(i).GetComponent<ButtonHelper_Long>().index = selectUnitList[i].GetUniqID();
                set_breedSelectUnit.GetChild(i).GetComponent<UISprite>().spriteName = selectUnitList[i].GetResName();
				// The experience table row is matched by the fed unit's level, and the column by
				// its grade. Grades outside 1 to 5 add nothing.
				var finditem = Singleton<AssetManager>.Instance.mainChar_acq_info.Find(m => m._lv == selectUnitList[i].GetLevel());
				switch (selectUnitList[i].GetGrade())
				{
					case (int)eCharGrade.GRADE_1: totalAddExp += finditem._grade_1; break;
					case (int)eCharGrade.GRADE_2: totalAddExp += finditem._grade_2; break;
					case (int)eCharGrade.GRADE_3: totalAddExp += finditem._grade_3; break;
					case (int)eCharGrade.GRADE_4: totalAddExp += finditem._grade_4; break;
					case (int)eCharGrade.GRADE_5: totalAddExp += finditem._grade_5; break;
					default: break;
				}
            }
            else
            { 
                set_breedSelectUnit.GetChild(i).GetComponent<UISprite>().spriteName = string.Empty;
                set_breedSelectUnit.GetChild(i).GetComponent<ButtonHelper_Long>().index = 0;
            }
        }

        //기본 추가 경험치
        baseExptext.text = totalAddExp.ToString();

        // GetNeedExp and m_exp are used on the same scale, so GetNeedExp(level) minus the current
        // experience is what remains to reach that level.
        int targetLevel = Singleton<VPlayerManager>.Instance.GetMainLevel() + 1;
        int totalCurrentExp = main.m_Data.m_exp;
        int remainExp = main.GetNeedExp(targetLevel) - totalCurrentExp;
        int remainTotalExp = remainExp;
        bool isMax = false;

        // A next level of 200 or more counts as the cap, and the level-up loop is skipped.
        if (targetLevel >= 200)
        {
            isMax = true;
        }

        if (isMax == false)
        {
            // While the added experience covers the gap, the gap is widened to the following
            // level. Example: current 500, need(11)=600, need(12)=900, need(13)=1300, add 450. The
            // gap is 100, then 400 at level 12, then 800 at level 13; 450 < 800 stops the loop,
            // and 350 remains toward level 13.
            for (; totalAddExp >= remainTotalExp; )
            {
                //나머지 계산으로 구해진남은경험치보다 많은경험치가 들어왔을때.
                if (main.GetNeedExp(targetLevel + 1) <= 0)
                { //1차이로 나오기때문에, 계산안된것은 더이상 갈 수 없다.
                    isMax = true;
                    break;
                }

                //진화에 필요한 경험치의 차이값을 총계산된 경험치에 합산
                //레벨업이후 이미 해당경험치로 나머지 경험치에 해당하는 값이 계산된 상태.
                remainTotalExp += main.GetNeedExp(targetLevel + 1) - main.GetNeedExp(targetLevel);

                //방금 경험치 계산에 해당하는 레벨로 상승
                ++targetLevel;
            }
        }

        remainExp = remainTotalExp - totalAddExp;

        // A negative remainder means the added experience overshoots everything counted, so it is
        // shown as the level cap.
        if (remainExp < 0)
        {
            remainExp = 0;
            isMax = true;
        }

        // The level label shows the current main level, and the extra-levels label is always
        // hidden here, so the gain appears only through the remaining-experience text.
        Transform set_level = set_breed.Find("num_level");
        set_level.GetComponent<UILabel>().text = Singleton<VPlayerManager>.Instance.GetMainLevel().ToString();
        Transform tmpSetLevel = set_level.Find("num_addLv");
        tmpSetLevel.gameObject.SetActive(false);
        set_breed.Find("icon_mainCha").GetComponent<UISprite>().spriteName = "icon_mainCha" + Singleton<VUserManager>.Instance.GetSexType();
        set_breed.Find("txt_name").GetComponent<UILabel>().text = Singleton<VUserManager>.Instance.GetNickName();

        Transform remainExptrans = set_breed.Find("num_remainExp");
        if (isMax)
        {
            remainExptrans.GetComponent<UILabel>().text = Localization.Get("MaxLv");
            remainExptrans.GetChild(0).GetComponent<UILabel>().text = Localization.Get("MaxLv");
        }
        else
        {
            remainExptrans.GetComponent<UILabel>().text = remainExp.ToString();
            // Remain_Exp is formatted with the level the loop stopped at, which is the level the
            // remaining amount leads to.
            remainExptrans.GetChild(0).GetComponent<UILabel>().text = string.Format(Localization.Get("Remain_Exp"), targetLevel);
        }
    }

    /// <summary>
    /// Shows only the extractor panel with its title, then rebuilds the selected slots and reward
    /// icons.
    /// </summary>
    void ShowExtractor()
    {
        set_deck.gameObject.SetActive(false);
        set_coffin.gameObject.SetActive(false);
        set_breed.gameObject.SetActive(false);
        set_extractor.gameObject.SetActive(true);
        bt_sides.gameObject.SetActive(false);
        transform.Find("Frame/txt_title").GetComponent<UILabel>().text = Localization.Get("soulExtract");

        RefreshExtractCha();
    }

    /// <summary>
    /// Updated on every painted slot, so it ends up holding the most recently painted real index,
    /// which SetList reuses as the scroll position.
    /// </summary>
    int scrollPos;
	void SetItemData(GameObject _go, int _wrapIndex, int _realIndex)
    {
        scrollPos = _realIndex;

        // Indexes outside the unit list, including the padding up to the member slot limit, paint
        // as empty slots.
        if (_realIndex < partyUnitList.Count && _realIndex >= 0)
        {
            RefreshCharSlot(_go.transform, partyUnitList[_realIndex], _realIndex);
        }
        else
        {
            RefreshCharSlot(_go.transform, null, _realIndex);
        }
    }

    /// <summary>
    /// Paints one recycled list slot. Empty slots clear everything and carry ID 0. Otherwise it
    /// sets the status text, colors and portrait, and adds mode marks: the party marker in party
    /// mode, or the saved-deck marker and selection check in breed and extractor modes. It also
    /// fills the gauges, new and lock icons, the dead tint and any recovery timer.
    /// </summary>
    void RefreshCharSlot(Transform _trans, VPlayerUnit _pUnit, int _index)
    {
		// Always true, so the comparisons below reduce to plain Contains checks.
		bool isEquals = true;
        Transform setJoin = _trans.Find("set_join");
        Transform setSelect = _trans.Find("set_check");
        Transform setRecovery = _trans.Find("set_recovery");
        Transform set_status = _trans.Find("set_status");
        Transform iconDead = _trans.Find("icon_dead");
        Transform iconNew = _trans.Find("txt_new");
        Transform set_lock = _trans.Find("set_lock");

        UITexture tex = _trans.GetChild(0).GetComponent<UITexture>();
        UISprite icon_job = set_status.Find("icon_job").GetComponent<UISprite>();
        UISprite icon_grade = set_status.Find("icon_grade").GetComponent<UISprite>();
        UISprite bg_total = _trans.Find("bg_total").GetComponent<UISprite>();
        UILabel num_level = set_status.Find("num_level").GetComponent<UILabel>();
        UILabel txt_name = set_status.Find("txt_name").GetComponent<UILabel>();

        if (_pUnit == null)
        {
            tex.gameObject.SetActive(false);
            bg_total.color = Color.gray * 0.4f;

            set_status.gameObject.SetActive(false);
            setRecovery.gameObject.SetActive(false);
            setJoin.gameObject.SetActive(false);
            setSelect.gameObject.SetActive(false);
            iconDead.gameObject.SetActive(false);
            iconNew.gameObject.SetActive(false);

            _trans.GetComponent<ButtonHelper_Long>().index = 0;
            set_lock.gameObject.SetActive(false);

            return;
        }

        tex.gameObject.SetActive(true);
        set_status.gameObject.SetActive(true);
        _trans.GetComponent<ButtonHelper_Long>().index = _pUnit.GetUniqID();
        icon_job.spriteName = _pUnit.GetJobKeyString();
        icon_grade.spriteName = "grade_" + _pUnit.m_Data.m_grade;
        num_level.text = "LV." + _pUnit.m_Data.m_level.ToString();
        Color nameColor = Singleton<VPlayerManager>.Instance.GetNameColor(_pUnit.m_Data.m_humanType);
        num_level.color = nameColor;
        txt_name.text = _pUnit.GetChaNameString();
        txt_name.color = nameColor;

        Texture portrait = Singleton<VPlayerManager>.Instance.GetPortrait(_pUnit.GetResName());
        switch (uiMode)
        {
            //출격설정
            case defChaSelectMode :
                // Party mode marks membership in the unsaved working party, so a toggle shows
                // before it is confirmed.
                bool boolJoin = curPartyUnitList.Contains(_pUnit.GetUniqID());
                setJoin.gameObject.SetActive(boolJoin);
                setSelect.gameObject.SetActive(false);
                break;
            //관보관
            case defCoffinMode :
                setJoin.gameObject.SetActive(false);
                setSelect.gameObject.SetActive(false);
                break;
            case defBreedMode:
                // Breed and extractor modes mark membership in the saved deck instead of the
                // working party.
                bool isExist = Singleton<VPlayerManager>.Instance.Deck_IsExistID(_pUnit.GetUniqID());
                setJoin.gameObject.SetActive(isExist);
				bool isSelected = selectUnitList.Contains(_pUnit) == isEquals;
                setSelect.gameObject.SetActive(isSelected);
                break;

            //추출
            case defExtractorMode:
                bool isExist2 = Singleton<VPlayerManager>.Instance.Deck_IsExistID(_pUnit.GetUniqID());
                setJoin.gameObject.SetActive(isExist2);
				bool isSelected2 = selectUnitList.Contains(_pUnit) == isEquals;
                setSelect.gameObject.SetActive(isSelected2);

                // Vampire units in extractor mode return here, before the gauges, icons, portrait
                // and recovery timer are set.
                if (_pUnit.m_Data.m_humanType == (int)VPlayerUnit.ORDER.VAMPIRE)
                {
                    return;
                }
                break;
        }

        Transform set_gauge = set_status.Find("set_gauge");
        if (_pUnit.m_Data.m_humanType >= (int)VPlayerUnit.ORDER.HUMAN_C)
        {
            set_gauge.GetChild(0).GetComponent<UIProgressBar>().value = 1f;
            set_gauge.GetChild(1).GetComponent<UIProgressBar>().value = 1f;
        }
        else
        {
            set_gauge.GetChild(0).GetComponent<UIProgressBar>().value = (float)_pUnit.GetHP() / (float)_pUnit.GetMaxHP();
            set_gauge.GetChild(1).GetComponent<UIProgressBar>().value = (float)_pUnit.GetMP() / (float)_pUnit.GetMaxMP();
        }

        //new
        if (Singleton<VPlayerManager>.Instance.IsNewItemID(_pUnit.GetUniqID()))
        {
            iconNew.gameObject.SetActive(true);
        }
        else
        {
            iconNew.gameObject.SetActive(false);
        }

        //locktype
        if (_pUnit.GetLockType() >= 1)
        {
            set_lock.gameObject.SetActive(true);
        }
        else
        {
            set_lock.gameObject.SetActive(false);
        }

        tex.mainTexture = portrait;
        if (_pUnit.IsAliveType())
        {
            tex.color = Color.white;
            iconDead.gameObject.SetActive(false);
        }
        else
        {
            tex.color = new Color(0.2f, 0.2f, 0.2f, 0.7f);
            iconDead.gameObject.SetActive(true);
        }

        // Units resting in a coffin show a countdown. Past the end it shows recovery_done; with a
        // day or more left it shows days and hours; otherwise hours and minutes. Example: 1 day 5
        // hours left gives timeCount(1, 5), and 3 hours 20 minutes gives timeCount3(3, 20).
        if (Singleton<VCoffinManager>.Instance.IsRestUnit(_pUnit))
        {
            setRecovery.gameObject.SetActive(true);
            UILabel label = setRecovery.GetChild(1).GetComponent<UILabel>();
            label.gameObject.SetActive(true);

            int loadTime = Singleton<VCoffinManager>.Instance.GetGradeByNeedTime(_pUnit.GetGrade());
			System.TimeSpan timeGap = _pUnit.m_Data.m_coffinDate.AddSeconds(loadTime) - NetDateTime.Now;
            if (_pUnit.m_Data.m_coffinDate.AddSeconds(loadTime) < NetDateTime.Now)
            {
                label.text = Localization.Get("recovery_done");
            }
            else if (timeGap.Days > 0)
            {
                label.text = string.Format(Localization.Get("timeCount"), timeGap.Days, timeGap.Hours);
            }
            else
            {
                label.text = string.Format(Localization.Get("timeCount3"), timeGap.Hours, timeGap.Minutes);
            }
        }
        else
        {
            setRecovery.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Rebuilds the extractor panel. It fills one slot per selected unit, adds each unit's
    /// dismissal reward into five bins by reward ID, and shows one centered icon per non-empty bin
    /// with its total.
    /// </summary>
    public void RefreshExtractCha()
    {
        if (set_extractorUnit == null)
        {
            set_extractorUnit = set_extractor.Find("set_fireCha").GetChild(0);
        }

        Transform set_cost = set_extractor.GetChild(1).GetChild(0);

        // Bin k holds the total for the (k+1)-star reward ID. Unknown reward IDs are ignored.
        List<int> costValueList = new List<int>(5);

        costValueList.Add(0);
        costValueList.Add(0);
        costValueList.Add(0);
        costValueList.Add(0);
        costValueList.Add(0);

        int costCount = 0;

        // 선택된 슬롯
        for (int i = 0; i < set_extractorUnit.childCount; ++i)
        {
            if (selectUnitList.Count > i)
            {
                set_extractorUnit.GetChild(i).GetComponent<ButtonHelper_Long>().index = selectUnitList[i].GetUniqID();
                set_extractorUnit.GetChild(i).GetComponent<UISprite>().spriteName = selectUnitList[i].GetResName();
                GameAsset.T_Character_Dismissal_Reward dismissInfo =
                    Singleton<GameAsset.AssetManager>.Instance.character_Dismissal.Find(m => m._character_grade == selectUnitList[i].GetGrade());

                if (dismissInfo != null)
                {
                    switch (dismissInfo._reward_strID)
                    {
                        case "1_STAR_SEALED_STONE" :
                            // costCount counts distinct non-empty bins, because it grows only when
                            // a bin leaves zero. The layout uses it to center the icons.
                            if (costValueList[0] == 0)
                            {
                                ++costCount;
                            }
                            costValueList[0] += dismissInfo._reward_value;
                            break;
                        case "2_STAR_SEALED_STONE" :
                            if (costValueList[1] == 0)
                            {
                                ++costCount;
                            }
                            costValueList[1] += dismissInfo._reward_value;
                            break;
                        case "3_STAR_SEALED_STONE" :
                            if (costValueList[2] == 0)
                            {
                                ++costCount;
                            }
                            costValueList[2] += dismissInfo._reward_value;
                            break;
                        case "4_STAR_SEALED_STONE" :
                            if (costValueList[3] == 0)
                            {
                                ++costCount;
                            }
                            costValueList[3] += dismissInfo._reward_value;
                            break;
                        case "5_STAR_SEALED_STONE" :
                            if (costValueList[4] == 0)
                            {
                                ++costCount;
                            }
                            costValueList[4] += dismissInfo._reward_value;
                            break;
                    }
                }
            }
            else
            {
                set_extractorUnit.GetChild(i).GetComponent<ButtonHelper_Long>().index = 0;
                set_extractorUnit.GetChild(i).GetComponent<UISprite>().spriteName = string.Empty;
            }
        }

        // 배치되는 영혼석 객체.
        int costIterCount = 0;
        // set_cost needs at least five children, one per bin. Each is hidden first, so bins that
        // drop to zero disappear.
        for (int i = 0; i < costValueList.Count; ++i)
        {
            Transform obj = set_cost.GetChild(i);
            obj.gameObject.SetActive(false);
            if (obj != null && costValueList[i] > 0)
            {
                Vector3 pos = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, obj.transform.localPosition.z);
                // Icons are spaced 58 apart and centered on zero. Example: 3 non-empty bins are
                // placed at -58, 0 and 58.
                pos.x = 29 * -(costCount - 1) + 58 * costIterCount;
                obj.transform.localPosition = pos;
                obj.gameObject.SetActive(true);
                UISprite sprite = obj.GetChild(0).GetComponent<UISprite>();
                UILabel label = obj.GetChild(1).GetComponent<UILabel>();

                GameAsset.T_Character_Dismissal_Reward dismissInfo =
                    Singleton<GameAsset.AssetManager>.Instance.character_Dismissal.Find(m => m._character_grade == i + 1);

                GameAsset.T_Item_Material_Info materialInfo =
                    Singleton<GameAsset.AssetManager>.Instance.item_Material_Info.Find(m => m._str_ID == dismissInfo._reward_strID);

                sprite.spriteName = materialInfo._res_name;
                label.text = costValueList[i].ToString();
                ++costIterCount;
            }
        }
    }

    /// <summary>
    /// Maps a unit to a slot background: red for HUMAN_C, magenta for VAMPIRE, dark for other
    /// living units and transparent for the rest, each scaled by 0.6.
    /// </summary>
    Color GetBgColor(VPlayerUnit _playerUnit)
    {
        switch (_playerUnit.m_Data.m_humanType)
        {
            case (int)VPlayerUnit.ORDER.HUMAN_C :
                return Color.red * 0.6f;
            case (int)VPlayerUnit.ORDER.VAMPIRE :
                return Color.magenta * 0.6f;
            default :
                if (_playerUnit.IsAliveType())
                {
                    return Color.black * 0.6f;
                }
                else
                {
                    return Color.clear;
                }
        }
    }

    #region boolean
    /// <summary>
    /// Mode checks that compare uiMode with the def*Mode constants.
    /// </summary>
    bool IsDeckMode
    {
        get
        {
            if (uiMode == (int)defChaSelectMode)
            {
                return true;
            }
            return false;
        }
    }
    bool IsBreedMode
    {
        get
        {
            if (uiMode == (int)defBreedMode)
            {
                return true;
            }
            return false;
        }
    }
    bool IsCoffinMode
    {
        get
        {
            if (uiMode == (int)defCoffinMode)
            {
                return true;
            }
            return false;
        }
    }
    bool IsExtractorMode
    {
        get
        {
            if (uiMode == (int)defExtractorMode)
            {
                return true;
            }
            return false;
        }
    }
    #endregion
    //캐릭터 슬롯 클릭시 서브메뉴 출력
    void SubMenuOn(Transform _trans)
    {
        // The submenu is moved to the tapped slot's world position before GameManager activates
        // it.
        set_subMenu.position = _trans.position;
        GameManager.Instance.InitActiveGameObject(set_subMenu.gameObject);
    }

    void SubMenuOff()
    {
        set_subMenu.gameObject.SetActive(false);
    }

    /// <summary>
    /// Toggles a unit in the working party. A member is removed. A non-member must be alive, and
    /// below the configured maximum (fallback 4) it must not share an asset ID with a current
    /// member. When the list is full, only 0 placeholders left by a drag can make room.
    /// </summary>
    void SetParty(VPlayerUnit _selectPlayerUnit)
    {
        Singleton<VPlayerManager>.Instance.RefreshPartyList(Singleton<VUserManager>.Instance.GetGameMode(), 0);
        bool isBite = curPartyUnitList.Contains(_selectPlayerUnit.GetUniqID());

        //팀에 배치된 유저의 수
        int deckMemberCount = Singleton<VPlayerManager>.Instance.Deck_PlayerCount();

        
        if (isBite == false)
        {
            //선택시도한 대상이 살아잇는지 판단.
            if (_selectPlayerUnit.IsAliveType() == false)
            { //죽은 유저면 출전 x
                CommonPopupManager.Instance.SimpleError("error_partyMemberDead");
                return;
            }


            // Max_GAME_CHA is read on each call, with 4 as the fallback.
            int maxCharCount = Singleton<VGConfig>.Instance.GetInt("Max_GAME_CHA", 4);
            if (curPartyUnitList.Count < maxCharCount)
            {//최대 팀원 수 4명 이내면 바로 추가
                for (int i = 0; i < curPartyUnitList.Count; ++i)
                {
                    VPlayerUnit unit = Singleton<VPlayerManager>.Instance.FindUniqID(curPartyUnitList[i]);
                    if (unit != null && unit.m_Data.m_assetID == _selectPlayerUnit.m_AssetInfo.ID)
                    {
                        CommonPopupManager.Instance.SimpleError("error_PartySameMemeber");
                        return;
                    }
                }
                curPartyUnitList.Add(_selectPlayerUnit.GetUniqID());
            }
            else
            {
                bool isEmpty = false;
                //최대 팀원 수 4명 이상 이면 자신보다 앞쪽 슬롯에 비어잇는 슬롯이 잇는지 검색.
                //즉 선택되지 않은것이 포함되어잇다면 교체로.
                for (int i = curPartyUnitList.Count - 1; i >= 0; --i)
                {
                    if (curPartyUnitList[i] == 0)
                    {
                        isEmpty = true;
                        curPartyUnitList.Remove(curPartyUnitList[i]);
                    }
                }

                if (isEmpty == false)
                {
                    CommonPopupManager.Instance.SimpleError("error_partyMememberFull");
                }
                else
                {
                    curPartyUnitList.Add(_selectPlayerUnit.GetUniqID());
                }
                return;
            }
        }
        else
        {
            curPartyUnitList.Remove(_selectPlayerUnit.GetUniqID());
        }

        ApplyPartySkill();
    }

    /// <summary>
    /// Clears the shared buff pack first, so buffs from earlier members do not carry over, then
    /// lets each current member recompute its party skills.
    /// </summary>
    void ApplyPartySkill()
    {
        Singleton<CharacterContainer>.Instance.ResetBuffPack();

        for (int i = 0; i < curPartyUnitList.Count; ++i)
        {
            VPlayerUnit unit = Singleton<VPlayerManager>.Instance.FindUniqID(curPartyUnitList[i]);
            if (unit != null)
            {
                unit.InitPartySkillUpdate();
            }
        }
    }

    /// <summary>
    /// UIDragSimple.current is only valid during the press event, so the transform is captured here
    /// and handed to the coroutine.
    /// </summary>
    void PressCha()
    {
        var t = UIDragSimple.current.transform;

        StartCoroutine(ChangePosition_Coroutine(t));
    }

    /// <summary>
    /// Follows a pressed deck portrait until input is released. A short tap becomes a click;
    /// otherwise the dropped order is written into curPartyUnitList. Bounds are ±280 with 4 slots,
    /// or ±406 with 8 in AI mode.
    /// </summary>
    IEnumerator ChangePosition_Coroutine(Transform _trans)
    {
        ButtonHelper_Long helper = _trans.GetComponent<ButtonHelper_Long>();
        long uid = helper.index;
        List<Transform> portraitTrans = new List<Transform>();

        int max = Singleton<VUserManager>.Instance.GameMode != (int)VUserManager.DEFGAMEMODE.AI_MODE ? 280 : 406;
        int maxJIndex = Singleton<VUserManager>.Instance.GameMode != (int)VUserManager.DEFGAMEMODE.AI_MODE
            ? 4 : 8;
        float[] dx = new float[maxJIndex];


        List<long> uIDList = new List<long>();
        float dist = _trans.localPosition.x;

        SubMenuOff();
        // Inactive slots are skipped. ShowDeck activates exactly the first 4 or 8, so the ranks in
        // portraitTrans line up with the indexes of dx.
        for (int j = 0; j < maxJIndex; ++j)
        {
            Transform tr = set_deck.GetChild(0).GetChild(j);
            if (tr.gameObject.activeSelf == false)
            {
                continue;
            }
            portraitTrans.Add(tr);
            uIDList.Add(tr.GetComponent<ButtonHelper_Long>().index);
            dx[j] = GameManager.Instance.SetIconArrayPosY(maxJIndex, j, 116).y;
        }
        float delay = 0f;

        // Runs once per frame while input is held. Portraits are ranked by x, highest first; the
        // dragged one follows the pointer horizontally within the bounds, and the others ease
        // toward dx of their rank.
        while(Input.anyKey)
        {
            delay += Time.deltaTime;
            portraitTrans.Sort(delegate (Transform a, Transform b) 
            {
                if (a.localPosition.x > b.localPosition.x)
                    return -1;
                return 1;
            });

            for (int k = 0; k < portraitTrans.Count; ++k)
            {
                if (portraitTrans[k] == _trans)
                {
                    Vector3 pos1 = Input.mousePosition;
                    Vector3 pos = UICamera.currentCamera.ScreenToWorldPoint(pos1);
                    pos.z = 0f;
                    pos.y = portraitTrans[k].position.y;

                    portraitTrans[k].position = pos;
                    if (portraitTrans[k].localPosition.x < -max ||
                        portraitTrans[k].localPosition.x > max)
                    {
                        Vector3 pos3 = portraitTrans[k].localPosition;
                        if (portraitTrans[k].localPosition.x < -max)
                        {
                            pos3.x = -max;
                        }
                        else if (portraitTrans[k].localPosition.x > max)
                        {
                            pos3.x = max;
                        }
                        portraitTrans[k].localPosition = pos3;
                    }
                }
                else
                {
                    portraitTrans[k].localPosition = Vector3.Lerp(portraitTrans[k].localPosition,
                        Vector3.right * dx[k], Time.deltaTime * 10f);
                }
            }
            yield return null;
        }

        dist -= _trans.localPosition.x;

        // Example: released after 0.2 s having moved 30 units counts as a tap and opens the
        // submenu. Moving 80 units, or holding 0.5 s, reorders instead.
        if (delay < 0.3f && Mathf.Abs(dist) <= 50f)
        {
            int index = portraitTrans.IndexOf(_trans);
            _trans.localPosition = new Vector3(dx[index], _trans.localPosition.y, _trans.localPosition.z);
            OnClickUnitSelectTrans(_trans);
        }
        else
        {
            // The new order runs from lowest x to highest and includes 0 IDs for empty slots. Rank
            // k here takes dx[Count-1-k], the same position it had in the highest-first pass.
            curPartyUnitList.Clear();
            portraitTrans.Sort(delegate (Transform a, Transform b)
            {
                if (a.localPosition.x >= b.localPosition.x)
                    return 1;
                return -1;
            });

            for (int k = 0; k < portraitTrans.Count; ++k)
            {
                long uID = portraitTrans[k].GetComponent<ButtonHelper_Long>().index;
                curPartyUnitList.Add(uID);
                portraitTrans[k].localPosition = new Vector3(dx[portraitTrans.Count - 1 - k], portraitTrans[k].localPosition.y, portraitTrans[k].localPosition.z);
            }
            isDirty = true;
        }
        Debug.Log("Exit press any key");
    }

    void OnClickUnit()
    {
        OnClickUnitSelectTrans(UIButton.current.transform);
    }

    /// <summary>
    /// Stores the tapped ID on the submenu, where the Join, MemberInfo and recovery buttons read
    /// it. An empty slot only closes the submenu. Party mode opens the submenu, coffin mode
    /// recovers or offers recovery, and breed and extractor modes toggle the unit in the selection.
    /// </summary>
    void OnClickUnitSelectTrans(Transform _trans)
    {
        long index = _trans.GetComponent<ButtonHelper_Long>().index;
        set_subMenu.GetComponent<ButtonHelper_Long>().index = index;

        if (index == 0)
        {
            SubMenuOff();
            return;
        }
        
        // new 표시되면 처리.
        bool isRemoveNew = Singleton<VPlayerManager>.Instance.IsNewItemID(index);

        switch (uiMode)
        {
            //편성
            case defChaSelectMode :
                SubMenuOn(_trans);
                bool b = curPartyUnitList.Contains(index);

                set_subMenu.GetChild(0).gameObject.SetActive(true);
                set_subMenu.GetChild(1).gameObject.SetActive(true);
                set_subMenu.GetChild(2).gameObject.SetActive(false);
                set_subMenu.GetChild(3).gameObject.SetActive(false);
                if (b)
                {
                    set_subMenu.GetChild(1).GetChild(0).GetComponent<UILabel>().text = Localization.Get("Party Out");

                }
                else
                {
                    set_subMenu.GetChild(1).GetChild(0).GetComponent<UILabel>().text = Localization.Get("Party In");

                }
                
                break;
            //관보관
            case defCoffinMode :
                if (isRemoveNew)
                {
                    Singleton<VPlayerManager>.Instance.RemoveNewItemID(index);
                }

				VPlayerUnit unit = Singleton<VPlayerManager>.Instance.FindUniqID(index);
                // A sleeping unit whose time is up is completed at once and the list rebuilt.
                // Otherwise the recovery popup opens.
                if (unit.m_Data.m_humanType == (int)VPlayerUnit.ORDER.SLEEP)
                {
                    int loadTime = Singleton<VCoffinManager>.Instance.GetGradeByNeedTime(unit.GetGrade());
					System.TimeSpan timeGap = unit.m_Data.m_coffinDate.AddSeconds(loadTime) - NetDateTime.Now;

                    if (timeGap.TotalSeconds <= 0d)
                    {
						Singleton<VCoffinManager>.Instance.RecoverDone(unit.GetUniqID(), delegate ()
						{
							CommonPopupManager.Instance.SimpleError("recovery_done");
							SetList();
						});
                    }
                    else
                    {
                        Singleton<UI_Control>.Instance.UIOn_CoffinRecover(unit.GetUniqID());
                    }
                }
                else if (unit.m_Data.m_humanType >= (int)VPlayerUnit.ORDER.NORMAL)
                {
                    Debug.LogError("Human Type error");
                    return;
                }
                else
                {
                    SubMenuOn(_trans);
                    set_subMenu.GetChild(0).gameObject.SetActive(false);
                    set_subMenu.GetChild(1).gameObject.SetActive(false);
                    set_subMenu.GetChild(2).gameObject.SetActive(false);
                    set_subMenu.GetChild(3).gameObject.SetActive(true);

                    if (Singleton<VCoffinManager>.Instance.IsRestUnit(index) == false)
                    {
                        set_subMenu.GetChild(3).Find("Label").GetComponent<UILabel>().text =
                           Localization.Get("recovery");
                    }
                    else
                    {
                        set_subMenu.GetChild(3).Find("Label").GetComponent<UILabel>().text =
                           Localization.Get("Complete Now");
                    }
                }
               
                break;
            //합성
            case defBreedMode:
                set_subMenu.GetChild(0).gameObject.SetActive(true);
                set_subMenu.GetChild(1).gameObject.SetActive(false);
                set_subMenu.GetChild(2).gameObject.SetActive(false);
                set_subMenu.GetChild(3).gameObject.SetActive(false);

                if (isRemoveNew)
                {
                    Singleton<VPlayerManager>.Instance.RemoveNewItemID(index);
                }

                VPlayerUnit bUnit = Singleton<VPlayerManager>.Instance.FindUniqID(index);

                if (bUnit.GetLockType() == 1)
                {
                    CommonPopupManager.Instance.SimpleError("error_Locked_character");
                    return;
                }

                if (selectUnitList.Contains(bUnit)) //선택돼잇는 캐릭터가 전달될경우 취소
                {
                    selectUnitList.Remove(bUnit);
                }
                else
                {
                    // The breed selection is capped at MAXBiteSlot. Further taps on unselected
                    // units are ignored without a message.
                    if (selectUnitList.Count >= MAXBiteSlot)
                    {
                        return;
                    }
                    selectUnitList.Add(bUnit);
                }
                
                ShowBreed();
                bUnit.RefreshOptionList();
                Transform tr1 = wrapContent.transform;
                // Only the visible slot showing this ID is repainted, using the unit's real list
                // index.
                for (int i = 0; i < tr1.childCount; ++i)
                {
                    Transform child = tr1.GetChild(i);
                    if (child.GetComponent<ButtonHelper_Long>().index == index)
                    {
                        int index2 = partyUnitList.IndexOf(bUnit);
                        wrapContent.UpdateItem(child, index2);
                        break;
                    }
                }
                break;
            //추출
            case defExtractorMode:
                set_subMenu.GetChild(0).gameObject.SetActive(true);
                set_subMenu.GetChild(1).gameObject.SetActive(false);
                set_subMenu.GetChild(2).gameObject.SetActive(false);
                set_subMenu.GetChild(3).gameObject.SetActive(false);

                if (isRemoveNew)
                {
                    Singleton<VPlayerManager>.Instance.RemoveNewItemID(index);
                }

                VPlayerUnit eUnit = Singleton<VPlayerManager>.Instance.FindUniqID(index);
                if(eUnit.m_Data.m_humanType == (int)VPlayerUnit.ORDER.VAMPIRE)
                {
                    return;
                }

                // Extraction refuses, in this order, vampires (silently), units resting in a
                // coffin, saved deck members and locked units.
                if (Singleton<VCoffinManager>.Instance.IsRestUnit(index))
                {
                    CommonPopupManager.Instance.SimpleError("error_cantExtract_recover");
                    return;
                }

                bool isPartyMemeber = Singleton<VPlayerManager>.Instance.Deck_IsExistID(eUnit.GetUniqID());
                if (isPartyMemeber)
                {
                    CommonPopupManager.Instance.SimpleError("error_cantExtract_party");
                    return;
                }

                eUnit.RefreshOptionList();

                if (eUnit.GetLockType() == 1)
                {
                    CommonPopupManager.Instance.SimpleError("error_Locked_character");
                    return;
                }
                if (selectUnitList.Contains(eUnit))
                {
                    selectUnitList.Remove(eUnit);
                }
                else
                {
                    // The extraction selection is capped at MAXExtractUnit, and extra taps are
                    // ignored silently.
                    if (selectUnitList.Count >= MAXExtractUnit)
                    {
                        return;
                    }
                    selectUnitList.Add(eUnit);
                }

                Transform tr2 = wrapContent.transform;
                for (int i = 0; i < tr2.childCount; ++i)
                {
                    Transform child = tr2.GetChild(i);
                    if (child.GetComponent<ButtonHelper_Long>().index == index)
                    {
                        int index2 = partyUnitList.IndexOf(eUnit);
                        wrapContent.UpdateItem(child, index2);
                        break;
                    }
                }

                RefreshExtractCha();

                break;
        }
    }

    /// <summary>
    /// Commits the working party. If it matches the saved deck in count and order, the panel just
    /// closes. Otherwise it removes every old member, adds the new IDs in order, saves the deck,
    /// reapplies skills, tells the Player-tagged object to refresh, and closes.
    /// </summary>
    public void OnClick_ConfirmSetParty()
    {
        List<long> nowSelectIDList = Singleton<VPlayerManager>.Instance.GetDeck(Singleton<VPlayerManager>.Instance.GetDeckTypeToGameMode(Singleton<VUserManager>.Instance.GameMode), 0).GetIDList();
        bool isIgnore = true;
        //개수가 다르면
        if (nowSelectIDList.Count != curPartyUnitList.Count)
        {
            isIgnore = false;
        }
        //개수가 같으면 부분 체크
        if (isIgnore == true)
        {
            for (int i = 0; i < nowSelectIDList.Count; ++i)
            {
                if (nowSelectIDList[i] != curPartyUnitList[i]) 
                {
                    isIgnore = false;
                    break;
                }
            }
        }

        //무시해도 된다면
        if (isIgnore == true)
        {
            Singleton<UI_Control>.Instance.CloseUI(eGUISetID.CharacterSelect);
            return;
        }

        //망자전 진입시
        if (Singleton<VUserManager>.Instance.GameMode == (int)VUserManager.DEFGAMEMODE.GHOST_MODE)
        {
            VPlayerDeck deck = Singleton<VPlayerManager>.Instance.GetDeck((int)VPlayerManager.DECK_TYPE.DECK_TYPE_GHOST, 0);

            List<VPlayerUnit> removeUnitList = new List<VPlayerUnit>();
            
            for (int i = 0; i < deck.GetMaxSlotCount(); ++i)
            {
                VPlayerUnit deckUnit = deck.GetPlayer(i);
                if (deckUnit == null)
                {
                    continue;
                }

                if (deckUnit.m_Data.m_humanType <= (int)VPlayerUnit.ORDER.NORMAL)
                {
                    removeUnitList.Add(deckUnit);
                }
            }

            if (removeUnitList.Count > 0)
            {
                for (int i = 0; i < removeUnitList.Count; ++i)
                {
                    Singleton<VPlayerManager>.Instance.Deck_RemovePlayerID(removeUnitList[i].GetUniqID(), false);
                }
                Singleton<VPlayerManager>.Instance.SetSelectDeck(Singleton<VUserManager>.Instance.GameMode, 0, true, false);
            }

            bool isVampire = false;
            bool isDeadMember = false;
            // Walks backwards so removing by value does not shift entries that are still to be
            // checked.
            for (int i = curPartyUnitList.Count -1; i >= 0; --i)
            {
                long uID = curPartyUnitList[i];
                VPlayerUnit unit = Singleton<VPlayerManager>.Instance.FindUniqID(uID);
                if (unit == null)
                {
                    continue;
                }

                

                if (unit.m_Data.m_humanType == (int)VPlayerUnit.ORDER.NORMAL)
                {
                    isVampire = true;
                    curPartyUnitList.Remove(uID);
                }
                else if(unit.m_Data.m_humanType <= (int)VPlayerUnit.ORDER.DEAD)
                {
                    isDeadMember = true;
                    curPartyUnitList.Remove(uID);
                }

            }

            if (isVampire)
            {
                CommonPopupManager.Instance.SimpleError("error_PartyOnlyVampire");
            }

            if (isDeadMember)
            {
                CommonPopupManager.Instance.SimpleError("error_partyMemberDead");
            }
            
        }

        for (int i = 0; i < nowSelectIDList.Count; ++i)
        {
            Singleton<VPlayerManager>.Instance.Deck_RemovePlayerID(nowSelectIDList[i], false);
        }
        // The buff pack is reset between removing the old members and adding the new ones, and
        // ApplyPartySkill rebuilds it after the save.
        Singleton<CharacterContainer>.Instance.ResetBuffPack();

        for (int i = 0; i < curPartyUnitList.Count; ++i)
        {
            Singleton<VPlayerManager>.Instance.Deck_AddPlayerID(curPartyUnitList[i], false);
        }
        Singleton<VPlayerManager>.Instance.SetSelectDeck(Singleton<VUserManager>.Instance.GameMode, 0, true, false);
        isDirty = false;
        ApplyPartySkill();
        GameObject.FindWithTag("Player").SendMessage("RefreshAllCha");
        Singleton<UI_Control>.Instance.CloseUI(eGUISetID.CharacterSelect);
    }

    /// <summary>
    /// Fills the working party with the highest-level units: alive, one per asset ID, and in ghost
    /// mode only types above NORMAL. It stops at 4 members, the deck slot count or the end of the
    /// list.
    /// </summary>
    public void OnClick_SetRecommandParty()
    {
        List<VPlayerUnit> allMember = new List<VPlayerUnit>(partyUnitList);

        if(sortLv == null)
        {
            sortLv = new SortLV();
        }
        sortLv.descOrder = true;
        allMember.Sort(sortLv);

        curPartyUnitList.Clear();

        List<int> assetIDList = new List<int>();
        Transform trans = set_deck.GetChild(0);
        int allyIdx = 0;
        for (int i = 0; i < trans.childCount; ++i)
        {
            if (allMember.Count > i)
            {
                // Advances allyIdx past unusable units. Example, sorted as A (lv30), B (same asset
                // as A), C (dead), D: A is picked, then B and C are skipped and D is picked.
                for (int j = allyIdx; j < allMember.Count; ++j)
                {
                    if (assetIDList.Find(m => m == allMember[allyIdx].m_AssetInfo.ID) != 0)
                    {
                        ++allyIdx;
                        continue;
                    }

                    if (allMember[allyIdx].IsAliveType() == false)
                    {
                        ++allyIdx;
                        continue;
                    }

                    if (Singleton<VUserManager>.Instance.GameMode == (int)VUserManager.DEFGAMEMODE.GHOST_MODE
                        && allMember[allyIdx].m_Data.m_humanType <= (int)VPlayerUnit.ORDER.NORMAL)
                    {
                        ++allyIdx;
                        continue;
                    }
                    break;
                }

                if (allMember.Count <= allyIdx)
                {
                    break;
                }

                assetIDList.Add(allMember[allyIdx].m_AssetInfo.ID);
                curPartyUnitList.Add(allMember[allyIdx].GetUniqID());
                // Every visible slot is repainted after each pick so the membership markers follow
                // the new party.
                for (int j = 0; j < wrapContent.transform.childCount; ++j)
                {
                    long uID = wrapContent.transform.GetChild(j).GetComponent<ButtonHelper_Long>().index;
                    Transform child = wrapContent.transform.GetChild(j);

                    int index = partyUnitList.FindIndex(m => m.GetUniqID() == uID);

                    wrapContent.UpdateItem(child, index);
                }
            }

            ++allyIdx;
            if (allMember.Count <= allyIdx)
            {
                break;
            }

            if (curPartyUnitList.Count >= 4)
            {
                break;
            }
        }

        assetIDList.Clear();
        isDirty = true;
        ShowDeck();
        SubMenuOff();
    }

    /// <summary>
    /// Empties the working party, repaints the visible slots and marks it dirty, so closing or
    /// confirming saves an empty deck.
    /// </summary>
    public void OnClick_UnselectAllparty()
    {
        curPartyUnitList.Clear();
        Transform trans = set_deck.GetChild(0);
        for (int i = 0; i < wrapContent.transform.childCount; ++i)
        {
            long iterIdx = wrapContent.transform.GetChild(i).GetComponent<ButtonHelper_Long>().index;

            int index = partyUnitList.FindIndex(m => m.GetUniqID() == iterIdx);

            Transform child = wrapContent.transform.GetChild(i);

            wrapContent.UpdateItem(child, index);
        }
        isDirty = true;
        ShowDeck();
        SubMenuOff();
    }

    void OnClickDone()
    {
        Singleton<UI_Control>.Instance.CloseUI(eGUISetID.CharacterSelect);
    }

    /// <summary>
    /// Uses the ID that OnClickUnitSelectTrans stored on the submenu, and clears that unit's new
    /// flag.
    /// </summary>
    public void OnClick_MemberInfo()
    {
        long uID = set_subMenu.GetComponent<ButtonHelper_Long>().index;
        Singleton<UI_Control>.Instance.UIOn_MemberInfo(uID);
        Singleton<VPlayerManager>.Instance.RemoveNewItemID(uID);
        SubMenuOff();
    }

    /// <summary>
    /// Units resting in a coffin cannot join. Otherwise SetParty toggles membership, the visible
    /// slot and the deck row are redrawn, and isDirty is set.
    /// </summary>
    public void OnClick_Join()
    {
        Transform _trans = UIButton.current.transform;
        long selectUnitID = set_subMenu.GetComponent<ButtonHelper_Long>().index;
		VPlayerUnit _selectPlayerUnit = Singleton<VPlayerManager>.Instance.FindUniqID(selectUnitID);

		if (_selectPlayerUnit == null)
        {
            return;
        }
        if (Singleton<VCoffinManager>.Instance.IsRestUnit(selectUnitID))
        {
            CommonPopupManager.Instance.SimpleError("error_recovering_character");
            return;
        }
        Singleton<VPlayerManager>.Instance.RemoveNewItemID(selectUnitID);
        SetParty(_selectPlayerUnit); //직접 파티인원을 변경시켜 준다.
        // 업데이트할 대상
        Transform tr2 = wrapContent.transform;
        for (int i = 0; i < tr2.childCount; ++i)
        {
            Transform child = tr2.GetChild(i);
            if (child.GetComponent<ButtonHelper_Long>().index == selectUnitID)
            {
                int index2 = partyUnitList.IndexOf(_selectPlayerUnit);
                wrapContent.UpdateItem(child, index2);
                break;
            }
        }
        isDirty = true; //편성후 완료를 눌러야만 반영된다는 표시를 남겨줌.

        ShowDeck();
        SubMenuOff();
    }

    /// <summary>
    /// Handles a tap on a coffin slot by index. An occupied slot is finished when its time is up,
    /// or opens the recovery popup. An unoccupied slot expands the coffins when it is at or past
    /// the next unlockable index.
    /// </summary>
    void OnClick_RecoveringUnit()
    {
        Transform trSel = UIButton.current.transform;
        int index = trSel.GetComponent<ButtonHelper>().index; //관 번호
        SubMenuOff();

        if (Singleton<VCoffinManager>.Instance.IsRestSlot(index)) //슬롯에 캐릭이 들어잇는지 판단
        {
            long charUID = Singleton<VCoffinManager>.Instance.GetCoffininfoByIndex(index);
            if (charUID <= 0)
            {
                return;
            }

            //회복중인 캐릭일경우
            long uID = Singleton<VCoffinManager>.Instance.GetCoffinInfo(index);
            VPlayerUnit tmpUnit = Singleton<VPlayerManager>.Instance.FindUniqID(uID);

            int loadTime = Singleton<VCoffinManager>.Instance.GetGradeByNeedTime(tmpUnit.GetGrade());
			System.TimeSpan timeGap = tmpUnit.m_Data.m_coffinDate.AddSeconds(loadTime) - NetDateTime.Now;
            //회복 시간 경과
            if (timeGap.TotalSeconds <= 0d)
            {
                Singleton<VCoffinManager>.Instance.RecoverDone(tmpUnit.GetUniqID(), delegate ()
                {
                    CommonPopupManager.Instance.SimpleError("recovery_done");
                    SetList();
                });
            }
            else //회복시간이 경과되지 않았을 경우
            {
                Singleton<UI_Control>.Instance.UIOn_CoffinRecover(charUID);
            }
        }
        else
        {
            int unlockTargetSlot = Singleton<VCoffinManager>.Instance.GetUnlockTargetSlotIndex();
            // Example: an unlock target of 4 makes taps on slots 3 to 7 buy the next slot. A
            // target outside 1 to 8 does nothing.
            if (unlockTargetSlot > 0 && unlockTargetSlot <= 8)
            {
                if (index >= unlockTargetSlot - 1)
                {
                    ExpendCoffinSlot();
                }
            }
            else
            {
                return;
            }
        }
    }

    /// <summary>
    /// Runs the submenu's recovery button for the unit that OnClickUnitSelectTrans stored.
    /// </summary>
    public void OnClick_VampUnit()
    {
        Transform _trans = UIButton.current.transform;
        long selectUnitID = set_subMenu.GetComponent<ButtonHelper_Long>().index;
        set_subMenu.GetComponent<ButtonHelper_Long>().index = selectUnitID;

        //선택된 캐릭 회복.
        DoRecover(selectUnitID);
    }

    /// <summary>
    /// Places a unit in a coffin, or finishes its recovery. A deck member first asks to leave every
    /// deck and, on yes, retries this method. NORMAL or higher types stop silently, and sleeping
    /// units complete or open the recovery popup. Alive units and a full coffin each show a toast
    /// that leads to the shop. Otherwise the unit is added and its visible slot repainted.
    /// </summary>
    public void DoRecover(long _uID)
    {
        VPlayerUnit selectPlayerUnit = Singleton<VPlayerManager>.Instance.FindUniqID(_uID);
        if (selectPlayerUnit == null)
        {
            Debug.Log("selectPlayerUnit is null");
            return;
        }

        Singleton<VPlayerManager>.Instance.RefreshPartyList(Singleton<VUserManager>.Instance.GetGameMode(), 0);

        if (Singleton<VPlayerManager>.Instance.Deck_IsExistID(_uID))
        {
            //선택된 캐릭이 출전 덱에 잇을떄.
            Debug.Log("Deck_IsExistID");
            CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.YESNO,
               Localization.Get("error_ArePartyMemeber"),
               delegate ()
               {
                   Singleton<VPlayerManager>.Instance.Deck_RemoveAll_PlayerID(_uID, true);
                   //덱에서 빠지고 다시 시도. 편성에서 빠졋기때문에 출전은 안됨.
                   DoRecover(_uID);
                   GameObject.FindWithTag("Player").SendMessage("RefreshAllCha");
               });
            return;
        }
        
        if (selectPlayerUnit.m_Data.m_humanType >= (int)VPlayerUnit.ORDER.NORMAL)
        {
            return;
        }

        if (selectPlayerUnit.m_Data.m_humanType == (int)VPlayerUnit.ORDER.SLEEP)
        { //관을 클릭했을시.
            int loadTime = Singleton<VCoffinManager>.Instance.GetGradeByNeedTime(selectPlayerUnit.GetGrade());
			System.TimeSpan timeGap = selectPlayerUnit.m_Data.m_coffinDate.AddSeconds(loadTime) - NetDateTime.Now;
            if (timeGap.TotalSeconds <= 0d)
            {
                Singleton<VCoffinManager>.Instance.RecoverDone(selectPlayerUnit.GetUniqID(), delegate () {
                    CommonPopupManager.Instance.SimpleError("recovery_done");
                    ShowCoffin();
                    // The scroll keeps its position only when there are no unconfirmed party
                    // edits.
                    wrapContent.StartScroll(!isDirty, 0);
                });
            }
            else
            { //회복 사용.
                Singleton<UI_Control>.Instance.UIOn_CoffinRecover(selectPlayerUnit.GetUniqID());
            }
            return;
        }

        if (selectPlayerUnit.IsAliveType())
        {
            //출격 대상이 아닐때.
            CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.TOAST, Localization.Get("error_already_fullRecover"),
                Singleton<UI_Control>.Instance.UIOn_Shop);
            return;
        }

        if (Singleton<VCoffinManager>.Instance.IsValidCoffinSlot() == false)
        {
            CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.TOAST, Localization.Get("error_coffinSlot_full"),
                Singleton<UI_Control>.Instance.UIOn_Shop);
            return;
        }

        Singleton<VCoffinManager>.Instance.AddCoffinUnit(selectPlayerUnit, delegate () {
            ShowCoffin();
            SubMenuOff();
            var t = wrapContent.transform;
            ButtonHelper_Long[] tr = t.GetComponentsInChildren<ButtonHelper_Long>();
            // The loop bound is one less than the number of helpers found, so the last
            // ButtonHelper_Long under the wrap content is not checked.
            for (int i = 0; i < tr.Length - 1; ++i)
            {
                if (tr[i].index == _uID)
                {
                    RefreshCharSlot(tr[i].transform, selectPlayerUnit, i);
                }
            }
        });
    }

    /// <summary>
    /// Tab buttons carry their tab number in ButtonHelper.index. Sorting restarts the scroll from
    /// the top.
    /// </summary>
    public void SetTab()
    {
        SubMenuOff();

        int tabIndex = UIButton.current.GetComponent<ButtonHelper>().index;

        SetTabIndex(tabIndex);
        wrapContent.StartScroll(!isDirty, 0);
    }

    /// <summary>
    /// Picks the comparer for a tab (0 level, 1 grade, 2 job, 3 party first, 4 human type),
    /// creating it on first use. Re-picking the current comparer flips its order. Example: tapping
    /// the level tab twice sorts descending, then ascending.
    /// </summary>
    public void SetTabIndex(int _index)
    {
        Debug.Log("==============Set Tab Index: " + _index + " ///// UI Mode: " + uiMode);
        var tuple = modeAndSort.Find(m => m.item1 == uiMode);
        tuple.item2 = _index;
        var prevSort = beforeSort;
        switch (_index)
        {
            case 0 :
                if (sortLv == null)
                {
                    sortLv = new SortLV();
                }
                beforeSort = sortLv;
                break;
            case 1 :
                if (sortGrade == null)
                {
                    sortGrade = new SortGrade();
                }
                beforeSort = sortGrade;
                break;
            case 2 :
                if (sortJob == null)
                {
                    sortJob = new SortJobType();
                }
                beforeSort = sortJob;
                break;
            case 3 :
                if (sortMember == null)
                {
                    sortMember = new SortPartyMember(this);
                }
                beforeSort = sortMember;
                break;
            case 4 :
                if (sortHuman == null)
                {
                    sortHuman = new SortHuman();
                }
                beforeSort = sortHuman;
                break;
            default :
                break;
        }

        if (prevSort == beforeSort)
        {
            beforeSort.descOrder = !beforeSort.descOrder;
        }

        // List.Sort is unstable, so units equal under every key may swap places between sorts.
        partyUnitList.Sort(beforeSort);
        wrapContent.StartScroll(false, 0);
    }

    //우측백그라운드 버튼 클릭.
    public void ClickRightArea()
    {
        // UI_Camp decides whether the tap counts. If it does, the deck row, list and submenu are
        // hidden, though the panel itself stays open.
        if (script_ui.JudgeRightArea() == true)
        {
            set_deck.gameObject.SetActive(false);
            setChaList.gameObject.SetActive(false);
            SubMenuOff();
        }
    }

    public void ClickLeftArea()
    {
        if (script_ui.JudgeLeftArea() == true)
        {
            set_deck.gameObject.SetActive(false);
            setChaList.gameObject.SetActive(false);
            SubMenuOff();
        }
    }

    void RecoveryDone(long _uID)
    {
        Singleton<VCoffinManager>.Instance.RecoverDone(_uID, null);
    }

    //캐릭터 합성.
    public void Breed()
    {
        if (this.uiMode != defBreedMode)
        {
            return;
        }

        if (selectUnitList.Count > 0)
        {
            CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.YESNO,
                Localization.Get("confirm_breed"), BreedConfirm);
        }
        else
        {
            CommonPopupManager.Instance.SimpleError("mainChaLvUpErrMsg1");
        }
    }

    /// <summary>
    /// Removes the unit whose ID the tapped selected-slot carries, redraws the breed or extractor
    /// panel, and repaints the matching list slot. An empty selected slot carries 0, finds no unit,
    /// and then matches and repaints an empty list slot.
    /// </summary>
    public void OnClick_UnselectCharacter()
    {
        ButtonHelper_Long btn = UIButton.current.GetComponent<ButtonHelper_Long>();
        long uid = btn.index;
        VPlayerUnit unit = selectUnitList.Find(m => { return m.GetUniqID() == uid; });
        selectUnitList.Remove(unit);

        switch(uiMode)
        {
            case UI_CharSelectList.defBreedMode:
                ShowBreed();
                break;
            case UI_CharSelectList.defExtractorMode:
                RefreshExtractCha();
                break;
        }

        Transform tr1 = wrapContent.transform;
        for (int i = 0; i < tr1.childCount; ++i)
        {
            Transform child = tr1.GetChild(i);
            if (child.GetComponent<ButtonHelper_Long>().index == uid)
            {
                int index = partyUnitList.IndexOf(unit);
                RefreshCharSlot(child, unit, i);
                break;
            }
        }
    }

    /// <summary>
    /// All UI is closed before BreedOn receives the selected unique IDs.
    /// </summary>
    public void BreedConfirm()
    {
        Singleton<UI_Control>.Instance.CloseAllUI();

        List<long> extractList = new List<long>();
        for (int i = 0; i < selectUnitList.Count; ++i)
        {
            extractList.Add(selectUnitList[i].GetUniqID());
        }

        Singleton<VPlayerManager>.Instance.BreedOn(extractList);
        
    }

    /// <summary>
    /// An empty selection shows a guide message instead of the confirmation.
    /// </summary>
    public void FireUnits()
    {
        if(selectUnitList.Count == 0)
        {
            CommonPopupManager.Instance.SimpleError("fireGuide");
            return;
        }
        CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.YESNO,
            Localization.Get("confirm_fire"), FireConfirm);
    }

    /// <summary>
    /// A selection containing a grade-5 or higher unit needs a second confirmation. After Dismiss
    /// calls back, the extractor panel is redrawn and the selection emptied.
    /// </summary>
    void FireConfirm()
    {
        bool isHighGrade = false;
        List<long> extractIDs = new List<long>();
        for (int i = 0; i < selectUnitList.Count; ++i)
        {
            extractIDs.Add(selectUnitList[i].GetUniqID());
            if(selectUnitList[i].GetGrade() >= (int)eCharGrade.GRADE_5)
            {
                isHighGrade = true;
            }
        }


        if (isHighGrade)
        {
            string msg = Localization.Get("confirm_highGradeDismiss");

            CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.YESNO, msg,
            delegate ()
            {
                Singleton<VPlayerManager>.Instance.Dismiss(extractIDs, delegate ()
                {
                    RefreshExtractCha();
                    selectUnitList.Clear();
                });
            });
        }
        else
        {
            Singleton<VPlayerManager>.Instance.Dismiss(extractIDs, delegate ()
            {
                RefreshExtractCha();
                selectUnitList.Clear();
            });
        }
    }
    
    //관전개
    public void ExpendCoffinSlot()
    {
        // The unlock cost row is found by the next unlockable slot index. Any cost type other than
        // GOLD is charged as GEM.
        int coffinSlot = Singleton<VCoffinManager>.Instance.GetUnlockTargetSlotIndex();
        T_Camp_Coffin_Slot unlockInfo = Singleton<GameAsset.AssetManager>.Instance.coffinUnlock.Find(m => m._index == coffinSlot);
        if (unlockInfo == null)
        {
            Debug.LogError("not found cost asset info, index at " + coffinSlot);
            return;
        }

        int assetType = (int)AssetTotal.vo_obj.ASSETTYPE.GEM;
        switch (unlockInfo._cost_type)
        {
            case "GOLD" : assetType = (int)AssetTotal.vo_obj.ASSETTYPE.GOLD; break;
            case "GEM" : assetType = (int)AssetTotal.vo_obj.ASSETTYPE.GEM; break;
        }

        Singleton<VCoffinManager>.Instance.ExpandCoffin(coffinSlot, unlockInfo._cost_value, assetType,
            delegate ()
            {
                ShowCoffin();
            });
    }

    public void OnClick_ExpandChaSlot()
    {
        Singleton<VPlayerManager>.Instance.ExpendSlot();
    }

    /// <summary>
    /// Waits one frame, then repaints the visible slots of resting units once a minute while any
    /// coffin is recovering. It never exits on its own; Unity stops it when the GameObject is
    /// deactivated or destroyed. One WaitForSeconds instance is reused for every wait.
    /// </summary>
    IEnumerator CoRefreshCoffinTime()
    {
        yield return null;
        WaitForSeconds waitRoutine = new WaitForSeconds(60f);

        while (true)
        {
            if(Singleton<VCoffinManager>.Instance.RecoveringUnitCount != 0)
            {
                ButtonHelper_Long[] tr = wrapContent.transform.GetComponentsInChildren<ButtonHelper_Long>();
                // As in DoRecover, the loop bound skips the last ButtonHelper_Long found.
                for (int i = 0; i < tr.Length - 1; ++i)
                {
                    if (Singleton<VCoffinManager>.Instance.IsRestUnit(tr[i].index))
                    {
                        VPlayerUnit unit = Singleton<VPlayerManager>.Instance.FindUniqID(tr[i].index);
                        RefreshCharSlot(tr[i].transform, unit, 0);
                    }
                }
            }

            yield return waitRoutine;
        }
    }

    /// <summary>
    /// Only tab 1 has an action: it closes this panel and opens the soul search UI.
    /// </summary>
    public void SetBreedTab()
    {
        int index = UIButton.current.GetComponent<ButtonHelper>().index;
        switch(index)
        {
            case 1:
                Singleton<UI_Control>.Instance.CloseUI(eGUISetID.CharacterSelect);
                Singleton<UI_Control>.Instance.UIOn_SoulSearch();
                break;
        }
    }

    /// <summary>
    /// Comparer applied most recently. SetList reapplies it in party mode, and SetUIMode clears it
    /// when the mode changes.
    /// </summary>
    private SortObj beforeSort;

    /// <summary>
    /// Base for the list sorts. descOrder flips the primary key only. DefaultCompare always ranks
    /// higher grade first, then higher level, and returns 0 when both match.
    /// </summary>
    private abstract class SortObj : IComparer<VPlayerUnit>
    {
        public bool descOrder = true;

        public abstract int Compare(VPlayerUnit _lhs, VPlayerUnit _rhs);

        protected int DefaultCompare(VPlayerUnit _lhs, VPlayerUnit _rhs)
        {
            if (_lhs.m_Data.m_grade > _rhs.m_Data.m_grade)
            {
                return -1;
            }
            if (_lhs.m_Data.m_grade < _rhs.m_Data.m_grade)
            {
                return 1;
            }

            if (_lhs.m_Data.m_level > _rhs.m_Data.m_level)
            {
                return -1;
            }
            if (_lhs.m_Data.m_level < _rhs.m_Data.m_level)
            {
                return 1;
            }

            return 0;
        }
    }

    /// <summary>
    /// With descOrder true, higher levels sort first. Example: level 30 against 25 returns -1, so
    /// 30 comes first. Equal levels fall back to grade, then level.
    /// </summary>
    private class SortLV : SortObj
    {
        public override int Compare(VPlayerUnit _lhs, VPlayerUnit _rhs)
        {
            if (_lhs.m_Data.m_level > _rhs.m_Data.m_level)
            {
                return descOrder == true ? -1 : 1;
            }

            if (_lhs.m_Data.m_level < _rhs.m_Data.m_level)
            {
                return descOrder == true ? 1 : -1;
            }

            return DefaultCompare(_lhs, _rhs);
        }
    }

    /// <summary>
    /// With descOrder true, higher grades sort first, with DefaultCompare breaking ties.
    /// </summary>
    private class SortGrade : SortObj
    {
        public override int Compare(VPlayerUnit _lhs, VPlayerUnit _rhs)
        {
            if (_lhs.m_Data.m_grade > _rhs.m_Data.m_grade)
            {
                return descOrder == true ? -1 : 1;
            }

            if (_lhs.m_Data.m_grade < _rhs.m_Data.m_grade)
            {
                return descOrder == true ? 1 : -1;
            }

            return DefaultCompare(_lhs, _rhs);
        }
    }

    /// <summary>
    /// Unlike level and grade, descOrder true puts lower job IDs first.
    /// </summary>
    private class SortJobType : SortObj
    {
        public override int Compare(VPlayerUnit _lhs, VPlayerUnit _rhs)
        {
            if (_lhs.m_AssetJob.ID > _rhs.m_AssetJob.ID)
            {
                return descOrder == true ? 1 : -1;
            }

            if (_lhs.m_AssetJob.ID < _rhs.m_AssetJob.ID)
            {
                return descOrder == true ? -1 : 1;
            }

            return DefaultCompare(_lhs, _rhs);
        }
    }

    /// <summary>
    /// With descOrder true, lower gender values come first, with DefaultCompare breaking ties.
    /// </summary>
    private class SortSex : SortObj
    {
        public override int Compare(VPlayerUnit _lhs, VPlayerUnit _rhs)
        {
            if (_lhs.m_AssetInfo._gender > _rhs.m_AssetInfo._gender)
            {
                return descOrder == true ? 1 : -1;
            }

            if (_lhs.m_AssetInfo._gender < _rhs.m_AssetInfo._gender)
            {
                return descOrder == true ? -1 : 1;
            }

            return DefaultCompare(_lhs, _rhs);
        }
    }

    /// <summary>
    /// Party members come first, and each group is ordered by DefaultCompare. descOrder is never
    /// read, so flipping it by re-tapping this tab changes nothing.
    /// </summary>
    private class SortPartyMember : SortObj
    {
        private UI_CharSelectList ui;

        public SortPartyMember(UI_CharSelectList _ui)
        {
            ui = _ui;
        }

        public override int Compare(VPlayerUnit _lhs, VPlayerUnit _rhs)
        {
            if (ui.IsSelectUnit(_lhs.GetUniqID()) && ui.IsSelectUnit(_rhs.GetUniqID()))
            {
                return DefaultCompare(_lhs, _rhs);
            }
            else if (ui.IsSelectUnit(_lhs.GetUniqID()) && !ui.IsSelectUnit(_rhs.GetUniqID()))
            {
                return -1;
            }
            else if (ui.IsSelectUnit(_rhs.GetUniqID()) && !ui.IsSelectUnit(_lhs.GetUniqID()))
            {
                return 1;
            }

            return DefaultCompare(_lhs, _rhs);
        }
    }

    /// <summary>
    /// With descOrder true, lower human types come first, and OnCloseUI resets it to true.
    /// </summary>
    private class SortHuman : SortObj
    {
        public override int Compare(VPlayerUnit _lhs, VPlayerUnit _rhs)
        {
            if (_lhs.m_Data.m_humanType > _rhs.m_Data.m_humanType)
            {
                return descOrder == true ? 1 : -1;
            }

            if (_lhs.m_Data.m_humanType < _rhs.m_Data.m_humanType)
            {
                return descOrder == true ? -1 : 1;
            }

            return DefaultCompare(_lhs, _rhs);

        }
    }
}
