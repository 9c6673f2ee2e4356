/*
 * Holds one per-character friendship row: the character's numeric and string IDs, a job ID, and
 * five numbered string/value pairs, plus the ID and index reported through IAssetData. One
 * constructor zeroes or empties every field, and the other copies each argument into the field of
 * the same name.
 */
namespace GameAsset
{
    public class T_Character_Friendship_Character_Data : IAssetData
    {
        public int ID;
        public int _index;
        public int _character_ID;
        public string _character_strID;
        public int _job_ID;
        /// <summary>
        /// Five fixed slots, numbered 1 to 5, each pair a string key with an integer value. Adding
        /// a sixth needs a new field pair and new constructor parameters.
        /// </summary>
        public string _friendship_1_strID;
        public int _friendship_1_value;
        public string _friendship_2_strID;
        public int _friendship_2_value;
        public string _friendship_3_strID;
        public int _friendship_3_value;
        public string _friendship_4_strID;
        public int _friendship_4_value;
        public string _friendship_5_strID;
        public int _friendship_5_value;

        public T_Character_Friendship_Character_Data()
        {
            ID = 0;
            _index = 0;
            _character_ID = 0;
            _character_strID = string.Empty;
            _job_ID = 0;
            // Strings start as string.Empty rather than null, so a default-built row has no null
            // keys.
            _friendship_1_strID = string.Empty;
            _friendship_1_value = 0;
            _friendship_2_strID = string.Empty;
            _friendship_2_value = 0;
            _friendship_3_strID = string.Empty;
            _friendship_3_value = 0;
            _friendship_4_strID = string.Empty;
            _friendship_4_value = 0;
            _friendship_5_strID = string.Empty;
            _friendship_5_value = 0;
        }
        /// <summary>
        /// Takes all fifteen values by position, with each slot's key followed by its value.
        /// </summary>
        public T_Character_Friendship_Character_Data(int ID, int _index, int _character_ID, string _character_strID, int _job_ID, string _friendship_1_strID, int _friendship_1_value, string _friendship_2_strID, int _friendship_2_value, string _friendship_3_strID, int _friendship_3_value, string _friendship_4_strID, int _friendship_4_value, string _friendship_5_strID, int _friendship_5_value)
        {
            this.ID = ID;
            this._index = _index;
            this._character_ID = _character_ID;
            this._character_strID = _character_strID;
            this._job_ID = _job_ID;
            this._friendship_1_strID = _friendship_1_strID;
            this._friendship_1_value = _friendship_1_value;
            this._friendship_2_strID = _friendship_2_strID;
            this._friendship_2_value = _friendship_2_value;
            this._friendship_3_strID = _friendship_3_strID;
            this._friendship_3_value = _friendship_3_value;
            this._friendship_4_strID = _friendship_4_strID;
            this._friendship_4_value = _friendship_4_value;
            this._friendship_5_strID = _friendship_5_strID;
            this._friendship_5_value = _friendship_5_value;
        }

        public int GetAssetID() { return ID; }
        /// <summary>
        /// Returns the constant 0 for every row.
        /// </summary>
        public int GetCode() { return 0; }
        public int GetIndex() { return _index; }
    }
}
