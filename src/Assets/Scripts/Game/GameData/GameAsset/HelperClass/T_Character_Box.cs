/*
 * Holds one character box row with an index, a string key, _pdf and a character ID. The
 * parameterless constructor leaves _str_ID null and the numbers at 0. GetIndex returns _index.
 */
namespace GameAsset
{
	public class T_Character_Box : IAssetData
	{
		public int ID;
		public int _index;
		public string _str_ID;
		public int _pdf;
		public int _Character_ID;

		public T_Character_Box()
		{
		}

		public T_Character_Box(int ID, int _index, string _str_ID, int _pdf, int _Character_ID)
		{
			this.ID = ID;
			this._index = _index;
			this._str_ID = _str_ID;
			this._pdf = _pdf;
			this._Character_ID = _Character_ID;
		}

		public int GetAssetID()
		{
			return ID;
		}

		public int GetCode()
		{
			return 0;
		}

		public int GetIndex()
		{
			return _index;
		}
	}
}
