// Stand-in for the game's servers (absent here): the account server (HTTP, actions 101 and 102, JSON answers) and the
// game server (TCP, the login actions 1001, 1002, 1101-1105), both on one listener on 127.0.0.1 at the port given
// (0: a free port). It keeps a small state in memory: per account its member id, session, auth token and user.
//
// Framing (the same as src/HFramework/Net/NetWriter.cs and NetReader.cs):
//  request: UTF-8 text "k=v&k=v..." with escaped keys and values (MsgId, Sid, Uid, ActionId, then the action's fields,
//    maybe "sign"); over TCP a frame = int32 little-endian byte count + the bytes; over HTTP the POST body or query string.
//  answer over TCP: int32 byte count, then int32 ErrorCode (0 = ok), int32 MsgId, string ErrorInfo, int32 ActionId, then the
//    action's fields in the order its DecodePackage reads them; int32/int64 little-endian, string = int32 byte count + UTF-8.
//  ActionId 1 is the heartbeat: no answer. Answer over HTTP: a JSON object of the action's fields (strings URL-escaped).
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace Stubs.Server
{
    public sealed class GameServer : IDisposable
    {
        public const int ErrorUnknownAction = 10000;
        public const int ErrorAuth = 10001;
        public const int ErrorSession = 10002;
        public const int ErrorAccountInUse = 10003;
        public const int ErrorNickname = 10004;

        sealed class Account
        {
            public int MemberId, AccountType, LoginServerId, SexType;
            public string AccountId, AuthToken = "", SessionId = "", Nickname = "";
            public long AuthExpireTick, UserSerial, RegistDate;
        }

        readonly TcpListener listener;
        readonly object stateLock = new object();
        readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
        readonly Dictionary<int, Account> members = new Dictionary<int, Account>();
        readonly List<TcpClient> clients = new List<TcpClient>();
        int lastMemberId;
        bool stopped;

        public GameServer(int port = 0)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;
        /// <summary>"host:port" of the game server (the socket url of the client).</summary>
        public string Address => ((IPEndPoint)listener.LocalEndpoint).Address + ":" + Port;
        /// <summary>The account server's url.</summary>
        public string HttpUrl => "http://" + Address;

        public void Start()
        {
            listener.Start();
            new Thread(AcceptLoop) { IsBackground = true, Name = "GameServer.Accept" }.Start();
        }

        public void Dispose()
        {
            lock (stateLock)
            {
                stopped = true;
                foreach (TcpClient c in clients) c.Dispose();
                clients.Clear();
            }
            listener.Stop();
        }

        void AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (SocketException) { return; }
                catch (ObjectDisposedException) { return; }
                catch (InvalidOperationException) { return; }
                lock (stateLock)
                {
                    if (stopped) { client.Dispose(); return; }
                    clients.Add(client);
                }
                new Thread(() => Serve(client)) { IsBackground = true, Name = "GameServer.Client" }.Start();
            }
        }

        void Serve(TcpClient client)
        {
            try
            {
                using (client)
                {
                    NetworkStream stream = client.GetStream();
                    byte[] head = new byte[4];
                    stream.ReadExactly(head, 0, 4);
                    string start = Encoding.ASCII.GetString(head);
                    if (start == "GET " || start == "POST") { ServeHttp(stream, start); return; }
                    while (true)
                    {
                        int length = BinaryPrimitives.ReadInt32LittleEndian(head);
                        if (length < 0 || length > 1 << 20) return;
                        byte[] body = new byte[length];
                        stream.ReadExactly(body, 0, length);
                        byte[] answer = Answer(ParseParams(Encoding.UTF8.GetString(body)));
                        if (answer != null) stream.Write(answer, 0, answer.Length);
                        stream.ReadExactly(head, 0, 4);
                    }
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            finally { lock (stateLock) clients.Remove(client); }
        }

        // ---- HTTP (account server) ----

        void ServeHttp(NetworkStream stream, string start)
        {
            StringBuilder headText = new StringBuilder(start);
            while (!headText.ToString().EndsWith("\r\n\r\n"))
            {
                int b = stream.ReadByte();
                if (b < 0) return;
                headText.Append((char)b);
            }
            string[] lines = headText.ToString().Split("\r\n");
            string target = lines[0].Split(' ')[1];
            int contentLength = 0;
            foreach (string line in lines)
                if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) contentLength = int.Parse(line.Substring(15).Trim());
            byte[] body = new byte[contentLength];
            stream.ReadExactly(body, 0, contentLength);
            int query = target.IndexOf('?');
            string text = start == "GET " ? (query >= 0 ? target.Substring(query + 1) : string.Empty) : Encoding.UTF8.GetString(body);

            Dictionary<string, object> json = AnswerHttp(ParseParams(text));
            byte[] content = json == null ? Array.Empty<byte>() : JsonSerializer.SerializeToUtf8Bytes(json);
            string status = json == null ? "404 Not Found" : "200 OK";
            byte[] header = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: application/json\r\nContent-Length: " + content.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(header, 0, header.Length);
            stream.Write(content, 0, content.Length);
        }

        Dictionary<string, object> AnswerHttp(Dictionary<string, string> p)
        {
            lock (stateLock)
            {
                switch (Int(p, "ActionId"))
                {
                    case 101: // VAuthLogin: the account (created on first sight) gets a new auth token
                        {
                            Account a = FindOrCreate(Str(p, "AccountID"), Int(p, "AccountType"));
                            a.LoginServerId = Int(p, "LoginServerID");
                            NewAuthToken(a);
                            return new Dictionary<string, object>
                            {
                                ["AccountType"] = a.AccountType, ["LoginServerID"] = a.LoginServerId,
                                ["AuthToken"] = Escape(a.AuthToken), ["AuthExpireTick"] = a.AuthExpireTick,
                                ["GmLevel"] = 0, ["BlockType"] = 0, ["BlockMsg"] = string.Empty,
                                ["serverListJson"] = Int(p, "ReqServerList") != 0 ? Escape(ServerListJson()) : string.Empty,
                                ["userListJson"] = Int(p, "ReqUserList") != 0 ? Escape(UserListJson(a)) : string.Empty,
                                ["ServerTick"] = Now(), ["RecommendID"] = 1, ["MinVersion"] = "0.0.0", ["Service"] = 1, ["Notice"] = string.Empty,
                            };
                        }
                    case 102: // VHServerList
                        return new Dictionary<string, object> { ["ReqType"] = Int(p, "ReqType"), ["serverListJson"] = Escape(ServerListJson()) };
                    default:
                        return null;
                }
            }
        }

        string ServerListJson() => JsonSerializer.Serialize(new[] { new Dictionary<string, object>
            { ["ServerID"] = 1, ["ServerName"] = "Local", ["PublicIP"] = Address, ["ServerState"] = 1, ["UserState"] = 0, ["SortIndex"] = 1 } });

        static string UserListJson(Account a) => a.UserSerial == 0 ? "[]" : JsonSerializer.Serialize(new[] { new Dictionary<string, object>
            { ["ServerID"] = 1, ["UserSerial"] = a.UserSerial, ["Nickname"] = a.Nickname, ["Level"] = 1, ["RegistDate"] = a.RegistDate, ["LoginDate"] = Now() } });

        // ---- TCP (game server) ----

        byte[] Answer(Dictionary<string, string> p)
        {
            int actionId = Int(p, "ActionId");
            if (actionId == 1) return null;
            Writer w = new Writer(Int(p, "MsgId"), actionId);
            lock (stateLock)
            {
                Account a = null;
                if (actionId != 1001)
                {
                    members.TryGetValue(Int(p, "Uid"), out a);
                    if (a == null || a.SessionId.Length == 0 || a.SessionId != Str(p, "Sid")) return w.Error(ErrorSession, "SessionInvalid");
                }
                switch (actionId)
                {
                    case 1001: // game login: a new session for the account
                        {
                            string token = Str(p, "AuthToken");
                            a = FindOrCreate(Str(p, "AccountID"), Int(p, "AccountType"));
                            if (a.AuthToken.Length > 0 && token != a.AuthToken) return w.Error(ErrorAuth, "AuthTokenInvalid");
                            if (a.AuthToken.Length == 0) NewAuthToken(a);
                            if (Int(p, "LoginServerID") != 0) a.LoginServerId = Int(p, "LoginServerID");
                            a.SessionId = Guid.NewGuid().ToString("N");
                            return w.Int(a.MemberId).Str(a.SessionId).Int(a.AccountType).Int(a.LoginServerId).Str(a.AuthToken).Long(a.AuthExpireTick)
                                .Int(0).Str(a.Nickname).Long(a.UserSerial).Int(0).Str(string.Empty).Done();
                        }
                    case 1002:
                    case 1104: // link the account to another sign-in (a new account id and type)
                        {
                            string newId = Str(p, "NewAccountID");
                            Account other;
                            if (newId.Length == 0) return w.Error(ErrorAuth, "NewAccountIDEmpty");
                            if (accounts.TryGetValue(newId, out other) && other != a) return w.Error(ErrorAccountInUse, "AccountInUse");
                            accounts.Remove(a.AccountId);
                            a.AccountId = newId;
                            a.AccountType = Int(p, "NewAccountType");
                            accounts[newId] = a;
                            NewAuthToken(a);
                            return w.Int(a.AccountType).Str(a.AccountId).Str(a.AuthToken).Long(a.AuthExpireTick).Done();
                        }
                    case 1101: // create the game user (nickname)
                        {
                            string nick = Str(p, "NickName");
                            if (nick.Length == 0) return w.Error(ErrorNickname, "NickNameEmpty");
                            foreach (Account other in members.Values)
                                if (other != a && other.Nickname == nick) return w.Error(ErrorNickname, "NickNameInUse");
                            if (a.UserSerial == 0) { a.UserSerial = 1000000L + a.MemberId; a.RegistDate = Now(); }
                            a.Nickname = nick;
                            a.SexType = Int(p, "SexType");
                            return w.Long(a.UserSerial).Str(a.Nickname).Int(a.SexType).Done();
                        }
                    case 1102: // load the game user
                        return w.Int(Int(p, "ReqType")).Done();
                    case 1103: // server notify ack: echoed
                        return w.Int(Int(p, "ServerCode")).Str(Str(p, "Param1")).Str(Str(p, "Param2")).Str(Str(p, "Param3")).Done();
                    case 1105: // ping: echoed
                        return w.Int(Int(p, "ReqType")).Str(Str(p, "StrParam1")).Str(Str(p, "StrParam2")).Str(Str(p, "StrParam3")).Done();
                    default:
                        return w.Error(ErrorUnknownAction, "UnknownAction");
                }
            }
        }

        Account FindOrCreate(string accountId, int accountType)
        {
            Account a;
            if (!accounts.TryGetValue(accountId, out a))
            {
                a = new Account { MemberId = ++lastMemberId, AccountId = accountId, AccountType = accountType };
                accounts[accountId] = a;
                members[a.MemberId] = a;
            }
            return a;
        }

        static void NewAuthToken(Account a)
        {
            a.AuthToken = Guid.NewGuid().ToString("N");
            a.AuthExpireTick = Now() + 24 * 3600;
        }

        static long Now() => DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        static string Escape(string s) => Uri.EscapeDataString(s);

        static Dictionary<string, string> ParseParams(string text)
        {
            Dictionary<string, string> p = new Dictionary<string, string>();
            foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0) p[Uri.UnescapeDataString(pair.Substring(0, eq))] = Uri.UnescapeDataString(pair.Substring(eq + 1));
            }
            return p;
        }

        static string Str(Dictionary<string, string> p, string key) => p.TryGetValue(key, out string v) ? v : string.Empty;
        static int Int(Dictionary<string, string> p, string key) => int.TryParse(Str(p, key), out int v) ? v : 0;

        /// <summary>Builds an answer frame.</summary>
        sealed class Writer
        {
            readonly MemoryStream body = new MemoryStream();
            readonly int msgId, actionId;

            public Writer(int msgId, int actionId) { this.msgId = msgId; this.actionId = actionId; }

            public Writer Int(int v) { Span<byte> b = stackalloc byte[4]; BinaryPrimitives.WriteInt32LittleEndian(b, v); body.Write(b); return this; }
            public Writer Long(long v) { Span<byte> b = stackalloc byte[8]; BinaryPrimitives.WriteInt64LittleEndian(b, v); body.Write(b); return this; }
            public Writer Str(string v) { byte[] s = Encoding.UTF8.GetBytes(v ?? string.Empty); Int(s.Length); body.Write(s); return this; }

            public byte[] Done() => Frame(0, string.Empty);
            public byte[] Error(int code, string info) { body.SetLength(0); return Frame(code, info); }

            byte[] Frame(int errorCode, string errorInfo)
            {
                byte[] fields = body.ToArray();
                body.SetLength(0);
                Int(0).Int(errorCode).Int(msgId).Str(errorInfo).Int(actionId).body.Write(fields);
                byte[] frame = body.ToArray();
                BinaryPrimitives.WriteInt32LittleEndian(frame, frame.Length - 4);
                return frame;
            }
        }
    }
}
