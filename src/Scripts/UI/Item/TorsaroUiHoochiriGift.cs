/*
 * Runs the Hoochiri gift panel, whose four rewards are claimed in order, each after timeGap has
 * passed on the relay timer. Awake builds four slots from bt_item. OnStartUI hides them, requests
 * event info and loads the claimed count from VGSaveData. ShowUI takes the event data, fills the
 * slots and starts a refresh every 10 s. GetReward checks the elapsed time, the claim order and
 * the reward before sending a request. Its callback stores the new claimed count, resets the relay
 * timer and refreshes the bar and the slots.
 */
using System.Collections;
using UnityEngine;
using VGameData;
using VNetwork;
using HFramework;
using HFramework.Net;

public class UI_HoochiriGift : MonoBehaviour
{
    public GameObject bt_item;

    /// <summary>
    /// A single 10 s wait, reused by every pass of TimeFlow_Coroutine.
    /// </summary>
    WaitForSeconds wait;
    public Transform set_item;

    /// <summary>
    /// Number of rewards already claimed, saved under RelayRewardCnt. Slot i (counting from 0)
    /// shows as claimed when i &lt; relayRewardCnt.
    /// </summary>
    int relayRewardCnt;
    VPacketRelayEventInfo relayEvent;
    Coroutine coTimeFlow;

    public UILabel lb_remainTime;

    /// <summary>
    /// Time needed for each reward. It is 30 until ShowUI replaces it with _reward_need_time.
    /// </summary>
    int timeGap = 30;

    void Awake()
    {
        for (int i = 0; i < 4; i++)
        {
            Transform trItem = NGUITools.AddChild(set_item.gameObject, bt_item).transform;
            trItem.localPosition = GameManager.Instance.SetIconArrayPosX(4, i, 160);
            Transform btn = trItem.Find("bt_receive");
            // Buttons carry the indices 1 to 4, which GetReward compares with relayRewardCnt.
            btn.GetComponent<ButtonHelper>().index = i + 1;
            EventDelegate.Add(btn.GetComponent<UIButton>().onClick, GetReward);
        }
        wait = new WaitForSeconds(10f);
    }

    void OnStartUI()
    {
        for (int i = 0; i < set_item.childCount; i++)
        {
            Transform trItem = set_item.GetChild(i);
            trItem.gameObject.SetActive(false);
        }

        VRecvUser.ReqLoadEventInfo(3, 0);
        relayRewardCnt = ObjectExtend.ToInt(VGSaveData.Get("RelayRewardCnt", 0));
    }

    void GetReward()
    {
        int index = UIButton.current.GetComponent<ButtonHelper>().index;
        int relayFlow = VNetManager.Instance.m_Game.GetRelayTimeFlow();
        // While less than timeGap has passed since the relay timer was last reset, the claim is
        // refused with an error popup.
        if (timeGap > relayFlow)
        {
            CommonPopupManager.Instance.SimpleError("error_relayTime");
            return;
        }

        // Returns with no message when the index is below relayRewardCnt. RefreshGetCount also
        // hides the buttons of claimed slots.
        if (index < relayRewardCnt)
            return;

        if (relayEvent == null)
            return;

        // Checks the pressed slot's reward with VRewardManager.IsValid. A failed check stops the
        // claim with no message.
        switch (index)
        {
            case 1:
                if (!HFramework.Singleton<VRewardManager>.Instance.IsValid(defRewardType.GetType(relayEvent._reward_type_1), relayEvent._reward_ID_1, relayEvent._reward_value_1))
                    return;
                break;
            case 2:
                if (!HFramework.Singleton<VRewardManager>.Instance.IsValid(defRewardType.GetType(relayEvent._reward_type_2), relayEvent._reward_ID_2, relayEvent._reward_value_2))
                    return;
                break;
            case 3:
                if (!HFramework.Singleton<VRewardManager>.Instance.IsValid(defRewardType.GetType(relayEvent._reward_type_3), relayEvent._reward_ID_3, relayEvent._reward_value_3))
                    return;
                break;
            case 4:
                if (!HFramework.Singleton<VRewardManager>.Instance.IsValid(defRewardType.GetType(relayEvent._reward_type_4), relayEvent._reward_ID_4, relayEvent._reward_value_4))
                    return;
                break;
        }

        // The request carries only reqType 66, not the slot index. The reply's resultStr1 supplies
        // the new claimed count.
        CUserRewardPacket info = new CUserRewardPacket();
        info.reqType = 66;

        HFramework.Singleton<VRewardManager>.Instance.SendRequest(info, (package) =>
        {
            ActionResult result = package.GetResponseData();
            int reqType = result.Get<int>("ReqType");
            string json = result.Get<string>("RewardJson");
            CUserRewardPacket _user = MathUtils.ParseJson<CUserRewardPacket>(json);

            relayRewardCnt = ObjectExtend.ToInt(_user.resultStr1);
            VGSaveData.Set("RelayRewardCnt", relayRewardCnt);
            // Resets the relay timer so the next slot needs a fresh timeGap.
            VNetManager.Instance.m_Game.SetRelayTimeInit();
            RefreshTimeFlow();
            RefreshGetCount();

            // After the fourth claim, UIRefreshManager is told the gift is finished. Otherwise it
            // is told to count the next timeGap.
            if (relayRewardCnt >= 4)
            {
                UIRefreshManager.Instance.FinishHoochiriGift();
            }
            else
                UIRefreshManager.Instance.RefreshHoochiriTime(timeGap);
        });
    }

    public void ShowUI(VPacketRelayEventInfo _relayEvent)
    {
        // Null event data changes nothing and leaves any earlier slots and loop as they were.
        if (_relayEvent == null)
        {
            return;
        }
        relayEvent = _relayEvent;

        string[] iconArray = new string[4] {
            HFramework.Singleton<VRewardManager>.Instance.GetIconName(_relayEvent._reward_type_1, _relayEvent._reward_ID_1),
            HFramework.Singleton<VRewardManager>.Instance.GetIconName(_relayEvent._reward_type_2, _relayEvent._reward_ID_2),
            HFramework.Singleton<VRewardManager>.Instance.GetIconName(_relayEvent._reward_type_3, _relayEvent._reward_ID_3),
            HFramework.Singleton<VRewardManager>.Instance.GetIconName(_relayEvent._reward_type_4, _relayEvent._reward_ID_4)
        };

        string[] nameArray = new string[4] {
            HFramework.Singleton<VRewardManager>.Instance.GetName(_relayEvent._reward_type_1, _relayEvent._reward_ID_1),
            HFramework.Singleton<VRewardManager>.Instance.GetName(_relayEvent._reward_type_2, _relayEvent._reward_ID_2),
            HFramework.Singleton<VRewardManager>.Instance.GetName(_relayEvent._reward_type_3, _relayEvent._reward_ID_3),
            HFramework.Singleton<VRewardManager>.Instance.GetName(_relayEvent._reward_type_4, _relayEvent._reward_ID_4)
        };

        int[] countArray = new int[4] { _relayEvent._reward_value_1, _relayEvent._reward_value_2, _relayEvent._reward_value_3, _relayEvent._reward_value_4 };

        timeGap = _relayEvent._reward_need_time;
        for (int i = 0; i < 4; i++)
        {
            Transform trItem = set_item.GetChild(i);
            trItem.gameObject.SetActive(true);
            trItem.GetChild(0).GetComponent<UISprite>().spriteName = iconArray[i];
            trItem.GetChild(1).GetComponent<UILabel>().text = nameArray[i];
            trItem.GetChild(2).GetComponent<UILabel>().text = countArray[i].ToString();
            // Slot labels show the total time to reach each slot. For example, a timeGap of 30
            // gives 30, 60, 90 and 120 through the timeCount7 format.
            int minute = timeGap * (i + 1);
            trItem.GetChild(3).GetComponent<UILabel>().text = string.Format(Localization.Get("timeCount7"), minute);
        }

        // Stops any earlier refresh loop so repeated ShowUI calls keep a single loop.
        if (coTimeFlow != null)
            StopCoroutine(coTimeFlow);
        coTimeFlow = StartCoroutine(TimeFlow_Coroutine());

        RefreshGetCount();
    }

    IEnumerator TimeFlow_Coroutine()
    {
        while (true)
        {
            RefreshTimeFlow();
            yield return wait;
        }
    }

    void RefreshTimeFlow()
    {
        int relayFlow = VNetManager.Instance.m_Game.GetRelayTimeFlow();

        // Each claimed reward fills a quarter of the bar, and elapsed time adds flow / (timeGap *
        // 4), capped at the end of the next quarter. For example, with 1 claimed and timeGap 30, a
        // flow of 15 gives 0.25 + 15/120 = 0.375, and a flow of 60 is capped at 0.5.
        float progress = relayRewardCnt * 0.25f + (float)relayFlow / ((float)timeGap * 4f);
        progress = Mathf.Min(progress, (relayRewardCnt + 1) * 0.25f);
        transform.GetChild(1).GetComponent<UIProgressBar>().value = progress;

        // Remaining time never shows below 0.
        int remainTime = Mathf.Max(timeGap - relayFlow, 0);
        transform.Find("num_time").GetComponent<UILabel>().text = remainTime.ToString();

        var nextDate = HFramework.Singleton<VUserManager>.Instance.NextDateGap();
        lb_remainTime.text = string.Format(Localization.Get("timeCount3"), nextDate.Hours, nextDate.Minutes);

        // Once the time is up, set_current marks slot relayRewardCnt as ready. With all four
        // claimed, getIndex is 4 and no slot is marked.
        int getIndex = -1;
        if (relayFlow >= timeGap)
            getIndex = relayRewardCnt;
        for (int i = 0; i < 4; i++)
        {
            Transform trItem = set_item.GetChild(i);
            Transform setCurrent = trItem.Find("set_current");
            if (getIndex == i)
                setCurrent.gameObject.SetActive(true);
            else
                setCurrent.gameObject.SetActive(false);
        }
    }

    void RefreshGetCount()
    {
        for (int i = 0; i < 4; i++)
        {
            Transform trItem = set_item.GetChild(i);
            Transform setComplete = trItem.Find("set_complete");
            Transform button = trItem.Find("bt_receive");
            // Claimed slots get a cyan point, a hidden button and the complete mark. Unclaimed
            // slots get a dark red point and a visible button.
            if (relayRewardCnt > i)
            {
                trItem.Find("point").GetComponent<UISprite>().color = Color.cyan;
                button.gameObject.SetActive(false);
                setComplete.gameObject.SetActive(true);
            }
            else
            {
                trItem.Find("point").GetComponent<UISprite>().color = new Color(0.36f, 0f, 0f);
                button.gameObject.SetActive(true);
                setComplete.gameObject.SetActive(false);
            }
        }
    }
}
