/*
 * Runs the HFramework.Net client against a GameServer from Stubs.Server started for each test. The
 * constructor clears the frame loop and scene, starts the server and points NetWriter at it with
 * no user ID or session. Dispose resets the loop and stops the server. The Login, Send and Ping
 * helpers each build a SocketPackage, send it, then call GameRun.RunUntil until a callback has
 * stored an outcome, because callbacks only run while frames are stepped.
 */
using System;
using System.IO;
using HFramework.Net;
using Stubs.Server;
using UnityEngine;
using VGameData;
using Xunit;

// HFramework.Net against the stand-in game server (stubs/Server) on loopback, answers handed over in the frame loop.
public class NetTests : IDisposable
{
    /// <summary>
    /// xUnit creates a new class instance for each test, so each test gets its own server, which
    /// serves the game data from the Data folder next to the test binaries.
    /// </summary>
    readonly GameServer server = new GameServer(Host.HostSettings.Load().ServerAddress, 0, Path.Combine(AppContext.BaseDirectory, "Data"));

    public NetTests()
    {
        PlayerLoop.Reset();
        // The game's actions act on the intro's screen when the intro is the scene.
        PlayerLoop.sceneBuilder = null;
        Application.LoadLevel(string.Empty);     // no scene (a test before may have left the intro's name)
        PlayerLoop.Frame();
        server.Start();
        Host.Start.AddSetupTexts(server.HttpUrl);   // the game's login actions read the build's setup texts
        // Sets the client's target to this test's server and clears any user ID and session left
        // by an earlier test, so nothing is logged in until Login runs.
        NetWriter.SetUrl(server.Address);
        NetWriter.setUserID(0);
        NetWriter.setSessionID(string.Empty);
    }

    public void Dispose()
    {
        PlayerLoop.Reset();
        server.Dispose();
    }

    /// <summary>
    /// Sends action 1001 with the account ID and token, then steps frames until the success
    /// callback stores the response data or the fail callback stores the package; it returns the
    /// data, or null with failed set.
    /// </summary>
    static ActionResult Login(string accountId, out NetPackage failed, string authToken = "")
    {
        ActionResult result = null;
        NetPackage fail = null;
        ActionParam param = new ActionParam();
        param["AccountID"] = accountId;
        param["AccountType"] = 1;
        param["LoginServerID"] = 1;
        param["AuthToken"] = authToken;
        // The false flag makes the package unkept, unlike the true flag on the ping that the
        // resend test keeps queued.
        SocketPackage package = Net.Instance.CreateSendPackage(1001, param, false, (type, action) => result = action.GetResponseData(), null, p => fail = p);
        Net.Instance.SendPackage(package);
        GameRun.RunUntil(() => result != null || fail != null);
        failed = fail;
        return result;
    }

    /// <summary>
    /// Sends any action and waits for its package on success or failure. On success the caller's
    /// answered callback runs before done is set, so it sees the state as it was when the answer
    /// arrived.
    /// </summary>
    static NetPackage Send(int actionId, ActionParam param, Action<NetPackage> answered = null)
    {
        NetPackage done = null;
        Net.Instance.SendPackage(Net.Instance.CreateSendPackage(actionId, param, false, (type, action) => { }, p => { answered?.Invoke(p); done = p; }, p => done = p));
        GameRun.RunUntil(() => done != null);
        return done;
    }

    /// <summary>
    /// Action 1105 returns StrParam1 unchanged, as the tests assert; done is set on success and on
    /// failure, so the wait always ends and the caller reads ErrorCode.
    /// </summary>
    NetPackage Ping(string text)
    {
        NetPackage done = null;
        ActionParam param = new ActionParam();
        param["StrParam1"] = text;
        Net.Instance.SendPackage(Net.Instance.CreateSendPackage(1105, param, false, null, p => done = p, p => done = p));
        GameRun.RunUntil(() => done != null);
        return done;
    }

    [Fact]
    public void TheLoginDecodesTheMemberAndTheSessionAndLaterRequestsCarryThem()
    {
        NetPackage failed;
        ActionResult result = Login("device-a", out failed);

        Assert.Null(failed);
        // The login's answer is copied into NetWriter, and the asserts check that the member ID
        // and the 32-character session there match it.
        Assert.True(result.Get<int>("MemberID") > 0);
        Assert.Equal(32, result.Get<string>("SessionID").Length);
        Assert.Equal(result.Get<int>("MemberID"), NetWriter.UserID);
        Assert.Equal(result.Get<string>("SessionID"), NetWriter.SessionID);
        // the ping is answered only for the session that NetWriter now sends
        NetPackage ping = Ping("p1");
        Assert.Equal(0, ping.ErrorCode);
        Assert.Equal("p1", ping.GetResponseData().Get<string>("StrParam1"));
    }

    [Fact]
    public void AKeptRequestUnsentIsNotFailedAndIsSentAgainAfterTheLogin()
    {
        string deadAddress;
        // Starting a server and disposing it inside the using block leaves an address whose server
        // is already gone when the request is sent.
        using (GameServer gone = new GameServer(Host.HostSettings.Load().ServerAddress, 0)) { gone.Start(); deadAddress = gone.Address; }
        NetPackage done = null;
        ActionParam param = new ActionParam();
        param["StrParam1"] = "kept";
        SocketPackage ping = Net.Instance.CreateSendPackage(1105, param, true, null, p => done = p, p => done = p);
        // The kept package is queued with AddSendPackage before it is sent, so it is counted by
        // GetSendPackageCount.
        Net.Instance.AddSendPackage(ping);
        NetWriter.SetUrl(deadAddress);

        // Against the dead address the send returns false, and after three frames no callback has
        // run and the package is still queued: it is held, not failed.
        Assert.False(Net.Instance.SendPackage(ping));
        PlayerLoop.Run(3);
        Assert.Null(done);
        Assert.Equal(1, Net.Instance.GetSendPackageCount());

        NetWriter.SetUrl(server.Address);
        NetPackage failed;
        Login("device-g", out failed);
        // Once logged in on the live server, ReSendAllPackage sends the queue again, and the queue
        // is empty once the answer has arrived.
        Assert.True(Net.Instance.ReSendAllPackage(0));
        GameRun.RunUntil(() => done != null);

        Assert.Equal(0, done.ErrorCode);
        Assert.Equal("kept", done.GetResponseData().Get<string>("StrParam1"));
        Assert.Equal(0, Net.Instance.GetSendPackageCount());
    }

    [Fact]
    public void WithTheServerGoneARequestsFailCallbackRuns()
    {
        NetPackage failed;
        Login("device-e", out failed);
        server.Dispose();

        NetPackage ping = Ping("p3");

        // Either a connect error or a disconnect error is accepted after the server is disposed.
        Assert.True(ping.ErrorCode == NetPackage.ErrorConnect || ping.ErrorCode == NetPackage.ErrorDisconnect, "error " + ping.ErrorCode);
    }

    // The server's pushes at the load of a user (1102): 1103 (1000), the parts, 1103 (1001) reach their actions' callbacks
    // though no request waits for them (MsgId 0): the loading is done before the 1102's own answer comes.
    [Fact]
    public void TheServersPushesOfTheLoadReachTheirActionsBeforeTheLoadsAnswer()
    {
        NetPackage failed;
        Login("device-h", out failed);
        // Clears the user data so the loading flags checked at the end can only have been set by
        // this load.
        VUserManager.Instance.ClearData();
        ActionParam load = new ActionParam();
        load["ReqType"] = 1;
        NetPackage early = Send(1102, load);   // no game user yet: refused, nothing pushed
        ActionParam user = new ActionParam();
        user["NickName"] = "Pushed";
        user["ReqType"] = 1;
        // Action 1101 with a nickname creates the game user, so the second 1102 is accepted where
        // the first was refused with ErrorNoUser.
        Send(1101, user);
        bool loadedAtAnswer = false;

        // The answered callback reads the loading flag at the moment 1102's own answer arrives, so
        // a true value shows the pushes were handled before it.
        Send(1102, load, p => loadedAtAnswer = VUserManager.Instance.m_netLoadingComplete);

        Assert.Equal(GameServer.ErrorNoUser, early.ErrorCode);
        Assert.True(loadedAtAnswer);
        Assert.True(VUserManager.Instance.m_loadGameUserData);
    }
}
