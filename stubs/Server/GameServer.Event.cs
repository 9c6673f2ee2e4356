// Stand-in for the game's servers: the events and achievements of the event board (UI_EventCheckBoard), from the data
// folder's Events.json (the server's own tables: the events with their day rewards, the server events, the
// achievements with their levels, the new user's mails). Pushed at the user's load and answered on request: 1214 the
// running events and their rewards, 1215 the user's progress in them, 1224 the running server events. The daily and
// event checks are taken once a game day (from the config's InitHour) through 1400 (ReqType 51, 52): the next day of
// the event, its reward by mail. 1213 lists the achievements (ReqType 1; 3 one of them; 5 those whose reward is ready) with the
// progress the user's state holds; 1400 ReqType 54 takes a ready reward once and moves the achievement to its next level.
// The daily missions (the achievements of List 2, ReqType 2 and 4) each of one level, its reward taken once a game day (53).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Stubs.Server
{
    public sealed partial class GameServer
    {
        // The columns of the user's progress in an event, in the order 1215 reads them (RewardType 1: today's reward is ready).
        const string EventColumns = "uID:l EvtType:i StrID:s Value:i Param:s UpdateTick:l RewardType:i";
        // VUserManager.eEventRewardType: the board's reward requests (1400 ReqType), and the event each check takes.
        const int RecvDailyCheck = 51, RecvEventCheck = 52, RecvDailyMission = 53, RecvAchievement = 54, EventDaily = 1, EventSpecial = 2;
        const int AchieveList = 1, MissionList = 2;   // VUserManager.eDailyMissionType.Achieve, Daily_Mission

        sealed partial class User
        {
            public readonly List<Row> EventChecks = new List<Row>();
            /// <summary>The levels of each achievement whose reward is taken.</summary>
            public readonly Dictionary<int, int> AchieveTaken = new Dictionary<int, int>();
            /// <summary>The game day (GameDay) each daily mission's reward was last taken.</summary>
            public readonly Dictionary<int, int> MissionTaken = new Dictionary<int, int>();
        }

        JsonDocument eventData;

        void LoadEvents(string folder)
        {
            string file = Path.Combine(folder, "Events.json");
            if (File.Exists(file)) eventData = JsonDocument.Parse(File.ReadAllText(file));
        }

        /// <summary>A list of Events.json (none when there is no such file or list).</summary>
        List<JsonElement> EventData(string name)
        {
            List<JsonElement> rows = new List<JsonElement>();
            if (eventData != null && eventData.RootElement.TryGetProperty(name, out JsonElement list))
                foreach (JsonElement row in list.EnumerateArray()) rows.Add(row);
            return rows;
        }

        static string Text(JsonElement row, string name)
        {
            JsonElement v = row.GetProperty(name);
            return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
        }

        static bool Running(JsonElement row, string start, string end)
        {
            DateTime now = DateTime.Now;
            return DateTime.Parse(Text(row, start)) <= now && now < DateTime.Parse(Text(row, end));
        }

        /// <summary>The start of the game day (the config's InitHour, local time, as the client's NetDateTime reckons it).</summary>
        long DayStart()
        {
            DateTime now = DateTime.Now, start = now.Date.AddHours(ConfigInt("InitHour", 0));
            return new DateTimeOffset(now < start ? start.AddDays(-1) : start).ToUnixTimeSeconds();
        }

        /// <summary>The game day: its start in minutes (an int; seconds are not).</summary>
        int GameDay() => (int)(DayStart() / 60);

        List<JsonElement> Events() => EventData("Events").FindAll(e => Running(e, "StartDate", "EndDate"));

        Writer EventInfo(Writer w, int reqType)
        {
            List<JsonElement> events = Events();
            w.Int(reqType).List(events, (c, e) => c.Int(e.GetProperty("EvtType").GetInt32()).Str(Text(e, "StrID")).Str(Text(e, "StartDate"))
                .Str(Text(e, "EndDate")));
            List<(int evtType, string strId, int day, JsonElement reward)> rewards = new List<(int, string, int, JsonElement)>();
            foreach (JsonElement e in events)
            {
                int day = 0;
                foreach (JsonElement reward in e.GetProperty("Rewards").EnumerateArray())
                    rewards.Add((e.GetProperty("EvtType").GetInt32(), Text(e, "StrID"), ++day, reward));
            }
            // a reward's AssetID: the event's type times 1000 plus its day (the stand-in's own numbering)
            w.List(rewards, (c, x) => c.Int(x.evtType * 1000 + x.day).Int(x.evtType).Str(x.strId).Int(x.day).Str(Text(x.reward, "RewardType"))
                .Str(Text(x.reward, "RewardId")).Int(x.reward.GetProperty("RewardValue").GetInt32()));
            return RelayEventList(w);   // the relay gift's (GameServer.Shop.cs)
        }

        Writer EventUserInfo(Writer w, User u, int reqType)
        {
            foreach (Row row in u.EventChecks) row["RewardType"] = row.Long("UpdateTick") < DayStart() ? 1 : 0;
            return w.Int(reqType).List(u.EventChecks, (c, row) => row.Write(c));
        }

        Writer ServerEventInfo(Writer w, int reqType)
        {
            List<JsonElement> events = EventData("ServerEvents").FindAll(e => Running(e, "_start_date", "_end_date"));
            return w.Int(reqType).List(events, (c, e) =>
            {
                c.Int(e.GetProperty("id").GetInt32()).Str(Text(e, "_event_strID")).Str(Text(e, "_start_date")).Str(Text(e, "_end_date"))
                    .Int(e.GetProperty("_server_ID").GetInt32()).Str(Text(e, "_event_type"));
                for (int i = 1; i <= 5; i++) c.Str(Text(e, "_param_" + i));
            });
        }

        /// <summary>The events, the user's progress and the server events, pushed at the user's load.</summary>
        void PushEvents(Request r, User u)
        {
            Push(r, 1214, w => EventInfo(w, 0));
            Push(r, 1215, w => EventUserInfo(w, u, 0));
            Push(r, 1224, w => ServerEventInfo(w, 0));
        }

        [Action(1214)] // the running events and their day rewards
        byte[] EventList(Request r) => EventInfo(r.W, r.Int("ReqType")).Done();

        [Action(1215)] // the user's progress in the events
        byte[] EventUser(Request r) => r.Account.User == null ? r.W.Error(ErrorNoUser, "NoGameUser") : EventUserInfo(r.W, r.Account.User, r.Int("ReqType")).Done();

        [Action(1224)] // the running server events
        byte[] ServerEvents(Request r) => ServerEventInfo(r.W, r.Int("ReqType")).Done();

        /// <summary>An achievement as the user stands in it: its level (the first whose reward is not taken), the progress
        /// and that level's requirement and reward; RewardType 0 under way, 1 the reward ready, 2 every level's taken.</summary>
        sealed class Achievement
        {
            public int AssetID, List, ModeType, Level, MaxLevel, Achieve, Require, RewardType, rValue;
            public string rType, rID;
        }

        List<Achievement> Achievements(User u)
        {
            List<Achievement> list = new List<Achievement>();
            foreach (JsonElement e in EventData("Achievements"))
            {
                List<JsonElement> levels = new List<JsonElement>(e.GetProperty("Levels").EnumerateArray());
                Achievement a = new Achievement { AssetID = e.GetProperty("AssetID").GetInt32(), List = e.GetProperty("List").GetInt32(),
                    ModeType = e.GetProperty("ModeType").GetInt32(), MaxLevel = levels.Count };
                u.AchieveTaken.TryGetValue(a.AssetID, out int taken);
                if (a.List == MissionList) taken = u.MissionTaken.TryGetValue(a.AssetID, out int day) && day == GameDay() ? levels.Count : 0;
                JsonElement level = levels[Math.Min(taken, levels.Count - 1)];
                a.Level = Math.Min(taken + 1, levels.Count);
                a.Require = level.GetProperty("Require").GetInt32();
                a.rType = Text(level, "rType");
                a.rID = Text(level, "rID");
                a.rValue = level.GetProperty("rValue").GetInt32();
                switch (Text(e, "Progress"))
                {
                    case "Gold": a.Achieve = u.Info.Int("Gold"); break;
                    case "Level": u.Units.ForEach(unit => a.Achieve = Math.Max(a.Achieve, unit.Int("Level"))); break;
                    case "Units": a.Achieve = u.Units.Count; break;
                }
                a.RewardType = taken >= levels.Count ? 2 : a.Achieve >= a.Require ? 1 : 0;
                list.Add(a);
            }
            return list;
        }

        [Action(1213)] // achievements: ReqType 1 the achievements, 2 the daily missions, 3/4 one of them (ReqAssetID), 5 those ready
        byte[] AchieveInfo(Request r)
        {
            User u = r.Account.User;
            if (u == null) return r.W.Error(ErrorNoUser, "NoGameUser");
            int reqType = r.Int("ReqType"), assetId = r.Int("ReqAssetID"), kind = reqType == 2 || reqType == 4 ? 2 : AchieveList;
            List<Achievement> list = Achievements(u).FindAll(a => reqType == 5 ? a.RewardType == 1
                : a.List == kind && (reqType < 3 || a.AssetID == assetId));
            return r.W.Int(reqType).Int(assetId).List(list, (c, a) => c.Int(a.AssetID).Int(a.ModeType).Int(a.Level).Int(a.MaxLevel).Int(a.Achieve)
                .Int(a.Require).Int(a.RewardType).Str(a.rType).Str(a.rID).Int(a.rValue)).Done();
        }

        [RewardRule(RecvDailyCheck), RewardRule(RecvEventCheck)] // the check of the game day: the next day, its reward by mail; resultStr1 the day
        void TakeEventCheck(Request r, User u, RewardPacket p)
        {
            int evtType = p.reqType == RecvDailyCheck ? EventDaily : EventSpecial;
            JsonElement ev = Events().Find(e => e.GetProperty("EvtType").GetInt32() == evtType);
            if (ev.ValueKind == JsonValueKind.Undefined) throw Missing("Event");
            Row row = u.EventChecks.Find(c => c.Int("EvtType") == evtType);
            if (row != null && row.Long("UpdateTick") >= DayStart()) throw new Refusal(ErrorBadRequest, "CheckedToday");
            if (row == null) u.EventChecks.Add(row = new Row(EventColumns, "uID", u.NewId(0), "EvtType", evtType, "StrID", Text(ev, "StrID")));
            List<JsonElement> rewards = new List<JsonElement>(ev.GetProperty("Rewards").EnumerateArray());
            int day = row.Int("Value") % rewards.Count + 1;   // after the last day the days start again
            row["Value"] = day;
            row["UpdateTick"] = Now();
            row["RewardType"] = 0;
            JsonElement reward = rewards[day - 1];
            SendMail(u, ev.GetProperty("MailType").GetInt32(), Text(reward, "RewardType"), Text(reward, "RewardId"),
                reward.GetProperty("RewardValue").GetInt32());
            p.rewardList.Clear();
            p.resultStr1 = day.ToString();
        }

        // An achievement's ready reward (paramStr its ID), taken once: it moves to its next level; a daily mission's, once a game
        // day. (Kept before the reward is applied: the data's rewards are gold or gems, gains never refused.)
        [RewardRule(RecvAchievement), RewardRule(RecvDailyMission)]
        void TakeAchievement(Request r, User u, RewardPacket p)
        {
            int list = p.reqType == RecvAchievement ? AchieveList : MissionList;
            Achievement a = Achievements(u).Find(x => x.List == list && x.AssetID.ToString() == p.paramStr);
            if (a == null) throw Missing("Achievement");
            if (a.RewardType != 1) throw new Refusal(ErrorBadRequest, a.RewardType == 2 ? "AchievementTaken" : "AchievementNotDone");
            p.rewardList.Clear();
            p.Add(RewardTypeOf(a.rType), a.rID, a.rValue);
            if (list == AchieveList) u.AchieveTaken[a.AssetID] = a.Level;
            else u.MissionTaken[a.AssetID] = GameDay();
        }
    }
}
