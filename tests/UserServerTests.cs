using System.Linq;
using HFramework.Net;
using UnityEngine;
using VGameData;
using Xunit;

// The stand-in server keeps the user's game: a new guest's user made on the nickname screen (1101) and loaded (1102:
// the pushed loads fill the managers), loaded back at a second login with a save kept; the game's own data (src/Data).
public class UserServerTests : System.IDisposable
{
    readonly GameRun run = new GameRun();
    public void Dispose() { run.Dispose(); }

    [Fact]
    public void NewUserIsMadeOnTheNicknameScreenAndLoadedWithItsMainCharacter()
    {
        run.ToLobby();
        UserRun.OpenNicknameScreen();
        GameRun.Tap("bt_woman");
        GameRun.Tap("bt_create");                  // no name typed: nothing is sent, the screen stays
        Assert.True(GameRun.IsOpen(eGUISetID.CreatNick));

        UserRun.NewUser("Hero", 1);

        Assert.True(VAccountManager.Instance.IsLoadCharacter());
        VPlayerUnit main = VPlayerManager.Instance.m_UnitList.Single();
        Assert.Equal(100001, main.m_Data.m_assetID);
        Assert.Equal(main.GetMaxHP(), main.GetHP());   // at full health as the client reckons it
        Assert.Equal(main.GetMaxMP(), main.GetMP());
        Assert.Equal(VGConfig.Instance.Get("NewGame_Gold", 0).ToString(), VUserManager.Instance.GetGold().ToString());
        Assert.Equal(main.GetUniqID(), VPlayerManager.Instance.m_partyDeck.FindPlayerDeck(1, 1).m_Data.m_idList[0]);
    }

    [Fact]
    public void SecondLoginLoadsTheUserBackWithItsSavedDeck()
    {
        run.ToLobby();
        UserRun.OpenNicknameScreen();
        UserRun.NewUser("Heroine", 0);
        long unit = VPlayerManager.Instance.m_UnitList.Single().GetUniqID();
        VPlayerPartyDeck decks = VPlayerManager.Instance.m_partyDeck;
        decks.Deck_RemovePlayer(2, 1, unit, true);   // saved (1305): the second deck without the main character
        VDataPlayerDeck stranger = new VDataPlayerDeck(1, 1, 4, 1);
        stranger.m_idList[0] = 12345;
        decks.NetSaveData(stranger);                 // a unit the user has not: refused, the first deck stays

        UserRun.StartAgain(run);

        Assert.True(VAccountManager.Instance.IsLoadCharacter());
        Assert.Equal(unit, VPlayerManager.Instance.m_UnitList.Single().GetUniqID());
        Assert.Equal("Heroine", VUserManager.Instance.GetNickName());
        Assert.Equal(unit, decks.FindPlayerDeck(1, 1).m_Data.m_idList[0]);
        Assert.DoesNotContain(unit, decks.FindPlayerDeck(2, 1).m_Data.m_idList);
    }
}

/// <summary>A game user made and loaded again, as a player does it.</summary>
static class UserRun
{
    /// <summary>The nickname screen as the lobby opens it (UI_Camp.Start): its Done starts the new game in the camp.</summary>
    public static void OpenNicknameScreen()
    {
        UI_Create create = UI_Control.Instance.UIOn_CreatNick(false);
        create.Done = (name, sexType) =>
        {
            VUserManager.Instance.NewGameData(name, sexType, false);
            GameManager.Instance.MoveScene("Camp");
        };
        GameRun.RunFrames(2);
    }

    /// <summary>The name typed and created on the open screen, then frames until the user's load (1102) is done.</summary>
    public static void NewUser(string nickname, int sex)
    {
        GameRun.CreateOnNicknameScreen(nickname, sex);
        WaitLoaded("the new user loaded");
    }

    /// <summary>Once the game's requests are answered, the game starts again on this device with its local save data
    /// gone (the device's account kept, as the game's own DeleteAll_SaveData keeps it), the server still running:
    /// "press to start", the login, the user's load.</summary>
    public static void StartAgain(GameRun run)
    {
        GameRun.RunUntil(() => Net.Instance.GetSendPackageCount() == 0, "the requests answered");   // the saves made
        VGameSetting.Instance.DeleteAll_SaveData(true);
        VUserManager.Instance.ClearAllData();
        run.Start.Boot();
        GameRun.RunUntil(() =>
        {
            if (Object.FindObjectOfType<UI_Intro>() != null && VNetManager.Instance.GetLoginProcess() == defVLoginProcess.Try_GameLogin) Input.PressAnyKey();
            return Application.loadedLevelName == "Camp" && VUserManager.Instance.m_netLoadingComplete;
        }, "logged in again", 20f);
        WaitLoaded("the user loaded again");
    }

    static void WaitLoaded(string what) =>
        GameRun.RunUntil(() => VUserManager.Instance.m_netLoadingComplete && GameManager.Instance.IsCamp() && GameManager.Instance.CheckDataLoad(), what);
}
