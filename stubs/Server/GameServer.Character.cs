// Stand-in for the game's servers: the characters' part. The comment board of each character, one for all users
// (1216 load; 1316 rate, like, write); breeding (1304 CmdType 2: the main character bites units and gains their
// experience); the characters' jobs that cost what their tables say (1400, by ReqType: skill upgrade, dismissal ...),
// refused when the user lacks it. The tables are the data folder's, else the game's own rows in code (its
// GameAsset.T_*_Helper's default rows, in the game's assembly that the host and the tests load), read the same way.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace Stubs.Server
{
    public sealed partial class GameServer
    {
        const int HumanBitten = 1, HumanSleep = -1;          // VPlayerUnit.ORDER.HUMAN_C (a bitten human), SLEEP

        // ---- tables ----

        readonly Dictionary<string, List<JsonElement>> charTables = new Dictionary<string, List<JsonElement>>();

        /// <summary>The rows of a table: the data folder's, else the game's own in code.</summary>
        List<JsonElement> CharRows(string table)
        {
            if (charTables.TryGetValue(table, out List<JsonElement> rows)) return rows;
            string json = null;
            if (!tables.TryGetValue(table, out json))
            {
                Type helper = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType("GameAsset." + table + "_Helper")).FirstOrDefault(t => t != null);
                if (helper != null) json = (string)helper.GetMethod("GetJsonList").Invoke(Activator.CreateInstance(helper), null);
            }
            rows = new List<JsonElement>();
            if (json != null)
                using (JsonDocument doc = JsonDocument.Parse(json))
                    foreach (JsonElement row in doc.RootElement.EnumerateArray()) rows.Add(row.Clone());
            return charTables[table] = rows;
        }

        /// <summary>The first row whose column holds the value, or null.</summary>
        JsonElement? CharRow(string table, string column, object value)
        {
            string text = Convert.ToString(value, CultureInfo.InvariantCulture);
            foreach (JsonElement row in CharRows(table))
                if (Col(row, column) == text) return row;
            return null;
        }

        static string Col(JsonElement row, string column)
        {
            if (!row.TryGetProperty(column, out JsonElement v)) return null;
            return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
        }

        static int ColInt(JsonElement row, string column) =>
            (int)double.Parse(Col(row, column) ?? "0", NumberStyles.Float, CultureInfo.InvariantCulture);

        // ---- the comment board (1216, 1316) ----

        sealed class BoardText
        {
            public long uID { get; set; }
            public long UserSerial { get; set; }
            public string Nickname { get; set; }
            public string Message { get; set; }
            public int GoodCount { get; set; }
            public string LangCode { get; set; } = string.Empty;
            public long UpdateTick { get; set; }
            public readonly HashSet<long> Likers = new HashSet<long>();
        }

        sealed class Board
        {
            public readonly List<BoardText> Texts = new List<BoardText>();
            public readonly Dictionary<long, int> Ratings = new Dictionary<long, int>();   // a user's serial, their rating
            public float Grade => Ratings.Count == 0 ? 0f : (float)Ratings.Values.Average();
        }

        readonly Dictionary<int, Board> boards = new Dictionary<int, Board>();
        long lastBoardText;

        Board FindBoard(int charAID)
        {
            if (CharRow("T_Character_Info", "ID", charAID) == null) return null;
            if (!boards.TryGetValue(charAID, out Board b)) boards[charAID] = b = new Board();
            return b;
        }

        static void WriteText(Writer w, BoardText t) =>
            w.Record(c => c.Long(t.uID).Long(t.UserSerial).Str(t.Nickname).Str(t.Message).Int(t.GoodCount).Str(t.LangCode).Long(t.UpdateTick));

        [Action(1216)] // a character's board: the user's own part (liked comments, rating, comment), the average grade, the
        // newest NewCount comments and the GoodCount most liked
        byte[] BoardLoad(Request r)
        {
            User u = r.Account.User;
            if (u == null) return r.W.Error(ErrorNoUser, "NoGameUser");
            int charAID = r.Int("CharAID"), newCount = r.Int("NewCount"), goodCount = r.Int("GoodCount");
            Board b = FindBoard(charAID);
            if (b == null) return Refuse(r, "NoSuchCharacter");
            long me = r.Account.UserSerial;
            List<long> liked = b.Texts.Where(t => t.Likers.Contains(me)).Select(t => t.uID).ToList();
            BoardText mine = b.Texts.LastOrDefault(t => t.UserSerial == me);
            r.W.Int(r.Int("ReqType")).Int(charAID).Int(newCount).Int(goodCount)
                .Str(JsonSerializer.Serialize(liked)).Int(b.Ratings.TryGetValue(me, out int point) ? point : 0).Float(b.Grade).Str(mine?.Message ?? string.Empty);
            List<BoardText> newest = Enumerable.Reverse(b.Texts).Take(newCount).ToList();
            List<BoardText> best = b.Texts.Where(t => t.GoodCount > 0).OrderByDescending(t => t.GoodCount).Take(goodCount).ToList();
            r.W.Int(newest.Count);
            foreach (BoardText t in newest) WriteText(r.W, t);
            r.W.Int(best.Count);
            foreach (BoardText t in best) WriteText(r.W, t);
            return r.W.Done();
        }

        [Action(1316)] // on a character's board: 1 rate (StrParam1 1-5; answers the new grade), 2 like the comment StrParam1
        // (not one's own, once; answers its count), 3 write StrParam1 (answers the comment)
        byte[] BoardUpdate(Request r)
        {
            User u = r.Account.User;
            if (u == null) return r.W.Error(ErrorNoUser, "NoGameUser");
            int cmd = r.Int("CmdType"), charAID = r.Int("CharAID");
            Board b = FindBoard(charAID);
            if (b == null) return Refuse(r, "NoSuchCharacter");
            long me = r.Account.UserSerial;
            string p1 = r.Str("StrParam1"), p2;
            switch (cmd)
            {
                case 1:
                    if (!int.TryParse(p1, out int rating) || rating < 1 || rating > 5) return Refuse(r, "BadRating");
                    b.Ratings[me] = rating;
                    p2 = b.Grade.ToString(CultureInfo.InvariantCulture);
                    break;
                case 2:
                    BoardText liked = b.Texts.Find(t => t.uID == ToLong(p1));
                    if (liked == null) return Refuse(r, "NoSuchComment");
                    if (liked.UserSerial == me || !liked.Likers.Add(me)) return Refuse(r, "CannotLike");
                    p2 = (++liked.GoodCount).ToString();
                    break;
                case 3:
                    if (p1.Trim().Length == 0) return Refuse(r, "EmptyComment");
                    BoardText text = new BoardText { uID = ++lastBoardText, UserSerial = me, Nickname = u.Info.Str("Nickname"), Message = p1, UpdateTick = Now() };
                    b.Texts.Add(text);
                    p2 = JsonSerializer.Serialize(text);
                    break;
                default:
                    return Refuse(r, "UnknownCommand");
            }
            return r.W.Int(cmd).Int(charAID).Str(p1).Str(p2).Str(r.Str("StrParam3")).Done();
        }

        // ---- breeding (1304 CmdType 2) ----

        /// <summary>The main character bites the units of StrParam1 (a JSON list: humans or the dead, not the main, none
        /// asleep, as the breeding list shows them): each becomes a bitten human, the main gains the experience T_MainChar_Acq_Info gives
        /// for the unit's level and grade and levels up as the client reckons it (VPlayerUnit.SetLevelUp). Answers the
        /// bites (VPacketResult_Bite list) in StrParam2 and the main's experience (VPacketPlayerExp) in StrParam3.</summary>
        byte[] Breed(Request r, User u)
        {
            List<long> ids;
            try { ids = JsonSerializer.Deserialize<List<long>>(r.Str("StrParam1")); }
            catch (JsonException) { ids = null; }
            if (ids == null || ids.Count == 0 || ids.Distinct().Count() != ids.Count) return Refuse(r, "BadUnits");
            Row main = u.Units.Find(x => x.Int("HumanType") == HumanMain);
            List<Row> bitten = ids.Select(id => u.Find(u.Units, "UnitSerial", id)).ToList();
            if (main == null || bitten.Exists(x => x == null || x.Int("HumanType") >= HumanBitten || x.Int("HumanType") == HumanSleep))
                return Refuse(r, "CannotBite");
            int addExp = 0;
            var bites = new List<Dictionary<string, object>>();
            foreach (Row unit in bitten)
            {
                JsonElement? acq = CharRow("T_MainChar_Acq_Info", "_lv", unit.Int("Level"));
                if (acq != null) addExp += ColInt(acq.Value, "_grade_" + unit.Int("Grade"));
                unit["HumanType"] = HumanBitten;   // the client shows a bitten human at full Hp and Mp (SetRecovery)
                bites.Add(new Dictionary<string, object> { { "uID", unit.Long("UnitSerial") }, { "humanType", HumanBitten } });
            }
            AddExp(main, addExp, true);
            var exp = new Dictionary<string, object> { { "uID", main.Long("UnitSerial") }, { "Exp", main.Int("Exp") }, { "Level", main.Int("Level") },
                { "IncreasePoint", main.Int("IncreasePoint") }, { "SkillPoint", main.Int("SkillPoint") }, { "AddExp", addExp } };
            return Command(r, r.Str("StrParam1"), JsonSerializer.Serialize(bites), JsonSerializer.Serialize(exp)).Done();
        }

        /// <summary>Experience to a unit, its levels up to its max level as the client reckons them: the experience a level
        /// needs (T_Character_Exp_Table, the main's own column), each level the growing policy's bonus points and a skill point.</summary>
        void AddExp(Row unit, int exp, bool isMain)
        {
            unit["Exp"] = unit.Int("Exp") + exp;
            JsonElement? info = CharRow("T_Character_Info", "ID", unit.Int("AssetID"));
            JsonElement? growing = info == null ? null : CharRow("T_Character_Growing_Policy", "ID", ColInt(info.Value, "_growing_policy_ID"));
            while (unit.Int("Level") < unit.Int("MaxLevel"))
            {
                JsonElement? next = CharRow("T_Character_Exp_Table", "_index", unit.Int("Level") + 1);
                if (next == null || unit.Int("Exp") < ColInt(next.Value, isMain ? "_need_exp_main" : "_need_exp")) break;
                unit["Level"] = unit.Int("Level") + 1;
                unit["IncreasePoint"] = unit.Int("IncreasePoint") + (growing == null ? 0 : ColInt(growing.Value, "_increase_bonus"));
                unit["SkillPoint"] = unit.Int("SkillPoint") + 1;
            }
        }

        /// <summary>The tests' own preparation of a user's past (not the game's): columns of a unit of any account.</summary>
        internal void SetUnitForTest(long unitSerial, params object[] columns)
        {
            lock (stateLock)
                foreach (Account a in accounts.Values)
                {
                    Row unit = a.User?.Find(a.User.Units, "UnitSerial", unitSerial);
                    if (unit == null) continue;
                    for (int i = 0; i + 1 < columns.Length; i += 2) unit[(string)columns[i]] = columns[i + 1];
                }
        }
    }
}
