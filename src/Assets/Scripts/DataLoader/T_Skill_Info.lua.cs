/*
 * Holds one row of skill data: an integer ID, a short index, string keys for resource, option,
 * damage, target, status and type, and integer range, cooldown and MP values. It also holds two
 * groups of float effect and stat numbers, each with a bonus stat type. Instances start blank
 * through the parameterless constructor or are filled in one call through the 24-argument
 * constructor. GetAssetID, GetIndex and GetCode report ID, _index widened to int, and 0.
 */
using UnityEngine;

namespace GameAsset
{
	///<summary>
	/// T_Skill_Info
	///</summary>
	public class T_Skill_Info : IAssetData
	{
		public int ID;
		/// <summary>
		/// Declared short, unlike _index in the shop rows, so values are limited to -32768 through
		/// 32767, and callers of the full constructor must pass a short.
		/// </summary>
		public short _index;
		public string _res_name;
		public string _skill_option;
		public string _damage_type;
		public int _is_active;
		public string _skill_target;
		public int _skill_range;
		public int _cool_time;
		public int _need_MP_base;
		public int _need_MP_factor;
		/// <summary>
		/// Group 1. The _2 fields repeat the same five-field shape of two floats, a string and two
		/// more floats.
		/// </summary>
		public float _effect_base_1;
		public float _effect_factor_1;
		public string _bonus_stat_type_1;
		public float _stat_base_1;
		public float _stat_factor_1;
		public float _effect_base_2;
		public float _effect_factor_2;
		public string _bonus_stat_type_2;
		public float _stat_base_2;
		public float _stat_factor_2;
		public int _skill_grade;
		public string _status_type;
		public string _skill_type;

		public T_Skill_Info()
		{
			ID = 0;
			_index = 0;
			_res_name = string.Empty;
			_skill_option = string.Empty;
			_damage_type = string.Empty;
			_is_active = 0;
			_skill_target = string.Empty;
			_skill_range = 0;
			_cool_time = 0;
			_need_MP_base = 0;
			_need_MP_factor = 0;
			_effect_base_1 = 0f;
			_effect_factor_1 = 0f;
			_bonus_stat_type_1 = string.Empty;
			_stat_base_1 = 0f;
			_stat_factor_1 = 0f;
			_effect_base_2 = 0f;
			_effect_factor_2 = 0f;
			_bonus_stat_type_2 = string.Empty;
			_stat_base_2 = 0f;
			_stat_factor_2 = 0f;
			_skill_grade = 0;
			_status_type = string.Empty;
			_skill_type = string.Empty;
		}

		/// <summary>
		/// Stores each argument as given. Runs such as _effect_base_1 and _effect_factor_1 are
		/// adjacent parameters of the same type, so arguments passed swapped compile silently.
		/// </summary>
		public T_Skill_Info(int ID, short _index, string _res_name, string _skill_option, string _damage_type, int _is_active, string _skill_target, int _skill_range, int _cool_time, int _need_MP_base, int _need_MP_factor, float _effect_base_1, float _effect_factor_1, string _bonus_stat_type_1, float _stat_base_1, float _stat_factor_1, float _effect_base_2, float _effect_factor_2, string _bonus_stat_type_2, float _stat_base_2, float _stat_factor_2, int _skill_grade, string _status_type, string _skill_type)
		{
			this.ID = ID;
			this._index = _index;
			this._res_name = _res_name;
			this._skill_option = _skill_option;
			this._damage_type = _damage_type;
			this._is_active = _is_active;
			this._skill_target = _skill_target;
			this._skill_range = _skill_range;
			this._cool_time = _cool_time;
			this._need_MP_base = _need_MP_base;
			this._need_MP_factor = _need_MP_factor;
			this._effect_base_1 = _effect_base_1;
			this._effect_factor_1 = _effect_factor_1;
			this._bonus_stat_type_1 = _bonus_stat_type_1;
			this._stat_base_1 = _stat_base_1;
			this._stat_factor_1 = _stat_factor_1;
			this._effect_base_2 = _effect_base_2;
			this._effect_factor_2 = _effect_factor_2;
			this._bonus_stat_type_2 = _bonus_stat_type_2;
			this._stat_base_2 = _stat_base_2;
			this._stat_factor_2 = _stat_factor_2;
			this._skill_grade = _skill_grade;
			this._status_type = _status_type;
			this._skill_type = _skill_type;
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
