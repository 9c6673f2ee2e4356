// Stand-in for the game's servers: the items' own 1400 requests (the party bag, ItemPopupManager, VItemManager,
// VMaterialManager, VUserManager's bag and storage extension), each made into the list of costs and gains that
// GameServer.Reward.cs applies: 3 use an item, 6 extend the bag, 15/16 sell equipment/items, 44 take off equipment,
// 45 combine items, 65 use up the auto battle's scroll, 70 extend the storage, 72 combine materials. The bags' sizes for
// the moves (1307, 1308) too.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Stubs.Server
{
    public sealed partial class GameServer
    {
        const int InvenStorage = 2;   // IF.INVEN_CATEGORY_2_STORAGE
        // The items' CUserRewardPacket.reqType as their senders number them: CUserRewardPacket.REQTYPE_USE_ITEM, VUserManager's
        // bag and storage extensions, the sales of UI_PartyBag and ItemPopupManager, ItemPopupManager's take off,
        // eItemCraftType.ITEM_COMBINE, VMaterialManager.ItemCombine.
        const int ReqUseItem = 3, ReqExtendBag = 6, ReqSellEquips = 15, ReqSellItems = 16, ReqUnEquip = 44, ReqCombineItems = 45,
            ReqExtendStorage = 70, ReqCombineMaterials = 72;
        const int ReqAutoScroll = 65;   // UIRefreshManager.AutoTimeFlow: the auto battle's time run out, a scroll used for more

        /// <summary>A bag's level (T_Party_Bag_Equip_Cost or T_Party_Bag_Item_Cost, the client's tables in code): its slots and
        /// what it costs; null past the last.</summary>
        JsonElement? BagLevel(bool equip, int level) => TableRow(equip ? "T_Party_Bag_Equip_Cost" : "T_Party_Bag_Item_Cost", "_index", level);

        static string StorageKey(bool equip) => equip ? "EqiupStorageCnt" : "ItemStorageCnt";   // VUserManager's save keys

        /// <summary>The slots of an inventory (the bag: its level's; the storage: T_Camp_Stash's row after the extensions
        /// kept); 0 for one without a limit.</summary>
        int Capacity(User u, int inven, bool equip)
        {
            if (inven == InvenBag)   // VDataUserInfo.GetEquipBagSlotCount/GetItemBagSlotCount: its level's, else the first's, else 16
            {
                JsonElement? bag = BagLevel(equip, u.Info.Int(equip ? "PartyBagLv" : "ItemBagLv")) ?? BagLevel(equip, 1);
                return bag == null ? 16 : ColInt(bag.Value, "_max_slot");
            }
            if (inven != InvenStorage) return 0;
            JsonElement? stash = TableRow("T_Camp_Stash", "_index", (StorageCount(u, equip) + 1).ToString()) ?? TableRow("T_Camp_Stash", "_index", "1");
            return stash == null ? 20 : stash.Value.GetProperty(equip ? "_max_slot_equip" : "_max_slot_item").GetInt32();   // 20: VUserManager's own fallback
        }

        static int StorageCount(User u, bool equip)
        {
            Row save = u.Saves.Find(s => s.Str("StrKey") == StorageKey(equip));
            return save != null && int.TryParse(save.Str("StrValue"), out int n) ? n : 0;
        }

        /// <summary>True when the inventory holds as many rows as it has slots (VItemManager/VEquipManager.IsMaxInventory).</summary>
        bool IsFull(User u, int inven, bool equip)
        {
            int slots = Capacity(u, inven, equip);
            return slots > 0 && (equip ? u.Equips : u.Items).FindAll(row => row.Int("InvenType") == inven).Count >= slots;
        }

        static List<long> Serials(string json)
        {
            try { return JsonSerializer.Deserialize<List<long>>(json) ?? new List<long>(); }
            catch (JsonException) { return new List<long>(); }
        }

        Row OwnItem(User u, List<Row> rows, long serial, string what)
        {
            Row row = u.Find(rows, "ItemSerial", serial);
            if (row == null) throw Missing(what);
            return row;
        }

        JsonElement ItemInfo(Row row, string table) => TableRow(table, row.Int("AssetID")) ?? throw Missing("Asset");

        [RewardRule(ReqUseItem)] // use an item: paramStr the item, resultStr1 the unit it is used on; one is taken, its effect given
        void UseItem(Request r, User u, RewardPacket p)
        {
            Row item = OwnItem(u, u.Items, ToLong(p.paramStr), "Item");
            JsonElement info = ItemInfo(item, "T_Item_Info");
            if (item.Int("InvenType") != InvenBag || info.GetProperty("_is_usable").GetInt32() == 0) throw Missing("UsableItem");
            Row unit = ToLong(p.resultStr1) == 0 ? null : UnitOf(u, p.resultStr1);
            p.Add(RewardItemId, item.Int("AssetID").ToString(), -1, item.Long("ItemSerial"));
            int value = info.GetProperty("_effect_value").GetInt32();
            switch (info.GetProperty("_effect_type").GetString())
            {
                // a pouch gives up to its value (at least one): the tables give no lower bound
                case "REWARD_RANDOM_GOLD": p.Add(RewardGold, string.Empty, Random.Shared.Next(1, value + 1)); break;
                case "REWARD_RANDOM_GEM": p.Add(RewardGem, string.Empty, Random.Shared.Next(1, value + 1)); break;
                case "INCREASE_TORCH_VALUE": p.Add(RewardTorch, string.Empty, value); break;   // oil: the field's torch (GameServer.Stage.cs)
                case "GAIN_FRIENDSHIP":   // a gift to the unit's character: resultStr1 its friendship after
                    Row friendship = Friendship(u, (unit ?? throw Missing("Unit")).Int("AssetID"));
                    friendship["Intimacy"] = friendship.Int("Intimacy") + FriendshipPoint(u, info, unit);
                    p.resultStr1 = friendship.Int("Intimacy").ToString();
                    break;
            }
        }

        /// <summary>A gift's friendship points for a unit as VPlayerUnit.GetFriendshipItemPoint reckons them: its _effect_value,
        /// twice for a character of its target's sex (SEX_W 1, SEX_M 0: the worn skin's, else the character's) or job (JOB_<ID>).</summary>
        int FriendshipPoint(User u, JsonElement gift, Row unit)
        {
            JsonElement info = Need("T_Character_Info", "ID", unit.Int("AssetID"));
            JsonElement? skin = u.Skins.FindAll(s => s.Int("ActiveType") == 1).Select(s => TableRow("T_Character_Skin_Info", s.Int("AssetID")))
                .FirstOrDefault(s => s != null && Col(s.Value, "_link_character_strID") == Col(info, "_strID"));
            string target = Col(gift, "_effect_strID") ?? string.Empty;
            int sex = ColInt(skin ?? info, "_gender");
            bool twice = target == "SEX_W" ? sex == 1 : target == "SEX_M" ? sex == 0 : target.StartsWith("JOB_") && target.Substring(4) == Col(info, "_job_ID");
            return ColInt(gift, "_effect_value") * (twice ? 2 : 1);
        }

        [RewardRule(ReqAutoScroll)] // the auto battle's scroll used up as its time runs out: one BAT_SCROLL taken
        void UseAutoScroll(Request r, User u, RewardPacket p) => p.Add(RewardMaterial, "BAT_SCROLL", -1);

        [RewardRule(ReqExtendBag)] // extend the bag: paramStr 0 equipment, 1 items; the next level's cost paid; resultStr1 the bag, resultStr2 its level
        void ExtendBag(Request r, User u, RewardPacket p)
        {
            int bag = (int)ToLong(p.paramStr);
            if (bag != 0 && bag != 1) throw Missing("Bag");
            string column = bag == 0 ? "PartyBagLv" : "ItemBagLv";
            int level = u.Info.Int(column) + 1;
            JsonElement next = BagLevel(bag == 0, level) ?? throw Full("BagLevel");
            p.Add(RewardTypeOf(Col(next, "_cost_type")), string.Empty, -ColInt(next, "_cost_value"));
            u.Info[column] = level;
            p.resultStr1 = bag.ToString();
            p.resultStr2 = level.ToString();
        }

        [RewardRule(ReqExtendStorage)] // extend the storage: paramStr 1 equipment, 2 items; T_Camp_Stash's next row paid; resultStr1 the extensions made
        void ExtendStorage(Request r, User u, RewardPacket p)
        {
            int kind = (int)ToLong(p.paramStr);
            if (kind != 1 && kind != 2) throw Missing("Storage");
            bool equip = kind == 1;
            int count = StorageCount(u, equip) + 1;
            JsonElement next = TableRow("T_Camp_Stash", "_index", (count + 1).ToString()) ?? throw Full("StorageLevel");
            string suffix = equip ? "_equip" : "_item";
            p.Add(RewardTypeOf(next.GetProperty("_cost_type" + suffix).GetString()), string.Empty, -next.GetProperty("_cost_value" + suffix).GetInt32());
            SetSave(u, StorageKey(equip), count.ToString(), SaveServer);
            p.resultStr1 = count.ToString();
        }

        [RewardRule(ReqSellEquips)] // sell equipment: paramStr the list of items (not worn), each for its selling price
        void SellEquips(Request r, User u, RewardPacket p)
        {
            int gold = 0;
            foreach (long serial in Serials(p.paramStr))
            {
                Row item = OwnItem(u, u.Equips, serial, "Equip");
                if (item.Int("InvenType") == InvenPlayer) throw Missing("UnwornEquip");
                gold += ItemInfo(item, "T_Item_Equip_Info").GetProperty("_selling_price").GetInt32();
                p.Add(RewardEquipId, item.Int("AssetID").ToString(), -1, serial);
            }
            if (p.rewardList.Count == 0) throw Missing("Equip");
            p.Add(RewardGold, string.Empty, gold);
        }

        [RewardRule(ReqSellItems)] // sell items: paramStr the list of items, each whole stack for its selling price; none that sells for nothing
        void SellItems(Request r, User u, RewardPacket p)
        {
            int gold = 0;
            foreach (long serial in Serials(p.paramStr))
            {
                Row item = OwnItem(u, u.Items, serial, "Item");
                int price = ItemInfo(item, "T_Item_Info").GetProperty("_selling_price").GetInt32();
                if (price == 0) throw Missing("SellableItem");
                gold += price * item.Int("Count");
                p.Add(RewardItemId, item.Int("AssetID").ToString(), -item.Int("Count"), serial);
            }
            if (p.rewardList.Count == 0) throw Missing("Item");
            p.Add(RewardGold, string.Empty, gold);
        }

        [RewardRule(ReqUnEquip)] // take off equipment: paramStr the unit, resultStr1 the item, resultStr2 the inventory it goes to; the
        void UnEquip(Request r, User u, RewardPacket p)  // config's UNEQUIP_COST_GOLD times its level paid (ItemPopupManager)
        {
            Row item = OwnItem(u, u.Equips, ToLong(p.resultStr1), "Equip");
            if (item.Int("InvenType") != InvenPlayer || item.Long("OwnerID") != ToLong(p.paramStr)) throw Missing("WornEquip");
            int inven = (int)ToLong(p.resultStr2);
            if (inven != InvenBag && inven != InvenStorage) throw Missing("Inventory");
            if (IsFull(u, inven, true)) throw Full("EquipBag");
            // VGEquipInfo.NeedLevel: the table's level less the REQUIRE_LV_DOWN skills (none of T_Skill_Info's rows is one)
            int level = ItemInfo(item, "T_Item_Equip_Info").GetProperty("_need_level").GetInt32();
            p.Add(RewardGold, string.Empty, -ConfigInt("UNEQUIP_COST_GOLD", 500) * level);
            item["InvenType"] = inven;
            item["OwnerID"] = 0;
        }

        [RewardRule(ReqCombineMaterials)] // combine materials: paramStr the material, resultStr1 how many times; T_Camp_Craft_Item's need and gold paid
        void CombineMaterials(Request r, User u, RewardPacket p)
        {
            Row material = OwnItem(u, u.Materials, ToLong(p.paramStr), "Material");
            JsonElement info = ItemInfo(material, "T_Item_Material_Info");
            Craft(p, info.GetProperty("_str_ID").GetString(), (int)ToLong(p.resultStr1), (need, times) =>
                p.Add(RewardMaterialId, material.Int("AssetID").ToString(), -need * times, material.Long("ItemSerial")));
        }

        [RewardRule(ReqCombineItems)] // combine items (eItemCraftType.ITEM_COMBINE): paramStr the items, one taken from each
        void CombineItems(Request r, User u, RewardPacket p)
        {
            List<long> serials = Serials(p.paramStr);
            if (serials.Count == 0) throw Missing("Item");
            List<Row> items = serials.ConvertAll(serial => OwnItem(u, u.Items, serial, "Item"));
            if (items.Exists(item => item.Int("AssetID") != items[0].Int("AssetID"))) throw Missing("SameItems");
            JsonElement info = ItemInfo(items[0], "T_Item_Info");
            Craft(p, info.GetProperty("_str_ID").GetString(), 0, (need, times) =>
            {
                if (times * need != items.Count) throw Missing("Items");
                foreach (Row item in items) p.Add(RewardItemId, item.Int("AssetID").ToString(), -1, item.Long("ItemSerial"));
            });
        }

        /// <summary>A craft of T_Camp_Craft_Item (times given, or as many as the items given make): its gold and what it takes
        /// (the action given), then what it makes.</summary>
        void Craft(RewardPacket p, string strId, int times, Action<int, int> take)
        {
            JsonElement craft = TableRow("T_Camp_Craft_Item", "_strID", strId) ?? throw Missing("Craft");
            int need = craft.GetProperty("_need_value").GetInt32(), make = craft.GetProperty("_result_value").GetInt32();
            int type = RewardTypeOf(craft.GetProperty("_result_type").GetString());
            if (need <= 0 || make <= 0 || type == 0) throw Missing("Craft");
            if (times == 0) times = Math.Max(1, Serials(p.paramStr).Count / need);
            if (times < 1) throw Missing("Count");
            p.Add(RewardGold, string.Empty, -craft.GetProperty("_need_gold").GetInt32() * times);
            take(need, times);
            p.Add(type, craft.GetProperty("_result_strID").GetString(), make * times);
        }
    }
}
