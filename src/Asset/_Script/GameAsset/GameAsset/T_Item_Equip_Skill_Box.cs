/*
 * Holds one equipment skill box record in public fields; the empty constructor sets every number
 * to zero and the string to empty, while the full constructor assigns each argument to its field.
 */
namespace GameAsset
{
	public class T_Item_Equip_Skill_Box : IAssetData
	{
		public int ID;
		public int _index;
		public string _strID;
		public int _skill_ID;
		public int _skill_level;
		public int _pdf;
		
		public T_Item_Equip_Skill_Box() 
		{
			ID = 0;
			_index = 0;
			_strID = string.Empty;
			_skill_ID = 0;
			_skill_level = 0;
			_pdf = 0;
		}
		
		public T_Item_Equip_Skill_Box(int ID, int _index, string _strID, int _skill_ID, int _skill_level, int _pdf) 
		{
			this.ID = ID;
			this._index = _index;
			this._strID = _strID;
			this._skill_ID = _skill_ID;
			this._skill_level = _skill_level;
			this._pdf = _pdf;
		}

		public int GetAssetID() {
			return ID;
		}

		/// <summary>
		/// Gives zero for every instance, so this value cannot tell records apart.
		/// </summary>
		public int GetCode() {
			return 0;	//지금은 Item쪽에 코드가 없음! 모두 0으로 통일.
		}

		public int GetIndex() {
			return _index;
		}
	}
}
