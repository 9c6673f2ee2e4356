using HFramework;
using UnityEngine;
using VGameData;
using Xunit;

// The mail box, the event board (daily check, daily missions, achievements) and the coupon popup, from the lobby with
// the player's taps.
public class MailTests : System.IDisposable
{
    readonly GameRun run = new GameRun();
    public void Dispose() { run.Dispose(); }

    static Transform TopMenu(int index) => GameRun.Find("set_topMenu(Clone)").GetChild(index);
    /// <summary>
    /// activeSelf, not activeInHierarchy: the mark counts as set on its own object even when a
    /// parent is hidden.
    /// </summary>
    static bool Marked(Transform button) => button.Find("icon_new").gameObject.activeSelf;

    /// <summary>The shown mail of that ID (its item's ButtonHelper_Long).</summary>
    static Transform Mail(long id) => System.Array.Find(GameRun.Find("set_list").GetComponentsInChildren<ButtonHelper_Long>(), m => m.index == id).transform;

    /// <summary>Whether the shown check day (its item's ButtonHelper) is stamped done.</summary>
    static bool Stamped(int day) =>
        System.Array.Find(GameRun.Find("set_dailyList").GetComponentsInChildren<ButtonHelper>(), d => d.index == day).transform.Find("txt_done").gameObject.activeSelf;

    /// <summary>The board opened from the top menu, its tab tapped (2 the daily missions, 3 the achievements), the first ready
    /// one's button tapped twice before the answer (the second refused: taken), until its reward is in; that one as it stood.</summary>
    static VPacketAchieveInfo TakeTheReadyOne(int tab, VUserManager.eDailyMissionType list)
    {
        GameRun.Tap(TopMenu(3));
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.EventBoard), "the event board");
        GameRun.Tap(GameRun.Find("tabs").GetChild(tab));
        // Waits for a button named bt, so the tab must list at least one ready entry.
        GameRun.RunUntil(() => GameRun.Find("bt") != null, "a ready one");
        // RewardType 1 marks a ready entry. Once taken and moved on, the entry shows 0.
        VPacketAchieveInfo ready = VUserManager.Instance.GetAcheiveInfoList((int)list).Find(a => a.RewardType == 1);
        Transform take = GameRun.Find("bt");
        // The first bt shown must belong to that entry: its ButtonHelper index is the AssetID.
        Assert.Equal(ready.AssetID, take.GetComponent<ButtonHelper>().index);
        GameRun.Tap(take);
        // A second tap before the answer is refused, so nothing is given twice.
        GameRun.Tap(take);
        // Ends only when no bt shows at all, so the user must hold a single ready entry in that
        // tab.
        GameRun.RunUntil(() => GameRun.Find("bt") == null, "the reward taken");
        return ready;
    }

    // The lobby loads the box (1210) and marks its button; a mail taken (1310) gives its item to the user and is gone,
    // once however often its button is tapped; "take all" takes the rest; the mark goes with the last mail.
    [Fact]
    public void TakingAMailGivesItsItemAndTheMailIsGone()
    {
        run.ToLobbyWithUser().StartAgain();
        Transform mail = UIRefreshManager.Instance.GetButton_Mail();
        GameRun.RunUntil(() => Marked(mail), "the lobby's mail mark");
        // The box's count matches the user's mail count from the load.
        Assert.Equal(VMailManager.Instance.GetCount(), VUserManager.Instance.GetMailCount());   // the load's count (1202)

        GameRun.Tap(mail);
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.MailBox) && GameRun.Find("bt_receive") != null, "the mail box's list");
        VPacketMailInfo welcome = VMailManager.Instance.m_mailList.Find(m => m.MailType == defMailType.TutorialReward);
        Transform take = Mail(welcome.uID).Find("bt_receive");
        GameRun.Tap(take);
        GameRun.Tap(take);                          // again before the answer: the server has no such mail any more
        GameRun.RunUntil(() => VMailManager.Instance.FindMail(welcome.uID) == null, "the mail taken");
        GameRun.RunFrames(5);
        // Equal to the mail's count, so the user must have held none of that item before taking
        // the mail.
        Assert.Equal(welcome.ItemCount, VItemManager.Instance.GetItemCount(1, welcome.ItemCode));   // in the bag (InvenType_Bag)

        GameRun.Tap("bt_allread");
        GameRun.RunUntil(() => VMailManager.Instance.GetCount() == 0, "every mail taken");
        Assert.Equal("0", GameRun.Find("num_mailCount").GetComponent<UILabel>().text);
        GameRun.Tap("bt_close");
        GameRun.RunUntil(() => !Marked(mail), "the mark gone");
    }

    // The events come with the user's load (1214, 1215, 1224: the soul search's rate-up event is on). The lobby's first
    // start of the day opens the board, which takes the day's check (1400): its reward comes by mail, the day is
    // stamped; a start again the same day takes nothing more (1215: taken today).
    [Fact]
    public void TheDailyCheckIsTakenOnceADayAndItsRewardComesByMail()
    {
        run.ToLobbyWithUser().StartAgain();
        Assert.True(UIRefreshManager.Instance.GetSoulRateUpEventOn());
        GameRun.Tap(TopMenu(3));
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.EventBoard) && Stamped(1), "the board's first day stamped");
        // Only the first day is stamped: one check a day.
        Assert.False(Stamped(2));

        run.StartAgain();
        // The first day's reward arrives as exactly one mail.
        Assert.Single(VMailManager.Instance.m_mailList.FindAll(m => m.MailType == defMailType.DailyAttend));
        GameRun.Tap(TopMenu(3));
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.EventBoard), "the event board again");
        GameRun.RunFrames(5);
        // The daily value is still 1 after the second start.
        Assert.Equal(1, VUserManager.Instance.GetDailyValueInfo((int)VUserManager.eDailyValueType.DAILY));
        Assert.True(Stamped(1));
        Assert.False(Stamped(2));
        // Still one DailyAttend mail: the second start took no check.
        Assert.Single(VMailManager.Instance.m_mailList.FindAll(m => m.MailType == defMailType.DailyAttend));
    }

    // The event check (the board's second tab) is taken by the player's tap; its mail comes with the box as the mail
    // button opens it (1210), the others kept.
    [Fact]
    public void TheEventChecksMailComesWithTheBox()
    {
        run.ToLobbyWithUser().StartAgain();
        int had = VMailManager.Instance.GetCount();
        GameRun.Tap(TopMenu(3));
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.EventBoard), "the event board");
        GameRun.Tap(GameRun.Find("tabs").GetChild(1));
        GameRun.RunUntil(() => Stamped(1), "the event's first day taken");
        GameRun.Tap("bt_close");
        GameRun.Tap(UIRefreshManager.Instance.GetButton_Mail());
        // Waits for more mail than before the check. After three more frames, exactly one more is
        // asserted.
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.MailBox) && VMailManager.Instance.GetCount() > had, "the box with the event's mail");
        GameRun.RunFrames(3);
        Assert.Equal(had + 1, VMailManager.Instance.GetCount());
        // The event's mail is SpecialAttend, not DailyAttend.
        Assert.Single(VMailManager.Instance.m_mailList.FindAll(m => m.MailType == defMailType.SpecialAttend));
    }

    // The lobby marks a ready achievement (1213); its reward is taken once (1400), a second tap before the list is
    // refreshed is refused, and the achievement moves to its next level.
    [Fact]
    public void AnAchievementsRewardIsTakenOnce()
    {
        run.ToLobbyWithUser().StartAgain();
        GameRun.RunUntil(() => Marked(TopMenu(3)), "the lobby's achievement mark");
        int gems = VUserManager.Instance.GetGem();

        VPacketAchieveInfo gold = TakeTheReadyOne(3, VUserManager.eDailyMissionType.Achieve);
        // The achievement's rValue arrives as gems.
        Assert.Equal(gems + gold.rValue, VUserManager.Instance.GetGem());
        VPacketAchieveInfo next = VUserManager.Instance.GetAcheiveInfoList((int)VUserManager.eDailyMissionType.Achieve).Find(a => a.AssetID == gold.AssetID);
        Assert.Equal(gold.Level + 1, next.Level);
        // The next level is not ready yet: RewardType 0.
        Assert.Equal(0, next.RewardType);
    }

    // The board's daily missions tab lists the day's missions (1213); a ready one's reward is taken (1400) and it shows
    // done; a second tap before the list is refreshed is refused (taken today).
    [Fact]
    public void ADailyMissionsRewardIsTakenOnceADay()
    {
        run.ToLobbyWithUser().StartAgain();
        int gold = VUserManager.Instance.GetGold();
        VPacketAchieveInfo ready = TakeTheReadyOne(2, VUserManager.eDailyMissionType.Daily_Mission);
        Assert.Equal(gold + ready.rValue, VUserManager.Instance.GetGold());
        // includeInactive is true because a done mission's take button may be hidden. Its parent
        // is the mission's row.
        Transform done = System.Array.Find(GameRun.Find("set_mission").GetComponentsInChildren<ButtonHelper>(true), b => b.index == ready.AssetID)
            .transform.parent;
        Assert.Equal("mission_done", done.Find("progress/txt_state").GetComponent<UILabel>().text);
    }

    // The coupon popup from the option's sub menu answers as the game has it: no coupon is taken.
    [Fact]
    public void TheCouponPopupAnswersNoCoupon()
    {
        run.ToLobbyWithUser().StartAgain();
        GameRun.Tap(TopMenu(0));
        GameRun.Tap("bt_coupon");
        Assert.True(GameRun.IsOpen(eGUISetID.Popup_Coupon));
        GameRun.Tap("bt_enter");
        // With nothing typed, the answer is error_coupon1.
        Assert.Equal("error_coupon1", CommonPopupManager.Instance.CurrentPopup.message);
    }
}
