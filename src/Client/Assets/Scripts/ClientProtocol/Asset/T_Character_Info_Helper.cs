/*
 * Defines the character master record, one row per playable character or NPC. Each row holds
 * grade, job, gender, starting level and stats, a growth policy, three skill slots, presentation
 * keys (voice type, resource name, dialogue key, plate type), an initial cost and a gacha flag.
 * The file also defines the helper that registers those rows in an AssetHelper table. RegistData
 * copies its twenty arguments into a T_Character_Info and calls base.Add with the ID, a code of 0
 * and the index, the same keys the record later reports. RegistryDefaultData seeds the built-in
 * table, and the explicit IAssetHelper members expose the inherited JSON load and save.
 */
using System.Runtime.Serialization.Json;

namespace GameAsset
{
    /// <summary>
    /// The two constructors, RegistData and every RegistryDefaultData call all pass fields by
    /// position in one fixed order. Many adjacent parameters are int, so two swapped values still
    /// compile and are stored in the wrong fields.
    /// </summary>
    public class T_Character_Info : IAssetData
    {
        /// <summary>
        /// ID is the key passed to base.Add and returned by GetAssetID; the default rows use
        /// 100000–100059 and 100501–100505.
        /// </summary>
        public int ID;
        
		/// <summary>
		/// 인덱스
		/// </summary>
		public int _index;
        /// <summary>
        /// 문자열 ID
        /// </summary>
        public string _strID;
        /// <summary>
        /// 기본 등급
        /// </summary>
        public int _grade;
        /// <summary>
        /// 기본 직업
        /// </summary>
        public int _job_ID;
        /// <summary>
        /// 성별
        /// </summary>
        public int _gender;
        /// <summary>
        /// 시작 레벨
        /// </summary>
        public int _start_level;
        /// <summary>
        /// 근력
        /// </summary>
        public int _STR;
        /// <summary>
        /// 민첩
        /// </summary>
        public int _AGI;
        /// <summary>
        /// 지력
        /// </summary>
        public int _INT;
        /// <summary>
        /// 성장정책
        /// </summary>
        public int _growing_policy_ID;
        /// <summary>
        /// 스킬ID1
        /// </summary>
        public int _skill_ID_1;
        /// <summary>
        /// 스킬ID2
        /// </summary>
        public int _skill_ID_2;
        /// <summary>
        /// 스킬ID3
        /// </summary>
        public int _skill_ID_3;
        /// <summary>
        /// _voice_type takes values from 1 to 5 in the default rows.
        /// </summary>
        public int _voice_type;
        /// <summary>
        /// In the default rows, a resource name ending in _W always pairs with _gender 1 and the
        /// others with _gender 0. Several records share one name, such as CHA_DarkMonk2 for
        /// CHA_ALBERT and NPC_ALBERT.
        /// </summary>
        public string _res_name;
        /// <summary>
        /// _init_cost is 100000 for the two hero rows and NPC_HEROIN, 2000 for the other roster
        /// rows and 3500 for the remaining NPC rows.
        /// </summary>
        public int _init_cost;
        /// <summary>
        /// Each NPC row reuses the dialogue key of the roster character with the same name, for
        /// example NPC_FEI uses DIALOGUE_Fei.
        /// </summary>
        public string _dialogue_str_ID;
        /// <summary>
        /// 기본 삼각형 표식
        /// </summary>
        public string _plate_type;
        /// <summary>
        /// _gacha_on is 1 for roster indexes 3 to 60 and 0 for both hero rows and every NPC row.
        /// </summary>
        public int _gacha_on;
        

        /// <summary>
        /// Sets every string to string.Empty and every number to 0, so a record made this way has
        /// no null strings.
        /// </summary>
        public T_Character_Info()
        {
            this.ID = 0;
            /// <summary>
            /// 인덱스
            /// </summary>
            this._index = 0;
            /// <summary>
            /// 문자열 ID
            /// </summary>
            this._strID = string.Empty;
            /// <summary>
            /// 기본 등급
            /// </summary>
            this._grade = 0;
            /// <summary>
            /// 기본 직업
            /// </summary>
            this._job_ID = 0;
            /// <summary>
            /// 성별
            /// </summary>
            this._gender = 0;
            /// <summary>
            /// 시작 레벨
            /// </summary>
            this._start_level = 0;
            /// <summary>
            /// 근력
            /// </summary>
            this._STR = 0;
            /// <summary>
            /// 민첩
            /// </summary>
            this._AGI = 0;
            /// <summary>
            /// 지력
            /// </summary>
            this._INT = 0;
            /// <summary>
            /// 성장정책
            /// </summary>
            this._growing_policy_ID = 0;
            /// <summary>
            /// 스킬ID1
            /// </summary>
            this._skill_ID_1 = 0;
            /// <summary>
            /// 스킬ID2
            /// </summary>
            this._skill_ID_2 = 0;
            /// <summary>
            /// 스킬ID3
            /// </summary>
            this._skill_ID_3 = 0;
            this._voice_type = 0;
            this._res_name = string.Empty;
            this._init_cost = 0;
            this._dialogue_str_ID = string.Empty;
            /// <summary>
            /// 기본 삼각형 표식
            /// </summary>
            this._plate_type = string.Empty;
            this._gacha_on = 0;
        }

        /// <summary>
        /// Copies the arguments one to one in declaration order with no validation, so a zero,
        /// empty or out-of-range value is stored as given.
        /// </summary>
        public T_Character_Info(int ID, int _index, string _strID, int _grade, int _job_ID, int _gender, int _start_level, int _STR, int _AGI, int _INT, int _growing_policy_ID, int _skill_ID_1, int _skill_ID_2, int _skill_ID_3, int _voice_type, string _res_name, int _init_cost, string _dialogue_str_ID, string _plate_type, int _gacha_on)
        {
            this.ID = ID;
            
            this._index = _index;
            
            this._strID = _strID;
            
            // The default rows use grade 5 for the heroes, 1 for most roster rows and 0 for NPC
            // rows; the grade-info table's indexes run from 1 to 5.
            this._grade = _grade;
            
            this._job_ID = _job_ID;
            
            // Only 0 and 1 occur for _gender in the default rows.
            this._gender = _gender;
            
            // Every default row starts at level 1.
            this._start_level = _start_level;
            
            // These are the starting STR, AGI and INT, for example 50/50/50 for both heroes and
            // 29/63/22 for CHA_RAVEN.
            this._STR = _STR;
            
            this._AGI = _AGI;
            
            this._INT = _INT;
            
            // Stores the policy's ID (for example 103003), not its index 3, because the growth
            // table is registered under both keys and the two differ by 103000.
            this._growing_policy_ID = _growing_policy_ID;
            
            this._skill_ID_1 = _skill_ID_1;
            
            this._skill_ID_2 = _skill_ID_2;
            
            this._skill_ID_3 = _skill_ID_3;
            
            this._voice_type = _voice_type;
            
            this._res_name = _res_name;
            
            this._init_cost = _init_cost;
            
            this._dialogue_str_ID = _dialogue_str_ID;
            
            this._plate_type = _plate_type;
            
            this._gacha_on = _gacha_on;
            
        }

        public int GetAssetID()
        {
            return this.ID;
        }
        /// <summary>
        /// Always 0, which matches the code argument RegistData passes to base.Add.
        /// </summary>
        public int GetCode()
        {
            return 0;
        }
        /// <summary>
        /// Returns _index, which is not a fixed offset from ID. Roster rows have ID = 99999 + index
        /// (index 3 gives 100002), while NPC rows have ID = 100000 + index (index 501 gives
        /// 100501).
        /// </summary>
        public int GetIndex()
        {
            return this._index;
        }
    }

    public class T_Character_Info_Helper : AssetHelper<T_Character_Info>, IAssetHelper
    {
        public T_Character_Info_Helper ()
        {}

        public bool RegistData(int ID, int _index, string _strID, int _grade, int _job_ID, int _gender, int _start_level, int _STR, int _AGI, int _INT, int _growing_policy_ID, int _skill_ID_1, int _skill_ID_2, int _skill_ID_3, int _voice_type, string _res_name, int _init_cost, string _dialogue_str_ID, string _plate_type, int _gacha_on)
        {

            T_Character_Info asset_data = new T_Character_Info(ID, _index, _strID, _grade, _job_ID, _gender, _start_level, _STR, _AGI, _INT, _growing_policy_ID, _skill_ID_1, _skill_ID_2, _skill_ID_3, _voice_type, _res_name, _init_cost, _dialogue_str_ID, _plate_type, _gacha_on);
            
            // The bool from base.Add is passed back unchanged, but RegistryDefaultData does not
            // read it.
            return base.Add(ID, 0, _index, asset_data);
        }

        /// <summary>
        /// Each call passes twenty values in this order: ID, index, strID, grade, job ID, gender,
        /// start level, STR, AGI, INT, growth policy, three skill IDs, voice type, resource name,
        /// initial cost, dialogue key, plate type and gacha flag.
        /// </summary>
        public override void RegistryDefaultData()
        {
            // Both hero rows use grade 5, start level 1, stats 50/50/50, growth policy 103001 and
            // 0 for all three skill IDs. They differ in _gender (0 and 1) and in their resource
            // and dialogue names.
            RegistData(100000, 1, "CHA_HERO", 5, 101001, 0, 1, 50, 50, 50, 103001, 0, 0, 0, 1, "CHA_Vampire1", 100000, "DIALOGUE_Hero", "EP_MAIN", 0);
            RegistData(100001, 2, "CHA_HEROIN", 5, 101001, 1, 1, 50, 50, 50, 103001, 0, 0, 0, 1, "CHA_Vampire1_W", 100000, "DIALOGUE_Heroin", "EP_MAIN", 0);
            // From here, roster rows use start level 1, a growth policy between 103002 and 103005
            // that matches an ID registered by T_Character_Growing_Policy_Helper, and three skill
            // IDs from 312101 upward. For example, CHA_RAVEN starts at 29/63/22 and uses 103003,
            // whose increments of 3/4/2 also lean to AGI.
            RegistData(100002, 3, "CHA_RAVEN", 1, 101014, 0, 1, 29, 63, 22, 103003, 312101, 312102, 312103, 2, "CHA_Sniper1", 2000, "DIALOGUE_Raven", "EP_CRI_1", 1);
            RegistData(100003, 4, "CHA_NICK", 1, 101001, 0, 1, 44, 46, 20, 103002, 312104, 312105, 312106, 5, "CHA_FullPlateKnight1", 2000, "DIALOGUE_Chromeheart", "EP_DEF_1", 1);
            RegistData(100004, 5, "CHA_KATE", 1, 101001, 1, 1, 46, 39, 24, 103002, 312107, 312108, 312109, 5, "CHA_FullPlateKnight1_W", 2000, "DIALOGUE_Kate", "EP_DEF_2", 1);
            RegistData(100005, 6, "CHA_MERLIN", 1, 101022, 0, 1, 23, 43, 44, 103004, 312110, 312111, 312112, 3, "CHA_GrandSage1", 2000, "DIALOGUE_Merlin", "EP_ATK_1", 1);
            RegistData(100006, 7, "CHA_FRANCESCA", 1, 101022, 1, 1, 30, 38, 42, 103004, 312113, 312114, 312115, 4, "CHA_GrandSage2_W", 2000, "DIALOGUE_Francesca", "EP_ATK_2", 1);
            RegistData(100007, 8, "CHA_SYLPHIDE", 1, 101013, 0, 1, 31, 59, 23, 103003, 312116, 312117, 312118, 2, "CHA_DemonHunter1", 2000, "DIALOGUE_Sylphide", "EP_ATK_1", 1);
            // Skill IDs are usually ascending, but some rows list them reversed, as here with
            // 312121, 312120, 312119. The slot order therefore comes from each row, not from ID
            // order.
            RegistData(100008, 9, "CHA_HERCULES", 1, 101008, 0, 1, 46, 44, 27, 103002, 312121, 312120, 312119, 5, "CHA_Berserker1", 2000, "DIALOGUE_Hercules", "EP_CRI_2", 1);
            RegistData(100009, 10, "CHA_WEAPON_C", 1, 101013, 1, 1, 41, 49, 25, 103003, 312122, 312123, 312124, 2, "CHA_DemonHunter1_W", 2000, "DIALOGUE_Weapon_C", "EP_ATK_1", 1);
            RegistData(100010, 11, "CHA_CHIELLA", 1, 101008, 1, 1, 36, 52, 30, 103002, 312125, 312126, 312127, 3, "CHA_Berserker1_W", 2000, "DIALOGUE_Chiella", "EP_CRI_2", 1);
            RegistData(100011, 12, "CHA_LOUIS", 1, 101001, 0, 1, 42, 44, 26, 103002, 312128, 312129, 312130, 3, "CHA_FullPlateKnight2", 2000, "DIALOGUE_Louis", "EP_DEF_1", 1);
            RegistData(100012, 13, "CHA_LORELEY", 1, 101004, 1, 1, 45, 50, 21, 103002, 312131, 312132, 312133, 5, "CHA_Gladiator2_W", 2000, "DIALOGUE_Loreley", "EP_ACC_1", 1);
            // Plate type strings are shared across rows; EP_MD_1 is used here and again by
            // CHA_VINCENT and CHA_JEANNE.
            RegistData(100013, 14, "CHA_CAIN", 1, 101006, 0, 1, 37, 40, 33, 103002, 312134, 312135, 312136, 3, "CHA_MercenaryCaptain1", 2000, "DIALOGUE_Cain", "EP_MD_1", 1);
            RegistData(100014, 15, "CHA_SARAH", 1, 101007, 1, 1, 43, 40, 28, 103002, 312137, 312138, 312139, 2, "CHA_BlackKnight2_W", 2000, "DIALOGUE_Sarah", "EP_EVA_2", 1);
            RegistData(100015, 16, "CHA_MAXI", 1, 101004, 0, 1, 45, 43, 22, 103002, 312140, 312141, 312142, 5, "CHA_Gladiator1", 2000, "DIALOGUE_Maxi", "EP_ACC_1", 1);
            RegistData(100016, 17, "CHA_SOPHIA", 1, 101004, 1, 1, 49, 38, 25, 103002, 312143, 312144, 312145, 2, "CHA_Gladiator1_W", 2000, "DIALOGUE_Sophia", "EP_ACC_2", 1);
            RegistData(100017, 18, "CHA_APOLLON", 1, 101004, 0, 1, 44, 36, 32, 103002, 312147, 312146, 312148, 3, "CHA_Gladiator2", 2000, "DIALOGUE_Apollo", "EP_ACC_2", 1);
            RegistData(100018, 19, "CHA_CHRISTINA", 1, 101009, 1, 1, 39, 49, 23, 103002, 312151, 312150, 312149, 5, "CHA_Cavalier2_W", 2000, "DIALOGUE_Christina", "EP_EVA_1", 1);
            RegistData(100019, 20, "CHA_VINCENT", 1, 101006, 0, 1, 49, 40, 32, 103002, 312152, 312153, 312154, 4, "CHA_MercenaryCaptain2", 2000, "DIALOGUE_Vincent", "EP_MD_1", 1);
            RegistData(100020, 21, "CHA_FEI", 1, 101006, 1, 1, 39, 47, 32, 103002, 312155, 312156, 312157, 2, "CHA_MercenaryCaptain1_W", 2000, "DIALOGUE_Fei", "EP_MD_2", 1);
            RegistData(100021, 22, "CHA_JEANNE", 1, 101019, 1, 1, 23, 46, 48, 103004, 312158, 312159, 312160, 2, "CHA_Mage1_W", 2000, "DIALOGUE_Jeanne", "EP_MD_1", 1);
            RegistData(100022, 23, "CHA_RASHA", 1, 101019, 0, 1, 31, 32, 47, 103004, 312161, 312162, 312163, 3, "CHA_Mage1", 2000, "DIALOGUE_Rasha", "EP_MD_2", 1);
            RegistData(100023, 24, "CHA_CROW", 1, 101014, 1, 1, 30, 54, 30, 103003, 312164, 312165, 312166, 4, "CHA_Sniper1_W", 2000, "DIALOGUE_Crow", "EP_CRI_1", 1);
            RegistData(100024, 25, "CHA_LEON", 1, 101007, 0, 1, 44, 42, 30, 103002, 312169, 312168, 312167, 5, "CHA_BlackKnight1", 2000, "DIALOGUE_Leon", "EP_EVA_1", 1);
            RegistData(100025, 26, "CHA_GAYA", 1, 101007, 1, 1, 33, 37, 37, 103002, 312170, 312171, 312172, 5, "CHA_BlackKnight1_W", 2000, "DIALOGUE_Gaya", "EP_EVA_2", 1);
            RegistData(100026, 27, "CHA_PEGASUS", 1, 101009, 0, 1, 36, 43, 27, 103002, 312173, 312174, 312175, 3, "CHA_Cavalier1", 2000, "DIALOGUE_Pegasus", "EP_EVA_1", 1);
            RegistData(100027, 28, "CHA_VALKYRIE", 1, 101009, 1, 1, 31, 39, 34, 103002, 312176, 312177, 312178, 4, "CHA_Cavalier1_W", 2000, "DIALOGUE_Valkyrie", "EP_EVA_2", 1);
            RegistData(100028, 29, "CHA_WILLIAM", 1, 101010, 0, 1, 34, 61, 24, 103003, 312179, 312180, 312181, 3, "CHA_Archer2", 2000, "DIALOGUE_William", "EP_ACC_1", 1);
            RegistData(100029, 30, "CHA_AMAZONESS", 1, 101010, 1, 1, 32, 59, 22, 103003, 312182, 312183, 312184, 2, "CHA_Archer1_W", 2000, "DIALOGUE_Amazoness", "EP_ACC_2", 1);
            RegistData(100030, 31, "CHA_SIEG", 1, 101011, 0, 1, 39, 53, 23, 103003, 312185, 312186, 312187, 5, "CHA_Crossbowman1", 2000, "DIALOGUE_Sieg", "EP_CRI_1", 1);
            RegistData(100031, 32, "CHA_HELEN", 1, 101011, 1, 1, 33, 51, 33, 103003, 312188, 312189, 312190, 2, "CHA_Crossbowman1_W", 2000, "DIALOGUE_Helen", "EP_CRI_2", 1);
            RegistData(100032, 33, "CHA_SOUL_ZERO", 1, 101015, 0, 1, 38, 42, 26, 103003, 312191, 312192, 312193, 4, "CHA_ShadowSentry2", 2000, "DIALOGUE_Soul_Zero", "EP_ACC_1", 1);
            RegistData(100033, 34, "CHA_ROSE", 1, 101011, 1, 1, 30, 52, 26, 103003, 312194, 312195, 312196, 2, "CHA_Crossbowman2_W", 2000, "DIALOGUE_Rose", "EP_CRI_2", 1);
            RegistData(100034, 35, "CHA_WHITE", 1, 101015, 0, 1, 34, 53, 27, 103003, 312197, 312198, 312199, 3, "CHA_ShadowSentry1", 2000, "DIALOGUE_White", "EP_ACC_2", 1);
            RegistData(100035, 36, "CHA_THIRD_EYE", 1, 101015, 1, 1, 34, 57, 21, 103003, 312200, 312201, 312202, 4, "CHA_ShadowSentry1_W", 2000, "DIALOGUE_Third_Eye", "EP_ACC_1", 1);
            RegistData(100036, 37, "CHA_MR_6", 1, 101014, 0, 1, 32, 55, 28, 103003, 312203, 312204, 312205, 4, "CHA_Sniper2", 2000, "DIALOGUE_Mr_6", "EP_CRI_2", 1);
            RegistData(100037, 38, "CHA_GRACE", 1, 101018, 1, 1, 36, 52, 26, 103003, 312208, 312207, 312206, 4, "CHA_Musketeer2_W", 2000, "DIALOGUE_Princess", "EP_ATK_2", 1);
            RegistData(100038, 39, "CHA_ROBIN", 1, 101010, 0, 1, 23, 56, 38, 103003, 312209, 312210, 312211, 4, "CHA_Archer1", 2000, "DIALOGUE_Robin", "EP_ACC_2", 1);
            RegistData(100039, 40, "CHA_MAGNUM", 1, 101010, 1, 1, 24, 57, 28, 103003, 312212, 312213, 312214, 2, "CHA_Archer2_W", 2000, "DIALOGUE_Magnum", "EP_ACC_1", 1);
            RegistData(100040, 41, "CHA_JULIEN", 1, 101018, 0, 1, 32, 55, 28, 103003, 312215, 312216, 312217, 2, "CHA_Musketeer2", 2000, "DIALOGUE_Julien", "EP_ATK_1", 1);
            RegistData(100041, 42, "CHA_OPHELIA", 1, 101018, 1, 1, 30, 62, 28, 103003, 312218, 312219, 312220, 5, "CHA_Musketeer1_W", 2000, "DIALOGUE_Ophelia", "EP_ATK_2", 1);
            RegistData(100042, 43, "CHA_SHYLOCK", 1, 101025, 0, 1, 20, 44, 43, 103004, 312221, 312222, 312223, 4, "CHA_Priest1", 2000, "DIALOGUE_Shylock", "EP_DEF_2", 1);
            RegistData(100043, 44, "CHA_ANASTASIA", 1, 101021, 1, 1, 29, 40, 35, 103004, 312224, 312225, 312226, 5, "CHA_Shaman2_W", 2000, "DIALOGUE_Anastasia", "EP_EVA_1", 1);
            RegistData(100044, 45, "CHA_KARELL", 1, 101021, 0, 1, 33, 34, 36, 103004, 312229, 312228, 312227, 3, "CHA_Shaman1", 2000, "DIALOGUE_Karell", "EP_EVA_2", 1);
            RegistData(100045, 46, "CHA_OLIVIA", 1, 101021, 1, 1, 34, 31, 47, 103004, 312230, 312231, 312232, 3, "CHA_Shaman1_W", 2000, "DIALOGUE_Olivia", "EP_EVA_1", 1);
            RegistData(100046, 47, "CHA_SID", 1, 101024, 0, 1, 39, 37, 42, 103005, 312233, 312234, 312235, 4, "CHA_Paladin1", 2000, "DIALOGUE_Sid", "EP_MD_2", 1);
            RegistData(100047, 48, "CHA_REINA", 1, 101024, 1, 1, 38, 44, 39, 103005, 312236, 312237, 312238, 4, "CHA_Paladin1_W", 2000, "DIALOGUE_Swan", "EP_MD_1", 1);
            RegistData(100048, 49, "CHA_OSCAR", 1, 101024, 0, 1, 29, 36, 38, 103005, 312239, 312240, 312241, 4, "CHA_Paladin2", 2000, "DIALOGUE_Oscar", "EP_MD_2", 1);
            RegistData(100049, 50, "CHA_ARIA\u00A0", 1, 101024, 1, 1, 28, 42, 33, 103005, 312242, 312243, 312244, 4, "CHA_Paladin2_W", 2000, "DIALOGUE_Aria", "EP_MD_1", 1);
            RegistData(100050, 51, "CHA_COCO", 1, 101025, 1, 1, 25, 42, 40, 103004, 312245, 312246, 312247, 4, "CHA_Priest1_W", 2000, "DIALOGUE_Coco", "EP_DEF_2", 1);
            RegistData(100051, 52, "CHA_ANNA", 1, 101025, 1, 1, 27, 30, 44, 103004, 312248, 312249, 312250, 4, "CHA_Priest2_W", 2000, "DIALOGUE_Anna", "EP_DEF_1", 1);
            RegistData(100052, 53, "CHA_ALBERT", 1, 101027, 0, 1, 21, 51, 41, 103005, 312251, 312252, 312253, 4, "CHA_DarkMonk2", 2000, "DIALOGUE_Albert", "EP_DEF_2", 1);
            RegistData(100053, 54, "CHA_MAGI", 1, 101027, 1, 1, 19, 52, 45, 103005, 312254, 312255, 312256, 2, "CHA_DarkMonk1_W", 2000, "DIALOGUE_Magi", "EP_DEF_1", 1);
            RegistData(100054, 55, "CHA_LEVAN", 1, 101027, 0, 1, 18, 37, 47, 103005, 312257, 312258, 312259, 3, "CHA_DarkMonk1", 2000, "DIALOGUE_Levan", "EP_DEF_1", 1);
            RegistData(100055, 56, "CHA_ROTTE", 1, 101027, 1, 1, 23, 44, 38, 103005, 312260, 312261, 312262, 4, "CHA_DarkMonk2_W", 2000, "DIALOGUE_Rotte", "EP_DEF_2", 1);
            RegistData(100056, 57, "CHA_MEDICI", 1, 101018, 0, 1, 35, 58, 25, 103003, 312263, 312264, 312265, 3, "CHA_Musketeer1", 2000, "DIALOGUE_Medici", "EP_ATK_1", 1);
            RegistData(100057, 58, "CHA_CLAIRE", 1, 101022, 1, 1, 25, 33, 45, 103004, 312266, 312267, 312268, 2, "CHA_GrandSage1_W", 2000, "DIALOGUE_Claire", "EP_ATK_2", 1);
            RegistData(100058, 59, "CHA_GREY_SOUL", 1, 101008, 0, 1, 41, 46, 28, 103002, 312269, 312270, 312271, 5, "CHA_Berserker2", 2000, "DIALOGUE_Grey_Soul", "EP_CRI_1", 1);
            RegistData(100059, 60, "CHA_BORTE", 0, 101008, 1, 1, 39, 49, 23, 103002, 312272, 312273, 312274, 5, "CHA_Berserker2_W", 2000, "DIALOGUE_Borte", "EP_CRI_2", 1);
            // NPC rows start at ID 100501 and index 501 and have _gacha_on 0. Each one reuses a
            // roster character's job, growth policy, skills, resource and dialogue names but
            // carries its own stats and cost. For example, NPC_FEI has 15/107/32 against CHA_FEI's
            // 39/47/32, and a cost of 3500 against 2000.
            RegistData(100501, 501, "NPC_HEROIN", 0, 101001, 1, 1, 50, 50, 50, 103001, 0, 0, 0, 1, "CHA_Vampire1_W", 100000, "DIALOGUE_Heroin", "EP_MAIN", 0);
            RegistData(100502, 502, "NPC_ALBERT", 0, 101027, 0, 1, 42, 61, 41, 103005, 312251, 312252, 312253, 4, "CHA_DarkMonk2", 3500, "DIALOGUE_Albert", "EP_DEF_2", 0);
            RegistData(100503, 503, "NPC_FEI", 0, 101006, 1, 1, 15, 107, 32, 103002, 312155, 312156, 312157, 4, "CHA_MercenaryCaptain1_W", 3500, "DIALOGUE_Fei", "EP_MD_2", 0);
            RegistData(100504, 504, "NPC_WILLIAM", 0, 101010, 0, 1, 44, 71, 24, 103003, 312179, 312180, 312181, 4, "CHA_Archer2", 3500, "DIALOGUE_William", "", 0);
            RegistData(100505, 505, "NPC_CLAIRE", 0, 101022, 1, 1, 40, 43, 45, 103004, 312266, 312267, 312268, 3, "CHA_GrandSage1_W", 3500, "DIALOGUE_Claire", "EP_ATK_2", 0);
        }

        /// <summary>
        /// Calls the inherited AssetHelper method, because an explicit interface member is not
        /// visible through this, so none of these four members recurse.
        /// </summary>
        string IAssetHelper.GetJsonData(int assetID)
        {
            return this.GetJsonData(assetID);
        }

        string IAssetHelper.GetJsonList()
        {
            return this.GetJsonList();
        }

        bool IAssetHelper.SetJsonData(string jsonData)
        {
            return this.SetJsonData(jsonData);
        }

        int IAssetHelper.SetJsonList(string jsonListData)
        {
            return this.SetJsonList(jsonListData);
        }
        
    }

}
