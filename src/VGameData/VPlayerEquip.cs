/*
 * Holds the five equipment slots of one owner, indexed WEAPON 0, HELMET 1, ARMOR 2, BOOTS 3 and
 * ACCESSORY 4, and sums the stats of what is equipped. The static GetPartIndex overloads turn a
 * parts-type string, an equip item, an equip asset or an asset ID into that slot index, resolving
 * through the asset tables down to the string. An empty slot holds a default VGEquipInfo rather
 * than null, so readers test IsValid. SetEquip checks inventory type, owner and slot before
 * storing an item, and the stat getters count only valid items marked usable.
 */
using System;
using System.Collections.Generic;
using GameAsset;
using HFramework;

namespace VGameData
{
    public class VPlayerEquip
    {
        /// <summary>
        /// Compared with each item's owner ID in SetEquip; items belonging to another owner are
        /// rejected.
        /// </summary>
        public long m_ownerID;
        public List<VGEquipInfo> m_equipList;

        public VPlayerEquip(long _ownerID)
        {
            m_ownerID = _ownerID;
            // Builds the five empty slots; every other method assumes the list exists.
            ClearData();
        }

        public VPlayerEquip(long _ownerID, List<VDataEquipInfo> info)
        {
            m_ownerID = _ownerID;
            ClearData(info);
        }

        //장착 타입 검색
        public static int GetPartIndex(string _parts_type)
        {
            // Exact match on the type string; anything else, lower-case names included, returns
            // -1.
            if (0 == _parts_type.CompareTo("WEAPON"))
            {
                return 0;
            }
            else if (0 == _parts_type.CompareTo("HELMET"))
            {
                return 1;
            }
            else if (0 == _parts_type.CompareTo("ARMOR"))
            {
                return 2;
            }
            else if (0 == _parts_type.CompareTo("BOOTS"))
            {
                return 3;
            }
            else if (0 == _parts_type.CompareTo("ACCESSORY"))
            {
                return 4;
            }
            else
            {
                return -1;
            }
        }

        public static int GetPartIndex(VGEquipInfo _itemInfo)
        {
            if (_itemInfo.IsValid() == false)
                return -1;

            return GetPartIndex(_itemInfo.m_AssetType._parts_type);
        }

        public static int GetPartIndex(T_Item_Equip_Info _itemAsset)
        {
            if (_itemAsset == null) return -1;
            // Resolves the item's equip-type string to its T_Item_Equip_Type row and uses that
            // row's parts type, e.g. an item whose type row has parts type BOOTS maps to 3; no
            // matching row gives -1.
            T_Item_Equip_Type pAsset = AssetManager.Instance.item_Equip_Type.Find((T_Item_Equip_Type m) => { return m._equip_type.CompareTo(_itemAsset._equip_type_strID) == 0; });
            if (pAsset == null) return -1;
            return GetPartIndex(pAsset._parts_type);
        }

        public static int GetPartIndex(int _equipAssetID)
        {
            T_Item_Equip_Info pAsset = AssetManager.Instance.item_Equip_Info.FindID(_equipAssetID);
            if (pAsset == null) return -1;
            return GetPartIndex(pAsset);
        }

        public void ClearData()
        {
            m_equipList = new List<VGEquipInfo>();
            // Always exactly five slots, matching the five indices GetPartIndex can return.
            for (int i = 0; i < 5; i++)
            {
                m_equipList.Add(new VGEquipInfo());
            }
        }

        public void ClearData(List<VDataEquipInfo> equipDataList)
        {
            m_equipList = new List<VGEquipInfo>();
            for (int i = 0; i < 5; i++)
            {
                // Slots past the end of the list stay empty and entries beyond the fifth are
                // ignored, e.g. a four-entry list fills slots 0 to 3 and leaves slot 4 empty.
                if (equipDataList.Count <= i)
                {
                    //accessory가 추가되면서 서버에서 데이터를 정상적으로 못 날려주고 있음.
                    //데이터가 부족하다고 assert를 뱉고 있기 때문에
                    //데이터가 부족하면 무시하도록 처리하였다.
                    m_equipList.Add(new VGEquipInfo());
                }
                else
                {
                    // Slot i takes list entry i, so the incoming list must already be in slot
                    // order.
                    m_equipList.Add(new VGEquipInfo(equipDataList[i], true));
                }
            }
        }

        public bool IsValidIndex(int _partIndex)
        {
            if (_partIndex < 0 || _partIndex >= m_equipList.Count)
            {
                return false;
            }
            return true;
        }

        public List<VGEquipInfo> GetList()
        {
            return m_equipList;
        }

        public VGEquipInfo GetItem(int _partIndex)
        {
            if (_partIndex < 0 || _partIndex >= m_equipList.Count)
            {
                return null;
            }
            return m_equipList[_partIndex];
        }

        /// <summary>
        /// Returns 0 both for an out-of-range index and for an empty slot.
        /// </summary>
        public long GetUniqID(int _partIndex)
        {
            var pItem = GetItem(_partIndex);
            if (pItem == null)
                return 0;

            if (pItem.IsValid() == false)
                return 0;

            return pItem.GetUniqID();
        }

        public int GetAssetID(int _partIndex)
        {
            var pItem = GetItem(_partIndex);
            if (pItem == null)
                return 0;

            if (pItem.IsValid() == false)
                return 0;

            return pItem.GetAssetID();
        }

        private bool SetItem(int _partIndex, VGEquipInfo _equipItem)
        {
            if (_partIndex < 0 || _partIndex >= m_equipList.Count)
            {
                return false;
            }
            m_equipList[_partIndex] = _equipItem;
            return true;
        }

        public VGEquipInfo FindItem(long _uniqID)
        {
            // Searches every slot, empty ones included, and returns the first whose unique ID
            // matches, or null.
            return m_equipList.Find((VGEquipInfo m) => { return m.GetUniqID() == _uniqID; });
        }

        public bool IsExist(int _partIndex)
        {
            var pItem = GetItem(_partIndex);
            if (pItem == null)
                return false;
            return pItem.IsValid();
        }

        public bool IsExistUniqID(long _uniqID)
        {
            return (FindItem(_uniqID) == null) == false;
        }

        public void SetOwnerID(long _uniqID)
        {
            m_ownerID = _uniqID;
        }

        public bool SetEquip(int _partIndex, VGEquipInfo _item)
        {
            // An invalid item empties the slot instead, so passing an empty VGEquipInfo works as
            // an unequip and the result reports whether anything was removed.
            if (_item.IsValid() == false)
                return RemoveEquip(_partIndex);

            // Only items from the Equip inventory, owned by this owner and belonging to exactly
            // this slot, are accepted.
            if (_item.m_Data.m_invenType != (int)VMaterialManager.eInvenType.Equip)
                return false;
            if (_item.m_Data.m_ownerID != m_ownerID)
                return false;

            if (GetPartIndex(_item) != _partIndex)
                return false;

            VGEquipInfo pItem = GetItem(_partIndex);
            if (pItem == null)
                return false;

            // An occupied slot is emptied and then overwritten; the displaced item is not
            // returned, so a caller that needs it must read it with GetItem beforehand.
            if (pItem.IsValid() == true)
                RemoveEquip(_partIndex);

            SetItem(_partIndex, _item);
            return true;
        }

        public bool SetEquip(VGEquipInfo _item)
        {
            // Unlike the indexed overload, an invalid item is rejected rather than treated as a
            // removal, since no slot can be derived from it.
            if (_item.IsValid() == false)
                return false;

            int index = GetPartIndex(_item);
            if (index == -1)
                return false;

            return SetEquip(index, _item);
        }

        public bool RemoveEquip(int _partIndex)
        {
            VGEquipInfo pItem = GetItem(_partIndex);
            if (pItem == null)
                return false;
            if (pItem.IsValid() == false)
                return false;

            // Stores a fresh empty info rather than null, keeping the list at five entries.
            SetItem(_partIndex, new VGEquipInfo());
            return true;
        }

        public bool RemoveEquipID(long _uniqID)
        {
            VGEquipInfo pItem = FindItem(_uniqID);
            if (pItem == null)
                return false;
            if (pItem.IsValid() == false)
                return false;

            // Uses the slot index stored on the item itself, not the position where FindItem found
            // it.
            SetItem(pItem.m_partIndex, new VGEquipInfo());
            return true;
        }

        public int GetATK()
        {
            int ret = 0;
            foreach (VGEquipInfo equipInfo in m_equipList)
            {
                // Items not marked usable add nothing; e.g. a usable weapon with ATK 30 and an
                // unusable accessory with ATK 5 give 30.
                if (equipInfo.IsValid() == true && equipInfo.m_useAble == true)
                    ret += equipInfo.m_Data.m_ATK;
            }
            return ret;
        }

        public int GetDEF()
        {
            int ret = 0;
            foreach (VGEquipInfo equipInfo in m_equipList)
            {
                if (equipInfo.IsValid() == true && equipInfo.m_useAble == true)
                    ret += equipInfo.m_Data.m_DEF;
            }
            return ret;
        }

        public int GetSTR()
        {
            int ret = 0;
            foreach (VGEquipInfo equipInfo in m_equipList)
            {
                if (equipInfo.IsValid() == true && equipInfo.m_useAble == true)
                    ret += equipInfo.m_Data.m_STR;
            }
            return ret;
        }

        public int GetAGI()
        {
            int ret = 0;
            foreach (VGEquipInfo equipInfo in m_equipList)
            {
                if (equipInfo.IsValid() == true && equipInfo.m_useAble == true)
                    ret += equipInfo.m_Data.m_AGI;
            }
            return ret;
        }

        public int GetINT()
        {
            int ret = 0;
            foreach (VGEquipInfo equipInfo in m_equipList)
            {
                if (equipInfo.IsValid() == true && equipInfo.m_useAble == true)
                    ret += equipInfo.m_Data.m_INT;
            }
            return ret;
        }

        public void SetUseableCheck(T_Character_Job_Info jobAsset)
        {
            foreach (VGEquipInfo equipInfo in m_equipList)
            {
                // IsUseable is called on each occupied slot with the job asset and its return
                // value is ignored; empty slots are skipped.
                if (equipInfo.IsValid() == true)
                    equipInfo.IsUseable(jobAsset);
            }
        }
    }
}
