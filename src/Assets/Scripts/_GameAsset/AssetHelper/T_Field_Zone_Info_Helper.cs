/*
 * Builds T_Field_Zone_Info records and stores them through the AssetHelper base class, and exposes
 * that base class's JSON read and write methods through IAssetHelper. RegistData packs one row of
 * seventeen values into a record and passes it to Add. RegistryDefaultData calls RegistData once
 * per built-in row, 36 rows in all. The explicit interface members forward to the same-named base
 * methods, so a caller holding only IAssetHelper works on the same stored records.
 */
namespace GameAsset
{

    public class T_Field_Zone_Info_Helper : AssetHelper<T_Field_Zone_Info>, IAssetHelper
    {
        public T_Field_Zone_Info_Helper() { }

        /// <summary>
        /// All values go to the T_Field_Zone_Info constructor by position, so this parameter list
        /// must keep the constructor's order; many neighbouring parameters are int, so swapping two
        /// of them would still compile and silently store the wrong fields.
        /// </summary>
        public bool RegistData(int ID, int _index, int _zone, string _cube_type, int _cube_value, int _mode, int _need_zone, int _need_lv, string _difficulty_name, int _tile_set, int _max_party_member, int _mart_pct, string _mart_strID, int _extra_dungeon_pct, string _extra_dungeon_box, string _need_material_strID, short _need_material_value)
        {
            var temp = new T_Field_Zone_Info(ID, _index, _zone, _cube_type, _cube_value, _mode, _need_zone, _need_lv, _difficulty_name, _tile_set, _max_party_member, _mart_pct, _mart_strID, _extra_dungeon_pct, _extra_dungeon_box, _need_material_strID, _need_material_value
            
                                            );

            // The record's ID and _index are passed again to Add, with 0 as the second argument
            // for every record; the bool from Add is returned unchanged to the caller.
            return Add(ID, 0, _index, temp);
        }

        override public void RegistryDefaultData()
        {
            // The seventh argument (_need_zone) always names the zone of the row before, forming a
            // chain; for example, row 490003 has zone 3 and needs zone 2. The first row needs 0.
            RegistData( 490001, 1, 1, "CUBE_1", 1, 1, 0, 1, "NORMAL", 1, 4, 10, "MART_001", 10, "ED_ZONE_1", "0", 0);
            RegistData( 490002, 2, 2, "CUBE_2", 1, 1, 1, 2, "NORMAL", 2, 4, 25, "MART_002", 15, "ED_ZONE_2", "0", 0);
            RegistData( 490003, 3, 3, "CUBE_3", 1, 1, 2, 3, "NORMAL", 3, 4, 25, "MART_003", 20, "ED_ZONE_3", "0", 0);
            RegistData( 490004, 4, 4, "CUBE_4", 1, 1, 3, 5, "NORMAL", 4, 4, 25, "MART_004", 20, "ED_ZONE_4", "0", 0);
            RegistData( 490005, 5, 5, "CUBE_5", 1, 1, 4, 7, "NORMAL", 5, 4, 25, "MART_005", 20, "ED_ZONE_5", "0", 0);
            // _tile_set restarts at 1 whenever _difficulty_name changes and counts up to 5 within
            // each band of five zones, while _need_lv keeps rising across the bands.
            RegistData( 490006, 6, 6, "CUBE_6", 1, 1, 5, 10, "HERO", 1, 4, 25, "MART_006", 25, "ED_ZONE_6", "0", 0);
            RegistData( 490007, 7, 7, "CUBE_7", 1, 1, 6, 13, "HERO", 2, 4, 25, "MART_007", 25, "ED_ZONE_7", "0", 0);
            RegistData( 490008, 8, 8, "CUBE_8", 1, 1, 7, 16, "HERO", 3, 4, 25, "MART_008", 25, "ED_ZONE_8", "0", 0);
            RegistData( 490009, 9, 9, "CUBE_9", 1, 1, 8, 19, "HERO", 4, 4, 25, "MART_009", 25, "ED_ZONE_9", "0", 0);
            RegistData( 490010, 10, 10, "CUBE_10", 1, 1, 9, 22, "HERO", 5, 4, 25, "MART_010", 25, "ED_ZONE_10", "0", 0);
            // From zone 11 onward, _cube_value is 2 instead of 1.
            RegistData( 490011, 11, 11, "CUBE_11", 2, 1, 10, 30, "LEGEND", 1, 4, 25, "MART_011", 30, "ED_ZONE_11", "0", 0);
            RegistData( 490012, 12, 12, "CUBE_12", 2, 1, 11, 35, "LEGEND", 2, 4, 25, "MART_012", 30, "ED_ZONE_12", "0", 0);
            RegistData( 490013, 13, 13, "CUBE_13", 2, 1, 12, 40, "LEGEND", 3, 4, 25, "MART_013", 30, "ED_ZONE_13", "0", 0);
            RegistData( 490014, 14, 14, "CUBE_14", 2, 1, 13, 45, "LEGEND", 4, 4, 25, "MART_014", 30, "ED_ZONE_14", "0", 0);
            RegistData( 490015, 15, 15, "CUBE_15", 2, 1, 14, 50, "LEGEND", 5, 4, 25, "MART_015", 30, "ED_ZONE_15", "0", 0);
            RegistData( 490016, 16, 16, "CUBE_16", 2, 1, 15, 60, "HELL", 1, 4, 25, "MART_016", 35, "ED_ZONE_16", "0", 0);
            RegistData( 490017, 17, 17, "CUBE_17", 2, 1, 16, 70, "HELL", 2, 4, 25, "MART_017", 35, "ED_ZONE_17", "0", 0);
            RegistData( 490018, 18, 18, "CUBE_18", 2, 1, 17, 80, "HELL", 3, 4, 25, "MART_018", 35, "ED_ZONE_18", "0", 0);
            RegistData( 490019, 19, 19, "CUBE_19", 2, 1, 18, 90, "HELL", 4, 4, 25, "MART_019", 35, "ED_ZONE_19", "0", 0);
            RegistData( 490020, 20, 20, "CUBE_20", 2, 1, 19, 100, "HELL", 5, 4, 25, "MART_020", 35, "ED_ZONE_20", "0", 0);
            // This row breaks the 1 to 20 numbering: its index and zone are 100, its mode is 5,
            // and it needs zone 20. It reuses CUBE_20, MART_020 and ED_ZONE_20, but has tile set 6
            // and lower values (10 and 20) in the two percentage columns.
            RegistData(490100, 100, 100, "CUBE_20", 0, 5, 20, 100, "DARKNESS", 6, 4, 10, "MART_020", 20, "ED_ZONE_20", "0", 0);

            // Story rows use mode 4, a party limit of 1 and 0 in both percentage columns. They
            // chain their _need_zone from 1001 upward, starting from 0.
            RegistData( 491001, 1001, 1001, "CUBE_1", 0, 4, 0, 1, "STORY", 1001, 1, 0, "MART_001", 0, "ED_ZONE_1", "0", 0);
            RegistData( 491002, 1002, 1002, "CUBE_1", 0, 4, 1001, 1, "STORY", 1002, 1, 0, "MART_002", 0, "ED_ZONE_1", "0", 0);
            // From zone 1003 onward, each story row needs VAMP_MEMORY in an amount equal to its
            // zone minus 1002; for example, 1003 needs 1 and 1015 needs 13.
            RegistData( 491003, 1003, 1003, "CUBE_1", 0, 4, 1002, 1, "STORY", 1003, 1, 0, "MART_003", 0, "ED_ZONE_1", "VAMP_MEMORY", 1);
            RegistData( 491004, 1004, 1004, "CUBE_1", 0, 4, 1003, 1, "STORY", 1004, 1, 0, "MART_004", 0, "ED_ZONE_1", "VAMP_MEMORY", 2);
            RegistData( 491005, 1005, 1005, "CUBE_1", 0, 4, 1004, 1, "STORY", 1005, 1, 0, "MART_005", 0, "ED_ZONE_1", "VAMP_MEMORY", 3);
            RegistData( 491006, 1006, 1006, "CUBE_1", 0, 4, 1005, 1, "STORY", 1006, 1, 0, "MART_006", 0, "ED_ZONE_1", "VAMP_MEMORY", 4);
            RegistData( 491007, 1007, 1007, "CUBE_1", 0, 4, 1006, 1, "STORY", 1007, 1, 0, "MART_007", 0, "ED_ZONE_1", "VAMP_MEMORY", 5);
            RegistData( 491008, 1008, 1008, "CUBE_1", 0, 4, 1007, 1, "STORY", 1008, 1, 0, "MART_008", 0, "ED_ZONE_1", "VAMP_MEMORY", 6);
            RegistData( 491009, 1009, 1009, "CUBE_1", 0, 4, 1008, 1, "STORY", 1009, 1, 0, "MART_009", 0, "ED_ZONE_1", "VAMP_MEMORY", 7);
            RegistData( 491010, 1010, 1010, "CUBE_1", 0, 4, 1009, 1, "STORY", 1010, 1, 0, "MART_010", 0, "ED_ZONE_1", "VAMP_MEMORY", 8);
            RegistData( 491011, 1011, 1011, "CUBE_1", 0, 4, 1010, 1, "STORY", 1011, 1, 0, "MART_011", 0, "ED_ZONE_1", "VAMP_MEMORY", 9);
            RegistData( 491012, 1012, 1012, "CUBE_1", 0, 4, 1011, 1, "STORY", 1012, 1, 0, "MART_012", 0, "ED_ZONE_1", "VAMP_MEMORY", 10);
            RegistData( 491013, 1013, 1013, "CUBE_1", 0, 4, 1012, 1, "STORY", 1013, 1, 0, "MART_013", 0, "ED_ZONE_1", "VAMP_MEMORY", 11);
            RegistData( 491014, 1014, 1014, "CUBE_1", 0, 4, 1013, 1, "STORY", 1014, 1, 0, "MART_014", 0, "ED_ZONE_1", "VAMP_MEMORY", 12);
            RegistData( 491015, 1015, 1015, "CUBE_1", 0, 4, 1014, 1, "STORY", 1015, 1, 0, "MART_015", 0, "ED_ZONE_1", "VAMP_MEMORY", 13);
        }

        //================ Auto Generate =================

        string IAssetHelper.GetJsonData(int assetID)
        {
            // Each interface method below only calls the base-class method of the same name, so
            // any change in behaviour belongs in AssetHelper and not here.
            return GetJsonData(assetID);
        }

        string IAssetHelper.GetJsonList()
        {
            return GetJsonList();
        }

        bool IAssetHelper.SetJsonData(string jsonData)
        {
            return SetJsonData(jsonData);
        }

        int IAssetHelper.SetJsonList(string jsonListData)
        {
            return SetJsonList(jsonListData);
        }
    }

}
