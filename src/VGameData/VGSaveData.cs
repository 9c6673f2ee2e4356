/*
 * Keeps one shared key-to-string store of user save values, filled from server packets and read or
 * written through static shortcuts on the singleton. NetLoadData and AddData put packet entries
 * in, replacing any entry with the same key. GetValue and SetValue work on the same dictionary,
 * and a missing key read with a default is written back through SetValue. Writes flagged for the
 * network also send the key and value through VRecvUser after the local update, but are refused
 * for entries whose SaveType marks them as server-owned.
 */
using UnityEngine;
using System.Collections.Generic;
using VGameEnum;
using HFramework;

namespace VGameData
{
    public class VGSaveData : Singleton<VGSaveData>
    {
        /// <summary>
        /// Set true after the first NetLoadData, so a later full load knows it must clear the store
        /// first.
        /// </summary>
        private bool m_isLoaded;

        // Variable Data (Default : Server Datas)
        Dictionary<string, VPacketUserSaveValue> m_DataList;

        public VGSaveData() // Singleton Override Construct
        {
            m_isLoaded = false;
            m_DataList = new Dictionary<string, VPacketUserSaveValue>();
        }

        //! Remove all
        public void ClearData()
        {
            m_isLoaded = false;
            m_DataList.Clear();
        }

        //! Net Data Load
        public void NetLoadData(List<VPacketUserSaveValue> _netDataList, bool _isAll)
        {
            // 전체를 불러온다면 초기화
            if (_isAll && m_isLoaded)
            {
                ClearData();
            }
            // 패킷 데이터로 부터
            foreach (VPacketUserSaveValue packet in _netDataList)
            {
                AddData(packet);
            }
            m_isLoaded = true;
        }
        
        public bool AddData(VPacketUserSaveValue _inData)
        {
            // Packets with a null or empty key are dropped and report false.
            if (string.IsNullOrEmpty(_inData.StrKey))
            {
                return false;
            }

            // Duplicate keys are not an error: the later packet replaces the earlier one, so the
            // last one in a list wins.
            if (m_DataList.ContainsKey(_inData.StrKey) == false)
            {
                m_DataList.Add(_inData.StrKey, _inData);
            }
            else
            {
                m_DataList[_inData.StrKey] = _inData;
            }

            return true;
        }

        //! 값이 있는지
        public static bool IsExist(string _key)
        {
            return Instance.IsExistData(_key);
        }
        public bool IsExistData(string _key)
        {
            return m_DataList.ContainsKey(_key);
        }

        //! 값 가져오기
        public static string Get(string _key, object _default)
        {
            return Instance.GetLocal(_key, _default);
        }
        public static string GetServerData(string _key, object _default = null)
        {
            return Instance.GetValue(_key, _default, true);
        }
        public string GetLocal(string _key, object _default)
        {
            return Instance.GetValue(_key, _default, false);
        }
        public string GetValue(string _key, object _default, bool _isNetSave = false)
        {
            // 보유
            if (m_DataList.ContainsKey(_key))
            {
                return m_DataList[_key].StrValue;
            }

            // 없으면 기본값
            if (_default == null)
            {
                return string.Empty;
            }
            string strDefault = _default.ToString();
            // A non-null default is stored, so later reads return it. For example, Get("x", 5) on
            // a missing key stores "5" as a Client entry and returns "5".
            SetValue(_key, strDefault, _isNetSave);

            return strDefault;
        }


        //! 값 세팅하기
        public static bool Set(string _key, object _value)
        {
            return Instance.SetLocal(_key, _value);
        }
        public bool SetServerData(string _key, object _value)
        {
            return Instance.SetValue(_key, _value, true);
        }
        public bool SetLocal(string _key, object _value)
        {
            return Instance.SetValue(_key, _value, false);
        }
        public bool SetValue(string _key, object _value, bool _isNetSave)
        {
            // 보유
            if (m_DataList.ContainsKey(_key))
            {
                // Only network writes are checked here, so a local write still changes a
                // Server-type value.
                if (_isNetSave && m_DataList[_key].SaveType == (int)eUserSaveType.Server)
                {
                    Debug.LogErrorFormat("UpdateFailed. SaveType is Server. key={0}, value={1}", _key, m_DataList[_key].StrValue);
                    return false;
                }
                m_DataList[_key].StrValue = _value.ToString();
            }
            else
            {
                VPacketUserSaveValue newPacket = new VPacketUserSaveValue();
                newPacket.StrKey = _key;
                newPacket.StrValue = _value.ToString();
                // New keys are always marked Client, even when the write also goes to the server.
                newPacket.SaveType = (int)eUserSaveType.Client;

                m_DataList.Add(_key, newPacket);
            }

            if (_isNetSave)
            {
                // Sent after the local change, so the local value is updated whether or not the
                // send succeeds.
                VRecvUser.SendUpdateUserSaveInfo(_key, _value.ToString());
            }

            return true;
        }
    }
}
