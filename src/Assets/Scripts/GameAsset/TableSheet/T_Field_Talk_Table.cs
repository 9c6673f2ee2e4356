/*
 * Defines the field talk table record and a helper that registers thirty default talk rows. Each
 * T_Field_Talk_Table row pairs a trigger with up to four lines. The trigger is made of a condition
 * type name, a threshold value, a minimum party size and separate normal and battle occurrence
 * values. Each line is given as a speaker slot and an emoticon name. The helper constructs each
 * record in RegistData and passes it to the inherited Add keyed by ID and index, and the explicit
 * IAssetHelper members pass JSON reads and writes on to the inherited AssetHelper methods.
 */
using UnityEngine;

namespace GameAsset {
	/// <summary>
	/// 대화 테이블 데이터
	/// </summary>
	public class T_Field_Talk_Table : IAssetData
	{
		public int ID;	//<@ 아이디
		public int _index;	//<@ 인덱스
		/// <summary>
		/// Set to 1 on six default rows (indexes 3, 5, 7, 9, 11 and 15) and 0 on all the others.
		/// </summary>
		public int _is_essential;	//<@ 발생하자마자 처리되는 조건
		/// <summary>
		/// Rows 1 to 25 use 400 here and 0 in _pdf_battle; rows 26 to 30 swap that to 0 and 2000.
		/// Every default row is therefore non-zero in exactly one of the two columns.
		/// </summary>
		public int _pdf_normal;	//<@ 컨디션 일치시 대화 발생확률
		public int _pdf_battle;	//<@ 컨디션 일치시 대화 발생확률(전투)
		/// <summary>
		/// In every default row, the highest MEMBER_n named in a talk slot is no greater than this
		/// value; e.g. row 4 requires 4 and uses MEMBER_4, and row 15 requires 1 and uses only
		/// MEMBER_1. Keep this relation when editing rows.
		/// </summary>
		public int _min_pMember;	//<@ 최소 파티원 수
		/// <summary>
		/// Each default value is one of the condition names that T_Field_Talk_Common also registers
		/// as _strID keys, e.g. LEADER_HP or NEAREST_OBJECT.
		/// </summary>
		public string _condition_type;	//<@ 대화 발생 조건
		public int _condition_value;	//<@ 대화 발생 조건 수치
		/// <summary>
		/// Speaker slots hold MEMBER_1 to MEMBER_4. An unused talk slot has both its target and its
		/// emoticon set to string.Empty, and the default rows fill slots from talk1 upward with no
		/// gaps.
		/// </summary>
		public string _talk1_target;	//<@ 대화1 누가 말함
		public string _talk1_emoticon;	//<@ 대화1 말줄임줄 이모션
		public string _talk2_target;	//<@ 대화2 누가 말함
		public string _talk2_emoticon;	//<@ 대화2 말줄임줄 이모션
		public string _talk3_target;	//<@ 대화3 누가 말함
		public string _talk3_emoticon;	//<@ 대화3 말줄임줄 이모션
		/// <summary>
		/// No default row fills talk4; every row leaves both of its fields empty.
		/// </summary>
		public string _talk4_target;	//<@ 대화4 누가 말함
		public string _talk4_emoticon;	//<@ 대화4 말줄임줄 이모션


		//생성자
		public T_Field_Talk_Table(){
			//<@ Default parameter
			ID = 0;
			_index = 0;
			_is_essential = 0;
			_pdf_normal = 0;
			_pdf_battle = 0;
			_min_pMember = 0;
			_condition_type = string.Empty;
			_condition_value = 0;
			_talk1_target = string.Empty;
			_talk1_emoticon = string.Empty;
			_talk2_target = string.Empty;
			_talk2_emoticon = string.Empty;
			_talk3_target = string.Empty;
			_talk3_emoticon = string.Empty;
			_talk4_target = string.Empty;
			_talk4_emoticon = string.Empty;
		}
		/// <summary>
		/// Takes all sixteen values by position in field order, so swapping two adjacent string
		/// arguments, such as a target and its emoticon, still compiles.
		/// </summary>
		public T_Field_Talk_Table( int ID, int _index, int _is_essential, int _pdf_normal, int _pdf_battle, int _min_pMember, string _condition_type, int _condition_value, string _talk1_target, string _talk1_emoticon, string _talk2_target, string _talk2_emoticon, string _talk3_target, string _talk3_emoticon, string _talk4_target, string _talk4_emoticon )
		{
			this.ID = ID;
			this._index = _index;
			this._is_essential = _is_essential;
			this._pdf_normal = _pdf_normal;
			this._pdf_battle = _pdf_battle;
			this._min_pMember = _min_pMember;
			this._condition_type = _condition_type;
			this._condition_value = _condition_value;
			this._talk1_target = _talk1_target;
			this._talk1_emoticon = _talk1_emoticon;
			this._talk2_target = _talk2_target;
			this._talk2_emoticon = _talk2_emoticon;
			this._talk3_target = _talk3_target;
			this._talk3_emoticon = _talk3_emoticon;
			this._talk4_target = _talk4_target;
			this._talk4_emoticon = _talk4_emoticon;
		}


		public int GetAssetID()
		{
			return this.ID;
		}

		public int GetCode()
		{
			return 0;
		}
		public int GetIndex()
		{
			return this._index;
		}
	}

	public class T_Field_Talk_Table_Helper : AssetHelper< T_Field_Talk_Table >, IAssetHelper
	{
		public T_Field_Talk_Table_Helper()
		{
		}

		/// <summary>
		/// Parameter order must match the constructor exactly, since both take the same sixteen
		/// values by position; returns Add's bool, which RegistryDefaultData ignores.
		/// </summary>
		public bool RegistData( int ID, int _index, int _is_essential, int _pdf_normal, int _pdf_battle, int _min_pMember, string _condition_type, int _condition_value, string _talk1_target, string _talk1_emoticon, string _talk2_target, string _talk2_emoticon, string _talk3_target, string _talk3_emoticon, string _talk4_target, string _talk4_emoticon    )
		{
			T_Field_Talk_Table myRegist = new T_Field_Talk_Table( ID, _index, _is_essential, _pdf_normal, _pdf_battle, _min_pMember, _condition_type, _condition_value, _talk1_target, _talk1_emoticon, _talk2_target, _talk2_emoticon, _talk3_target, _talk3_emoticon, _talk4_target, _talk4_emoticon );
			return Add( ID, 0, _index, myRegist );
		}
		
		/// <summary>
		/// IDs run from 417001 to 417030, with index = ID minus 417000. Several rows share one
		/// condition and value; e.g. rows 16 to 30 all use LEADER_HP with 100 and differ only in
		/// party size, occurrence values and lines.
		/// </summary>
		override public void RegistryDefaultData()
		{
			RegistData( 417001	, 1, 0, 400, 0, 2, "COUNT_POTION", 1, "MEMBER_1", "emo_headache_loop", "MEMBER_2", "emo_anger_loop", string.Empty, string.Empty, string.Empty, string.Empty );
			RegistData( 417002	, 2, 0, 400, 0, 3, "COUNT_POTION", 1, "MEMBER_1", "emo_headache_loop", "MEMBER_3", "emo_fun_loop", "MEMBER_1", "emo_sad", string.Empty, string.Empty );
			RegistData( 417003	, 3, 1, 400, 0, 2, "LEADER_HP", 25, "MEMBER_1", "emo_sad", "MEMBER_2", "emo_heart_loop", string.Empty, string.Empty, string.Empty, string.Empty );
			RegistData( 417004	, 4, 0, 400, 0, 4, "LEADER_HP", 20, "MEMBER_1", "emo_sad", "MEMBER_4", "emo_laugh_loop", "MEMBER_3", "emo_laugh_loop", string.Empty, string.Empty );
			RegistData( 417005	, 5, 1, 400, 0, 2, "LEADER_MP", 25, "MEMBER_2", "emo_frustration_loop", "MEMBER_1", "emo_sad", string.Empty, string.Empty, string.Empty, string.Empty );
			RegistData( 417006	, 6, 0, 400, 0, 3, "LEADER_MP", 20, "MEMBER_1", "emo_frustration_loop", "MEMBER_3", "emo_fright", string.Empty, string.Empty, string.Empty, string.Empty );
			RegistData( 417007	, 7, 1, 400, 0, 2, "LEADER_THIRST", 50, "MEMBER_1", "emo_sad", "MEMBER_2", "emo_question_loop", "MEMBER_1", "emo_headache_loop", string.Empty, string.Empty );
			RegistData( 417008	, 8, 0, 400, 0, 3, "LEADER_THIRST", 50, "MEMBER_1", "emo_sad", "MEMBER_3", "emo_notice_loop", string.Empty, string.Empty, string.Empty, string.Empty );
			RegistData( 417009	, 9, 1, 400, 0, 2, "COUNT_FEATHER", 0, "MEMBER_2", "emo_notice_loop", "MEMBER_1", "emo_question_loop", "MEMBER_2", "emo_frustration_loop", string.Empty, string.Empty );
			RegistData( 417010	, 10, 0, 400, 0, 4, "COUNT_FEATHER", 0, "MEMBER_4", "emo_sad", "MEMBER_2", "emo_frustration_loop", "MEMBER_3", "emo_notice_loop", string.Empty, string.Empty );
			RegistData( 417011	, 11, 1, 400, 0, 2, "LEADER_SPOINT", 1, "MEMBER_1", "emo_notice_loop", "MEMBER_2", "emo_sweat", string.Empty, string.Empty, string.Empty, string.Empty );
			RegistData( 417012	, 12, 0, 400, 0, 4, "LEADER_SPOINT", 1, "MEMBER_2", "emo_question_loop", "MEMBER_1", "emo_question_loop", string.Empty, string.Empty, string.Empty, string.Empty );
			RegistData( 417013	, 13, 0, 400, 0, 3, "NEAREST_OBJECT", 1, "MEMBER_1", "emo_laugh_loop", "MEMBER_2", "emo_question_loop", "MEMBER_3", "emo_fun_loop", string.Empty, string.Empty );
			RegistData( 417014	, 14, 0, 400, 0, 3, "NEAREST_OBJECT", 1, "MEMBER_2", "emo_notice_loop", "MEMBER_1", "emo_laugh_loop", string.Empty, string.Empty, string.Empty, string.Empty );
			// The only DISTANCE_EXIT row, and one of the rows with a single speaker and a minimum
			// party size of 1.
			RegistData( 417015	, 15, 1, 400, 0, 1, "DISTANCE_EXIT", 12, "MEMBER_1", "emo_question_loop", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty );
			RegistData( 417016	, 16, 0, 400, 0, 1, "LEADER_HP", 100, "MEMBER_1", "emo_irritation_loop", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty );
			RegistData( 417017	, 17, 0, 400, 0, 2, "LEADER_HP", 100, "MEMBER_1", "emo_laugh_loop", "MEMBER_2", "emo_question_loop", "MEMBER_1", "emo_irritation_loop", string.Empty, string.Empty );
			RegistData( 417018	, 18, 0, 400, 0, 3, "LEADER_HP", 100, "MEMBER_1", "emo_notice_loop", "MEMBER_3", "emo_fright", "MEMBER_1", "emo_sweat", string.Empty, string.Empty );
			RegistData( 417019	, 19, 0, 400, 0, 1, "LEADER_HP", 100, "MEMBER_1", "emo_notice_loop", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty );
			RegistData( 417020	, 20, 0, 400, 0, 2, "LEADER_HP", 100, "MEMBER_1", "emo_question_loop", "MEMBER_2", "emo_laugh_loop", string.Empty, string.Empty, string.Empty, string.Empty );
			RegistData( 417021	, 21, 0, 400, 0, 3, "LEADER_HP", 100, "MEMBER_1", "emo_notice_loop", "MEMBER_2", "emo_frustration_loop", "MEMBER_3", "emo_sad", string.Empty, string.Empty );
			RegistData( 417022	, 22, 0, 400, 0, 3, "LEADER_HP", 100, "MEMBER_1", "emo_fun_loop", "MEMBER_3", "emo_irritation_loop", string.Empty, string.Empty, string.Empty, string.Empty );
			RegistData( 417023	, 23, 0, 400, 0, 2, "LEADER_HP", 100, "MEMBER_2", "emo_notice_loop", "MEMBER_1", "emo_sweat", "MEMBER_2", "emo_irritation_loop", string.Empty, string.Empty );
			RegistData( 417024	, 24, 0, 400, 0, 3, "LEADER_HP", 100, "MEMBER_3", "emo_headache_loop", "MEMBER_2", "emo_sweat", string.Empty, string.Empty, string.Empty, string.Empty );
			RegistData( 417025	, 25, 0, 400, 0, 2, "LEADER_HP", 100, "MEMBER_2", "emo_question_loop", "MEMBER_1", "emo_sweat", string.Empty, string.Empty, string.Empty, string.Empty );
			// First of the five battle-only rows, with _pdf_normal 0 and _pdf_battle 2000.
			RegistData( 417026	, 26, 0, 0, 2000, 1, "LEADER_HP", 100, "MEMBER_1", "emo_anger_loop", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty );
			RegistData( 417027	, 27, 0, 0, 2000, 1, "LEADER_HP", 100, "MEMBER_1", "emo_sad", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty );
			RegistData( 417028	, 28, 0, 0, 2000, 1, "LEADER_HP", 100, "MEMBER_1", "emo_notice_loop", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty );
			RegistData( 417029	, 29, 0, 0, 2000, 1, "LEADER_HP", 100, "MEMBER_1", "emo_frustration_loop", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty );
			RegistData( 417030	, 30, 0, 0, 2000, 1, "LEADER_HP", 100, "MEMBER_1", "emo_sweat", string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty );
		}

		//read json data
		string IAssetHelper.GetJsonData(int assetID)
		{
			// Binds to the inherited AssetHelper method rather than recursing, because an explicit
			// interface member cannot be reached by its simple name.
			return GetJsonData(assetID);
		}

		//read json list
		string IAssetHelper.GetJsonList()
		{
			// Forwards to the inherited list reader unchanged.
			return GetJsonList();
		}

		//write json data
		bool IAssetHelper.SetJsonData(string jsonData)
		{
			// Returns the inherited writer's bool unchanged.
			return SetJsonData(jsonData);
		}

		//write json list
		int IAssetHelper.SetJsonList(string jsonListData)
		{
			// Returns the inherited SetJsonList int unchanged.
			return SetJsonList(jsonListData);
		}
	}//class
}//namespace GameAsset
