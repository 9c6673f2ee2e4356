using System;
using System.Buffers.Binary;
using System.Net.Sockets;
using System.Text;
using HFramework.Net;
using UnityEngine;
using VGameData;
using Xunit;

// The chat from the lobby with the player's taps, with a second user in the room.
public class ChatTests : IDisposable
{
    /// <summary>
    /// Each test has its own run, disposed after it, so no user or server state carries over to the
    /// next test.
    /// </summary>
    readonly GameRun run = new GameRun();
    public void Dispose() { run.Dispose(); }

    static void Type(string input, string text) => GameRun.Find(input).GetComponent<UIInput>().value = text;   // the player types
    static string Shown() => GameRun.Find("list").GetComponent<UILabel>().text;

    // Two users in one room: the room typed past the last one is the last (254, the game's own bound), the other device's
    // message reaches the game's chat (5002), the game's own message goes to the room and comes back to it; with the chat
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
        Type("input_channel", "300");
        GameRun.Tap("bt_confirm");
        // This waits on the store's room number, and the button's label is checked only after it.
        GameRun.RunUntil(() => ChatMsgStore.Instance.GetCurrentRoomNo == 254, "room 254 joined");
        Assert.Equal("Channel 254", GameRun.Find("bt_channel").GetChild(0).GetComponent<UILabel>().text);

        // The other device moves to room 254 first, so its messages are sent in the game user's
        // room.
        other.Send(5003, ("RoomNumber", 254));
        other.Send(5001, ("Type", (int)eChatType.Chat), ("Msg", "hello"));
        GameRun.RunUntil(() => Shown().Contains("Other : hello"), "the other's message shown");

        Type("input", "hi");
        GameRun.Tap("bt_send");
        GameRun.RunUntil(() => Shown().Contains("Hero : hi"), "the game's own message back");
        // Sending clears the input.
        Assert.Equal("", GameRun.Find("input").GetComponent<UIInput>().value);

        GameRun.Tap("bt_closeChat");                // closed, the store keeps what comes for its next opening
        other.Send(5001, ("Type", (int)eChatType.Chat), ("Msg", "bye"));
        GameRun.RunUntil(() => GameRun.Find("set_chattingMini(Clone)").GetChild(0).GetComponent<UILabel>().text == "Other : bye", "the lobby's chat line");
        Assert.Equal("Other : bye", ChatMsgStore.Instance.PopMsg());

        // two messages that wait in the store while the chat is closed show, once it opens, in the order sent
        other.Send(5001, ("Type", (int)eChatType.Chat), ("Msg", "first"));
        other.Send(5001, ("Type", (int)eChatType.Chat), ("Msg", "second"));
        // Waiting for the second message on the lobby line means both are in the store before the
        // chat opens.
        GameRun.RunUntil(() => GameRun.Find("set_chattingMini(Clone)").GetChild(0).GetComponent<UILabel>().text == "Other : second", "the lobby's chat line");
        GameRun.Tap("bt_chatting");
        GameRun.RunUntil(() => Shown().Contains("Other : second"), "the waiting messages shown");
        Assert.EndsWith("Other : first\nOther : second", Shown());
    }
}

/// <summary>A second device's user in the same server run. The game's singletons and NetWriter's session (static) allow one
/// client a process, so the second is a raw TCP client of the stand-in server with a session of its own: it writes its
/// requests in NetWriter's framing (the header MsgId, Sid, Uid, ActionId, then the action's fields) and reads the answers
/// with NetReader, leaving the game's own session alone. It signs in as a new guest (its device ID its account, as
/// PlatformUtil makes one) and makes its game user.</summary>
sealed class OtherDevice : IDisposable
{
    readonly TcpClient tcp;
    readonly NetworkStream stream;
    /// <summary>
    /// The id is incremented before each send, so the first request goes as 1000001; answers are
    /// matched by this id.
    /// </summary>
    int memberId, msgId = 1000000;
    /// <summary>
    /// The session is empty until sign-in, so the 1001 request goes with an empty Sid and a Uid of
    /// 0.
    /// </summary>
    string session = string.Empty;

    public OtherDevice(string address, string nickname)
    {
        // The address is "host:port"; one without a port throws here.
        string[] hostPort = address.Split(':');
        // A 10 s read timeout makes a missing answer fail the test rather than block it.
        tcp = new TcpClient(hostPort[0], int.Parse(hostPort[1])) { ReceiveTimeout = 10000 };
        stream = tcp.GetStream();
        // A new device ID each time, so each run signs in as a new guest.
        string device = Guid.NewGuid().ToString("N");
        NetReader login = Send(1001, ("AccountID", device), ("AccountType", VAccountManager.AccountType.GUEST), ("AuthToken", ""), ("LoginServerID", 1));
        memberId = login.getInt();       // the answer's first fields, as Action1001 reads them: MemberID, SessionID
        session = login.readString();
        // The nickname made here is the name the game shows before this device's messages.
        Send(1101, ("NickName", nickname), ("SexType", 0), ("ReqType", 1));
    }

    public void Dispose() { tcp.Dispose(); }

    /// <summary>A request and its answer (the pushes before it, the room's messages, passed over).</summary>
    public NetReader Send(int actionId, params (string key, object value)[] fields)
    {
        var text = new StringBuilder("MsgId=" + ++msgId + "&Sid=" + session + "&Uid=" + memberId + "&ActionId=" + actionId);
        // Values are escaped so an '&' or '=' in a value cannot split or end a field.
        foreach (var (key, value) in fields) text.Append('&').Append(key).Append('=').Append(Uri.EscapeDataString(value.ToString()));
        stream.Write(NetWriter.ToFrame(text.ToString()));
        while (true)
        {
            byte[] head = new byte[4];
            // Each frame is a 4-byte little-endian length, then that many body bytes; a closed
            // stream throws here.
            stream.ReadExactly(head, 0, 4);
            byte[] body = new byte[BinaryPrimitives.ReadInt32LittleEndian(head)];
            stream.ReadExactly(body, 0, body.Length);
            NetReader reader = new NetReader(body);
            // Pushes and answers to other ids are read and dropped.
            if (reader.MsgId != msgId) continue;
            // A refused request fails the test with the server's error text.
            Assert.True(reader.ErrorCode == 0, actionId + " refused: " + reader.ErrorInfo);
            return reader;
        }
    }
}
