/*
 * Row type for the character awakening table: a grade and a job type, and a need given as type,
 * string ID and value plus gold, with its helper.
 */
namespace GameAsset
{
    public class T_Character_Awakening : IAssetData
    {
        public int ID;
        public int _character_grade;
        public string _character_job_type;
        public string _need_type;
        public string _need_strID;
        public int _need_value;
        public int _need_gold;

        public T_Character_Awakening()
        {
            this.ID = 0;
            this._character_grade = 0;
            this._character_job_type = string.Empty;
            this._need_type = string.Empty;
            this._need_strID = string.Empty;
            this._need_value = 0;
            this._need_gold = 0;
        }

        public int GetAssetID()
        {
            return ID;
        }
        /// <summary>
        /// No code or index column exists, so GetCode and GetIndex both return 0.
        /// </summary>
        public int GetCode()
        {
            return 0;
        }
        public int GetIndex()
        {
            return 0;
        }
    }

    public class T_Character_Awakening_Helper : AssetHelper<T_Character_Awakening>, IAssetHelper
    {
    }
}
