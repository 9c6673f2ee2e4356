/*
 * Builds a fixed table of 80 wave rows and exposes the JSON read and write calls of the inherited
 * asset helper through IAssetHelper. RegistryDefaultData is the entry point. It calls RegistData
 * once per row, and RegistData builds a T_Dungeon_Wave_Info and hands it to the inherited Add
 * along with the row ID, a code of 0 and the row index. The rows form four runs of 20, and each
 * run numbers its waves 1 to 20. The JSON members only forward to the base class, so any stored
 * rows live there.
 */
using UnityEngine;

namespace GameAsset
{
    /// <summary>
    /// Derives from AssetHelper over T_Dungeon_Wave_Info and also implements IAssetHelper, unlike
    /// T_Event_Common_Helper, so code holding only the interface can reach this table's JSON
    /// methods.
    /// </summary>
    public class T_Dungeon_Wave_Info_Helper : AssetHelper<T_Dungeon_Wave_Info>, IAssetHelper
    {
        public T_Dungeon_Wave_Info_Helper()
        {
        }

        /// <summary>
        /// Arguments go to the T_Dungeon_Wave_Info constructor in the same positional order, so a
        /// change to that constructor's parameter list must be mirrored here and in every row
        /// below. The two monster counts are separate parameters even though every built-in row
        /// sets them equal.
        /// </summary>
        public bool RegistData(int ID, int _index, string _strID, int _point1_pdf, int _point2_pdf, int _point3_pdf, int _point4_pdf, string _monster_box_ID, int _monster_min, int _monster_max, int _wave_number, int _wave_gold)
        {
            T_Dungeon_Wave_Info assetData = new T_Dungeon_Wave_Info(ID, _index, _strID, _point1_pdf, _point2_pdf, _point3_pdf, _point4_pdf, _monster_box_ID, _monster_min, _monster_max, _wave_number, _wave_gold);
            // Returns whatever Add reports. The second argument is fixed at 0 for every wave row,
            // and _index is passed as the third argument, apart from ID.
            return Add(ID, 0, _index, assetData);
        }
        /// <summary>
        /// Row IDs run from 600001 to 600080, and each ID equals 600000 plus its index, so a new
        /// row should keep the two in step. Every row sets all four point values to 2500, for a
        /// total of 10000.
        /// </summary>
        public override void RegistryDefaultData()
        {
            // In this first run of 20 rows, the monster count is wave/2 + 2 with integer division,
            // and gold is 25 + 25 × wave. For wave 7 that gives 7/2 + 2 = 5 monsters and 25 + 175
            // = 200 gold, which matches row 600007. The monster box ID changes every five waves.
            RegistData(600001, 1, "GD_NORMAL_1", 2500, 2500, 2500, 2500, "GD_MON_5", 2, 2, 1, 50);
            RegistData(600002, 2, "GD_NORMAL_2", 2500, 2500, 2500, 2500, "GD_MON_5", 3, 3, 2, 75);
            RegistData(600003, 3, "GD_NORMAL_3", 2500, 2500, 2500, 2500, "GD_MON_5", 3, 3, 3, 100);
            RegistData(600004, 4, "GD_NORMAL_4", 2500, 2500, 2500, 2500, "GD_MON_5", 4, 4, 4, 125);
            RegistData(600005, 5, "GD_NORMAL_5", 2500, 2500, 2500, 2500, "GD_MON_5", 4, 4, 5, 150);
            RegistData(600006, 6, "GD_NORMAL_6", 2500, 2500, 2500, 2500, "GD_MON_10", 5, 5, 6, 175);
            RegistData(600007, 7, "GD_NORMAL_7", 2500, 2500, 2500, 2500, "GD_MON_10", 5, 5, 7, 200);
            RegistData(600008, 8, "GD_NORMAL_8", 2500, 2500, 2500, 2500, "GD_MON_10", 6, 6, 8, 225);
            RegistData(600009, 9, "GD_NORMAL_9", 2500, 2500, 2500, 2500, "GD_MON_10", 6, 6, 9, 250);
            RegistData(600010, 10, "GD_NORMAL_10", 2500, 2500, 2500, 2500, "GD_MON_10", 7, 7, 10, 275);
            RegistData(600011, 11, "GD_NORMAL_11", 2500, 2500, 2500, 2500, "GD_MON_15", 7, 7, 11, 300);
            RegistData(600012, 12, "GD_NORMAL_12", 2500, 2500, 2500, 2500, "GD_MON_15", 8, 8, 12, 325);
            RegistData(600013, 13, "GD_NORMAL_13", 2500, 2500, 2500, 2500, "GD_MON_15", 8, 8, 13, 350);
            RegistData(600014, 14, "GD_NORMAL_14", 2500, 2500, 2500, 2500, "GD_MON_15", 9, 9, 14, 375);
            RegistData(600015, 15, "GD_NORMAL_15", 2500, 2500, 2500, 2500, "GD_MON_15", 9, 9, 15, 400);
            RegistData(600016, 16, "GD_NORMAL_16", 2500, 2500, 2500, 2500, "GD_MON_20", 10, 10, 16, 425);
            RegistData(600017, 17, "GD_NORMAL_17", 2500, 2500, 2500, 2500, "GD_MON_20", 10, 10, 17, 450);
            RegistData(600018, 18, "GD_NORMAL_18", 2500, 2500, 2500, 2500, "GD_MON_20", 11, 11, 18, 475);
            RegistData(600019, 19, "GD_NORMAL_19", 2500, 2500, 2500, 2500, "GD_MON_20", 11, 11, 19, 500);
            RegistData(600020, 20, "GD_NORMAL_20", 2500, 2500, 2500, 2500, "GD_MON_20", 12, 12, 20, 525);
            // The second run restarts wave numbers at 1. It has one more monster per wave than the
            // first run (wave/2 + 3) and 50 more gold (75 + 25 × wave), so wave 20 gives 13
            // monsters and 575 gold.
            RegistData(600021, 21, "GD_HERO_1", 2500, 2500, 2500, 2500, "GD_MON_45", 3, 3, 1, 100);
            RegistData(600022, 22, "GD_HERO_2", 2500, 2500, 2500, 2500, "GD_MON_45", 4, 4, 2, 125);
            RegistData(600023, 23, "GD_HERO_3", 2500, 2500, 2500, 2500, "GD_MON_45", 4, 4, 3, 150);
            RegistData(600024, 24, "GD_HERO_4", 2500, 2500, 2500, 2500, "GD_MON_45", 5, 5, 4, 175);
            RegistData(600025, 25, "GD_HERO_5", 2500, 2500, 2500, 2500, "GD_MON_45", 5, 5, 5, 200);
            RegistData(600026, 26, "GD_HERO_6", 2500, 2500, 2500, 2500, "GD_MON_50", 6, 6, 6, 225);
            RegistData(600027, 27, "GD_HERO_7", 2500, 2500, 2500, 2500, "GD_MON_50", 6, 6, 7, 250);
            RegistData(600028, 28, "GD_HERO_8", 2500, 2500, 2500, 2500, "GD_MON_50", 7, 7, 8, 275);
            RegistData(600029, 29, "GD_HERO_9", 2500, 2500, 2500, 2500, "GD_MON_50", 7, 7, 9, 300);
            RegistData(600030, 30, "GD_HERO_10", 2500, 2500, 2500, 2500, "GD_MON_50", 8, 8, 10, 325);
            RegistData(600031, 31, "GD_HERO_11", 2500, 2500, 2500, 2500, "GD_MON_55", 8, 8, 11, 350);
            RegistData(600032, 32, "GD_HERO_12", 2500, 2500, 2500, 2500, "GD_MON_55", 9, 9, 12, 375);
            RegistData(600033, 33, "GD_HERO_13", 2500, 2500, 2500, 2500, "GD_MON_55", 9, 9, 13, 400);
            RegistData(600034, 34, "GD_HERO_14", 2500, 2500, 2500, 2500, "GD_MON_55", 10, 10, 14, 425);
            RegistData(600035, 35, "GD_HERO_15", 2500, 2500, 2500, 2500, "GD_MON_55", 10, 10, 15, 450);
            RegistData(600036, 36, "GD_HERO_16", 2500, 2500, 2500, 2500, "GD_MON_60", 11, 11, 16, 475);
            RegistData(600037, 37, "GD_HERO_17", 2500, 2500, 2500, 2500, "GD_MON_60", 11, 11, 17, 500);
            RegistData(600038, 38, "GD_HERO_18", 2500, 2500, 2500, 2500, "GD_MON_60", 12, 12, 18, 525);
            RegistData(600039, 39, "GD_HERO_19", 2500, 2500, 2500, 2500, "GD_MON_60", 12, 12, 19, 550);
            RegistData(600040, 40, "GD_HERO_20", 2500, 2500, 2500, 2500, "GD_MON_60", 13, 13, 20, 575);
            // In the third run, the monster count is wave/2 + 4 and gold is 125 + 25 × wave, so
            // wave 1 gives 4 monsters and 150 gold, and wave 20 gives 14 and 625.
            RegistData(600041, 41, "GD_LEGEND_1", 2500, 2500, 2500, 2500, "GD_MON_85", 4, 4, 1, 150);
            RegistData(600042, 42, "GD_LEGEND_2", 2500, 2500, 2500, 2500, "GD_MON_85", 5, 5, 2, 175);
            RegistData(600043, 43, "GD_LEGEND_3", 2500, 2500, 2500, 2500, "GD_MON_85", 5, 5, 3, 200);
            RegistData(600044, 44, "GD_LEGEND_4", 2500, 2500, 2500, 2500, "GD_MON_85", 6, 6, 4, 225);
            RegistData(600045, 45, "GD_LEGEND_5", 2500, 2500, 2500, 2500, "GD_MON_85", 6, 6, 5, 250);
            RegistData(600046, 46, "GD_LEGEND_6", 2500, 2500, 2500, 2500, "GD_MON_90", 7, 7, 6, 275);
            RegistData(600047, 47, "GD_LEGEND_7", 2500, 2500, 2500, 2500, "GD_MON_90", 7, 7, 7, 300);
            RegistData(600048, 48, "GD_LEGEND_8", 2500, 2500, 2500, 2500, "GD_MON_90", 8, 8, 8, 325);
            RegistData(600049, 49, "GD_LEGEND_9", 2500, 2500, 2500, 2500, "GD_MON_90", 8, 8, 9, 350);
            RegistData(600050, 50, "GD_LEGEND_10", 2500, 2500, 2500, 2500, "GD_MON_90", 9, 9, 10, 375);
            RegistData(600051, 51, "GD_LEGEND_11", 2500, 2500, 2500, 2500, "GD_MON_95", 9, 9, 11, 400);
            RegistData(600052, 52, "GD_LEGEND_12", 2500, 2500, 2500, 2500, "GD_MON_95", 10, 10, 12, 425);
            RegistData(600053, 53, "GD_LEGEND_13", 2500, 2500, 2500, 2500, "GD_MON_95", 10, 10, 13, 450);
            RegistData(600054, 54, "GD_LEGEND_14", 2500, 2500, 2500, 2500, "GD_MON_95", 11, 11, 14, 475);
            RegistData(600055, 55, "GD_LEGEND_15", 2500, 2500, 2500, 2500, "GD_MON_95", 11, 11, 15, 500);
            RegistData(600056, 56, "GD_LEGEND_16", 2500, 2500, 2500, 2500, "GD_MON_100", 12, 12, 16, 525);
            RegistData(600057, 57, "GD_LEGEND_17", 2500, 2500, 2500, 2500, "GD_MON_100", 12, 12, 17, 550);
            RegistData(600058, 58, "GD_LEGEND_18", 2500, 2500, 2500, 2500, "GD_MON_100", 13, 13, 18, 575);
            RegistData(600059, 59, "GD_LEGEND_19", 2500, 2500, 2500, 2500, "GD_MON_100", 13, 13, 19, 600);
            RegistData(600060, 60, "GD_LEGEND_20", 2500, 2500, 2500, 2500, "GD_MON_100", 14, 14, 20, 625);
            // In the fourth run, the monster count is wave/2 + 5 and gold is 175 + 25 × wave, so
            // wave 20, the last built-in row, gives 15 and 675. Wave numbers repeat across runs,
            // so a wave number alone does not identify one row.
            RegistData(600061, 61, "GD_HELL_1", 2500, 2500, 2500, 2500, "GD_MON_125", 5, 5, 1, 200);
            RegistData(600062, 62, "GD_HELL_2", 2500, 2500, 2500, 2500, "GD_MON_125", 6, 6, 2, 225);
            RegistData(600063, 63, "GD_HELL_3", 2500, 2500, 2500, 2500, "GD_MON_125", 6, 6, 3, 250);
            RegistData(600064, 64, "GD_HELL_4", 2500, 2500, 2500, 2500, "GD_MON_125", 7, 7, 4, 275);
            RegistData(600065, 65, "GD_HELL_5", 2500, 2500, 2500, 2500, "GD_MON_125", 7, 7, 5, 300);
            RegistData(600066, 66, "GD_HELL_6", 2500, 2500, 2500, 2500, "GD_MON_130", 8, 8, 6, 325);
            RegistData(600067, 67, "GD_HELL_7", 2500, 2500, 2500, 2500, "GD_MON_130", 8, 8, 7, 350);
            RegistData(600068, 68, "GD_HELL_8", 2500, 2500, 2500, 2500, "GD_MON_130", 9, 9, 8, 375);
            RegistData(600069, 69, "GD_HELL_9", 2500, 2500, 2500, 2500, "GD_MON_130", 9, 9, 9, 400);
            RegistData(600070, 70, "GD_HELL_10", 2500, 2500, 2500, 2500, "GD_MON_130", 10, 10, 10, 425);
            RegistData(600071, 71, "GD_HELL_11", 2500, 2500, 2500, 2500, "GD_MON_135", 10, 10, 11, 450);
            RegistData(600072, 72, "GD_HELL_12", 2500, 2500, 2500, 2500, "GD_MON_135", 11, 11, 12, 475);
            RegistData(600073, 73, "GD_HELL_13", 2500, 2500, 2500, 2500, "GD_MON_135", 11, 11, 13, 500);
            RegistData(600074, 74, "GD_HELL_14", 2500, 2500, 2500, 2500, "GD_MON_135", 12, 12, 14, 525);
            RegistData(600075, 75, "GD_HELL_15", 2500, 2500, 2500, 2500, "GD_MON_135", 12, 12, 15, 550);
            RegistData(600076, 76, "GD_HELL_16", 2500, 2500, 2500, 2500, "GD_MON_140", 13, 13, 16, 575);
            RegistData(600077, 77, "GD_HELL_17", 2500, 2500, 2500, 2500, "GD_MON_140", 13, 13, 17, 600);
            RegistData(600078, 78, "GD_HELL_18", 2500, 2500, 2500, 2500, "GD_MON_140", 14, 14, 18, 625);
            RegistData(600079, 79, "GD_HELL_19", 2500, 2500, 2500, 2500, "GD_MON_140", 14, 14, 19, 650);
            RegistData(600080, 80, "GD_HELL_20", 2500, 2500, 2500, 2500, "GD_MON_140", 15, 15, 20, 675);
        }
        /// <summary>
        /// These explicit interface members forward to the inherited methods of the same name and
        /// return their results unchanged. They add no checks of their own.
        /// </summary>
        string IAssetHelper.GetJsonData(int assetID)
        {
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
