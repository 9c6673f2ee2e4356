// Stand-in for the game's servers: the accounts and the login (account server 101, 102; game server 1001 with the table
// data and config pushed, 1002/1104, 1101 making the game user, 1103, 1105). Per account its member id, session, auth
// token and game user (GameServer.User.cs).
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace Stubs.Server
{
    public sealed partial class GameServer
    {
        public const int ErrorAuth = 10001;
        public const int ErrorSession = 10002;
        public const int ErrorAccountInUse = 10003;
        public const int ErrorNicknameInUse = 10005;      // the game's eErrorCode.Already_Use_NickName
        public const int ErrorNicknameTooShort = 10007;   // the game's eErrorCode.Lack_NickName_Length

        sealed partial class Account
        {
            public int MemberId, AccountType, LoginServerId, SexType;
            public string AccountId, AuthToken = "", SessionId = "", Nickname = "";
            public long AuthExpireTick, UserSerial, RegistDate;
        }

        readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
        readonly Dictionary<int, Account> members = new Dictionary<int, Account>();
        int lastMemberId;

        /// <summary>The lowest app version the account server lets in (101's MinVersion).</summary>
        public string MinVersion = "0.0.0";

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
                                ["ServerTick"] = Now(), ["RecommendID"] = 1, ["MinVersion"] = MinVersion, ["Service"] = 1, ["Notice"] = string.Empty,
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

        string UserListJson(Account a) => a.UserSerial == 0 ? "[]" : JsonSerializer.Serialize(new[] { new Dictionary<string, object>
            { ["ServerID"] = 1, ["UserSerial"] = a.UserSerial, ["Nickname"] = a.Nickname, ["Level"] = MainUnit(a.User).Int("Level"), ["RegistDate"] = a.RegistDate, ["LoginDate"] = Now() } });

        [Action(1001)] // game login: a new session for the account
        byte[] GameLogin(Request r)
        {
            string token = r.Str("AuthToken");
            Account a = FindOrCreate(r.Str("AccountID"), r.Int("AccountType"));
            if (a.AuthToken.Length > 0 && token != a.AuthToken) return r.W.Error(ErrorAuth, "AuthTokenInvalid");
            if (a.AuthToken.Length == 0) NewAuthToken(a);
            if (r.Int("LoginServerID") != 0) a.LoginServerId = r.Int("LoginServerID");
            a.SessionId = Guid.NewGuid().ToString("N");
            r.Connection.Account = a;
            PushData(r);
            return r.W.Int(a.MemberId).Str(a.SessionId).Int(a.AccountType).Int(a.LoginServerId).Str(a.AuthToken).Long(a.AuthExpireTick)
                .Int(0).Str(a.Nickname).Long(a.UserSerial).Int(0).Str(string.Empty).Done();
        }

        [Action(1002)]
        [Action(1104)] // link the account to another sign-in (a new account id and type)
        byte[] LinkAccount(Request r)
        {
            Account a = r.Account, other;
            string newId = r.Str("NewAccountID");
            if (newId.Length == 0) return r.W.Error(ErrorAuth, "NewAccountIDEmpty");
            if (accounts.TryGetValue(newId, out other) && other != a) return r.W.Error(ErrorAccountInUse, "AccountInUse");
            accounts.Remove(a.AccountId);
            a.AccountId = newId;
            a.AccountType = r.Int("NewAccountType");
            accounts[newId] = a;
            NewAuthToken(a);
            return r.W.Int(a.AccountType).Str(a.AccountId).Str(a.AuthToken).Long(a.AuthExpireTick).Done();
        }

        [Action(1101)] // the game user: ReqType 0 checks a nickname (the tutorial's), 1 makes the user (a new game) or renames it
        byte[] CreateUser(Request r)
        {
            Account a = r.Account;
            string nick = r.Str("NickName");
            if (nick.Length == 0) return r.W.Error(ErrorNicknameTooShort, "NickNameEmpty");
            foreach (Account other in members.Values)
                if (other != a && other.Nickname == nick) return r.W.Error(ErrorNicknameInUse, "NickNameInUse");
            if (r.Int("ReqType") == 0) return r.W.Long(a.UserSerial).Str(nick).Int(r.Int("SexType")).Done();
            a.Nickname = nick;
            if (a.User == null)
            {
                a.UserSerial = 1000000L + a.MemberId;
                a.RegistDate = Now();
                a.SexType = r.Int("SexType");
                a.User = NewUser(a);
            }
            a.User.Info["Nickname"] = nick;
            return r.W.Long(a.UserSerial).Str(a.Nickname).Int(a.SexType).Done();
        }

        [Action(1103)] // server notify ack: echoed
        byte[] NotifyAck(Request r) => r.W.Int(r.Int("ServerCode")).Str(r.Str("Param1")).Str(r.Str("Param2")).Str(r.Str("Param3")).Done();

        [Action(1105)] // ping: echoed
        byte[] Ping(Request r) => r.W.Int(r.Int("ReqType")).Str(r.Str("StrParam1")).Str(r.Str("StrParam2")).Str(r.Str("StrParam3")).Done();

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
    }
}
