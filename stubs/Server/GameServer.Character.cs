// Stand-in for the game's servers: the characters' part. The comment board of each character, one for all users
// (1216 load; 1316 rate, like, write); breeding (1304 CmdType 2: the main character bites units and gains their
// experience); the characters' jobs that cost what their tables say (1400, by ReqType: skill upgrade, dismissal ...),
// refused when the user lacks it; the tables as GameServer.Data.cs reads them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace Stubs.Server
{
    public sealed partial class GameServer
    {
        const int HumanBitten = 1;          // VPlayerUnit.ORDER.HUMAN_C (a bitten human)
        // The characters' CUserRewardPacket.reqType as their senders number them: VPlayerUnit's skill upgrade, UI_SkillLearn,
        // UI_JobChange, UI_Element, UI_MemberInfo's stat and skill points back, VPlayerManager.ExpendSlot's
        // eRewardReqType.Member_Expend, eRewardReqType.Player_Dismiss, eRewardType.REWARD_TYPE_SOULAWAKEN, UI_SoulUpgrade's
        // eReqType.REQ_SOULUPGRADE.
        const int ReqSkillUpgrade = 32, ReqSkillLearn = 33, ReqJobChange = 34, ReqElementUp = 43, ReqStatReset = 62, ReqSkillReset = 63,
            ReqMemberExpend = 68, ReqDismiss = 69, ReqSoulAwaken = 71, ReqSoulUpgrade = 74;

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
            if (TableRow("T_Character_Info", "ID", charAID) == null) return null;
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
            if (main == null || bitten.Exists(x => x == null || x.Int("HumanType") >= HumanBitten || x.Int("HumanType") == HumanCoffin))
                return Refuse(r, "CannotBite");
            int addExp = 0;
            var bites = new List<Dictionary<string, object>>();
            foreach (Row unit in bitten)
            {
                JsonElement? acq = TableRow("T_MainChar_Acq_Info", "_lv", unit.Int("Level"));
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
            JsonElement? info = TableRow("T_Character_Info", "ID", unit.Int("AssetID"));
            JsonElement? growing = info == null ? null : TableRow("T_Character_Growing_Policy", "ID", ColInt(info.Value, "_growing_policy_ID"));
            while (unit.Int("Level") < unit.Int("MaxLevel"))
            {
                JsonElement? next = TableRow("T_Character_Exp_Table", "_index", unit.Int("Level") + 1);
                if (next == null || unit.Int("Exp") < ColInt(next.Value, isMain ? "_need_exp_main" : "_need_exp")) break;
                unit["Level"] = unit.Int("Level") + 1;
                unit["IncreasePoint"] = unit.Int("IncreasePoint") + (growing == null ? 0 : ColInt(growing.Value, "_increase_bonus"));
                unit["SkillPoint"] = unit.Int("SkillPoint") + 1;
            }
        }

        // ---- the characters' costs (1400 rules) ----

        /// <summary>The user's unit named by the request, refused when the user has not.</summary>
        static Row UnitOf(User u, string id) => u.Find(u.Units, "UnitSerial", ToLong(id)) ?? throw Missing("Unit");

        JsonElement Need(string table, string column, object value) => TableRow(table, column, value) ?? throw Missing(table);

        /// <summary>A cost by its table's type name (GOLD, GEM, MATERIAL and its string ID) into the packet's list.</summary>
        static void Cost(RewardPacket p, string type, string strId, int value)
        {
            int t = RewardTypeOf(type);
            if (value <= 0) return;
            if (t != RewardGold && t != RewardGem && t != RewardMaterial) throw Missing("CostType");
            p.Add(t, t == RewardMaterial ? strId : string.Empty, -value);
        }

        static List<int> SkillLevels(Row unit) => JsonSerializer.Deserialize<List<int>>(unit.Str("SkillLevelList")) ?? new List<int> { 1, 1, 1, 1 };

        /// <summary>The skill a unit has in a slot (VPlayerUnit.IsExistSkill): the main its job's and the ones it learned once
        /// their slots open with its level; the others their job's and their own as their grade opens the slots.</summary>
        int SkillOf(User u, Row unit, int index)
        {
            if (index < 0 || index > 3) return 0;
            JsonElement info = Need("T_Character_Info", "ID", unit.Int("AssetID"));
            bool main = unit.Int("HumanType") == HumanMain;
            int job = main ? MainJob(u, info) : ColInt(info, "_job_ID");
            if (index == 0) return ColInt(Need("T_Character_Job_Info", "ID", job), "_job_skill_ID");
            if (main)
                return unit.Int("Level") >= ConfigInt("MAIN_CHARACTER_SLOT" + index + "_OPEN", 999) ? u.Info.Int("Skill_ID" + index) : 0;
            JsonElement? grade = TableRows("T_Character_Grade_Info").OrderBy(g => ColInt(g, "_index")).Cast<JsonElement?>().FirstOrDefault(g => index <= ColInt(g.Value, "_skill_slot_open"));
            return grade != null && ColInt(grade.Value, "_index") <= unit.Int("Grade") ? ColInt(info, "_skill_ID_" + index) : 0;
        }

        /// <summary>The main's job: the user's (Job_ID, once changed), else its character's.</summary>
        static int MainJob(User u, JsonElement info) => u.Info.Int("Job_ID") != 0 ? u.Info.Int("Job_ID") : ColInt(info, "_job_ID");

        [RewardRule(ReqSkillUpgrade)] // skill upgrade: the unit paramStr, its skill resultStr1; T_Skill_Upgrade's gold and skill points, its
        // success rate; answers success (resultStr2 1 or 0) and the skill points left (resultStr3)
        void SkillUpgrade(Request r, User u, RewardPacket p)
        {
            Row unit = UnitOf(u, p.paramStr);
            int index = (int)ToLong(p.resultStr1);
            List<int> levels = SkillLevels(unit);
            if (SkillOf(u, unit, index) == 0 || index >= levels.Count) throw Missing("Skill");
            if (levels[index] >= ConfigInt("skill_level_max", 10)) throw new Refusal(ErrorBadRequest, "MaxSkillLevel");
            JsonElement upgrade = Need("T_Skill_Upgrade", "_skill_LV", levels[index]);
            int sp = unit.Int("SkillPoint") - ColInt(upgrade, "_need_SP");
            if (sp < 0) throw Short("SkillPoint");
            p.Add(RewardGold, string.Empty, -ColInt(upgrade, "_need_gold"));
            bool success = Random.Shared.Next(100) < ColInt(upgrade, "_success_pct");
            if (success)
            {
                levels[index]++;
                unit["SkillLevelList"] = JsonSerializer.Serialize(levels);
                unit["SkillPoint"] = sp;
            }
            p.resultStr2 = success ? "1" : "0";
            p.resultStr3 = unit.Int("SkillPoint").ToString();
        }

        [RewardRule(ReqSkillLearn)] // skill learn: the main paramStr learns into its slot resultStr1 the skill resultStr3 of the unit
        // resultStr2 (of the main's job) at its level, for LEARN_SKILL_COST_FACTOR gold a level; answers the slot, skill, level
        void SkillLearn(Request r, User u, RewardPacket p)
        {
            Row main = UnitOf(u, p.paramStr), from = UnitOf(u, p.resultStr2);
            int slot = (int)ToLong(p.resultStr1), index = (int)ToLong(p.resultStr3);
            if (main.Int("HumanType") != HumanMain || from == main || slot < 0 || slot > 3) throw Missing("Skill");
            if (ColInt(Need("T_Character_Info", "ID", from.Int("AssetID")), "_job_ID") != MainJob(u, Need("T_Character_Info", "ID", main.Int("AssetID"))))
                throw new Refusal(ErrorBadRequest, "OtherJob");
            int skill = SkillOf(u, from, index);
            if (skill == 0 || (slot == 0) != (index == 0)) throw Missing("Skill");
            int level = SkillLevels(from)[index];
            p.Add(RewardGold, string.Empty, -ColInt(Need("T_Character_Common", "_strID", "LEARN_SKILL_COST_FACTOR"), "_value") * level);
            if (slot > 0) u.Info["Skill_ID" + slot] = skill;
            List<int> levels = SkillLevels(main);
            levels[slot] = level;
            main["SkillLevelList"] = JsonSerializer.Serialize(levels);
            p.resultStr1 = slot.ToString();
            p.resultStr2 = skill.ToString();
            p.resultStr3 = level.ToString();
        }

        [RewardRule(ReqJobChange)] // job change: the main paramStr to the job resultStr1 (open at its level, not its own), its level times
        // JOB_CHANGE_FACTOR gold; answers the job
        void JobChange(Request r, User u, RewardPacket p)
        {
            Row main = UnitOf(u, p.paramStr);
            int jobId = (int)ToLong(p.resultStr1);
            JsonElement job = Need("T_Character_Job_Info", "ID", jobId);
            if (main.Int("HumanType") != HumanMain || jobId == MainJob(u, Need("T_Character_Info", "ID", main.Int("AssetID"))) || ColInt(job, "_is_sealed") >= 1)
                throw new Refusal(ErrorBadRequest, "CannotChangeJob");
            if (main.Int("Level") < ColInt(job, "_need_level")) throw Short("Level");
            p.Add(RewardGold, string.Empty, -main.Int("Level") * ColInt(Need("T_Character_Common", "_strID", "JOB_CHANGE_FACTOR"), "_value"));
            u.Info["Job_ID"] = jobId;
            p.resultStr1 = jobId.ToString();
        }

        [RewardRule(ReqElementUp)] // element: the unit paramStr raises its plate resultStr1 (of its character's plate) a level, for the
        // element's material; answers the plate and its level
        void ElementUp(Request r, User u, RewardPacket p)
        {
            Row unit = UnitOf(u, p.paramStr);
            int plateId = (int)ToLong(p.resultStr1), charAID = unit.Int("AssetID");
            JsonElement plate = Need("T_Character_Element_Plate", "ID", plateId);
            if (Col(plate, "_plate_type") != Col(Need("T_Character_Info", "ID", charAID), "_plate_type")) throw Missing("Plate");
            JsonElement element = Need("T_Character_Element", "ID", ColInt(plate, "_ele_ID"));
            Row row = u.Elements.Find(e => e.Int("CharAID") == charAID && e.Int("AssetID") == plateId);
            int level = row == null ? 0 : row.Int("Level");
            if (level >= ColInt(element, "_max_lv")) throw new Refusal(ErrorBadRequest, "MaxElementLevel");
            // VUnitElement.GetLevelupCost
            Cost(p, Col(element, "_lv_up_cost_type"), Col(element, "_lv_up_cost_strID"),
                ColInt(element, "_lv_up_cost_value_base") + (level > 0 ? ColInt(element, "_lv_up_cost_value_factor") * level : 0));
            if (row == null) u.Elements.Add(row = new Row(ElementColumns, "CharAID", charAID, "AssetID", plateId));
            row["Level"] = level + 1;
            p.resultStr1 = plateId.ToString();
            p.resultStr2 = (level + 1).ToString();
        }

        [RewardRule(ReqStatReset)] // stat points back: the unit paramStr (above level 1), STAT_POINT_INIT_COST gem; answers its points
        void StatReset(Request r, User u, RewardPacket p)
        {
            Row unit = UnitOf(u, p.paramStr);
            if (unit.Int("Level") <= 1) throw new Refusal(ErrorBadRequest, "Level1");
            p.Add(RewardGem, string.Empty, -ColInt(Need("T_Character_Common", "_strID", "STAT_POINT_INIT_COST"), "_value"));
            unit["IncreasePoint"] = unit.Int("IncreasePoint") + unit.Int("IncreaseSTR") + unit.Int("IncreaseAGI") + unit.Int("IncreaseINT");
            unit["IncreaseSTR"] = unit["IncreaseAGI"] = unit["IncreaseINT"] = 0;
            p.resultStr1 = unit.Int("IncreasePoint").ToString();
        }

        [RewardRule(ReqSkillReset)] // skill points back: the unit paramStr, SKILL_POINT_INIT_COST gem; its skills at level 1; answers its points
        void SkillReset(Request r, User u, RewardPacket p)
        {
            Row unit = UnitOf(u, p.paramStr);
            p.Add(RewardGem, string.Empty, -ColInt(Need("T_Character_Common", "_strID", "SKILL_POINT_INIT_COST"), "_value"));
            List<int> levels = SkillLevels(unit);
            unit["SkillPoint"] = unit.Int("SkillPoint") + levels.Sum(l => l - 1);
            unit["SkillLevelList"] = JsonSerializer.Serialize(levels.ConvertAll(l => 1));
            p.resultStr1 = unit.Int("SkillPoint").ToString();
        }

        [RewardRule(ReqSoulUpgrade)] // soul upgrade: the unit paramStr (a human below its grade's last max level), T_Character_Unsealing's
        // gold and material; answers its new max level
        void SoulUpgrade(Request r, User u, RewardPacket p)
        {
            Row unit = UnitOf(u, p.paramStr);
            int grade = unit.Int("Grade"), max = ColInt(Need("T_Character_Grade_Info", "_index", grade), "_end_LV_max");
            if (unit.Int("HumanType") != HumanNormal || unit.Int("MaxLevel") >= max) throw new Refusal(ErrorBadRequest, "MaxSoulUpgrade");
            JsonElement unsealing = Need("T_Character_Unsealing", "_character_grade", grade);
            Cost(p, Col(unsealing, "_need_type"), Col(unsealing, "_need_strID"), ColInt(unsealing, "_need_value"));
            p.Add(RewardGold, string.Empty, -ColInt(unsealing, "_need_gold"));
            // the screen shows the new max level as the range up to the grade's last: it falls within it
            unit["MaxLevel"] = Random.Shared.Next(unit.Int("MaxLevel") + 1, max + 1);
            p.resultStr1 = unit.Int("MaxLevel").ToString();
        }

        [RewardRule(ReqSoulAwaken)] // soul awakening: the unit paramStr at its grade's last max level and at it, T_Character_Awakening's gold
        // and material; a grade up, the next grade's first max level, the grade's friendship points; answers the grade,
        // the max level, the friendship
        void SoulAwaken(Request r, User u, RewardPacket p)
        {
            Row unit = UnitOf(u, p.paramStr);
            int grade = unit.Int("Grade");
            JsonElement info = Need("T_Character_Info", "ID", unit.Int("AssetID"));
            if (unit.Int("HumanType") != HumanNormal || grade >= 5 || unit.Int("MaxLevel") < ColInt(Need("T_Character_Grade_Info", "_index", grade), "_end_LV_max")
                || unit.Int("Level") < unit.Int("MaxLevel")) throw new Refusal(ErrorBadRequest, "CannotAwaken");
            string jobType = Col(Need("T_Character_Job_Info", "ID", ColInt(info, "_job_ID")), "_job_type");
            JsonElement awakening = TableRows("T_Character_Awakening").Find(a => ColInt(a, "_character_grade") == grade && Col(a, "_character_job_type") == jobType);
            if (awakening.ValueKind == JsonValueKind.Undefined) throw Missing("Awakening");
            Cost(p, Col(awakening, "_need_type"), Col(awakening, "_need_strID"), ColInt(awakening, "_need_value"));
            p.Add(RewardGold, string.Empty, -ColInt(awakening, "_need_gold"));
            unit["Grade"] = grade + 1;
            unit["MaxLevel"] = ColInt(Need("T_Character_Grade_Info", "_index", grade + 1), "_end_LV_min");
            Row friendship = Friendship(u, unit.Int("AssetID"));
            friendship["Intimacy"] = friendship.Int("Intimacy") + ColInt(Need("T_Character_Friendship_Acq_Point", "_index", grade + 1), "_value");
            friendship["Grade"] = Math.Max(friendship.Int("Grade"), grade + 1);
            p.resultStr1 = unit.Int("Grade").ToString();
            p.resultStr2 = unit.Int("MaxLevel").ToString();
            p.resultStr3 = friendship.Int("Intimacy").ToString();
        }

        [RewardRule(ReqDismiss)] // dismissal: the units of paramStr (a JSON list; not the main) leave, each giving its grade's
        // T_Character_Dismissal_Reward; answers them (VPacketResult_Dismiss list) in resultStr1
        void Dismiss(Request r, User u, RewardPacket p)
        {
            List<long> ids;
            try { ids = JsonSerializer.Deserialize<List<long>>(p.paramStr); }
            catch (JsonException) { ids = null; }
            if (ids == null || ids.Count == 0 || ids.Distinct().Count() != ids.Count) throw Missing("Unit");
            var result = new List<Dictionary<string, int>>();
            foreach (long id in ids)
            {
                Row unit = UnitOf(u, id.ToString());
                int grade = unit.Int("Grade");
                p.Add(RewardCharacter1 + Math.Clamp(grade, 1, 5) - 1, unit.Int("AssetID").ToString(), -1, id);
                JsonElement? reward = TableRow("T_Character_Dismissal_Reward", "_character_grade", grade);
                if (reward != null && Col(reward.Value, "_reward_type") == "MATERIAL")
                    p.Add(RewardMaterial, Col(reward.Value, "_reward_strID"), ColInt(reward.Value, "_reward_value"));
                result.Add(new Dictionary<string, int> { { "assetID", unit.Int("AssetID") }, { "grade", grade } });
            }
            p.resultStr1 = JsonSerializer.Serialize(result);
        }

        [RewardRule(ReqMemberExpend)] // more member slots: T_Party_Member_Cost's next level's cost paid; resultStr1 the level
        void ExpendMembers(Request r, User u, RewardPacket p)
        {
            int level = u.Info.Int("MemberInvenLv") + 1;
            JsonElement next = TableRow("T_Party_Member_Cost", "_index", level) ?? throw Full("MemberLevel");
            p.Add(RewardTypeOf(Col(next, "_cost_type")), string.Empty, -ColInt(next, "_cost_value"));
            u.Info["MemberInvenLv"] = level;
            p.resultStr1 = level.ToString();
        }

        /// <summary>A new unit's max level: its grade's first (T_Character_Grade_Info's _end_LV_min; soul upgrades raise it
        /// to the grade's last, _end_LV_max, where it can awaken to the next grade).</summary>
        int FirstMaxLevel(int grade)
        {
            JsonElement? row = TableRow("T_Character_Grade_Info", "_index", grade);
            return row == null ? ConfigInt("MaxUnitLevel", 200) : ColInt(row.Value, "_end_LV_min");
        }

        /// <summary>A unit the user gains (the one way for each: the new game's main, a reward's, a market's hire): a room in
        /// the party's slots (VPlayerManager.IsEmptyUnitSlot), at level 1 with its Hp and Mp full as the client's unit factory
        /// gives them (VPlayerUnit.GetMaxHP/GetMaxMP: FORMULA.MaxHP_Unit and MaxMP_Unit of its job's base and its STR or INT,
        /// a grade's stat bonus but the main's), its character's friendship kept from then on.</summary>
        Row AddUnit(User u, long serial, int assetId, int grade, int maxLevel, int humanType = HumanNormal)
        {
            JsonElement? slots = TableRow("T_Party_Member_Cost", "_index", u.Info.Int("MemberInvenLv"));
            if (u.Units.Count >= (slots == null ? 100 : ColInt(slots.Value, "_max_slot"))) throw Full("Units");   // 100: IsEmptyUnitSlot's fallback
            JsonElement info = TableRow("T_Character_Info", "ID", assetId) ?? throw Missing("Character");
            JsonElement job = Need("T_Character_Job_Info", "ID", humanType == HumanMain ? MainJob(u, info) : ColInt(info, "_job_ID"));
            int bonus = humanType == HumanMain ? 0 : ColInt(Need("T_Character_Grade_Info", "_index", grade), "_grade_stat_bonus");
            Row row = new Row(UnitColumns, "UnitSerial", serial, "AssetID", assetId, "HumanType", humanType, "Level", 1, "Grade", grade, "MaxLevel", maxLevel,
                "Hp", ColInt(job, "_base_HP") + (int)((ColInt(info, "_STR") + bonus) * ConfigFloat("HP_STR_factor", 1f)),
                "Mp", ColInt(job, "_base_MP") + (int)((ColInt(info, "_INT") + bonus) * ConfigFloat("MP_INT_factor", 1f)),
                "SkillLevelList", "[1,1,1,1]", "Thirst", ConfigInt("Def_Vampire_Thirst", 1000), "CreateDate", Now(), "OptionList", "[]");
            u.Units.Add(row);
            Friendship(u, assetId);
            return row;
        }

        /// <summary>A new unit as the client's AddNewUnit reads it (VReward_CharacterInfo): its ID, max level and its character's
        /// friendship.</summary>
        static string UnitInfo(User u, Row unit)
        {
            Row friendship = Friendship(u, unit.Int("AssetID"));
            return JsonSerializer.Serialize(new { UniqID = unit.Long("UnitSerial"), MaxLevel = unit.Int("MaxLevel"), Intimacy = friendship.Int("Intimacy"),
                MedalCnt = friendship.Int("MedalCnt") });
        }

        // ---- friendship (the 1206 load's intimacy records) ----

        const string FriendshipColumns = "CharAID:i Intimacy:i Rank:i PrevPoint:i PrevRank:i MedalCnt:i HonorPoint:i Grade:i";

        sealed partial class User
        {
            public readonly List<Row> Friendships = new List<Row>();
        }

        static Row Friendship(User u, int charAID)
        {
            Row row = u.Friendships.Find(f => f.Int("CharAID") == charAID);
            if (row == null) u.Friendships.Add(row = new Row(FriendshipColumns, "CharAID", charAID));
            return row;
        }
    }
}
