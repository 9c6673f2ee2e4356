/*
 * Keeps the player's items in memory as one master list plus two per-inventory lists, one for the
 * bag and one for storage. InsertItem and RemoveItemInven keep the inventory lists in step with
 * the master list. Server data comes in through NetLoadData, which replaces everything, and
 * NetUpdateData, which merges by unique id; both pass through AddItem, which checks the asset id
 * against AssetManager's item table before listing anything. A separate list of recently gained
 * items is written to and read from prefs as JSON through Crypto. Item use and combining build
 * reward packets, send them through VRewardManager, and apply their effects in the success
 * callback.
 */
using GameAsset;
using HFramework;
using HFramework.Net;
using System;
using System.Collections.Generic;
using UnityEngine;
namespace VGameData
{
    /// <summary>
    /// The base class gets this type as its generic argument, and GetNewItemKey overrides one of
    /// its members; AddNewItemID and LoadNewItemData, called below, are not defined in this class.
    /// </summary>
    public class VItemManager : VNewItemManager<VItemManager>
    {
        /// <summary>
        /// Written under the prefs key player_item_version by NewGameData only.
        /// </summary>
        public const string SaveValue_DataVersion = "170519a";
        /// <summary>
        /// Set to true by NewGameData and NetLoadData; ClearData leaves it as it is.
        /// </summary>
        public bool m_isLoaded { get; protected set; }
        /// <summary>
        /// Prefs key that holds m_newItemList as a JSON array of the items' data records;
        /// SaveNewItem writes it and LoadNewItem reads it.
        /// </summary>
        public const string SaveKey_NewItemList = "item_newitemlist";
        /// <summary>
        /// Lists the only two inventory types that GetList, InsertItem, RemoveItemInven and
        /// IsMaxInventory handle.
        /// </summary>
        public List<int> m_invenTypeList { get; private set; }

        /// <summary>
        /// The master list. AddItem and AddNewItem append every item here and also to its inventory
        /// list, but InsertItem ignores any type other than bag and storage, so such items end up
        /// only here.
        /// </summary>
        public List<VGItemInfo> m_itemList;
        /// <summary>
        /// Holds copies of recently gained items, not the live entries; each copy's count is set to
        /// the amount gained, not to the stack total.
        /// </summary>
        public List<VGItemInfo> m_newItemList;
        public List<VGItemInfo> m_inven_Bag { get; private set; }
        public List<VGItemInfo> m_inven_Storage { get; private set; }

        /// <summary>
        /// Starts with empty lists and m_isLoaded false, so queries return nothing until
        /// NetLoadData or NewGameData runs.
        /// </summary>
        public VItemManager()
        {
            m_isLoaded = false;

            m_itemList = new List<VGItemInfo>();
            m_newItemList = new List<VGItemInfo>();

            m_invenTypeList = new List<int> { TableItemInfo.InvenType_Bag, TableItemInfo.InvenType_Storage };
            m_inven_Bag = new List<VGItemInfo>();
            m_inven_Storage = new List<VGItemInfo>();
        }


        /// <summary>
        /// Empties all four lists but does not touch prefs or m_isLoaded.
        /// </summary>
        public void ClearData()
        {
            m_itemList.Clear();
            m_newItemList.Clear();

            m_inven_Bag.Clear();
            m_inven_Storage.Clear();
        }

        /// <summary>
        /// Clears memory, stamps the data version in prefs, then marks the manager as loaded, so a
        /// fresh game begins with no items.
        /// </summary>
        public void NewGameData()
        {
            ClearData();

            const string VERSION_KEY = "player_item_version";
            Crypto.SetPrefsString(VERSION_KEY, SaveValue_DataVersion);

            SaveAllData();
            m_isLoaded = true;
        }

        /// <summary>
        /// Returns the live master list, not a copy; code that adds or removes through it skips the
        /// bag and storage lists.
        /// </summary>
        public List<VGItemInfo> GetAll()
        {
            return m_itemList;
        }

        /// <summary>
        /// Any other type gets a new empty list, so Remove calls on the result, as in
        /// NetUpdateData, do nothing for such a type.
        /// </summary>
        public List<VGItemInfo> GetList(int _invenType)
        {
            switch (_invenType)
            {
                case TableItemInfo.InvenType_Bag: return m_inven_Bag;
                case TableItemInfo.InvenType_Storage: return m_inven_Storage;
                default: return new List<VGItemInfo>();
            }
        }

        /// <summary>
        /// A full replace. An empty list returns false before ClearData, so the current items stay.
        /// </summary>
        public bool NetLoadData(List<VDataItemInfo> _dataList)
        {
            if (_dataList.Count <= 0)
                return false;

            Debug.Log("NetLoadData - VItemManager.");

            // Each entry goes through AddItem without saving and without being flagged as new, so
            // loading fills no new-item list. Entries that fail the asset or count checks are
            // skipped without notice, yet the load still reports success.
            ClearData();
            foreach (VDataItemInfo rItemData in _dataList)
            {
                bool isSave = false;
                bool isNewItem = false;
                AddItem(rItemData, isSave, isNewItem);
            }
            m_isLoaded = true;

            return true;
        }

        /// <summary>
        /// Merges server entries by unique id: unknown ids are added, and known ids get their data
        /// overwritten in place. Returns false only for an empty input; otherwise it returns true
        /// even when no entry applied.
        /// </summary>
        public bool NetUpdateData(List<VDataItemInfo> _dataList)
        {
            if (_dataList.Count <= 0)
                return false;

            int itemCount = 0;
            foreach (VDataItemInfo rItemData in _dataList)
            {
                VGItemInfo rItemInfo = FindUniqID(rItemData.m_uniqID);
                if (rItemInfo == null)
                {
                    bool isSave = false;
                    bool isNewItem = false;
                    if (AddItem(rItemData, isSave, isNewItem) == false)
                        continue;
                }
                else
                {
                    // Read the old type before SetData replaces m_Data, because afterwards only
                    // the new type is left.
                    int oldInvenType = rItemInfo.m_Data.m_invenType;
                    if (rItemInfo.SetData(rItemData) == false)
                        continue;

                    // The master list holds the same object, so only the per-inventory lists need
                    // the move. For example, a bag item whose new data says storage is removed
                    // from m_inven_Bag and appended to m_inven_Storage.
                    if (rItemInfo.m_Data.m_invenType != oldInvenType)
                    {
                        GetList(oldInvenType).Remove(rItemInfo);
                        InsertItem(rItemInfo, rItemInfo.m_Data.m_invenType);
                    }
                }
                // Counts only entries that were added or updated; those skipped through continue
                // are not counted.
                ++itemCount;
            }


            // Saves only when at least one entry applied.
            if (0 < itemCount)
                SaveAllData();

            return true;
        }

        /// <summary>
        /// Only logs in this class; it writes nothing to prefs.
        /// </summary>
        public void SaveAllData()
        {
            Debug.Log("SaveAll - VItemManager");
        }

        /// <summary>
        /// Rebuilds the new-item list from prefs. It clears first, so a missing or empty saved
        /// string leaves the list empty and returns before LoadNewItemData runs.
        /// </summary>
        public void LoadNewItem()
        {
            Debug.Log("LoadNewItem - VItemManager.");
            m_newItemList.Clear();
            string loadJson = Crypto.GetPrefsString(SaveKey_NewItemList, string.Empty);
            if (loadJson.Length <= 0)
                return;

            // Items are built straight from the saved records without the asset table check that
            // AddItem does.
            List<VDataItemInfo> dataList = MathUtils.ParseJson<List<VDataItemInfo>>(loadJson);
            foreach (VDataItemInfo rData in dataList)
            {
                Debug.Log("LoadNewItem - VItemManager. uniqID:" + rData.m_uniqID + ", assetID:" + rData.m_assetID);
                VGItemInfo rItemInfo = new VGItemInfo(rData);
                m_newItemList.Add(rItemInfo);
            }
            LoadNewItemData();
        }

        /// <summary>
        /// Stores only each copy's m_Data, the record whose count is the amount gained; LoadNewItem
        /// rebuilds the copies from these records.
        /// </summary>
        public void SaveNewItem()
        {
            Debug.Log("SaveNewItem - VItemManager.");
            List<VDataItemInfo> dataList = new List<VDataItemInfo>();
            foreach (VGItemInfo rItemInfo in m_newItemList)
            {
                dataList.Add(rItemInfo.m_Data);
            }
            var saveJson = MathUtils.ToJson(dataList);
            Crypto.SetPrefsString(SaveKey_NewItemList, saveJson);
        }

        // 에셋정보 찾기
        public T_Item_Info FindAsset(string _strID)
        {
            // Returns the first table entry whose string id matches exactly, with case counted, or
            // null.
            return Singleton<AssetManager>.Instance.item_Info.Find(m => { return (string.Compare(m._str_ID, _strID, false) == 0); });
        }

        /// <summary>
        /// Returns 0 when the string id is unknown, so callers must treat 0 as not found.
        /// </summary>
        public int FindAssetID(string _strID)
        {
            int nAssetID = 0;
            T_Item_Info assetInfo = FindAsset(_strID);
            if (assetInfo != null)
                nAssetID = assetInfo.ID;
            return nAssetID;
        }

        /// <summary>
        /// Returns the first matching entry, which is one stack, or null.
        /// </summary>
        public VGItemInfo FindID(int _invenType, int _assetID)
        {
            return m_itemList.Find(m => (m.m_Asset.ID == _assetID && m.m_Data.m_invenType == _invenType));
        }

        public VGItemInfo FindStrID(int _invenType, string _strID)
        {
            return m_itemList.Find(m => (m.m_Asset._str_ID == _strID && m.m_Data.m_invenType == _invenType));
        }

        public List<VGItemInfo> FindEffectType(int _invenType, string _effectType)
        {
            return m_itemList.FindAll(m => (m.m_Asset._effect_type == _effectType && m.m_Data.m_invenType == _invenType));
        }

        /// <summary>
        /// The unique id is matched only within the given inventory; the overload below searches
        /// both.
        /// </summary>
        public VGItemInfo FindUniqID(int _invenType, long _uniqID)
        {
            return m_itemList.Find(m => (m.m_Data.m_uniqID == _uniqID && m.m_Data.m_invenType == _invenType));
        }

        public VGItemInfo FindUniqID(long _uniqID)
        {
            return m_itemList.Find(m => (m.m_Data.m_uniqID == _uniqID));
        }

        // 갯수
        public int GetItemCount(int _invenType, int _assetID)
        {
            // Counts entries (stacks), not the sum of their m_count. For example, two bag stacks
            // of the same potion holding 5 and 3 give 2, not 8.
            List<VGItemInfo> itemList = m_itemList.FindAll(m => (m.m_Asset.ID == _assetID && m.m_Data.m_invenType == _invenType));

            if (itemList != null)
                return itemList.Count;

            return 0;
        }

        public int GetItemCount(int _invenType, string _strID)
        {
            List<VGItemInfo> itemList = m_itemList.FindAll(m => (m.m_Asset._str_ID == _strID && m.m_Data.m_invenType == _invenType));

            if (itemList != null)
                return itemList.Count;

            return 0;
        }
        /// <summary>
        /// Like GetItemCount, this counts matching entries, not units.
        /// </summary>
        public int GetItemCountByEffectType(int _invenType, string _effectType)
        {
            List<VGItemInfo> itemList = FindEffectType(_invenType, _effectType);

            if (itemList != null)
            {
                return itemList.Count;
            }

            return 0;
        }
        /// <summary>
        /// 나갈 때 쓰는 기름 갯수
        /// </summary>
        public int GetOilCount()
        {
            // Counts bag entries whose effect type raises the torch value, not units across
            // stacks.
            return GetItemCountByEffectType(TableItemInfo.InvenType_Bag, "INCREASE_TORCH_VALUE");

        }
        public int GetFeatherCount()
        {
            // Counts bag entries with the REWARD_RETURN effect type, again as entries.
            return GetItemCountByEffectType(TableItemInfo.InvenType_Bag, "REWARD_RETURN");
        }

        /// <summary>
        /// Works the same way as GetItemCount(int, string).
        /// </summary>
        public int GetCountByStrID(int _invenType, string _strID)
        {
            List<VGItemInfo> itemList = m_itemList.FindAll(m => (m.m_Asset._str_ID == _strID && m.m_Data.m_invenType == _invenType));

            if (itemList != null)
                return itemList.Count;

            return 0;
        }

        // 추가할 수 있는 아이템 체크
        public VGItemInfo FindAddItem(int _invenType, int _assetID, int _count)
        {
            // 감소하는 것도 음수로 들어오기 때문에 체크해준다.
            if (_count == 0)
                return null;

            return m_itemList.Find(m =>
            {
                bool bStack = true;
                return (m.m_Data.m_assetID == _assetID && m.m_Data.m_invenType == _invenType && m.IsAddCount(_count) == bStack);
            });
        }

        /// <summary>
        /// Checks whether adding (positive) or removing (negative) a count would leave a
        /// non-negative total. For example, if a stack of 3 accepts -5, the total is -2 and the
        /// call fails; if no stack accepts the change, the count is judged alone, so -5 also fails.
        /// Zero and negative totals both show the same popup.
        /// </summary>
        public bool IsValidAddItem(int _invenType, int _assetID, int _itemCount)
        {
            // 감소하는 것도 음수로 들어오기 때문에 체크해준다.
            if (_itemCount == 0)
            {
                CommonPopupManager.Instance.SimpleError("error_notEnoughMaterial");
                return false;
            }

            T_Item_Info assetInfo = Singleton<AssetManager>.Instance.item_Info.FindID(_assetID);
            if (assetInfo == null)
            {
                Debug.LogErrorFormat("[{0}] IsValidAddItem Error!! Find not AssetID. AssetID={1}, ItemCount={2}", GetType().Name, _assetID, _itemCount);
                return false;
            }

            int addItemCount = 0;
            VGItemInfo rAddItem = FindAddItem(_invenType, _assetID, _itemCount);
            if (rAddItem != null)
            {
                // 추가
                addItemCount = rAddItem.m_Data.m_count + _itemCount;
            }
            else
            {
                // 새로운 아이템
                addItemCount = _itemCount;
            }

            if (addItemCount < 0)
            {
                CommonPopupManager.Instance.SimpleError("error_notEnoughMaterial");
                return false;
            }

            return true;
        }
        //서버에서 넘어온 데이터 
        public bool AddItem(VDataItemInfo pItemData, bool _isSave, bool _isNewItem)
        {
            T_Item_Info assetInfo = Singleton<AssetManager>.Instance.item_Info.FindID(pItemData.m_assetID);
            if (assetInfo == null)
            {
                Debug.LogErrorFormat("[{0}] AddItem(1) Error!! Find not AssetID. AssetID={1}, ItemCount={2}", GetType().Name, pItemData.m_assetID, pItemData.m_count);
                return false;
            }
            return AddItem(pItemData.m_invenType, pItemData.m_uniqID, pItemData.m_assetID, pItemData.m_count, _isSave, _isNewItem);
        }

        /// <summary>
        /// Each successful call appends a new entry built from these values; it never adds onto the
        /// stack that IsValidAddItem measured against. Returns false when the asset is unknown, the
        /// count check fails or the built item reports itself invalid, and in those cases no list
        /// changes.
        /// </summary>
        public bool AddItem(int _invenType, long _uniqID, int _assetID, int _itemCount, bool _isSave, bool _isNewItem)
        {
            T_Item_Info assetInfo = Singleton<AssetManager>.Instance.item_Info.FindID(_assetID);
            if (assetInfo == null)
            {
                Debug.LogErrorFormat("[{0}] AddItem(2) Error!! Find not AssetID. AssetID={1}, ItemCount={2}", GetType().Name, _assetID, _itemCount);
                return false;
            }

            if (IsValidAddItem(_invenType, _assetID, _itemCount) == false)
                return false;

            VGItemInfo rAddItem = new VGItemInfo(_invenType, _uniqID, _assetID, _itemCount);

            if (rAddItem.IsValid() == false)
                return false;

            // 목록에 추가한다.
            m_itemList.Add(rAddItem);
            // The item must be in both lists before the zero-count check, because RemoveItem takes
            // it out of both.
            InsertItem(rAddItem, _invenType);

            if (rAddItem.m_Data.m_count == 0)
            {
                // An entry whose stored count comes out as zero is taken off both lists again at
                // once; the caller gets the result of that removal.
                return RemoveItem(rAddItem, _isSave);
            }

            if (_isNewItem)
            {
                // The record is copied so that setting its count to the amount gained leaves the
                // live item's count as it is.
                VGItemInfo newInfo = new VGItemInfo(rAddItem.m_Data);
                newInfo.m_Data.m_count = _itemCount;
                m_newItemList.Add(newInfo);
            }

            // 메모리 호출
            if (_isSave)
            {
                // Saving goes through the item itself; NetLoadData and NetUpdateData pass false,
                // so server data is not saved item by item.
                rAddItem.SaveData();
            }

            return true;
        }

        /// <summary>
        /// Puts the item into the list for the given type. Any other type is ignored, so the item
        /// stays only in the master list.
        /// </summary>
        private void InsertItem(VGItemInfo _itemInfo, int _invenType)
        {
            switch (_invenType)
            {
                case TableItemInfo.InvenType_Bag:
                    {
                        m_inven_Bag.Add(_itemInfo);
                    }
                    break;
                case TableItemInfo.InvenType_Storage:
                    {
                        m_inven_Storage.Add(_itemInfo);
                    }
                    break;
            }
        }

        /// <summary>
        /// Uses the item's current m_invenType, so it must run before that field changes; otherwise
        /// it looks in the wrong list and removes nothing.
        /// </summary>
        private void RemoveItemInven(VGItemInfo _itemInfo)
        {
            switch (_itemInfo.m_Data.m_invenType)
            {
                case TableItemInfo.InvenType_Bag:
                    m_inven_Bag.Remove(_itemInfo);
                    break;
                case TableItemInfo.InvenType_Storage:
                    m_inven_Storage.Remove(_itemInfo);
                    break;
            }
        }

        /// <summary>
        /// Resolves the string id with an exact match and quietly does nothing when it is unknown.
        /// </summary>
        public void AddNewItem(long _uniqID, string _strID, int _itemCount)
        {
            T_Item_Info item = Singleton<AssetManager>.Instance.item_Info.Find(m =>
            {
                return m._str_ID == _strID;
            });
            if (item == null)
                return;
            AddNewItem(_uniqID, item.ID, _itemCount);
        }

        /// <summary>
        /// Handles a grant by unique id. A known id with count 0 removes that item; a known id with
        /// any other count changes nothing and returns. An unknown id is added to the bag only when
        /// both the count and the id are non-zero, and the id is also registered with AddNewItemID.
        /// </summary>
        public void AddNewItem(long _uniqID, int _assetID, int _itemCount)
        {
            Debug.Log("_uniqID   " + _uniqID + "   _assetID" + _assetID);
            T_Item_Info assetInfo = Singleton<AssetManager>.Instance.item_Info.FindID(_assetID);
            if (assetInfo == null)
                return;

            VGItemInfo rAddItem = FindUniqID(_uniqID);
            if(rAddItem != null)
            {
                if(_itemCount == 0)
                {
                    // Removal here passes true, and the code then falls through, so a new-item
                    // record with count 0 is still added below.
                    RemoveItem(rAddItem, true);
                }
                else
                {
                    Debug.Log("exist Item ID");
                    return;

                }
            }
            else
            {
                // 개수가 퍼가는 거일수 있으니... 
                if(_itemCount == 0)
                {
                    return;
                }

                // 고유 ID가 없는 아이템이 들어왔다
                if(_uniqID == 0) { 
                    return;
                }

                rAddItem = new VGItemInfo(TableItemInfo.InvenType_Bag, _uniqID, _assetID, _itemCount);
                if (rAddItem.IsValid() == false)
                    return;

                // 목록에 추가한다.
                m_itemList.Add(rAddItem);
                InsertItem(rAddItem, TableItemInfo.InvenType_Bag);
                AddNewItemID(_uniqID);
            }

            // The flag is a constant true, so every path that reaches this point adds a new-item
            // record.
            bool bIsNewItemInfo = true;
            if (bIsNewItemInfo)
            {
                VGItemInfo newInfo = new VGItemInfo(rAddItem.m_Data);
                newInfo.m_Data.m_count = _itemCount;
                m_newItemList.Add(newInfo);
            }
        }

        /// <summary>
        /// Returns the box's table rows for this string id that have a positive _pdf weight; rows
        /// with weight 0 or less can never be drawn.
        /// </summary>
        public List<T_Item_Box> FindBoxItemList(string _strID)
        {
            List<T_Item_Box> itemList = Singleton<AssetManager>.Instance.item_Box.FindAll(m =>
            {
                return ((m._str_ID.CompareTo(_strID) == 0) && 0 < m._pdf);
            });
            return itemList;
        }

        /// <summary>
        /// Compares the number of entries (slots) against the limit from VUserManager; an inventory
        /// counts as full once it reaches the limit. Unknown types are never full.
        /// </summary>
        public bool IsMaxInventory(int _invenType)
        {
            switch (_invenType)
            {
                case TableItemInfo.InvenType_Bag:
                    {
                        int curCount = m_inven_Bag.Count;
                        int maxCount = Singleton<VUserManager>.Instance.GetMaxSlot_Item();
                        if (curCount >= maxCount)
                            return true;
                    }
                    break;
                case TableItemInfo.InvenType_Storage:
                    {
                        int curCount = m_inven_Storage.Count;
                        int maxCount = Singleton<VUserManager>.Instance.GetMaxSlot_Item_Storage();
                        if (curCount >= maxCount)
                            return true;
                    }
                    break;
            }    

            return false;
        }

        /// <summary>
        /// Checks whether adding addCount entries would reach the limit. For example, a bag with 18
        /// entries, addCount 2 and a limit of 20 gives 20 &gt;= 20, which returns true.
        /// </summary>
        public bool IsMaxInventory(int _invenType, int addCount)
        {
            switch (_invenType)
            {
                case TableItemInfo.InvenType_Bag:
                    {
                        int curCount = m_inven_Bag.Count + addCount;
                        int maxCount = Singleton<VUserManager>.Instance.GetMaxSlot_Item();
                        if (curCount >= maxCount)
                            return true;
                    }
                    break;
                case TableItemInfo.InvenType_Storage:
                    {
                        int curCount = m_inven_Storage.Count + addCount;
                        int maxCount = Singleton<VUserManager>.Instance.GetMaxSlot_Item_Storage();
                        if (curCount >= maxCount)
                            return true;
                    }
                    break;
            }

            return false;
        }

        /// <summary>
        /// A box is openable only if it has at least one weighted row and the target inventory
        /// still has a free slot.
        /// </summary>
        public bool IsValidItemBox(string _strID, int _invenType)
        {
            List<T_Item_Box> itemList = FindBoxItemList(_strID);
            if (itemList.Count <= 0)
                return false;

            if (IsMaxInventory(_invenType))
                return false;

            return true;
        }

        /// <summary>
        /// Draws one item id from the box by weight. It returns 0 when the box has no rows, when
        /// the random index is out of range, or when the drawn id is missing from the item table,
        /// so 0 means failure.
        /// </summary>
        public int GetBoxRandomID(string _strID)
        {
            List<T_Item_Box> itemList = FindBoxItemList(_strID);
            if (itemList.Count == 0)
                return 0;

            // Built in the same order as itemList, so the index from GetRandBoxIndex refers to the
            // same row in both.
            List<int> randPdf = new List<int>();
            for (int i = 0; i < itemList.Count; i++)
            {
                randPdf.Add(itemList[i]._pdf);
            }

            int resultIndex = VDataUtil.GetRandBoxIndex(randPdf);
            if (resultIndex < 0 || itemList.Count <= resultIndex)
                return 0;

            int resultID = itemList[resultIndex]._item_ID;
            if (Singleton<AssetManager>.Instance.item_Info.FindID(resultID) == null)
            {
                Debug.LogError("Find not VItemManager.GetBoxRandomID !!! assetID: " + resultID);
                resultID = 0;
            }
            return resultID;
        }

        public bool IsDelItem(int _invenType, int _assetID, int _delCount)
        {
            if (GetDelItem(_invenType, _assetID, _delCount) == null)
                return false;
            return true;
        }

        /// <summary>
        /// Negates the count so that FindAddItem looks for a stack that can give it up; a count of
        /// zero or less returns null.
        /// </summary>
        public VGItemInfo GetDelItem(int _invenType, int _assetID, int _delCount)
        {
            if (_delCount <= 0)
                return null;

            // -값을 줬슴돠~
            VGItemInfo delItem = FindAddItem(_invenType, _assetID, -_delCount);
            return delItem;
        }

        /// <summary>
        /// Takes units from a single stack that can cover the whole count; it does not spread the
        /// removal across several stacks.
        /// </summary>
        public bool DelItem(int _invenType, int _assetID, int _delCount, bool _isSave = true)
        {
            VGItemInfo delItem = GetDelItem(_invenType, _assetID, _delCount);
            if (delItem == null)
                return false;

            return DelItem(delItem, _delCount, _isSave);
        }

        /// <summary>
        /// For example, a stack of 5 with 3 taken off is set to 2; taking off 5 or more drops the
        /// whole entry from both lists.
        /// </summary>
        public bool DelItem(VGItemInfo pItemInfo, int _delCount, bool _isSave = true)
        {
            int refreshCount = pItemInfo.m_Data.m_count - _delCount;
            if (refreshCount <= 0)
                return RemoveItem(pItemInfo, true);

            pItemInfo.SetCount(refreshCount);
            return true;
        }

        /// <summary>
        /// Returns whether the item was in the master list; it is taken from its inventory list by
        /// its current type.
        /// </summary>
        public bool RemoveItem(VGItemInfo _itemInfo, bool _isSave = true)
        {
            bool rResult = m_itemList.Remove(_itemInfo);
            RemoveItemInven(_itemInfo);

            return rResult;
        }

        /// <summary>
        /// Reads the asset's usable field as a target enum. STAGE_ONLY needs both a stage and the
        /// field game mode, CAMP_ONLY needs the camp, and any value not handled returns false.
        /// </summary>
        public bool IsUsable(VGItemInfo _itemInfo)
        {
            eUsing_Item_Target usableTarget = (eUsing_Item_Target)_itemInfo.m_Asset._is_usable;
            switch(usableTarget)
            {
                case eUsing_Item_Target.NONE:
                    return false;

                case eUsing_Item_Target.STAGE_ONLY:
                    if (Singleton<VUserManager>.Instance.IsStage() && Singleton<VUserManager>.Instance.GetGameMode() == Const.GAMEINSTANCE_MODE_FIELD)
                        return true;

                    // 캠프에선 안됨!
                    return false;

                case eUsing_Item_Target.CAMP_ONLY:
                    if (Singleton<VUserManager>.Instance.IsCamp())
                        return true;

                    return false;

                case eUsing_Item_Target.BOTH:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Runs in two phases: checks that run before the request, chosen by effect type, which may
        /// return without sending anything, then a reward request whose success callback applies
        /// the effect. This method does not change the item lists itself.
        /// </summary>
        public void SetUseItem(VGItemInfo _itemInfo, int _delCount, long _targetPlayerID)
        {
            // A missing item or a non-positive count closes every item popup instead of showing an
            // error.
            if (_itemInfo == null || _delCount <= 0)
            {
                ItemPopupManager.Instance.CloseAllPopup();
                return;
            }

            // Stops without a message when no single stack can give up _delCount units.
            bool isDelItem = IsDelItem(_itemInfo.m_Data.m_invenType, _itemInfo.m_Data.m_assetID, _delCount);
            if (isDelItem == false)
                return;

            string strRewardType = _itemInfo.m_Asset._effect_type;

            VPlayerUnit selectPlayerUnit = null;
            // A target id of 0 means no unit was chosen, which leaves selectPlayerUnit null.
            if (_targetPlayerID != 0)
            {
                selectPlayerUnit = Singleton<VPlayerManager>.Instance.FindUniqID(_targetPlayerID);
            }

            switch (strRewardType)
            {
                case "RECOVERY_HP":
                    {
                        if (selectPlayerUnit == null)
                        {
                            // With no target, the UI is switched into target-choosing mode and no
                            // request is sent; the same happens for MP, EXP and friendship items.
                            Singleton<UI_Control>.Instance.SendMessageUI("UseModeOn");
                            return;
                        }
                        if(selectPlayerUnit.GetHP()>=selectPlayerUnit.GetMaxHP())
                        {
                            CommonPopupManager.Instance.SimpleError("error_fullHPMP");
                            return;
                        }
                    }
                    break;
                case "RECOVERY_MP":
                    {
                        if (selectPlayerUnit == null)
                        {
                            Singleton<UI_Control>.Instance.SendMessageUI("UseModeOn");
                            return;
                        }
                        if (selectPlayerUnit.GetMP() >= selectPlayerUnit.GetMaxMP())
                        {
                            CommonPopupManager.Instance.SimpleError("error_fullHPMP");
                            return;
                        }
                    }
                    break;
                case "REWARD_EXP":
                    {
                        if (selectPlayerUnit == null)
                        {
                            Singleton<UI_Control>.Instance.SendMessageUI("UseModeOn");
                            return;
                        }

                        int curLevel = selectPlayerUnit.GetLevel();
                        int curMaxLevel = selectPlayerUnit.GetMaxLevel();
                        int grade = selectPlayerUnit.GetGrade();
                        var gradeInfo = Singleton<AssetManager>.Instance.character_Grade.Find(m => {
                            return (m._index == grade);
                        });

                        // At the unit's current level cap, no request is sent. If the level also
                        // reaches the grade's end maximum, grade 5 and up only get an error, and
                        // lower grades are offered soul awakening; otherwise the unit is offered a
                        // soul upgrade, with the grade's end level and the current cap in the
                        // message.
                        if (curMaxLevel <= curLevel)
                        {
                            // 영혼 각성으로 내모는 팝업!
                            if(gradeInfo._end_LV_max <= curLevel)
                            {
                                if(5 <= grade)
                                {
                                    CommonPopupManager.Instance.SimpleError("error_maxSoulAwaken3");
                                }    
                                else
                                {
                                    CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.ACTION, Localization.Get("error_maxSoulUpgrade1"), 
                                        () => { Singleton<UI_Control>.Instance.UIOn_SoulAwaken(selectPlayerUnit); },
                                        null, string.Empty, Localization.Get("go_to_soulAwaken"), string.Empty, string.Empty);
                                }    
                            }
                            else
                            {
                                string infomMessage = string.Format(Localization.Get("error_maxSoulAwaken1"), gradeInfo._end_LV_max, curMaxLevel);
                                CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.ACTION, infomMessage, 
                                    () => { Singleton<UI_Control>.Instance.UIOn_SoulUpgrade(selectPlayerUnit); },
                                    null, string.Empty, Localization.Get("go_to_soulUpgrade"), string.Empty, string.Empty);
                            }
                            return;
                        }
                    }
                    break;
                case "GAIN_FRIENDSHIP":
                    {
                        if (selectPlayerUnit == null)
                        {
                            Singleton<UI_Control>.Instance.SendMessageUI("UseModeOn");
                            return;
                        }
                    }
                    break;
                case "INCREASE_TORCH_VALUE":
                    {
                        // The cap comes from the TORCH_VALUE_MAX row of field_Common; a full torch
                        // stops the use before any request.
                        int maxOil = Singleton<GameAsset.AssetManager>.Instance.field_Common.Find(m => { return m._str_ID == "TORCH_VALUE_MAX"; })._value;
                        int curOil = Singleton<VFieldManager>.Instance.GetTorchLight();
                        if (curOil >= maxOil)
                        {
                            CommonPopupManager.Instance.SimpleError("error_oil_max");
                            return;
                        }
                    }
                    break;
                case "REWARD_RANDOM_GOLD":
                case "REWARD_RANDOM_GEM":
                    break;
                case "REWARD_RETURN":
                    break;
                case "MATERIAL_BOX":
                    break;
                case "CHARACTER_TICKET":
                    {
                        // With a full roster, the slot expansion flow starts instead of the ticket
                        // being used.
                        int curUnitCount = Singleton<VPlayerManager>.Instance.GetUnitCount();
                        int maxUnitCount = Singleton<VPlayerManager>.Instance.GetMaxUnitCount();
                        if(curUnitCount >= maxUnitCount)
                        {
                            Singleton<VPlayerManager>.Instance.ExpendSlot();
                            return;
                        }
                    }
                    break;
            }

            // 보상받는 패킷을 보내본다.
            // 아이템 사용이지만, 사이즈아가 넘어가서 한곳으로 모음~!
            VNetwork.CUserRewardPacket packet = new VNetwork.CUserRewardPacket();
            packet.reqType = VNetwork.CUserRewardPacket.REQTYPE_USE_ITEM;
            packet.paramStr = _itemInfo.GetUniqID().ToString();

            if (_targetPlayerID != 0)
                packet.resultStr1 = _targetPlayerID.ToString();

            // The callbacks capture _itemInfo, strRewardType and _targetPlayerID. Cases that
            // return early skip the UseFinish message at the end.
            Singleton<VRewardManager>.Instance.SendRequest(packet, netPackage =>
            {
                switch (strRewardType)
                {
                    case "RECOVERY_HP":
                        {
                            // 체력 회복
                            int value = _itemInfo.m_Asset._effect_value;
                            // Scales the base effect by the party potion bonus in percent and cuts
                            // off the fraction. For example, a value of 50 with a 25 bonus gives
                            // 50 * 1.25 = 62.5, which becomes 62.
                            value = (int)(value * (1f + Singleton<VMPartySkill>.Instance.GetPotionEff() / 100f));

                            // CharacterContainer is tried first; if it reports false, the unit
                            // found by id is healed directly. If neither applies, the callback
                            // returns before UseFinish.
                            if(Singleton<CharacterContainer>.Instance.Recovery_hpValue(_targetPlayerID, value))
                            {
                                Singleton<UI_Control>.Instance.UIRefresh_Bag();
                                Singleton<UI_Control>.Instance.GetSoundObj().WaterDrink();

                                UIRefreshManager.Instance.RefreshItemCount_Hp();
                            }
                            else
                            {
                                VPlayerUnit targetUnit = Singleton<VPlayerManager>.Instance.FindUniqID(_targetPlayerID);
                                if(targetUnit != null)
                                {
                                    targetUnit.ChangeHp(value, true);

                                    Singleton<UI_Control>.Instance.UIRefresh_Bag();
                                    Singleton<UI_Control>.Instance.GetSoundObj().WaterDrink();

                                    UIRefreshManager.Instance.RefreshItemCount_Hp();
                                }
                                else
                                {
                                    return;
                                }
                            }
                        }
                        break;

                    case "RECOVERY_MP":
                        {
                            // 마나 회복
                            int value = _itemInfo.m_Asset._effect_value;
                            value = (int)(value * (1f + Singleton<VMPartySkill>.Instance.GetPotionEff() / 100f));

                            // Mirrors the HP branch for MP, with the same scaling and fallback.
                            if(Singleton<CharacterContainer>.Instance.Recovery_mpValue(_targetPlayerID, value))
                            {
                                Singleton<UI_Control>.Instance.UIRefresh_Bag();
                                Singleton<UI_Control>.Instance.GetSoundObj().WaterDrink();

                                UIRefreshManager.Instance.RefreshItemCount_Mp();
                            }
                            else
                            {
                                VPlayerUnit targetUnit = Singleton<VPlayerManager>.Instance.FindUniqID(_targetPlayerID);
                                if(targetUnit != null)
                                {
                                    targetUnit.ChangeMp(value, true);

                                    Singleton<UI_Control>.Instance.UIRefresh_Bag();
                                    Singleton<UI_Control>.Instance.GetSoundObj().WaterDrink();

                                    UIRefreshManager.Instance.RefreshItemCount_Mp();
                                }
                                else
                                {
                                    return;
                                }
                            }
                        }
                        break;
                    case "REWARD_BLOOD":
                        {
                            break;
                        }
                    case "REWARD_EXP":
                        {
                            // The response's RewardJson holds a reward packet whose resultStr1
                            // lists the new level and experience of each affected unit.
                            ActionResult httpData = netPackage.GetResponseData();
                            int reqType = httpData.Get<int>("ReqType");
                            string rewardJson = httpData.Get<string>("RewardJson");
                            VNetwork.CUserRewardPacket curPacket = MathUtils.ParseJson<VNetwork.CUserRewardPacket>(rewardJson);

                            var expData = curPacket.resultStr1;
                            if (string.IsNullOrEmpty(expData) == false)
                            {
                                var expList = MathUtils.ParseJson<List<VPacketPlayerExp>>(expData);
                                if (expList == null)
                                    return;

                                int expCount = expList.Count;
                                for (int i = 0; i < expCount; ++i)
                                {
                                    VPlayerUnit playerUnit = Singleton<VPlayerManager>.Instance.FindUniqID(expList[i].uID);
                                    if (playerUnit == null)
                                        continue;

                                    // Server values replace the unit's stats instead of being
                                    // added to them.
                                    int curLevel = expList[i].Level;
                                    int curExp = expList[i].Exp;
                                    int curSkillPoint = expList[i].SkillPoint;
                                    int curIncreasePoint = expList[i].IncreasePoint;

                                    // The old ratio and level are captured before SetExpStat so
                                    // that the bag UI can animate from the old values to the new
                                    // ones.
                                    float oldRatio = playerUnit.GetExpRatio(); 
                                    int oldLevel = playerUnit.GetLevel();

                                    playerUnit.SetExpStat(curLevel, curExp, curSkillPoint, curIncreasePoint);

                                    float newRatio = playerUnit.GetExpRatio();
                                    int newLevel = playerUnit.GetLevel();

                                    if (Singleton<UI_Control>.Instance.IsOpenUI(eGUISetID.PartyBag))
                                    {
                                        var scrBag = Singleton<UI_Control>.Instance.GetScriptObj(eGUISetID.PartyBag).GetComponent<UI_PartyBag>();
                                        scrBag.UseExpPotion(playerUnit, oldLevel, newLevel, oldRatio, newRatio);
                                    }

                                    Singleton<UI_Control>.Instance.GetSoundObj().WaterDrink();
                                }
                                // When the experience list is present, the callback returns here
                                // and skips UseFinish; an empty resultStr1 falls through to it.
                                return;
                            }
                            break;
                        }

                    case "GAIN_FRIENDSHIP":
                        {
                            var httpData = netPackage.GetResponseData();
                            string rewardJson = httpData.Get<string>("rewardJson");
                            var curPacket = MathUtils.ParseJson<VNetwork.CUserRewardPacket>(rewardJson);

                            var player = Singleton<VPlayerManager>.Instance.FindUniqID(_targetPlayerID);
                            // Registers the friendship value from resultStr1, as an integer, under
                            // the target unit's asset id.
                            Singleton<VFriendshipManager>.Instance.RegitByAID(player.m_AssetInfo.ID, curPacket.resultStr1.ToInt());

                            break;
                        }
                    case "REWARD_RETURN":
                        {
                            // Marks the portal as used first. On a stage the player object uses
                            // the feather and all UI closes; anywhere else, the warp to camp
                            // happens only when the next scene is Depot.
                            Singleton<VFieldManager>.Instance.SetUsePortal();

                            // 스테이지에서는 그냥 나가기
                            if (Singleton<VUserManager>.Instance.IsStage())
                            {
                                var ply = GameObject.FindWithTag("Player").GetComponent<Player>();
                                ply.UseFeather();

                                Singleton<UI_Control>.Instance.CloseAllUI();
                            }  
                            else
                            {
                                if (GameManager.Instance.nextSceneName == "Depot")
                                {
                                    GameManager.Instance.WarpToCamp();
                                }  
                            }
                        }
                        break;

                    case "INCREASE_TORCH_VALUE":
                        {
                            // The torch value itself is not changed here; the UI is restarted and
                            // the oil counter is refreshed.
                            Singleton<UI_Control>.Instance.SendMessageUI("OnStartUI");
                            UIRefreshManager.Instance.RefreshItemCount_Oil();

                        }
                        break;

                    case "REWARD_RANDOM_GOLD":
                    case "REWARD_RANDOM_GEM":
                        break;
                    case "MATERIAL_BOX":
                        break;
                }

                // Reached by every case that does not return early.
                Singleton<UI_Control>.Instance.SendMessageUI("UseFinish");
            }, netPackage => {
                // On failure, only the item popups close; no item data changes.
                ItemPopupManager.Instance.CloseAllPopup();
            }, (int)eNetLoadingType.BLOCK_USER_ACTION);
        }

        /// <summary>
        /// 인벤 이동
        /// </summary>
        public bool NetMoveInven(VGItemInfo _targetItem, int _moveInvenType, Action<NetPackage> _successCall = null, Action<NetPackage> _failCall = null)
        {
            if (_targetItem.IsValid() == false)
                return false;

            if (_targetItem.GetInvenType() == _moveInvenType)
                return false;

            ActionParam reqParam = new ActionParam();
            reqParam["CmdType"] = 1;
            reqParam["StrParam1"] = _targetItem.GetUniqID().ToString();
            reqParam["StrParam2"] = _moveInvenType.ToString();
            reqParam["StrParam3"] = string.Empty;

            return SendAction.SendTcp((int)eSendSignal.ItemMoveInven, reqParam, true, _successCall, _failCall);
        }

        /// <summary>
        /// Moves an item locally. The order matters: RemoveItem must run while m_invenType still
        /// names the old inventory, and only then is the type switched and the data added again
        /// through AddItem as a fresh entry.
        /// </summary>
        public bool SetMoveInven(VGItemInfo _targetItem, int _moveInvenType, bool _isSave)
        {
            if (_targetItem.IsValid() == false)
                return false;

            if (_targetItem.GetInvenType() == _moveInvenType)
                return false;

            // 이전 인벤에서 지우고~
            if (RemoveItem(_targetItem, false) == false)
                return false;

            // 이동 할 인벤에 추가해준다!
            _targetItem.m_Data.m_invenType = _moveInvenType;

            bool isNewItem = false;
            // Passing false for the new-item flag keeps a move from being listed as a gained item.
            return AddItem(_targetItem.m_Data, _isSave, isNewItem);
        }


        public bool OnMoveScene(eSceneType _scene)
        {
            return true;
        }

        /// <summary>
        /// Empties the new-item list and writes the empty list to prefs so the next LoadNewItem
        /// starts empty.
        /// </summary>
        public void OnNewField()
        {
            m_newItemList.Clear();
            SaveNewItem();
        }

        /// <summary>
        /// Key passed to the base class for its own id list, separate from SaveKey_NewItemList.
        /// </summary>
        protected override string GetNewItemKey()
        {
            return "newItem_idList";
        }

        /// <summary>
        /// Combines entries of one item by recipe. It needs _need_value * combineCount entries
        /// (stacks, not units) and enough gold, then sends the unique ids of the first entries in
        /// list order. For example, _need_value 3 with combineCount 2 needs 6 entries and
        /// -(_need_gold * 2) gold.
        /// </summary>
        public void ItemCombine(int _invenType, string _strID,int combineCount, Action _refresh )
        {
            T_Camp_Craft_Item craftInfo = Singleton<GameAsset.AssetManager>.Instance.item_Craft.Find(m => { return m._strID == _strID; });
            if(craftInfo == null)
            {
                Debug.LogError("Not found craft info");
                CommonPopupManager.Instance.SimpleError(Localization.Get("error_NotFoundCraftInfo"));
                return;
            }

            List<VGItemInfo> itemList = m_itemList.FindAll(m => (m.m_Asset._str_ID == _strID && m.m_Data.m_invenType == _invenType));
            if(itemList.Count < craftInfo._need_value * combineCount)
            {
                Debug.LogError("Not enough craft item count");
                CommonPopupManager.Instance.SimpleError(Localization.Get("error_NotEnoughNeedItem"));
                return;
            }

            // The gold check gets a negative amount to test spending; when it fails, this method
            // shows nothing itself.
            if (VUserManager.Instance.IsValidGold(-craftInfo._need_gold * combineCount) == false)
                return;
            
            List<long> makeUID = new List<long>();
            for (int i = 0; i < craftInfo._need_value * combineCount; i++)
            {
                makeUID.Add(itemList[i].GetUniqID());
            }

            VNetwork.CUserRewardPacket packet = new VNetwork.CUserRewardPacket();
            packet.reqType = (int)eItemCraftType.ITEM_COMBINE;
            packet.paramStr = MathUtils.ToJson(makeUID);

            // On success, _refresh is called once for each sent id still found in itemList, for
            // example six times in the case above; the item lists are not changed here, and there
            // is no failure callback.
            Singleton<VRewardManager>.Instance.SendRequest(packet, _netPackage =>
            {
                List<VGItemInfo> deleteItemList = itemList.FindAll(m => { 
                    return makeUID.Contains(m.GetUniqID()); 
                });

                for(int i = 0; i < deleteItemList.Count; i++)
                {
                    _refresh();
                }
            }, null, (int)eNetLoadingType.BLOCK_USER_ACTION);
        }
    }
}
