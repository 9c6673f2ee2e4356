// Stand-in for the game's servers: PvP, the arena. Per game user its PvP state (the columns 1218 reads: point, league,
// rank, tickets, PvP coin, coin shop, defence setup) and its defence history (the other users' attacks on it). Pushed
// at the user's load (1218) and answered: 1218 the user's PvP state, 1221 the ranking (every game user by point),
// 1223 the history, 1318 the defence setup saved, 1323 the history's rewards still to receive; 1309 of PvP (handed on
// by GameServer.Field.cs): START uses a ticket and pushes the opponent (1226: the other user nearest by point, with its
// PvP deck as its defence; none: no user), RESULT (5 won, 6 lost) changes the point and coin by the league's table
// and writes the match into the defender's history.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Stubs.Server
{
    public sealed partial class GameServer
    {
        // The columns in the order 1218 reads them.
        const string PvpColumns = "Point:i League:i PvpIndex:i InitDate:l Rank:i PrevRank:i RewardType:i Ticket:i RefillDate:l Coin:i "
            + "ShopInfo:s ShopRefreshDate:l DefenceInfo:s";
        // A history record in the order 1223 reads it (RewardType 0: the defence lost, 1: won, its reward to receive, 2: received).
        const string PvpHistoryColumns = "uID:l uTargetID:l Nickname:s RewardType:i PvpDate:l PvpIndex:i League:i Level:i Point:i UnitList:s SkinList:s";
        const int GameModeResult = 5, PvpWon = 5, PvpLost = 6;   // eGameModeCmdType.RESULT; VPvPManager.EndPvP's results
        const int DeckPvp = 3, MainJob = 101001;                 // defBattleConst.deckType_Slayer (the PvP area's deck); T_Character_Info 100000/100001's job
        const int ActionPvpOpponent = 1226;

        // The client's own table T_PVP_League (its rows in T_PVP_League_Helper): the lowest point of each league (1-10),
        // the point a match won or lost adds, the PvP coin a match won gives.
        static readonly int[] LeagueMin = { 0, 1101, 1201, 1301, 1501, 1701, 1901, 2201, 2501, 2801 };
        static readonly int[] LeagueWin = { 10, 10, 10, 10, 10, 10, 10, 10, 10, 10 };
        static readonly int[] LeagueLose = { 0, 0, 0, 0, 0, 0, -2, -2, -2, -4 };
        static readonly int[] LeagueCoin = { 10, 11, 12, 13, 14, 15, 16, 17, 18, 19 };

        sealed partial class User
        {
            public Row Pvp;
            public readonly List<Row> PvpHistory = new List<Row>();
            public long PvpOpponent = -1;   // the match being played: the opponent's serial, 0 the made-up one, -1 none
        }

        static int League(int point)
        {
            int league = 1;
            while (league < LeagueMin.Length && point >= LeagueMin[league]) league++;
            return league;
        }

        /// <summary>The user's PvP state, made at its first need (T_PVP_Common: LEAGUE_POINT_DEFAULT 1000), its tickets
        /// refilled by the time passed (one each PVP_TICKET_RECOVERY_TIME up to PVP_TICKET_MAX), its rank among all users.</summary>
        Row PvpOf(User u)
        {
            int max = ConfigInt("PVP_TICKET_MAX", 10), time = Math.Max(1, ConfigInt("PVP_TICKET_RECOVERY_TIME", 7200));
            long now = Now();
            if (u.Pvp == null)
            {
                int point = ConfigInt("LEAGUE_POINT_DEFAULT", 1000);
                u.Pvp = new Row(PvpColumns, "Point", point, "League", League(point), "InitDate", now, "Ticket", max, "RefillDate", now,
                    "ShopInfo", "[]", "DefenceInfo", string.Empty);
            }
            Row p = u.Pvp;
            long refills = (now - p.Long("RefillDate")) / time;
            if (p.Int("Ticket") >= max) p["RefillDate"] = now;
            else if (refills > 0)
            {
                p["Ticket"] = (int)Math.Min(max, p.Int("Ticket") + refills);
                p["RefillDate"] = p.Int("Ticket") >= max ? now : p.Long("RefillDate") + refills * time;
            }
            p["Rank"] = Ranking().IndexOf(u) + 1;
            return p;
        }

        /// <summary>Every game user, by point (the higher first), then by the older serial.</summary>
        List<User> Ranking() => members.Values.Where(a => a.User != null).Select(a => a.User)
            .OrderByDescending(x => x.Pvp == null ? ConfigInt("LEAGUE_POINT_DEFAULT", 1000) : x.Pvp.Int("Point"))
            .ThenBy(x => x.Info.Long("UserSerial")).ToList();

        Row MainUnit(User u) => u.Units.Find(x => x.Int("HumanType") == HumanMain);

        /// <summary>The user's defence: the units of its PvP deck (the main character if the deck holds none).</summary>
        List<Row> DefenceUnits(User u)
        {
            Row deck = u.Decks.Find(d => d.Int("DeckType") == DeckPvp);
            List<Row> units = new List<Row>();
            if (deck != null)
                foreach (long id in JsonSerializer.Deserialize<long[]>(deck.Str("IDList")))
                {
                    Row unit = id == 0 ? null : u.Find(u.Units, "UnitSerial", id);
                    if (unit != null) units.Add(unit);
                }
            if (units.Count == 0 && MainUnit(u) != null) units.Add(MainUnit(u));
            return units;
        }

        // A list as the client's GetConvert*Packet reads it: JSON of {"values": [the columns as text]}.
        static string ValueLists(IEnumerable<IEnumerable<object>> rows) =>
            JsonSerializer.Serialize(rows.Select(v => new Dictionary<string, string[]> { ["values"] = v.Select(x => Convert.ToString(x)).ToArray() }));

        /// <summary>The defence units as VPacketPvpUnitData's columns; the main character's job and skills are the user's.</summary>
        string UnitList(User u) => ValueLists(DefenceUnits(u).Select(x =>
        {
            bool main = x.Int("HumanType") == HumanMain;
            int job = main && u.Info.Int("Job_ID") != 0 ? u.Info.Int("Job_ID") : MainJob;
            int[] skills = main ? new[] { u.Info.Int("Skill_ID1"), u.Info.Int("Skill_ID2"), u.Info.Int("Skill_ID3") }.Where(s => s != 0).ToArray() : new int[0];
            return new object[] { x["UnitSerial"], x["AssetID"], x["HumanType"], x["Level"], x["Grade"], x["IncreaseSTR"], x["IncreaseAGI"],
                x["IncreaseINT"], main ? job : 0, JsonSerializer.Serialize(skills), x["SkillLevelList"] };
        }));

        /// <summary>The defence units' equipment as VPacketPvpEquipData's columns.</summary>
        string EquipList(User u)
        {
            HashSet<long> ids = new HashSet<long>(DefenceUnits(u).Select(x => x.Long("UnitSerial")));
            return ValueLists(u.Equips.Where(e => ids.Contains(e.Long("OwnerID"))).Select(e => new object[] { e["OwnerID"], e["ItemSerial"],
                e["AssetID"], e["Count"], e["ATK"], e["DEF"], e["STR"], e["AGI"], e["INT"], e["Skill_ID1"], e["Skill_ID2"], e["Skill_ID3"] }));
        }

        static Writer PvpRow(Writer w, Row p) { p.Write(w); return w; }

        /// <summary>The user's PvP state pushed with its load (1102).</summary>
        void PushPvp(Request r, User u) => Push(r, 1218, w => PvpRow(w.Int(0), PvpOf(u)));

        [Action(1218)] // the user's PvP state (ReqType 64: the day's refresh)
        byte[] PvpInfo(Request r)
        {
            User u = r.Account.User;
            if (u == null) return r.W.Error(ErrorNoUser, "NoGameUser");
            return PvpRow(r.W.Int(r.Int("ReqType")), PvpOf(u)).Done();
        }

        [Action(1221)] // the ranking from ReqStartIndex, ReqCount users
        byte[] PvpRanking(Request r)
        {
            if (r.Account.User == null) return r.W.Error(ErrorNoUser, "NoGameUser");
            int start = Math.Max(0, r.Int("ReqStartIndex")), count = Math.Max(0, r.Int("ReqCount"));
            List<User> page = Ranking().Skip(start).Take(count).ToList();
            return r.W.Int(start).Int(count).List(page, (w, x) =>
            {
                Row p = PvpOf(x);
                w.Long(x.Info.Long("UserSerial")).Int(p.Int("Point")).Int(p.Int("League")).Int(MainUnit(x)?.Int("Level") ?? 1)
                    .Str(x.Info.Str("Nickname")).Str(UnitList(x)).Str(p.Str("DefenceInfo")).Str("[]");
            }).Done();
        }

        [Action(1223)] // the defence history, the latest first, from ReqStartIndex, ReqCount records
        byte[] PvpHistory(Request r)
        {
            User u = r.Account.User;
            if (u == null) return r.W.Error(ErrorNoUser, "NoGameUser");
            int start = Math.Max(0, r.Int("ReqStartIndex")), count = Math.Max(0, r.Int("ReqCount"));
            List<Row> page = Enumerable.Reverse(u.PvpHistory).Skip(start).Take(count).ToList();
            return r.W.Int(start).Int(count).List(page, (w, h) => h.Write(w)).Done();
        }

        [Action(1318)] // the PvP state saved: CmdType 1 the defence setup (StrParam1: VPvPManager.DefenceInfo's JSON, map 1-5)
        byte[] PvpSave(Request r)
        {
            User u = r.Account.User;
            if (u == null) return r.W.Error(ErrorNoUser, "NoGameUser");
            if (r.Int("CmdType") != 1) return Refuse(r, "UnknownCommand");
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(r.Str("StrParam1")))
                {
                    int map = doc.RootElement.GetProperty("mapRes").GetInt32();
                    if (map < 1 || map > 5 || doc.RootElement.GetProperty("pos").GetArrayLength() > 4) return Refuse(r, "BadDefence");
                }
            }
            catch (Exception e) when (e is JsonException || e is KeyNotFoundException || e is InvalidOperationException) { return Refuse(r, "BadDefence"); }
            PvpOf(u)["DefenceInfo"] = r.Str("StrParam1");
            return Command(r).Done();
        }

        [Action(1323)] // the history's updates: CmdType 1 the count of defence rewards still to receive
        byte[] PvpHistoryUpdate(Request r)
        {
            User u = r.Account.User;
            if (u == null) return r.W.Error(ErrorNoUser, "NoGameUser");
            if (r.Int("CmdType") != 1) return Refuse(r, "UnknownCommand");
            return r.W.Int(1).Int(u.PvpHistory.Count(h => h.Int("RewardType") == 1)).Done();
        }

        /// <summary>1309 of PvP (GameServer.Field.cs): START of the PvP mode, RESULT of the match being played; null for
        /// any other game mode command.</summary>
        byte[] PvpGameMode(Request r, User u)
        {
            int cmd = r.Int("CmdType");
            if (cmd == GameModeStart && r.Str("StrParam1") == GameModePvp.ToString()) return PvpStart(r, u);
            if (cmd == GameModeResult && u.PvpOpponent >= 0) return PvpResult(r, u);
            return null;
        }

        // START: a ticket used (none: refused), the opponent pushed (1226), the answer the tickets left (VPacketPvpTicket).
        byte[] PvpStart(Request r, User u)
        {
            Row p = PvpOf(u);
            if (p.Int("Ticket") <= 0) return Refuse(r, "NoTicket");
            if (p.Int("Ticket") >= ConfigInt("PVP_TICKET_MAX", 10)) p["RefillDate"] = Now();
            p["Ticket"] = p.Int("Ticket") - 1;
            u.Info["GameMode"] = GameModePvp;
            int point = p.Int("Point");
            User o = Ranking().Where(x => x != u).OrderBy(x => Math.Abs(PvpOf(x).Int("Point") - point)).FirstOrDefault();
            u.PvpOpponent = o == null ? 0 : o.Info.Long("UserSerial");
            Push(r, ActionPvpOpponent, w =>
            {
                w.Int(0).Long(u.PvpOpponent);
                if (o == null) return w;
                Row op = PvpOf(o);
                return w.Long(u.PvpOpponent).Int(op.Int("Point")).Int(op.Int("League")).Int(MainUnit(o)?.Int("Level") ?? 1).Str(o.Info.Str("Nickname"))
                    .Str(UnitList(o)).Str(EquipList(o)).Str("[]").Str(op.Str("DefenceInfo")).Str("[]");
            });
            string ticket = JsonSerializer.Serialize(new Dictionary<string, long> { ["Ticket"] = p.Int("Ticket"), ["RefillTick"] = p.Long("RefillDate") });
            return Command(r, "VPacketPvpTicket", ticket, string.Empty).Str(string.Empty).Done();
        }

        // RESULT: StrParam1 5 won or 6 lost (any other, a map that did not load: the match ends unscored); the answer the
        // point (StrParam2) and the coin (StrParam3) after it.
        byte[] PvpResult(Request r, User u)
        {
            Row p = PvpOf(u);
            int result = (int)ToLong(r.Str("StrParam1"));
            User o = members.Values.Select(a => a.User).FirstOrDefault(x => x != null && x.Info.Long("UserSerial") == u.PvpOpponent);
            u.PvpOpponent = -1;
            if (result == PvpWon || result == PvpLost)
            {
                int league = p.Int("League") - 1;
                p["Point"] = Math.Max(0, p.Int("Point") + (result == PvpWon ? LeagueWin[league] : LeagueLose[league]));
                if (result == PvpWon) p["Coin"] = Math.Min(99999, p.Int("Coin") + LeagueCoin[league]);
                p["League"] = League(p.Int("Point"));
                p["PvpIndex"] = p.Int("PvpIndex") + 1;
                if (o != null)
                {
                    o.PvpHistory.Add(new Row(PvpHistoryColumns, "uID", o.NewId(0), "uTargetID", u.Info["UserSerial"], "Nickname", u.Info["Nickname"],
                        "RewardType", result == PvpWon ? 0 : 1, "PvpDate", Now(), "PvpIndex", p["PvpIndex"], "League", p["League"],
                        "Level", MainUnit(u)?.Int("Level") ?? 1, "Point", p["Point"], "UnitList", UnitList(u), "SkinList", "[]"));
                    int keep = ConfigInt("DEFENSE_HISTORY_MAX_CNT", 20);   // T_PVP_Common
                    if (o.PvpHistory.Count > keep) o.PvpHistory.RemoveRange(0, o.PvpHistory.Count - keep);
                }
            }
            return Command(r, r.Str("StrParam1"), p.Int("Point").ToString(), p.Int("Coin").ToString()).Str(string.Empty).Done();
        }

        /// <summary>The test's own: the user of that nickname made one who has played (past the tutorial, at chapter 3 as
        /// its skip leaves it; its main character grown to that level), as a test sets up what it needs; the client sees it
        /// at its next load.</summary>
        internal void SetPlayedForTest(string nickname, int level)
        {
            lock (stateLock)
            {
                User u = members.Values.First(a => a.User != null && a.User.Info.Str("Nickname") == nickname).User;
                u.Info["ScenarioID"] = 3;
                MainUnit(u)["Level"] = level;
            }
        }
    }
}
