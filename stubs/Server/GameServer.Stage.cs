// Stand-in for the game's servers: the fields of the adventure (1309, VFieldManager; START in GameServer.Field.cs) and
// their progress in the user's state. START of the explore mode or the darkness makes the field of the zone as the
// client's VDataFieldInfo.SetCreateField makes one from the tables (its fields in order, a stage of each one's stage box
// and maybe a boss of its boss box, by _pdf; a market: GameServer.Market.cs) and pushes it (1209); the monsters are the
// client's to make and place, the map objects the client places are the floor's ObjectInfo, drawn here as the client's
// VFObjectManager draws them (a map object picked up, 1400 ReqType 2: its reward, the object gone). MOVE goes to a floor
// of that field (its map objects drawn; the first entry of a floor gives one of the cleared floor's clear rewards),
// CONTINUE goes back into it from the camp, RESULT ends it (a cleared zone's record: its clear count and cubes, 1211; a
// failed field's gold lost). The field in progress and the zones' records are pushed at the
// login (1209, 1211). A battle's reward (1400 ReqType 4): the monsters' drops (an overkill's too) and experience, the
// torch's burning. The torch (the field's TorchLight): full as a field starts or is gone back into, lowered by each
// battle, refilled by oil (GameServer.Items.cs), as BONUS_TorchLight gains. A tomb broken on the way (1400 ReqType 1):
// one of the floor's taken, its reward drawn (T_Field_Tomb_Reward).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Stubs.Server
{
    public sealed partial class GameServer
    {
        const int GameModeMove = 3, GameModeContinue = 4, GameModeResult = 5;   // eGameModeCmdType
        const int ModeExplore = 1, ZoneDarkness = 100, ZoneModeDarkness = 5;     // VUserManager.GAME_MODE.EXPLORE, the darkness zone and its _mode
        const int ResultClear = 1, ResultFailed = 2;                            // NetResultGameMode: 1 cleared, 2 failed, 100 the map did not load
        const string FieldColumns = "ZoneIdx:i FieldIdx:i FieldList:s SoulCount:i TombCount:i ObjectInfo:s MonsterInfo:s StageList:s BossList:s "
            + "TorchLight:i StateType:i";
        const string ZoneColumns = "uID:l AssetID:i CubeCount:i CubeReward:s ClearCnt:i";
        const int KindZone = 9;   // the stand-in's own kind of unique ID: a zone's record
        const int InvenMaterial = 3;   // the materials' inventory of a 1208 update (VRecvUser.ResLoadItemNormal)
        const int RewardTorch = 104;   // defRewardType.BONUS_TorchLight: resultStr the torch's new value
        // T_Field_Common's rows (the client's table in code): TORCH_VALUE_MAX, BATTLE_DECREASE_TORCH_VALUE_MIN and _MAX
        int TorchMax => FieldCommon("TORCH_VALUE_MAX");
        int BattleTorchMin => FieldCommon("BATTLE_DECREASE_TORCH_VALUE_MIN");
        int BattleTorchMax => FieldCommon("BATTLE_DECREASE_TORCH_VALUE_MAX");

        int FieldCommon(string strId) => ColInt(TableRow("T_Field_Common", "_str_ID", strId) ?? throw Missing(strId), "_value");

        sealed partial class User
        {
            /// <summary>The field in progress (null: none) and the records of the zones played (VPacketZoneRecord).</summary>
            public Row Field;
            public readonly List<Row> Zones = new List<Row>();
        }

        static int[] Ints(string json) => JsonSerializer.Deserialize<int[]>(string.IsNullOrEmpty(json) ? "[]" : json);
        static string Json(IEnumerable<int> ids) => "[" + string.Join(",", ids) + "]";

        Row ZoneRecord(User u, int zoneAid) => u.Zones.Find(z => z.Int("AssetID") == zoneAid);

        /// <summary>The zone of the mode's START (its T_Field_Zone_Info row), if it is open to the user: the zone it needs cleared.</summary>
        JsonElement? OpenZone(User u, int zone)
        {
            JsonElement? row = TableRow("T_Field_Zone_Info", "_zone", zone.ToString());
            if (row == null) return null;
            int need = ColInt(row.Value, "_need_zone");
            if (need == 0) return row;
            if (ColInt(row.Value, "_mode") == ZoneModeDarkness)   // the darkness: that many zones cleared (UI_Darkness)
                return u.Zones.Count(z => z.Int("ClearCnt") > 0) >= need ? row : null;
            JsonElement? needed = TableRow("T_Field_Zone_Info", "_zone", need.ToString());
            Row record = needed == null ? null : ZoneRecord(u, ColInt(needed.Value, "ID"));
            return record != null && record.Int("ClearCnt") > 0 ? row : null;
        }

        /// <summary>A stage of the field's stage box and maybe a boss of its boss box (by the field's _boss_pct).</summary>
        (int stage, int boss) DrawStage(JsonElement field)
        {
            JsonElement? stage = Pick(TableRows("T_Field_Stage_Box", "_str_ID", Col(field, "_stage_box_ID")));   // a box's row by _pdf (GameServer.Reward.cs)
            JsonElement? boss = System.Random.Shared.Next(100) < ColInt(field, "_boss_pct") ? Pick(TableRows("T_Field_Boss_Box", "_str_ID", Col(field, "_boss_box_ID"))) : null;
            return (stage == null ? 0 : ColInt(stage.Value, "_stage_ID"), boss == null ? 0 : ColInt(boss.Value, "_boss_ID"));
        }

        /// <summary>START of a mode with fields (explore, the darkness): the new field of the zone, pushed (1209); false when the
        /// zone is not open or has no fields. The darkness' list holds its current floor alone (VDataFieldInfo: zone 100).</summary>
        bool StartField(Request r, User u, int zone)
        {
            if (OpenZone(u, zone) == null) return false;
            List<JsonElement> fields = TableRows("T_Field_Info", "_zone", zone.ToString()).OrderBy(f => ColInt(f, "_stage_number")).ToList();
            if (fields.Count == 0) return false;
            if (zone == ZoneDarkness) fields.RemoveRange(1, fields.Count - 1);
            List<int> ids = fields.Select(f => ColInt(f, "ID")).ToList(), stages = new List<int>(), bosses = new List<int>();
            foreach (JsonElement f in fields)
            {
                (int stage, int boss) = DrawStage(f);
                if (stage == 0) return false;
                stages.Add(stage);
                bosses.Add(boss);
            }
            if (zone != ZoneDarkness) MakeMarket(u, zone, ids, stages, bosses);   // its market floor (GameServer.Market.cs)
            u.Field = new Row(FieldColumns, "ZoneIdx", zone, "FieldIdx", 1, "FieldList", Json(ids),
                "StageList", Json(stages), "BossList", Json(bosses), "TombCount", ColInt(fields[0], "_tomb_count"), "TorchLight", TorchMax);
            u.Field["ObjectInfo"] = MapObjects(u, DrawMapObjects(fields[0]));
            PushField(r, u.Field);
            return true;
        }

        /// <summary>A floor's map objects as the client's VFObjectManager.CreateObjectList draws them: _map_object_min to _max of
        /// its _map_object_box_ID, each by _pdf (their T_Field_Map_Object IDs); none on a floor that is no field (a market's).</summary>
        List<int> DrawMapObjects(JsonElement? field)
        {
            var ids = new List<int>();
            if (field == null) return ids;
            List<JsonElement> box = TableRows("T_Field_Map_Object_Box", "_str_ID", Col(field.Value, "_map_object_box_ID"));
            for (int n = System.Random.Shared.Next(ColInt(field.Value, "_map_object_min"), ColInt(field.Value, "_map_object_max") + 1); n > 0; n--)
                if (Pick(box) is JsonElement row) ids.Add(ColInt(row, "_map_object_ID"));
            return ids;
        }

        /// <summary>The field's ObjectInfo: the objects as the client's VDataFieldObject list, each under a new uniqID ("[]" for
        /// none, which the client loads as it is rather than making its own).</summary>
        static string MapObjects(User u, IEnumerable<int> ids) =>
            JsonSerializer.Serialize(ids.Select(id => new { m_uniqID = u.NewId(KindObject), m_idType = KindObject, m_assetID = id }));

        void PushField(Request r, Row field)
        {
            Push(r, 1209, w => { w.Long(0); field.Write(w); return w; });
            PushMart(r, r.Account.User);   // the field's market (GameServer.Market.cs)
        }

        /// <summary>The login's field and zone records (1209, 1211): the field in progress (ZoneIdx 0: none).</summary>
        void PushStage(Request r, User u)
        {
            PushField(r, u.Field ?? new Row(FieldColumns, "FieldList", "[]", "StageList", "[]", "BossList", "[]"));
            Push(r, 1211, w => w.Int(0).Int(0).List(u.Zones, (c, row) => row.Write(c)));
        }

        // ---- the battle's reward (1400 ReqType 4, VMonsterManager.OnBattleReward) ----

        const int ReqBattleReward = 4, RewardPartyExp = 103;   // VMonsterManager.REQTYPE_BATTLE_REWARD, defRewardType.REWARD_PARTY_EXP
        const int HumanNormalMax = 0;                            // VPlayerUnit.GetNeedExp: a unit of a human type above 0 needs _need_exp_main

        /// <summary>The battle's monsters (paramStr: each one's asset ID and 1 when an overkill killed it) give their drops (each
        /// of a monster's three rewards by its _drop_permil, and an overkilled one's _ok_reward by its permil, those of the reward
        /// types kept here) and their _acq_exp to each party member alive after the battle; the party's HP, MP and cooldown
        /// after it (resultStr1: VPacketPlayerBattleResult) are kept.</summary>
        [RewardRule(ReqBattleReward)]
        void BattleReward(Request r, User u, RewardPacket p)
        {
            int[][] monsters;
            try { monsters = JsonSerializer.Deserialize<int[][]>(p.paramStr); }
            catch (JsonException) { monsters = null; }
            if (monsters == null || monsters.Length == 0 || Array.Exists(monsters, m => m == null || m.Length != 2)) throw Missing("Monster");
            int exp = 0;
            var drops = new Dictionary<(int, string), int>();
            foreach (int[] killed in monsters)
            {
                JsonElement monster = TableRow("T_Field_Monster", killed[0]) ?? throw Missing("Monster");
                exp += ColInt(monster, "_acq_exp");
                foreach (string drop in new[] { "_reward1_", "_reward2_", "_reward3_", "_ok_reward_" }.Take(killed[1] == 1 ? 4 : 3))
                {
                    int type = RewardTypeOf(Col(monster, drop + "type"));
                    if (type == 0 || System.Random.Shared.Next(1000) >= ColInt(monster, drop + "drop_permil")) continue;
                    var key = (type, Col(monster, drop + "strID"));
                    drops[key] = drops.GetValueOrDefault(key) + ColInt(monster, drop + "value");
                }
            }
            foreach (var drop in drops) p.Add(drop.Key.Item1, drop.Key.Item2, drop.Value);
            List<long> alive = new List<long>();
            using (JsonDocument doc = JsonDocument.Parse(string.IsNullOrEmpty(p.resultStr1) ? "[]" : p.resultStr1))
                foreach (JsonElement result in doc.RootElement.EnumerateArray())
                {
                    Row unit = u.Find(u.Units, "UnitSerial", result.GetProperty("uID").GetInt64()) ?? throw Missing("Unit");
                    foreach (string column in new[] { "Hp", "Mp", "Cooltime" }) unit[column] = result.GetProperty(column).GetInt32();
                    if (unit.Int("Hp") > 0) alive.Add(unit.Long("UnitSerial"));
                }
            if (exp > 0 && alive.Count > 0) p.Add(RewardPartyExp, string.Empty, exp).resultStr = JsonSerializer.Serialize(alive);
            if (u.Field != null) p.Add(RewardTorch, string.Empty, -System.Random.Shared.Next(BattleTorchMin, BattleTorchMax + 1));
        }

        /// <summary>The field's torch raised or lowered by the value, within 0 and its max; a gain beyond a full torch is
        /// refused.</summary>
        [RewardType(RewardTorch)]
        void Torch(User u, Reward e, RewardPacket p)
        {
            if (u.Field == null) throw Missing("Field");
            int torch = u.Field.Int("TorchLight");
            if (e.value > 0 && torch >= TorchMax) throw Full("Torch");
            u.Field["TorchLight"] = Math.Clamp(torch + e.value, 0, TorchMax);
            e.resultStr = u.Field.Int("TorchLight").ToString();
        }

        /// <summary>The party's experience (resultStr: the units' IDs, then their VPacketPlayerExp): each unit's levels as the
        /// client reckons them (GameServer.Character.cs AddExp).</summary>
        [RewardType(RewardPartyExp)]
        void PartyExp(User u, Reward e, RewardPacket p)
        {
            var results = new List<object>();
            foreach (long id in JsonSerializer.Deserialize<long[]>(e.resultStr))
            {
                Row unit = u.Find(u.Units, "UnitSerial", id) ?? throw Missing("Unit");
                AddExp(unit, e.value, unit.Int("HumanType") > HumanNormalMax);
                results.Add(new { uID = id, Exp = unit.Int("Exp"), Level = unit.Int("Level"), IncreasePoint = unit.Int("IncreasePoint"),
                    SkillPoint = unit.Int("SkillPoint"), AddExp = e.value });
            }
            e.resultStr = JsonSerializer.Serialize(results);
        }

        const int ReqTomb = 1;   // Player.GainGoldByCemetry's reqType: a tomb broken on the way

        /// <summary>A tomb of the floor broken out of battle: one of the field's taken (resultStr1 those left) and a reward of the
        /// floor's _tomb_str_ID drawn from T_Field_Tomb_Reward by _pdf; refused when the floor has none left.</summary>
        [RewardRule(ReqTomb)]
        void TombReward(Request r, User u, RewardPacket p)
        {
            if (u.Field == null || u.Field.Int("TombCount") <= 0) throw Missing("Tomb");
            JsonElement floor = TableRow("T_Field_Info", Ints(u.Field.Str("FieldList"))[u.Field.Int("FieldIdx") - 1]) ?? throw Missing("Field");
            JsonElement reward = Pick(TableRows("T_Field_Tomb_Reward", "_strID", Col(floor, "_tomb_str_ID"))) ?? throw Missing("TombReward");
            p.Add(RewardTypeOf(Col(reward, "_reward_type")), Col(reward, "_reward_strID"), ColInt(reward, "_reward_value"));
            u.Field["TombCount"] = u.Field.Int("TombCount") - 1;
            p.resultStr1 = u.Field.Int("TombCount").ToString();
        }

        const int ReqMapObject = 2;   // Player.GetSpecialItem_Coroutine: a map object picked up

        /// <summary>A map object picked up (paramStr its uniqID in the field's ObjectInfo): its T_Field_Map_Object row's reward
        /// given, the object gone from the field.</summary>
        [RewardRule(ReqMapObject)]
        void MapObject(Request r, User u, RewardPacket p)
        {
            if (u.Field == null) throw Missing("Field");
            var objects = JsonSerializer.Deserialize<List<Dictionary<string, long>>>(u.Field.Str("ObjectInfo") is { Length: > 0 } json ? json : "[]");
            Dictionary<string, long> found = objects.Find(o => o["m_uniqID"] == ToLong(p.paramStr)) ?? throw Missing("MapObject");
            JsonElement row = TableRow("T_Field_Map_Object", (int)found["m_assetID"]) ?? throw Missing("MapObject");
            p.Add(RewardTypeOf(Col(row, "_reward_type")), Col(row, "_reward_ID"), ColInt(row, "_reward_value"));
            objects.Remove(found);
            u.Field["ObjectInfo"] = JsonSerializer.Serialize(objects);
        }

        /// <summary>1309 beside START: MOVE, CONTINUE and RESULT of the field in progress.</summary>
        byte[] StageCommand(Request r, User u)
        {
            switch (r.Int("CmdType"))
            {
                case GameModeMove: return MoveField(r, u);
                case GameModeContinue:   // StrParam2: the zone of the field to go back into
                    if (u.Field == null || u.Field.Int("ZoneIdx") != r.Int("StrParam2")) return Refuse(r, "NoFieldInProgress");
                    u.Field["TorchLight"] = TorchMax;   // the torch full again, as Player_camp.ContinueStageStart sets it
                    return Command(r).Str(string.Empty).Done();
                case GameModeResult: return ResultField(r, u);
            }
            return Refuse(r, "UnknownCommand");
        }

        /// <summary>MOVE (StrParam2 the field to go to, StrParam3 1 at a floor's first entry): the floor of the field's list, or
        /// the darkness' next floor; answers the zone and field, and at a first entry the cleared floor's reward (a VRewardItem).</summary>
        byte[] MoveField(Request r, User u)
        {
            if (u.Field == null) return Refuse(r, "NoFieldInProgress");
            int zone = u.Field.Int("ZoneIdx"), from = u.Field.Int("FieldIdx");
            List<int> fields = Ints(u.Field.Str("FieldList")).ToList(), stages = Ints(u.Field.Str("StageList")).ToList();
            JsonElement? cleared = TableRow("T_Field_Info", fields[zone == ZoneDarkness ? 0 : from - 1]);
            int to = r.Int("StrParam2"), stage;
            if (zone == ZoneDarkness)
            {
                JsonElement? next = cleared == null ? null : TableRows("T_Field_Info", "_zone", zone.ToString())
                    .Find(f => ColInt(f, "_stage_number") == ColInt(cleared.Value, "_stage_number") + 1);
                if (next == null) return Refuse(r, "NoNextFloor");
                to = ColInt(next.Value, "ID");
                stage = DrawStage(next.Value).stage;
                u.Field["FieldList"] = Json(new[] { to });
                u.Field["StageList"] = Json(new[] { stage });
            }
            else
            {
                int index = fields.IndexOf(to);
                if (index < 0) return Refuse(r, "NoSuchField");
                stage = stages[index];
                u.Field["FieldIdx"] = index + 1;
            }
            JsonElement? toField = TableRow("T_Field_Info", to);
            u.Field["TombCount"] = toField == null ? 0 : ColInt(toField.Value, "_tomb_count");
            u.Field["ObjectInfo"] = MapObjects(u, DrawMapObjects(toField));
            PushField(r, u.Field);   // the field at its new floor, as the client loads it (1209) before the answer's NextStage
            string reward = zone != ZoneDarkness && r.Int("StrParam3") == 1 && cleared != null ? FloorReward(r, u, cleared.Value) : string.Empty;
            return Command(r, r.Str("StrParam1"), zone == ZoneDarkness ? to.ToString() : zone.ToString(), zone == ZoneDarkness ? stage.ToString() : to.ToString())
                .Str(reward).Done();
        }

        /// <summary>A cleared floor's reward: one of its three clear rewards (_sc_reward_*), the box's content drawn by _pdf,
        /// given and pushed (1208 an item or a material, 1207 equipment); answered as a VRewardItem (empty: none, a full bag).</summary>
        string FloorReward(Request r, User u, JsonElement floor)
        {
            int k = System.Random.Shared.Next(1, 4);
            Reward e = new Reward { rewardType = RewardTypeOf(Col(floor, "_sc_reward_type_" + k)), assetID = Col(floor, "_sc_reward_strID_" + k),
                value = ColInt(floor, "_sc_reward_value_" + k) };
            try { Apply(u, e, new RewardPacket()); }   // the box opened (GameServer.Camp.cs)
            catch (Refusal) { return string.Empty; }
            int type = e.rewardType;
            if (type == RewardEquipId)
                Push(r, 1207, w => w.Long(0).Int(InvenBag).Long(e.itemId).List(new[] { u.Find(u.Equips, "ItemSerial", e.itemId) }, (c, row) => row.Write(c)));
            else if (type == RewardItemId)
                Push(r, 1208, w => w.Long(0).Int(InvenBag).Long(e.itemId).List(new[] { u.Find(u.Items, "ItemSerial", e.itemId) }, (c, row) => row.Write(c))
                    .List(new Row[0], (c, row) => row.Write(c)));
            else
                Push(r, 1208, w => w.Long(0).Int(InvenMaterial).Long(e.itemId).List(new Row[0], (c, row) => row.Write(c))
                    .List(new[] { u.Find(u.Materials, "ItemSerial", e.itemId) }, (c, row) => row.Write(c, "InvenType")));
            return JsonSerializer.Serialize(new { m_Type = type, m_ID = (int)ToLong(e.assetID), m_Count = e.value });
        }

        /// <summary>RESULT (StrParam1 1 cleared, 2 failed, 100 the map did not load): the field ends; a failed one loses its gold;
        /// a cleared explore zone's record counts the clear and the zone's cubes (answered: the zone's ID and its cubes, the
        /// records pushed, 1211).</summary>
        byte[] ResultField(Request r, User u)
        {
            Row field = u.Field;
            u.Field = null;
            if (field != null && r.Int("StrParam1") == ResultFailed) LoseGold(r, u);
            if (field == null || r.Int("StrParam1") != ResultClear || u.Info.Int("GameMode") != ModeExplore || field.Int("ZoneIdx") == ZoneDarkness)
                return Command(r).Str(string.Empty).Done();
            JsonElement? zone = TableRow("T_Field_Zone_Info", "_zone", field.Int("ZoneIdx").ToString());
            if (zone == null) return Command(r).Str(string.Empty).Done();
            int aid = ColInt(zone.Value, "ID");
            Row record = ZoneRecord(u, aid);
            if (record == null) u.Zones.Add(record = new Row(ZoneColumns, "uID", u.NewId(KindZone), "AssetID", aid, "CubeReward", "[]"));
            // every cube reward of the zone's cube type with the times it was taken, as the client's refresh reads each one
            Dictionary<int, int> taken = CubeTaken(record);   // GameServer.Camp.cs
            record["CubeReward"] = JsonSerializer.Serialize(TableRows("T_Field_Cube_Reward", "_str_ID", Col(zone.Value, "_cube_type"))
                .Select(c => new { aID = ColInt(c, "ID"), Count = taken.GetValueOrDefault(ColInt(c, "ID")) }));
            // pushed as it stood before this clear: the client's answer handler counts the clear and sets the cubes itself
            // (VFieldRewardManager.SetCubeCount)
            Push(r, 1211, w => w.Int(1).Int(aid).List(new[] { record }, (c, row) => row.Write(c)));
            record["ClearCnt"] = record.Int("ClearCnt") + 1;
            record["CubeCount"] = record.Int("CubeCount") + ColInt(zone.Value, "_cube_value");
            return Command(r, r.Str("StrParam1"), aid.ToString(), record.Int("CubeCount").ToString()).Str(string.Empty).Done();
        }

        /// <summary>A failed field's gold lost as the client's result reckons it (UI_ExplorerResult.ShowGold): all but the config's
        /// INIT_GOLD_SAVE percent, less the research's RESEARCH_GOLD_SAVE percent kept; the user's columns pushed (1202).</summary>
        void LoseGold(Request r, User u)
        {
            int gold = u.Info.Int("Gold"), save = 0;
            foreach (Row skill in u.PartySkills.Where(s => s.Int("Level") > 0))
                if (TableRow("T_Party_Research_Info", skill.Int("AssetID")) is JsonElement info && Col(info, "_strID") == "RESEARCH_GOLD_SAVE")
                    save += ColInt(info, "_effect_base") + ColInt(info, "_effect_factor") * (skill.Int("Level") - 1);
            u.Info["Gold"] = gold - (gold * (100 - ConfigInt("INIT_GOLD_SAVE", 0)) / 100 - gold * save / 100);
            Push(r, 1202, w => { u.Info.Write(w); return w; });
        }
    }
}
