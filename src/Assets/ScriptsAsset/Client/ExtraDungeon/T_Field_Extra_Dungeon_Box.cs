/*
 * Holds a hard-coded table of extra dungeon box rows, registered through the generic AssetHelper
 * base and exposed as JSON through IAssetHelper. RegistryDefaultData fills the table by calling
 * RegistData once per row. RegistData builds a T_Field_Extra_Dungeon_Box from five values and
 * hands it to the base class's Add. The four IAssetHelper members pass straight through to the
 * base class's JSON read and write methods, so the rows reach callers through that interface only
 * after they have been registered.
 */
using UnityEngine;

namespace GameAsset
{
    /// <summary>
    /// The helper adds no fields of its own, so any state lives in the AssetHelper base, keyed by
    /// the ID, code and index passed to Add.
    /// </summary>
    public class T_Field_Extra_Dungeon_Box_Helper : AssetHelper<T_Field_Extra_Dungeon_Box>, IAssetHelper
    {
        /// <summary>
        /// Empty constructor: nothing is registered until RegistryDefaultData or one of the JSON
        /// setters is called.
        /// </summary>
        public T_Field_Extra_Dungeon_Box_Helper()
        { }

        /// <summary>
        /// Wraps five raw column values in one row object and registers it. The bool comes back
        /// unchanged from the base class's Add, so a caller can tell whether registration went
        /// through. Nothing here checks the values, so an ID or index that is already used goes to
        /// Add as it is.
        /// </summary>
        public bool RegistData(int ID, int _index, string _strID, int _pdf, int _extra_dungeon_ID)
        {

            // The argument order must match the row constructor: ID, index, string ID, the _pdf
            // value, then the extra dungeon ID.
            T_Field_Extra_Dungeon_Box data = new T_Field_Extra_Dungeon_Box(ID, _index, _strID, _pdf, _extra_dungeon_ID);

            // Every row is registered with code 0, so the ID and the index are the only values
            // that set rows apart.
            return Add(ID, 0, _index, data);
        }

        /// <summary>
        /// Registers 120 rows in 20 groups of six. Each group shares one ED_ZONE_n string, and each
        /// row uses 1000 for _pdf. The index always equals the ID minus 435000, and the extra
        /// dungeon ID always equals 430000 plus the index. The return value of each RegistData call
        /// is ignored, so a rejected row is dropped silently.
        /// </summary>
        public override void RegistryDefaultData()
        {
            // Worked row: ID 435001 gives index 1, zone ED_ZONE_1 and extra dungeon ID 430001.
            // Zone n covers indexes 6n-5 through 6n.
            RegistData(435001, 1, "ED_ZONE_1", 1000, 430001);
            RegistData(435002, 2, "ED_ZONE_1", 1000, 430002);
            RegistData(435003, 3, "ED_ZONE_1", 1000, 430003);
            RegistData(435004, 4, "ED_ZONE_1", 1000, 430004);
            RegistData(435005, 5, "ED_ZONE_1", 1000, 430005);
            RegistData(435006, 6, "ED_ZONE_1", 1000, 430006);

            // Index 7 starts the second group of six, so the zone string moves to ED_ZONE_2 here.
            RegistData(435007, 7, "ED_ZONE_2", 1000, 430007);
            RegistData(435008, 8, "ED_ZONE_2", 1000, 430008);
            RegistData(435009, 9, "ED_ZONE_2", 1000, 430009);
            RegistData(435010, 10, "ED_ZONE_2", 1000, 430010);
            RegistData(435011, 11, "ED_ZONE_2", 1000, 430011);
            RegistData(435012, 12, "ED_ZONE_2", 1000, 430012);

            RegistData(435013, 13, "ED_ZONE_3", 1000, 430013);
            RegistData(435014, 14, "ED_ZONE_3", 1000, 430014);
            RegistData(435015, 15, "ED_ZONE_3", 1000, 430015);
            RegistData(435016, 16, "ED_ZONE_3", 1000, 430016);
            RegistData(435017, 17, "ED_ZONE_3", 1000, 430017);
            RegistData(435018, 18, "ED_ZONE_3", 1000, 430018);

            RegistData(435019, 19, "ED_ZONE_4", 1000, 430019);
            RegistData(435020, 20, "ED_ZONE_4", 1000, 430020);
            RegistData(435021, 21, "ED_ZONE_4", 1000, 430021);
            RegistData(435022, 22, "ED_ZONE_4", 1000, 430022);
            RegistData(435023, 23, "ED_ZONE_4", 1000, 430023);
            RegistData(435024, 24, "ED_ZONE_4", 1000, 430024);

            RegistData(435025, 25, "ED_ZONE_5", 1000, 430025);
            RegistData(435026, 26, "ED_ZONE_5", 1000, 430026);
            RegistData(435027, 27, "ED_ZONE_5", 1000, 430027);
            RegistData(435028, 28, "ED_ZONE_5", 1000, 430028);
            RegistData(435029, 29, "ED_ZONE_5", 1000, 430029);
            RegistData(435030, 30, "ED_ZONE_5", 1000, 430030);


            // ED_ZONE_6 covers indexes 31 to 36. For example, 435033 maps to index 33 and extra
            // dungeon ID 430033.
            RegistData(435031, 31, "ED_ZONE_6", 1000, 430031);
            RegistData(435032, 32, "ED_ZONE_6", 1000, 430032);
            RegistData(435033, 33, "ED_ZONE_6", 1000, 430033);
            RegistData(435034, 34, "ED_ZONE_6", 1000, 430034);
            RegistData(435035, 35, "ED_ZONE_6", 1000, 430035);
            RegistData(435036, 36, "ED_ZONE_6", 1000, 430036);

            RegistData(435037, 37, "ED_ZONE_7", 1000, 430037);
            RegistData(435038, 38, "ED_ZONE_7", 1000, 430038);
            RegistData(435039, 39, "ED_ZONE_7", 1000, 430039);
            RegistData(435040, 40, "ED_ZONE_7", 1000, 430040);
            RegistData(435041, 41, "ED_ZONE_7", 1000, 430041);
            RegistData(435042, 42, "ED_ZONE_7", 1000, 430042);

            RegistData(435043, 43, "ED_ZONE_8", 1000, 430043);
            RegistData(435044, 44, "ED_ZONE_8", 1000, 430044);
            RegistData(435045, 45, "ED_ZONE_8", 1000, 430045);
            RegistData(435046, 46, "ED_ZONE_8", 1000, 430046);
            RegistData(435047, 47, "ED_ZONE_8", 1000, 430047);
            RegistData(435048, 48, "ED_ZONE_8", 1000, 430048);

            RegistData(435049, 49, "ED_ZONE_9", 1000, 430049);
            RegistData(435050, 50, "ED_ZONE_9", 1000, 430050);
            RegistData(435051, 51, "ED_ZONE_9", 1000, 430051);
            RegistData(435052, 52, "ED_ZONE_9", 1000, 430052);
            RegistData(435053, 53, "ED_ZONE_9", 1000, 430053);
            RegistData(435054, 54, "ED_ZONE_9", 1000, 430054);

            RegistData(435055, 55, "ED_ZONE_10", 1000, 430055);
            RegistData(435056, 56, "ED_ZONE_10", 1000, 430056);
            RegistData(435057, 57, "ED_ZONE_10", 1000, 430057);
            RegistData(435058, 58, "ED_ZONE_10", 1000, 430058);
            RegistData(435059, 59, "ED_ZONE_10", 1000, 430059);
            RegistData(435060, 60, "ED_ZONE_10", 1000, 430060);

            RegistData(435061, 61, "ED_ZONE_11", 1000, 430061);
            RegistData(435062, 62, "ED_ZONE_11", 1000, 430062);
            RegistData(435063, 63, "ED_ZONE_11", 1000, 430063);
            RegistData(435064, 64, "ED_ZONE_11", 1000, 430064);
            RegistData(435065, 65, "ED_ZONE_11", 1000, 430065);
            RegistData(435066, 66, "ED_ZONE_11", 1000, 430066);

            RegistData(435067, 67, "ED_ZONE_12", 1000, 430067);
            RegistData(435068, 68, "ED_ZONE_12", 1000, 430068);
            RegistData(435069, 69, "ED_ZONE_12", 1000, 430069);
            RegistData(435070, 70, "ED_ZONE_12", 1000, 430070);
            RegistData(435071, 71, "ED_ZONE_12", 1000, 430071);
            RegistData(435072, 72, "ED_ZONE_12", 1000, 430072);

            RegistData(435073, 73, "ED_ZONE_13", 1000, 430073);
            RegistData(435074, 74, "ED_ZONE_13", 1000, 430074);
            RegistData(435075, 75, "ED_ZONE_13", 1000, 430075);
            RegistData(435076, 76, "ED_ZONE_13", 1000, 430076);
            RegistData(435077, 77, "ED_ZONE_13", 1000, 430077);
            RegistData(435078, 78, "ED_ZONE_13", 1000, 430078);

            RegistData(435079, 79, "ED_ZONE_14", 1000, 430079);
            RegistData(435080, 80, "ED_ZONE_14", 1000, 430080);
            RegistData(435081, 81, "ED_ZONE_14", 1000, 430081);
            RegistData(435082, 82, "ED_ZONE_14", 1000, 430082);
            RegistData(435083, 83, "ED_ZONE_14", 1000, 430083);
            RegistData(435084, 84, "ED_ZONE_14", 1000, 430084);

            RegistData(435085, 85, "ED_ZONE_15", 1000, 430085);
            RegistData(435086, 86, "ED_ZONE_15", 1000, 430086);
            RegistData(435087, 87, "ED_ZONE_15", 1000, 430087);
            RegistData(435088, 88, "ED_ZONE_15", 1000, 430088);
            RegistData(435089, 89, "ED_ZONE_15", 1000, 430089);
            RegistData(435090, 90, "ED_ZONE_15", 1000, 430090);

            RegistData(435091, 91, "ED_ZONE_16", 1000, 430091);
            RegistData(435092, 92, "ED_ZONE_16", 1000, 430092);
            RegistData(435093, 93, "ED_ZONE_16", 1000, 430093);
            RegistData(435094, 94, "ED_ZONE_16", 1000, 430094);
            RegistData(435095, 95, "ED_ZONE_16", 1000, 430095);
            RegistData(435096, 96, "ED_ZONE_16", 1000, 430096);

            RegistData(435097, 97, "ED_ZONE_17", 1000, 430097);
            RegistData(435098, 98, "ED_ZONE_17", 1000, 430098);
            RegistData(435099, 99, "ED_ZONE_17", 1000, 430099);
            RegistData(435100, 100, "ED_ZONE_17", 1000, 430100);
            RegistData(435101, 101, "ED_ZONE_17", 1000, 430101);
            RegistData(435102, 102, "ED_ZONE_17", 1000, 430102);

            RegistData(435103, 103, "ED_ZONE_18", 1000, 430103);
            RegistData(435104, 104, "ED_ZONE_18", 1000, 430104);
            RegistData(435105, 105, "ED_ZONE_18", 1000, 430105);
            RegistData(435106, 106, "ED_ZONE_18", 1000, 430106);
            RegistData(435107, 107, "ED_ZONE_18", 1000, 430107);
            RegistData(435108, 108, "ED_ZONE_18", 1000, 430108);

            RegistData(435109, 109, "ED_ZONE_19", 1000, 430109);
            RegistData(435110, 110, "ED_ZONE_19", 1000, 430110);
            RegistData(435111, 111, "ED_ZONE_19", 1000, 430111);
            RegistData(435112, 112, "ED_ZONE_19", 1000, 430112);
            RegistData(435113, 113, "ED_ZONE_19", 1000, 430113);
            RegistData(435114, 114, "ED_ZONE_19", 1000, 430114);

            // Last group: ED_ZONE_20 covers indexes 115 to 120, and the table ends at ID 435120
            // and extra dungeon ID 430120.
            RegistData(435115, 115, "ED_ZONE_20", 1000, 430115);
            RegistData(435116, 116, "ED_ZONE_20", 1000, 430116);
            RegistData(435117, 117, "ED_ZONE_20", 1000, 430117);
            RegistData(435118, 118, "ED_ZONE_20", 1000, 430118);
            RegistData(435119, 119, "ED_ZONE_20", 1000, 430119);
            RegistData(435120, 120, "ED_ZONE_20", 1000, 430120);
        }

        /// <summary>
        /// This is an explicit interface implementation, so "this.GetJsonData" cannot resolve back
        /// to itself and calls the class's own GetJsonData, which comes from the base.
        /// </summary>
        string IAssetHelper.GetJsonData(int assetID)
        {
            return this.GetJsonData(assetID);
        }

        /// <summary>
        /// Forwards to the base class's list serializer, which returns the rows registered so far
        /// as a JSON string.
        /// </summary>
        string IAssetHelper.GetJsonList()
        {
            return this.GetJsonList();
        }

        /// <summary>
        /// Forwards one JSON row to the base setter and returns its bool result unchanged.
        /// </summary>
        bool IAssetHelper.SetJsonData(string jsonData)
        {
            return this.SetJsonData(jsonData);
        }

        /// <summary>
        /// Forwards a JSON list to the base setter and returns its int result as given.
        /// </summary>
        int IAssetHelper.SetJsonList(string jsonListData)
        {
            return this.SetJsonList(jsonListData);
        }
    }
}
