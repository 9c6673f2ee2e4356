/*
 * Defines a growth-policy row that holds increments for STR, AGI and INT plus a short bonus, and
 * the helper that registers those rows into an AssetHelper table. RegistData builds the record and
 * stores it through base.Add under its ID, code 0 and index, the same keys the record returns from
 * GetAssetID, GetCode and GetIndex. RegistryDefaultData seeds five policies whose IDs appear in
 * the character table's _growing_policy_ID column. The explicit IAssetHelper members forward to
 * the inherited JSON methods.
 */
using System.Runtime.Serialization.Json;

namespace GameAsset
{
    public class T_Character_Growing_Policy : IAssetData
    {
        public int ID;
        
		/// <summary>
		/// 인덱스
		/// </summary>
		public int _index;
        /// <summary>
        /// STR 증가량
        /// </summary>
        public int _increase_STR;
        /// <summary>
        /// AGI 증가량
        /// </summary>
        public int _increase_AGI;
        /// <summary>
        /// INT 증가량
        /// </summary>
        public int _increase_INT;
        /// <summary>
        /// 추가 증가량
        /// </summary>
        public short _increase_bonus;
        

        public T_Character_Growing_Policy()
        {
            this.ID = 0;
            /// <summary>
            /// 인덱스
            /// </summary>
            this._index = 0;
            /// <summary>
            /// STR 증가량
            /// </summary>
            this._increase_STR = 0;
            /// <summary>
            /// AGI 증가량
            /// </summary>
            this._increase_AGI = 0;
            /// <summary>
            /// INT 증가량
            /// </summary>
            this._increase_INT = 0;
            /// <summary>
            /// 추가 증가량
            /// </summary>
            this._increase_bonus = 0;
        }

        /// <summary>
        /// _increase_bonus is a short, unlike the int stat increments, so a value outside
        /// −32768..32767 cannot be passed here.
        /// </summary>
        public T_Character_Growing_Policy(int ID, int _index, int _increase_STR, int _increase_AGI, int _increase_INT, short _increase_bonus)
        {
            this.ID = ID;
            
            this._index = _index;
            
            this._increase_STR = _increase_STR;
            
            this._increase_AGI = _increase_AGI;
            
            this._increase_INT = _increase_INT;
            
            this._increase_bonus = _increase_bonus;
            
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

    public class T_Character_Growing_Policy_Helper : AssetHelper<T_Character_Growing_Policy>, IAssetHelper
    {
        public T_Character_Growing_Policy_Helper ()
        {}

        public bool RegistData(int ID, int _index, int _increase_STR, int _increase_AGI, int _increase_INT, short _increase_bonus)
        {

            T_Character_Growing_Policy asset_data = new T_Character_Growing_Policy(ID, _index, _increase_STR, _increase_AGI, _increase_INT, _increase_bonus);
            
            // Passes 0 as the code, which agrees with GetCode, and hands back the bool from
            // base.Add as it is.
            return base.Add(ID, 0, _index, asset_data);
        }

        public override void RegistryDefaultData()
        {
            // A literal such as 1 converts implicitly to the short _increase_bonus parameter
            // because it is a constant within range. Policy 103001 adds 6+6+4=16 in total.
            // Policies 103002–103005 each add 9, split differently: 4/3/2 leans to STR, 3/4/2 to
            // AGI, 3/3/3 is even and 3/2/4 leans to INT. Each ID is 103000 plus its index.
            RegistData(103001, 1, 6, 6, 4, 1);
            RegistData(103002, 2, 4, 3, 2, 1);
            RegistData(103003, 3, 3, 4, 2, 1);
            RegistData(103004, 4, 3, 3, 3, 1);
            RegistData(103005, 5, 3, 2, 4, 1);
        }

        string IAssetHelper.GetJsonData(int assetID)
        {
            // Forwards to the inherited AssetHelper.GetJsonData, and the same pattern serves the
            // other three interface members.
            return this.GetJsonData(assetID);
        }

        string IAssetHelper.GetJsonList()
        {
            return this.GetJsonList();
        }

        bool IAssetHelper.SetJsonData(string jsonData)
        {
            return this.SetJsonData(jsonData);
        }

        int IAssetHelper.SetJsonList(string jsonListData)
        {
            return this.SetJsonList(jsonListData);
        }
        
    }

}
