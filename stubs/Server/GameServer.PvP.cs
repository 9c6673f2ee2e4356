// Stand-in for the game's servers: PvP, the arena. Per game user its PvP state (the columns 1218 reads: point, league,
// rank, tickets, PvP coin, coin shop, defence setup) and its defence history (the other users' attacks on it). Pushed
// at the user's load (1218) and answered: 1218 the user's PvP state, 1221 the ranking (every game user by point),
// 1223 the history, 1318 the defence setup saved, 1323 the history's rewards still to receive; 1309 of PvP (handed on
// by GameServer.Field.cs): START uses a ticket and pushes the opponent (1226: the other user nearest by point, with its
// PvP deck as its defence, its worn skins and research; none: no user), RESULT (5 won, 6 lost) changes the point and
// coin by the league's table and writes the match into the defender's history. 1400 (GameServer.Reward.cs) with the PvP
// coin and tickets as reward types and PvP's own requests: a ticket refill bought with gem, the coin shop's refresh and
// goods (a box's goods: what it holds, drawn at the refresh), the league's weekly reward, a won defence's reward. The
// state pushed again (1218) where a match or the league's reward changes it.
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
        const int PvpWon = 5, PvpLost = 6;   // VPvPManager.EndPvP's results
        const int DeckPvp = 3;   // the PvP deck (UI_Camp.StageStart_PvP: GetDeck(eGameModeType.PVP))
        const int ActionPvpOpponent = 1226;
        const int RewardVampCoin = 6, RewardPvpTicket = 7, SoldOut = 67;   // defRewardType; Protocol.Type.CoinShop_SoldOut
        const int ReqTicketBuy = 79, ReqCoinShopRefresh = 59, ReqCoinShopBuy = 77, ReqLeagueReward = 60, ReqDefenceReward = 61;   // the comments at their rules

        sealed partial class User
        {
            public Row Pvp;
            public readonly List<Row> PvpHistory = new List<Row>();
            public long PvpOpponent = -1;   // the match being played: the opponent's serial, 0 the made-up one, -1 none
            public long PvpDefenceDay;      // the day of the defence rewards counted in the save PvpDefRewardCnt
        }

        /// <summary>The league of a point (T_PVP_League: _LP_min to _LP_max), its _index (1-10).</summary>
        int League(int point)
        {
            List<JsonElement> leagues = TableRows("T_PVP_League");
            JsonElement? row = leagues.Cast<JsonElement?>().FirstOrDefault(l => point >= ColInt(l.Value, "_LP_min") && point <= ColInt(l.Value, "_LP_max"));
            return row == null ? (point < 0 ? 1 : leagues.Count) : ColInt(row.Value, "_index");
        }

        JsonElement LeagueRow(Row p) => Need("T_PVP_League", "_index", p.Int("League"));

        /// <summary>A PvP value: the config's, else the table T_PVP_Common's.</summary>
        int PvpCommon(string key) => ConfigInt(key, ColInt(Need("T_PVP_Common", "_strID", key), "_value"));

        /// <summary>The user's PvP state, made at its first need (at LEAGUE_POINT_DEFAULT), its tickets
        /// refilled by the time passed (one each PVP_TICKET_RECOVERY_TIME up to PVP_TICKET_MAX), its rank among all users.</summary>
        Row PvpOf(User u)
        {
            int max = PvpCommon("PVP_TICKET_MAX"), time = Math.Max(1, PvpCommon("PVP_TICKET_RECOVERY_TIME"));
            long now = Now();
            if (u.Pvp == null)
            {
                int point = PvpCommon("LEAGUE_POINT_DEFAULT");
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
            .OrderByDescending(x => x.Pvp == null ? PvpCommon("LEAGUE_POINT_DEFAULT") : x.Pvp.Int("Point"))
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
            int job = main ? MainJob(u, Need("T_Character_Info", "ID", x.Int("AssetID"))) : 0;
            int[] skills = main ? new[] { u.Info.Int("Skill_ID1"), u.Info.Int("Skill_ID2"), u.Info.Int("Skill_ID3") }.Where(s => s != 0).ToArray() : new int[0];
            return new object[] { x["UnitSerial"], x["AssetID"], x["HumanType"], x["Level"], x["Grade"], x["IncreaseSTR"], x["IncreaseAGI"],
                x["IncreaseINT"], job, JsonSerializer.Serialize(skills), x["SkillLevelList"] };
        }));

        /// <summary>The defence units' equipment as VPacketPvpEquipData's columns.</summary>
        string EquipList(User u)
        {
            HashSet<long> ids = new HashSet<long>(DefenceUnits(u).Select(x => x.Long("UnitSerial")));
            return ValueLists(u.Equips.Where(e => ids.Contains(e.Long("OwnerID"))).Select(e => new object[] { e["OwnerID"], e["ItemSerial"],
                e["AssetID"], e["Count"], e["ATK"], e["DEF"], e["STR"], e["AGI"], e["INT"], e["Skill_ID1"], e["Skill_ID2"], e["Skill_ID3"] }));
        }

        /// <summary>The skins the user wears (1204's ActiveType 1) as VPacketPvpUnitSkinData: the character's ID and the skin's.</summary>
        string SkinList(User u) => JsonSerializer.Serialize(u.Skins.Where(s => s.Int("ActiveType") == 1).Select(s => new
        {
            CharAID = ColInt(Need("T_Character_Info", "_strID", Col(Need("T_Character_Skin_Info", "ID", s.Int("AssetID")), "_link_character_strID")), "ID"),
            SkinAID = s.Int("AssetID")
        }));

        // The research of the whole party (VMPartySkill.OnUpdateStat) by the stat it raises: CharacterBuffStatPack's stat id (its
        // field's place, from 1), which the opponent's options name.
        static readonly Dictionary<string, int> ResearchStats = new Dictionary<string, int>
        {
            ["RESEARCH_STR_UP"] = 1, ["RESEARCH_AGI_UP"] = 2, ["RESEARCH_INT_UP"] = 3, ["RESEARCH_MAX_HP_UP"] = 6, ["RESEARCH_MAX_MP_UP"] = 8,
            ["RESEARCH_ATK_UP"] = 10, ["RESEARCH_DEF_UP"] = 13, ["RESEARCH_ACC_UP"] = 17, ["RESEARCH_EVA_UP"] = 19, ["RESEARCH_CRI_UP"] = 21,
        };
        const int StatGroupAll = 1;   // eStat_Group_Type.CharacterAll

        /// <summary>The user's research (1203) as VPacketStatOptionData's columns: each level's effect (base + factor a level after
        /// the first) on every character.</summary>
        string OptionList(User u) => ValueLists(u.PartySkills.Where(x => x.Int("Level") > 0).Select(x => (info: TableRow("T_Party_Research_Info", x.Int("AssetID")), level: x.Int("Level")))
            .Where(x => x.info != null && ResearchStats.ContainsKey(Col(x.info.Value, "_strID")))
            .Select(x => new object[] { StatGroupAll, 0, ResearchStats[Col(x.info.Value, "_strID")],
                ColInt(x.info.Value, "_effect_base") + ColInt(x.info.Value, "_effect_factor") * (x.level - 1) }));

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
                    .Str(x.Info.Str("Nickname")).Str(UnitList(x)).Str(p.Str("DefenceInfo")).Str(SkinList(x));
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
            p["Ticket"] = p.Int("Ticket") - 1;   // from full, the refill starts now (PvpOf)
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
                    .Str(UnitList(o)).Str(EquipList(o)).Str(OptionList(o)).Str(op.Str("DefenceInfo")).Str(SkinList(o));
            });
            return Command(r, "VPacketPvpTicket", Ticket(p), string.Empty).Str(string.Empty).Done();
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
                JsonElement league = LeagueRow(p);
                p["Point"] = Math.Max(0, p.Int("Point") + ColInt(league, result == PvpWon ? "_win_LP" : "_lose_LP"));
                if (result == PvpWon) p["Coin"] = Math.Min(99999, p.Int("Coin") + ColInt(league, "_reward_vampire_coin"));
                p["League"] = League(p.Int("Point"));
                p["PvpIndex"] = p.Int("PvpIndex") + 1;
                if (o != null)
                {
                    o.PvpHistory.Add(new Row(PvpHistoryColumns, "uID", o.NewId(0), "uTargetID", u.Info["UserSerial"], "Nickname", u.Info["Nickname"],
                        "RewardType", result == PvpWon ? 0 : 1, "PvpDate", Now(), "PvpIndex", p["PvpIndex"], "League", p["League"],
                        "Level", MainUnit(u)?.Int("Level") ?? 1, "Point", p["Point"], "UnitList", UnitList(u), "SkinList", SkinList(u)));
                    int keep = PvpCommon("DEFENSE_HISTORY_MAX_CNT");
                    if (o.PvpHistory.Count > keep) o.PvpHistory.RemoveRange(0, o.PvpHistory.Count - keep);
                }
                PushPvp(r, u);   // the league and the rest, which the client reads from 1218 alone
            }
            return Command(r, r.Str("StrParam1"), p.Int("Point").ToString(), p.Int("Coin").ToString()).Str(string.Empty).Done();
        }

        // ---- 1400: the PvP coin and tickets, PvP's own requests ----

        static string Ticket(Row p) => JsonSerializer.Serialize(new Dictionary<string, long> { ["Ticket"] = p.Int("Ticket"), ["RefillTick"] = p.Long("RefillDate") });

        [RewardType(RewardVampCoin)] // the PvP coin (up to 99999, as VPvPManager.AddVampCoin keeps it); the client sets the total
        void VampCoin(User u, Reward e, RewardPacket p)
        {
            Row pvp = PvpOf(u);
            if (pvp.Int("Coin") + e.value < 0) throw Short("VampCoin");
            pvp["Coin"] = Math.Min(99999, pvp.Int("Coin") + e.value);
            e.resultStr = pvp.Int("Coin").ToString();
        }

        [RewardType(RewardPvpTicket)] // PvP tickets; the client reads the count and refill time (VPacketPvpTicket)
        void PvpTicket(User u, Reward e, RewardPacket p)
        {
            Row pvp = PvpOf(u);
            if (pvp.Int("Ticket") + e.value < 0) throw Short("PvpTicket");
            pvp["Ticket"] = pvp.Int("Ticket") + e.value;
            e.resultStr = Ticket(pvp);
        }

        int SaveInt(User u, string key) => int.TryParse(u.Saves.Find(s => s.Str("StrKey") == key)?.Str("StrValue"), out int n) ? n : 0;

        [RewardRule(ReqTicketBuy)] // eRewardUpdate.PVP_TICKET_BUY: the tickets refilled, for gem (the first and second refill at their discount,
        // PVP_TICKET_PURCHASE_MAX at most); resultStr1 the refills bought (the save PvpTicketBuyCnt)
        void PvpTicketBuy(Request r, User u, RewardPacket p)
        {
            int bought = SaveInt(u, "PvpTicketBuyCnt");
            if (bought >= PvpCommon("PVP_TICKET_PURCHASE_MAX")) throw Full("PvpTicketBuy");
            int cost = PvpCommon(bought == 0 ? "PVP_TICKET_COST_DISCOUNT_1" : bought == 1 ? "PVP_TICKET_COST_DISCOUNT_2" : "PVP_TICKET_COST");
            p.Add(RewardGem, string.Empty, -cost);
            p.Add(RewardPvpTicket, string.Empty, Math.Max(0, PvpCommon("PVP_TICKET_MAX") - PvpOf(u).Int("Ticket")));
            SetSave(u, "PvpTicketBuyCnt", (bought + 1).ToString(), SaveServer);
            p.resultStr1 = (bought + 1).ToString();
        }

        [RewardRule(ReqCoinShopRefresh)] // the coin shop refreshed: paramStr 0 free once PVP_MARKET_RECOVERY_TIME has passed, 1 for gem
        // (PVP_MARKET_RESET_COST); resultStr1 the goods (VPacketCoinShop), resultStr2 the refresh time
        void CoinShopRefresh(Request r, User u, RewardPacket p)
        {
            Row pvp = PvpOf(u);
            if (p.paramStr == "1") p.Add(RewardGem, string.Empty, -PvpCommon("PVP_MARKET_RESET_COST"));
            else if (pvp.Long("ShopRefreshDate") + PvpCommon("PVP_MARKET_RECOVERY_TIME") > Now()) throw Short("RefreshTime");
            pvp["ShopInfo"] = JsonSerializer.Serialize(TableRows("T_PVP_Coin_Shop").OrderBy(g => ColInt(g, "_index")).Select(g =>
            {
                string type = Col(g, "_market_reward_type");   // a box shows what it holds (CHARACTER_BOX_n: a character of grade n)
                (int rType, string rID) = Open(RewardTypeOf(type), Col(g, "_market_reward_strID"), type.StartsWith("CHARACTER_BOX_") ? (int)ToLong(type.Substring(14)) : 0);
                return new { rType, rID, rCount = ColInt(g, "_market_reward_value"), cost = ColInt(g, "_cost_value"), buyType = 0 };
            }));
            pvp["ShopRefreshDate"] = Now();
            p.resultStr1 = pvp.Str("ShopInfo");
            p.resultStr2 = pvp.Long("ShopRefreshDate").ToString();
        }

        [RewardRule(ReqCoinShopBuy)] // eUserRewardType.VAMP_COIN_BUY: paramStr the coin shop's slot, its goods for its price, then sold out
        void CoinShopBuy(Request r, User u, RewardPacket p)
        {
            Row pvp = PvpOf(u);
            List<JsonElement> goods = JsonSerializer.Deserialize<List<JsonElement>>(pvp.Str("ShopInfo"));
            if (!int.TryParse(p.paramStr, out int slot) || slot < 0 || slot >= goods.Count) throw Missing("Goods");
            JsonElement g = goods[slot];
            if (g.GetProperty("buyType").GetInt32() != 0) throw Missing("Goods");
            p.Add(g.GetProperty("rType").GetInt32(), g.GetProperty("rID").GetString(), g.GetProperty("rCount").GetInt32());
            p.Add(RewardVampCoin, string.Empty, -g.GetProperty("cost").GetInt32());   // last: a refused request has taken no coin
            pvp["ShopInfo"] = JsonSerializer.Serialize(goods.Select((x, i) => i != slot ? (object)x : new
                { rType = x.GetProperty("rType").GetInt32(), rID = x.GetProperty("rID").GetString(), rCount = x.GetProperty("rCount").GetInt32(),
                  cost = x.GetProperty("cost").GetInt32(), buyType = SoldOut }));
        }

        /// <summary>The latest start of a league (VPvPManager.GetInitDate: PVP_INIT_WEEK's day at PVP_INIT_HOUR:PVP_INIT_MINUTE).</summary>
        long LeagueStart()
        {
            DateTime now = DateTime.Now, start = now.Date.AddHours(PvpCommon("PVP_INIT_HOUR")).AddMinutes(PvpCommon("PVP_INIT_MINUTE"));
            start = start.AddDays(PvpCommon("PVP_INIT_WEEK") - (int)now.DayOfWeek);
            if (start > now) start = start.AddDays(-7);
            return new DateTimeOffset(start).ToUnixTimeSeconds();
        }

        [RewardRule(ReqLeagueReward)] // Protocol.Type.Reward_For_PVPLeague: once a league has ended since the user's, its weekly rewards by the
        // league and the rank (T_PVP_League, T_PVP_Ranking_Reward); the user's league starts anew
        void PvpLeagueReward(Request r, User u, RewardPacket p)
        {
            Row pvp = PvpOf(u);
            if (pvp.Long("InitDate") >= LeagueStart() && pvp.Int("RewardType") == 0) throw Missing("LeagueReward");
            JsonElement league = LeagueRow(pvp);
            p.Add(RewardTypeOf(Col(league, "_weekly_reward_type")), Col(league, "_weekly_reward_ID"), ColInt(league, "_weekly_reward_value"));
            int rank = pvp.Int("Rank");
            foreach (JsonElement row in TableRows("T_PVP_Ranking_Reward").Where(x => rank >= ColInt(x, "_ranking_min") && rank <= ColInt(x, "_ranking_max")))
                p.Add(RewardTypeOf(Col(row, "_weekly_reward_type")), Col(row, "_weekly_reward_ID"), ColInt(row, "_weekly_reward_value"));
            pvp["InitDate"] = Now();
            pvp["RewardType"] = 0;
            pvp["PrevRank"] = pvp["Rank"];
            PushPvp(r, u);   // the new league's date, which the client reads from 1218 alone (its weekly rewards, gem, are not refused)
        }

        [RewardRule(ReqDefenceReward)] // Protocol.Type.Reward_For_PVPDefHistory: paramStr a won defence of the history, its PvP coin (T_PVP_Common
        // PVP_DEFENSE_VC), PVP_DEFENSE_DAILY_LIMIT a day; resultStr1 the rewards taken today (the save PvpDefRewardCnt)
        void PvpDefenceReward(Request r, User u, RewardPacket p)
        {
            Row won = u.PvpHistory.Find(h => h.Long("uID") == ToLong(p.paramStr) && h.Int("RewardType") == 1);
            if (won == null) throw Missing("DefenceReward");
            if (u.PvpDefenceDay != Today()) SetSave(u, "PvpDefRewardCnt", "0", SaveServer);
            int taken = SaveInt(u, "PvpDefRewardCnt");
            if (taken >= PvpCommon("PVP_DEFENSE_DAILY_LIMIT")) throw Full("DefenceReward");
            p.Add(RewardVampCoin, string.Empty, PvpCommon("PVP_DEFENSE_VC"));
            won["RewardType"] = 2;
            u.PvpDefenceDay = Today();
            SetSave(u, "PvpDefRewardCnt", (taken + 1).ToString(), SaveServer);
            p.resultStr1 = (taken + 1).ToString();
        }
    }
}
