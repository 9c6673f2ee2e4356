/*
 * Holds one common character record in public fields, zeroed by default or set all at once, and
 * reports ID and _index through IAssetData; GetCode always returns 0.
 */
namespace GameAsset
{
	public class T_Character_Common : IAssetData
	{
		public int ID ;
		public string _strID ;
		public int _index ;
		public float _value ;
		public T_Character_Common()
		{
			ID = 0;
			_strID = string.Empty;
			_index = 0;
			_value = 0f;
		}
		public T_Character_Common
		( 
			 int ID ,  string _strID ,  int _index ,  float _value 
		) 
		{
			this.ID = ID ;
			this._strID = _strID ;
			this._index = _index ;
			this._value = _value ;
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
