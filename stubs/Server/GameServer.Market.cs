// Stand-in for the game's servers: the markets of the adventure's fields (VGMartInfo; the tables T_Field_Mart_Info,
// _Chochiri, _Bachiri, _slot1, _slot2, with rows in the game's code). START of a zone's field (GameServer.Stage.cs) makes
// its market as the client's VDataFieldInfo.SetCreateField and VGMartInfo.NewMartData would: in a zone of more than two
// fields, by the zone's _mart_pct, a mart of its _mart_strID (by _pdf) on a floor after the first and before the last;
// its goods drawn from the tables (Chochiri's equipment from its level's boxes, with its values rolled; Bachiri's rests
// and their costs; by their pct the slots: units for hire, the wanderer's item and material or the teleporter). The
// market goes with the field the server pushes (1217 after 1209; the equipment on show first, inventory 201, by 1207).
// Its purchases, on the market's floor, each once, paid in gold: [RewardRule]s 9 (Chochiri's equipment to the bag), 10
// (Bachiri's rest: the client heals the party), 12 (the teleporter: the field left by the portal), 13 (the wanderer's
// goods), 23 (a unit for hire persuaded to join).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Stubs.Server
{
    public sealed partial class GameServer
    {
        const string MartColumns = "MartID:i MartSlotID1:i MartSlotID2:i MartInfoJson:s MartSlotInfo1:s MartSlotInfo2:s";   // VPacketFMartInfo
        const int InvenMart = 201;   // IF.INVEN_CATEGORY_5_MART: Chochiri's equipment on show
        const int ReqChochiri = 9, ReqBachiri = 10, ReqTeleport = 12, ReqWanderer = 13, ReqPersuade = 23;   // the markets' CUserRewardPacket.reqType
        const int GradeNormal = 1;   // VMart_Slot1 asks its units' grade as 100, which VPlayerManager.GetBoxRandomGrade answers Normal

        sealed partial class User
        {
            /// <summary>The market of the field in progress (MartID 0: none) and its equipment on show.</summary>
            public Row Mart = new Row(MartColumns);
            public readonly List<Row> MartEquips = new List<Row>();
        }

        static bool Hit(int pct) => Random.Shared.Next(100) < pct;   // RandomUtils.IsHit

        static int Roll(JsonElement row, string column) => Random.Shared.Next(ColInt(row, column + "_min"), Math.Max(ColInt(row, column + "_min"), ColInt(row, column + "_max")) + 1);

        /// <summary>The market of a new field of the zone (none: MartID 0), its floor put into the field's lists.</summary>
        void MakeMarket(User u, int zone, List<int> fields, List<int> stages, List<int> bosses)
        {
            u.Mart = new Row(MartColumns);
            u.MartEquips.Clear();
            JsonElement? zoneRow = TableRow("T_Field_Zone_Info", "_zone", zone.ToString());
            if (zoneRow == null || fields.Count <= 2 || !Hit(ColInt(zoneRow.Value, "_mart_pct"))) return;
            JsonElement? mart = Pick(TableRows("T_Field_Mart_Info", "_strID", Col(zoneRow.Value, "_mart_strID")).FindAll(m => ColInt(m, "_pdf") > 0));
            if (mart == null) return;
            PutMarket(u, mart.Value, 1 + Random.Shared.Next(fields.Count - 1), fields, stages, bosses, g => Hit(ColInt(g, "_appearance_pct")),
                Slot(mart.Value, 1), Slot(mart.Value, 2));
        }

        /// <summary>The mart put on the field's floor at that place, with the goods of its level that show and the slots given.</summary>
        void PutMarket(User u, JsonElement m, int at, List<int> fields, List<int> stages, List<int> bosses, Func<JsonElement, bool> onShow,
            JsonElement? slot1, JsonElement? slot2)
        {
            fields.Insert(at, ColInt(m, "ID"));
            stages.Insert(at, 0);
            bosses.Insert(at, 0);
            string level = Col(m, "_mart_level");
            JsonArray goods = new JsonArray();
            if (Col(m, "_mart_type") == "CHOCHIRI_MART")
                foreach (JsonElement g in TableRows("T_Field_Mart_Chochiri", "_mart_level", level).Where(onShow))
                {
                    JsonElement? box = Pick(TableRows("T_Item_Equip_Box", "_str_ID", Col(g, "_reward_str_ID")));
                    JsonElement? info = box == null ? null : TableRow("T_Item_Equip_Info", ColInt(box.Value, "_equip_ID"));
                    if (info == null) continue;
                    Row shown = NewEquip(u, info.Value, ColInt(g, "_reward_value"));   // rolled as a reward's, kept on show
                    u.Equips.Remove(shown);
                    shown["InvenType"] = InvenMart;
                    u.MartEquips.Add(shown);
                    goods.Add(new JsonObject { ["m_aID"] = ColInt(g, "ID"), ["m_rType"] = RewardEquipId, ["m_rID"] = shown.Int("AssetID"),
                        ["m_rValue"] = shown.Int("Count"), ["m_rUniqID"] = shown.Long("ItemSerial"), ["m_itemInfo"] = EquipInfo(shown), ["m_buyType"] = 0 });
                }
            else if (Col(m, "_mart_type") == "BACHIRI_INN")
                foreach (JsonElement g in TableRows("T_Field_Mart_Bachiri", "_mart_level", level).Where(onShow))
                {
                    int cost = Roll(g, "_cost");
                    goods.Add(new JsonObject { ["m_aID"] = ColInt(g, "ID"), ["m_hp"] = Roll(g, "_hp_value"), ["m_mp"] = Roll(g, "_mp_value"),
                        ["m_cost"] = cost - cost % 100, ["m_count"] = 0 });   // VDataUtil.RtnClipNumber(cost, 100)
                }
            u.Mart = new Row(MartColumns, "MartID", ColInt(m, "ID"), "MartInfoJson", goods.ToJsonString(),
                "MartSlotID1", slot1 == null ? 0 : ColInt(slot1.Value, "ID"), "MartSlotInfo1", slot1 == null ? string.Empty : ForHire(u, slot1.Value),
                "MartSlotID2", slot2 == null ? 0 : ColInt(slot2.Value, "ID"), "MartSlotInfo2", slot2 == null ? string.Empty : SlotTwo(slot2.Value));
        }

        /// <summary>A slot of the mart: by its pct, a row of its type by _pdf.</summary>
        JsonElement? Slot(JsonElement mart, int n)
        {
            string table = "T_Field_Mart_slot" + n, type = "_mart_slot" + n + "_type";
            return Hit(ColInt(mart, "_mart_slot" + n + "_pct")) ? Pick(TableRows(table, type, Col(mart, type))) : null;
        }

        /// <summary>Slot 1: the units for hire (VDataMartSlot1), each of the slot's character box, with its price cut.</summary>
        string ForHire(User u, JsonElement slot)
        {
            JsonArray units = new JsonArray();
            for (int i = 0; i < ColInt(slot, "_reward_value"); i++)
            {
                JsonElement? pick = Pick(TableRows("T_Character_Box", "_str_ID", Col(slot, "_reward_str_ID")));
                if (pick == null) continue;
                int cut = Roll(slot, "_decrease_cost_pct");
                units.Add(new JsonObject { ["m_aID"] = ColInt(slot, "ID"), ["m_salePct"] = cut, ["m_count"] = 0, ["m_uSerial"] = u.NewId(KindCharacter),
                    ["m_assetID"] = ColInt(pick.Value, "_Character_ID"), ["m_grade"] = GradeNormal, ["m_maxLv"] = FirstMaxLevel(GradeNormal) });
            }
            return units.ToJsonString();
        }

        /// <summary>Slot 2 by its NPC (VMart_Slot2.GetNpcType): the wanderer's two goods, each drawn from its box (an item, a
        /// material); the teleporter's or the evil soul's count of uses.</summary>
        string SlotTwo(JsonElement slot)
        {
            if (Col(slot, "_name") != "NPC_WANDERER") return new JsonObject { ["m_aID"] = ColInt(slot, "ID"), ["m_buyCnt"] = 0 }.ToJsonString();
            JsonArray goods = new JsonArray();
            for (int k = 1; k <= 2; k++)
            {
                string type = Col(slot, "_reward" + k + "_type");
                int rewardType = type == "ITEM_BOX" ? RewardItemId : type == "MATERIAL_BOX" ? RewardMaterialId : 0;
                JsonElement? pick = Pick(TableRows(rewardType == RewardItemId ? "T_Item_Box" : "T_Item_Material_Box", "_str_ID", Col(slot, "_reward" + k + "_str_ID")));
                if (rewardType == 0 || pick == null) continue;
                goods.Add(new JsonObject { ["m_aID"] = ColInt(slot, "ID"), ["m_rType"] = rewardType, ["m_rID"] = ColInt(pick.Value, "_item_ID"),
                    ["m_rValue"] = ColInt(slot, "_reward" + k + "_value"), ["m_buyCnt"] = 0 });
            }
            return goods.ToJsonString();
        }

        /// <summary>Equipment's values as VNetwork.VReward_EquipInfo holds them.</summary>
        static string EquipInfo(Row row) => JsonSerializer.Serialize(new
        {
            UniqID = row.Long("ItemSerial"), invenType = row.Int("InvenType"), ATK = row.Int("ATK"), DEF = row.Int("DEF"), STR = row.Int("STR"),
            AGI = row.Int("AGI"), INT = row.Int("INT"), Skill_ID1 = row.Int("Skill_ID1"), Skill_ID2 = row.Int("Skill_ID2"), Skill_ID3 = row.Int("Skill_ID3")
        });

        /// <summary>New equipment given with the values a market showed (a gain's resultStr, VReward_EquipInfo) takes them.</summary>
        static void ShownValues(Row row, string info)
        {
            using (JsonDocument doc = JsonDocument.Parse(info))
                foreach (string column in new[] { "ATK", "DEF", "STR", "AGI", "INT", "Skill_ID1", "Skill_ID2", "Skill_ID3" })
                    if (doc.RootElement.TryGetProperty(column, out JsonElement v) && v.TryGetInt32(out int n)) row[column] = n;
        }

        /// <summary>The market pushed with the field (1217; MartID 0 when the field in progress has none), its equipment on
        /// show first (1207, inventory 201).</summary>
        void PushMart(Request r, User u)
        {
            bool has = u?.Field != null && Ints(u.Field.Str("FieldList")).Contains(u.Mart.Int("MartID"));
            Row mart = has ? u.Mart : new Row(MartColumns);
            if (has && u.MartEquips.Count > 0)
                Push(r, 1207, w => w.Long(0).Int(InvenMart).Long(0).List(u.MartEquips, (c, row) => row.Write(c)));
            Push(r, 1217, w => { mart.Write(w.Long(0)); return w; });
        }

        // ---- the purchases ----

        /// <summary>The market of the floor the user stands on; refused elsewhere.</summary>
        Row MarketHere(User u)
        {
            int[] fields = u.Field == null ? new int[0] : Ints(u.Field.Str("FieldList"));
            int at = u.Field == null ? 0 : u.Field.Int("FieldIdx");
            if (u.Mart.Int("MartID") == 0 || at < 1 || at > fields.Length || fields[at - 1] != u.Mart.Int("MartID")) throw Missing("Market");
            return u.Mart;
        }

        /// <summary>The goods (a JSON list or object) of a column of the market.</summary>
        static JsonNode Goods(Row mart, string column)
        {
            try { return JsonNode.Parse(mart.Str(column)) ?? throw Missing("Goods"); }
            catch (JsonException) { throw Missing("Goods"); }
        }

        /// <summary>The good of the list whose column holds the value, not sold yet (its count column 0).</summary>
        static JsonNode Unsold(JsonNode goods, string column, string value, string count)
        {
            JsonNode good = goods.AsArray().FirstOrDefault(g => g[column]?.ToString() == value) ?? throw Missing("Goods");
            if ((int)good[count] != 0) throw Missing("Goods");
            return good;
        }

        [RewardRule(ReqChochiri)] // paramStr: the goods' T_Field_Mart_Chochiri ID; the equipment on show to the bag (resultStr1: sold)
        void BuyChochiri(Request r, User u, RewardPacket p)
        {
            Row mart = MarketHere(u);
            JsonNode goods = Goods(mart, "MartInfoJson"), good = Unsold(goods, "m_aID", p.paramStr, "m_buyType");
            JsonElement row = TableRow("T_Field_Mart_Chochiri", "ID", p.paramStr) ?? throw Missing("Goods");
            p.Add(RewardGold, string.Empty, -ColInt(row, "_goods_price"));
            p.Add(RewardEquipId, good["m_rID"].ToString(), 1).resultStr = (string)good["m_itemInfo"];
            good["m_buyType"] = 1;
            mart["MartInfoJson"] = goods.ToJsonString();
            p.resultStr1 = "1";
        }

        [RewardRule(ReqBachiri)] // paramStr: the rest's T_Field_Mart_Bachiri ID; its cost (resultStr1: taken)
        void BuyBachiri(Request r, User u, RewardPacket p)
        {
            Row mart = MarketHere(u);
            JsonNode goods = Goods(mart, "MartInfoJson"), good = Unsold(goods, "m_aID", p.paramStr, "m_count");
            p.Add(RewardGold, string.Empty, -(int)good["m_cost"]);
            good["m_count"] = 1;
            mart["MartInfoJson"] = goods.ToJsonString();
            p.resultStr1 = "1";
        }

        /// <summary>The market's slot 2 row when its NPC is the one named.</summary>
        JsonElement SlotTwoHere(Row mart, string npc)
        {
            JsonElement? slot = TableRow("T_Field_Mart_slot2", "ID", mart.Int("MartSlotID2"));
            if (slot == null || Col(slot.Value, "_name") != npc) throw Missing("Npc");
            return slot.Value;
        }

        [RewardRule(ReqTeleport)] // the teleporter's price; the party goes back to the camp, the field left by the portal
        void Teleport(Request r, User u, RewardPacket p)
        {
            Row mart = MarketHere(u);
            JsonElement slot = SlotTwoHere(mart, "NPC_TELEPORT");
            p.Add(RewardGold, string.Empty, -ColInt(slot, "_teleport_cost_value"));
            JsonNode used = Goods(mart, "MartSlotInfo2");
            used["m_buyCnt"] = (int)used["m_buyCnt"] + 1;
            mart["MartSlotInfo2"] = used.ToJsonString();
            u.Field["StateType"] = 1;   // VFieldManager.SetUsePortal
        }

        [RewardRule(ReqWanderer)] // paramStr: the index of the wanderer's goods; its item's or material's _buying_price
        void BuyFromWanderer(Request r, User u, RewardPacket p)
        {
            Row mart = MarketHere(u);
            SlotTwoHere(mart, "NPC_WANDERER");
            JsonArray goods = Goods(mart, "MartSlotInfo2").AsArray();
            if (!int.TryParse(p.paramStr, out int index) || index < 0 || index >= goods.Count || (int)goods[index]["m_buyCnt"] != 0) throw Missing("Goods");
            JsonNode good = goods[index];
            int type = (int)good["m_rType"], id = (int)good["m_rID"];
            JsonElement info = TableRow(type == RewardItemId ? "T_Item_Info" : "T_Item_Material_Info", id) ?? throw Missing("Goods");
            p.Add(RewardGold, string.Empty, -ColInt(info, "_buying_price"));
            p.Add(type, id.ToString(), (int)good["m_rValue"]);
            good["m_buyCnt"] = 1;
            mart["MartSlotInfo2"] = goods.ToJsonString();
        }

        [RewardRule(ReqPersuade)] // paramStr: the unit for hire; its character's _init_cost less its cut (resultStr1: the unit's
        // VReward_CharacterInfo); the unit joins under its own ID
        void Persuade(Request r, User u, RewardPacket p)
        {
            Row mart = MarketHere(u);
            JsonNode units = Goods(mart, "MartSlotInfo1"), unit = Unsold(units, "m_uSerial", p.paramStr, "m_count");
            int assetId = (int)unit["m_assetID"], maxLevel = (int)unit["m_maxLv"];
            JsonElement info = TableRow("T_Character_Info", "ID", assetId) ?? throw Missing("Character");
            int cost = (int)(ColInt(info, "_init_cost") * (1f - (int)unit["m_salePct"] * 0.01f));   // VPlayerUnit.GetScoutCost
            p.Add(RewardGold, string.Empty, -(cost - cost % 100));
            Row hired = AddUnit(u, (long)unit["m_uSerial"], assetId, (int)unit["m_grade"], maxLevel);   // GameServer.Character.cs
            unit["m_count"] = 1;
            mart["MartSlotInfo1"] = units.ToJsonString();
            p.resultStr1 = UnitInfo(u, hired);
        }
    }
}
