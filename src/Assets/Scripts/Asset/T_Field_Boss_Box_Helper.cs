/*
 * Registers the fixed table of boss-box rows for the field and exposes it through the IAssetHelper
 * JSON members. RegistryDefaultData calls RegistData once per row, and RegistData wraps the five
 * values in a T_Field_Boss_Box and hands it to the inherited Add, keyed by ID and _index with 0 in
 * the second slot. The four explicit IAssetHelper members forward unchanged to the inherited JSON
 * methods, so a caller holding only the interface works on the same store that RegistryDefaultData
 * filled. The table holds 221 rows with IDs 425001 to 425221, and each row's _index equals ID
 * minus 425000.
 */
namespace GameAsset
{
    public class T_Field_Boss_Box_Helper : AssetHelper<T_Field_Boss_Box>, IAssetHelper
    {
        public T_Field_Boss_Box_Helper()
        {
        }

		/// <summary>
		/// Builds one row and stores it, returning Add's bool unchanged so a caller can see whether
		/// the row was accepted. The arguments go to the T_Field_Boss_Box constructor in the order
		/// they arrive, so a change to the parameter order here has to match the constructor's
		/// order.
		/// </summary>
		public bool RegistData(int ID, int _index, string _str_ID, int _pdf, int _boss_ID)
		{
			T_Field_Boss_Box t_field_boss_box = new T_Field_Boss_Box(ID, _index, _str_ID, _pdf, _boss_ID);
            // The second argument is the literal 0 for every row rather than a value taken from
            // the row, so only ID and _index tell boss-box rows apart in the call to Add.
            return this.Add(ID, 0, _index, t_field_boss_box);
		}

        /// <summary>
        /// Fills the table with fixed literals and discards every return value from RegistData, so
        /// nothing here reacts when Add reports false. The rows form three blocks: indices 1 to 200
        /// named FIELD_BOSS_n, indices 201 and 202 named STORY_BOSS_1 and STORY_BOSS_2, and indices
        /// 203 to 221, which reuse the names of every tenth field row. A new row should keep ID and
        /// index in step, for example ID 425222 with index 222.
        /// </summary>
        public override void RegistryDefaultData()
        {
			// In the field block, _pdf is 10000 on most rows. The boss ID is usually 420500 plus
			// the index, as here: 420500 + 1 = 420501.
			this.RegistData(425001, 1, "FIELD_BOSS_1", 10000, 420501);
			this.RegistData(425002, 2, "FIELD_BOSS_2", 10000, 420502);
			this.RegistData(425003, 3, "FIELD_BOSS_3", 10000, 420503);
			this.RegistData(425004, 4, "FIELD_BOSS_4", 10000, 420504);
			this.RegistData(425005, 5, "FIELD_BOSS_5", 10000, 420505);
			this.RegistData(425006, 6, "FIELD_BOSS_6", 10000, 420506);
			this.RegistData(425007, 7, "FIELD_BOSS_7", 10000, 420507);
			// Rows 8 and 9 break the 420500 + index pattern: row 8 takes 420509 and row 9 takes
			// 420508. The same kind of exchange between neighbours occurs at 13/14, 18/19, 24/25,
			// 28/29, 31/32, 35/36, 39/40, 41/42, 46/47, 49/50, 51/52 and 56/57. Boss IDs in rows 1
			// to 57 therefore cannot be computed from the index.
			this.RegistData(425008, 8, "FIELD_BOSS_8", 10000, 420509);
			this.RegistData(425009, 9, "FIELD_BOSS_9", 10000, 420508);
			// This is the first row with _pdf 5000. Every index that is a multiple of ten keeps
			// this lower value through row 200, and no other field row uses it.
			this.RegistData(425010, 10, "FIELD_BOSS_10", 5000, 420510);
			this.RegistData(425011, 11, "FIELD_BOSS_11", 10000, 420511);
			this.RegistData(425012, 12, "FIELD_BOSS_12", 10000, 420512);
			this.RegistData(425013, 13, "FIELD_BOSS_13", 10000, 420514);
			this.RegistData(425014, 14, "FIELD_BOSS_14", 10000, 420513);
			this.RegistData(425015, 15, "FIELD_BOSS_15", 10000, 420515);
			this.RegistData(425016, 16, "FIELD_BOSS_16", 10000, 420516);
			this.RegistData(425017, 17, "FIELD_BOSS_17", 10000, 420517);
			this.RegistData(425018, 18, "FIELD_BOSS_18", 10000, 420519);
			this.RegistData(425019, 19, "FIELD_BOSS_19", 10000, 420518);
			this.RegistData(425020, 20, "FIELD_BOSS_20", 5000, 420520);
			this.RegistData(425021, 21, "FIELD_BOSS_21", 10000, 420521);
			this.RegistData(425022, 22, "FIELD_BOSS_22", 10000, 420522);
			this.RegistData(425023, 23, "FIELD_BOSS_23", 10000, 420523);
			this.RegistData(425024, 24, "FIELD_BOSS_24", 10000, 420525);
			this.RegistData(425025, 25, "FIELD_BOSS_25", 10000, 420524);
			this.RegistData(425026, 26, "FIELD_BOSS_26", 10000, 420526);
			this.RegistData(425027, 27, "FIELD_BOSS_27", 10000, 420527);
			this.RegistData(425028, 28, "FIELD_BOSS_28", 10000, 420529);
			this.RegistData(425029, 29, "FIELD_BOSS_29", 10000, 420528);
			this.RegistData(425030, 30, "FIELD_BOSS_30", 5000, 420530);
			this.RegistData(425031, 31, "FIELD_BOSS_31", 10000, 420532);
			this.RegistData(425032, 32, "FIELD_BOSS_32", 10000, 420531);
			this.RegistData(425033, 33, "FIELD_BOSS_33", 10000, 420533);
			this.RegistData(425034, 34, "FIELD_BOSS_34", 10000, 420534);
			this.RegistData(425035, 35, "FIELD_BOSS_35", 10000, 420536);
			this.RegistData(425036, 36, "FIELD_BOSS_36", 10000, 420535);
			this.RegistData(425037, 37, "FIELD_BOSS_37", 10000, 420537);
			this.RegistData(425038, 38, "FIELD_BOSS_38", 10000, 420538);
			this.RegistData(425039, 39, "FIELD_BOSS_39", 10000, 420540);
			this.RegistData(425040, 40, "FIELD_BOSS_40", 5000, 420539);
			// From row 58 to row 200, each boss ID is exactly 420500 plus the index, ending at
			// 420700 for row 200.
			this.RegistData(425041, 41, "FIELD_BOSS_41", 10000, 420542);
			this.RegistData(425042, 42, "FIELD_BOSS_42", 10000, 420541);
			this.RegistData(425043, 43, "FIELD_BOSS_43", 10000, 420543);
			this.RegistData(425044, 44, "FIELD_BOSS_44", 10000, 420544);
			this.RegistData(425045, 45, "FIELD_BOSS_45", 10000, 420545);
			this.RegistData(425046, 46, "FIELD_BOSS_46", 10000, 420547);
			this.RegistData(425047, 47, "FIELD_BOSS_47", 10000, 420546);
			this.RegistData(425048, 48, "FIELD_BOSS_48", 10000, 420548);
			this.RegistData(425049, 49, "FIELD_BOSS_49", 10000, 420550);
			this.RegistData(425050, 50, "FIELD_BOSS_50", 5000, 420549);
			this.RegistData(425051, 51, "FIELD_BOSS_51", 10000, 420552);
			this.RegistData(425052, 52, "FIELD_BOSS_52", 10000, 420551);
			this.RegistData(425053, 53, "FIELD_BOSS_53", 10000, 420553);
			this.RegistData(425054, 54, "FIELD_BOSS_54", 10000, 420554);
			this.RegistData(425055, 55, "FIELD_BOSS_55", 10000, 420555);
			this.RegistData(425056, 56, "FIELD_BOSS_56", 10000, 420557);
			this.RegistData(425057, 57, "FIELD_BOSS_57", 10000, 420556);
			this.RegistData(425058, 58, "FIELD_BOSS_58", 10000, 420558);
			this.RegistData(425059, 59, "FIELD_BOSS_59", 10000, 420559);
			this.RegistData(425060, 60, "FIELD_BOSS_60", 5000, 420560);
			this.RegistData(425061, 61, "FIELD_BOSS_61", 10000, 420561);
			this.RegistData(425062, 62, "FIELD_BOSS_62", 10000, 420562);
			this.RegistData(425063, 63, "FIELD_BOSS_63", 10000, 420563);
			this.RegistData(425064, 64, "FIELD_BOSS_64", 10000, 420564);
			this.RegistData(425065, 65, "FIELD_BOSS_65", 10000, 420565);
			this.RegistData(425066, 66, "FIELD_BOSS_66", 10000, 420566);
			this.RegistData(425067, 67, "FIELD_BOSS_67", 10000, 420567);
			this.RegistData(425068, 68, "FIELD_BOSS_68", 10000, 420568);
			this.RegistData(425069, 69, "FIELD_BOSS_69", 10000, 420569);
			this.RegistData(425070, 70, "FIELD_BOSS_70", 5000, 420570);
			this.RegistData(425071, 71, "FIELD_BOSS_71", 10000, 420571);
			this.RegistData(425072, 72, "FIELD_BOSS_72", 10000, 420572);
			this.RegistData(425073, 73, "FIELD_BOSS_73", 10000, 420573);
			this.RegistData(425074, 74, "FIELD_BOSS_74", 10000, 420574);
			this.RegistData(425075, 75, "FIELD_BOSS_75", 10000, 420575);
			this.RegistData(425076, 76, "FIELD_BOSS_76", 10000, 420576);
			this.RegistData(425077, 77, "FIELD_BOSS_77", 10000, 420577);
			this.RegistData(425078, 78, "FIELD_BOSS_78", 10000, 420578);
			this.RegistData(425079, 79, "FIELD_BOSS_79", 10000, 420579);
			this.RegistData(425080, 80, "FIELD_BOSS_80", 5000, 420580);
			this.RegistData(425081, 81, "FIELD_BOSS_81", 10000, 420581);
			this.RegistData(425082, 82, "FIELD_BOSS_82", 10000, 420582);
			this.RegistData(425083, 83, "FIELD_BOSS_83", 10000, 420583);
			this.RegistData(425084, 84, "FIELD_BOSS_84", 10000, 420584);
			this.RegistData(425085, 85, "FIELD_BOSS_85", 10000, 420585);
			this.RegistData(425086, 86, "FIELD_BOSS_86", 10000, 420586);
			this.RegistData(425087, 87, "FIELD_BOSS_87", 10000, 420587);
			this.RegistData(425088, 88, "FIELD_BOSS_88", 10000, 420588);
			this.RegistData(425089, 89, "FIELD_BOSS_89", 10000, 420589);
			this.RegistData(425090, 90, "FIELD_BOSS_90", 5000, 420590);
			this.RegistData(425091, 91, "FIELD_BOSS_91", 10000, 420591);
			this.RegistData(425092, 92, "FIELD_BOSS_92", 10000, 420592);
			this.RegistData(425093, 93, "FIELD_BOSS_93", 10000, 420593);
			this.RegistData(425094, 94, "FIELD_BOSS_94", 10000, 420594);
			this.RegistData(425095, 95, "FIELD_BOSS_95", 10000, 420595);
			this.RegistData(425096, 96, "FIELD_BOSS_96", 10000, 420596);
			this.RegistData(425097, 97, "FIELD_BOSS_97", 10000, 420597);
			this.RegistData(425098, 98, "FIELD_BOSS_98", 10000, 420598);
			this.RegistData(425099, 99, "FIELD_BOSS_99", 10000, 420599);
			this.RegistData(425100, 100, "FIELD_BOSS_100", 5000, 420600);
			this.RegistData(425101, 101, "FIELD_BOSS_101", 10000, 420601);
			this.RegistData(425102, 102, "FIELD_BOSS_102", 10000, 420602);
			this.RegistData(425103, 103, "FIELD_BOSS_103", 10000, 420603);
			this.RegistData(425104, 104, "FIELD_BOSS_104", 10000, 420604);
			this.RegistData(425105, 105, "FIELD_BOSS_105", 10000, 420605);
			this.RegistData(425106, 106, "FIELD_BOSS_106", 10000, 420606);
			this.RegistData(425107, 107, "FIELD_BOSS_107", 10000, 420607);
			this.RegistData(425108, 108, "FIELD_BOSS_108", 10000, 420608);
			this.RegistData(425109, 109, "FIELD_BOSS_109", 10000, 420609);
			this.RegistData(425110, 110, "FIELD_BOSS_110", 5000, 420610);
			this.RegistData(425111, 111, "FIELD_BOSS_111", 10000, 420611);
			this.RegistData(425112, 112, "FIELD_BOSS_112", 10000, 420612);
			this.RegistData(425113, 113, "FIELD_BOSS_113", 10000, 420613);
			this.RegistData(425114, 114, "FIELD_BOSS_114", 10000, 420614);
			this.RegistData(425115, 115, "FIELD_BOSS_115", 10000, 420615);
			this.RegistData(425116, 116, "FIELD_BOSS_116", 10000, 420616);
			this.RegistData(425117, 117, "FIELD_BOSS_117", 10000, 420617);
			this.RegistData(425118, 118, "FIELD_BOSS_118", 10000, 420618);
			this.RegistData(425119, 119, "FIELD_BOSS_119", 10000, 420619);
			this.RegistData(425120, 120, "FIELD_BOSS_120", 5000, 420620);
			this.RegistData(425121, 121, "FIELD_BOSS_121", 10000, 420621);
			this.RegistData(425122, 122, "FIELD_BOSS_122", 10000, 420622);
			this.RegistData(425123, 123, "FIELD_BOSS_123", 10000, 420623);
			this.RegistData(425124, 124, "FIELD_BOSS_124", 10000, 420624);
			this.RegistData(425125, 125, "FIELD_BOSS_125", 10000, 420625);
			this.RegistData(425126, 126, "FIELD_BOSS_126", 10000, 420626);
			this.RegistData(425127, 127, "FIELD_BOSS_127", 10000, 420627);
			this.RegistData(425128, 128, "FIELD_BOSS_128", 10000, 420628);
			this.RegistData(425129, 129, "FIELD_BOSS_129", 10000, 420629);
			this.RegistData(425130, 130, "FIELD_BOSS_130", 5000, 420630);
			this.RegistData(425131, 131, "FIELD_BOSS_131", 10000, 420631);
			this.RegistData(425132, 132, "FIELD_BOSS_132", 10000, 420632);
			this.RegistData(425133, 133, "FIELD_BOSS_133", 10000, 420633);
			this.RegistData(425134, 134, "FIELD_BOSS_134", 10000, 420634);
			this.RegistData(425135, 135, "FIELD_BOSS_135", 10000, 420635);
			this.RegistData(425136, 136, "FIELD_BOSS_136", 10000, 420636);
			this.RegistData(425137, 137, "FIELD_BOSS_137", 10000, 420637);
			this.RegistData(425138, 138, "FIELD_BOSS_138", 10000, 420638);
			this.RegistData(425139, 139, "FIELD_BOSS_139", 10000, 420639);
			this.RegistData(425140, 140, "FIELD_BOSS_140", 5000, 420640);
			this.RegistData(425141, 141, "FIELD_BOSS_141", 10000, 420641);
			this.RegistData(425142, 142, "FIELD_BOSS_142", 10000, 420642);
			this.RegistData(425143, 143, "FIELD_BOSS_143", 10000, 420643);
			this.RegistData(425144, 144, "FIELD_BOSS_144", 10000, 420644);
			this.RegistData(425145, 145, "FIELD_BOSS_145", 10000, 420645);
			this.RegistData(425146, 146, "FIELD_BOSS_146", 10000, 420646);
			this.RegistData(425147, 147, "FIELD_BOSS_147", 10000, 420647);
			this.RegistData(425148, 148, "FIELD_BOSS_148", 10000, 420648);
			this.RegistData(425149, 149, "FIELD_BOSS_149", 10000, 420649);
			this.RegistData(425150, 150, "FIELD_BOSS_150", 5000, 420650);
			this.RegistData(425151, 151, "FIELD_BOSS_151", 10000, 420651);
			this.RegistData(425152, 152, "FIELD_BOSS_152", 10000, 420652);
			this.RegistData(425153, 153, "FIELD_BOSS_153", 10000, 420653);
			this.RegistData(425154, 154, "FIELD_BOSS_154", 10000, 420654);
			this.RegistData(425155, 155, "FIELD_BOSS_155", 10000, 420655);
			this.RegistData(425156, 156, "FIELD_BOSS_156", 10000, 420656);
			this.RegistData(425157, 157, "FIELD_BOSS_157", 10000, 420657);
			this.RegistData(425158, 158, "FIELD_BOSS_158", 10000, 420658);
			this.RegistData(425159, 159, "FIELD_BOSS_159", 10000, 420659);
			this.RegistData(425160, 160, "FIELD_BOSS_160", 5000, 420660);
			this.RegistData(425161, 161, "FIELD_BOSS_161", 10000, 420661);
			this.RegistData(425162, 162, "FIELD_BOSS_162", 10000, 420662);
			this.RegistData(425163, 163, "FIELD_BOSS_163", 10000, 420663);
			this.RegistData(425164, 164, "FIELD_BOSS_164", 10000, 420664);
			this.RegistData(425165, 165, "FIELD_BOSS_165", 10000, 420665);
			this.RegistData(425166, 166, "FIELD_BOSS_166", 10000, 420666);
			this.RegistData(425167, 167, "FIELD_BOSS_167", 10000, 420667);
			this.RegistData(425168, 168, "FIELD_BOSS_168", 10000, 420668);
			this.RegistData(425169, 169, "FIELD_BOSS_169", 10000, 420669);
			this.RegistData(425170, 170, "FIELD_BOSS_170", 5000, 420670);
			this.RegistData(425171, 171, "FIELD_BOSS_171", 10000, 420671);
			this.RegistData(425172, 172, "FIELD_BOSS_172", 10000, 420672);
			this.RegistData(425173, 173, "FIELD_BOSS_173", 10000, 420673);
			this.RegistData(425174, 174, "FIELD_BOSS_174", 10000, 420674);
			this.RegistData(425175, 175, "FIELD_BOSS_175", 10000, 420675);
			this.RegistData(425176, 176, "FIELD_BOSS_176", 10000, 420676);
			this.RegistData(425177, 177, "FIELD_BOSS_177", 10000, 420677);
			this.RegistData(425178, 178, "FIELD_BOSS_178", 10000, 420678);
			this.RegistData(425179, 179, "FIELD_BOSS_179", 10000, 420679);
			this.RegistData(425180, 180, "FIELD_BOSS_180", 5000, 420680);
			this.RegistData(425181, 181, "FIELD_BOSS_181", 10000, 420681);
			this.RegistData(425182, 182, "FIELD_BOSS_182", 10000, 420682);
			this.RegistData(425183, 183, "FIELD_BOSS_183", 10000, 420683);
			this.RegistData(425184, 184, "FIELD_BOSS_184", 10000, 420684);
			this.RegistData(425185, 185, "FIELD_BOSS_185", 10000, 420685);
			this.RegistData(425186, 186, "FIELD_BOSS_186", 10000, 420686);
			this.RegistData(425187, 187, "FIELD_BOSS_187", 10000, 420687);
			this.RegistData(425188, 188, "FIELD_BOSS_188", 10000, 420688);
			this.RegistData(425189, 189, "FIELD_BOSS_189", 10000, 420689);
			this.RegistData(425190, 190, "FIELD_BOSS_190", 5000, 420690);
			this.RegistData(425191, 191, "FIELD_BOSS_191", 10000, 420691);
			this.RegistData(425192, 192, "FIELD_BOSS_192", 10000, 420692);
			this.RegistData(425193, 193, "FIELD_BOSS_193", 10000, 420693);
			this.RegistData(425194, 194, "FIELD_BOSS_194", 10000, 420694);
			this.RegistData(425195, 195, "FIELD_BOSS_195", 10000, 420695);
			this.RegistData(425196, 196, "FIELD_BOSS_196", 10000, 420696);
			this.RegistData(425197, 197, "FIELD_BOSS_197", 10000, 420697);
			this.RegistData(425198, 198, "FIELD_BOSS_198", 10000, 420698);
			this.RegistData(425199, 199, "FIELD_BOSS_199", 10000, 420699);
			this.RegistData(425200, 200, "FIELD_BOSS_200", 5000, 420700);
			// The two story rows follow neither the naming nor the ID pattern. Both use boss ID
			// 422117 and _pdf 10000, so one boss ID can sit under more than one row.
			this.RegistData(425201, 201, "STORY_BOSS_1", 10000, 422117);
			this.RegistData(425202, 202, "STORY_BOSS_2", 10000, 422117);
			// Rows 203 to 221 repeat the _str_ID of field rows 10, 20 and so on up to 200, so
			// _str_ID is not unique in this table; only ID and _index are. All of these rows use
			// _pdf 5000. Their boss ID is 420500 plus the number in the name, minus one, as here:
			// 420510 - 1 = 420509. The one exception is row 207, where FIELD_BOSS_50 takes 420550.
			this.RegistData(425203, 203, "FIELD_BOSS_10", 5000, 420509);
			this.RegistData(425204, 204, "FIELD_BOSS_20", 5000, 420519);
			this.RegistData(425205, 205, "FIELD_BOSS_30", 5000, 420529);
			this.RegistData(425206, 206, "FIELD_BOSS_40", 5000, 420539);
			this.RegistData(425207, 207, "FIELD_BOSS_50", 5000, 420550);
			this.RegistData(425208, 208, "FIELD_BOSS_60", 5000, 420559);
			this.RegistData(425209, 209, "FIELD_BOSS_70", 5000, 420569);
			this.RegistData(425210, 210, "FIELD_BOSS_80", 5000, 420579);
			this.RegistData(425211, 211, "FIELD_BOSS_90", 5000, 420589);
			this.RegistData(425212, 212, "FIELD_BOSS_100", 5000, 420599);
			this.RegistData(425213, 213, "FIELD_BOSS_110", 5000, 420609);
			this.RegistData(425214, 214, "FIELD_BOSS_120", 5000, 420619);
			this.RegistData(425215, 215, "FIELD_BOSS_130", 5000, 420629);
			this.RegistData(425216, 216, "FIELD_BOSS_140", 5000, 420639);
			// The names jump from FIELD_BOSS_140 to FIELD_BOSS_160 with no FIELD_BOSS_150 row in
			// this block, so the indices stay contiguous while the names skip one.
			this.RegistData(425217, 217, "FIELD_BOSS_160", 5000, 420659);
			this.RegistData(425218, 218, "FIELD_BOSS_170", 5000, 420669);
			this.RegistData(425219, 219, "FIELD_BOSS_180", 5000, 420679);
			this.RegistData(425220, 220, "FIELD_BOSS_190", 5000, 420689);
			this.RegistData(425221, 221, "FIELD_BOSS_200", 5000, 420699);

        }

		/// <summary>
		/// This is an explicit interface implementation. Inside the class, an explicitly
		/// implemented member cannot be reached by its simple name, so this.GetJsonData binds to
		/// the inherited method and the call does not recurse into itself.
		/// </summary>
		string IAssetHelper.GetJsonData(int assetID)
		{
			return this.GetJsonData(assetID);
		}

		/// <summary>
		/// Uses the same forwarding as above; the list string comes back from the inherited method
		/// unchanged.
		/// </summary>
		string IAssetHelper.GetJsonList()
		{
			return this.GetJsonList();
		}

		/// <summary>
		/// Returns the inherited SetJsonData's bool as is, so an interface caller sees the same
		/// success flag.
		/// </summary>
		bool IAssetHelper.SetJsonData(string jsonData)
		{
			return this.SetJsonData(jsonData);
		}

		/// <summary>
		/// Returns the inherited method's int unchanged; this class adds no check or conversion of
		/// its own.
		/// </summary>
		int IAssetHelper.SetJsonList(string jsonListData)
		{
			return this.SetJsonList(jsonListData);
		}
    }
}
