/*
 * Holds one row of a key-value table: a numeric ID, a string key, an index and a string value,
 * each set through the constructors.
 */
using UnityEngine;


namespace GameAsset
{
    public class T_Event_Common
    {
        public int					ID;
        public string				_strID;
        public int					_index;
        public string				_value;

        public T_Event_Common()
        {
            ID			= 0;
            _strID		= string.Empty;	
            _index		= 0;
            _value		= string.Empty;	
            
        }

        /// <summary>
        /// Parameters come in the order ID, _strID, _index, _value, so positional callers such as
        /// T_Event_Common_Helper.RegistData must pass the string key before the index.
        /// </summary>
        public T_Event_Common(
            int				ID,
            string			_strID,
            int				_index,
            string			_value
        )
        {
            this.ID				= ID;
            this._strID			= _strID;
            this._index			= _index;
            this._value			= _value;
        }

        ~T_Event_Common()
        {

        }
    }
}
