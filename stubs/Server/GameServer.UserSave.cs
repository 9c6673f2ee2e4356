// Stand-in for the game's servers: the user's saves, answered from and into its state (GameServer.User.cs): 1302 user
// commands, 1304 unit commands, 1305 deck, 1306 element, 1307 equipment, 1308 item and material moves, 1319 key/values.
// A command answers CmdType and StrParam1-3 (the request's, or what the client's caller reads from them).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Stubs.Server
{
    public sealed partial class GameServer
    {
        const int HumanParty = 3, HumanNormal = 0, HumanDead = -1, HumanCoffin = -2;   // VPlayerManager.eHumanType.Add, VPlayerUnit.ORDER's NORMAL, DEAD, SLEEP (in the coffin)
        const int InvenBag = 1, InvenPlayer = 100;                      // IF.INVEN_CATEGORY_1_BAG, INVEN_CATEGORY_6_PLAYER
        const int SaveServer = 1;                                       // eUserSaveType.Server

        static Writer Command(Request r, string p1, string p2, string p3) => r.W.Int(r.Int("CmdType")).Str(p1).Str(p2).Str(p3);
        static Writer Command(Request r) => Command(r, r.Str("StrParam1"), r.Str("StrParam2"), r.Str("StrParam3"));
        static byte[] Refuse(Request r, string why) => r.W.Error(ErrorBadRequest, why);

        /// <summary>Sets the columns of a JSON list of VDataParameter (key, value); false when one is not the row's.</summary>
        static bool SetColumns(Row row, string json)
        {
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json))
                    foreach (JsonElement p in doc.RootElement.EnumerateArray())
                        if (!row.Set(p.GetProperty("key").GetString(), p.GetProperty("value").GetString())) return false;
                return true;
            }
            catch (Exception e) when (e is JsonException || e is InvalidOperationException || e is KeyNotFoundException) { return false; }
        }

        static long ToLong(string s) => long.TryParse(s, out long v) ? v : 0;

        void SetSave(User u, string key, string value, int saveType)
        {
            Row save = u.Saves.Find(s => s.Str("StrKey") == key);
            if (save == null) u.Saves.Add(save = new Row(SaveColumns, "StrKey", key));
            save["StrValue"] = value;
            save["SaveType"] = saveType;
        }

        [Action(1302)] // user commands: 1 columns saved (StrParam2: VDataParameter list), 2 play time (StrParam2 the total), 3 today's date
        byte[] UserCommand(Request r)
        {
            User u = r.Account.User;
            if (u == null) return r.W.Error(ErrorNoUser, "NoGameUser");
            switch (r.Int("CmdType"))
            {
                case 1:
                    if (!SetColumns(u.Info, r.Str("StrParam2"))) return Refuse(r, "NoSuchColumn");
                    return Command(r).Done();
                case 2:
                    SetSave(u, "PlayTime", r.Str("StrParam2"), SaveServer);
                    return Command(r).Done();
                case 3:
                    u.Info["TodayDate"] = Today();
                    return Command(r, r.Str("StrParam1"), Today().ToString(), string.Empty).Done();
            }
            return Refuse(r, "UnknownCommand");
        }

        [Action(1304)] // unit commands on the unit StrParam1: 1 columns saved (StrParam3), 2 breed, 3 stat points, 9/10/11 coffin in (a
        // dead unit, a slot free)/cancelled/recovered (its time passed, GameServer.Camp.cs), 13 skin
        byte[] UnitCommand(Request r)
        {
            User u = r.Account.User;
            if (u == null) return r.W.Error(ErrorNoUser, "NoGameUser");
            if (r.Int("CmdType") == 2) return Breed(r, u);   // ePLAYER_CommandType.Breed: the units in StrParam1 (GameServer.Character.cs)
            Row unit = u.Find(u.Units, "UnitSerial", ToLong(r.Str("StrParam1")));
            if (unit == null) return Refuse(r, "NoSuchUnit");
            switch (r.Int("CmdType"))
            {
                case 1:
                    if (!SetColumns(unit, r.Str("StrParam3"))) return Refuse(r, "NoSuchColumn");
                    return Command(r).Done();
                case 3:
                    {
                        int[] add;
                        try { add = JsonSerializer.Deserialize<int[]>(r.Str("StrParam2")); }
                        catch (JsonException) { add = null; }
                        if (add == null || add.Length != 3 || Array.Exists(add, n => n < 0)) return Refuse(r, "BadStatPoints");
                        int left = unit.Int("IncreasePoint") - add[0] - add[1] - add[2];
                        if (left < 0) return Refuse(r, "NotEnoughPoints");
                        int[] stats = { unit.Int("IncreaseSTR") + add[0], unit.Int("IncreaseAGI") + add[1], unit.Int("IncreaseINT") + add[2] };
                        unit["IncreaseSTR"] = stats[0];
                        unit["IncreaseAGI"] = stats[1];
                        unit["IncreaseINT"] = stats[2];
                        unit["IncreasePoint"] = left;
                        return Command(r, r.Str("StrParam1"), JsonSerializer.Serialize(stats), left.ToString()).Done();
                    }
                case 9:
                    if (unit.Int("HumanType") != HumanDead) return Refuse(r, "NotDead");
                    if (u.Units.Count(x => x.Int("HumanType") == HumanCoffin) > u.Info.Int("CoffinSlot")) return Refuse(r, "CoffinFull");   // CoffinSlot + 1 open (VCoffinManager)
                    unit["HumanType"] = HumanCoffin;
                    unit["CoffinDate"] = Now();
                    return Command(r, r.Str("StrParam1"), unit.Long("CoffinDate").ToString(), string.Empty).Done();
                case 10:
                case 11:
                    if (unit.Int("HumanType") != HumanCoffin) return Refuse(r, "NotInCoffin");
                    if (r.Int("CmdType") == 11 && CoffinLeft(unit) > 0) return Refuse(r, "NotRecovered");
                    unit["HumanType"] = r.Int("CmdType") == 10 ? HumanParty : HumanNormal;
                    return Command(r).Done();
                case 13:
                    {
                        Row skin = u.Find(u.Skins, "ItemSerial", ToLong(r.Str("StrParam2")));
                        if (skin == null) return Refuse(r, "NoSuchSkin");
                        skin["ActiveType"] = r.Str("StrParam3") == "1" ? 1 : 0;
                        return Command(r).Done();
                    }
            }
            return Refuse(r, "UnknownCommand");
        }

        [Action(1305)] // deck: CmdType 1, StrParam1 the deck (VPacketPlayerDeck) with its unit IDs (0: an empty slot)
        byte[] DeckSave(Request r)
        {
            User u = r.Account.User;
            if (u == null) return r.W.Error(ErrorNoUser, "NoGameUser");
            int type, index;
            string idList;
            List<long> ids;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(r.Str("StrParam1")))
                {
                    JsonElement deck = doc.RootElement;
                    type = deck.GetProperty("m_deckType").GetInt32();
                    index = deck.GetProperty("m_deckIndex").GetInt32();
                    idList = deck.GetProperty("m_idList").GetString();
                }
                ids = JsonSerializer.Deserialize<List<long>>(idList);
            }
            catch (Exception e) when (e is JsonException || e is InvalidOperationException || e is KeyNotFoundException) { return Refuse(r, "BadDeck"); }
            if (ids == null || ids.Exists(id => id != 0 && u.Find(u.Units, "UnitSerial", id) == null)) return Refuse(r, "NoSuchUnit");
            Row row = u.Decks.Find(d => d.Int("DeckType") == type && d.Int("DeckIndex") == index);
            if (row == null) u.Decks.Add(row = new Row(DeckColumns, "DeckType", type, "DeckIndex", index));
            row["IDList"] = idList;
            return Command(r).Done();
        }

        [Action(1306)] // element: StrParam1 the element (VPacketUnitElement: CharAID, AssetID, Level)
        byte[] ElementSave(Request r)
        {
            User u = r.Account.User;
            if (u == null) return r.W.Error(ErrorNoUser, "NoGameUser");
            Row element;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(r.Str("StrParam1")))
                {
                    JsonElement e = doc.RootElement;
                    element = new Row(ElementColumns, "CharAID", e.GetProperty("CharAID").GetInt32(), "AssetID", e.GetProperty("AssetID").GetInt32(),
                        "Level", e.GetProperty("Level").GetInt32());
                }
            }
            catch (Exception e) when (e is JsonException || e is InvalidOperationException || e is KeyNotFoundException) { return Refuse(r, "BadElement"); }
            u.Elements.RemoveAll(e => e.Int("CharAID") == element.Int("CharAID") && e.Int("AssetID") == element.Int("AssetID"));
            u.Elements.Add(element);
            return Command(r).Done();
        }

        [Action(1307)] // equipment: 1 the item StrParam1 to the inventory StrParam2, 2 the item StrParam1 on the unit StrParam2
        byte[] EquipSave(Request r)
        {
            User u = r.Account.User;
            if (u == null) return r.W.Error(ErrorNoUser, "NoGameUser");
            Row item = u.Find(u.Equips, "ItemSerial", ToLong(r.Str("StrParam1")));
            if (item == null) return Refuse(r, "NoSuchItem");
            switch (r.Int("CmdType"))
            {
                case 1:
                    int inven = (int)ToLong(r.Str("StrParam2"));
                    if (inven == InvenPlayer || inven == item.Int("InvenType")) return Refuse(r, "BadInventory");
                    if (IsFull(u, inven, true)) return Refuse(r, "InventoryFull");
                    item["InvenType"] = inven;
                    item["OwnerID"] = 0;
                    return Command(r).Done();
                case 2:
                    long owner = ToLong(r.Str("StrParam2"));
                    if (u.Find(u.Units, "UnitSerial", owner) == null) return Refuse(r, "NoSuchUnit");
                    string part = EquipPart(item.Int("AssetID"));
                    foreach (Row worn in u.Equips.FindAll(e => e.Long("OwnerID") == owner && e.Int("InvenType") == InvenPlayer && EquipPart(e.Int("AssetID")) == part))
                    {
                        worn["InvenType"] = InvenBag;
                        worn["OwnerID"] = 0;
                    }
                    item["InvenType"] = InvenPlayer;
                    item["OwnerID"] = owner;
                    return Command(r).Done();
            }
            return Refuse(r, "UnknownCommand");
        }

        /// <summary>The part an equipment item is worn on (T_Item_Equip_Info's type, T_Item_Equip_Type's _parts_type).</summary>
        string EquipPart(int assetId)
        {
            JsonElement? info = TableRow("T_Item_Equip_Info", assetId);
            if (info == null || !info.Value.TryGetProperty("_equip_type_strID", out JsonElement type)) return string.Empty;
            JsonElement? kind = TableRow("T_Item_Equip_Type", "_equip_type", type.GetString());
            return kind != null && kind.Value.TryGetProperty("_parts_type", out JsonElement parts) ? parts.GetString() : string.Empty;
        }

        [Action(1308)] // item or material move: the item StrParam1 to the inventory StrParam2
        byte[] ItemMove(Request r)
        {
            User u = r.Account.User;
            if (u == null) return r.W.Error(ErrorNoUser, "NoGameUser");
            long serial = ToLong(r.Str("StrParam1"));
            Row item = u.Find(u.Items, "ItemSerial", serial) ?? u.Find(u.Materials, "ItemSerial", serial);
            int inven = (int)ToLong(r.Str("StrParam2"));
            if (item == null) return Refuse(r, "NoSuchItem");
            if (inven == item.Int("InvenType")) return Refuse(r, "BadInventory");
            if (u.Items.Contains(item) && IsFull(u, inven, false)) return Refuse(r, "InventoryFull");
            item["InvenType"] = inven;
            return Command(r).Done();
        }

        [Action(1319)] // key/value save: StrKey, StrValue (a key the server keeps is refused)
        byte[] KeyValueSave(Request r)
        {
            User u = r.Account.User;
            if (u == null) return r.W.Error(ErrorNoUser, "NoGameUser");
            string key = r.Str("StrKey");
            Row save = u.Saves.Find(s => s.Str("StrKey") == key);
            if (key.Length == 0 || (save != null && save.Int("SaveType") == SaveServer)) return Refuse(r, "NotClientKey");
            SetSave(u, key, r.Str("StrValue"), 0);
            return r.W.Int(r.Int("CmdType")).Str(key).Str(r.Str("StrValue")).Int(0).Done();
        }
    }
}
