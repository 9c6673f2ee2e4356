// Stand-in for the game's servers (absent here): the account server (HTTP, actions 101 and 102, JSON answers) and the
// game server (TCP), both on one listener at the address and port given (port 0: a free one). It keeps the accounts
// and their game users in memory, and sends the table data and the config of the data folder given (GameServer.Data.cs).
// Each action is answered by a method marked [Action(id)] in one of the GameServer.*.cs files (the login in
// GameServer.Login.cs, the user's state and its load in GameServer.User.cs, its saves in GameServer.UserSave.cs);
// an action with none gets ErrorUnknownAction.
//
// Framing (the same as src/HFramework/Net/NetWriter.cs and NetReader.cs):
//  request: UTF-8 text "k=v&k=v..." with escaped keys and values (MsgId, Sid, Uid, ActionId, then the action's fields,
//    maybe "sign"); over TCP a frame = int32 little-endian byte count + the bytes; over HTTP the POST body or query string.
//  answer over TCP: int32 byte count, then int32 ErrorCode (0 = ok), int32 MsgId, string ErrorInfo, int32 ActionId, then the
//    action's fields in the order its DecodePackage reads them; int32/int64/float little-endian, string = int32 byte count +
//    UTF-8, a record = int32 byte count + its fields. A push (a frame the client did not ask for) has MsgId 0.
//  ActionId 1 is the heartbeat: no answer. Answer over HTTP: a JSON object of the action's fields (strings URL-escaped).
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace Stubs.Server
{
    /// <summary>Marks the method that answers an action of the game server: byte[] Method(Request r).</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    sealed class ActionAttribute : Attribute
    {
        public readonly int Id;
        public ActionAttribute(int id) { Id = id; }
    }

    public sealed partial class GameServer : IDisposable
    {
        public const int ErrorUnknownAction = 10000;

        readonly TcpListener listener;
        readonly object stateLock = new object();
        readonly List<Connection> connections = new List<Connection>();
        readonly Dictionary<int, Func<Request, byte[]>> handlers = new Dictionary<int, Func<Request, byte[]>>();
        bool stopped;

        /// <param name="dataFolder">Tables/&lt;RowClassName&gt;.json and Config.json (none: no tables, an empty config).</param>
        public GameServer(string address, int port = 0, string dataFolder = null)
        {
            listener = new TcpListener(IPAddress.Parse(address), port);
            LoadData(dataFolder);
            foreach (MethodInfo m in typeof(GameServer).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
            {
                foreach (ActionAttribute action in m.GetCustomAttributes<ActionAttribute>())
                    handlers[action.Id] = (Func<Request, byte[]>)m.CreateDelegate(typeof(Func<Request, byte[]>), this);
            }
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
                foreach (Connection c in connections) c.Client.Dispose();
                connections.Clear();
            }
            listener.Stop();
        }

        /// <summary>One client's socket; the account it logged in with (1001) once it has.</summary>
        sealed class Connection
        {
            public TcpClient Client;
            public NetworkStream Stream;
            public Account Account;
            public int ChatRoom = 1;   // the chat room it is in (GameServer.Chat.cs)

            public void Send(byte[] frame)
            {
                lock (this) Stream.Write(frame, 0, frame.Length);
            }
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
                Connection c = new Connection { Client = client, Stream = client.GetStream() };
                lock (stateLock)
                {
                    if (stopped) { client.Dispose(); return; }
                    connections.Add(c);
                }
                new Thread(() => Serve(c)) { IsBackground = true, Name = "GameServer.Client" }.Start();
            }
        }

        void Serve(Connection c)
        {
            try
            {
                using (c.Client)
                {
                    byte[] head = new byte[4];
                    c.Stream.ReadExactly(head, 0, 4);
                    string start = Encoding.ASCII.GetString(head);
                    if (start == "GET " || start == "POST") { ServeHttp(c.Stream, start); return; }
                    while (true)
                    {
                        int length = BinaryPrimitives.ReadInt32LittleEndian(head);
                        byte[] body = new byte[length];
                        c.Stream.ReadExactly(body, 0, length);
                        byte[] answer = Answer(c, ParseParams(Encoding.UTF8.GetString(body)));
                        if (answer != null) c.Send(answer);
                        c.Stream.ReadExactly(head, 0, 4);
                    }
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            finally { lock (stateLock) connections.Remove(c); }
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

        // ---- TCP (game server) ----

        /// <summary>One request: its parameters, the account of its session, the connection, and the answer being written.</summary>
        sealed class Request
        {
            public Dictionary<string, string> P;
            public Account Account;
            public Connection Connection;
            public Writer W;

            public string Str(string key) => GameServer.Str(P, key);
            public int Int(string key) => GameServer.Int(P, key);
            public long Long(string key) => long.TryParse(Str(key), out long v) ? v : 0;
        }

        byte[] Answer(Connection c, Dictionary<string, string> p)
        {
            int actionId = Int(p, "ActionId");
            if (actionId == 1) return null;
            Request r = new Request { P = p, Connection = c, W = new Writer(Int(p, "MsgId"), actionId) };
            lock (stateLock)
            {
                if (actionId != 1001)
                {
                    members.TryGetValue(Int(p, "Uid"), out r.Account);
                    if (r.Account == null || r.Account.SessionId.Length == 0 || r.Account.SessionId != Str(p, "Sid")) return r.W.Error(ErrorSession, "SessionInvalid");
                }
                Func<Request, byte[]> handler;
                if (!handlers.TryGetValue(actionId, out handler)) return r.W.Error(ErrorUnknownAction, "UnknownAction");
                return handler(r);
            }
        }

        /// <summary>Sends a frame the client did not ask for (MsgId 0) to the connection, before the answer being made.</summary>
        static void Push(Request r, int actionId, Func<Writer, Writer> fields)
        {
            r.Connection.Send(fields(new Writer(0, actionId)).Done());
        }

        /// <summary>Sends a frame the client did not ask for to another connection (one lost meanwhile is left to its thread).</summary>
        static void Push(Connection c, int actionId, Func<Writer, Writer> fields)
        {
            try { c.Send(fields(new Writer(0, actionId)).Done()); }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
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
            public Writer Float(float v) { Span<byte> b = stackalloc byte[4]; BinaryPrimitives.WriteSingleLittleEndian(b, v); body.Write(b); return this; }
            public Writer Byte(byte v) { body.WriteByte(v); return this; }
            public Writer Str(string v) { byte[] s = Encoding.UTF8.GetBytes(v ?? string.Empty); Int(s.Length); body.Write(s); return this; }

            /// <summary>A record: its fields, written by the action, behind their byte count.</summary>
            public Writer Record(Action<Writer> fields)
            {
                long start = body.Position;
                Int(0);
                fields(this);
                long end = body.Position;
                body.Position = start;
                Int((int)(end - start - 4));
                body.Position = end;
                return this;
            }

            /// <summary>A count, then a record of each item.</summary>
            public Writer List<T>(ICollection<T> items, Action<Writer, T> fields)
            {
                Int(items.Count);
                foreach (T item in items) Record(w => fields(w, item));
                return this;
            }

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
