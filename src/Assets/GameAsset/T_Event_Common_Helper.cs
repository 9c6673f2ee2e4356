/*
 * Registers one built-in T_Event_Common row, passing its ID, a code of 0 and its index to the
 * inherited Add.
 */
using UnityEngine;

namespace GameAsset
{
    public class T_Event_Common_Helper : AssetHelper<T_Event_Common>
    {
        public T_Event_Common_Helper()
        {
        }

        public bool RegistData ( int ID, string _strID, int _index, string _value )
        {
            T_Event_Common assetData = new T_Event_Common( ID, _strID, _index, _value );
            return Add(ID, 0, _index, assetData);
        }
        public override void RegistryDefaultData()
        {
            // The value is stored as the string "12", so any numeric use needs parsing by the
            // reader.
            RegistData(925001, "InitHour", 1, "12");
        }
    }
}
