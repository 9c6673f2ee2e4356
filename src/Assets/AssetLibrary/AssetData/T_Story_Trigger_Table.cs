/*
 * Holds one row of story trigger data: chapter, sub and next indices, a delay time, a font size,
 * and string fields for scene condition, action type, resource names, two parameters, effects and
 * UI control. It implements IAssetData like the chapter reward row, returning ID, _index and a
 * constant 0 code.
 */
namespace GameAsset
{
	public class T_Story_Trigger_Table : IAssetData
	{
		public int ID;
		public int _index;
		public int _chapter_index;
		public int _sub_index;
		public int _next_index;
		public int _delay_time;
		public string _scene_condition;
		public string _action_type;
		public string _bg_res_name;
		public string _res_name;
		public string _param_1;
		public string _param_2;
		public string _scene_effect;
		public string _bg_effect;
		public string _ui_control;
		public int _font_size;

		/// <summary>
		/// Defaults every string to string.Empty and every int to 0, so no field starts out null.
		/// </summary>
		public T_Story_Trigger_Table()
		{
			this.ID = 0;
			this._index = 0;
			this._chapter_index = 0;
			this._sub_index = 0;
			this._next_index = 0;
			this._delay_time = 0;
			this._scene_condition = string.Empty;
			this._action_type = string.Empty;
			this._bg_res_name = string.Empty;
			this._res_name = string.Empty;
			this._param_1 = string.Empty;
			this._param_2 = string.Empty;
			this._scene_effect = string.Empty;
			this._bg_effect = string.Empty;
			this._ui_control = string.Empty;
			this._font_size = 0;
		}

		/// <summary>
		/// Assigns each argument to its matching field in declaration order without validation, so
		/// null strings and out-of-range numbers are stored as given.
		/// </summary>
		public T_Story_Trigger_Table(int ID, int _index, int _chapter_index, int _sub_index, int _next_index, int _delay_time, string _scene_condition, string _action_type, string _bg_res_name, string _res_name, string _param_1, string _param_2, string _scene_effect, string _bg_effect, string _ui_control, int _font_size)
		{
			this.ID = ID;
			this._index = _index;
			this._chapter_index = _chapter_index;
			this._sub_index = _sub_index;
			this._next_index = _next_index;
			this._delay_time = _delay_time;
			this._scene_condition = _scene_condition;
			this._action_type = _action_type;
			this._bg_res_name = _bg_res_name;
			this._res_name = _res_name;
			this._param_1 = _param_1;
			this._param_2 = _param_2;
			this._scene_effect = _scene_effect;
			this._bg_effect = _bg_effect;
			this._ui_control = _ui_control;
			this._font_size = _font_size;
		}

		public int GetAssetID()
		{
			return ID;
		}

		public int GetCode()
		{
			// Returns 0 for every instance, regardless of the trigger fields.
			return 0;
		}

		/// <summary>
		/// Returns _index, which is distinct from the ID returned by GetAssetID and from
		/// _chapter_index, _sub_index and _next_index.
		/// </summary>
		public int GetIndex()
		{
			return _index;
		}
	}
}
