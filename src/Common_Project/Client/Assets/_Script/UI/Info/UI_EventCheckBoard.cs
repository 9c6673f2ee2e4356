/*
 * Drives a four-tab board: tabs 0 and 1 show daily and event attendance grids, and tabs 2 and 3
 * show daily missions and achievements in one recycled wrap list. Awake builds the pooled slots
 * and rows under child 0 and child 1. OnStartUI resets to tab 0, and SetTabIndex chooses between
 * asking the server for fresh data and drawing the cached lists. The field currentShowTab is read
 * by every draw, click and network callback, so a server response is handled for whichever tab is
 * current when it arrives. While an attendance tab is open, a coroutine rewrites the
 * remaining-time label each minute, and OnCloseUI stops it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using HFramework;
using HFramework.Net;
using VGameData;
using VNetwork;
using GameAsset;
using System;
using System.Linq;

public class UI_EventCheckBoard : MonoBehaviour
{
    public GameObject bt_mission;     //dayly, achievement 리스트 item
    public GameObject bt_daily;

    public GameObject bt_weekly;

    public int specialItems = 7;
    /// <summary>
    /// Number of attendance slots created in Awake. ShowDailyCheck hides the slots past the length
    /// of the server's reward list.
    /// </summary>
    public int dailyItems = 28;
    public int weeklyItems = 4;
    /// <summary>
    /// Number of pooled rows that UIWrapContent recycles for both mission tabs, however long the
    /// data list is.
    /// </summary>
    public int missionItems = 5;

    Transform set_dailyList;
    Transform set_mission;

    /// <summary>
    /// 0 is daily check, 1 is event check, 2 is daily mission and 3 is achievement. SetTabIndex
    /// sets it.
    /// </summary>
    int currentShowTab;
    UIWrapContent missionWrap;
    UILabel timeLabel;
    Transform myTrans;

    //check tab button
    UI_Tabs tabComp;

    #region reward type
    private const int defReqTypeAchieve = 1;
    private const int defReqTypeDailyMission = 2;
    #endregion

    /// <summary>
    /// Throttle for mission reloads: IsAbleRefreshMission allows a server reload only once
    /// NetTimeUtil.Now is past this time.
    /// </summary>
    private DateTime missionRefreshDate = new DateTime();

    /// <summary>
    /// Passed to StartScroll. SetTabIndex clears it so the first draw of a tab passes false and
    /// later redraws of the same tab pass true.
    /// </summary>
    private bool isContinue = false;
    private WaitForSeconds waitMin;

    /// <summary>
    /// Handle of the running CoUpdateTime. ShowDailyCheck starts a new timer only while this is
    /// null, and CoUpdateTime sets it to null when it exits on its own.
    /// </summary>
    private IEnumerator coRoutineUpdateTime = null;

    public void Awake()
    {
        myTrans = transform;

        #region child 0 
        set_dailyList = myTrans.GetChild(0);
        for (int i = 0; i < dailyItems; i++)
        {
            // Slots are parented under the grandchild of child 0, which ShowDailyCheck walks by
            // child index. Each slot starts hidden until ShowDailyCheck finds data for it.
            Transform child = NGUITools.AddChild(set_dailyList.GetChild(0).GetChild(0).gameObject, bt_daily).transform;
            // Every slot shares one handler, which tells the slots apart through the ButtonHelper
            // index on UIButton.current.
            EventDelegate.Add(child.GetComponent<UIButton>().onClick, OnClick_RecvDailyCheck);
            child.gameObject.SetActive(false);
        }
        #endregion

        #region child 1
        set_mission = transform.GetChild(1);
        missionWrap = set_mission.GetChild(0).GetChild(0).GetComponent<UIWrapContent>();
        for (int i = 0; i < missionItems; i++)
        {
            Transform itemGo = NGUITools.AddChild(set_mission.GetChild(0).GetChild(0).gameObject, bt_mission).transform;
            // Appends the loop index so each pooled row gets a unique name.
            itemGo.name += "_" + i;
            Transform recvButton = itemGo.Find("bt");
            // The handler finds its row through the ButtonHelper index on the clicked button,
            // which SetAchieveItem fills with the achievement AssetID.
            EventDelegate.Add(recvButton.GetComponent<UIButton>().onClick, OnClick_RecvAchieveReward);
        }
        // Runs only after all rows are added, so the wrap content sees the full pool.
        missionWrap.InitScroll();
        #endregion

        timeLabel = myTrans.Find("num_remainingTime").GetComponent<UILabel>();
        tabComp = myTrans.Find("tabs").GetComponent<UI_Tabs>();

        // One cached minute-long wait that every CoUpdateTime tick reuses.
        waitMin = new WaitForSeconds(60);
    }

    public void OnStartUI()
    {
        // Looks up the tab and label references again if they are still null, because the lines
        // below use them without a check.
        if (tabComp == null)
            tabComp = myTrans.Find("tabs").GetComponent<UI_Tabs>();

        if (timeLabel == null)
            timeLabel = myTrans.Find("num_remainingTime").GetComponent<UILabel>();

        // Each opening starts on the daily check tab, both for the tab buttons and for the
        // content.
        tabComp.SetIndexPair(0);
        SetTabIndex(0);

        VGSaveData.Instance.SetValue("OPEN_DAILY_CHECK", false, true);

        // Tab child 3 is the achievement tab and child 2 is the mission tab. These are the same
        // children SetTabIndex uses to clear the badges.
        if (UIRefreshManager.Instance.HasNewAchive)
            tabComp.transform.GetChild(3).Find("icon_new").gameObject.SetActive(true);

        if (UIRefreshManager.Instance.hasNewMission)
            tabComp.transform.GetChild(2).Find("icon_new").gameObject.SetActive(true);

        // Sets the throttle to the current time, so a mission tab opened later passes the "Now is
        // later" test in IsAbleRefreshMission.
        missionRefreshDate = NetTimeUtil.Now;
    }

    public void OnCloseUI()
    {
        if (coRoutineUpdateTime != null)
            StopCoroutine(coRoutineUpdateTime);
    }

    public void SetTab()
    {
        // The clicked tab button carries its tab number in its ButtonHelper index.
        ButtonHelper helper = UIButton.current.GetComponent<ButtonHelper>();

        SetTabIndex(helper.index);

        ItemPopupManager.Instance.CloseLastPopup();
    }

    public void SetTabIndex(int _index)
    {
        isContinue = false;
        currentShowTab = _index;

        UILabel titleText = myTrans.Find("txt_title").GetComponent<UILabel>();
        // The achievement type sent to the server: 2 for daily missions and 1 for achievements.
        // The attendance tabs leave it at 0 and never send it.
        int asset = 0;
        switch (_index)
        {
            case 0:
                asset = 0;
                titleText.text = Localization.Get("dailyCheck");
                break;

            case 1:
                asset = 0;
                titleText.text = Localization.Get("eventCheck_1");
                break;

            case 2:
                asset = 2;
                titleText.text = Localization.Get("dailyMission");

                // Opening a tab clears both its badge and the manager's flag, so the badge does
                // not come back when the board reopens.
                tabComp.transform.GetChild(2).Find("icon_new").gameObject.SetActive(false);
                UIRefreshManager.Instance.hasNewMission = false;
                break;

            case 3:
                asset = 1;
                titleText.text = Localization.Get("achievement");

                tabComp.transform.GetChild(3).Find("icon_new").gameObject.SetActive(false);
                UIRefreshManager.Instance.HasNewAchive = false;
                break;
        }

        // Attendance tabs use event type _index + 1, so tab 0 is type 1 and tab 1 is type 2. The
        // reward is claimed automatically only when IsRecvDailyInfo reports it and a character is
        // loaded. The grid is drawn right away in every case and drawn again after the stamp
        // animation.
        if (_index < 2)
        {
            bool shouldRefresh = false;
            shouldRefresh = VUserManager.Instance.IsRecvDailyInfo(_index + 1);

            if (!VAccountManager.Instance.IsLoadCharacter())
                shouldRefresh = false;

            if (shouldRefresh)
                ReqGetDailyCheck();

            ShowDailyCheck();
        }
        else
        {
            // The load callback tests the captured _index, not currentShowTab. If the throttle
            // refuses, the cached list is drawn at once.
            if (IsAbleRefreshMission(asset))
                VRecvUser.ReqLoadAchieveInfo(asset, 0, (_package) =>
                {
                    if (_index == 2)
                    {
                        ShowDailyMission();
                    }
                    else if (_index == 3)
                    {
                        ShowAchieves();
                    }
                });
            else
            {
                if (_index == 2)
                {
                    ShowDailyMission();
                }
                else if (_index == 3)
                {
                    ShowAchieves();
                }
            }
        }
    }

    private void ReqGetDailyCheck()
    {
        bool isEnough = false;
        // Looks up the event info for type currentShowTab + 1, matching the type SetTabIndex
        // checked.
        VPacketUserEventInfo eventInfo = VUserManager.Instance.GetDailyEventInfo(currentShowTab + 1);

        // A claim goes ahead only when there is no event info for the tab or its RewardType is
        // NEW. Any other state shows an error popup and sends nothing.
        if (eventInfo == null) 
        {
            isEnough = true;
        } 
        else if (eventInfo.RewardType == (int)VUserManager.eEventReceiveType.NEW) 
        {
            isEnough = true;
        }

        if (!isEnough)
        {
            CommonPopupManager.Instance.SimpleError("error_notRecvDailyCheck");

            return;
        }

        CUserRewardPacket sendPacket = new CUserRewardPacket();
        // The request type depends on the tab. Any tab past 1 logs an error and sends nothing.
        if (currentShowTab == 0)
            sendPacket.reqType = (int)VUserManager.eEventRewardType.RECV_DailyCheck;
        else if (currentShowTab == 1)
            sendPacket.reqType = (int)VUserManager.eEventRewardType.RECV_EventCheck;
        else
        {
            Debug.LogError("not daily check reward recv type");
            return;
        }

        VRewardManager.Instance.SendRequest(sendPacket, (_netPackage) =>
        {
            ActionResult result = _netPackage.GetResponseData();
            string jsonValue = result.Get<string>("RewardJson");
            // The reward comes back as a JSON string under "RewardJson" and is parsed into the
            // same packet type used for the request.
            CUserRewardPacket packet = MathUtils.ParseJson<CUserRewardPacket>(jsonValue);

            // resultStr1 holds the claimed day number, starting at 1.
            int recvDay = packet.resultStr1.ToInt();
            int setType = 0;
            if (currentShowTab == 0)
                setType = (int)VUserManager.eEventRewardType.DAILY_Date;
            else if (currentShowTab == 1)
                setType = (int)VUserManager.eEventRewardType.EVENT_Date;

            VUserManager.Instance.SetEventCheckInfoToRecvDone(setType, recvDay);

            if (gameObject.activeInHierarchy)
            {
                // Converts the day number to a slot index: day 3 stamps slot child 2. The
                // animation only starts while the object is active, because Unity cannot start a
                // coroutine on an inactive object.
                StartCoroutine(CoGetDailyCheckItem(recvDay - 1));
            }
        }, (_netPackage) =>
        {

        });
    }

    public void PlayRecvDay1()
    {
        // Hides the first slot's done stamp, then replays the stamp animation on it.
        Transform item = set_dailyList.GetChild(0).GetChild(0).GetChild(0);
        Transform doneMark = item.Find("txt_done");
        doneMark.gameObject.SetActive(false);

        StartCoroutine(CoGetDailyCheckItem(0));
    }

    /// <summary>
    /// 일일 보상을 지급받은 규칙 연출
    /// </summary>
    IEnumerator CoGetDailyCheckItem(int value)
    {
        // value is the zero-based slot index under the grid root.
        Transform item = set_dailyList.GetChild(0).GetChild(0).GetChild(value);
        Transform doneMark = item.Find("txt_done");

        // The stamp starts at 2.5 times size and shrinks by 10 per second on x and y. It reaches
        // the 0.93 limit in about (2.5 - 0.93) / 10 ≈ 0.16 s.
        Vector3 scale = new Vector3(2.5f, 2.5f, 1.5f);

        doneMark.localScale = scale;
        doneMark.gameObject.SetActive(true);

        while (doneMark.localScale.x > 0.93f)
        {
            scale.x -= Time.deltaTime * 10;
            scale.y -= Time.deltaTime * 10;

            doneMark.localScale = scale;

            yield return null;
        }

        yield return null;
        // Snaps the stamp to normal size after the frame-rate-dependent overshoot, then redraws
        // the grid so the done marks match the updated data.
        doneMark.localScale = Vector3.one;

        ShowDailyCheck();
    }

    bool IsAbleRefreshMission(int _type)
    {
        // With no cached entries of this type, a reload is always allowed.
        if (VUserManager.Instance.GetAcheiveInfoCount(_type) == 0)
            return true;

        if (NetTimeUtil.Now > missionRefreshDate)
        {
            // Pushes the next allowed reload 500 ms ahead, so tab switches within half a second
            // reuse the cached list.
            missionRefreshDate = NetTimeUtil.Now.AddMilliseconds(500);
            return true;
        }

        return false;
    }

    public void ShowAchieves()
    {
        set_dailyList.gameObject.SetActive(false);
        set_mission.gameObject.SetActive(true);

        List<VPacketAchieveInfo> achieveInfoList = VUserManager.Instance.GetAcheiveInfoList((int)VUserManager.eDailyMissionType.Achieve);

        // If the list is null, the panels are already switched but the rows are not rebound.
        if (achieveInfoList == null)
            return;

        missionWrap.onInitializeItem = SetAchieveItem;
        // Achievements pass Count - 1 as the max index, so 10 entries give 9.
        missionWrap.SetMaxIndex(achieveInfoList.Count - 1);
        // The first draw after a tab change passes false, and later redraws of the same tab, such
        // as after a claim, pass true.
        missionWrap.StartScroll(isContinue);
        isContinue = true;
        timeLabel.gameObject.SetActive(false);
    }

    public void ShowDailyMission()
    {
        set_dailyList.gameObject.SetActive(false);
        set_mission.gameObject.SetActive(true);

        List<VPacketAchieveInfo> achieveInfoList = VUserManager.Instance.GetAcheiveInfoList((int)VUserManager.eDailyMissionType.Daily_Mission);

        if (achieveInfoList == null)
            return;

        missionWrap.onInitializeItem = SetAchieveItem;
        // Daily missions pass Count as the max index. A row past the end of the list is hidden by
        // the range check in SetAchieveItem.
        missionWrap.SetMaxIndex(achieveInfoList.Count);
        missionWrap.StartScroll(isContinue);
        isContinue = true;
        timeLabel.gameObject.SetActive(false);
    }

    IEnumerator CoUpdateTime()
    {
        TimeSpan span = new TimeSpan();
        while (true)
        {
            // Each tick rewrites the label with the hours and minutes until the next reset, using
            // the "timeCount3" format. For example, a gap of 5 h 7 min passes 5 and 7.
            int idx = 1;
            if (currentShowTab == 0)
            {
                idx = 1;
                timeLabel.gameObject.SetActive(true);
                span = VUserManager.Instance.NextDateGap();
                timeLabel.text = string.Format(Localization.Get("timeCount3"), span.Hours, span.Minutes);
            }
            else if (currentShowTab == 1)
            {
                idx = 2;
                timeLabel.gameObject.SetActive(true);
                span = VUserManager.Instance.NextDateGap();
                timeLabel.text = string.Format(Localization.Get("timeCount3"), span.Hours, span.Minutes);
            }
            else
            {
                // When a mission tab is current at tick time, the timer blanks the label, clears
                // its handle and ends. The next ShowDailyCheck then starts a fresh timer.
                timeLabel.text = string.Empty;
                coRoutineUpdateTime = null;
                yield break;
            }

            yield return waitMin;
        }
    }

    /// <summary>
    /// currentOpen is the number of days already received. Slots with an index below it show the
    /// done mark, so 3 marks slots 0, 1 and 2. A value of 0 or less reads the stored count instead.
    /// </summary>
    public void ShowDailyCheck(int currentOpen = 0)
    {
        set_dailyList.gameObject.SetActive(true);
        set_mission.gameObject.SetActive(false);

        timeLabel.gameObject.SetActive(true);

        int idx = 0;
        bool isDone = false;

        if (currentShowTab == 0)
        {
            idx = (int)VUserManager.eDailyValueType.DAILY;
        }
        else if (currentShowTab == 1)
        {
            idx = (int)VUserManager.eDailyValueType.EVENT;
        }
        else
        {
            timeLabel.gameObject.SetActive(false);
            Debug.LogError("current tab index not matched");
            return;
        }

        TimeSpan span = new TimeSpan();
        span = VUserManager.Instance.NextDateGap();
        // The label is filled right away so it does not wait for the timer's first tick.
        timeLabel.text = string.Format(Localization.Get("timeCount3"), span.Hours, span.Minutes);

        if (currentOpen <= 0)
            currentOpen = VUserManager.Instance.GetDailyValueInfo(idx);

        if (coRoutineUpdateTime == null)
        {
            coRoutineUpdateTime = CoUpdateTime();
            StartCoroutine(coRoutineUpdateTime);
        }

        List<VPacketEventReward> checkInfoList = VUserManager.Instance.GetEventList(idx);
        Transform itemListRoot = set_dailyList.GetChild(0).GetChild(0);
        // Walks every slot child rather than the server list. Slots past the list are hidden but
        // still get a positional day number before they are skipped.
        for (int i = 0; i < itemListRoot.childCount; i++)
        {
            Transform item = itemListRoot.GetChild(i);

            if (i < checkInfoList.Count)
            {
                item.gameObject.SetActive(true);
            }
            else
            {
                item.gameObject.SetActive(false);
            }

            UISprite itemIcon = item.GetChild(0).GetComponent<UISprite>();
            UISprite containerIcon = item.GetChild(2).GetComponent<UISprite>();
            UISprite rareIcon = item.GetChild(3).GetComponent<UISprite>();
            UILabel dayCount = item.GetChild(4).GetComponent<UILabel>();
            UILabel rewardCounter = item.GetChild(0).GetChild(0).GetComponent<UILabel>();
            UILabel rewardLabel = item.GetChild(1).GetComponent<UILabel>();

            dayCount.text = (i + 1).ToString();

            if (checkInfoList.Count <= i)
                continue;

            VPacketEventReward info = checkInfoList[i];

            ButtonHelper helper = item.GetComponent<ButtonHelper>();

            // The server's Index replaces the positional day number and is stored on the slot's
            // ButtonHelper, which OnClick_RecvDailyCheck uses to find the reward.
            dayCount.text = info.Index.ToString();
            if (helper != null)
                helper.index = info.Index;

            if (currentOpen > i)
            {
                item.Find("txt_done").gameObject.SetActive(true);
            }
            else
            {
                item.Find("txt_done").gameObject.SetActive(false);
            }

            // The quantity label is shown only for the reward kinds listed below. SetItemIcon then
            // fills the icons and labels for every kind.
            int rewardType = defRewardType.GetType(info.RewardType);

            switch (rewardType)
            {
                case defRewardType.GOLD:
                case defRewardType.PIECE:
                case defRewardType.SHARD:
                case defRewardType.SCROLL:
                case defRewardType.PASSIVE_SKILL:
                case defRewardType.VISION_PIECE:
                case defRewardType.CLASS_WING:
                case defRewardType.SHADOW_PIECE:
                case defRewardType.BOSS_PIECE:
                    rewardLabel.gameObject.SetActive(true);
                    break;

                default:
                    rewardLabel.gameObject.SetActive(false);
                    break;
            }

            VRewardManager.Instance.SetItemIcon(info.RewardType, info.RewardId, info.RewardValue, itemIcon, containerIcon, rareIcon, rewardLabel, rewardCounter);
        }
    }

    /// <summary>
    /// UIWrapContent calls this for each recycled row, and _realIndex is the data index. The list
    /// is fetched again by the current tab's type on every call.
    /// </summary>
    void SetAchieveItem(GameObject _go, int _warpindex, int _realIndex)
    {
        int type = 0;
        if (currentShowTab == 2)
            type = (int)VUserManager.eDailyMissionType.Daily_Mission;
        else if (currentShowTab == 3)
            type = (int)VUserManager.eDailyMissionType.Achieve;

        List<VPacketAchieveInfo> achieveInfoList = VUserManager.Instance.GetAcheiveInfoList(type);

        if (achieveInfoList.Count <= _realIndex)
        {
            _go.SetActive(false);
            return;
        }
        _go.SetActive(true);

        // Row layout by child index: 0 icon, 1 title, 2 description, 3 state label with the
        // requirement label as its child, 4 reward item group, 5 claim button, 6 progress bar.
        UISprite icon = _go.transform.GetChild(0).GetComponent<UISprite>();
        UILabel titleLabel = _go.transform.GetChild(1).GetComponent<UILabel>();
        UILabel descLabel = _go.transform.GetChild(2).GetComponent<UILabel>();
        UILabel stateLabel = _go.transform.GetChild(3).GetComponent<UILabel>();
        UILabel requireLabel = stateLabel.transform.GetChild(0).GetComponent<UILabel>();

        ButtonHelper recvButton = _go.transform.GetChild(5).GetComponent<ButtonHelper>();
        Transform progressBarRoot = _go.transform.GetChild(6);

        Transform itemRoot = _go.transform.GetChild(4);
        UISprite itemIcon = itemRoot.GetChild(0).GetComponent<UISprite>();
        UISprite containerIcon = itemRoot.GetChild(1).GetComponent<UISprite>();
        UISprite rareIcon = itemRoot.GetChild(2).GetComponent<UISprite>();
        UILabel itemDesc = itemRoot.GetChild(3).GetComponent<UILabel>();

        // Reward icons are filled only when rID is set, but the item group is made active in both
        // branches.
        if (!string.IsNullOrEmpty(achieveInfoList[_realIndex].rID))
        {
            itemRoot.gameObject.SetActive(true);
            VRewardManager.Instance.SetItemIcon(achieveInfoList[_realIndex].rType, achieveInfoList[_realIndex].rID, achieveInfoList[_realIndex].rValue, itemIcon, containerIcon, rareIcon, itemDesc);
        }
        else
        {
            itemRoot.gameObject.SetActive(true);
        }

        // The row icon comes from the achievement type table by AssetID. If there is no table
        // entry, the recycled sprite stays as it was.
        T_Achievement_Type achieveResIcon = AssetManager.Instance.achieve_Type.FindID(achieveInfoList[_realIndex].AssetID);
        if (achieveResIcon != null)
            icon.spriteName = achieveResIcon._res_name;

        // If the localized title has a {0} placeholder, it is filled with the entry's Level.
        if (Localization.Get(achieveInfoList[_realIndex].AssetID + "_title").Contains("{0}"))
            titleLabel.text = string.Format(Localization.Get(achieveInfoList[_realIndex].AssetID + "_title"), achieveInfoList[_realIndex].Level);
        else
            titleLabel.text = Localization.Get(achieveInfoList[_realIndex].AssetID + "_title");

        string descOrigin = Localization.Get(achieveInfoList[_realIndex].AssetID + "_achive_desc");
        string descModified = string.Empty;
        // Without a {0} placeholder, descModified stays empty, so an in-progress row shows a blank
        // state label.
        if (!descOrigin.Contains("{0}"))
        {
            // tile set
            if(descOrigin.Contains("zone_name"))
            {
                string sub = Localization.Get(achieveInfoList[_realIndex].AssetID + "_achive_desc");
                // Splits the text around {zone_name} and inserts the tile set name keyed by
                // Require, followed by a rank in parentheses.
                string[] temp = descOrigin.Split(new string[] { "{zone_name}" }, StringSplitOptions.None);

                // Achieve reward
                // 5레벨 전까지 Normal, 5레벨 ~ 10레벨 전까지 Hero, 10레벨 이상 Legend, 15레벨 이상 Hell
                string rankType = string.Empty;
                int rankTemp = achieveInfoList[_realIndex].Level;

                // The rank comes from Level / 5: level 7 is HERO, 12 is LEGEND, 15 to 19 is HELL,
                // and 20 or more falls back to NORMAL.
                switch(rankTemp/5)
                {
                    case 0:
                        rankType = "NORMAL";
                        break;
                    case 1:
                        rankType = "HERO";
                        break;
                    case 2:
                        rankType = "LEGEND";
                        break;
                    case 3:
                        rankType = "HELL";
                        break;
                    default:
                        rankType = "NORMAL";
                        break;
                }

                descLabel.text = temp[0] + Localization.Get("Tile_Set_Name_" + achieveInfoList[_realIndex].Require) 
                    + string.Format("({0})", Localization.Get(rankType))
                    + temp[1];
            }
            // league name
            else if(descOrigin.Contains("{league_name}"))
            {
                string sub = Localization.Get(achieveInfoList[_realIndex].AssetID + "_achive_desc");
                string[] temp = descOrigin.Split(new string[] {"{league_name}"}, StringSplitOptions.None);

                string sub2 = Localization.Get(achieveInfoList[_realIndex].AssetID + "_require_desc");
                // Inserts the league name keyed by Require in place of {league_name}.
                descLabel.text = temp[0] + Localization.Get("challengeLeague_" + achieveInfoList[_realIndex].Require) + temp[1];
            }
        }
        else
        {
            // Progress text in the form "Achieve / Require", for example "3 / 10". The description
            // itself is formatted with Require.
            descModified = string.Format("{0} / {1}"
                                                      , achieveInfoList[_realIndex].Achieve
                                                      , achieveInfoList[_realIndex].Require);
            descLabel.text = string.Format(Localization.Get(achieveInfoList[_realIndex].AssetID + "_achive_desc"), achieveInfoList[_realIndex].Require);
        }

        // Stores the AssetID on the claim button so OnClick_RecvAchieveReward can find this row's
        // entry.
        recvButton.index = achieveInfoList[_realIndex].AssetID;

        // RewardType 0 is in progress, 1 is done but not claimed (claim button shown), and 2 is
        // claimed. Any other value leaves the recycled row's widgets as they were.
        switch (achieveInfoList[_realIndex].RewardType)
        {
            case 0:
                stateLabel.gameObject.SetActive(true);
                stateLabel.text = descModified;
                requireLabel.gameObject.SetActive(true);
                requireLabel.text = Localization.Get(achieveInfoList[_realIndex].AssetID + "_require_desc");
                recvButton.gameObject.SetActive(false);
                progressBarRoot.gameObject.SetActive(true);

                UILabel stateProgress = progressBarRoot.Find("txt_state").GetComponent<UILabel>();
                stateProgress.text = Localization.Get("mission_progressing");

                UIProgressBar prograessBar = progressBarRoot.GetComponent<UIProgressBar>();
                // The bar fills as Achieve / Require, so 3 of 10 gives 0.3.
                prograessBar.value = (float)achieveInfoList[_realIndex].Achieve / (float)achieveInfoList[_realIndex].Require;
                progressBarRoot.GetChild(1).gameObject.SetActive(true);    //frame
                break;

            case 1:
                stateLabel.gameObject.SetActive(true);                
                stateLabel.text = Localization.Get("mission_done");
                requireLabel.gameObject.SetActive(false);
                recvButton.gameObject.SetActive(true);
                progressBarRoot.gameObject.SetActive(false);
                break;

            case 2:
                stateLabel.gameObject.SetActive(false);
                requireLabel.gameObject.SetActive(false);
                recvButton.gameObject.SetActive(false);
                progressBarRoot.gameObject.SetActive(true);
                UILabel currentState = progressBarRoot.Find("txt_state").GetComponent<UILabel>();
                currentState.text = Localization.Get("mission_done");

                progressBarRoot.GetChild(1).gameObject.SetActive(false);    //frame
                break;
        }
    }

    /// <summary>
    /// Opens only an item detail popup for the tapped slot's reward and sends no claim. The reward
    /// is found by the Index stored in ShowDailyCheck, and index 0 is ignored.
    /// </summary>
    void OnClick_RecvDailyCheck()
    {
        int idx = 0;
        if (currentShowTab == 0)
            idx = (int)VUserManager.eDailyValueType.DAILY;
        else if (currentShowTab == 1)
            idx = (int)VUserManager.eDailyValueType.EVENT;

        List<VPacketEventReward> checkInfoList = VUserManager.Instance.GetEventList(idx);

        Transform clickedItem = UIButton.current.transform;
        int selectItemID = clickedItem.GetComponent<ButtonHelper>().index;

        if (selectItemID == 0)
            return;

        // selectItemID 로 보상 정보 가져오기
        VPacketEventReward rewardItem = checkInfoList.Find(m => m.Index == selectItemID);

        if (rewardItem != null)
        {
            ItemPopupManager.Instance.StartPopupAsset(0, rewardItem.RewardType, rewardItem.RewardId
                                                                                            , rewardItem.RewardValue, false);
        }
    }

    void OnClick_RecvAchieveReward()
    {
        ButtonHelper helper = UIButton.current.transform.GetComponent<ButtonHelper>();

        if (helper == null)
        {
            Debug.LogError("Not found button helper");
            return;
        }

        int type = 0;
        if (currentShowTab == 2)
            type = (int)VUserManager.eDailyMissionType.Daily_Mission;
        else if (currentShowTab == 3)
            type = (int)VUserManager.eDailyMissionType.Achieve;

        List<VPacketAchieveInfo> achieveInfoList = VUserManager.Instance.GetAcheiveInfoList(type);
        // Finds the entry by the AssetID that SetAchieveItem stored on the clicked button.
        VPacketAchieveInfo selectItem = achieveInfoList.Find(m => m.AssetID == helper.index);

        if (selectItem == null)
            return;

        // Only entries whose RewardType equals NEW can be claimed. Other states return without
        // sending anything.
        if (selectItem.RewardType != (int)VUserManager.eEventReceiveType.NEW)
            return;

        CUserRewardPacket sendPacket = new CUserRewardPacket();
        if (currentShowTab == 2)
            sendPacket.reqType = (int)VUserManager.eEventRewardType.RECV_DailyMission;
        else if (currentShowTab == 3)
            sendPacket.reqType = (int)VUserManager.eEventRewardType.RECV_Achievement;
        else
        {
            Debug.LogError("not achieve reward recev type");
            return;
        }

        // The server identifies the claimed entry by its AssetID, sent as a string.
        sendPacket.paramStr = selectItem.AssetID.ToString();

        VRewardManager.Instance.SendRequest(sendPacket, (_netPackage) =>
        {
            int tabType = 0;
            Action doneAct = null;
            switch (currentShowTab)
            {
                case 0:
                case 1:
                    break;
                case 2:
                    tabType = (int)VUserManager.eDailyMissionType.Daily_Mission;
                    doneAct = ShowDailyMission;
                    break;

                case 3:
                    tabType = (int)VUserManager.eDailyMissionType.Achieve;
                    doneAct = ShowAchieves;
                    break;
            }

            // On success the tab's achievement info is reloaded from the server before redrawing.
            // On an attendance tab this sends type 0 and does no redraw.
            VRecvUser.ReqLoadAchieveInfo(tabType, 0, (_package) =>
            {
                UIRefreshManager.Instance.ShowNewIcon_Achieve(false);
                // refresh item 
                if (doneAct != null)
                    doneAct();
            });

        }, (_netPackage) =>
        {
            // On failure the current tab is redrawn from the cached data.
            switch (currentShowTab)
            {
                case 0:
                case 1:
                    ShowDailyCheck();
                    break;

                case 2:
                    ShowDailyMission();
                    break;

                case 3:
                    ShowAchieves();
                    break;
            }
        });
    }

    public void ShowEvents_1()
    {
        
    }

    public void ShowEvents_2()
    {
        
    }
}
