/*
 * Defines a plain data row for an extra dungeon stage, with integer and string columns and no
 * behaviour beyond the three IAssetData getters. The row takes its asset ID from ID and its index
 * from _index, and reports a constant code of 0. The default constructor fills every column with 0
 * or string.Empty. The full constructor copies 26 values in declaration order.
 */
using UnityEngine;

namespace GameAsset
{
    /// <summary>
    /// Every field is public and mutable, so any code holding a row can change it after
    /// registration.
    /// </summary>
    public class T_Field_Extra_Dungeon_Info : IAssetData
    {
        public int ID;
        public int _index;
        /// <summary>
        /// The box references and the reward fields are all stored as strings, so no parsing or
        /// checking happens in this class.
        /// </summary>
        public string _stage_box_ID;
        public string _map_object_box_ID;
        /// <summary>
        /// Each min and max pair is stored as given, and nothing checks that the min is not greater
        /// than the max.
        /// </summary>
        public int _map_object_min;
        public int _map_object_max;
        public string _monster_box_ID;
        public string _boss_box_ID;
        /// <summary>
        /// The _pct columns are plain ints with no range check.
        /// </summary>
        public int _boss_pct;
        public int _monster_min;
        public int _monster_max;
        public int _mart_appearance_pct;
        public string _mart_str_ID;
        public int _zone;
        public int _stage_number;
        public string _tomb_str_ID;
        public int _tomb_count;
        /// <summary>
        /// There are three reward slots, each made of a type, a string ID and a value. All three
        /// are strings, including the value, so a consumer must convert it itself.
        /// </summary>
        public string _sc_reward_type_1;
        public string _sc_reward_strID_1;
        public string _sc_reward_value_1;
        public string _sc_reward_type_2;
        public string _sc_reward_strID_2;
        public string _sc_reward_value_2;
        public string _sc_reward_type_3;
        public string _sc_reward_strID_3;
        public string _sc_reward_value_3;

        /// <summary>
        /// The default constructor sets every string to string.Empty rather than leaving it null,
        /// so a row built this way can be read without null checks.
        /// </summary>
        public T_Field_Extra_Dungeon_Info()
        {
            ID = 0;
            _index = 0;
            _stage_box_ID = string.Empty;
            _map_object_box_ID = string.Empty;
            _map_object_min = 0;
            _map_object_max = 0;
            _monster_box_ID = string.Empty;
            _boss_box_ID = string.Empty;
            _boss_pct = 0;
            _monster_min = 0;
            _monster_max = 0;
            _mart_appearance_pct = 0;
            _mart_str_ID = string.Empty;
            _zone = 0;
            _stage_number = 0;
            _tomb_str_ID = string.Empty;
            _tomb_count = 0;
            _sc_reward_type_1 = string.Empty;
            _sc_reward_strID_1 = string.Empty;
            _sc_reward_value_1 = string.Empty;
            _sc_reward_type_2 = string.Empty;
            _sc_reward_strID_2 = string.Empty;
            _sc_reward_value_2 = string.Empty;
            _sc_reward_type_3 = string.Empty;
            _sc_reward_strID_3 = string.Empty;
            _sc_reward_value_3 = string.Empty;
        }

        /// <summary>
        /// Each parameter shadows a field of the same name, which is why every assignment needs
        /// "this.". The order of the 26 parameters must match this signature exactly, because many
        /// neighbouring parameters share a type and a swap would compile without error.
        /// </summary>
        public T_Field_Extra_Dungeon_Info(int ID, int _index, string _stage_box_ID, string _map_object_box_ID, int _map_object_min, int _map_object_max, string _monster_box_ID, string _boss_box_ID, int _boss_pct, int _monster_min, int _monster_max, int _mart_appearance_pct, string _mart_str_ID, int _zone, int _stage_number, string _tomb_str_ID, int _tomb_count, string _sc_reward_type_1, string _sc_reward_strID_1, string _sc_reward_value_1, string _sc_reward_type_2, string _sc_reward_strID_2, string _sc_reward_value_2, string _sc_reward_type_3, string _sc_reward_strID_3, string _sc_reward_value_3)
        {
            this.ID = ID;
            this._index = _index;
            this._stage_box_ID = _stage_box_ID;
            this._map_object_box_ID = _map_object_box_ID;
            this._map_object_min = _map_object_min;
            this._map_object_max = _map_object_max;
            this._monster_box_ID = _monster_box_ID;
            this._boss_box_ID = _boss_box_ID;
            this._boss_pct = _boss_pct;
            this._monster_min = _monster_min;
            this._monster_max = _monster_max;
            this._mart_appearance_pct = _mart_appearance_pct;
            this._mart_str_ID = _mart_str_ID;
            this._zone = _zone;
            this._stage_number = _stage_number;
            this._tomb_str_ID = _tomb_str_ID;
            this._tomb_count = _tomb_count;
            this._sc_reward_type_1 = _sc_reward_type_1;
            this._sc_reward_strID_1 = _sc_reward_strID_1;
            this._sc_reward_value_1 = _sc_reward_value_1;
            this._sc_reward_type_2 = _sc_reward_type_2;
            this._sc_reward_strID_2 = _sc_reward_strID_2;
            this._sc_reward_value_2 = _sc_reward_value_2;
            this._sc_reward_type_3 = _sc_reward_type_3;
            this._sc_reward_strID_3 = _sc_reward_strID_3;
            this._sc_reward_value_3 = _sc_reward_value_3;
        }

        public int GetAssetID()
        {
            return ID;
        }

        /// <summary>
        /// Always returns 0, the same constant the box helper passes as the code argument to Add.
        /// </summary>
        public int GetCode()
        {
            return 0;
        }

        /// <summary>
        /// Returns the stored _index as it is, with no link to ID enforced here.
        /// </summary>
        public int GetIndex()
        {
            return _index;
        }
    }
}
