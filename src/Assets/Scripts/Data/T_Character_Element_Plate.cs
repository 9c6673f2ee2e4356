using UnityEngine;

namespace GameAsset
{
	/*
	침식체 배치 더미테이블
	Id : A Column Field
	_index : Asset index
	_plate_type : B Column Field
	_group_index : C Column Field
	_line_index : D Column Field
	_ele_index : E Column Field
	_ele_ID : F Column Field
	*/
	public class T_Character_Element_Plate : IAssetData
	{
		public int ID;
		public int _index;
		public string _plate_type;
		public int _group_index;
		public int _line_index;
		public int _ele_index;
		public int _ele_ID;

		public T_Character_Element_Plate()
		{
			ID = 0;
			_index = 0;
			_plate_type = string.Empty;
			_group_index = 0;
			_line_index = 0;
			_ele_index = 0;
			_ele_ID = 0;
		}

		public T_Character_Element_Plate(int ID, int _index, string _plate_type, int _group_index, int _line_index, int _ele_index, int _ele_ID)
		{
			this.ID = ID;
			this._index = _index;
			this._plate_type = _plate_type;
			this._group_index = _group_index;
			this._line_index = _line_index;
			this._ele_index = _ele_index;
			this._ele_ID = _ele_ID;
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
