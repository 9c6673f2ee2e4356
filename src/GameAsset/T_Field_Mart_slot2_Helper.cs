/*
 * Holds the built-in rows for the T_Field_Mart_slot2 asset table and registers them through the
 * shared AssetHelper base. RegistryDefaultData feeds sixty fixed rows, one per call, into
 * RegistData, which builds each record and passes it to the base Add keyed by ID and _index. The
 * rows form twenty mart groups of three (wanderer, teleport, evil soul), and group N holds IDs
 * 445000+3N-2 through 445000+3N. The four IAssetHelper members only forward to the base class's
 * JSON methods, so callers that hold the interface reach the same stored records.
 */
namespace GameAsset
{
	/// <summary>
	/// Fills the generic AssetHelper with T_Field_Mart_slot2 rows and exposes it through the
	/// non-generic IAssetHelper interface.
	/// </summary>
	public class T_Field_Mart_slot2_Helper : AssetHelper<T_Field_Mart_slot2>, IAssetHelper 
	{
		public T_Field_Mart_slot2_Helper() { }

		/// <summary>
		/// Takes the fifteen columns in the same order as the T_Field_Mart_slot2 constructor, so
		/// adding or moving a column means changing this signature, the constructor call below and
		/// every row in RegistryDefaultData together.
		/// </summary>
		public bool RegistData( int ID, int _index, string _mart_slot2_type,  int _pdf, string _name, string _teleport_cost_type,  int _teleport_cost_value, string _reward1_type, string _reward1_str_ID,  int _reward1_value, string _reward2_type, string _reward2_str_ID,  int _reward2_value, string _hide_cost_type,  int _hide_cost_value )
		{
			var inst = new T_Field_Mart_slot2( ID, _index, _mart_slot2_type, _pdf, _name, _teleport_cost_type, _teleport_cost_value, _reward1_type, _reward1_str_ID, _reward1_value, _reward2_type, _reward2_str_ID, _reward2_value, _hide_cost_type, _hide_cost_value );
			// The second key argument is always 0 here. The result of Add is returned unchanged,
			// and RegistryDefaultData ignores it.
			return Add( ID, 0, _index, inst );
		}

		/// <summary>
		/// Each ID is 445000 plus its _index, and _index runs 1 to 60 with no gaps, so a new row
		/// should take 445061 and index 61 to keep that pairing. Within each group the three _pdf
		/// values add up to 10000 (7500 + 2500 + 0).
		/// </summary>
		public override void RegistryDefaultData()
		{
			// Wanderer rows set no teleport or hide cost and grant two rewards: one
			// ITEM_BOX_WANDERER_1 and one material box whose tier rises every four groups.
			RegistData( 445001, 1, "SLOT2_MART_001", 7500, "NPC_WANDERER", "GOLD", 0, "ITEM_BOX", "ITEM_BOX_WANDERER_1", 1, "MATERIAL_BOX", "MATERIAL_BOX_TOTAL_1", 1, "GOLD", 0 );
			// Teleport rows carry the only non-zero teleport cost: 2500 gold in group 1, rising by
			// 150 per group, so group N costs 2500 + 150 × (N − 1), for example 5350 in group 20.
			// The string "0" fills the reward type and ID columns this row type leaves unused.
			RegistData( 445002, 2, "SLOT2_MART_001", 2500, "NPC_TELEPORT", "GOLD", 2500, "0", "0", 0, "0", "0", 0, "GOLD", 0 );
			// Evil soul rows have _pdf 0 and are the only rows with a hide cost, a flat 3000 gold
			// in every group.
			RegistData( 445003, 3, "SLOT2_MART_001", 0, "NPC_EVIL_SOUL", "GOLD", 0, "0", "0", 0, "0", "0", 0, "GOLD", 3000 );
			RegistData( 445004, 4, "SLOT2_MART_002", 7500, "NPC_WANDERER", "GOLD", 0, "ITEM_BOX", "ITEM_BOX_WANDERER_1", 1, "MATERIAL_BOX", "MATERIAL_BOX_TOTAL_1", 1, "GOLD", 0 );
			RegistData( 445005, 5, "SLOT2_MART_002", 2500, "NPC_TELEPORT", "GOLD", 2650, "0", "0", 0, "0", "0", 0, "GOLD", 0 );
			RegistData( 445006, 6, "SLOT2_MART_002", 0, "NPC_EVIL_SOUL", "GOLD", 0, "0", "0", 0, "0", "0", 0, "GOLD", 3000 );
			RegistData( 445007, 7, "SLOT2_MART_003", 7500, "NPC_WANDERER", "GOLD", 0, "ITEM_BOX", "ITEM_BOX_WANDERER_1", 1, "MATERIAL_BOX", "MATERIAL_BOX_TOTAL_1", 1, "GOLD", 0 );
			RegistData( 445008, 8, "SLOT2_MART_003", 2500, "NPC_TELEPORT", "GOLD", 2800, "0", "0", 0, "0", "0", 0, "GOLD", 0 );
			RegistData( 445009, 9, "SLOT2_MART_003", 0, "NPC_EVIL_SOUL", "GOLD", 0, "0", "0", 0, "0", "0", 0, "GOLD", 3000 );
			RegistData( 445010, 10, "SLOT2_MART_004", 7500, "NPC_WANDERER", "GOLD", 0, "ITEM_BOX", "ITEM_BOX_WANDERER_1", 1, "MATERIAL_BOX", "MATERIAL_BOX_TOTAL_1", 1, "GOLD", 0 );
			RegistData( 445011, 11, "SLOT2_MART_004", 2500, "NPC_TELEPORT", "GOLD", 2950, "0", "0", 0, "0", "0", 0, "GOLD", 0 );
			RegistData( 445012, 12, "SLOT2_MART_004", 0, "NPC_EVIL_SOUL", "GOLD", 0, "0", "0", 0, "0", "0", 0, "GOLD", 3000 );
			// The material box reward moves to tier 2 from group 5. Groups 1–4 use TOTAL_1, 5–8
			// TOTAL_2, 9–12 TOTAL_3, 13–16 TOTAL_4 and 17–20 TOTAL_5.
			RegistData( 445013, 13, "SLOT2_MART_005", 7500, "NPC_WANDERER", "GOLD", 0, "ITEM_BOX", "ITEM_BOX_WANDERER_1", 1, "MATERIAL_BOX", "MATERIAL_BOX_TOTAL_2", 1, "GOLD", 0 );
			RegistData( 445014, 14, "SLOT2_MART_005", 2500, "NPC_TELEPORT", "GOLD", 3100, "0", "0", 0, "0", "0", 0, "GOLD", 0 );
			RegistData( 445015, 15, "SLOT2_MART_005", 0, "NPC_EVIL_SOUL", "GOLD", 0, "0", "0", 0, "0", "0", 0, "GOLD", 3000 );
			RegistData( 445016, 16, "SLOT2_MART_006", 7500, "NPC_WANDERER", "GOLD", 0, "ITEM_BOX", "ITEM_BOX_WANDERER_1", 1, "MATERIAL_BOX", "MATERIAL_BOX_TOTAL_2", 1, "GOLD", 0 );
			RegistData( 445017, 17, "SLOT2_MART_006", 2500, "NPC_TELEPORT", "GOLD", 3250, "0", "0", 0, "0", "0", 0, "GOLD", 0 );
			RegistData( 445018, 18, "SLOT2_MART_006", 0, "NPC_EVIL_SOUL", "GOLD", 0, "0", "0", 0, "0", "0", 0, "GOLD", 3000 );
			RegistData( 445019, 19, "SLOT2_MART_007", 7500, "NPC_WANDERER", "GOLD", 0, "ITEM_BOX", "ITEM_BOX_WANDERER_1", 1, "MATERIAL_BOX", "MATERIAL_BOX_TOTAL_2", 1, "GOLD", 0 );
			RegistData( 445020, 20, "SLOT2_MART_007", 2500, "NPC_TELEPORT", "GOLD", 3400, "0", "0", 0, "0", "0", 0, "GOLD", 0 );
			RegistData( 445021, 21, "SLOT2_MART_007", 0, "NPC_EVIL_SOUL", "GOLD", 0, "0", "0", 0, "0", "0", 0, "GOLD", 3000 );
			RegistData( 445022, 22, "SLOT2_MART_008", 7500, "NPC_WANDERER", "GOLD", 0, "ITEM_BOX", "ITEM_BOX_WANDERER_1", 1, "MATERIAL_BOX", "MATERIAL_BOX_TOTAL_2", 1, "GOLD", 0 );
			RegistData( 445023, 23, "SLOT2_MART_008", 2500, "NPC_TELEPORT", "GOLD", 3550, "0", "0", 0, "0", "0", 0, "GOLD", 0 );
			RegistData( 445024, 24, "SLOT2_MART_008", 0, "NPC_EVIL_SOUL", "GOLD", 0, "0", "0", 0, "0", "0", 0, "GOLD", 3000 );
			// Tier 3 material box begins at group 9.
			RegistData( 445025, 25, "SLOT2_MART_009", 7500, "NPC_WANDERER", "GOLD", 0, "ITEM_BOX", "ITEM_BOX_WANDERER_1", 1, "MATERIAL_BOX", "MATERIAL_BOX_TOTAL_3", 1, "GOLD", 0 );
			RegistData( 445026, 26, "SLOT2_MART_009", 2500, "NPC_TELEPORT", "GOLD", 3700, "0", "0", 0, "0", "0", 0, "GOLD", 0 );
			RegistData( 445027, 27, "SLOT2_MART_009", 0, "NPC_EVIL_SOUL", "GOLD", 0, "0", "0", 0, "0", "0", 0, "GOLD", 3000 );
			RegistData( 445028, 28, "SLOT2_MART_010", 7500, "NPC_WANDERER", "GOLD", 0, "ITEM_BOX", "ITEM_BOX_WANDERER_1", 1, "MATERIAL_BOX", "MATERIAL_BOX_TOTAL_3", 1, "GOLD", 0 );
			RegistData( 445029, 29, "SLOT2_MART_010", 2500, "NPC_TELEPORT", "GOLD", 3850, "0", "0", 0, "0", "0", 0, "GOLD", 0 );
			RegistData( 445030, 30, "SLOT2_MART_010", 0, "NPC_EVIL_SOUL", "GOLD", 0, "0", "0", 0, "0", "0", 0, "GOLD", 3000 );
			RegistData( 445031, 31, "SLOT2_MART_011", 7500, "NPC_WANDERER", "GOLD", 0, "ITEM_BOX", "ITEM_BOX_WANDERER_1", 1, "MATERIAL_BOX", "MATERIAL_BOX_TOTAL_3", 1, "GOLD", 0 );
			RegistData( 445032, 32, "SLOT2_MART_011", 2500, "NPC_TELEPORT", "GOLD", 4000, "0", "0", 0, "0", "0", 0, "GOLD", 0 );
			RegistData( 445033, 33, "SLOT2_MART_011", 0, "NPC_EVIL_SOUL", "GOLD", 0, "0", "0", 0, "0", "0", 0, "GOLD", 3000 );
			RegistData( 445034, 34, "SLOT2_MART_012", 7500, "NPC_WANDERER", "GOLD", 0, "ITEM_BOX", "ITEM_BOX_WANDERER_1", 1, "MATERIAL_BOX", "MATERIAL_BOX_TOTAL_3", 1, "GOLD", 0 );
			RegistData( 445035, 35, "SLOT2_MART_012", 2500, "NPC_TELEPORT", "GOLD", 4150, "0", "0", 0, "0", "0", 0, "GOLD", 0 );
			RegistData( 445036, 36, "SLOT2_MART_012", 0, "NPC_EVIL_SOUL", "GOLD", 0, "0", "0", 0, "0", "0", 0, "GOLD", 3000 );
			// Tier 4 material box begins at group 13.
			RegistData( 445037, 37, "SLOT2_MART_013", 7500, "NPC_WANDERER", "GOLD", 0, "ITEM_BOX", "ITEM_BOX_WANDERER_1", 1, "MATERIAL_BOX", "MATERIAL_BOX_TOTAL_4", 1, "GOLD", 0 );
			RegistData( 445038, 38, "SLOT2_MART_013", 2500, "NPC_TELEPORT", "GOLD", 4300, "0", "0", 0, "0", "0", 0, "GOLD", 0 );
			RegistData( 445039, 39, "SLOT2_MART_013", 0, "NPC_EVIL_SOUL", "GOLD", 0, "0", "0", 0, "0", "0", 0, "GOLD", 3000 );
			RegistData( 445040, 40, "SLOT2_MART_014", 7500, "NPC_WANDERER", "GOLD", 0, "ITEM_BOX", "ITEM_BOX_WANDERER_1", 1, "MATERIAL_BOX", "MATERIAL_BOX_TOTAL_4", 1, "GOLD", 0 );
			RegistData( 445041, 41, "SLOT2_MART_014", 2500, "NPC_TELEPORT", "GOLD", 4450, "0", "0", 0, "0", "0", 0, "GOLD", 0 );
			RegistData( 445042, 42, "SLOT2_MART_014", 0, "NPC_EVIL_SOUL", "GOLD", 0, "0", "0", 0, "0", "0", 0, "GOLD", 3000 );
			RegistData( 445043, 43, "SLOT2_MART_015", 7500, "NPC_WANDERER", "GOLD", 0, "ITEM_BOX", "ITEM_BOX_WANDERER_1", 1, "MATERIAL_BOX", "MATERIAL_BOX_TOTAL_4", 1, "GOLD", 0 );
			RegistData( 445044, 44, "SLOT2_MART_015", 2500, "NPC_TELEPORT", "GOLD", 4600, "0", "0", 0, "0", "0", 0, "GOLD", 0 );
			RegistData( 445045, 45, "SLOT2_MART_015", 0, "NPC_EVIL_SOUL", "GOLD", 0, "0", "0", 0, "0", "0", 0, "GOLD", 3000 );
			RegistData( 445046, 46, "SLOT2_MART_016", 7500, "NPC_WANDERER", "GOLD", 0, "ITEM_BOX", "ITEM_BOX_WANDERER_1", 1, "MATERIAL_BOX", "MATERIAL_BOX_TOTAL_4", 1, "GOLD", 0 );
			RegistData( 445047, 47, "SLOT2_MART_016", 2500, "NPC_TELEPORT", "GOLD", 4750, "0", "0", 0, "0", "0", 0, "GOLD", 0 );
			RegistData( 445048, 48, "SLOT2_MART_016", 0, "NPC_EVIL_SOUL", "GOLD", 0, "0", "0", 0, "0", "0", 0, "GOLD", 3000 );
			// Tier 5 material box begins at group 17 and stays until the last group.
			RegistData( 445049, 49, "SLOT2_MART_017", 7500, "NPC_WANDERER", "GOLD", 0, "ITEM_BOX", "ITEM_BOX_WANDERER_1", 1, "MATERIAL_BOX", "MATERIAL_BOX_TOTAL_5", 1, "GOLD", 0 );
			RegistData( 445050, 50, "SLOT2_MART_017", 2500, "NPC_TELEPORT", "GOLD", 4900, "0", "0", 0, "0", "0", 0, "GOLD", 0 );
			RegistData( 445051, 51, "SLOT2_MART_017", 0, "NPC_EVIL_SOUL", "GOLD", 0, "0", "0", 0, "0", "0", 0, "GOLD", 3000 );
			RegistData( 445052, 52, "SLOT2_MART_018", 7500, "NPC_WANDERER", "GOLD", 0, "ITEM_BOX", "ITEM_BOX_WANDERER_1", 1, "MATERIAL_BOX", "MATERIAL_BOX_TOTAL_5", 1, "GOLD", 0 );
			RegistData( 445053, 53, "SLOT2_MART_018", 2500, "NPC_TELEPORT", "GOLD", 5050, "0", "0", 0, "0", "0", 0, "GOLD", 0 );
			RegistData( 445054, 54, "SLOT2_MART_018", 0, "NPC_EVIL_SOUL", "GOLD", 0, "0", "0", 0, "0", "0", 0, "GOLD", 3000 );
			RegistData( 445055, 55, "SLOT2_MART_019", 7500, "NPC_WANDERER", "GOLD", 0, "ITEM_BOX", "ITEM_BOX_WANDERER_1", 1, "MATERIAL_BOX", "MATERIAL_BOX_TOTAL_5", 1, "GOLD", 0 );
			RegistData( 445056, 56, "SLOT2_MART_019", 2500, "NPC_TELEPORT", "GOLD", 5200, "0", "0", 0, "0", "0", 0, "GOLD", 0 );
			RegistData( 445057, 57, "SLOT2_MART_019", 0, "NPC_EVIL_SOUL", "GOLD", 0, "0", "0", 0, "0", "0", 0, "GOLD", 3000 );
			RegistData( 445058, 58, "SLOT2_MART_020", 7500, "NPC_WANDERER", "GOLD", 0, "ITEM_BOX", "ITEM_BOX_WANDERER_1", 1, "MATERIAL_BOX", "MATERIAL_BOX_TOTAL_5", 1, "GOLD", 0 );
			RegistData( 445059, 59, "SLOT2_MART_020", 2500, "NPC_TELEPORT", "GOLD", 5350, "0", "0", 0, "0", "0", 0, "GOLD", 0 );
			// Last row of group 20. Any new row goes after it.
			RegistData( 445060, 60, "SLOT2_MART_020", 0, "NPC_EVIL_SOUL", "GOLD", 0, "0", "0", 0, "0", "0", 0, "GOLD", 3000 );
		}

		/// <summary>
		/// Explicit interface members pass each call straight to the inherited method with the same
		/// arguments and return its result unchanged.
		/// </summary>
		string IAssetHelper.GetJsonData( int assetID )
		{
			return GetJsonData( assetID );
		}

		string IAssetHelper.GetJsonList()
		{
			return GetJsonList();
		}

		/// <summary>
		/// Returns whatever the base SetJsonData reports for the single JSON record.
		/// </summary>
		bool IAssetHelper.SetJsonData( string jsonData )
		{
			return SetJsonData( jsonData );
		}

		/// <summary>
		/// Returns the base SetJsonList count as an int, unchanged.
		/// </summary>
		int IAssetHelper.SetJsonList( string jsonListData )
		{
			return SetJsonList( jsonListData );
		}
	}
} // namespace GameAsset
