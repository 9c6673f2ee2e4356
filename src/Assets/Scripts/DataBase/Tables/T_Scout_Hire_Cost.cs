/*
 * Holds one scout hire cost row, with an index and a gem amount, both integers. GetIndex returns
 * _index and GetCode returns 0. The helper is an empty AssetHelper subclass.
 */
namespace GameAsset
{
    public class T_Scout_Hire_Cost : IAssetData
    {
        public int ID;
        public int _index;
        public int _gem;

        public T_Scout_Hire_Cost()
        {
            this.ID = 0;
            this._index = 0;
            this._gem = 0;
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

    public class T_Scout_Hire_Cost_Helper : AssetHelper<T_Scout_Hire_Cost>, IAssetHelper
    {
    }
}
