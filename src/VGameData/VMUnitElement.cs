/*
 * Keeps, per character asset ID, the elements a player owns with their levels, and moves that set
 * between memory, encrypted player prefs and the server. Every add path funnels into the
 * three-integer AddElement, which creates a character's entry on demand through GetNewUnit and
 * stores the element there. LoadData restores the saved JSON, or falls back to NewGameData when
 * the stored version tag differs or the JSON is empty. NetLoadData replaces the data with a server
 * list and NetUpdateData merges one in. Each load ends with RefreshStatAll, which recomputes stats
 * and hands element data to the player's units, and a full load then sets m_isLoaded.
 */
using System.Collections.Generic;
using System.Linq;
using GameAsset;
using HFramework;
using HFramework.Net;
using UnityEngine;

namespace VGameData
{
    public class VMUnitElement : Singleton<VMUnitElement>
    {
        /// <summary>
        /// Version tag written next to the saved data; any other stored value, including a missing
        /// key read back as its empty default, makes LoadData discard the saved elements and start
        /// fresh.
        /// </summary>
        public const string SaveValue_DataVersion = "170906a";
        public const string SaveKey_Version = "player_element_version";
        public const string SaveKey_NetData = "player_element_netdata";
        /// <summary>
        /// Set only at the end of LoadData, NetLoadData or NewGameData; ClearData empties the
        /// dictionary only while this is true.
        /// </summary>
        public bool m_isLoaded;
        /// <summary>
        /// Maps a character asset ID to that character's element collection.
        /// </summary>
        public Dictionary<int, VGUnitElement> m_dicUnit;

        #region 기본 메소드

        public VMUnitElement()
        {
            m_isLoaded = false;
            m_dicUnit = new Dictionary<int, VGUnitElement>();
        }

        public void ClearData()
        {
            // When not loaded, ClearData leaves m_dicUnit untouched, so a load started in that
            // state adds to whatever entries are already there.
            if (m_isLoaded == true)
            {
                m_isLoaded = false;
                m_dicUnit.Clear();
            }
        }

        #endregion

        #region 캐릭터의 정보 찾기.
        //캐릭터의 정보 찾기.
        public VGUnitElement FindUnit(int _charAID)
        {
            // Returns null rather than creating an entry; GetNewUnit is the variant that creates
            // one.
            if (m_dicUnit.ContainsKey(_charAID) == true)
                return m_dicUnit[_charAID];

            return null;
        }

        public VGUnitElement GetNewUnit(int _charAID)
        {
            // Zero and IDs missing from the character asset table yield null, so no entry is ever
            // created for an unknown character.
            if (_charAID == 0) return null;

            var chara = AssetManager.Instance.character_Info.isExist(_charAID);
            if (chara == false)
                return null;

            VGUnitElement pUnit = FindUnit(_charAID);
            if (pUnit == null)
            {
                //존재하지 않으면 기본 생성
                pUnit = new VGUnitElement(_charAID);
                // The new empty collection is kept, so FindUnit and SavePrefs see it even before
                // any element is added.
                m_dicUnit.Add(_charAID, pUnit);
            }

            return pUnit;
        }
        #endregion

        #region 원소정보 추가
        //원소정보 추가       
        public bool AddElement(VDataUnitElement _data, bool _statUpdate, bool _isSave)
        {
            VUnitElement pUnit = new VUnitElement(_data);
            // Invalid records are dropped before they can create a character entry.
            if (pUnit.IsValid() == false)
                return false;

            return AddElement(pUnit, _statUpdate, _isSave);
        }

        public bool AddElement(VUnitElement _element, bool _statUpdate, bool _isSave)
        {
            return AddElement(_element.GetCharAID(), _element.GetElementAID(), _element.GetLevel(), _statUpdate, _isSave);
        }

        public bool AddElement(int _charAID, int _assetID, int _level, bool _statUpdate, bool _isSave)
        {
            VGUnitElement pUnit = GetNewUnit(_charAID);
            if (pUnit == null) return false;

            // _statUpdate is passed straight to SetAdd; the bulk load paths pass false and call
            // RefreshStatAll once at the end instead.
            bool ret = pUnit.SetAdd(_assetID, _level, _statUpdate);
            if (ret == true && _isSave == true)
            {
                // Only a successful add is saved, and the record sent is the stored one read back
                // by asset ID, not the input values.
                VUnitElement pElement = pUnit.GetData(_assetID);
                if (pElement != null)
                    NetSaveData(pElement.m_Data);
            }
            return ret;
        }
        #endregion

        #region 데이터를 로딩하거나 새로 생성.
        // 데이터를 로딩하거나 새로 생성.
        public bool NewGameData()
        {
            ClearData();

            //버전이 바뀌었으므로 새로 생성 버전 저장.
            Crypto.SetPrefsString(SaveKey_Version, SaveValue_DataVersion);
            // Runs after ClearData, so when data was loaded this overwrites the previous save with
            // an empty list.
            SavePrefs();
            // Can add empty entries again, since RefreshStatAll calls GetNewUnit for each player
            // unit.
            RefreshStatAll();
            m_isLoaded = true;
            return true;
        }

        public void LoadData()
        {
            Debug.Log("LoadData - VMUnitElement data.");
            ClearData();

            //버전을 체크하여 기존 버전과 같지 않으면 새로 생성.
            string cur_version = Crypto.GetPrefsString(SaveKey_Version, string.Empty);
            if (cur_version.CompareTo(SaveValue_DataVersion) != 0)
            {
                NewGameData();
                return;
            }

            string json = Crypto.GetPrefsString(SaveKey_NetData, string.Empty);
            if (json.Length <= 0)
            {
                NewGameData();
                return;
            }

            // Each record goes through AddElement without stat update or saving, so loading never
            // writes prefs or sends packets; records for unknown characters or failing IsValid are
            // skipped without notice.
            List<VDataUnitElement> list = MathUtils.ParseJson<List<VDataUnitElement>>(json);
            foreach (VDataUnitElement t in list)
            {
                Debug.Log("LoadData - playerElement charAID=" + t.CharAID + ", assetID=" + t.AssetID + ", level=" + t.Level);
                AddElement(t, false, false);
            }
            RefreshStatAll();
            m_isLoaded = true;
        }

        #endregion

        #region 데이터를 로딩하거나 새로 생성.
        // 데이터를 로딩하거나 새로 생성.
        public bool NetLoadData(List<VDataUnitElement> _dataList)
        {
            // An empty list returns false before ClearData, leaving the current data in place.
            if (_dataList.Count <= 0)
                return false;

            Debug.Log("NetLoadData - VMUnitElement data.");
            ClearData();

            foreach (VDataUnitElement t in _dataList)
            {
                Debug.Log("NetLoadData - playerElement charAID=" + t.CharAID + ", assetID=" + t.AssetID + ", level=" + t.Level);
                AddElement(t, false, false);
            }
            RefreshStatAll();
            m_isLoaded = true;
            return true;
        }
        #endregion

        #region 데이터 업데이트
        public bool NetUpdateData(List<VDataUnitElement> _dataList)
        {
            if (_dataList.Count <= 0)
                return false;

            // Merges into the existing data without clearing it first; the result is written to
            // prefs but not sent to the server.
            foreach (VDataUnitElement t in _dataList)
            {
                AddElement(t, false, false);
            }
            RefreshStatAll();
            SavePrefs();
            return true;
        }
        #endregion

        #region Save Data
        public void SavePrefs()
        {
            // Flattens every character's element records into one list, so the saved JSON has no
            // per-character grouping and the character ID travels inside each record.
            List<VDataUnitElement> list = new List<VDataUnitElement>();
            foreach (KeyValuePair<int, VGUnitElement> cur in m_dicUnit)
            {
                VGUnitElement unitElement = cur.Value;
                foreach (KeyValuePair<int, VUnitElement> eleCur in unitElement.m_dicElement)
                {
                    list.Add(eleCur.Value.m_Data);
                }
            }

            string json = MathUtils.ToJson(list);
            Crypto.SetPrefsString(SaveKey_NetData, json);
        }
        #endregion
        #region Save Data
        public bool NetSaveData(VDataUnitElement _saveData)
        {
            if (_saveData == null)
                return false;

            // Prefs are written first, so the local copy is updated even when no character is
            // loaded and the method returns false.
            SavePrefs();

            if (VAccountManager.Instance.IsLoadCharacter() == false)
                return false;

            // Only the single changed record is sent, serialized as JSON in StrParam1 of action
            // 1306; the return value is whatever SendTcp reports.
            VPacketUnitElement pPack = _saveData.GetCreatePacket<VPacketUnitElement>();
            ActionParam param = new ActionParam();
            param["CmdType"] = 0;
            param["StrParam1"] = MathUtils.ToJson(pPack);
            param["StrParam2"] = string.Empty;
            param["StrParam3"] = string.Empty;

            return SendAction.SendTcp(1306, param, true);
        }
        #endregion

        #region 원소 업데이트
        public void RefreshStatAll()
        {
            foreach (KeyValuePair<int, VGUnitElement> cur in m_dicUnit)
                cur.Value.RefreshStat();

            for (int i = 0; i < VPlayerManager.Instance.m_UnitList.Count; i++)
            {
                VPlayerUnit pUnit = VPlayerManager.Instance.m_UnitList[i];
                // GetNewUnit creates an empty collection for a player unit whose character has
                // none, so each unit with a known asset ID gets a non-null element object, while
                // an unknown ID passes null.
                VGUnitElement element = GetNewUnit(pUnit.m_Data.m_assetID);
                pUnit.SetElementData(element);
            }
        }
        #endregion

        #region 원소 업데이트
        //호출시점: LevelUP
        public void OnLevelup(int _charAID, int _assetID, int _newLevel)
        {
        }
        #endregion

        #region 원소레벨업에 필요한 아이템 정보.
        //원소레벨업에 필요한 아이템 정보.
        public int GetItemCount(T_Character_Element_Plate _pElementAsset)
        {
            // Plate assets point at an element asset through _ele_ID; a missing element asset
            // counts as zero items.
            T_Character_Element pAsset = AssetManager.Instance.character_Element.FindID(_pElementAsset._ele_ID);
            if (pAsset == null) return 0;

            return GetItemCount(pAsset);
        }

        public VGMaterialInfo GetElementItemInfo(T_Character_Element_Plate _pElementAsset)
        {
            T_Character_Element pAsset = AssetManager.Instance.character_Element.FindID(_pElementAsset._ele_ID);
            if (pAsset == null) return null;

            // Looks the level-up cost material up by its string ID in the Material inventory; null
            // when the element asset is missing.
            return VMaterialManager.Instance.FindStrID((int)VMaterialManager.eInvenType.Material, pAsset._lv_up_cost_strID);
        }

        public int GetItemCount(T_Character_Element_Plate _pElementAsset, int _invenType)
        {
            T_Character_Element pAsset = AssetManager.Instance.character_Element.FindID(_pElementAsset._ele_ID);
            if (pAsset == null) return 0;

            return GetItemCount(pAsset, _invenType);
        }

        /// <summary>
        /// Counts the level-up cost material in the Material inventory; the overload below takes
        /// the inventory type from the caller instead.
        /// </summary>
        public int GetItemCount(T_Character_Element _pAsset)
        {
            return VMaterialManager.Instance.GetItemCount((int)VMaterialManager.eInvenType.Material, _pAsset._lv_up_cost_strID);
        }

        public int GetItemCount(T_Character_Element _pAsset, int _invenType)
        {
            return VMaterialManager.Instance.GetItemCount(_invenType, _pAsset._lv_up_cost_strID);
        }
        #endregion
    }
}
