/*
 * One material box row in the asset data; ID serves as the asset id and _index as the index.
 */
namespace GameAsset
{
	public class T_Item_Material_Box : IAssetData
	{
		public int ID;
		public int _index;
		public string _str_ID;
		public int _pdf;
		public int _item_ID;

		public T_Item_Material_Box()
		{
		}

		public T_Item_Material_Box(int ID, int _index, string _str_ID, int _pdf, int _item_ID)
		{
			this.ID = ID;
			this._index = _index;
			this._str_ID = _str_ID;
			this._pdf = _pdf;
			this._item_ID = _item_ID;
		}

		public int GetAssetID()
		{
			return ID;
		}

		public int GetCode()
		{
			// GetCode returns 0 for every row.
			return 0;
		}

		public int GetIndex()
		{
			return _index;
		}
	}
}
