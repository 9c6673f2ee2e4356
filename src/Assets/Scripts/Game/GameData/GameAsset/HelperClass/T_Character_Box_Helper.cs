/*
 * Fills the inherited AssetHelper with a fixed table of T_Character_Box records and exposes the
 * inherited JSON read and write methods through IAssetHelper. RegistryDefaultData calls RegistData
 * once per row, and each call builds one T_Character_Box from its five arguments and hands it to
 * the inherited Add. Add receives the record's ID, a constant 0 and its index. The explicit
 * IAssetHelper methods forward straight to the unqualified GetJsonData, GetJsonList, SetJsonData
 * and SetJsonList calls. Callers that hold only the interface therefore reach the same helper that
 * the default rows were added to.
 */
namespace GameAsset
{
	using UnityEngine;

	/// <summary>
	/// Binds the generic base to T_Character_Box, so Add and the JSON methods used below work on
	/// that record type.
	/// </summary>
	public class T_Character_Box_Helper : AssetHelper< T_Character_Box > , IAssetHelper
	{
		public T_Character_Box_Helper()
		{
		}

		/// <summary>
		/// Passes the arguments to the record constructor in the order received and returns
		/// whatever Add reports. RegistryDefaultData discards this result, so its rows are added
		/// without checking whether each one was accepted.
		/// </summary>
		public bool RegistData( int ID , int _index , string _str_ID , int _pdf , int _Character_ID  )
		{
			T_Character_Box asset = new T_Character_Box( ID , _index , _str_ID , _pdf , _Character_ID );
			// The second argument is fixed at 0 for every row, so only ID and _index vary between
			// entries.
			return Add( ID , 0 , _index , asset );
		}
		
		
		/// <summary>
		/// Adds 115 rows in index order from 1 to 115, and every ID is 107000 plus its index; for
		/// example, index 59 gives 107059. Rows 1 to 58 form the TOTAL group, whose _Character_ID
		/// is always the index plus 100001, so it runs from 100002 to 100059. The three later
		/// groups of 19 rows each draw their character IDs from that same range. Each ID from
		/// 100002 to 100058 appears in exactly one of them, while 100059 appears only in the TOTAL
		/// group.
		/// </summary>
		public override void RegistryDefaultData()
		{
			RegistData( 107001 ,  1 , "CHARACTER_BOX_TOTAL_1" , 166 , 100002 );
			RegistData( 107002 ,  2 , "CHARACTER_BOX_TOTAL_1" , 166 , 100003 );
			RegistData( 107003 ,  3 , "CHARACTER_BOX_TOTAL_1" , 166 , 100004 );
			RegistData( 107004 ,  4 , "CHARACTER_BOX_TOTAL_1" , 166 , 100005 );
			RegistData( 107005 ,  5 , "CHARACTER_BOX_TOTAL_1" , 166 , 100006 );
			RegistData( 107006 ,  6 , "CHARACTER_BOX_TOTAL_1" , 166 , 100007 );
			RegistData( 107007 ,  7 , "CHARACTER_BOX_TOTAL_1" , 166 , 100008 );
			RegistData( 107008 ,  8 , "CHARACTER_BOX_TOTAL_1" , 166 , 100009 );
			RegistData( 107009 ,  9 , "CHARACTER_BOX_TOTAL_1" , 166 , 100010 );
			RegistData( 107010 , 10 , "CHARACTER_BOX_TOTAL_1" , 166 , 100011 );
			RegistData( 107011 , 11 , "CHARACTER_BOX_TOTAL_1" , 166 , 100012 );
			RegistData( 107012 , 12 , "CHARACTER_BOX_TOTAL_1" , 166 , 100013 );
			RegistData( 107013 , 13 , "CHARACTER_BOX_TOTAL_1" , 166 , 100014 );
			RegistData( 107014 , 14 , "CHARACTER_BOX_TOTAL_1" , 166 , 100015 );
			RegistData( 107015 , 15 , "CHARACTER_BOX_TOTAL_1" , 166 , 100016 );
			RegistData( 107016 , 16 , "CHARACTER_BOX_TOTAL_1" , 166 , 100017 );
			RegistData( 107017 , 17 , "CHARACTER_BOX_TOTAL_1" , 166 , 100018 );
			RegistData( 107018 , 18 , "CHARACTER_BOX_TOTAL_1" , 166 , 100019 );
			RegistData( 107019 , 19 , "CHARACTER_BOX_TOTAL_1" , 166 , 100020 );
			RegistData( 107020 , 20 , "CHARACTER_BOX_TOTAL_1" , 166 , 100021 );
			RegistData( 107021 , 21 , "CHARACTER_BOX_TOTAL_1" , 166 , 100022 );
			RegistData( 107022 , 22 , "CHARACTER_BOX_TOTAL_1" , 166 , 100023 );
			RegistData( 107023 , 23 , "CHARACTER_BOX_TOTAL_1" , 166 , 100024 );
			RegistData( 107024 , 24 , "CHARACTER_BOX_TOTAL_1" , 166 , 100025 );
			RegistData( 107025 , 25 , "CHARACTER_BOX_TOTAL_1" , 166 , 100026 );
			RegistData( 107026 , 26 , "CHARACTER_BOX_TOTAL_1" , 166 , 100027 );
			RegistData( 107027 , 27 , "CHARACTER_BOX_TOTAL_1" , 166 , 100028 );
			RegistData( 107028 , 28 , "CHARACTER_BOX_TOTAL_1" , 166 , 100029 );
			RegistData( 107029 , 29 , "CHARACTER_BOX_TOTAL_1" , 166 , 100030 );
			RegistData( 107030 , 30 , "CHARACTER_BOX_TOTAL_1" , 166 , 100031 );
			RegistData( 107031 , 31 , "CHARACTER_BOX_TOTAL_1" , 166 , 100032 );
			RegistData( 107032 , 32 , "CHARACTER_BOX_TOTAL_1" , 166 , 100033 );
			RegistData( 107033 , 33 , "CHARACTER_BOX_TOTAL_1" , 166 , 100034 );
			RegistData( 107034 , 34 , "CHARACTER_BOX_TOTAL_1" , 166 , 100035 );
			RegistData( 107035 , 35 , "CHARACTER_BOX_TOTAL_1" , 166 , 100036 );
			RegistData( 107036 , 36 , "CHARACTER_BOX_TOTAL_1" , 166 , 100037 );
			RegistData( 107037 , 37 , "CHARACTER_BOX_TOTAL_1" , 166 , 100038 );
			RegistData( 107038 , 38 , "CHARACTER_BOX_TOTAL_1" , 166 , 100039 );
			RegistData( 107039 , 39 , "CHARACTER_BOX_TOTAL_1" , 166 , 100040 );
			RegistData( 107040 , 40 , "CHARACTER_BOX_TOTAL_1" , 166 , 100041 );
			// Index 41 uses _pdf 290, as do indices 47 and 49; every other TOTAL row uses 166.
			RegistData( 107041 , 41 , "CHARACTER_BOX_TOTAL_1" , 290 , 100042 );
			RegistData( 107042 , 42 , "CHARACTER_BOX_TOTAL_1" , 166 , 100043 );
			RegistData( 107043 , 43 , "CHARACTER_BOX_TOTAL_1" , 166 , 100044 );
			RegistData( 107044 , 44 , "CHARACTER_BOX_TOTAL_1" , 166 , 100045 );
			RegistData( 107045 , 45 , "CHARACTER_BOX_TOTAL_1" , 166 , 100046 );
			RegistData( 107046 , 46 , "CHARACTER_BOX_TOTAL_1" , 166 , 100047 );
			RegistData( 107047 , 47 , "CHARACTER_BOX_TOTAL_1" , 290 , 100048 );
			RegistData( 107048 , 48 , "CHARACTER_BOX_TOTAL_1" , 166 , 100049 );
			RegistData( 107049 , 49 , "CHARACTER_BOX_TOTAL_1" , 290 , 100050 );
			RegistData( 107050 , 50 , "CHARACTER_BOX_TOTAL_1" , 166 , 100051 );
			RegistData( 107051 , 51 , "CHARACTER_BOX_TOTAL_1" , 166 , 100052 );
			RegistData( 107052 , 52 , "CHARACTER_BOX_TOTAL_1" , 166 , 100053 );
			RegistData( 107053 , 53 , "CHARACTER_BOX_TOTAL_1" , 166 , 100054 );
			RegistData( 107054 , 54 , "CHARACTER_BOX_TOTAL_1" , 166 , 100055 );
			RegistData( 107055 , 55 , "CHARACTER_BOX_TOTAL_1" , 166 , 100056 );
			RegistData( 107056 , 56 , "CHARACTER_BOX_TOTAL_1" , 166 , 100057 );
			RegistData( 107057 , 57 , "CHARACTER_BOX_TOTAL_1" , 166 , 100058 );
			RegistData( 107058 , 58 , "CHARACTER_BOX_TOTAL_1" , 166 , 100059 );
			// Indices 59 to 77 use CHARACTER_BOX_MELEE_1 with _pdf 526. Their character IDs are
			// not in index order, so moving a row changes which index and ID point at which
			// character.
			RegistData( 107059 , 59 , "CHARACTER_BOX_MELEE_1" , 526 , 100003 );
			RegistData( 107060 , 60 , "CHARACTER_BOX_MELEE_1" , 526 , 100004 );
			RegistData( 107061 , 61 , "CHARACTER_BOX_MELEE_1" , 526 , 100011 );
			RegistData( 107062 , 62 , "CHARACTER_BOX_MELEE_1" , 526 , 100012 );
			RegistData( 107063 , 63 , "CHARACTER_BOX_MELEE_1" , 526 , 100015 );
			RegistData( 107064 , 64 , "CHARACTER_BOX_MELEE_1" , 526 , 100016 );
			RegistData( 107065 , 65 , "CHARACTER_BOX_MELEE_1" , 526 , 100017 );
			RegistData( 107066 , 66 , "CHARACTER_BOX_MELEE_1" , 526 , 100013 );
			RegistData( 107067 , 67 , "CHARACTER_BOX_MELEE_1" , 526 , 100019 );
			RegistData( 107068 , 68 , "CHARACTER_BOX_MELEE_1" , 526 , 100020 );
			RegistData( 107069 , 69 , "CHARACTER_BOX_MELEE_1" , 526 , 100014 );
			RegistData( 107070 , 70 , "CHARACTER_BOX_MELEE_1" , 526 , 100024 );
			RegistData( 107071 , 71 , "CHARACTER_BOX_MELEE_1" , 526 , 100025 );
			RegistData( 107072 , 72 , "CHARACTER_BOX_MELEE_1" , 526 , 100008 );
			RegistData( 107073 , 73 , "CHARACTER_BOX_MELEE_1" , 526 , 100010 );
			RegistData( 107074 , 74 , "CHARACTER_BOX_MELEE_1" , 526 , 100058 );
			RegistData( 107075 , 75 , "CHARACTER_BOX_MELEE_1" , 526 , 100018 );
			RegistData( 107076 , 76 , "CHARACTER_BOX_MELEE_1" , 526 , 100026 );
			RegistData( 107077 , 77 , "CHARACTER_BOX_MELEE_1" , 526 , 100027 );
			// Indices 78 to 96 use CHARACTER_BOX_RANGE_1 with _pdf 526. Their character IDs are
			// also unordered; for example, index 87 maps to 100002.
			RegistData( 107078 , 78 , "CHARACTER_BOX_RANGE_1" , 526 , 100028 );
			RegistData( 107079 , 79 , "CHARACTER_BOX_RANGE_1" , 526 , 100029 );
			RegistData( 107080 , 80 , "CHARACTER_BOX_RANGE_1" , 526 , 100038 );
			RegistData( 107081 , 81 , "CHARACTER_BOX_RANGE_1" , 526 , 100039 );
			RegistData( 107082 , 82 , "CHARACTER_BOX_RANGE_1" , 526 , 100030 );
			RegistData( 107083 , 83 , "CHARACTER_BOX_RANGE_1" , 526 , 100031 );
			RegistData( 107084 , 84 , "CHARACTER_BOX_RANGE_1" , 526 , 100033 );
			RegistData( 107085 , 85 , "CHARACTER_BOX_RANGE_1" , 526 , 100007 );
			RegistData( 107086 , 86 , "CHARACTER_BOX_RANGE_1" , 526 , 100009 );
			RegistData( 107087 , 87 , "CHARACTER_BOX_RANGE_1" , 526 , 100002 );
			RegistData( 107088 , 88 , "CHARACTER_BOX_RANGE_1" , 526 , 100023 );
			RegistData( 107089 , 89 , "CHARACTER_BOX_RANGE_1" , 526 , 100036 );
			RegistData( 107090 , 90 , "CHARACTER_BOX_RANGE_1" , 526 , 100032 );
			RegistData( 107091 , 91 , "CHARACTER_BOX_RANGE_1" , 526 , 100034 );
			RegistData( 107092 , 92 , "CHARACTER_BOX_RANGE_1" , 526 , 100035 );
			RegistData( 107093 , 93 , "CHARACTER_BOX_RANGE_1" , 526 , 100037 );
			RegistData( 107094 , 94 , "CHARACTER_BOX_RANGE_1" , 526 , 100040 );
			RegistData( 107095 , 95 , "CHARACTER_BOX_RANGE_1" , 526 , 100041 );
			RegistData( 107096 , 96 , "CHARACTER_BOX_RANGE_1" , 526 , 100056 );
			// Indices 97 to 115 use CHARACTER_BOX_MAGIC_1 with _pdf 526, ending the table at ID
			// 107115.
			RegistData( 107097 , 97 , "CHARACTER_BOX_MAGIC_1" , 526 , 100021 );
			RegistData( 107098 , 98 , "CHARACTER_BOX_MAGIC_1" , 526 , 100022 );
			RegistData( 107099 , 99 , "CHARACTER_BOX_MAGIC_1" , 526 , 100043 );
			RegistData( 107100 , 100 , "CHARACTER_BOX_MAGIC_1" , 526 , 100044 );
			RegistData( 107101 , 101 , "CHARACTER_BOX_MAGIC_1" , 526 , 100045 );
			RegistData( 107102 , 102 , "CHARACTER_BOX_MAGIC_1" , 526 , 100005 );
			RegistData( 107103 , 103 , "CHARACTER_BOX_MAGIC_1" , 526 , 100006 );
			RegistData( 107104 , 104 , "CHARACTER_BOX_MAGIC_1" , 526 , 100057 );
			RegistData( 107105 , 105 , "CHARACTER_BOX_MAGIC_1" , 526 , 100046 );
			RegistData( 107106 , 106 , "CHARACTER_BOX_MAGIC_1" , 526 , 100047 );
			RegistData( 107107 , 107 , "CHARACTER_BOX_MAGIC_1" , 526 , 100048 );
			RegistData( 107108 , 108 , "CHARACTER_BOX_MAGIC_1" , 526 , 100049 );
			RegistData( 107109 , 109 , "CHARACTER_BOX_MAGIC_1" , 526 , 100042 );
			RegistData( 107110 , 110 , "CHARACTER_BOX_MAGIC_1" , 526 , 100050 );
			RegistData( 107111 , 111 , "CHARACTER_BOX_MAGIC_1" , 526 , 100051 );
			RegistData( 107112 , 112 , "CHARACTER_BOX_MAGIC_1" , 526 , 100052 );
			RegistData( 107113 , 113 , "CHARACTER_BOX_MAGIC_1" , 526 , 100053 );
			RegistData( 107114 , 114 , "CHARACTER_BOX_MAGIC_1" , 526 , 100054 );
			RegistData( 107115 , 115 , "CHARACTER_BOX_MAGIC_1" , 526 , 100055 );
			
		}	
		
		/// <summary>
		/// Explicit interface implementations can only be called through an IAssetHelper reference.
		/// Each one passes its argument unchanged to the unqualified member of the same name and
		/// returns that member's result as is.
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
		/// Returns the bool from the inner SetJsonData unchanged, so success or failure comes from
		/// that call alone.
		/// </summary>
		bool IAssetHelper.SetJsonData( string jsonData )
        {
  			return SetJsonData( jsonData );
		}
		
		/// <summary>
		/// Returns the int from the inner SetJsonList unchanged; this method adds no counting or
		/// checking of its own.
		/// </summary>
		int IAssetHelper.SetJsonList( string jsonListData )
        {
  			return SetJsonList( jsonListData );
		}
	
	}
}	
