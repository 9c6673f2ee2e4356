/*
 * Keeps a string-to-string table of settings in memory and persists the whole table as one
 * serialized string under a single PlayerPrefs key. Construction loads it, and Get and Set read or
 * write entries as their ToString text. Unless _save is false, every change re-saves the full
 * table.
 */
using UnityEngine;
using System.Collections.Generic;
using HFramework;

namespace VGameData
{
    public class VGPrefs : Singleton<VGPrefs>
    {
        public const string SaveKey_PrefsData = "VGPrefsData";
        private bool m_isLoaded;
        private Dictionary<string, string> m_paramList;

        public VGPrefs() // Singleton Override Construct
        {
            m_paramList = new Dictionary<string, string>();
            LoadData();
        }

        //! Remove all
        public void ClearData()
        {
            m_isLoaded = false;
            m_paramList.Clear();
        }
        public void SetDefaultData()
        {
            ClearData();
            SaveData();
        }

        //! Load
        public void LoadData()
        {
            if (m_isLoaded)
            {
                ClearData();
            }
            Debug.Log("LoadData - VGPrefsData");
            // An absent key yields an empty string, which the next check treats as a first run.
            string strData = PlayerPrefs.GetString(SaveKey_PrefsData, string.Empty);
            if (strData.Length <= 0)
            {
                // Writes the empty table at once; m_isLoaded stays false on this path.
                SetDefaultData();
                return;
            }

            // Replaces the dictionary with the parsed one instead of merging into it.
            m_paramList = HFramework.MathUtils.ParseJson<Dictionary<string, string>>(strData);
            m_isLoaded = true;
        }

        //! Save
        public void SaveData()
        {
            Debug.Log("SaveData - VGPrefsData");

            string strData = MathUtils.ToJson(m_paramList);
            PlayerPrefs.SetString(SaveKey_PrefsData, strData);
        }

        //! 값이 있는지
        public static bool IsExist(string _key)
        {
            return Instance.IsExistData(_key);
        }
        public bool IsExistData(string _key)
        {
            return m_paramList.ContainsKey(_key);
        }

        //! 값 가져오기
        public static string Get(string _key, object _default, bool _save = true)
        {
            return Instance.GetData(_key, _default, _save);
        }
        /// <summary>
        /// A missing key gets its default's text stored, and saved if _save is true, so
        /// GetData("vol", 5) on an empty table stores "5" and returns "5".
        /// </summary>
        public string GetData(string _key, object _default, bool _save = true)
        {
            // 보유
            if (m_paramList.ContainsKey(_key))
            {
                return m_paramList[_key];
            }
            // 없으면 기본값
            string strDefault = _default.ToString();
            SetData(_key, strDefault, _save);

            return strDefault;
        }

        //! 값 세팅하기
        public static void Set(string _key, object _default, bool _save = true)
        {
            Instance.SetData(_key, _default, _save);
        }
        /// <summary>
        /// _default must be non-null because ToString is called on it; with _save false the change
        /// lives only in memory until SaveData runs.
        /// </summary>
        public void SetData(string _key, object _default, bool _save = true)
        {
            // 보유
            if (m_paramList.ContainsKey(_key))
            {
                m_paramList[_key] = _default.ToString();
            }
            else
            {
                m_paramList.Add(_key, _default.ToString());
            }

            if (_save)
            {
                SaveData();
            }
        }
    }
}
