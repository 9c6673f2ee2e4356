using HFramework;
using UnityEngine;
using VGameData;
using Xunit;

// The mail box, the event board (daily check, achievements) and the coupon popup, from the lobby with the player's taps.
public class MailTests : System.IDisposable
{
    readonly GameRun run = new GameRun();
    public void Dispose() { run.Dispose(); }

    /// <summary>A new user past the tutorial back in the lobby: the story's end saved as the game saves its columns
    /// (1302), the game started again on this device, the shop it opens at the day's first start closed.</summary>
    void ToLobbyPastTutorial()
    {
        run.ToLobbyWithUser();
        VUserManager.Instance.m_userInfo.m_Data.m_scenarioID = 3;   // the chapter after the tutorial's (UI_Create's skip)
        VUserManager.Instance.NetSaveCommand(1, "ScenarioID");
        GameRun.RunFrames(3);
        UserRun.StartAgain(run);
        GameRun.RunUntil(() => VMailManager.Instance.IsLoaded(), "the mail box loaded");
        GameRun.Tap("bt_close");
        GameRun.RunUntil(() => GameRun.Find("set_topMenu(Clone)") != null, "the lobby's menu");
    }

    static Transform TopMenu(int index) => GameRun.Find("set_topMenu(Clone)").GetChild(index);

    // The lobby loads the mail box (1210) and marks its button; the box lists the new user's mail.
    [Fact]
    public void TheLobbyMarksNewMailAndTheBoxListsIt()
    {
        ToLobbyPastTutorial();
        Transform mail = UIRefreshManager.Instance.GetButton_Mail();
        Assert.True(mail.Find("icon_new").gameObject.activeSelf);
        Assert.Equal(VMailManager.Instance.GetCount(), VUserManager.Instance.GetMailCount());   // the load's count (1202)

        GameRun.Tap(mail);
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.MailBox) && GameRun.Find("bt_receive") != null, "the mail box's list");
        Assert.Equal(VMailManager.Instance.GetCount().ToString(), GameRun.Find("num_mailCount").GetComponent<UILabel>().text);
        VPacketMailInfo welcome = VMailManager.Instance.m_mailList.Find(m => m.MailType == defMailType.TutorialReward);
        Assert.Equal("HP_POTION_1", welcome.ItemCode);

        GameRun.Tap("bt_shopMail");                 // the shop's mails: none
        Assert.Equal("emptyMail", GameRun.Find("txt_guide").GetComponent<UILabel>().text);
    }

    // The coupon popup from the option's sub menu answers as the game has it: no coupon is taken.
    [Fact]
    public void TheCouponPopupAnswersNoCoupon()
    {
        ToLobbyPastTutorial();
        GameRun.Tap(TopMenu(0));
        GameRun.Tap("bt_coupon");
        Assert.True(GameRun.IsOpen(eGUISetID.Popup_Coupon));
        GameRun.Tap("bt_enter");
        Assert.Equal("error_coupon1", CommonPopupManager.Instance.CurrentPopup.message);
    }
}
