// Stand-in for the game's servers: the game user of an account (GameServer.Account.User), kept in memory: the user's
// info, units, skins, deck, elements, equipment, items, materials, party skills and saved key/values. Made by 1101 as
// the client's new game makes one (VUserManager.NewGameData with VPlayerManager.NewGameData and the managers' own:
// the main character of the chosen sex, the decks it stands in, nothing else); loaded by 1102: the server pushes
// 1103 (1000), the 12xx loads of each part, then 1103 (1001). Later areas add their parts to User in files of their own.
using System;
using System.Collections.Generic;

namespace Stubs.Server
{
    public sealed partial class GameServer
    {
        public const int ErrorNoUser = 10020;       // the stand-in's own numbers: the account has no game user yet,
        public const int ErrorBadRequest = 10021;   // or the request names what the user has not (a unit, a deck ...)

        sealed partial class Account
        {
            public User User;
        }

        // The columns of each part, by the client's names, in the order its load action (12xx) reads them.
        const string UserColumns = "UserSerial:l Nickname:s SexType:i Gold:i Gem:i Job_ID:i Skill_ID1:i Skill_ID2:i Skill_ID3:i "
            + "PartyBagLv:i MemberInvenLv:i GameMode:i ActiveDate:l SceneType:i ScenarioID:i ItemBagLv:i Crystal:i CryRefillDate:l "
            + "CoffinSlot:i MailCount:i TodayDate:l MileagePoint:i";
        const string UnitColumns = "UnitSerial:l InvenType:i AssetID:i HumanType:i Level:i Hp:i Mp:i Exp:i Grade:i MaxLevel:i "
            + "IncreaseSTR:i IncreaseAGI:i IncreaseINT:i IncreasePoint:i SkillPoint:i SkillLevelList:s Thirst:i Cooltime:i "
            + "CreateDate:l TempType:i TempBuffer:s OptionList:s CoffinDate:l";
        const string SkinColumns = "ItemSerial:l AssetID:i Count:i ActiveType:i";
        const string DeckColumns = "DeckType:i DeckIndex:i IDList:s";
        const string ElementColumns = "CharAID:i AssetID:i Level:i";
        const string EquipColumns = "ItemSerial:l InvenType:i AssetID:i Count:i CreateDate:l OwnerID:l ATK:i DEF:i STR:i AGI:i INT:i "
            + "Skill_ID1:i Skill_ID2:i Skill_ID3:i";
        const string ItemColumns = "ItemSerial:l InvenType:i AssetID:i Count:i CreateDate:l";
        const string PartySkillColumns = "uID:l AssetID:i Level:i";
        const string SaveColumns = "StrKey:s StrValue:s SaveType:i";

        /// <summary>One record of the user's state: its columns by the client's names ("Name:t ...", t = i int, l long
        /// (times in unix seconds), s string), written in that order.</summary>
        sealed partial class Row
        {
            static readonly Dictionary<string, string[]> schemas = new Dictionary<string, string[]>();
            readonly string[] names;
            readonly object[] values;

            public Row(string schema, params object[] columns)
            {
                lock (schemas)
                    if (!schemas.TryGetValue(schema, out names)) schemas[schema] = names = schema.Split(' ');
                values = new object[names.Length];
                for (int i = 0; i < names.Length; i++) values[i] = Type(i) == 's' ? string.Empty : Type(i) == 'l' ? 0L : (object)0;
                for (int i = 0; i + 1 < columns.Length; i += 2) this[(string)columns[i]] = columns[i + 1];
            }

            char Type(int i) => names[i][names[i].Length - 1];
            int Index(string name) => Array.FindIndex(names, n => n.Length == name.Length + 2 && n.StartsWith(name + ":"));

            public object this[string name]
            {
                get => values[Index(name)];
                set
                {
                    int i = Index(name);
                    values[i] = Type(i) == 's' ? Convert.ToString(value) : Type(i) == 'l' ? Convert.ToInt64(value) : (object)Convert.ToInt32(value);
                }
            }

            public int Int(string name) => (int)this[name];
            public long Long(string name) => (long)this[name];
            public string Str(string name) => (string)this[name];

            /// <summary>Sets a column from the client's text (a number; for a time also a date); false when there is no such
            /// column or the text is not one.</summary>
            public bool Set(string name, string text)
            {
                int i = Index(name);
                if (i < 0) return false;
                switch (Type(i))
                {
                    case 's': values[i] = text ?? string.Empty; return true;
                    case 'i': if (!int.TryParse(text, out int n)) return false; values[i] = n; return true;
                }
                if (long.TryParse(text, out long l)) values[i] = l;
                else if (DateTime.TryParse(text, out DateTime date)) values[i] = new DateTimeOffset(date).ToUnixTimeSeconds();
                else return false;
                return true;
            }

            /// <summary>Writes the columns in order, leaving out the one named.</summary>
            public void Write(Writer w, string without = null)
            {
                for (int i = 0; i < names.Length; i++)
                {
                    if (without != null && names[i].StartsWith(without + ":")) continue;
                    switch (Type(i))
                    {
                        case 's': w.Str((string)values[i]); break;
                        case 'l': w.Long((long)values[i]); break;
                        default: w.Int((int)values[i]); break;
                    }
                }
            }
        }

        /// <summary>The game user of an account.</summary>
        sealed partial class User
        {
            public Row Info;
            public readonly List<Row> Units = new List<Row>(), Skins = new List<Row>(), Decks = new List<Row>(), Elements = new List<Row>(),
                Equips = new List<Row>(), Items = new List<Row>(), Materials = new List<Row>(), PartySkills = new List<Row>(), Saves = new List<Row>();
            long lastId;

            /// <summary>A new unique ID as the client's VGenerateID makes them: the kind (eUniqIDType) in the top digit.</summary>
            public long NewId(int kind) => kind * 1000000000000000000L + Info.Long("UserSerial") * 1000000L + ++lastId;

            public Row Find(List<Row> rows, string column, long value) => rows.Find(row => Convert.ToInt64(row[column]) == value);
        }

        const int KindCharacter = 1;                  // eUniqIDType.CHARACTER
        const int HumanMain = 2, GradeLegend = 5;     // defGameConst.eHumanType.Main, eGradeType.Legend

        static long Today() => new DateTimeOffset(DateTime.UtcNow.Date, TimeSpan.Zero).ToUnixTimeSeconds();

        /// <summary>A new game user as the client's new game makes one (not the tutorial's).</summary>
        User NewUser(Account a)
        {
            User u = new User();
            u.Info = new Row(UserColumns, "UserSerial", a.UserSerial, "Nickname", a.Nickname, "SexType", a.SexType,
                "Gold", ConfigInt("NewGame_Gold", 0), "Gem", ConfigInt("NewGame_Gem", 0), "PartyBagLv", 1, "MemberInvenLv", 1,
                "GameMode", 1, "ActiveDate", Now(), "ScenarioID", 1, "ItemBagLv", 1, "TodayDate", Today());  // eGameMode.Scenario, eScenarioIDType.CHAPTER1_START
            // The main character: 100000 or 100001 by sex (GameServer.Character.cs: its Hp and Mp from its tables).
            if (a.SexType == 0 || a.SexType == 1)
                AddUnit(u, u.NewId(KindCharacter), 100000 + a.SexType, GradeLegend, ConfigInt("MaxUnitLevel", 200), HumanMain);
            // The decks as VPlayerPartyDeck.NewGameData: Max_PLAYER_DECK of type 1, one of type 2 and of 3, the units from the first slot.
            int slots = ConfigInt("Max_GAME_CHA", 4);
            List<long> ids = new List<long>();
            for (int i = 0; i < slots; i++) ids.Add(i < u.Units.Count ? u.Units[i].Long("UnitSerial") : 0);
            string idList = "[" + string.Join(",", ids) + "]";
            for (int i = 1; i <= ConfigInt("Max_PLAYER_DECK", 1); i++) u.Decks.Add(new Row(DeckColumns, "DeckType", 1, "DeckIndex", i, "IDList", idList));
            u.Decks.Add(new Row(DeckColumns, "DeckType", 2, "DeckIndex", 1, "IDList", idList));
            u.Decks.Add(new Row(DeckColumns, "DeckType", 3, "DeckIndex", 1, "IDList", idList));
            NewUserMail(u);
            return u;
        }

        [Action(1102)] // load the game user (ReqType 1 a login, 2 a new user, 3 a login again): its parts pushed, then the answer
        byte[] LoadUser(Request r)
        {
            User u = r.Account.User;
            if (u == null) return r.W.Error(ErrorNoUser, "NoGameUser");
            Push(r, 1103, w => w.Int(1000).Str(string.Empty).Str(string.Empty).Str(string.Empty));
            Push(r, 1202, w => { u.Info.Write(w); return w; });
            LoadShop(r, u);
            Push(r, 1219, w => w.Long(0).Str(string.Empty).List(u.Saves, (c, row) => row.Write(c)));
            Push(r, 1203, w => w.Long(0).Long(0).List(u.PartySkills, (c, row) => row.Write(c)));
            Push(r, 1204, w => w.Long(0).Long(0).List(u.Units, (c, row) => row.Write(c)).List(u.Skins, (c, row) => row.Write(c)));
            Push(r, 1205, w => w.Int(0).Int(0).List(u.Decks, (c, row) => row.Write(c)));
            Push(r, 1206, w => w.Int(0).Int(0).Int(0).List(u.Friendships, (c, row) => row.Write(c)).List(u.Elements, (c, row) => row.Write(c)));
            Push(r, 1207, w => w.Long(0).Int(0).Long(0).List(u.Equips, (c, row) => row.Write(c)));
            Push(r, 1208, w => w.Long(0).Int(0).Long(0).List(u.Items, (c, row) => row.Write(c)).List(u.Materials, (c, row) => row.Write(c, "InvenType")));
            PushStage(r, u);   // the field in progress and the zones' records (GameServer.Stage.cs)
            PushScout(r, u);
            PushEvents(r, u);
            PushPvp(r, u);   // 1218, GameServer.PvP.cs
            Push(r, 5003, w => w.Byte((byte)r.Connection.ChatRoom));   // the chat room the connection is in (GameServer.Chat.cs)
            Push(r, 1103, w => w.Int(1001).Str(string.Empty).Str(string.Empty).Str(string.Empty));
            return r.W.Int(r.Int("ReqType")).Done();
        }
    }
}
