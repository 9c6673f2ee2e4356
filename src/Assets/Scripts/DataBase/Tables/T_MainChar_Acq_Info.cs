/*
 * Holds one row keyed by ID, with a level and five grade columns, all integers starting at 0. Only
 * GetAssetID returns row data, since GetCode and GetIndex return 0. The helper's empty body leaves
 * everything to AssetHelper.
 */
namespace GameAsset
{
    public class T_MainChar_Acq_Info : IAssetData
    {
        public int ID;
        public int _lv;
        public int _grade_1;
        public int _grade_2;
        public int _grade_3;
        public int _grade_4;
        public int _grade_5;

        public T_MainChar_Acq_Info()
        {
            this.ID = 0;
            this._lv = 0;
            this._grade_1 = 0;
            this._grade_2 = 0;
            this._grade_3 = 0;
            this._grade_4 = 0;
            this._grade_5 = 0;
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
            return 0;
        }
    }

    public class T_MainChar_Acq_Info_Helper : AssetHelper<T_MainChar_Acq_Info>, IAssetHelper
    {
    }
}
