/*
 * Keeps the player's equipment items in memory, indexed both by unique ID in one dictionary and by
 * inventory category in six lists, and writes each category to prefs as JSON through
 * Crypto.SetPrefsString. Server data enters through NetLoadData, which replaces everything, or
 * NetUpdateData, which merges. Local additions come through the AddItem and AddNewItem paths, and
 * every new item reaches the collections through InsertItem so that the dictionary and its
 * category list stay in step; RemoveItem undoes both. Equip and move actions either send a request
 * to the server (the Net methods) or apply the change locally (the Set methods), and player units
 * are resynced from the player-category list after loads.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

using HFramework;
using HFramework.Net;
using GameAsset;

namespace VGameData
{
    /// <summary>
    /// Singleton-style manager; the generic argument to VNewItemManager is this class itself, and
    /// GetNewItemKey at the bottom supplies that base class with its key.
    /// </summary>
    public class VEquipManager : VNewItemManager<VEquipManager>
    {
		// 2017-08-10 : 이전 저장내용 무시.
        public const string SaveValue_DataVersion = "170810b";

        /// <summary>
        /// Prefs key for the JSON list of items flagged as new, written by SaveNewItem and read by
        /// LoadNewItem.
        /// </summary>
        public const string SaveKey_NewItemList = "equip_newitemlist";

        // 2014-09-01
        public bool m_isLoaded { get; protected set; }
        /// <summary>
        /// Every item across all categories, keyed by unique ID; InsertItem refuses a second item
        /// with an ID already present here.
        /// </summary>
        public Dictionary<long, VGEquipInfo> m_dicItem { get; private set; }
        /// <summary>
        /// Items flagged as new; LoadNewItem fills it with freshly built objects that are separate
        /// from the instances held in m_dicItem.
        /// </summary>
        public List<VGEquipInfo> m_newItemList { get; private set; }
        /// <summary>
        /// The six known categories, in the order SaveAllData writes them; IsValidInvenType
        /// searches this list.
        /// </summary>
        public List<int> m_invenTypeList { get; private set; }
        /// <summary>
        /// One list per category, returned by GetList; an item sits in the list that matches its
        /// m_Data.m_invenType at the moment it was inserted.
        /// </summary>
        public List<VGEquipInfo> m_inven_Bag { get; private set; }
        public List<VGEquipInfo> m_inven_Storage { get; private set; }
        public List<VGEquipInfo> m_inven_Mail { get; private set; }
        public List<VGEquipInfo> m_inven_Ground { get; private set; }
        public List<VGEquipInfo> m_inven_Mart { get; private set; }
        public List<VGEquipInfo> m_inven_Player { get; private set; }

        public VEquipManager()
            : base()
        {
            // All collections start empty; nothing counts as loaded until NewGameData, LoadAllData
            // or NetLoadData runs.
            m_isLoaded = false;

            // 타입별 인벤시작.
            #region New Inven Type Test CheckList

            m_dicItem = new Dictionary<long, VGEquipInfo>();
            m_newItemList = new List<VGEquipInfo>();

            m_invenTypeList = new List<int>();
            m_invenTypeList.Add(IF.INVEN_CATEGORY_1_BAG);
            m_invenTypeList.Add(IF.INVEN_CATEGORY_2_STORAGE);
            m_invenTypeList.Add(IF.INVEN_CATEGORY_3_MAIL);
            m_invenTypeList.Add(IF.INVEN_CATEGORY_4_GROUND);
            m_invenTypeList.Add(IF.INVEN_CATEGORY_5_MART);
            m_invenTypeList.Add(IF.INVEN_CATEGORY_6_PLAYER);

            #endregion

            m_inven_Bag = new List<VGEquipInfo>();
            m_inven_Storage = new List<VGEquipInfo>();
            m_inven_Mail = new List<VGEquipInfo>();
            m_inven_Ground = new List<VGEquipInfo>();
            m_inven_Mart = new List<VGEquipInfo>();
            m_inven_Player = new List<VGEquipInfo>();

            // 타입별 인벤끝.
        }

        /// <summary>
        /// Empties the dictionary, the new-item list and all six category lists without touching
        /// prefs or m_isLoaded.
        /// </summary>
        public void ClearData()
        {
            m_dicItem.Clear();
            m_newItemList.Clear();
            m_inven_Bag.Clear();
            m_inven_Storage.Clear();
            m_inven_Mail.Clear();
            m_inven_Ground.Clear();
            m_inven_Mart.Clear();
            m_inven_Player.Clear();
        }

        /// <summary>
        /// Resets to an empty state: stamps the current data version, then SaveAllData writes an
        /// empty JSON list under every category key and the new-item key, overwriting any older
        /// saves.
        /// </summary>
        public void NewGameData()
        {
            ClearData();

            string strVerKey = "player_equip_version";
            string saveVersion = SaveValue_DataVersion;

            Crypto.SetPrefsString(strVerKey, saveVersion);

            SaveAllData();
            m_isLoaded = true;
        }

        public Dictionary<long, VGEquipInfo> GetAll()
        {
            return m_dicItem;
        }

        /// <summary>
        /// Maps a category to its live list, so callers that add to or remove from the result
        /// change the manager's state directly.
        /// </summary>
        public List<VGEquipInfo> GetList(int _invenType)
        {
            switch (_invenType)
            {                
                // 1. 가방.           
                case IF.INVEN_CATEGORY_1_BAG: return m_inven_Bag;
                // 2. 창고.
                case IF.INVEN_CATEGORY_2_STORAGE: return m_inven_Storage;
                // 4. 우편.
                case IF.INVEN_CATEGORY_3_MAIL: return m_inven_Mail;
                // 200. 패배후 획득목록.
                case IF.INVEN_CATEGORY_4_GROUND: return m_inven_Ground;
                // 201. 마트.
                case IF.INVEN_CATEGORY_5_MART: return m_inven_Mart;
                // 100. 플레이어.
                case IF.INVEN_CATEGORY_6_PLAYER: return m_inven_Player;
            }

            // Unknown categories get a new empty list on each call, so anything added to it is
            // lost; InsertItem with such a type leaves the item only in m_dicItem.
            List<VGEquipInfo> result = new List<VGEquipInfo>();
            return result;
        }

        /// <summary>
        /// Copies the unique IDs into a new list, so the caller can delete items while walking the
        /// result without modifying the list being enumerated.
        /// </summary>
        public List<long> GetIDList(int _invenType)
        {
            List<long> result = new List<long>();

            List<VGEquipInfo> pList = GetList(_invenType);

            foreach (VGEquipInfo pItem in pList)
                result.Add(pItem.GetUniqID());

            return result;
        }

        /// <summary>
        /// Linear search of m_invenTypeList, which has six entries.
        /// </summary>
        bool IsValidInvenType(int _invenType)
        {
            return (m_invenTypeList.Exists(m => m == _invenType));
        }

        /// <summary>
        /// Prefs key for each category's saved list; the switch covers the same six categories as
        /// GetList.
        /// </summary>
        string GetSaveKey(int _invenType)
        {
            switch (_invenType)
            {
                case IF.INVEN_CATEGORY_1_BAG: return "equip_inven_Bag";
                case IF.INVEN_CATEGORY_2_STORAGE: return "equip_inven_Storage";
                case IF.INVEN_CATEGORY_3_MAIL: return "equip_inven_Mail";
                case IF.INVEN_CATEGORY_4_GROUND: return "equip_inven_Ground";
                case IF.INVEN_CATEGORY_5_MART: return "equip_inven_Mart";
                case IF.INVEN_CATEGORY_6_PLAYER: return "equip_inven_Player";
            }

            return string.Empty;
        }

        // =============================================
        // ================ Save & Load ================
        // =============================================

        // 이제 서버에서 불러오기.
        public void LoadAllData()
        {
            Debug.Log("LoadAllData - VEquipManager.");

            // 버전체크.
            string strVerKey = "player_equip_version";
            // A missing key yields string.Empty, which never equals SaveValue_DataVersion, so a
            // first run also takes the NewGameData branch.
            string saveVersion = Crypto.GetPrefsString(strVerKey, string.Empty);
            if (saveVersion.CompareTo(SaveValue_DataVersion) != 0)
            {
                NewGameData();
                return;
            }

            // On a version match the collections are cleared, player units are synced from the
            // now-empty player list, and only the new-item list is read back from prefs.
            ClearData();
            UpdatePlayerEquip();
            LoadNewItem();
            m_isLoaded = true;
        }

        /// <summary>
        /// Pushes each player-category item onto the unit whose unique ID matches m_ownerID, then
        /// rechecks usability against that unit's job; items whose owner is not found are only
        /// logged.
        /// </summary>
        public void UpdatePlayerEquip()
        {
            foreach (VGEquipInfo pEquip in m_inven_Player)
            {
                VPlayerUnit pPlayer = Singleton<VPlayerManager>.Instance.FindUniqID(pEquip.m_Data.m_ownerID);
                if (pPlayer != null)
                {
                    pPlayer.m_Equip.SetEquip(pEquip);
                    pPlayer.m_Equip.SetUseableCheck(pPlayer.m_AssetJob);
                }
                else
                {
                    Debug.Log("Not found equip owner :" + pEquip.m_Data.m_ownerID);
                }
            }
        }

        /// <summary>
        /// Full replace from the server: an empty list returns false and leaves the current data
        /// untouched; otherwise everything is cleared, rebuilt through AddItem without per-item
        /// saves, resynced to the players, and the new-item list is reloaded.
        /// </summary>
        public bool NetLoadData(List<VDataEquipInfo> _dataList)
        {
            if (_dataList.Count <= 0)
                return false;

            Debug.Log("NetLoadData - VEquipManager.");

            // 인벤 데이터 클리어.
            ClearData();

            // 갱신된 내용을 읽어옴.
            foreach (VDataEquipInfo pData in _dataList)
                AddItem(pData, false);

            UpdatePlayerEquip();

            LoadNewItem();
            m_isLoaded = true;
            return true;
        }

        // 켤때 1회호출.
        public bool NetUpdateData(List<VDataEquipInfo> _dataList)
        {
            // Empty input returns false; any other input returns true, even when no entry was
            // applied.
            if (_dataList.Count <= 0)
                return false;

            int updateCount = 0;

            // 기존내용이 있으면 쓰고, 없으면 추가.
            foreach (VDataEquipInfo pData in _dataList)
            {
                // An ID already in m_dicItem updates the existing object in place; an unknown ID
                // is added as a new item. Entries that fail validation or SetData are skipped and
                // are not counted.
                VGEquipInfo pItem = FindUniqID(pData.m_uniqID);
                if (pItem == null)
                {
                    long uniqID = AddItem(pData, false);
                    if (uniqID == 0)
                        continue;
                }
                else
                {
                    // The old category must be read before SetData overwrites m_Data; otherwise
                    // the item could not be found in its old list to be moved out.
                    int oldInvenType = pItem.m_Data.m_invenType;
                    if (pItem.SetData(pData) == false)
                        continue;

                    // 인벤타입이 바뀌면 해당 창으로 이동.
                    if (pItem.m_Data.m_invenType != oldInvenType)
                    {
                        // Example: an item stored in the bag comes back with the mail category; it
                        // is removed from m_inven_Bag and appended to m_inven_Mail, while its
                        // m_dicItem entry stays the same.
                        GetList(oldInvenType).Remove(pItem);
                        GetList(pItem.m_Data.m_invenType).Add(pItem);
                    }
                }

                ++updateCount;
            }

            // Player sync and the full save run once after the loop, and only if at least one
            // entry was applied.
            if (updateCount > 0)
            {
                UpdatePlayerEquip();
                SaveAllData();
            }
            return true;
        }

        // *오직 로컬에만 저장.
        public bool SavePrefs(int _invenType)
        {
            // Serializes the m_Data of every item in the category to JSON under that category's
            // key; it always returns true.
            Debug.Log("SaveData - VEquipManager. invenType: " + _invenType);

            // 1.인벤토리 저장.
            string strKey = GetSaveKey(_invenType);

            List<VDataEquipInfo> saveList = new List<VDataEquipInfo>();
            List<VGEquipInfo> pBagList = GetList(_invenType);
            foreach (VGEquipInfo pInfo in pBagList)
                saveList.Add(pInfo.m_Data);

            string strSaveData = MathUtils.ToJson(saveList);
            Crypto.SetPrefsString(strKey, strSaveData);

            return true;
        }

        /// <summary>
        /// Writes the six categories in m_invenTypeList order and then the new-item list.
        /// </summary>
        public void SaveAllData()
        {
            Debug.Log("SaveAllData - VEquipManager");

            // 인벤토리.
            foreach (int invenType in m_invenTypeList)
                SavePrefs(invenType);

            // New장비 저장.
            SaveNewItem();
        }

        public void LoadNewItem()
        {
            Debug.Log("LoadNewItem - VEquipManager.");

            // Cleared first, so a missing or empty prefs value leaves the list empty, and
            // LoadNewItemData is then not reached.
            m_newItemList.Clear();

            string strNewItem = Crypto.GetPrefsString(SaveKey_NewItemList, string.Empty);
            if (strNewItem.Length <= 0)
                return;

            List<VDataEquipInfo> pIDList = MathUtils.ParseJson<List<VDataEquipInfo>>(strNewItem);
            foreach (VDataEquipInfo pData in pIDList)
            {
                // Each saved entry becomes a new VGEquipInfo built from the stored data, not a
                // lookup into m_dicItem.
                VGEquipInfo pItem = new VGEquipInfo(pData, false);
                m_newItemList.Add(pItem);
            }

            LoadNewItemData();
        }

        /// <summary>
        /// Stores only the m_Data of each new-flagged item, as a JSON list.
        /// </summary>
        public void SaveNewItem()
        {
            Debug.Log("SaveNewItem - VEquipManager.");

            List<VDataEquipInfo> saveList = new List<VDataEquipInfo>();
            foreach (VGEquipInfo pItemInfo in m_newItemList)
                saveList.Add(pItemInfo.m_Data);

            string jsonString = MathUtils.ToJson(saveList);
            Crypto.SetPrefsString(SaveKey_NewItemList, jsonString);
        }

        public T_Item_Equip_Info FindAsset(string _strID)
        {
            // First asset whose _strID matches exactly; the comparison is case-sensitive because
            // ignoreCase is false.
            return Singleton<AssetManager>.Instance.item_Equip_Info.Find(
                m => (string.Compare(m._strID, _strID, false) == 0));
        }

        /// <summary>
        /// Returns the asset's ID, or 0 when no asset has that string ID.
        /// </summary>
        public int FindAssetID(string _strID)
        {
            int result = 0;
            T_Item_Equip_Info pInfo = FindAsset(_strID);
            if (pInfo != null) result = pInfo.ID;
            return result;
        }

        // 지표의 에셋으로 인벤 찾기.
        public VGEquipInfo FindID(int _invenType, int _assetID)
        {
            List<VGEquipInfo> pList = GetList(_invenType);
            // Searches only the list for that category and returns the first item with the given
            // asset ID, or null.
            return pList.Find(m => m.m_Data.m_invenType == _invenType && m.m_Data.m_assetID == _assetID);
        }

        /// <summary>
        /// Linear search within one category; the single-argument overload uses the dictionary
        /// instead.
        /// </summary>
        public VGEquipInfo FindUniqID(int _invenType, long _uniqID)
        {
            List<VGEquipInfo> pList = GetList(_invenType);
            return pList.Find(m => m.m_Data.m_uniqID == _uniqID);
        }

        /// <summary>
        /// Dictionary lookup across all categories; returns null when the ID is absent.
        /// </summary>
        public VGEquipInfo FindUniqID(long _uniqID)
        {
            if (m_dicItem.ContainsKey(_uniqID) == true)
                return m_dicItem[_uniqID];

            return null;
        }

        // 인벤에 아이템이 존재하는지.
        public bool IsExistItem(int _invenType, long _uniqID)
        {
            return (FindUniqID(_invenType, _uniqID) != null);
        }

        // 새로운 인벤토리 추가.
        long AddItem(VDataEquipInfo pItemData, bool _isSave)
        {
            // 인벤토리 생성. - newItem : false
            VGEquipInfo pItemInfo = new VGEquipInfo(pItemData, false);
            if (pItemInfo.IsValid() == false)
                return 0;

            // With _isNewItem false, server-loaded items never enter m_newItemList.
            InsertItem(pItemInfo, _isSave, false);

            return pItemInfo.m_Data.m_uniqID;
        }

        // 새로운 인벤토리 추가.
        public long AddItem(int _invenType, int _assetID, int _itemCount, long _ownerID, int _atk, int _def, int _str, int _agi, int _int, int _skill_id1, int _skill_id2, int _skill_id3, bool _isSave)
        {
            // 인벤토리 생성. - newItem : false
            VGEquipInfo pItemInfo = new VGEquipInfo(_invenType, _assetID, _itemCount, false);
            if (pItemInfo.IsValid() == false)
                return 0;

            // Owner and stats are assigned after IsValid, so validity depends only on the
            // category, asset and count passed to the constructor.
            pItemInfo.m_Data.m_ownerID = _ownerID;

            pItemInfo.m_Data.m_ATK = _atk;
            pItemInfo.m_Data.m_DEF = _def;
            pItemInfo.m_Data.m_STR = _str;
            pItemInfo.m_Data.m_AGI = _agi;
            pItemInfo.m_Data.m_INT = _int;

            pItemInfo.m_Data.m_skill_ID1 = _skill_id1;
            pItemInfo.m_Data.m_skill_ID2 = _skill_id2;
            pItemInfo.m_Data.m_skill_ID3 = _skill_id3;
            // Runs after all three skill IDs are assigned so it sees the values just set.
            pItemInfo.UpdateSkillData();

            // Not flagged as new, so the item stays out of m_newItemList.
            InsertItem(pItemInfo, _isSave, false);

            return pItemInfo.m_Data.m_uniqID;
        }

        /// <summary>
        /// Creates an item flagged as new, optionally overridden by a JSON reward from the server,
        /// and returns its unique ID, or 0 when the item is invalid or its ID already exists.
        /// </summary>
        public long AddNewItem(string _resultStr, int _invenType, int _assetID, int _itemCount, bool _isSave = true, bool _isNewItem = true)
        {
            // 새인벤토리 생성.
            VGEquipInfo pItemInfo = new VGEquipInfo(_invenType, _assetID, _itemCount, true);

            VNetwork.VReward_EquipInfo pEquipInfo = null;

            if (string.IsNullOrEmpty(_resultStr) == false)
            {
                // When the reward JSON parses, its unique ID, category, stats and skill IDs
                // replace the constructor's values, so the reward's invenType wins over the
                // _invenType argument.
                pEquipInfo = MathUtils.ParseJson<VNetwork.VReward_EquipInfo>(_resultStr);
            }

            if (pEquipInfo != null)
            {
                pItemInfo.m_Data.m_uniqID = pEquipInfo.UniqID;
                pItemInfo.m_Data.m_invenType = pEquipInfo.invenType;
                pItemInfo.m_Data.m_ATK = pEquipInfo.ATK;
                pItemInfo.m_Data.m_DEF = pEquipInfo.DEF;
                pItemInfo.m_Data.m_STR = pEquipInfo.STR;
                pItemInfo.m_Data.m_AGI = pEquipInfo.AGI;
                pItemInfo.m_Data.m_INT = pEquipInfo.INT;
                pItemInfo.m_Data.m_skill_ID1 = pEquipInfo.Skill_ID1;
                pItemInfo.m_Data.m_skill_ID2 = pEquipInfo.Skill_ID2;
                pItemInfo.m_Data.m_skill_ID3 = pEquipInfo.Skill_ID3;
            }

            // Runs after the optional override so it uses the reward's skill IDs when they were
            // given.
            pItemInfo.UpdateSkillData();

            if (pItemInfo.IsValid() == false)
                return 0;

            // The duplicate check happens here, before InsertItem, so a repeated reward returns 0
            // and AddNewItemID is not called for it.
            if (FindUniqID(pItemInfo.GetUniqID()) != null)
                return 0;

            InsertItem(pItemInfo, _isSave, _isNewItem);

            // Called on every successful insert, whatever _isNewItem is.
            AddNewItemID(pItemInfo.m_Data.m_uniqID);

            return pItemInfo.m_Data.m_uniqID;
        }

        /// <summary>
        /// Same flow as the string overload, but takes an already parsed reward object; null keeps
        /// the constructor's values.
        /// </summary>
        public long AddNewItem(VNetwork.VReward_EquipInfo _equipInfo, int _invenType, int _assetID, int _itemCount, bool _isSave = true, bool _isNewItem = true)
        {
            // 새인벤토리 생성.
            VGEquipInfo pItemInfo = new VGEquipInfo(_invenType, _assetID, _itemCount, true);

            if (_equipInfo != null)
            {
                pItemInfo.m_Data.m_uniqID = _equipInfo.UniqID;
                pItemInfo.m_Data.m_invenType = _equipInfo.invenType;
                pItemInfo.m_Data.m_ATK = _equipInfo.ATK;
                pItemInfo.m_Data.m_DEF = _equipInfo.DEF;
                pItemInfo.m_Data.m_STR = _equipInfo.STR;
                pItemInfo.m_Data.m_AGI = _equipInfo.AGI;
                pItemInfo.m_Data.m_INT = _equipInfo.INT;
                pItemInfo.m_Data.m_skill_ID1 = _equipInfo.Skill_ID1;
                pItemInfo.m_Data.m_skill_ID2 = _equipInfo.Skill_ID2;
                pItemInfo.m_Data.m_skill_ID3 = _equipInfo.Skill_ID3;
            }

            pItemInfo.UpdateSkillData();

            if (pItemInfo.IsValid() == false)
                return 0;

            if (FindUniqID(pItemInfo.GetUniqID()) != null)
                return 0;

            InsertItem(pItemInfo, _isSave, _isNewItem);

            AddNewItemID(pItemInfo.m_Data.m_uniqID);

            return pItemInfo.m_Data.m_uniqID;
        }

        // _isNewItem:뉴아이템에 추가유무.
        long InsertItem(VGEquipInfo _newItemInfo, bool _isSave, bool _isNewItem = true)
        {
            // Returning 0 on a duplicate ID keeps an item from being stored twice in the
            // dictionary or in a category list.
            if (m_dicItem.ContainsKey(_newItemInfo.GetUniqID()) == true)
                return 0;

            // The category is read from the item's data at insert time, so callers that move an
            // item must set m_invenType before calling this.
            int invenType = _newItemInfo.m_Data.m_invenType;

            // 해당 창에 추가.
            List<VGEquipInfo> pList = GetList(invenType);
            pList.Add(_newItemInfo);

            // All에 추가.
            m_dicItem.Add(_newItemInfo.GetUniqID(), _newItemInfo);

            // NewItem에 추가.
            if (_isNewItem == true)
                m_newItemList.Add(_newItemInfo);

            // 데이터 갱신.
            if (_isSave == true)
                _newItemInfo.SaveData();

            return _newItemInfo.m_Data.m_uniqID;
        }

        /// <summary>
        /// Returns every box row with this string ID whose weight _pdf is positive, so zero-weight
        /// rows can never be drawn.
        /// </summary>
        public List<T_Item_Equip_Box> FindBoxItemList(string _strID)
        {
            List<T_Item_Equip_Box> results = Singleton<AssetManager>.Instance.item_Equip_Box.FindAll(
                m => m._str_ID.CompareTo(_strID) == 0 && m._pdf > 0);

            return results;
        }

        // 인벤 재고 체크.
        public bool IsMaxInventory(int _invenType)
        {
            // 만땅일 경우.
            if (_invenType == IF.INVEN_CATEGORY_1_BAG)
            {
                int iMaxSlot = Singleton<VUserManager>.Instance.GetMaxSlot_Equip();
                if (m_inven_Bag.Count >= iMaxSlot)
                    return true;
            }
            else if (_invenType == IF.INVEN_CATEGORY_2_STORAGE)
            {
                int iMaxSlot = Singleton<VUserManager>.Instance.GetMaxSlot_Equip_Storage();
                if (m_inven_Storage.Count >= iMaxSlot)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// False when the string ID has no weighted box rows or when the target category is full.
        /// </summary>
        public bool IsValidItemBox(string _strID, int _invenType)
        {
            List<T_Item_Equip_Box> charList = FindBoxItemList(_strID);

            if (charList.Count <= 0)
                return false;

            if (IsMaxInventory(_invenType) == true)
                return false;

            return true;
        }

        /// <summary>
        /// Draws one equipment asset ID from a box. Example: rows with weights 5 and 3 give pdfList
        /// [5, 3]; if GetRandBoxIndex returns 1, the second row's _equip_ID is used. Returns 0 when
        /// there are no rows, when the index is out of range, or when the drawn asset is missing
        /// from item_Equip_Info.
        /// </summary>
        public int GetBoxRandomID(string _strID)
        {
            List<T_Item_Equip_Box> charList = FindBoxItemList(_strID);

            // 박스가 아닐 경우.
            if (charList.Count == 0)
                return 0;

            // pdf 리스트 만들기.
            List<int> pdfList = new List<int>();
            for (int i = 0; i < charList.Count; i++)
                pdfList.Add(charList[i]._pdf);

            // 아이템 리스트중에서 뽑기. (박스리스트)
            int randIDX = VDataUtil.GetRandBoxIndex(pdfList);
            if (randIDX < 0 || randIDX >= charList.Count)
                return 0;

            // 에셋에서 실제 에셋리스트를 검사해서 찾음.
            int assetID = charList[randIDX]._equip_ID;
            T_Item_Equip_Info pItemInfo = Singleton<AssetManager>.Instance.item_Equip_Info.FindID(assetID);
            if (pItemInfo == null)
            {
                Debug.LogError("Find not VEquipManager.GetBoxRandomID !!! assetID: " + assetID);
                assetID = 0;
            }
            return assetID;
        }

        /// <summary>
        /// Draws _itemCount times and returns how many succeeded. Example: 3 draws with one failure
        /// return 2; 0 or a negative count returns 0.
        /// </summary>
        public int AddBoxItem(int _invenType, string _strID, int _itemCount, bool _isSave)
        {
            int iRet = 0;

            for (int n = 0; n < _itemCount; ++n)
            {
                if (AddBoxItem(_invenType, _strID, _isSave) == true)
                    ++iRet;
            }

            return iRet;
        }

        // 박스타입의 경우 장비를 획득.
        public bool AddBoxItem(int _invenType, string _strID, bool _isSave)
        {
            int assetID = GetBoxRandomID(_strID);
            if (assetID == 0)
            {
                Debug.LogError("Find not BoxItemID !!! _strID: " + _strID);
                return false;
            }

            // An empty result string means no reward override, so the item keeps the values from
            // the VGEquipInfo constructor and is flagged as new.
            long ownerID = AddNewItem(string.Empty, _invenType, assetID, 1, _isSave, true);
            return ownerID > 0 ? true : false;
        }

        /// <summary>
        /// Looks the item up only within the given category, so it returns false if the item sits
        /// in another category.
        /// </summary>
        public bool DelItem(int _invenType, long _uniqID, bool _isSave)
        {
            VGEquipInfo pItemInfo = FindUniqID(_invenType, _uniqID);
            if (pItemInfo == null)
                return false;

            return RemoveItem(pItemInfo, _isSave);
        }

        public bool DelItem(long _uniqID, bool _isSave = true)
        {
            VGEquipInfo pItemInfo = FindUniqID(_uniqID);
            if (pItemInfo == null)
                return false;

            return RemoveItem(pItemInfo, _isSave);
        }

        /// <summary>
        /// Removes the item from the list of its current category and from the dictionary. Prefs
        /// for that category are rewritten only when the dictionary actually held the ID and
        /// _isSave is true.
        /// </summary>
        public bool RemoveItem(VGEquipInfo _itemInfo, bool _isSave)
        {
            int invenType = _itemInfo.m_Data.m_invenType;
            long uniqID = _itemInfo.m_Data.m_uniqID;

            List<VGEquipInfo> pRemoveList = GetList(invenType);
            pRemoveList.Remove(_itemInfo);

            bool bRemoved = m_dicItem.Remove(_itemInfo.GetUniqID());
            if (bRemoved == true && _isSave == true)
            {
                SavePrefs(invenType);
            }

            return bRemoved;
        }

        public void RemoveInven(int _invenType, bool _isSave)
        {
            // Loading happens first so that deletion works on loaded data.
            if (m_isLoaded == false)
                LoadAllData();

            // Iterates a copy of the IDs, because DelItem removes from the live category list and
            // a foreach over that list would throw.
            List<long> pDelList = GetIDList(_invenType);
            foreach (long uniqID in pDelList)
            {
                // Per-item saves are suppressed, and the category is written at most once after
                // the loop.
                DelItem(_invenType, uniqID, false);
            }

            if (_isSave == true)
                SavePrefs(_invenType);
        }

        // =============================================
        // ================= Equipment =================
        // =============================================

        public bool NetPlayerEquip(VGEquipInfo _targetItem, long _uniqID,
            Action<NetPackage> _successCall = null, Action<NetPackage> _failCall = null)
        {
            // 유효하지 않은 아이템일 경우.
            if (_targetItem.IsValid() == false)
                return false;

            // 장착중일경우.
            if (_targetItem.IsEquipItem() == true)
                return false;

            int partIndex = _targetItem.m_partIndex;

            VPlayerUnit pPlayer = Singleton<VPlayerManager>.Instance.FindUniqID(_uniqID);
            if (pPlayer == null)
                return false;

            ActionParam actionParam = new ActionParam();
            actionParam["CmdType"] = 2;                                         // 장착
            actionParam["StrParam1"] = _targetItem.GetUniqID().ToString();       // 장착할 장비 uniqID
            actionParam["StrParam2"] = _uniqID.ToString();                      // 대상 유닛
            actionParam["StrParam3"] = string.Empty;
            // Uses the same message ID as NetMoveInven; CmdType 2 marks it as equip.
            return SendAction.SendTcp(1307, actionParam, true, _successCall, _failCall);
        }

        /// <summary>
        /// Returns false for an invalid item, an item already equipped, an unknown unit, or the
        /// same item in the slot; otherwise the item is equipped locally.
        /// </summary>
        public bool SetPlayerEquip(VGEquipInfo _targetItem, long _uniqID, bool _isSave)
        {
            // 유효하지 않은 아이템일 경우.
            if (_targetItem.IsValid() == false)
                return false;

            // 장착중일경우.
            if (_targetItem.IsEquipItem() == true)
                return false;

            int partIndex = _targetItem.m_partIndex;

            VPlayerUnit pPlayer = Singleton<VPlayerManager>.Instance.FindUniqID(_uniqID);
            if (pPlayer == null)
                return false;

            // 현재 장착중인 아이템의 인벤이동. (Player -> Bag)
            VGEquipInfo pEquipItem = pPlayer.m_Equip.GetItem(partIndex);
            if (pEquipItem.IsValid() == true)
            {
                // 같은 아이템이면 처리안함.
                if (pEquipItem.GetUniqID() == _targetItem.GetUniqID())
                    return false;

                // The item in the target slot goes back to the bag before the new item takes its
                // place, so each unit holds at most one item per part index.
                SetMoveInven(pEquipItem, IF.INVEN_CATEGORY_1_BAG, _isSave);
            }

            // The item is removed while m_invenType still names its old category, which is how
            // RemoveItem finds the right list; it saves that category even when _isSave is false.
            RemoveItem(_targetItem, true);

            // 아이템 데이터 일관성.
            _targetItem.m_Data.m_invenType = IF.INVEN_CATEGORY_6_PLAYER;
            _targetItem.m_Data.m_ownerID = _uniqID;
            // Re-inserting after the category change places the item in m_inven_Player and back in
            // the dictionary, not flagged as new.
            InsertItem(_targetItem, _isSave, false);


            // 장착아이템 세팅.
            pPlayer.m_Equip.SetEquip(partIndex, _targetItem);

            // 사용가능 여부 체크.
            pPlayer.m_Equip.SetUseableCheck(pPlayer.m_AssetJob);

            return true;
        }

        /// <summary>
        /// Runs the same checks as SetMoveInven and sends the move request; no local state changes
        /// here.
        /// </summary>
        public bool NetMoveInven(VGEquipInfo _targetItem, int _moveInvenType,
            Action<NetPackage> _successCall = null, Action<NetPackage> _failCall = null)
        {
            if (_targetItem.IsValid() == false)
                return false;

            // 같은 타입은 이동불가.
            if (_targetItem.GetInvenType() == _moveInvenType)
                return false;

            // 장착창으로의 이동은 예외.
            if (_moveInvenType == IF.INVEN_CATEGORY_6_PLAYER)
                return false;

            ActionParam actionParam = new ActionParam();
            actionParam["CmdType"] = 1;                                         // 인벤 이동
            actionParam["StrParam1"] = _targetItem.GetUniqID().ToString();       // 이동할 장비 uniqID
            actionParam["StrParam2"] = _moveInvenType.ToString();               // 이동할 인벤타입
            actionParam["StrParam3"] = string.Empty;
            // Same message ID as NetPlayerEquip; CmdType 1 marks it as an inventory move.
            return SendAction.SendTcp(1307, actionParam, true, _successCall, _failCall);
        }

        // _moveInvenType: IF.INVEN_CATEGORY_1_BAG;
        public bool SetMoveInven(VGEquipInfo _targetItem, int _moveInvenType, bool _isSave)
        {
            // 유효하지 않은 아이템일 경우.
            if (_targetItem.IsValid() == false)
                return false;

            // 같은 타입은 이동불가.
            if (_targetItem.GetInvenType() == _moveInvenType)
                return false;

            // 장착창으로의 이동은 예외.
            if (_moveInvenType == IF.INVEN_CATEGORY_6_PLAYER)
                return false;

            // 현재 인벤에서 삭제.
            if (RemoveItem(_targetItem, _isSave) == false)
                return false;

            // 장착중일 경우 플레이어 인벤에서도 제거.
            if (_targetItem.IsEquipItem() == true)
            {
                VPlayerEquip pEquip = Singleton<VPlayerManager>.Instance.FindEquipData(_targetItem.m_Data.m_ownerID);
                if (pEquip != null)
                    pEquip.RemoveEquipID(_targetItem.GetUniqID());
            }

            // Category and owner are reset before InsertItem, which files the item under the new
            // category; ownerID 0 marks it as held by no unit.
            _targetItem.m_Data.m_invenType = _moveInvenType;
            _targetItem.m_Data.m_ownerID = 0;
            InsertItem(_targetItem, _isSave, false);
            return true;
        }

        // =============================================
        // ================= Normal ====================
        // =============================================

        public bool OnMoveScene(eSceneType _scene)
        {
            return true;
        }

        // 처음으로 갔을 때 삭제됨.
        public void OnNewField()
        {
            // New처리 리스트 정리.
            m_newItemList.Clear();
            // The cleared list is saved at once, so an empty new-item list is also what
            // LoadNewItem reads back later.
            SaveNewItem();
        }

        /// <summary>
        /// Key used by the base class; it differs from SaveKey_NewItemList.
        /// </summary>
        protected override string GetNewItemKey()
        {
            return "newEquip_idList";
        }
    }
}
