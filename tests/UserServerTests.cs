using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Host;
using HFramework.Net;
using UnityEngine;
using VGameData;
using Xunit;

// The stand-in server keeps the user's game: a new guest's user made (1101) and loaded (1102: the pushed loads fill the
// managers), loaded back at a second login, a save kept; through the game's own start, senders and managers.
public class UserServerTests : IDisposable
{
    readonly GameWithData game = new GameWithData();

    public void Dispose() { game.Dispose(); }

    [Fact]
    public void NewUserIsMadeAndLoadedWithItsMainCharacter()
    {
        NetPackage refused = game.CreateUser(string.Empty, 1);   // no nickname: the server refuses it
        NetPackage made = game.CreateUser("Hero", 1);

        Assert.Equal(eErrorCode.Lack_NickName_Length, refused.ErrorCode);
        Assert.Equal(0, made.ErrorCode);
        Assert.True(VAccountManager.Instance.IsLoadCharacter());
        VPlayerUnit main = VPlayerManager.Instance.m_UnitList.Single();
        Assert.Equal(100001, main.m_Data.m_assetID);
        Assert.Equal(main.GetMaxHP(), main.GetHP());   // at full health as the client reckons it
        Assert.Equal(main.GetMaxMP(), main.GetMP());
        Assert.Equal(500, VUserManager.Instance.GetGold());   // NewGame_Gold of the config
    }

    [Fact]
    public void SecondLoginLoadsTheUserBackWithItsSavedDeck()
    {
        game.CreateUser("Heroine", 0);
        long unit = VPlayerManager.Instance.m_UnitList.Single().GetUniqID();
        VPlayerPartyDeck decks = VPlayerManager.Instance.m_partyDeck;
        decks.Deck_RemovePlayer(2, 1, unit, true);   // saved (1305): the second deck without the main character
        VDataPlayerDeck stranger = new VDataPlayerDeck(1, 1, 4, 1);
        stranger.m_idList[0] = 12345;
        decks.NetSaveData(stranger);                 // a unit the user has not: refused, the first deck stays

        game.StartAgain();

        Assert.True(VAccountManager.Instance.IsLoadCharacter());
        Assert.Equal(unit, VPlayerManager.Instance.m_UnitList.Single().GetUniqID());
        Assert.Equal("Heroine", VUserManager.Instance.GetNickName());
        Assert.Equal(unit, decks.FindPlayerDeck(1, 1).m_Data.m_idList[0]);
        Assert.DoesNotContain(unit, decks.FindPlayerDeck(2, 1).m_Data.m_idList);
    }
}

/// <summary>The game started (host/Start) against the stand-in server with a data folder of its own (a table the
/// units' load reads, a config), a new guest in the lobby; making the user as UI_Create does.</summary>
sealed class GameWithData : IDisposable
{
    readonly string folder = Path.Combine(Path.GetTempPath(), "game-data-" + Guid.NewGuid().ToString("N"));
    public readonly Start Start;

    public GameWithData()
    {
        WriteDataFolder(folder);
        Start = new Start(new HostSettings { ServerAddress = HostSettings.Load().ServerAddress, DataFolder = folder, RunSeconds = 20, FrameMilliseconds = 10 });
        VUserManager.Instance.ClearAllData();   // as a new process: no user of a test before
        Start.Boot();
        Assert.Equal(StartState.Lobby, Start.Run());
    }

    public void Dispose()
    {
        Start.Dispose();
        Directory.Delete(folder, true);
    }

    /// <summary>The data the server sends: the table the units' load reads (VCoffinManager), and a config.</summary>
    public static void WriteDataFolder(string folder)
    {
        Directory.CreateDirectory(Path.Combine(folder, "Tables"));
        File.WriteAllText(Path.Combine(folder, "Tables", "T_Camp_Coffin_Recovery_Cost.json"), "[" + string.Join(",", Enumerable.Range(1, 5).Select(i =>
            "{\"ID\":" + (440000 + i) + ",\"_index\":" + i + ",\"_character_grade\":" + i + ",\"_need_time\":" + (i * 60) + ",\"_usable_material_strID\":\"\"}")) + "]");
        File.WriteAllText(Path.Combine(folder, "Config.json"), "{ \"NewGame_Gold\": 500 }");
    }

    public static void RunUntil(Func<bool> done)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!done())
        {
            Assert.True(watch.Elapsed.TotalSeconds < 10, "not reached within 10 s");
            PlayerLoop.Frame(0.05f);
            System.Threading.Thread.Sleep(2);
        }
    }

    /// <summary>UI_Create.CreatNick's request, and on its answer UI_Camp's Done (the new game); waits for the load.</summary>
    public NetPackage CreateUser(string nick, int sexType)
    {
        NetPackage done = null;
        ActionParam param = new ActionParam();
        param["NickName"] = nick;
        param["SexType"] = sexType;
        param["ReqType"] = 1;
        SendAction.SendTcp(1101, param, true, p => { done = p; VUserManager.Instance.NewGameData(nick, sexType, false); }, p => done = p);
        RunUntil(() => done != null && (done.ErrorCode != 0 || VUserManager.Instance.m_netLoadingComplete && GameManager.Instance.IsCamp()));
        return done;
    }

    /// <summary>The game starts again on this device with its local save data gone (the device's account kept, as the game's
    /// own DeleteAll_SaveData keeps it), the server still running: the guest logs in again and its user is loaded.</summary>
    public void StartAgain()
    {
        VGameSetting.Instance.DeleteAll_SaveData(true);
        VUserManager.Instance.ClearAllData();
        Start.Boot();
        Assert.Equal(StartState.Lobby, Start.Run());
    }
}
