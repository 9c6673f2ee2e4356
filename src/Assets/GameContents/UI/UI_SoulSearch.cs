/*
 * Runs a scouting screen with two views: a list of scout slots and a list of the player's units,
 * one of which can be sent to negotiate a slot's price. From the slot view the player can reroll
 * the slots with crystals or gems, or buy a slot outright with gold or gems. Awake builds the
 * widgets once. OnStartUI rebuilds chaList from VUserManager's scout data and draws the slot view
 * through SetSoulSearchMode. SetSelectAmbessadorMode switches to the unit list, ranked by
 * AmbessadorInfo and drawn item by item through SetMemberData. The fields selectSlotIndex and
 * selectCha carry the player's choices from the click handlers into the server requests; every
 * request's failure callback redraws the slot view, and a coroutine ticks the crystal refill timer
 * once per second.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using GameAsset;
using VNetwork;
using VGameData;
using HFramework.Net;
using HFramework;

public class UI_SoulSearch : MonoBehaviour
{
    /// <summary>
    /// Pairs a unit that could be sent to negotiate with a synergy score against one scouted
    /// character. CompareTo puts higher synergy first, and on equal synergy the higher GetINT value
    /// first.
    /// </summary>
    private class AmbessadorInfo : IComparable<AmbessadorInfo>
    {
        public VPlayerUnit data;
        /// <summary>
        /// Holds one of the def constants below. defNone (-1) means the negotiation type matched no
        /// known string.
        /// </summary>
        private int synergy;

        private const int defGreat = 3;
        private const int defGood = 2;
        private const int defNormal = 1;
        private const int defBad = 0;
        private const int defNone = -1;

        /// <summary>
        /// compareChaAID is the character asset ID of the scouted slot. The constructor looks up
        /// that character and its job, then picks a negotiation type string that the switch below
        /// turns into a score.
        /// </summary>
        public AmbessadorInfo(int compareChaAID, VPlayerUnit data)
        {
            this.data = data;
            var source = GameAsset.AssetManager.Instance.character_Info.Find(m => m.ID == compareChaAID);
            var source_job = AssetManager.Instance.character_Job.FindID(source._job_ID);
            string negoType;
            // GREAT when the scouted character's asset ID equals this unit's job ID. GOOD when the
            // two job types are equal. Otherwise the type comes from the scout_Bonus table.
            if (source.ID == data.m_AssetJob.ID)
            {
                negoType = "GREAT";
            }
            else if (source_job._job_type == data.m_AssetJob._job_type)
            {
                negoType = "GOOD";
            }
            else
            {
                // The key puts the scouted side first. For example, scouted job type A and unit
                // job type B give "A_BY_B", which is a different row from "B_BY_A".
                string compareStr = string.Format("{0}_BY_{1}", source_job._job_type, data.m_AssetJob._job_type);
                var findbonus = AssetManager.Instance.scout_Bonus.Find(m => m._strID == compareStr);
                if (findbonus != null)
                {
                    negoType = findbonus._nego_value;
                }
                else
                {
                    // An empty type matches no case in the switch below, so it logs an error and
                    // gives synergy defNone.
                    negoType = string.Empty;
                }
            }

            switch (negoType)
            {
                case "GREAT":
                    synergy = defGreat;
                    break;
                case "GOOD":
                    synergy = defGood;
                    break;
                case "NORMAL":
                    synergy = defNormal;
                    break;
                case "BAD":
                    synergy = defBad;
                    break;
                default:
                    Debug.LogError("not matched synergy");
                    synergy = defNone;
                    break;
            }
        }

        /// <summary>
        /// Returns a localization key that SetMemberData passes to Localization.Get. defNone and
        /// any other unmatched score give an empty key.
        /// </summary>
        public string GetSynergyString()
        {
            switch (synergy)
            {
                case defGreat:
                    return "value_great";
                case defGood:
                    return "value_good";
                case defNormal:
                    return "value_normal";
                case defBad:
                    return "value_bad";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Returning 1 when other scores higher places this entry after other, so the order is
        /// descending. For example, synergy 3 sorts before 2. At equal synergy 2, GetINT values 50
        /// and 40 put the 50 first. Returns 0 only when both keys are equal.
        /// </summary>
        public int CompareTo(AmbessadorInfo other)
        {
            if(other.synergy>synergy)
                return 1;
            if (other.synergy < synergy)
                return -1;
            if (other.data.GetINT() > data.GetINT())
                return 1;
            if (other.data.GetINT() < data.GetINT())
                return -1;

            return 0;
        }

     
    }

    /// <summary>
    /// Filled by RefreshChaList with one unit per scout slot whose data has a nonzero rID. The
    /// methods below use a position in this list as the scout slot index when calling VUserManager.
    /// </summary>
    List<VPlayerUnit> chaList = new List<VPlayerUnit>();
    string tempChaSaveKey = "SOUL_SEARCH_CHAR_SAVE";
    public GameObject bt_chaSoul;
    public GameObject bt_partyMember;
    /// <summary>
    /// Holds two effect objects per slot widget, added in pairs in Awake, so entries 2k and 2k+1
    /// belong to slot k. ShowEf and CloseEf switch all of them at once around popups.
    /// </summary>
    List<GameObject> efList = new List<GameObject>();

    public GameObject txt_noSoul;
    public Transform set_bonus;
    public Transform set_discount;

    Transform myTransform;
    Transform set_soulList, set_negotiateList;
    /// <summary>
    /// Overwritten with GetScoutCharCnt in SetSoulSearchMode, where it bounds the loop that
    /// positions the visible slot widgets.
    /// </summary>
    int findingSoulCount = 2;
    UIWrapContent memberWrapContent;
    /// <summary>
    /// Unique ID of the unit chosen to negotiate. 0 means none is chosen, and OnClick_Negotiate
    /// refuses to send in that case.
    /// </summary>
    long selectCha = 0;
    /// <summary>
    /// Rebuilt and sorted in SetSelectAmbessadorMode. SetMemberData reads it by the wrap content's
    /// real index.
    /// </summary>
    List<AmbessadorInfo> ambessadorList = new List<AmbessadorInfo>();
    /// <summary>
    /// The cover of the unit currently highlighted, kept so that the next click in
    /// OnClick_CheckPartyMember can hide its highlight.
    /// </summary>
    Transform beforeCover;
    Coroutine refreshTimerCoroutine;
    Coroutine speechDoneCoroutine;

    /// <summary>
    /// Waits one second. One cached instance is reused on every tick of CoRefreshTimer.
    /// </summary>
    WaitForSeconds waitMinutes = new WaitForSeconds(1);

    /// <summary>
    /// Step of the crystal guide. 0 means the guide has not started on this instance, and
    /// GuideProcess increments it before acting on it.
    /// </summary>
    int guideIndex = 0;

    public object Assetmanager { get; private set; }
    
    /// <summary>
    /// Assumes the screen's first child is the slot view and its second child is the negotiation
    /// view. The unit list under the second child is held by a UIWrapContent.
    /// </summary>
    void Awake()
    {
        myTransform = transform;
        set_soulList = myTransform.GetChild(0);
        set_negotiateList = myTransform.GetChild(1);

        memberWrapContent = set_negotiateList.GetChild(0).GetChild(0).GetComponent<UIWrapContent>();

        // Only eight unit buttons are created. The wrap content reuses them while scrolling and
        // calls SetMemberData with each item's real index, so any number of units can be shown.
        for (int i = 0, max = 8;i < max; i++)
        {
            Transform t = NGUITools.AddChild(memberWrapContent.gameObject, bt_partyMember).transform;
            EventDelegate.Add(t.GetComponent<UIButton>().onClick, OnClick_CheckPartyMember);
        }

        memberWrapContent.InitScroll();
        memberWrapContent.onInitializeItem = SetMemberData;

        GameObject temp = set_soulList.GetChild(0).gameObject;
        // Two slot widgets are made. SetSoulSearchMode's hide loop assumes the same count of two.
        for (int i = 0;i < 2; i++)
        {
            Transform t = NGUITools.AddChild(temp, bt_chaSoul).transform;
            Transform content = t.GetChild(1);
            efList.Add(content.Find("pt_vampire").gameObject);//상세정보창내에서 이펙트.
            efList.Add(content.Find("bt_Nego").Find("r2").gameObject);// 상세정보창내 설득버튼이펙트.

            // All four buttons share handlers. Each handler finds its slot through the
            // ButtonHelper on a parent, whose index SetSoulSearchMode sets.
            EventDelegate.Add(content.Find("bt_Nego").GetComponent<UIButton>().onClick, OnClick_GoSelectAmbessador);
            EventDelegate.Add(content.Find("bt_moreInfo").GetComponent<UIButton>().onClick, OnClick_ShowDetailInfo);
            EventDelegate.Add(content.Find("bt_ScoutNow").GetComponent<UIButton>().onClick, OnClick_BuyCharacterByGem);
            EventDelegate.Add(content.Find("bt_Scout").GetComponent<UIButton>().onClick, OnClick_BuyCharacterByGold);
        }
    }

    void OnStartUI()
    {
        bool isTrue = true;

        // chaList must be rebuilt before SetSoulSearchMode, because the slot view is drawn from
        // it.
        RefreshChaList();
        SetSoulSearchMode();
        // The discount and bonus badges are hidden first, because the pending action below may
        // start SpeechDone, which shows them again.
        set_discount.gameObject.SetActive(false);
        set_bonus.gameObject.SetActive(false);

        // Set by a successful OnClick_Negotiate. It is cleared after running so the discount
        // animation plays only once.
        if (speechDoneAction != null)
        {
            speechDoneAction();
            speechDoneAction = null;
        }

        ShowEf();

        // The guide starts only when the player has crystals, has not started it on this instance,
        // and GameHelper allows the existCrystal help.
        if (HFramework.Singleton<VUserManager>.Instance.GetCrystal() > 0 && guideIndex == 0&& GameHelper.Instance.JudgeShowHelper(GameHelper.eHelpType.existCrystal))
        {
            GuideProcess();
           
        }
        bool isNeedUIEvent = UIRefreshManager.Instance.GetSoulRateUpEventOn() == isTrue;
        myTransform.Find("set_event").gameObject.SetActive(isNeedUIEvent);

    }

   /// <summary>
   /// Each step shows a helper aimed at a transform and passes GuideProcess itself as the callback,
   /// so closing a helper moves to the next step. Some steps skip by calling themselves directly,
   /// and steps past 7 match no case and show nothing.
   /// </summary>
   public void GuideProcess()
    {
        guideIndex++;
        Transform setTransform=null;
        Debug.Log("------------------------------------  guideIndex " + guideIndex);
        switch (guideIndex)
        {
            case 1:
                GameHelper.Instance.ShowHelper(GameHelper.eHelpType.existCrystal,guideIndex,null,GuideProcess);

                break;
            case 2:
                int usedSetCnt1 = -1;
                // Looks for the first chaList position whose slot state is 1, or -1 if there is
                // none. With no such slot, the guide points at the refresh button; otherwise it
                // goes straight on to step 3.
                for (int i = 0; i < chaList.Count; i++)
                {

                    int stateTemp = HFramework.Singleton<VUserManager>.Instance.GetScoutSlotState(i);
                    if (stateTemp != 1)
                    {
                        continue;
                    }

                    usedSetCnt1 = i;
                    break;
                }
                

                if (usedSetCnt1 == -1)
                {
                     setTransform = set_soulList.Find("bt_refresh");
                     GameHelper.Instance.ShowHelper(GameHelper.eHelpType.existCrystal,guideIndex, setTransform, GuideProcess);
                }
                else
                {
                    GuideProcess();
                }

                break;
            case 3:
                GameHelper.Instance.ShowHelper(GameHelper.eHelpType.existCrystal, guideIndex, set_soulList, GuideProcess);

                break;
            case 4:

                // Same search for the first slot with state 1, used to aim at that slot's widget.
                int usedSetCnt2 = -1;
                for (int i = 0; i < chaList.Count; i++)
                {

                    int stateTemp = HFramework.Singleton<VUserManager>.Instance.GetScoutSlotState(i);
                    if (stateTemp != 1)
                    {
                        continue;
                    }

                    usedSetCnt2 = i;
                    break;
                }


                // If the slot still has negotiation tries, the guide points at its bt_Nego button.
                // Otherwise guideIndex is set to 6, so the call below increments it to 7 and jumps
                // to the gold purchase step, skipping steps 5 and 6.
                if (HFramework.Singleton<VUserManager>.Instance.GetScoutCount(usedSetCnt2)>0)
                {
                    setTransform = set_soulList.GetChild(0).GetChild(usedSetCnt2).GetChild(1).Find("bt_Nego");
                    GameHelper.Instance.ShowHelper(GameHelper.eHelpType.existCrystal, guideIndex, setTransform, GuideProcess);
                }
                else
                {
                    guideIndex = 6;
                    GuideProcess();
                }
                break;
            case 5:
                 // Step 5 points at the drag area of the unit list shown after bt_Nego is pressed.
                 setTransform = set_negotiateList.Find("drag_bg");
                GameHelper.Instance.ShowHelper(GameHelper.eHelpType.existCrystal, guideIndex, setTransform, GuideProcess);

                break;
            case 6:
                // Step 6 continues only if some owned unit has not been used to negotiate yet. If
                // every unit is used, FinishHelper ends the guide here.
                bool isExistNoneUsedCha = false;
                int playerUnitCount = HFramework.Singleton<VPlayerManager>.Instance.m_UnitList.Count;
                for (int i = 0; i < playerUnitCount; i++)
                {
                    var row = HFramework.Singleton<VPlayerManager>.Instance.m_UnitList[i];
                    bool isUsed = HFramework.Singleton<VUserManager>.Instance.IsUsedCharacter(row.GetUniqID());
                    if (!isUsed)
                    {
                        isExistNoneUsedCha = true;
                        break;//안사용된놈이 있으면.
                    }
                }

                if (isExistNoneUsedCha)
                {
                    setTransform = set_negotiateList.Find("bts1").GetChild(0);
                    GameHelper.Instance.ShowHelper(GameHelper.eHelpType.existCrystal, guideIndex, setTransform, GuideProcess);

                }
                else
                {
                    
                    GameHelper.Instance.FinishHelper(GameHelper.eHelpType.existCrystal,guideIndex);
                }
                break;
                case 7:

                // Step 7 points at the bt_Scout button of the first slot with state 1.
                int usedSetCnt3 = -1;
                for (int i = 0; i < chaList.Count; i++)
                {

                    int stateTemp = HFramework.Singleton<VUserManager>.Instance.GetScoutSlotState(i);
                    if (stateTemp != 1)
                    {
                        continue;
                    }

                    usedSetCnt3 = i;
                    break;
                }
                setTransform = set_soulList.GetChild(0).GetChild(usedSetCnt3).GetChild(1).Find("bt_Scout");
                GameHelper.Instance.ShowHelper(GameHelper.eHelpType.existCrystal, guideIndex, setTransform, GuideProcess);
                break;

        }
    }

    void OnCloseUI()
    {
        // SetSoulSearchMode starts a timer only when this handle is null, so clearing it lets the
        // next opening start a timer again.
        refreshTimerCoroutine = null;
    }

    void RefreshChaList()
    {
        // Slot data comes from VUserManager by slot index. Grade and max level come from separate
        // per-index getters.
        chaList.Clear();
        for (int i = 0; i < HFramework.Singleton<VUserManager>.Instance.GetScoutCharCnt(); i++)
        {
            VScoutSlotData data = HFramework.Singleton<VUserManager>.Instance.GetScoutSlotData(i);
            if (data == null || ObjectExtend.ToInt(data.rID) == 0)//여기서 생성된 캐릭터는 저장되는 놈이 아니다. 
            {
                continue;
            }

            // A grade of 0 logs an error and stops the whole rebuild, leaving chaList with only
            // the slots added before it.
            int grade = HFramework.Singleton<VUserManager>.Instance.GetScoutGrade(i);
            if (grade == 0)
            {
                Debug.LogError("grade value is error : " + i);
                return;
            }
            int maxLv = HFramework.Singleton<VUserManager>.Instance.GetScoutMaxLV(i);
            VPlayerUnit temp = new VPlayerUnit(0, ObjectExtend.ToInt(data.rID), 12, 0, grade, maxLv);
            chaList.Add(temp);
        }
    }

    void SetSelectAmbessadorMode()
    {
        // Reads the slot index again from the button that was clicked, the same way
        // OnClick_GoSelectAmbessador did.
        selectSlotIndex = UIButton.current.transform.GetComponentInParent<ButtonHelper>().index;

        // The slot view is hidden below, so its refresh timer is stopped. SetSoulSearchMode starts
        // it again when the player returns.
        if (refreshTimerCoroutine != null)
        {
            StopCoroutine(refreshTimerCoroutine);
            refreshTimerCoroutine = null;
        }

        beforeCover = null;
        set_soulList.gameObject.SetActive(false);
        set_negotiateList.gameObject.SetActive(true);

        ambessadorList.Clear();
        for (int j = 0; j < HFramework.Singleton<VPlayerManager>.Instance.m_UnitList.Count; j++)
        {
            // Units with m_humanType below 0 get no entry, so ambessadorList can be shorter than
            // the unit list.
            if (HFramework.Singleton<VPlayerManager>.Instance.m_UnitList[j].m_Data.m_humanType <= -1)
            {
                continue;
            }

            AmbessadorInfo temp = new AmbessadorInfo(chaList[selectSlotIndex].m_AssetInfo.ID,
                HFramework.Singleton<VPlayerManager>.Instance.m_UnitList[j]);

            ambessadorList.Add(temp);
        }

        // The auto-pick below walks the list in this sorted order and takes the first unit that
        // IsUsedCharacter reports as unused.
        ObjectExtend.QuickSort(ambessadorList);

        //자동선택
        for (int i = 0; i < ambessadorList.Count; i++)
        {
            if (HFramework.Singleton<VUserManager>.Instance.IsUsedCharacter(ambessadorList[i].data.GetUniqID()))
            {
                continue;
            }
            selectCha = ambessadorList[i].data.GetUniqID();
            break;

        }

        // bts1 is shown when a unit is selected and bts2 when none is. Guide step 6 aims at bts1.
        if (selectCha != 0)
        {
            set_negotiateList.Find("bts1").gameObject.SetActive(true);
            set_negotiateList.Find("bts2").gameObject.SetActive(false);
        }
        else
        {
            set_negotiateList.Find("bts1").gameObject.SetActive(false);
            set_negotiateList.Find("bts2").gameObject.SetActive(true);
        }


        // The maximum index comes from the full unit count, which can exceed ambessadorList.Count.
        // SetMemberData hides items past the end of the list.
        memberWrapContent.SetMaxIndex(HFramework.Singleton<VPlayerManager>.Instance.GetUnitCount());
        memberWrapContent.StartScroll(false);
    }

    void SetSoulSearchMode(bool _isNewSoul = false)
    {
        // With no user info loaded, both views are hidden and nothing else is drawn.
        if (HFramework.Singleton<VUserManager>.Instance.m_userInfo == null)
        {
            set_soulList.gameObject.SetActive(false);
            set_negotiateList.gameObject.SetActive(false);
            return;
        }

        set_soulList.gameObject.SetActive(true);
        set_negotiateList.gameObject.SetActive(false);

        findingSoulCount = HFramework.Singleton<VUserManager>.Instance.GetScoutCharCnt();

        // Updates the crystal label. The refill timer is shown and started only while crystals are
        // below the maximum and no timer is running yet.
        bool isFull = SetCurrentCrystalCount();

        UILabel timerLabel = set_soulList.Find("bt_refresh").Find("num_remainningTime").GetComponent<UILabel>();

        //만약 크리스탈이 풀충전상태가 아닌 타이머가 작동하고있다면.
        if (!isFull)
        {
            timerLabel.gameObject.SetActive(true);
            if (refreshTimerCoroutine == null)
                refreshTimerCoroutine = StartCoroutine(CoRefreshTimer(timerLabel));
        }
        else
        {
            timerLabel.gameObject.SetActive(false);
        }

        // The two slot widgets under the container are hidden first. The loop below turns on only
        // those whose slot state is 1.
        Transform t = set_soulList.GetChild(0);

        t.GetChild(1).gameObject.SetActive(false);
        for (int i = 0; i < 2; i++)
        {
            Transform set = t.GetChild(i);
            set.gameObject.SetActive(false);
        }

        int usedSetCnt = 0;
        for (int i = 0; i < chaList.Count; i++)
        {
            int curGrade;

            Transform setChaSlot = t.GetChild(i);
            int stateTemp = HFramework.Singleton<VUserManager>.Instance.GetScoutSlotState(i);
            if (stateTemp != 1)
            {
                setChaSlot.gameObject.SetActive(false);
                continue;
            }

            usedSetCnt++;
            setChaSlot.gameObject.SetActive(true);

            curGrade = chaList[i].GetGrade();
            int chaId = chaList[i].m_AssetInfo.ID;
            T_Character_Info chaInfo = chaList[i].m_AssetInfo;
            T_Character_Job_Info chaJobInfo = chaList[i].m_AssetJob;
            var buttonHelper = setChaSlot.GetComponent<ButtonHelper>();
            Material curMat = setChaSlot.GetChild(0).GetComponent<MeshRenderer>().material;
            Transform panel = setChaSlot.GetChild(1);
            Transform lTextGroup = panel.GetChild(0);
            UILabel lTextGroup_Name = lTextGroup.GetChild(0).GetComponent<UILabel>();
            UISprite lTextGroup_Grade = lTextGroup.GetChild(1).GetComponent<UISprite>();
            UILabel lTextGroup_Level = lTextGroup.GetChild(2).GetComponent<UILabel>();
            UILabel btn1_Cost = panel.Find("bt_Scout/num_price").GetComponent<UILabel>();
            Transform btn2 = panel.Find("bt_Nego");
            UILabel btn2_Price = btn2.GetChild(0).GetComponent<UILabel>();
            UILabel btn3_Cost = panel.Find("bt_ScoutNow/num_price").GetComponent<UILabel>();


            // Stores the slot index on the widget so that the click handlers can read it back
            // through GetComponentInParent.
            buttonHelper.index = i;
            Texture myTexture = Resources.Load("Portrait/" + VPlayerUnit.GetChaResName(chaInfo.ID)) as Texture;


            curMat.mainTexture = myTexture;

            // Applies the glow settings to the slot portrait's material.
            GameManager.Instance.ImageGlow(curMat, 0.0f, 0.3f, 0.8f, Color.clear, new Color(3, 3, 3, 1f), Color.gray);


            lTextGroup_Level.text = string.Format("LV.{0} / {1}", chaList[i].GetLevel(),chaList[i].GetMaxLevel());
            lTextGroup_Grade.spriteName = "gradeL_" + curGrade.ToString();
            lTextGroup_Name.text = Localization.Get(chaInfo.ID + "_name");
            T_Scout_Hire_Cost scoutData = AssetManager.Instance.scout_Cost.Find(delegate (T_Scout_Hire_Cost m)
            {
                return m.ID == curGrade;
            });

            btn3_Cost.text = HFramework.Singleton<VUserManager>.Instance.GetScoutGemCost(i).ToString();
            btn1_Cost.text = HFramework.Singleton<VUserManager>.Instance.GetScoutCost(i).ToString();

            //짝궁영역
            int remainCnt = HFramework.Singleton<VUserManager>.Instance.GetScoutCount(i);
            if (remainCnt > 0)
            {
                btn2.gameObject.SetActive(true);
                btn2_Price.text = string.Format(Localization.Get("remainNegoTime"), remainCnt);
            }
            else
            {
                btn2.gameObject.SetActive(false);
            }

            setChaSlot.gameObject.SetActive(true);
        }

        // Shows the empty-list text when no slot is visible. Otherwise the visible widgets are
        // laid out by their order among the visible ones. For example, if only slot 1 is visible,
        // it gets SetIconArrayPosX(1, 0).
        if (usedSetCnt == 0)
        {
            txt_noSoul.gameObject.SetActive(true);
        }
        else
        {
            txt_noSoul.gameObject.SetActive(false);
            int validIdnex = 0;
            for (int i = 0; i < findingSoulCount; i++)
            {
                Transform set = t.GetChild(i);
                // activeInHierarchy is true here because set_soulList was turned on earlier in
                // this method.
                if (set.gameObject.activeInHierarchy)
                {
                    set.localPosition = GameManager.Instance.SetIconArrayPosX(usedSetCnt, validIdnex);
                    validIdnex++;
                }
            }
        }
    }

    /// <summary>
    /// Writes "current / max" to the crystal label and returns whether the count has reached the
    /// maximum. CoRefreshTimer also passes this method as a callback to GetCrystalUpdateTimeSpan.
    /// </summary>
    bool SetCurrentCrystalCount()
    {
        UILabel label = set_soulList.GetChild(1).GetChild(0).GetComponent<UILabel>();
        int maxCrystalCnt = HFramework.Singleton<VUserManager>.Instance.GetMaxCrystal();
        bool isFull = HFramework.Singleton<VUserManager>.Instance.GetCrystal() >= maxCrystalCnt ? true : false;
        label.text = string.Format("{0} / {1}", HFramework.Singleton<VUserManager>.Instance.GetCrystal(), maxCrystalCnt);
        return isFull;
    }

    /// <summary>
    /// Set by the slot click handlers and read later by the request builders and popup callbacks.
    /// It must not change between a click and the popup's confirmation.
    /// </summary>
    int selectSlotIndex;

    /// <summary>
    /// Wrap content callback. _realIndex selects the ambassador entry; past the end of the list the
    /// item is hidden. bt.index is set to the unit's unique ID, which OnClick_CheckPartyMember
    /// reads back.
    /// </summary>
    public void SetMemberData(GameObject _go, int _warpindex, int _realIndex)
    {
        int dataCount = ambessadorList.Count;

        Transform t = _go.transform;
        VPlayerUnit data = null;
        if (_realIndex < dataCount)
        {
            data = ambessadorList[_realIndex].data;
        }

        if (data != null)
        {
            _go.SetActive(true);
            ButtonHelper_Long bt = _go.GetComponent<ButtonHelper_Long>();
            UITexture icon = t.GetChild(0).GetComponent<UITexture>();//0 is icon image
            Transform set_textGroup1 = t.GetChild(3);
            Transform set_cover = t.GetChild(4);
            UISprite grade = set_textGroup1.GetChild(0).GetComponent<UISprite>();
            UILabel name = set_textGroup1.GetChild(1).GetComponent<UILabel>();
            UILabel int_label = set_textGroup1.GetChild(2).GetComponent<UILabel>();
            UILabel level = set_textGroup1.GetChild(3).GetComponent<UILabel>();

            Texture iconSrc = HFramework.Singleton<VPlayerManager>.Instance.GetPortrait(data.GetResName());
            bt.index = data.GetUniqID();
            icon.mainTexture = iconSrc;
            grade.spriteName = "grade_" + data.GetGrade();

            // The label named for the name is given the unit's GetINT value, which is also the
            // second sort key.
            name.text = data.GetINT().ToString();
            T_Character_Job_Info jobInfo= AssetManager.Instance.character_Job.FindID(data.m_AssetInfo._job_ID);
            string synergyValue = ambessadorList[_realIndex].GetSynergyString();

            int_label.text = Localization.Get(synergyValue);
            level.text = "LV." + data.GetLevel();


            Transform buff = t.GetChild(1);//1 is buff?
            buff.gameObject.SetActive(false);

            // Cover child 0 is shown only for the selected unused unit. Child 1 is shown only for
            // units already used. The first selected cover drawn is remembered so a later click
            // can clear it.
            if (!HFramework.Singleton<VUserManager>.Instance.IsUsedCharacter(data.GetUniqID()))
            {
                set_cover.GetChild(1).gameObject.SetActive(false);

                if (selectCha == data.GetUniqID())
                {
                    set_cover.gameObject.SetActive(true);
                    set_cover.GetChild(0).gameObject.SetActive(true);
                    set_cover.GetChild(1).gameObject.SetActive(false);
                    if (beforeCover == null)
                        beforeCover = set_cover;
                }
                else
                {
                    set_cover.gameObject.SetActive(false);
                }
            }

            else
            {

                // Used units always show the cover with child 1, and they cannot be selected
                // through OnClick_CheckPartyMember.
                set_cover.gameObject.SetActive(true);
                set_cover.GetChild(0).gameObject.SetActive(false);
                set_cover.GetChild(1).gameObject.SetActive(true);

                if (selectCha == data.GetUniqID() && beforeCover == null)
                    beforeCover = set_cover;
            }
        }
        else
        {
            _go.SetActive(false);
        }
    }

    public void SetOrderTab()
    {
    }

    /// <summary>
    /// Set when a negotiation succeeds and run once by OnStartUI.
    /// </summary>
    Action speechDoneAction;

    /// <summary>
    /// Moves the discount badge under the slot's bt_Scout button. If the price dropped, it animates
    /// the price label from the old value to the new one. For example, a price going from 1000 to
    /// 800 shows "- 200" with the discount text. An unchanged price shows "- 0" with the failure
    /// text.
    /// </summary>
    IEnumerator SpeechDone(int _slotIndex, int beforePrice, int afterPrice, bool isBonus)
    {
        Transform panel = set_soulList.GetChild(0).GetChild(_slotIndex).GetChild(1);
        set_discount.parent = panel.Find("bt_Scout");
        if (beforePrice > afterPrice)
        {
            GameManager.Instance.PointAnimation(panel.Find("bt_Scout/num_price").GetComponent<UILabel>(), 0.3f, 0.5f, beforePrice, afterPrice);
            set_discount.GetChild(1).GetComponent<UILabel>().text = Localization.Get("discount");// "할인 금액";
        }
        else
        {
            set_discount.GetChild(1).GetComponent<UILabel>().text = Localization.Get("fail_negotiation");// "설득 실패";
        }
        set_discount.GetChild(0).GetComponent<UILabel>().text = "- " + (beforePrice - afterPrice).ToString();

        //미션스테이지 보너스.
        if (isBonus)
        {
            set_bonus.position = panel.Find("bt_Nego").position;
            set_bonus.gameObject.SetActive(true);
        }
        // After a short wait, the position and scale are reset so the badge sits on its new parent
        // button. Both badges are hidden after two seconds.
        yield return new WaitForSeconds(0.1f);
        set_discount.localPosition = Vector3.zero;
        set_discount.gameObject.SetActive(true);
        set_discount.localScale = Vector3.one;
        yield return new WaitForSeconds(2f);


        set_discount.gameObject.SetActive(false);
        set_bonus.gameObject.SetActive(false);
    }

    public void OnClick_ShowDetailInfo()
    {
        // chaList is indexed by the slot index taken from the clicked slot widget.
        int index = UIButton.current.transform.GetComponentInParent<ButtonHelper>().index;
        VPlayerUnit data = chaList[index];
        HFramework.Singleton<UI_Control>.Instance.UIOn_MemberInfo(data);
    }

    public void OnClick_RefreshSouls()
    {
        // When the crystal check fails, a gem refresh is offered instead. Its price is read from
        // the SCOUT_PURCHASE_GEM config value, and if IsValidGem rejects it, no popup is shown.
        if (!HFramework.Singleton<VUserManager>.Instance.IsValidCrystal(-1))
        {
            string text = Localization.Get("confirm_refreshSoulByGem");
            // Effects are hidden while a popup is open. ShowEf is given as the popup's second
            // callback to turn them back on.
            CloseEf();

            int gemTemp = ObjectExtend.ToInt(HFramework.Singleton<VGConfig>.Instance.Get("SCOUT_PURCHASE_GEM"));
            if (!HFramework.Singleton<VUserManager>.Instance.IsValidGem(gemTemp))
            {
                return;
            }

            CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.YESNO, text, OnClick_RefreshSouls_ByGem,
                                                                                            ShowEf,
                                                                                            "icon_gem",
                                                                                            gemTemp.ToString());
            return;
        }

        // Counts the slots with state 1 and stops at the first slot of grade 4 or higher. The
        // high-grade warning takes precedence over the plain warning about remaining slots. With
        // no occupied slot, the refresh goes ahead with no popup.
        bool isAnyCharInSlotValid = false;
        int usedCharCount = 0;
        int charCnt = HFramework.Singleton<VUserManager>.Instance.GetScoutCharCnt();
        for (int i = 0; i < charCnt; i++)
        {
            int stateTemp = HFramework.Singleton<VUserManager>.Instance.GetScoutSlotState(i);
            if (stateTemp != 1)
                continue;

            usedCharCount++;

            int gradeTemp = HFramework.Singleton<VUserManager>.Instance.GetScoutGrade(i); 
            if (gradeTemp >= 4)
            {
                isAnyCharInSlotValid = true;
                break;
            }
        }

        if (isAnyCharInSlotValid)
        {
            string text = Localization.Get("confirm_refreshHighGradeSoul");
            CloseEf();
            CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.YESNO, text, OnClick_RefreshSouls_ByCrystal, ShowEf);
            return;
        }
        else if (usedCharCount > 0)
        {
            string text = Localization.Get("confirm_existRemainSoul");
            CloseEf();
            CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.YESNO, text, OnClick_RefreshSouls_ByCrystal, ShowEf);
            return;
        }

        // Type 0 is the crystal route, used here and in OnClick_RefreshSouls_ByCrystal.
        // OnClick_RefreshSouls_ByGem passes 1.
        OnClick_RefreshSouls_Confirm(0);
    }

    void OnClick_RefreshSouls_ByCrystal()
    {
        if (!HFramework.Singleton<VUserManager>.Instance.IsValidCrystal(1))
        {
            return;
        }

        OnClick_RefreshSouls_Confirm(0);
    }

    void OnClick_RefreshSouls_ByGem()
    {
        int gemTemp = ObjectExtend.ToInt(HFramework.Singleton<VGConfig>.Instance.Get("SCOUT_PURCHASE_GEM"));
        if (!HFramework.Singleton<VUserManager>.Instance.IsValidGem(-gemTemp))
        {
            return;
        }

        OnClick_RefreshSouls_Confirm(1);
    }

    void OnClick_RefreshSouls_Confirm(int _type)
    {
        // The slot list is cleared and both views are hidden while the request is pending. The
        // success callback hands off to CharacterManager.SoulSearchOn, and the failure callback
        // redraws the slot view.
        chaList.Clear();
        CUserRewardPacket temp = new CUserRewardPacket();
        temp.reqType = 50; //모집 초기화
        temp.paramStr = _type.ToString();

        // resultStr1 is "1" only while the crystal guide is the current help type.
        if (GameHelper.Instance.GetCurrentType() == GameHelper.eHelpType.existCrystal)
            temp.resultStr1 = "1";
        else
            temp.resultStr1 = "0";

        set_soulList.gameObject.SetActive(false);
        set_negotiateList.gameObject.SetActive(false);
        
        HFramework.Singleton<VRewardManager>.Instance.SendRequest(temp, delegate (NetPackage netPackage)
        {
            CharacterManager.Instance.SoulSearchOn();
        }, delegate (NetPackage netPackage) //소울서치 롤백대상
        {
            SetSoulSearchMode();

        }, 1);
    }

    public void OnClick_Negotiate()
    {
        if (selectCha == 0)
        {
            CommonPopupManager.Instance.SimpleError("error_selectNegoCharacter");
            return;
        }

        if (HFramework.Singleton<VUserManager>.Instance.IsUsedCharacter(selectCha))
        {
            CommonPopupManager.Instance.SimpleError("error_negoFinish");
            return;
        }

        // The request carries the slot index and the selected unit's ID. The response's resultStr1
        // goes to AddScoutChars, and resultStr2 holds the slot's new data.
        CUserRewardPacket temp = new CUserRewardPacket();
        temp.reqType = 47;
        temp.paramStr = selectSlotIndex.ToString();
        temp.resultStr1 = selectCha.ToString();

        HFramework.Singleton<VRewardManager>.Instance.SendRequest(temp, delegate (NetPackage netPackage)
        {
            ActionResult t = netPackage.GetResponseData();
            string json = t.Get<string>("RewardJson");
            PacketModel.CUserRewardPacket pack = MathUtils.ParseJson<PacketModel.CUserRewardPacket>(json);
            HFramework.Singleton<VUserManager>.Instance.AddScoutChars(ObjectExtend.ToLong(pack.resultStr1));

            VScoutResultData retVal = MathUtils.ParseJson<VScoutResultData>(pack.resultStr2);
            // The old price and bonus count must be read before RefreshSlot overwrites the slot's
            // data, because SpeechDone compares old and new values.
            int beforeCost = HFramework.Singleton<VUserManager>.Instance.GetScoutSlotData(retVal.slotIndex).price;
            int beforeBonusCnt = HFramework.Singleton<VUserManager>.Instance.GetScoutSlotData(retVal.slotIndex).bonusCnt;
            HFramework.Singleton<VUserManager>.Instance.RefreshSlot(retVal);

            VPlayerUnit unit = chaList[retVal.slotIndex];
            Texture profile = HFramework.Singleton<VPlayerManager>.Instance.GetPortrait(unit.m_AssetInfo.ID);


            // Runs later from OnStartUI. beforeCost and retVal are captured from this response,
            // but selectSlotIndex is read when the action runs.
            this.speechDoneAction = ()=> {

                // Any earlier animation is stopped first, so two coroutines never move the same
                // badges.
                if (speechDoneCoroutine != null)
                {
                    StopCoroutine(speechDoneCoroutine);
                }

                speechDoneCoroutine = StartCoroutine(SpeechDone(selectSlotIndex, beforeCost, retVal.price, beforeBonusCnt != retVal.bonusCnt));
            };

            // Percent discount. For example, a price going from 1000 to 750 gives (1000 - 750) /
            // 1000 * 100 = 25.
            float negoRate = ((float)beforeCost - (float)retVal.price) / (float)beforeCost * 100;

            HFramework.Singleton<UI_Control>.Instance.UIOn_Speech(profile, Localization.Get(retVal.dialogueId + "_text"), Localization.Get(unit.m_AssetInfo.ID + "_name"), negoRate);
            
            HFramework.Singleton<UI_Control>.Instance.GetSoundObj().TempSoundInterrupt(sfx_nego);

        }, delegate (NetPackage netPackage)
        {
            SetSoulSearchMode();
        }, 1);
    }

    public void OnClick_GoSelectAmbessador()
    {
        selectSlotIndex = UIButton.current.transform.GetComponentInParent<ButtonHelper>().index;

        // Slots that IsValidNego rejects show the same error as a finished negotiation, and the
        // view does not switch.
        if (!HFramework.Singleton<VUserManager>.Instance.IsValidNego(selectSlotIndex))
        {
            CommonPopupManager.Instance.SimpleError("error_negoFinish");
            return;
        }

        SetSelectAmbessadorMode();
    }

    public void OnClick_CheckPartyMember()
    {
        // The button's index was set to the unit's unique ID in SetMemberData. Clicks on used
        // units are ignored.
        long selectChaId = UIButton.current.GetComponent<ButtonHelper_Long>().index;

        bool isUsed = HFramework.Singleton<VUserManager>.Instance.IsUsedCharacter(selectChaId);
        if (isUsed)
            return;

        // Only child 0 of the previous cover is hidden, so that cover stays active. Child 4 of the
        // clicked button is the same cover that SetMemberData fills.
        if (beforeCover != null)
            beforeCover.transform.GetChild(0).gameObject.SetActive(false);
        Transform cover = UIButton.current.transform.GetChild(4);
        cover.gameObject.SetActive(true);
        cover.GetChild(0).gameObject.SetActive(true);

        selectCha = selectChaId;
        beforeCover = cover;
    }

    public void OnClick_Cancle()
    {
        SetSoulSearchMode();
    }

    public void OnClick_BuyCharacterByGem() // 젬 거래
    {
        // The buy flow continues only if the IsValid_Inven check passes. Cost and slot are read
        // here just to fill the popup; CheckAfterGem reads them again.
        if (!HFramework.Singleton<VRewardManager>.Instance.IsValid_Inven(51, 100))
        {
            return;
        }
      
            selectSlotIndex = UIButton.current.transform.GetComponentInParent<ButtonHelper>().index;
        int costTemp = HFramework.Singleton<VUserManager>.Instance.GetScoutGemCost(selectSlotIndex);
        string text = Localization.Get("confirm_persuade");
        CloseEf();
        CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.YESNO, text, CheckAfterGem, ShowEf, "icon_gem", costTemp.ToString());

    }

    public void OnClick_BuyCharacterByGold()// 골드 거래
    {
        // Unlike the gem path, a failed IsValid_Inven check here shows a slot-limit error.
        if (!HFramework.Singleton<VRewardManager>.Instance.IsValid_Inven(51, 100))
        {
            CommonPopupManager.Instance.SimpleError("error_maxCharacterSlot2");
            return;
        }

        selectSlotIndex = UIButton.current.transform.GetComponentInParent<ButtonHelper>().index;

        int cost = HFramework.Singleton<VUserManager>.Instance.GetScoutCost(selectSlotIndex);
        string text = Localization.Get("confirm_persuade");
        CloseEf();
        CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.YESNO, text, CheckAfterGold, ShowEf, "icon_gold", cost.ToString());
    }

    void CheckAfterGold()
    {
        // The cost is read again at confirmation through selectSlotIndex, and the gold check runs
        // before the request is sent.
        int cost = HFramework.Singleton<VUserManager>.Instance.GetScoutCost(selectSlotIndex);
        if (!HFramework.Singleton<VUserManager>.Instance.IsValidGold(-cost))
        {
            return;
        }

        CUserRewardPacket temp = new CUserRewardPacket();
        temp.reqType = 48;
        temp.paramStr = selectSlotIndex.ToString();

        HFramework.Singleton<VRewardManager>.Instance.SendRequest(temp, delegate (NetPackage netPackage) 
        {
            ActionResult t = netPackage.GetResponseData();
            string json = t.Get<string>("RewardJson");
            PacketModel.CUserRewardPacket pack = MathUtils.ParseJson<PacketModel.CUserRewardPacket>(json);
            // The slot to update is taken from the response's paramStr, not from selectSlotIndex.
            int idx = ObjectExtend.ToInt(pack.paramStr);

            HFramework.Singleton<VUserManager>.Instance.SetSlotType(idx, 2);
            HFramework.Singleton<UI_Control>.Instance.UIOn_GetCharacter(0, 0, null);
        }, delegate(NetPackage netPackage)
        {
            SetSoulSearchMode();
        }, 1);
    }
    
    void CheckAfterGem()
    {
        // Same flow as CheckAfterGold, but it is priced in gems and uses a different request type.
        int cost = HFramework.Singleton<VUserManager>.Instance.GetScoutGemCost(selectSlotIndex);
        if (!HFramework.Singleton<VUserManager>.Instance.IsValidGem(-cost))
        {
            return;
        }

        CUserRewardPacket temp = new CUserRewardPacket();
        temp.reqType = 49;
        temp.paramStr = selectSlotIndex.ToString();
        HFramework.Singleton<VRewardManager>.Instance.SendRequest(temp, delegate (NetPackage netPackage)
        {
            ActionResult t = netPackage.GetResponseData();
            string json = t.Get<string>("RewardJson");
            PacketModel.CUserRewardPacket pack = MathUtils.ParseJson<PacketModel.CUserRewardPacket>(json);
            int idx = ObjectExtend.ToInt(pack.paramStr);

            HFramework.Singleton<VUserManager>.Instance.SetSlotType(idx, 2);
            HFramework.Singleton<UI_Control>.Instance.UIOn_GetCharacter(0, 0, null);
        }, delegate(NetPackage netPackage)
        {
            SetSoulSearchMode();
        }, 1);
    }

    /// <summary>
    /// On each one-second tick, it asks VUserManager for the time left, passing
    /// SetCurrentCrystalCount as the callback. The loop ends only when the time left is zero or
    /// less and crystals are full. On that last pass the label is hidden, but its text is still
    /// written once.
    /// </summary>
    IEnumerator CoRefreshTimer(UILabel timerLabel)
    {
        Debug.Log("called start timer");

        bool loop = true;
        while (loop)
        {
            TimeSpan span = HFramework.Singleton<VUserManager>.Instance.GetCrystalUpdateTimeSpan(SetCurrentCrystalCount);
            if(span.TotalSeconds <= 0)
            {
                int maxCrystalCnt = HFramework.Singleton<VUserManager>.Instance.GetMaxCrystal();

                if (HFramework.Singleton<VUserManager>.Instance.GetCrystal() >= maxCrystalCnt)
                {
                    loop = false;
                    timerLabel.gameObject.SetActive(false);
                    
                }
            }

            // The seconds-only format is used when the minutes part is zero. For example, 1:05 is
            // formatted with createTicketTime1 and (1, 5), and 0:42 with createTicketTime2 and 42.
            if (span.Minutes == 0)
            {
                timerLabel.text = string.Format(Localization.Get("createTicketTime2"), span.Seconds);
            }
            else
            {
                timerLabel.text = string.Format(Localization.Get("createTicketTime1"), span.Minutes, span.Seconds);
            }

            yield return waitMinutes;
        }
        
    }

    /// <summary>
    /// Played through TempSoundInterrupt when the negotiation speech opens.
    /// </summary>
    public AudioClip sfx_nego;


    /// <summary>
    /// Passed as the popup's second callback throughout, so the effects hidden by CloseEf come back
    /// when the popup is dismissed.
    /// </summary>
    void ShowEf()
    {
        for (int i = 0; i < efList.Count; i++)
        {
            efList[i].SetActive(true);
        }
    }

    void CloseEf()
    {
        for (int i = 0; i < efList.Count; i++)
        {
            efList[i].SetActive(false);
        }
    }
}
