/*
 * Holds one row of field-monster data as plain public fields: identity, combat stats, three skill
 * slots, experience, four reward slots and a resource name. An instance is built either empty by
 * the parameterless constructor or fully by the constructor that takes every field in declaration
 * order. Three getters then expose ID, _index and a fixed code of 0. Nothing here checks or
 * converts values, so each field holds exactly what was assigned.
 */
using UnityEngine;

namespace GameAsset
{
	public class T_Field_Monster : IAssetData
{
	/// <summary>
	/// ID and _index are separate values: GetAssetID returns ID while GetIndex returns _index, so
	/// setting one never changes the other.
	/// </summary>
	public int ID;
	public int _index;
	public int _is_boss;
	public int _attack_range;
	public int _encounter_range;
	public int _help_range;
	public int _lv;
	public int _hp;
	public int _mp;
	public int _str;
	public int _agi;
	public int _int;
	public int _atk;
	public int _def;
	public int _accuracy;
	public int _evasion;
	public int _critical;
	public int _magicdef;
	public int _critical_damage;
	public int _movement_index;
	public int _skill1_ID;
	public int _skill1_lv;
	public int _skill2_ID;
	public int _skill2_lv;
	public int _skill3_ID;
	public int _skill3_lv;
	public int _acq_exp;
	/// <summary>
	/// Each reward slot is four fields grouped by name: a drop value, a type string, a string ID
	/// and an amount. The _ok_reward group follows the same pattern as slots 1 to 3.
	/// </summary>
	public int _reward1_drop_permil;
	public string _reward1_type;
	public string _reward1_strID;
	public int _reward1_value;
	public int _reward2_drop_permil;
	public string _reward2_type;
	public string _reward2_strID;
	public int _reward2_value;
	public int _reward3_drop_permil;
	public string _reward3_type;
	public string _reward3_strID;
	public int _reward3_value;
	public int _ok_reward_drop_permil;
	public string _ok_reward_type;
	public string _ok_reward_strID;
	public int _ok_reward_value;
	public string _res_name;
	/// <summary>
	/// Sets every int to 0 and every string to string.Empty, so a default instance holds no null
	/// string and GetAssetID and GetIndex both return 0.
	/// </summary>
	public T_Field_Monster () 
	{
		ID = 0;
		_index = 0;
		_is_boss = 0;
		_attack_range = 0;
		_encounter_range = 0;
		_help_range = 0;
		_lv = 0;
		_hp = 0;
		_mp = 0;
		_str = 0;
		_agi = 0;
		_int = 0;
		_atk = 0;
		_def = 0;
		_accuracy = 0;
		_evasion = 0;
		_critical = 0;
		_magicdef = 0;
		_critical_damage = 0;
		_movement_index = 0;
		_skill1_ID = 0;
		_skill1_lv = 0;
		_skill2_ID = 0;
		_skill2_lv = 0;
		_skill3_ID = 0;
		_skill3_lv = 0;
		_acq_exp = 0;
		_reward1_drop_permil = 0;
		_reward1_type = string.Empty;
		_reward1_strID = string.Empty;
		_reward1_value = 0;
		_reward2_drop_permil = 0;
		_reward2_type = string.Empty;
		_reward2_strID = string.Empty;
		_reward2_value = 0;
		_reward3_drop_permil = 0;
		_reward3_type = string.Empty;
		_reward3_strID = string.Empty;
		_reward3_value = 0;
		_ok_reward_drop_permil = 0;
		_ok_reward_type = string.Empty;
		_ok_reward_strID = string.Empty;
		_ok_reward_value = 0;
		_res_name = string.Empty;
	}
	/// <summary>
	/// All arguments are positional, in the same order as the field declarations. Many adjacent
	/// parameters share a type, so swapping two ints or two strings still compiles. Strings are
	/// stored as given, so a null argument stays null, unlike with the parameterless constructor.
	/// </summary>
	public T_Field_Monster(int ID, int _index, int _is_boss, int _attack_range, int _encounter_range, int _help_range, int _lv, int _hp, int _mp, int _str, int _agi, int _int, int _atk, int _def, int _accuracy, int _evasion, int _critical, int _magicdef, int _critical_damage, int _movement_index, int _skill1_ID, int _skill1_lv, int _skill2_ID, int _skill2_lv, int _skill3_ID, int _skill3_lv, int _acq_exp, int _reward1_drop_permil, string _reward1_type, string _reward1_strID, int _reward1_value, int _reward2_drop_permil, string _reward2_type, string _reward2_strID, int _reward2_value, int _reward3_drop_permil, string _reward3_type, string _reward3_strID, int _reward3_value, int _ok_reward_drop_permil, string _ok_reward_type, string _ok_reward_strID, int _ok_reward_value, string _res_name) 
	{
		this.ID = ID;
		this._index = _index;
		this._is_boss = _is_boss;
		this._attack_range = _attack_range;
		this._encounter_range = _encounter_range;
		this._help_range = _help_range;
		this._lv = _lv;
		this._hp = _hp;
		this._mp = _mp;
		this._str = _str;
		this._agi = _agi;
		this._int = _int;
		this._atk = _atk;
		this._def = _def;
		this._accuracy = _accuracy;
		this._evasion = _evasion;
		this._critical = _critical;
		this._magicdef = _magicdef;
		this._critical_damage = _critical_damage;
		this._movement_index = _movement_index;
		this._skill1_ID = _skill1_ID;
		this._skill1_lv = _skill1_lv;
		this._skill2_ID = _skill2_ID;
		this._skill2_lv = _skill2_lv;
		this._skill3_ID = _skill3_ID;
		this._skill3_lv = _skill3_lv;
		this._acq_exp = _acq_exp;
		this._reward1_drop_permil = _reward1_drop_permil;
		this._reward1_type = _reward1_type;
		this._reward1_strID = _reward1_strID;
		this._reward1_value = _reward1_value;
		this._reward2_drop_permil = _reward2_drop_permil;
		this._reward2_type = _reward2_type;
		this._reward2_strID = _reward2_strID;
		this._reward2_value = _reward2_value;
		this._reward3_drop_permil = _reward3_drop_permil;
		this._reward3_type = _reward3_type;
		this._reward3_strID = _reward3_strID;
		this._reward3_value = _reward3_value;
		this._ok_reward_drop_permil = _ok_reward_drop_permil;
		this._ok_reward_type = _ok_reward_type;
		this._ok_reward_strID = _ok_reward_strID;
		this._ok_reward_value = _ok_reward_value;
		this._res_name = _res_name;
	}
		public int GetAssetID()
		{
			return ID;
		}
		public int GetCode()
		{
			// Returns 0 for every instance, whatever its fields hold.
			return 0;
		}
	public int GetIndex()
	{
		return _index;
	}
}
}
