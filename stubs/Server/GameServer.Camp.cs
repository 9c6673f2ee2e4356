// Stand-in for the game's servers: the camp's own rules, answered from the user's state (GameServer.User.cs; the zones'
// records of GameServer.Stage.cs) and the camp's tables: the dark box (1400 DARKNESS_BOX_OPEN), research (1400
// UnlockResearch, LevelUpResearch), a zone's cubes (1400 BUY_CUBE_REWARD, RESET_CUBE_COUNT), the coffin (1304 in
// GameServer.UserSave.cs; 1400 its sleep cut short, its slots opened), soul search (1212 the souls found, pushed at the
// load; 1400 found anew, talked down, hired): [RewardRule]s of GameServer.Reward.cs. The boxes of the tables (a reward of a
// box type gives what the box holds, one of its rows by _pdf) and a zone's cubes as a reward: [RewardType]s.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Stubs.Server
{
    public sealed partial class GameServer
    {
        // The user's souls found (1212, VPacketScoutInfo): two slots (VScoutSlotData) and the units that talked with them.
        const string ScoutColumns = "uID:l SlotData1:s SlotData2:s ScoutList:s";

        sealed partial class User
        {
            public Row Scout = new Row(ScoutColumns, "ScoutList", "[]");
        }

        /// <summary>The souls found (1212), pushed at the user's load and when they change.</summary>
        static void PushScout(Request r, User u) => Push(r, 1212, w => { u.Scout.Write(w.Int(0)); return w; });

        const int KindObject = 5;          // eUniqIDType.OBJECT
        const int ReqDarkBoxOpen = 78;     // eUserRewardType.DARKNESS_BOX_OPEN
        const int ReqResearchLevelUp = 73, ReqResearchUnlock = 80;   // RequestType
        const int KindPartySkill = 6;      // eUniqIDType.PARTY_SKILL
        const int ReqCubeOpen = 5, ReqCubeReset = 7;   // eUserRewardReqType.BUY_CUBE_REWARD, RESET_CUBE_COUNT
        const int RewardCube = 5, RewardCharacterBox = 51, RewardItemBox = 52, RewardEquipBox = 53, RewardMaterialBox = 54;   // defRewardType
        const int ReqCoffinSlot = 8, ReqCoffinHasten = 38;   // VCoffinManager.ExpandCoffin, DecTime
        const int ReqScoutTalk = 47, ReqScoutByGold = 48, ReqScoutByGem = 49, ReqScoutRefresh = 50;   // UI_SoulSearch's requests

        // The dark box (Popup_DarkBox): paramStr 1 opened with a key (a material of effect OPEN_DARK_CHEST), 2 with gems
        // (T_Camp_Darkness_Chest_Open by the user's openings so far today); it gives one of T_Camp_Darkness_Chest_Reward.
        [RewardRule(ReqDarkBoxOpen)]
        void DarkBoxOpen(Request r, User u, RewardPacket p)
        {
            if (p.paramStr == "1")
            {
                Row key = u.Materials.Find(m => TableRow("T_Item_Material_Info", m.Int("AssetID")) is JsonElement info
                    && info.GetProperty("_effect_type").GetString() == "OPEN_DARK_CHEST");
                if (key == null) throw Short("DarkKey");
                p.Add(RewardMaterial, TableRow("T_Item_Material_Info", key.Int("AssetID")).Value.GetProperty("_str_ID").GetString(), -1, key.Long("ItemSerial"));
            }
            else if (p.paramStr == "2")
            {
                Row count = u.Saves.Find(s => s.Str("StrKey") == "DarknessOpenCnt");
                Row day = u.Saves.Find(s => s.Str("StrKey") == "DarknessOpenDay");
                int opened = count != null && day != null && day.Str("StrValue") == Today().ToString() ? int.Parse(count.Str("StrValue")) : 0;
                JsonElement? cost = TableRow("T_Camp_Darkness_Chest_Open", "_index", (opened + 1).ToString());
                if (cost == null) throw new Refusal(ErrorBadRequest, "NoOpeningLeftToday");
                p.Add(RewardGem, string.Empty, -cost.Value.GetProperty("_need_gem").GetInt32());
                SetSave(u, "DarknessOpenCnt", (opened + 1).ToString(), SaveServer);
                SetSave(u, "DarknessOpenDay", Today().ToString(), SaveServer);
            }
            else throw new Refusal(ErrorBadRequest, "BadParam");
            List<JsonElement> rewards = TableRows("T_Camp_Darkness_Chest_Reward");
            JsonElement reward = rewards[Random.Shared.Next(rewards.Count)];
            p.Add(RewardMaterial, reward.GetProperty("_reward_strID").GetString(), reward.GetProperty("_reward_value").GetInt32());
        }

        // ---- research (the party's skills, T_Party_Research_Info; UI_PartySkill, UI_PartySkillUpgrade) ----

        /// <summary>A research's level as VMPartySkill.GetLevel reckons it: the user's, else 0 once the main character has the
        /// level it needs, -1 before.</summary>
        int ResearchLevel(User u, JsonElement info)
        {
            Row skill = u.Find(u.PartySkills, "AssetID", info.GetProperty("ID").GetInt32());
            if (skill != null) return skill.Int("Level");
            Row main = u.Units.Find(unit => unit.Int("HumanType") == HumanMain);
            return main != null && main.Int("Level") >= info.GetProperty("_need_character_lv").GetInt32() ? 0 : -1;
        }

        void SetResearchLevel(User u, RewardPacket p, int id, int level)
        {
            Row skill = u.Find(u.PartySkills, "AssetID", id);
            if (skill == null) u.PartySkills.Add(skill = new Row(PartySkillColumns, "uID", u.NewId(KindPartySkill), "AssetID", id));
            skill["Level"] = level;
            p.resultStr1 = level.ToString();
        }

        JsonElement Research(RewardPacket p) => TableRow("T_Party_Research_Info", "ID", p.paramStr) ?? throw Missing("Research");

        [RewardRule(ReqResearchUnlock)] // a research opened before the main character has its level: paramStr the research; its open cost
        void ResearchUnlock(Request r, User u, RewardPacket p)
        {
            JsonElement info = Research(p);
            if (ResearchLevel(u, info) >= 0) throw new Refusal(ErrorBadRequest, "ResearchOpen");
            Cost(p, info.GetProperty("_open_cost_type").GetString(), null, info.GetProperty("_open_cost_value").GetInt32());
            SetResearchLevel(u, p, info.GetProperty("ID").GetInt32(), 0);
        }

        [RewardRule(ReqResearchLevelUp)] // a research's next level: paramStr the research; base + level * factor, less the research's cost cut
        void ResearchLevelUp(Request r, User u, RewardPacket p)
        {
            JsonElement info = Research(p);
            int level = ResearchLevel(u, info);
            if (level < 0) throw new Refusal(ErrorBadRequest, "ResearchLocked");
            if (level >= info.GetProperty("_max_lv").GetInt32()) throw new Refusal(ErrorBadRequest, "ResearchMaxLevel");
            int reduce = 0;   // VMPartySkill's RESEARCH_COST_DOWN: its effect at the level researched
            foreach (JsonElement cut in TableRows("T_Party_Research_Info", "_strID", "RESEARCH_COST_DOWN"))
                if (ResearchLevel(u, cut) is int cutLevel && cutLevel > 0)
                    reduce += cut.GetProperty("_effect_base").GetInt32() + cut.GetProperty("_effect_factor").GetInt32() * (cutLevel - 1);
            float cost = (info.GetProperty("_lv_up_cost_value_base").GetInt32() + level * info.GetProperty("_lv_up_cost_value_factor").GetInt32()) * (1 - reduce / 100f);
            Cost(p, info.GetProperty("_lv_up_cost_type").GetString(), null, Math.Max(1, (int)cost));
            SetResearchLevel(u, p, info.GetProperty("ID").GetInt32(), level + 1);
        }

        // ---- the cube rewards of a zone (UI_CubeReward, VFieldRewardManager; T_Field_Cube_Reward by the zone's _cube_type) ----

        /// <summary>The zone's record named by paramStr, and its cube rewards taken.</summary>
        Row Zone(User u, RewardPacket p, out Dictionary<int, int> taken)
        {
            Row zone = ZoneRecord(u, (int)ToLong(p.paramStr)) ?? throw Missing("Zone");
            taken = CubeTaken(zone);
            return zone;
        }

        /// <summary>A zone record's cube rewards taken (VCubeReward: aID, Count).</summary>
        static Dictionary<int, int> CubeTaken(Row zone)
        {
            var taken = new Dictionary<int, int>();
            using (JsonDocument doc = JsonDocument.Parse(zone.Str("CubeReward") is { Length: > 0 } json ? json : "[]"))
                foreach (JsonElement cube in doc.RootElement.EnumerateArray())
                    taken[cube.GetProperty("aID").GetInt32()] = cube.GetProperty("Count").GetInt32();
            return taken;
        }

        static void SetTaken(Row zone, Dictionary<int, int> taken) =>
            zone["CubeReward"] = JsonSerializer.Serialize(taken.Select(kv => new { aID = kv.Key, Count = kv.Value }));

        [RewardRule(ReqCubeOpen)] // a cube of the zone paramStr opened: one of its cube type's rewards not taken to its _max_count,
        // by _pdf (a material box gives one of its materials); resultStr1 the cubes left, 2 the reward, 3 the times it was taken
        void CubeOpen(Request r, User u, RewardPacket p)
        {
            Row zone = Zone(u, p, out Dictionary<int, int> taken);
            if (zone.Int("CubeCount") <= 0) throw Short("Cube");
            string type = Col(TableRow("T_Field_Zone_Info", "ID", zone.Int("AssetID")) ?? throw Missing("ZoneInfo"), "_cube_type");
            JsonElement reward = Pick(TableRows("T_Field_Cube_Reward", "_str_ID", type).FindAll(c =>
                !taken.TryGetValue(c.GetProperty("ID").GetInt32(), out int n) || n < c.GetProperty("_max_count").GetInt32())) ?? throw Missing("CubeReward");
            p.Add(RewardTypeOf(reward.GetProperty("_reward_type").GetString()), reward.GetProperty("_reward_strID").GetString(), reward.GetProperty("_reward_value").GetInt32());
            int id = reward.GetProperty("ID").GetInt32();
            taken[id] = taken.GetValueOrDefault(id) + 1;
            SetTaken(zone, taken);
            zone["CubeCount"] = zone.Int("CubeCount") - 1;
            p.resultStr1 = zone.Int("CubeCount").ToString();
            p.resultStr2 = id.ToString();
            p.resultStr3 = taken[id].ToString();
        }

        [RewardRule(ReqCubeReset)] // the cube rewards taken in the zone paramStr counted anew
        void CubeReset(Request r, User u, RewardPacket p)
        {
            Row zone = Zone(u, p, out Dictionary<int, int> taken);
            if (taken.Values.All(n => n == 0)) throw Missing("CubeRewardTaken");
            SetTaken(zone, new Dictionary<int, int>());
        }

        [RewardType(RewardCube)] // cubes of the zone assetID (its T_Field_Zone_Info ID) to open; resultStr the zone's cubes after
        void Cube(User u, Reward e, RewardPacket p)
        {
            int aid = ColInt(TableRow("T_Field_Zone_Info", "ID", e.assetID) ?? throw Missing("Zone"), "ID");
            Row zone = ZoneRecord(u, aid);
            if (zone == null) u.Zones.Add(zone = new Row(ZoneColumns, "uID", u.NewId(KindZone), "AssetID", aid, "CubeReward", "[]"));
            if (zone.Int("CubeCount") + e.value < 0) throw Short("Cube");
            zone["CubeCount"] = zone.Int("CubeCount") + e.value;
            e.resultStr = zone.Int("CubeCount").ToString();
        }

        // ---- the boxes of the tables (a box names its rows by their _str_ID; one is drawn by _pdf) ----

        /// <summary>What a reward of a box type holds, drawn from its table: its reward type and asset ID (an item, equipment or a
        /// material by its ID; a character of grade 1-5 by its ID, a unit of the grade given, else of its own); another reward as it is.</summary>
        (int type, string id) Open(int type, string id, int grade = 0)
        {
            (string table, string column, int content) = type switch
            {
                RewardItemBox => ("T_Item_Box", "_item_ID", RewardItemId),
                RewardEquipBox => ("T_Item_Equip_Box", "_equip_ID", RewardEquipId),
                RewardMaterialBox => ("T_Item_Material_Box", "_item_ID", RewardMaterialId),
                RewardCharacterBox => ("T_Character_Box", "_Character_ID", RewardCharacter1),
                _ => (null, null, type)
            };
            if (table == null) return (type, id);
            int Grade(JsonElement box) => TableRow("T_Character_Info", "ID", ColInt(box, column)) is JsonElement c ? ColInt(c, "_grade") : 0;
            JsonElement pick = Pick(TableRows(table, "_str_ID", id).FindAll(box => type != RewardCharacterBox || Grade(box) is >= 1 and <= 5)) ?? throw Missing("Box");
            return (type == RewardCharacterBox ? content + (grade > 0 ? grade : Grade(pick)) - 1 : content, ColInt(pick, column).ToString());
        }

        [RewardType(RewardCharacterBox), RewardType(RewardItemBox), RewardType(RewardEquipBox), RewardType(RewardMaterialBox)]
        // a box opened: the entry becomes what it holds (value times), applied as its type
        void Box(User u, Reward e, RewardPacket p)
        {
            if (e.value <= 0) throw Missing("Box");
            (e.rewardType, e.assetID) = Open(e.rewardType, e.assetID);
            Apply(u, e, p);
        }

        // ---- the coffin (VCoffinManager, UI_CoffinRecover; T_Camp_Coffin_Recovery_Cost, T_Camp_Coffin_Slot) ----

        /// <summary>The recovery row of a unit's grade.</summary>
        JsonElement CoffinCost(Row unit) => TableRow("T_Camp_Coffin_Recovery_Cost", "_character_grade", unit.Int("Grade").ToString()) ?? throw Missing("CoffinCost");

        /// <summary>The seconds a unit in the coffin has still to sleep (its grade's _need_time from its CoffinDate).</summary>
        long CoffinLeft(Row unit) => unit.Long("CoffinDate") + CoffinCost(unit).GetProperty("_need_time").GetInt32() - Now();

        [RewardRule(ReqCoffinHasten)] // a unit's sleep cut short: paramStr the unit, resultStr1 the holy water of its grade used, an
        // hour each; resultStr1 its coffin date after
        void CoffinHasten(Request r, User u, RewardPacket p)
        {
            Row unit = u.Find(u.Units, "UnitSerial", ToLong(p.paramStr));
            if (unit == null || unit.Int("HumanType") != HumanCoffin) throw Missing("UnitInCoffin");
            int count = (int)ToLong(p.resultStr1);
            if (count <= 0) throw Missing("Count");
            p.Add(RewardMaterial, CoffinCost(unit).GetProperty("_usable_material_strID").GetString(), -count);
            unit["CoffinDate"] = unit.Long("CoffinDate") - count * 3600L;
            p.resultStr1 = unit.Long("CoffinDate").ToString();
        }

        [RewardRule(ReqCoffinSlot)] // the next coffin slot opened: T_Camp_Coffin_Slot's row after the user's open ones (CoffinSlot + 1
        // are open) paid; resultStr1 the user's CoffinSlot after
        void CoffinSlot(Request r, User u, RewardPacket p)
        {
            JsonElement slot = TableRow("T_Camp_Coffin_Slot", "_index", (u.Info.Int("CoffinSlot") + 2).ToString()) ?? throw Full("Coffin");
            Cost(p, slot.GetProperty("_cost_type").GetString(), null, slot.GetProperty("_cost_value").GetInt32());
            u.Info["CoffinSlot"] = u.Info.Int("CoffinSlot") + 1;
            p.resultStr1 = u.Info.Int("CoffinSlot").ToString();
        }

        // ---- soul search (UI_SoulSearch: souls found with a crystal or gems, hired for gold or gems) ----

        const int ScoutTalks = 3;   // the stand-in's choice: three units may talk a soul's price down (VScoutSlotData.negoCnt)
        // The stand-in's choice: the price cut of a talk by the units' synergy, as UI_SoulSearch ranks it.
        static readonly Dictionary<string, int> ScoutCut = new Dictionary<string, int> { ["GREAT"] = 30, ["GOOD"] = 20, ["NORMAL"] = 10, ["BAD"] = 0 };

        /// <summary>A slot of the souls found (0 or 1), and its data.</summary>
        Row ScoutSlot(User u, string index, out JsonElement slot)
        {
            string column = index == "0" ? "SlotData1" : index == "1" ? "SlotData2" : throw Missing("Slot");
            if (u.Scout.Str(column).Length == 0) throw Missing("Soul");
            using (JsonDocument doc = JsonDocument.Parse(u.Scout.Str(column))) slot = doc.RootElement.Clone();
            if (slot.GetProperty("slotType").GetInt32() != 1) throw Missing("Soul");   // hired already
            return u.Scout;
        }

        [RewardRule(ReqScoutRefresh)] // new souls: paramStr 0 for a crystal, 1 for SCOUT_PURCHASE_GEM gems; two characters of
        // CHARACTER_BOX_TOTAL_1 by _pdf, each at its grade's end level (T_Character_Grade_Info) for its _init_cost in gold
        void ScoutRefresh(Request r, User u, RewardPacket p)
        {
            if (p.paramStr == "1") Cost(p, "GEM", null, ConfigInt("SCOUT_PURCHASE_GEM", 50));
            else p.Add(RewardCrystal, string.Empty, -1);
            foreach (string column in new[] { "SlotData1", "SlotData2" })
            {
                JsonElement soul = TableRow("T_Character_Info", "ID", Open(RewardCharacterBox, "CHARACTER_BOX_TOTAL_1").id).Value;
                int grade = soul.GetProperty("_grade").GetInt32();
                JsonElement end = TableRows("T_Character_Grade_Info", "_index", grade.ToString())[0];
                int min = end.GetProperty("_end_LV_min").GetInt32(), max = end.GetProperty("_end_LV_max").GetInt32();
                u.Scout[column] = JsonSerializer.Serialize(new { slotType = 1, rType = RewardCharacter1 + grade - 1, rID = soul.GetProperty("ID").GetInt32().ToString(),
                    maxLv = min + Random.Shared.Next(max - min + 1), negoCnt = ScoutTalks, price = soul.GetProperty("_init_cost").GetInt32(), bonusCnt = 0 });
            }
            if (u.Scout.Long("uID") == 0) u.Scout["uID"] = u.NewId(KindObject);
            u.Scout["ScoutList"] = "[]";
            p.Pushes = () => PushScout(r, u);
        }

        [RewardRule(ReqScoutByGold), RewardRule(ReqScoutByGem)] // a soul hired: paramStr its slot; its price in gold, or its grade's gems
        // (T_Scout_Hire_Cost); the unit given, the slot hired
        void ScoutHire(Request r, User u, RewardPacket p)
        {
            Row scout = ScoutSlot(u, p.paramStr, out JsonElement slot);
            int grade = slot.GetProperty("rType").GetInt32() - RewardCharacter1 + 1;
            if (p.reqType == ReqScoutByGold) Cost(p, "GOLD", null, slot.GetProperty("price").GetInt32());
            else Cost(p, "GEM", null, (TableRow("T_Scout_Hire_Cost", "_index", grade.ToString()) ?? throw Missing("HireCost")).GetProperty("_gem").GetInt32());
            p.Add(slot.GetProperty("rType").GetInt32(), slot.GetProperty("rID").GetString(), 1).maxLevel = slot.GetProperty("maxLv").GetInt32();   // as its card showed it
            string column = p.paramStr == "0" ? "SlotData1" : "SlotData2";
            Dictionary<string, object> hired = JsonSerializer.Deserialize<Dictionary<string, object>>(scout.Str(column));
            hired["slotType"] = 2;
            scout[column] = JsonSerializer.Serialize(hired);
        }

        /// <summary>A character's job type (T_Character_Info's job, T_Character_Job_Info).</summary>
        string JobType(int character) =>
            Col(TableRow("T_Character_Job_Info", "ID", Col(TableRow("T_Character_Info", "ID", character) ?? throw Missing("Character"), "_job_ID")) ?? throw Missing("Job"), "_job_type");

        [RewardRule(ReqScoutTalk)] // a unit talks a soul's price down: paramStr the slot, resultStr1 the unit (alive, not talked
        // before); the cut by their synergy (the same job GREAT, the same job type GOOD, else T_Scout_Bonus); resultStr2 the
        // slot after (VScoutResultData)
        void ScoutTalk(Request r, User u, RewardPacket p)
        {
            Row scout = ScoutSlot(u, p.paramStr, out JsonElement slot);
            Row unit = u.Find(u.Units, "UnitSerial", ToLong(p.resultStr1));
            List<long> talked = JsonSerializer.Deserialize<List<long>>(scout.Str("ScoutList"));
            if (unit == null || unit.Int("HumanType") < 0) throw Missing("Unit");
            if (slot.GetProperty("negoCnt").GetInt32() <= 0 || talked.Contains(unit.Long("UnitSerial"))) throw new Refusal(ErrorBadRequest, "TalkedAlready");
            int soul = int.Parse(slot.GetProperty("rID").GetString()), talker = unit.Int("AssetID");
            string synergy = Col(TableRow("T_Character_Info", "ID", soul) ?? throw Missing("Character"), "_job_ID") == Col(TableRow("T_Character_Info", "ID", talker) ?? throw Missing("Character"), "_job_ID") ? "GREAT"
                : JobType(soul) == JobType(talker) ? "GOOD" : Col(TableRow("T_Scout_Bonus", "_strID", JobType(soul) + "_BY_" + JobType(talker)) ?? throw Missing("Bonus"), "_nego_value");
            int price = slot.GetProperty("price").GetInt32() * (100 - ScoutCut.GetValueOrDefault(synergy)) / 100;
            string column = p.paramStr == "0" ? "SlotData1" : "SlotData2";
            Dictionary<string, object> after = JsonSerializer.Deserialize<Dictionary<string, object>>(scout.Str(column));
            after["negoCnt"] = slot.GetProperty("negoCnt").GetInt32() - 1;
            after["price"] = price;
            scout[column] = JsonSerializer.Serialize(after);
            talked.Add(unit.Long("UnitSerial"));
            scout["ScoutList"] = JsonSerializer.Serialize(talked);
            p.resultStr1 = unit.Long("UnitSerial").ToString();
            p.resultStr2 = JsonSerializer.Serialize(new { errCode = 0, slotIndex = int.Parse(p.paramStr), negoCnt = after["negoCnt"], price, bonusCnt = slot.GetProperty("bonusCnt").GetInt32(),
                unitId = unit.Long("UnitSerial"), dialogueId = soul });
        }
    }
}
