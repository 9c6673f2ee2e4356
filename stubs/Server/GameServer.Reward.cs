// Stand-in for the game's servers: rewards and costs, action 1400 (VRewardManager.SendRequest: ReqType, RewardJson = a
// VNetwork.CUserRewardPacket). A ReqType with its own rule (a method marked [RewardRule(reqType)], in any GameServer.*.cs)
// makes the list of costs and gains from the request and the user's state; a ReqType without one has the list the request
// carries. Each entry is then checked and applied in order by the method marked [RewardType(defRewardType)] of its type,
// which fills itemId and resultStr as VRewardManager.OnReceive reads them; the answer is ReqType and the packet. When the
// user lacks a cost (ErrorShort) or an entry names what the user has not (ErrorBadRequest) nothing of the request stays.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Stubs.Server
{
    /// <summary>Marks the rule of a 1400 ReqType: void Method(Request r, User u, RewardPacket p), throwing a Refusal.</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    sealed class RewardRuleAttribute : Attribute
    {
        public readonly int ReqType;
        public RewardRuleAttribute(int reqType) { ReqType = reqType; }
    }

    /// <summary>Marks what applies a reward type (defRewardType): void Method(User u, Reward e, RewardPacket p), throwing a Refusal.</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    sealed class RewardTypeAttribute : Attribute
    {
        public readonly int Type;
        public RewardTypeAttribute(int type) { Type = type; }
    }

    public sealed partial class GameServer
    {
        public const int ErrorShort = 10023;   // the stand-in's own number: the user lacks a cost (gold, gem, an item's count ...)

        /// <summary>A refused request: its error code and reason.</summary>
        sealed class Refusal : Exception
        {
            public readonly int Code;
            public Refusal(int code, string why) : base(why) { Code = code; }
        }

        static Refusal Short(string what) => new Refusal(ErrorShort, "NotEnough" + what);
        static Refusal Missing(string what) => new Refusal(ErrorBadRequest, "NoSuch" + what);
        static Refusal Full(string what) => new Refusal(ErrorBadRequest, what + "Full");

        /// <summary>VNetwork.CUserRewardPacket as the client writes and reads it.</summary>
        sealed class RewardPacket
        {
            public int reqType;
            public string paramStr = string.Empty, resultStr1 = string.Empty, resultStr2 = string.Empty, resultStr3 = string.Empty;
            public List<Reward> rewardList = new List<Reward>();
            /// <summary>Rows of items whose count changed and stayed: pushed (1208) before the answer.</summary>
            [JsonIgnore] public List<Row> Updated = new List<Row>();
            /// <summary>A rule's own pushes, made once the request stands, before the answer.</summary>
            [JsonIgnore] public Action Pushes;

            public Reward Add(int type, string assetId, int value, long itemId = 0)
            {
                Reward e = new Reward { rewardType = type, assetID = assetId, value = value, itemId = itemId };
                rewardList.Add(e);
                return e;
            }
        }

        /// <summary>VNetwork.CRewardData: a gain (value above 0) or a cost (below 0).</summary>
        sealed class Reward
        {
            public int rewardType;
            public string assetID = string.Empty;
            public int value;
            public long itemId;
            public string resultStr = string.Empty;
            /// <summary>A unit's max level shown before it is given (a soul found); 0: its grade's first.</summary>
            [JsonIgnore] public int maxLevel;
        }

        static readonly JsonSerializerOptions RewardJson = new JsonSerializerOptions { IncludeFields = true };

        // defRewardType (VGameDatabase.cs) as the client numbers them.
        const int RewardGold = 1, RewardGem = 2, RewardGoldBattle = 3, RewardCrystal = 4, RewardSkin = 9, RewardSkinId = 10,
            RewardCharacter1 = 11, RewardCharacter5 = 15, RewardItem = 20, RewardItemId = 21, RewardEquip = 30, RewardEquipId = 31,
            RewardMaterial = 40, RewardMaterialId = 41, RewardHp = 101, RewardMp = 102;
        const int KindEquip = 2, KindItem = 3, KindMaterial = 4;   // eUniqIDType

        Dictionary<int, Action<Request, User, RewardPacket>> rewardRules;
        Dictionary<int, Action<User, Reward, RewardPacket>> rewardTypes;

        void FindRewardMethods()
        {
            rewardRules = new Dictionary<int, Action<Request, User, RewardPacket>>();
            rewardTypes = new Dictionary<int, Action<User, Reward, RewardPacket>>();
            foreach (MethodInfo m in typeof(GameServer).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
            {
                foreach (RewardRuleAttribute a in m.GetCustomAttributes<RewardRuleAttribute>())
                    rewardRules[a.ReqType] = (Action<Request, User, RewardPacket>)m.CreateDelegate(typeof(Action<Request, User, RewardPacket>), this);
                foreach (RewardTypeAttribute a in m.GetCustomAttributes<RewardTypeAttribute>())
                    rewardTypes[a.Type] = (Action<User, Reward, RewardPacket>)m.CreateDelegate(typeof(Action<User, Reward, RewardPacket>), this);
            }
        }

        [Action(1400)] // rewards and costs: ReqType, RewardJson (VNetwork.CUserRewardPacket)
        byte[] Rewards(Request r)
        {
            User u = r.Account.User;
            if (u == null) return r.W.Error(ErrorNoUser, "NoGameUser");
            if (rewardRules == null) FindRewardMethods();
            RewardPacket p;
            try { p = JsonSerializer.Deserialize<RewardPacket>(r.Str("RewardJson"), RewardJson); }
            catch (JsonException) { p = null; }
            if (p == null) return Refuse(r, "BadRewardJson");
            p.reqType = r.Int("ReqType");
            p.rewardList ??= new List<Reward>();
            p.rewardList.RemoveAll(e => e == null);
            Action putBack = u.Keep();
            try
            {
                if (rewardRules.TryGetValue(p.reqType, out Action<Request, User, RewardPacket> rule)) rule(r, u, p);
                else if (p.rewardList.Count == 0) throw new Refusal(ErrorBadRequest, "UnknownRequest");
                Apply(u, p);
            }
            catch (Refusal no)
            {
                putBack();
                return r.W.Error(no.Code, no.Message);
            }
            PushStacks(r, u, p);
            p.Pushes?.Invoke();
            return r.W.Int(p.reqType).Str(JsonSerializer.Serialize(p, RewardJson)).Done();
        }

        /// <summary>Each entry of the packet checked and applied by its type (a Refusal when one can't be).</summary>
        void Apply(User u, RewardPacket p)
        {
            foreach (Reward e in p.rewardList) Apply(u, e, p);
        }

        /// <summary>One entry applied by the method of its type (a Refusal when it can't be).</summary>
        void Apply(User u, Reward e, RewardPacket p)
        {
            if (rewardTypes == null) FindRewardMethods();
            e.assetID ??= string.Empty;
            if (!rewardTypes.TryGetValue(e.rewardType, out Action<User, Reward, RewardPacket> apply)) throw Missing("RewardType");
            apply(u, e, p);
        }

        /// <summary>The item rows whose count changed and stayed, or more than an entry's first made, pushed (1208) before the
        /// answer: the client's AddNewItem leaves an item it has already as it was and takes one new row an entry.</summary>
        static void PushStacks(Request r, User u, RewardPacket p)
        {
            List<Row> items = p.Updated.FindAll(row => u.Items.Contains(row));
            if (items.Count > 0)
                Push(r, 1208, w => w.Long(0).Int(items[0].Int("InvenType")).Long(items[0].Long("ItemSerial"))
                    .List(items, (c, row) => row.Write(c)).List(new Row[0], (c, row) => row.Write(c)));
        }

        // ---- the reward types ----

        [RewardType(RewardGold), RewardType(RewardGoldBattle)]
        void Gold(User u, Reward e, RewardPacket p) => Money(u, "Gold", e);

        [RewardType(RewardGem)]
        void Gem(User u, Reward e, RewardPacket p) => Money(u, "Gem", e);

        /// <summary>The client sets the total (resultStr).</summary>
        static void Money(User u, string column, Reward e)
        {
            long total = (long)u.Info.Int(column) + e.value;
            if (total < 0) throw Short(column);
            u.Info[column] = (int)Math.Min(total, int.MaxValue);
            e.resultStr = u.Info.Int(column).ToString();
        }

        [RewardType(RewardCrystal)] // the soul crystal, refilled over time as VUserManager.UpdateCrystal reckons it
        void Crystal(User u, Reward e, RewardPacket p)
        {
            int max = ConfigInt("SCOUT_MAX", 5), had = u.Info.Int("Crystal");
            long now = Now(), since = u.Info.Long("CryRefillDate"), every = ConfigInt("SCOUT_RECOVERY_TIME", 1800);
            long refill = had < max ? Math.Min((now - since) / every, max) : 0;
            if (refill > 0)
            {
                had = (int)Math.Min(had + refill, max);
                u.Info["CryRefillDate"] = had >= max ? now : since + refill * every;
            }
            int total = had + e.value;
            if (total < 0) throw Short("Crystal");
            if (had >= max && total < max) u.Info["CryRefillDate"] = now;   // the refill starts again (SetChangeCrystal)
            u.Info["Crystal"] = total;
            e.resultStr = JsonSerializer.Serialize(new { Crystal = total, CryRefillTick = u.Info.Long("CryRefillDate") });
        }

        [RewardType(RewardHp), RewardType(RewardMp)] // the party's HP or MP in the field: the client heals its pawns, nothing kept here
        void Recovery(User u, Reward e, RewardPacket p) { }

        [RewardType(11), RewardType(12), RewardType(13), RewardType(14), RewardType(RewardCharacter5)] // a unit of grade 1-5 (CHARACTER_n)
        void Character(User u, Reward e, RewardPacket p)
        {
            if (e.value < 0)
            {
                Row unit = u.Find(u.Units, "UnitSerial", e.itemId);
                if (unit == null || unit.Int("HumanType") == HumanMain) throw Missing("Unit");
                u.Units.Remove(unit);
                foreach (Row deck in u.Decks)   // its deck slots left empty, as the client's deck refresh leaves them
                    deck["IDList"] = "[" + string.Join(",", Array.ConvertAll(JsonSerializer.Deserialize<long[]>(deck.Str("IDList")), id => id == e.itemId ? 0 : id)) + "]";
                return;
            }
            if (!int.TryParse(e.assetID, out int assetId) || assetId <= 0 || e.value == 0) throw Missing("Character");
            int grade = e.rewardType - RewardCharacter1 + 1;
            Row row = AddUnit(u, u.NewId(KindCharacter), assetId, grade, e.maxLevel > 0 ? e.maxLevel : FirstMaxLevel(grade));   // GameServer.Character.cs
            e.itemId = row.Long("UnitSerial");
            e.resultStr = UnitInfo(u, row);
        }

        [RewardType(RewardSkin), RewardType(RewardSkinId)] // a character's skin: by its string ID (SKIN) or its ID (SKIN_ID)
        void Skin(User u, Reward e, RewardPacket p)
        {
            int assetId;
            if (e.rewardType == RewardSkin) assetId = AssetId("T_Character_Skin_Info", "_strID", e.assetID);
            else if (!int.TryParse(e.assetID, out assetId)) assetId = 0;
            if (assetId <= 0 || e.value <= 0) throw Missing("Skin");
            Row row = new Row(SkinColumns, "ItemSerial", u.NewId(KindItem), "AssetID", assetId, "Count", 1);
            u.Skins.Add(row);
            e.itemId = row.Long("ItemSerial");
        }

        /// <summary>An item: a row an item, as the client counts, crafts and sells them (VItemManager.GetItemCount, UI_Craft,
        /// UI_PartyBag: a row is one); a gain of more makes as many rows, each in a slot of the bag, the first answered
        /// (VItemManager.AddNewItem takes a new one), the others pushed (1208); a cost drops the row named (its count 0).</summary>
        [RewardType(RewardItem), RewardType(RewardItemId)]
        void Item(User u, Reward e, RewardPacket p)
        {
            JsonElement info = Asset(e, "T_Item_Info", "_str_ID", RewardItemId, "Item");
            if (e.value <= 0) { Stack(u, u.Items, info, KindItem, e, p); return; }
            for (int i = 0; i < e.value; i++)
            {
                if (IsFull(u, InvenBag, false)) throw Full("ItemBag");   // VRewardManager.IsValid_Inven
                Row row = new Row(ItemColumns, "ItemSerial", u.NewId(KindItem), "InvenType", InvenBag, "AssetID", ColInt(info, "ID"), "Count", 1, "CreateDate", Now());
                u.Items.Add(row);
                if (i > 0) p.Updated.Add(row);
            }
            e.itemId = u.Items[u.Items.Count - e.value].Long("ItemSerial");
            e.resultStr = "1";
        }

        [RewardType(RewardMaterial), RewardType(RewardMaterialId)] // a material: VMaterialManager.AddNewItem sets the count of its serial
        void Material(User u, Reward e, RewardPacket p) => Stack(u, u.Materials, Asset(e, "T_Item_Material_Info", "_str_ID", RewardMaterialId, "Material"), KindMaterial, e, p);

        /// <summary>A gain: added to the stack of the material with room, or a new stack in the bag; a cost taken from the stack
        /// named (itemId) or one that holds enough; itemId and resultStr: the stack's serial and count.</summary>
        void Stack(User u, List<Row> rows, JsonElement info, int kind, Reward e, RewardPacket p)
        {
            int assetId = info.GetProperty("ID").GetInt32(), max = info.TryGetProperty("_max_stack", out JsonElement m) ? m.GetInt32() : int.MaxValue;
            if (e.value == 0) throw Missing("Count");
            Row row = e.value < 0 && e.itemId != 0 ? u.Find(rows, "ItemSerial", e.itemId)
                : rows.Find(s => s.Int("AssetID") == assetId && s.Int("Count") + e.value >= 0 && s.Int("Count") + e.value <= max);
            if (e.value < 0)
            {
                if (row == null || row.Int("AssetID") != assetId) throw e.itemId != 0 ? Missing("Item") : Short("Items");
                if (row.Int("Count") + e.value < 0) throw Short("Items");
            }
            if (row == null)
                rows.Add(row = new Row(ItemColumns, "ItemSerial", u.NewId(kind), "InvenType", InvenBag, "AssetID", assetId, "Count", Math.Min(e.value, max), "CreateDate", Now()));
            else
            {
                row["Count"] = row.Int("Count") + e.value;
                if (row.Int("Count") == 0) rows.Remove(row);
                else p.Updated.Add(row);
            }
            e.itemId = row.Long("ItemSerial");
            e.resultStr = row.Int("Count").ToString();
        }

        [RewardType(RewardEquip), RewardType(RewardEquipId)] // equipment: a new one with the values its table rolls, or the one named taken
        void Equip(User u, Reward e, RewardPacket p)
        {
            JsonElement info = Asset(e, "T_Item_Equip_Info", "_strID", RewardEquipId, "Equip");
            if (e.value < 0)
            {
                Row had = u.Find(u.Equips, "ItemSerial", e.itemId);
                if (had == null || had.Int("AssetID") != info.GetProperty("ID").GetInt32()) throw Missing("Equip");
                u.Equips.Remove(had);
                return;
            }
            if (e.value == 0) throw Missing("Count");
            if (IsFull(u, InvenBag, true)) throw Full("EquipBag");   // VEquipManager.IsMaxInventory
            Row row = NewEquip(u, info, e.value);
            if (!string.IsNullOrEmpty(e.resultStr)) ShownValues(row, e.resultStr);   // the values a market showed (GameServer.Market.cs)
            e.itemId = row.Long("ItemSerial");
            e.resultStr = EquipInfo(row);   // GameServer.Market.cs
        }

        /// <summary>New equipment in the bag with its values rolled as VGEquipInfo rolls them: each stat between its min and max,
        /// each skill box's skill by _pdf (a skill not rolled before; the box row's ID, 0 for none).</summary>
        Row NewEquip(User u, JsonElement info, int count)
        {
            Row row = new Row(EquipColumns, "ItemSerial", u.NewId(KindEquip), "InvenType", InvenBag, "AssetID", info.GetProperty("ID").GetInt32(),
                "Count", count, "CreateDate", Now());
            foreach (string stat in new[] { "ATK", "DEF", "STR", "AGI", "INT" })
            {
                int min = info.GetProperty("_" + stat + "_min").GetInt32(), max = info.GetProperty("_" + stat + "_max").GetInt32();
                row[stat] = min + (max > min ? Random.Shared.Next(max - min + 1) : 0);
            }
            List<int> skills = new List<int>();
            for (int i = 1; i <= 3; i++)
            {
                string box = info.TryGetProperty("_skillbox_strID_" + i, out JsonElement b) ? b.GetString() : "0";
                if (box == "0") continue;
                JsonElement? pick = Pick(TableRows("T_Item_Equip_Skill_Box", "_strID", box).FindAll(s => !skills.Contains(s.GetProperty("_skill_ID").GetInt32())));
                if (pick == null) continue;
                int skill = pick.Value.GetProperty("_skill_ID").GetInt32();
                if (skill != 0) skills.Add(skill);
                row["Skill_ID" + i] = skill == 0 ? 0 : pick.Value.GetProperty("ID").GetInt32();
            }
            u.Equips.Add(row);
            return row;
        }

        // ---- the tables ----

        /// <summary>The table row an entry names: by its string ID, or by its ID for the type given; refused when there is none.</summary>
        JsonElement Asset(Reward e, string table, string strColumn, int byIdType, string what)
        {
            JsonElement? row = e.rewardType == byIdType ? TableRow(table, "ID", e.assetID) : TableRow(table, strColumn, e.assetID);
            if (row == null) throw Missing(what);
            return row.Value;
        }

        int AssetId(string table, string strColumn, string strId)
        {
            JsonElement? row = TableRow(table, strColumn, strId);
            return row == null ? 0 : row.Value.GetProperty("ID").GetInt32();
        }

        /// <summary>One row picked by its _pdf weight (VDataUtil.GetRandBoxIndex; none below 0), or null.</summary>
        static JsonElement? Pick(List<JsonElement> rows)
        {
            int total = 0;
            foreach (JsonElement row in rows) total += Math.Max(ColInt(row, "_pdf"), 0);
            if (total <= 0) return null;
            int roll = Random.Shared.Next(total);
            foreach (JsonElement row in rows)
                if ((roll -= Math.Max(ColInt(row, "_pdf"), 0)) < 0) return row;
            return null;
        }

        sealed partial class Row
        {
            Row(Row from)
            {
                names = from.names;
                values = (object[])from.values.Clone();
            }

            public Row Clone() => new Row(this);
        }

        sealed partial class User
        {
            /// <summary>Keeps the whole user (each of its parts in any GameServer.*.cs: a row, a list of rows, a map, a number);
            /// the action given back puts it back (a refused request).</summary>
            public Action Keep()
            {
                List<Action> back = new List<Action>();
                foreach (FieldInfo f in typeof(User).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    switch (f.GetValue(this))
                    {
                        case Row row: Row copy = row.Clone(); back.Add(() => f.SetValue(this, copy)); break;
                        case List<Row> rows: List<Row> copies = rows.ConvertAll(r => r.Clone()); back.Add(() => { rows.Clear(); rows.AddRange(copies); }); break;
                        case Dictionary<int, int> map:
                            var pairs = new Dictionary<int, int>(map);
                            back.Add(() => { map.Clear(); foreach (var kv in pairs) map[kv.Key] = kv.Value; });
                            break;
                        case object value: back.Add(() => f.SetValue(this, value)); break;   // a number (a value's copy)
                        default: back.Add(() => f.SetValue(this, null)); break;           // a row not made yet
                    }
                return () => back.ForEach(put => put());
            }
        }
    }
}
