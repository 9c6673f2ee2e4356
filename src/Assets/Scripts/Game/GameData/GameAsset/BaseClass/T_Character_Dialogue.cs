/*
 * Holds one character dialogue record in public fields: a string key, five integer _pdf values and
 * _decrease_cost_pct, all zeroed by default or set together by the full constructor.
 */
namespace GameAsset
{
	public class T_Character_Dialogue : IAssetData
	{
		public int ID ;
		public int _index ;
		public string _dialogue_str_ID ;
		public int _pdf_1 ;
		public int _pdf_2 ;
		public int _pdf_3 ;
		public int _pdf_4 ;
		public int _pdf_5 ;
		public int _decrease_cost_pct ;
		/// <summary>
		/// Starts the string field as string.Empty rather than null, so a default record carries no
		/// null references.
		/// </summary>
		public T_Character_Dialogue()
		{
			ID = 0;
			_index = 0;
			_dialogue_str_ID = string.Empty;
			_pdf_1 = 0;
			_pdf_2 = 0;
			_pdf_3 = 0;
			_pdf_4 = 0;
			_pdf_5 = 0;
			_decrease_cost_pct = 0;
		}
		public T_Character_Dialogue
		( 
			 int ID ,  int _index ,  string _dialogue_str_ID ,  int _pdf_1 ,  int _pdf_2 ,  int _pdf_3 ,  int _pdf_4 ,  int _pdf_5 ,  int _decrease_cost_pct 
		) 
		{
			this.ID = ID ;
			this._index = _index ;
			this._dialogue_str_ID = _dialogue_str_ID ;
			this._pdf_1 = _pdf_1 ;
			this._pdf_2 = _pdf_2 ;
			this._pdf_3 = _pdf_3 ;
			this._pdf_4 = _pdf_4 ;
			this._pdf_5 = _pdf_5 ;
			this._decrease_cost_pct = _decrease_cost_pct ;
		}
			
		public int GetAssetID()
		{
			return ID;
		}
		
		/// <summary>
		/// Always returns 0, so every dialogue record reports the same code whatever its fields
		/// hold.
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
}
