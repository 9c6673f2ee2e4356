using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Net.Sockets;
using HFramework.Net;
using UnityEngine;
using VGameData;
using Xunit;

// The chat from the lobby with the player's taps, with a second user in the room.
public class ChatTests : IDisposable
{
    readonly GameRun run = new GameRun();
    public void Dispose() { run.Dispose(); }

    static void Type(string input, string text) => GameRun.Find(input).GetComponent<UIInput>().value = text;   // the player types
    static string Shown() => GameRun.Find("list").GetComponent<UILabel>().text;

    // Two users in one room: the other device's message reaches the game's chat (5002), a room's message stays in its
    // room, the game's own message goes to the room and comes back to it; an empty message is not sent; with the chat
    // closed a message shows on the lobby's chat line and waits in the store.
    [Fact]
    public void TwoUsersInARoomChat()
    {
        run.ToLobbyWithUser().StartAgain(s => s.Set("Main", "Level", VGConfig.Instance.GetInt("LEVEL_OPENCHAT", 3)));   // the level the chat opens at
        using var other = new OtherDevice(run.Start.Server.Address, "Other");

        GameRun.Tap("bt_chatting");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Chatting), "the chat open");
        Assert.Equal("Channel 1", GameRun.Find("bt_channel").GetChild(0).GetComponent<UILabel>().text);   // the room the server put the user in
        GameRun.Tap("bt_channel");
        Type("input_channel", "7");
        GameRun.Tap("bt_confirm");
        GameRun.RunUntil(() => ChatMsgStore.Instance.GetCurrentRoomNo == 7, "room 7 joined");
        Assert.Equal("Channel 7", GameRun.Find("bt_channel").GetChild(0).GetComponent<UILabel>().text);

        other.Send(5001, ("Type", (int)eChatType.Chat), ("Msg", "in room 1"));   // the other is still in room 1
        other.Send(5003, ("RoomNumber", (byte)7));
        other.Send(5001, ("Type", (int)eChatType.Chat), ("Msg", "hello"));
        GameRun.RunUntil(() => Shown().Contains("Other : hello"), "the other's message shown");
        Assert.DoesNotContain("in room 1", Shown());
        Assert.Equal("in room 1", other.Heard());   // the sender hears its own
        Assert.Equal("hello", other.Heard());

        GameRun.Tap("bt_send");                     // nothing typed: not sent
        GameRun.RunFrames(11);                      // the chat's delay (CHATDELAY)
        Type("input", "hi");
        GameRun.Tap("bt_send");
        GameRun.RunUntil(() => Shown().Contains("Hero : hi"), "the game's own message back");
        Assert.Equal("", GameRun.Find("input").GetComponent<UIInput>().value);
        Assert.Equal("hi", other.Heard());

        GameRun.Tap("bt_closeChat");                // closed, the store keeps what comes for its next opening
        other.Send(5001, ("Type", (int)eChatType.Chat), ("Msg", "bye"));
        GameRun.RunUntil(() => GameRun.Find("set_chattingMini(Clone)").GetChild(0).GetComponent<UILabel>().text == "Other : bye", "the lobby's chat line");
        Assert.Equal("Other : bye", ChatMsgStore.Instance.PopMsg());
    }

    // The chat from a stage's field: it opens there and the room's messages show.
    [Fact]
    public void TheChatOpensInAStage()
    {
        BattleCoreTests.Fresh<Assets.script.Turn.PawnHandler>();   // no turn left paused, no unit left, by a battle of a test before
        BattleCoreTests.Fresh<CharacterContainer>();
        run.ToLobbyWithUser().StartAgain(s => s.Set("Main", "Level", VGConfig.Instance.GetInt("LEVEL_OPENCHAT", 3)));
        using var other = new OtherDevice(run.Start.Server.Address, "Other");
        StageRun.OpenWorld();
        StageRun.EnterFirstField();
        GameRun.Tap("bt_chatting");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Chatting), "the chat open");
        other.Send(5001, ("Type", (int)eChatType.Chat), ("Msg", "good luck"));
        GameRun.RunUntil(() => Shown().Contains("Other : good luck"), "the other's message shown");
    }
}

/// <summary>A second device's user in the same server run. The game's singletons allow one client a process, so the
/// second is a raw TCP client of the stand-in server speaking the game's own framing: its requests written by the game's
/// action classes through NetWriter (with its own session), its answers and pushes read by NetReader and the actions'
/// own DecodePackage. It signs in as a new guest (its device ID its account, as PlatformUtil makes one) and makes its
/// game user.</summary>
sealed class OtherDevice : IDisposable
{
    readonly TcpClient tcp;
    readonly NetworkStream stream;
    readonly Queue<string> heard = new Queue<string>();
    int memberId, msgId = 1000000;
    string session = string.Empty;

    public OtherDevice(string address, string nickname)
    {
        string[] hostPort = address.Split(':');
        tcp = new TcpClient(hostPort[0], int.Parse(hostPort[1])) { ReceiveTimeout = 10000 };
        stream = tcp.GetStream();
        string device = Guid.NewGuid().ToString("N");
        ActionResult login = Send(1001, ("AccountID", device), ("DeviceID", device), ("AccountType", (int)VAccountManager.AccountType.GUEST),
            ("AuthToken", ""), ("AuthExpireTick", 0L), ("LoginServerID", 1));
        memberId = login.Get<int>("MemberID");
        session = login.Get<string>("SessionID");
        Send(1101, ("NickName", nickname), ("SexType", 0), ("ReqType", 1));
    }

    public void Dispose() { tcp.Dispose(); }

    /// <summary>A request and its answer (the pushes before it kept: the chat's messages heard).</summary>
    public ActionResult Send(int actionId, params (string key, object value)[] fields)
    {
        ActionParam param = new ActionParam();
        foreach (var (key, value) in fields) param[key] = value;
        GameAction action = GameAction.Create(actionId);
        string text = AsThisDevice(() => action.Encode(param, ++msgId));
        stream.Write(NetWriter.ToFrame(text));
        while (true)
        {
            NetReader reader = Read(out GameAction read);
            if (reader.MsgId != msgId) continue;
            Assert.True(reader.ErrorCode == 0, actionId + " refused: " + reader.ErrorInfo);
            return read.GetResponseData();
        }
    }

    /// <summary>The next chat message heard (5002).</summary>
    public string Heard()
    {
        while (heard.Count == 0) Read(out _);
        return heard.Dequeue();
    }

    /// <summary>NetWriter's session is the game's (static): this device's while its requests are written and its answers
    /// read (1001's sets it), the game's again after.</summary>
    T AsThisDevice<T>(Func<T> f)
    {
        int gameUser = NetWriter.UserID;
        string gameSession = NetWriter.SessionID;
        NetWriter.setUserID(memberId);
        NetWriter.setSessionID(session);
        try { return f(); }
        finally
        {
            NetWriter.setUserID(gameUser);
            NetWriter.setSessionID(gameSession);
            Net.Instance.ReBuildHearbeat();
        }
    }

    NetReader Read(out GameAction action)
    {
        byte[] head = new byte[4];
        stream.ReadExactly(head, 0, 4);
        byte[] body = new byte[BinaryPrimitives.ReadInt32LittleEndian(head)];
        stream.ReadExactly(body, 0, body.Length);
        NetReader reader = new NetReader(body);
        action = GameAction.Create(reader.ActionId);
        GameAction read = action;
        if (reader.ErrorCode == 0 && action != null) AsThisDevice(() => read.Decode(reader, null));
        if (reader.MsgId == 0 && reader.ActionId == 5002) heard.Enqueue(action.GetResponseData().Get<string>("Msg"));
        return reader;
    }
}
