// Stand-in for the game's servers: the camp's own rules, answered from the user's state (GameServer.User.cs) and the
// camp's tables (the data folder): the dark box (1400 DARKNESS_BOX_OPEN), the coffin (1304 in the saves; 1400 its
// time cut short, its slots unlocked).
// The tests' fixtures (a state the game reaches by play a test does not repeat: past the tutorial, a unit fallen in a
// stage, a key found in the darkness) are set on the last user made.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Stubs.Server
{
    public sealed partial class GameServer
    {
        // The user's zone records (1211, VPacketZoneRecord): its clears and cubes of each zone, the cube rewards taken.
        const string ZoneColumns = "uID:l AssetID:i CubeCount:i CubeReward:s ClearCnt:i";

        sealed partial class User
        {
            public readonly List<Row> Zones = new List<Row>();
        }

        /// <summary>The zone records pushed at the user's load (1211, ReqType 0: all of them).</summary>
        static void PushZones(Request r, User u) => Push(r, 1211, w => w.Int(0).Int(0).List(u.Zones, (c, row) => row.Write(c)));

        User LastUser()
        {
            lock (stateLock) return members.Values.Where(a => a.User != null).OrderBy(a => a.MemberId).Last().User;
        }

        /// <summary>Fixture: a column of the last user's info.</summary>
        internal void SetUserColumn(string column, object value)
        {
            lock (stateLock) LastUser().Info[column] = value;
        }

        /// <summary>Fixture: a key/value the client keeps on the server (its 1319 save) for the last user.</summary>
        internal void SetUserSave(string key, string value)
        {
            lock (stateLock) SetSave(LastUser(), key, value, 0);
        }

        /// <summary>Fixture: a count of the material (its string ID) given to the last user; its unique ID.</summary>
        internal long GiveMaterial(string strId, int count)
        {
            lock (stateLock) return AddMaterial(LastUser(), strId, count).Long("ItemSerial");
        }

        /// <summary>Fixture: the first zones of the adventure (T_Field_Zone_Info's ids from 490001) cleared once, the cubes
        /// found in each.</summary>
        internal void GiveClearedZones(int zones, int cubes)
        {
            lock (stateLock)
            {
                User u = LastUser();
                for (int i = 1; i <= zones; i++)
                    u.Zones.Add(new Row(ZoneColumns, "uID", u.NewId(KindObject), "AssetID", 490000 + i, "CubeCount", cubes, "CubeReward", "[]", "ClearCnt", 1));
            }
        }

        /// <summary>Fixture: a count of the item (its string ID, T_Item_Info) given to the last user.</summary>
        internal void GiveItem(string strId, int count)
        {
            lock (stateLock)
            {
                User u = LastUser();
                int assetId = TableRow("T_Item_Info", "_str_ID", strId).Value.GetProperty("ID").GetInt32();
                u.Items.Add(new Row(ItemColumns, "ItemSerial", u.NewId(KindItem), "InvenType", InvenBag, "AssetID", assetId, "Count", count, "CreateDate", Now()));
            }
        }

        /// <summary>Fixture: a unit of the character asset given to the last user, of that human type; its unique ID.</summary>
        internal long GiveUnit(int assetId, int humanType)
        {
            lock (stateLock)
            {
                User u = LastUser();
                Row unit = new Row(UnitColumns, "UnitSerial", u.NewId(KindCharacter), "AssetID", assetId, "HumanType", humanType,
                    "Level", 1, "Grade", 1, "MaxLevel", ConfigInt("MaxUnitLevel", 200), "SkillLevelList", "[1,1,1,1]", "CreateDate", Now(), "OptionList", "[]");
                u.Units.Add(unit);
                return unit.Long("UnitSerial");
            }
        }

        const int KindItem = 3, KindMaterial = 4, KindObject = 5;   // eUniqIDType
        // The reward types of the answer's list as VRewardManager.OnReceive applies them (defRewardType).
        const int RewardGold = 1, RewardGem = 2, RewardMaterial = 240;
        const int ReqDarkBoxOpen = 78;   // eUserRewardType.DARKNESS_BOX_OPEN

        /// <summary>The answer of a reward request (1400): the request's packet (CUserRewardPacket) with its result strings
        /// and the changes made, each as CRewardData (the type, the asset, the change, the unique ID, the new count or total).</summary>
        sealed class RewardAnswer
        {
            public readonly Dictionary<string, object> Packet = new Dictionary<string, object>();
            readonly List<object> changes = new List<object>();

            public RewardAnswer(Request r)
            {
                JsonElement p = JsonDocument.Parse(r.Str("RewardJson") is { Length: > 0 } json ? json : "{}").RootElement;
                foreach (string key in new[] { "paramStr", "resultStr1", "resultStr2", "resultStr3" })
                    Packet[key] = p.TryGetProperty(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : string.Empty;
                Packet["reqType"] = r.Int("ReqType");
                Packet["rewardList"] = changes;
            }

            public string Param => (string)Packet["paramStr"];

            public RewardAnswer Change(int type, string asset, int value, long id, object result)
            {
                changes.Add(new { rewardType = type, assetID = asset, value, itemId = id, resultStr = Convert.ToString(result) });
                return this;
            }

            public byte[] Done(Request r) => r.W.Int(r.Int("ReqType")).Str(JsonSerializer.Serialize(Packet)).Done();
        }

        /// <summary>The camp's reward requests (1400) with a rule of their own, answered from the user's state; null for a
        /// ReqType that is not the camp's.</summary>
        byte[] CampReward(Request r)
        {
            User u = r.Account.User;
            if (u == null) return r.W.Error(ErrorNoUser, "NoGameUser");
            RewardAnswer a;
            try { a = new RewardAnswer(r); }
            catch (JsonException) { return Refuse(r, "BadRewardJson"); }
            switch (r.Int("ReqType"))
            {
                case ReqDarkBoxOpen: return DarkBoxOpen(r, u, a);
            }
            return null;
        }

        /// <summary>A material change in the answer: its asset's string ID, the change, its row (the new count).</summary>
        RewardAnswer MaterialChange(RewardAnswer a, User u, string strId, int count)
        {
            Row row = AddMaterial(u, strId, count);
            a.Change(RewardMaterial, strId, count, row.Long("ItemSerial"), row.Int("Count"));
            if (row.Int("Count") == 0) u.Materials.Remove(row);
            return a;
        }

        /// <summary>The gem total changed (less than 0: paid), in the answer; false when the user has too few.</summary>
        static bool PayGem(RewardAnswer a, User u, int gem)
        {
            if (u.Info.Int("Gem") < gem) return false;
            u.Info["Gem"] = u.Info.Int("Gem") - gem;
            a.Change(RewardGem, string.Empty, -gem, 0, u.Info.Int("Gem"));
            return true;
        }

        static readonly Random random = new Random();

        /// <summary>All the rows of a table (none when there is no such table).</summary>
        JsonElement[] TableRows(string table)
        {
            if (!tables.TryGetValue(table, out string json)) return Array.Empty<JsonElement>();
            using (JsonDocument doc = JsonDocument.Parse(json))
                return doc.RootElement.EnumerateArray().Select(row => row.Clone()).ToArray();
        }

        // The dark box (Popup_DarkBox): paramStr 1 opened with a key (a material of effect OPEN_DARK_CHEST), 2 with gems
        // (T_Camp_Darkness_Chest_Open by the user's openings so far today); it gives one of T_Camp_Darkness_Chest_Reward.
        byte[] DarkBoxOpen(Request r, User u, RewardAnswer a)
        {
            if (a.Param == "1")
            {
                Row key = u.Materials.Find(m => m.Int("Count") > 0 && TableRow("T_Item_Material_Info", m.Int("AssetID")) is JsonElement info
                    && info.GetProperty("_effect_type").GetString() == "OPEN_DARK_CHEST");
                if (key == null) return Refuse(r, "NoDarkKey");
                MaterialChange(a, u, TableRow("T_Item_Material_Info", key.Int("AssetID")).Value.GetProperty("_str_ID").GetString(), -1);
            }
            else if (a.Param == "2")
            {
                Row count = u.Saves.Find(s => s.Str("StrKey") == "DarknessOpenCnt");
                Row day = u.Saves.Find(s => s.Str("StrKey") == "DarknessOpenDay");
                int opened = count != null && day != null && day.Str("StrValue") == Today().ToString() ? int.Parse(count.Str("StrValue")) : 0;
                JsonElement? cost = TableRow("T_Camp_Darkness_Chest_Open", "_index", (opened + 1).ToString());
                if (cost == null) return Refuse(r, "NoOpeningLeftToday");
                if (!PayGem(a, u, cost.Value.GetProperty("_need_gem").GetInt32())) return Refuse(r, "NotEnoughGem");
                SetSave(u, "DarknessOpenCnt", (opened + 1).ToString(), SaveServer);
                SetSave(u, "DarknessOpenDay", Today().ToString(), SaveServer);
            }
            else return Refuse(r, "BadParam");
            JsonElement[] rewards = TableRows("T_Camp_Darkness_Chest_Reward");
            JsonElement reward = rewards[random.Next(rewards.Length)];
            MaterialChange(a, u, reward.GetProperty("_reward_strID").GetString(), reward.GetProperty("_reward_value").GetInt32());
            return a.Done(r);
        }

        /// <summary>Adds a count (less than 0: takes) of a material by its string ID; its row, or null when there is none
        /// such or too few.</summary>
        Row AddMaterial(User u, string strId, int count)
        {
            JsonElement? info = TableRow("T_Item_Material_Info", "_str_ID", strId);
            if (info == null) return null;
            int assetId = info.Value.GetProperty("ID").GetInt32();
            Row row = u.Find(u.Materials, "AssetID", assetId);
            if ((row == null ? 0 : row.Int("Count")) + count < 0) return null;
            if (row == null) u.Materials.Add(row = new Row(ItemColumns, "ItemSerial", u.NewId(KindMaterial), "InvenType", InvenBag, "AssetID", assetId, "CreateDate", Now()));
            row["Count"] = row.Int("Count") + count;
            return row;
        }
    }
}
