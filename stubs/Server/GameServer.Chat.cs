// Stand-in for the game's servers: the chat (VGameData.NetChat). 5003 moves the connection to a room (a byte, as the
// client writes it); 5001 sends a message, pushed (5002: NickName, Type, Msg, as VRecvUser.ResChatResponse reads it) to
// every connection of a game user in the sender's room, the sender's own included (the client shows its own message as
// it comes back); a notice (eChatType.All, the GM screen's) goes to every room. A connection starts in room 1, the
// client's first (NetChat.m_roomNumber), which the user's load tells the client (5003 pushed, GameServer.User.cs).
namespace Stubs.Server
{
    public sealed partial class GameServer
    {
        const int ChatNormal = 0, ChatNotice = 1;   // eChatType.Chat, All

        [Action(5003)] // the chat room joined: RoomNumber
        byte[] ChatJoin(Request r)
        {
            int room = r.Int("RoomNumber");
            if (room < 1 || room > byte.MaxValue) return Refuse(r, "NoSuchRoom");
            r.Connection.ChatRoom = room;
            return r.W.Byte((byte)room).Done();
        }

        [Action(5001)] // a message: Type, Msg
        byte[] ChatSend(Request r)
        {
            Account a = r.Account;
            if (a.User == null) return r.W.Error(ErrorNoUser, "NoGameUser");
            int type = r.Int("Type");
            string msg = r.Str("Msg");
            if (msg.Length == 0 || (type != ChatNormal && type != ChatNotice)) return Refuse(r, "BadChat");
            foreach (Connection c in connections)
                if (c.Account != null && c.Account.User != null && (type == ChatNotice || c.ChatRoom == r.Connection.ChatRoom))
                    Push(c, 5002, w => w.Str(a.Nickname).Int(type).Str(msg));
            return r.W.Int(0).Done();
        }
    }
}
