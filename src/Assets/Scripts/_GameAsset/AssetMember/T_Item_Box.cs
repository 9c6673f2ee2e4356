namespace GameAsset
{
	using System.Xml.Serialization;
	using ProtoBuf;
	using UnityEngine;

    ///<summary>
    ///아이템 상자.
    ///<para>몬스터 처치 등의 경우 들어갈 ID 값 가중치.</para>
    ///</summary>
    public class T_Item_Box : IAssetData
    {
        ///<summary>
        ///DB 아이디.
        ///</summary>
        public int ID;

        //<summary>
        //상자의 인덱스.
        //</summary>
        public int _index;

        //<summary>
        //상자의 문자열 아이디.
        //</summary>
        public string _str_ID;
        
        //<summary>
        //확률.
        //</summary>
        public int _pdf;
        
        //<summary>
        //결과 아이템 ID.
        //</summary>
        public int _item_ID;

	    public T_Item_Box()
        {
            this.ID = 0;
            this._index = 0;
            this._str_ID = string.Empty;
            this._pdf = 0;
            this._item_ID = 0;
        }

        public T_Item_Box(        
            int ID,
            int _index,
            string _str_ID,
            int _pdf,
            int _item_ID)
        {
            this.ID = ID;
            this._index = _index;
            this._str_ID = _str_ID;
            this._pdf = _pdf;
            this._item_ID = _item_ID;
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

}
