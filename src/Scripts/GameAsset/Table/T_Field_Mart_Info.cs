using System;

namespace GameAsset
{
	/// <summary>
	/// Field 상점 기본 정보 정의 테이블
	/// </summary>
	public class T_Field_Mart_Info : IAssetData
	{
		public int	ID								; // 중복을 허용하지 않는 키값 
		public string _strID							; // 중복을 허용하지 않는 STR 키값
		public int 	_index                          ; // 엑셀에서 관리하는 인덱스 
		public int 	_pdf                            ; // PDF Index 
		public string _mart_type                    ; // 상점타입
		public int  _mart_level	                    ; // 상점레벨 
		public string _mart_slot1_type              ; // 일반 판매 슬롯1 상점타입
		public int  _mart_slot1_pct	                ; // 일반 상점 슬롯1 발생확률 (%)
		public string _mart_slot2_type              ; // 일반 판매 슬롯2 상점타입
		public int  _mart_slot2_pct	                ; // 일반 상점 슬롯2 발생확률 (%)

		public T_Field_Mart_Info()
		{
			ID = 0;
			_strID = string.Empty;
			_index = 0;
			_pdf = 0;
			_mart_type = string.Empty;
			_mart_level = 0;
			_mart_slot1_type = string.Empty;
			_mart_slot1_pct = 0;
			_mart_slot2_type = string.Empty;
			_mart_slot2_pct = 0;
		}

		public T_Field_Mart_Info(int ID, string _strID, int _index, int _pdf, string _mart_type, int _mart_level, string _mart_slot1_type, int _mart_slot1_pct, string _mart_slot2_type, int _mart_slot2_pct)
		{
			this.ID = ID;
			this._strID = _strID;
			this._index = _index;
			this._pdf = _pdf;
			this._mart_type = _mart_type;
			this._mart_level = _mart_level;
			this._mart_slot1_type = _mart_slot1_type;
			this._mart_slot1_pct = _mart_slot1_pct;
			this._mart_slot2_type = _mart_slot2_type;
			this._mart_slot2_pct = _mart_slot2_pct;
		}


		public int GetAssetID() { return ID; }
		public int GetCode() { return 0; }
		public int GetIndex() { return _index; }
	}
}
