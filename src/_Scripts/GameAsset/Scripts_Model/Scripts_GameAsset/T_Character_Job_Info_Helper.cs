/*
 * Holds the job table as T_Character_Job_Info records in the inherited AssetHelper store, with one
 * default row per job. RegistData builds a record from its arguments and hands it to Add.
 * RegistryDefaultData feeds the built-in rows through RegistData one at a time. The four
 * IAssetHelper members forward JSON reads and writes to the inherited methods.
 */
namespace GameAsset
{
	public class T_Character_Job_Info_Helper : AssetHelper<T_Character_Job_Info>, IAssetHelper
	{
		public T_Character_Job_Info_Helper()
        {
		}
        
		/// <summary>
		/// Argument order must match the T_Character_Job_Info constructor exactly. Many parameters
		/// share a type, so a swap such as _base_HP with _base_MP still compiles. The record goes
		/// to Add with ID, a constant 0 and _index, and Add's bool is returned unchanged.
		/// RegistData adds no check of its own for duplicate IDs or indexes.
		/// </summary>
		public bool RegistData(int ID, int _index, int _need_level, string _weapon_type_strID, string _helmet_type_strID, string _armor_type_strID, string _boots_type_strID, int _base_HP, int _base_MP, int _job_skill_ID, int _job_skill_level, int _critical_damage, int _is_sealed, string _job_type) // 등록
		{
			T_Character_Job_Info data = new T_Character_Job_Info(ID, _index, _need_level, _weapon_type_strID, _helmet_type_strID, _armor_type_strID, _boots_type_strID, _base_HP, _base_MP, _job_skill_ID, _job_skill_level, _critical_damage, _is_sealed, _job_type);

			return this.Add( ID , 0 , _index , data );
		}

        /// <summary>
        /// ID is 101000 plus _index, for example 101027 for index 27. Rows 1 to 9 are MELEE with HP
        /// 400, MP 500, critical damage 150 and HELMET1/ARMOR1/BOOTS1. Rows 10 to 18 are RANGE with
        /// 300, 600, 200 and the set 2 gear. Rows 19 to 27 are MAGIC with 200, 700, 125 and set 3,
        /// so HP plus MP is 900 in every row. Need level is 0 on exactly the rows with _is_sealed
        /// 1, each of which uses skill 312001. Skill level is 1 throughout, and RegistData's
        /// results are ignored.
        /// </summary>
        public override void RegistryDefaultData() // 초기데이터
        {
			RegistData( 101001 , 1 , 1 , "SWORD" , "HELMET1" , "ARMOR1" , "BOOTS1" , 400 , 500 , 312001 , 1 , 150 , 0 , "MELEE" );
			RegistData( 101002 , 2 , 0 , "GREATSWORD" , "HELMET1" , "ARMOR1" , "BOOTS1" , 400 , 500 , 312001 , 1 , 150 , 1 , "MELEE" );
			RegistData( 101003 , 3 , 0 , "KNUCKLE" , "HELMET1" , "ARMOR1" , "BOOTS1" , 400 , 500 , 312001 , 1 , 150 , 1 , "MELEE" );
			RegistData( 101004 , 4 , 1 , "SWORD" , "HELMET1" , "ARMOR1" , "BOOTS1" , 400 , 500 , 312002 , 1 , 150 , 0 , "MELEE" );
			RegistData( 101005 , 5 , 0 , "SWORD" , "HELMET1" , "ARMOR1" , "BOOTS1" , 400 , 500 , 312001 , 1 , 150 , 1 , "MELEE" );
			RegistData( 101006 , 6 , 5 , "MACE" , "HELMET1" , "ARMOR1" , "BOOTS1" , 400 , 500 , 312003 , 1 , 150 , 0 , "MELEE" );
			RegistData( 101007 , 7 , 25 , "LANCE" , "HELMET1" , "ARMOR1" , "BOOTS1" , 400 , 500 , 312004 , 1 , 150 , 0 , "MELEE" );
			RegistData( 101008 , 8 , 10 , "KNUCKLE" , "HELMET1" , "ARMOR1" , "BOOTS1" , 400 , 500 , 312005 , 1 , 150 , 0 , "MELEE" );
			RegistData( 101009 , 9 , 50 , "LANCE" , "HELMET1" , "ARMOR1" , "BOOTS1" , 400 , 500 , 312006 , 1 , 150 , 0 , "MELEE" );
			RegistData( 101010 , 10 , 1 , "LONGBOW" , "HELMET2" , "ARMOR2" , "BOOTS2" , 300 , 600 , 312007 , 1 , 200 , 0 , "RANGE" );
			RegistData( 101011 , 11 , 5 , "BOWGUN" , "HELMET2" , "ARMOR2" , "BOOTS2" , 300 , 600 , 312008 , 1 , 200 , 0 , "RANGE" );
			RegistData( 101012 , 12 , 0 , "BOWGUN" , "HELMET2" , "ARMOR2" , "BOOTS2" , 300 , 600 , 312001 , 1 , 200 , 1 , "RANGE" );
			RegistData( 101013 , 13 , 10 , "BOWGUN" , "HELMET2" , "ARMOR2" , "BOOTS2" , 300 , 600 , 312009 , 1 , 200 , 0 , "RANGE" );
			RegistData( 101014 , 14 , 25 , "MUSKET" , "HELMET2" , "ARMOR2" , "BOOTS2" , 300 , 600 , 312010 , 1 , 200 , 0 , "RANGE" );
			RegistData( 101015 , 15 , 1 , "LONGBOW" , "HELMET2" , "ARMOR2" , "BOOTS2" , 300 , 600 , 312011 , 1 , 200 , 0 , "RANGE" );
			RegistData( 101016 , 16 , 0 , "MUSKET" , "HELMET2" , "ARMOR2" , "BOOTS2" , 300 , 600 , 312001 , 1 , 200 , 1 , "RANGE" );
			RegistData( 101017 , 17 , 0 , "LONGBOW" , "HELMET2" , "ARMOR2" , "BOOTS2" , 300 , 600 , 312001 , 1 , 200 , 1 , "RANGE" );
			RegistData( 101018 , 18 , 50 , "MUSKET" , "HELMET2" , "ARMOR2" , "BOOTS2" , 300 , 600 , 312012 , 1 , 200 , 0 , "RANGE" );
			RegistData( 101019 , 19 , 50 , "WAND" , "HELMET3" , "ARMOR3" , "BOOTS3" , 200 , 700 , 312013 , 1 , 125 , 0 , "MAGIC" );
			RegistData( 101020 , 20 , 0 , "STAFF" , "HELMET3" , "ARMOR3" , "BOOTS3" , 200 , 700 , 312001 , 1 , 125 , 1 , "MAGIC" );
			RegistData( 101021 , 21 , 10 , "WAND" , "HELMET3" , "ARMOR3" , "BOOTS3" , 200 , 700 , 312014 , 1 , 125 , 0 , "MAGIC" );
			RegistData( 101022 , 22 , 5 , "STAFF" , "HELMET3" , "ARMOR3" , "BOOTS3" , 200 , 700 , 312015 , 1 , 125 , 0 , "MAGIC" );
			RegistData( 101023 , 23 , 0 , "SWORD" , "HELMET3" , "ARMOR3" , "BOOTS3" , 200 , 700 , 312001 , 1 , 125 , 1 , "MAGIC" );
			RegistData( 101024 , 24 , 25 , "MACE" , "HELMET3" , "ARMOR3" , "BOOTS3" , 200 , 700 , 312016 , 1 , 125 , 0 , "MAGIC" );
			RegistData( 101025 , 25 , 1 , "STAFF" , "HELMET3" , "ARMOR3" , "BOOTS3" , 200 , 700 , 312017 , 1 , 125 , 0 , "MAGIC" );
			RegistData( 101026 , 26 , 0 , "WAND" , "HELMET3" , "ARMOR3" , "BOOTS3" , 200 , 700 , 312001 , 1 , 125 , 1 , "MAGIC" );
			RegistData( 101027 , 27 , 1 , "KNUCKLE" , "HELMET3" , "ARMOR3" , "BOOTS3" , 200 , 700 , 312018 , 1 , 125 , 0 , "MAGIC" );
        }

		/// <summary>
		/// Inside an explicit interface implementation, this.GetJsonData binds to the inherited
		/// public method, not back to this member, so the forward does not recurse. The same holds
		/// for the three members below.
		/// </summary>
		string IAssetHelper.GetJsonData( int assetID )
		{
			return this.GetJsonData( assetID );
		}

		string IAssetHelper.GetJsonList()
		{
			return this.GetJsonList();
		}

		bool IAssetHelper.SetJsonData( string jsonData )
		{
			return this.SetJsonData( jsonData );
		}

		int IAssetHelper.SetJsonList( string jsonListData )
		{
			return this.SetJsonList( jsonListData );
		}
	}

}
