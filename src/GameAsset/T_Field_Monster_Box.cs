/*
 * Plain data record for one row of the field monster box table, read through the IAssetData
 * accessors for its ID, code and index.
 */
namespace GameAsset
{
	public class T_Field_Monster_Box : IAssetData 
	{
		public int ID;
		public int _index;
		public string _str_ID;
		public int _pdf;
		public int _monster_ID;
		
		public T_Field_Monster_Box()
		{
			ID = 0;
			_index = 0;
			_str_ID = string.Empty;
			_pdf = 0;
			_monster_ID = 0;
		}

		public T_Field_Monster_Box( int ID, int _index, string _str_ID, int _pdf, int _monster_ID )
		{
			this.ID = ID;
			this._index = _index;
			this._str_ID = _str_ID;
			this._pdf = _pdf;
			this._monster_ID = _monster_ID;
		}

		public int GetAssetID()
		{
			return ID;
		}
		
		/// <summary>
		/// Returns a constant 0 rather than reading a field, whatever the row holds.
		/// </summary>
		public int GetCode()
		{
			return 0;
		}
		
		public int GetIndex()
		{
			return _index;
		}

	}
} // namespace GameAsset
