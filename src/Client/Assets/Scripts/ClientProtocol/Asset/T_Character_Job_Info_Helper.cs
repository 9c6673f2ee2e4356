/*
 * Defines the job record. Each row holds a required level, equipment type keys for weapon, helmet,
 * armor and boots, _base_HP and _base_MP, a job skill with its level, critical damage, a sealed
 * flag and a job type string. Like the other asset records it implements IAssetData by reporting
 * ID as the asset ID, a fixed code of 0 and _index as the index. The parameterless constructor
 * zeroes every number and sets every string to string.Empty, while the full constructor copies
 * fourteen positional arguments with no checks.
 */
using System.Runtime.Serialization.Json;

namespace GameAsset
{
    public class T_Character_Job_Info : IAssetData
    {
        public int ID;
        
		/// <summary>
		/// 인덱스
		/// </summary>
		public int _index;
        /// <summary>
        /// 사용 요구 레벨
        /// </summary>
        public int _need_level;
        /// <summary>
        /// The four _type_strID fields are string keys, one per equipment slot, and each defaults
        /// to an empty string.
        /// </summary>
        public string _weapon_type_strID;
        public string _helmet_type_strID;
        public string _armor_type_strID;
        public string _boots_type_strID;
        /// <summary>
        /// 기본 체력
        /// </summary>
        public int _base_HP;
        /// <summary>
        /// 기본 보조 체력
        /// </summary>
        public int _base_MP;
        /// <summary>
        /// 직업스킬 ID
        /// </summary>
        public int _job_skill_ID;
        /// <summary>
        /// 직업스킬 레벨
        /// </summary>
        public int _job_skill_level;
        /// <summary>
        /// 치명타 데미지
        /// </summary>
        public int _critical_damage;
        /// <summary>
        /// 봉인 여부
        /// </summary>
        public int _is_sealed;
        /// <summary>
        /// _job_type is stored exactly as passed, with no validation against any list of values.
        /// </summary>
        public string _job_type;
        

        public T_Character_Job_Info()
        {
            this.ID = 0;
            /// <summary>
            /// 인덱스
            /// </summary>
            this._index = 0;
            /// <summary>
            /// 사용 요구 레벨
            /// </summary>
            this._need_level = 0;
            this._weapon_type_strID = string.Empty;
            this._helmet_type_strID = string.Empty;
            this._armor_type_strID = string.Empty;
            this._boots_type_strID = string.Empty;
            /// <summary>
            /// 기본 체력
            /// </summary>
            this._base_HP = 0;
            /// <summary>
            /// 기본 보조 체력
            /// </summary>
            this._base_MP = 0;
            /// <summary>
            /// 직업스킬 ID
            /// </summary>
            this._job_skill_ID = 0;
            /// <summary>
            /// 직업스킬 레벨
            /// </summary>
            this._job_skill_level = 0;
            /// <summary>
            /// 치명타 데미지
            /// </summary>
            this._critical_damage = 0;
            /// <summary>
            /// 봉인 여부
            /// </summary>
            this._is_sealed = 0;
            this._job_type = string.Empty;
        }

        /// <summary>
        /// Call sites must match this parameter order exactly. Nine of the fourteen parameters are
        /// int, so swapping two adjacent ones, such as _base_HP and _base_MP, compiles without
        /// error.
        /// </summary>
        public T_Character_Job_Info(int ID, int _index, int _need_level, string _weapon_type_strID, string _helmet_type_strID, string _armor_type_strID, string _boots_type_strID, int _base_HP, int _base_MP, int _job_skill_ID, int _job_skill_level, int _critical_damage, int _is_sealed, string _job_type)
        {
            this.ID = ID;
            
            this._index = _index;
            
            this._need_level = _need_level;
            
            this._weapon_type_strID = _weapon_type_strID;
            
            this._helmet_type_strID = _helmet_type_strID;
            
            this._armor_type_strID = _armor_type_strID;
            
            this._boots_type_strID = _boots_type_strID;
            
            this._base_HP = _base_HP;
            
            this._base_MP = _base_MP;
            
            this._job_skill_ID = _job_skill_ID;
            
            this._job_skill_level = _job_skill_level;
            
            this._critical_damage = _critical_damage;
            
            // _is_sealed is an int, not a bool, so a value other than 0 or 1 is stored as passed.
            this._is_sealed = _is_sealed;
            
            this._job_type = _job_type;
            
        }

        public int GetAssetID()
        {
            return this.ID;
        }
        /// <summary>
        /// Always 0, like the other asset records in this namespace.
        /// </summary>
        public int GetCode()
        {
            return 0;
        }
        public int GetIndex()
        {
            return this._index;
        }
    }
}
