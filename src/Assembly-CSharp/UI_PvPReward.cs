/*
 * Builds a scrollable PvP reward table from two data tables and shows it under three tabs. Awake
 * creates eight pooled rows in a wrap content, registers SetItemData as the row filler, and
 * converts league rows (in reverse order) and ranking rows into RewardItem lists. SetTabIndex
 * sizes the scroll to the list for the chosen tab and restarts it. The wrap content then calls
 * SetItemData for each visible row, which turns on the child panel matching the tab and fills in
 * the range and reward labels. Tab 0 reads ranking rewards, while tabs 1 and 2 both read the
 * league list: tab 1 shows the reward value and tab 2 the coin amount.
 */
using UnityEngine;
using System.Collections.Generic;
using VGameData;
using GameAsset;
using HFramework;

public class UI_PvPReward : MonoBehaviour
{
    /// <summary>
    /// One row of either table. For league rows, min and max hold the LP bounds and coin is filled
    /// in. For ranking rows, min and max hold the rank bounds and coin stays 0.
    /// </summary>
    private class RewardItem
    {
        public string type { get; set; }
        public int ID { get; set; }
        public int value { get; set; }
        public int min { get; set; }
        public int max { get; set; }
        public int coin { get; set; }
    }

    public GameObject rewardItem;

    private UIWrapContent wrapContent;
    private int selectIndex = 0;

    private List<RewardItem> leagueReward = new List<RewardItem>();
    private List<RewardItem> rankRewards = new List<RewardItem>();

    void Awake()
    {
        Transform cachedTransform = transform;
        wrapContent = cachedTransform.GetChild(0).GetChild(0).GetChild(0).GetComponent<UIWrapContent>();

        // Only eight row objects exist, and the wrap content reuses them while scrolling, so the
        // lists can be longer than eight.
        for (int index = 0; index < 8; index++)
        {
            Transform item = NGUITools.AddChild(wrapContent.gameObject, rewardItem).transform;
        }

        wrapContent.InitScroll();
        // The wrap content passes realIndex as the position in whichever list the current tab
        // sizes it to.
        wrapContent.onInitializeItem = SetItemData;

        List<T_PVP_League> leagues = AssetManager.Instance.pvp_League_info.GetList();
        // Walks the league table backwards, so leagueReward[0] is the table's last league.
        // SetItemData undoes this with Count - realIndex: with 5 leagues, realIndex 0 gives the
        // key "challengeLeague_5".
        for (int index = leagues.Count - 1; index >= 0; index--)
        {
            var info = new RewardItem();
            info.ID = leagues[index]._weekly_reward_ID.ToInt();
            info.type = leagues[index]._weekly_reward_type;
            info.value = ((object)leagues[index]._weekly_reward_value).ToInt();
            info.min = leagues[index]._LP_min;
            info.max = leagues[index]._LP_max;
            info.coin = leagues[index]._reward_vampire_coin;
            leagueReward.Add(info);
        }

        List<T_PVP_Ranking_Reward> ranks = AssetManager.Instance.pvp_ranking_info.GetList();
        for (int index = 0; index < ranks.Count; index++)
        {
            var info = new RewardItem();
            info.ID = ranks[index].ID;
            info.type = ranks[index]._weekly_reward_type;
            info.value = ((object)ranks[index]._weekly_reward_value).ToInt();
            info.min = ranks[index]._ranking_min;
            info.max = ranks[index]._ranking_max;
            rankRewards.Add(info);
        }
    }

    void OnStartUI()
    {
        SetTabIndex(selectIndex);
    }

    // UI Event
    public void OnClick_Tab()
    {
        int index = UIButton.current.GetComponent<ButtonHelper>().index;
        SetTabIndex(index);
    }

    // UI Init
    public void SetTabIndex(int _index)
    {
        selectIndex = _index;

        // Tabs 1 and 2 share leagueReward and differ only in which field SetItemData shows. Any
        // other index sizes the scroll to zero rows.
        switch (selectIndex)
        {
            case 0:
                wrapContent.SetMaxIndex(rankRewards.Count);
                break;

            case 1:
                wrapContent.SetMaxIndex(leagueReward.Count);
                break;

            case 2:
                wrapContent.SetMaxIndex(leagueReward.Count);
                break;

            default:
                wrapContent.SetMaxIndex(0);
                break;
        }

        wrapContent.StartScroll();
    }

    // UI Event
    public void SetItemData(GameObject go, int wrapIndex, int realIndex)
    {
        RewardItem info = null;
        Transform cachedTransform = null;
        int value = 0;

        // Each row prefab has three panels, one per tab. Only the panel whose position equals
        // selectIndex stays active.
        for (int index = 0; index < 3; index++)
        {
            Transform child = go.transform.GetChild(index);

            if (index == selectIndex)
            {
                child.gameObject.SetActive(true);
            }
            else
            {
                child.gameObject.SetActive(false);
            }
        }

        switch (selectIndex)
        {
            case 0:
                // A row past the end of the list returns here, so its labels are not rewritten.
                if (rankRewards.Count <= realIndex)
                    return;

                info = rankRewards[realIndex];
                cachedTransform = go.transform.GetChild(0);
                value = info.value;
                break;

            case 1:
                if (leagueReward.Count <= realIndex)
                    return;

                info = leagueReward[realIndex];
                cachedTransform = go.transform.GetChild(1);

                UILabel lbl_league = cachedTransform.GetChild(2).GetComponent<UILabel>();
                UISprite icon_league = cachedTransform.GetChild(2).GetChild(0).GetComponent<UISprite>();
                // The league icon is picked by the row position in the reversed list, not by table
                // ID.
                icon_league.spriteName = VPvPManager.Instance.GetLeagueSpriteName(realIndex);
                lbl_league.text = Localization.Get("challengeLeague_" + (leagueReward.Count - realIndex));
                
                value = info.value;
                break;

            case 2:
                if (leagueReward.Count <= realIndex)
                    return;

                info = leagueReward[realIndex];
                cachedTransform = go.transform.GetChild(2);

                UILabel lbl_point = cachedTransform.GetChild(2).GetComponent<UILabel>();
                UISprite icon_point = cachedTransform.GetChild(2).GetChild(0).GetComponent<UISprite>();
                icon_point.spriteName = VPvPManager.Instance.GetLeagueSpriteName(realIndex);
                lbl_point.text = Localization.Get("challengeLeague_" + (leagueReward.Count - realIndex));

                // The points tab shows the league's coin reward instead of the item value.
                value = info.coin;
                break;
        }

        UILabel lbl_rank = cachedTransform.GetChild(0).GetComponent<UILabel>();
        UILabel lbl_reward = cachedTransform.GetChild(1).GetComponent<UILabel>();

        // Only a 1-to-1 range collapses to a single number. Min 2 and max 10 print "2 ~ 10", and
        // even 5..5 prints "5 ~ 5".
        if (info.min == 1 && info.max == 1)
        {
            lbl_rank.text = string.Format("{0}", info.min);
        }
        else
        {
            lbl_rank.text = string.Format("{0} ~ {1}", info.min, info.max);
        }
        lbl_reward.text = value.ToString();
    }
}
