/*
 * Registers the eleven field setting rows as T_Field_Common records and exposes them through
 * IAssetHelper members that forward to the inherited JSON methods. RegistData builds each record
 * and passes it to Add with 0 in the second slot, the same value that T_Field_Common.GetCode
 * returns.
 */
namespace GameAsset
{
    public class T_Field_Common_Helper : AssetHelper<T_Field_Common>, IAssetHelper
    {
        public T_Field_Common_Helper()
        {
        }

		public bool RegistData(int ID, string _str_ID, int _index, int _value)
		{
			T_Field_Common t_field_common = new T_Field_Common(ID, _str_ID, _index, _value);
            return this.Add(ID, 0, _index, t_field_common);
		}

        /// <summary>
        /// IDs run from 410001 to 410011, and each _index equals ID minus 410000. Each MIN setting
        /// sits directly before its MAX setting, for example 25 and 75 at indices 6 and 7.
        /// </summary>
        public override void RegistryDefaultData()
        {
			this.RegistData(410001, "FIELD_LENGTH", 1, 10);
			this.RegistData(410002, "MART_RESET_GEM", 2, 50);
			this.RegistData(410003, "MART_RESET_INCREASE", 3, 100);
			this.RegistData(410004, "TORCH_VALUE_MIN", 4, 0);
			this.RegistData(410005, "TORCH_VALUE_MAX", 5, 1000);
			this.RegistData(410006, "BATTLE_DECREASE_TORCH_VALUE_MIN", 6, 25);
			this.RegistData(410007, "BATTLE_DECREASE_TORCH_VALUE_MAX", 7, 75);
			this.RegistData(410008, "SUDDEN_ATTACK_RATE", 8, 100);
			this.RegistData(410009, "SUDDEN_ATTACK_HELP_INDEX", 9, 8);
			this.RegistData(410010, "DARKNESS_STAGE_RANDOM_FACTOR", 10, 50);
			this.RegistData(410011, "CAMP_HP_MP_RECOVERY", 11, 20);

        }

		string IAssetHelper.GetJsonData(int assetID)
		{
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
