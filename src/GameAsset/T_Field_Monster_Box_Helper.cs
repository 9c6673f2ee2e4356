namespace GameAsset
{
	public partial class T_Field_Monster_Box_Helper : AssetHelper<T_Field_Monster_Box>, IAssetHelper
	{
		public T_Field_Monster_Box_Helper()
		{
		}
		/// <summary>
		/// Builds a T_Field_Monster_Box from the five values and returns the result of storing it.
		/// </summary>
		public bool RegistData(int ID,  int _index,  string _str_ID,  int _pdf,  int _monster_ID)
		{
			T_Field_Monster_Box asset = new T_Field_Monster_Box(ID, _index, _str_ID, _pdf, _monster_ID);

			// The second argument is fixed at 0, with ID and _index also passed as keys.
			return Add(ID, 0, _index, asset);
		}
	}
}
