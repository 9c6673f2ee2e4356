/*
 * Keeps a player deck: a fixed row of slots holding unit unique IDs, where 0 marks an empty slot,
 * plus a parallel cache of positions in VPlayerManager's unit list. Refresh rebuilds that cache
 * and also clears IDs the manager no longer holds, so it can change the deck data itself.
 * GetPlayer reads a unit through the cache and checks its ID. SetPlayer keeps each unit, and each
 * assetID, in at most one slot. Nothing here adds or removes slots; the slot count is the length
 * of m_Data.m_idList.
 */
using System;
using System.Collections.Generic;

using HFramework;

namespace VGameData
{
    public class VPlayerDeck
    {
        public VPlayerDeck()
        {
            m_Data = new VDataPlayerDeck();
            // The cache starts empty, so GetUnitIndex returns -1 for every slot and GetPlayer
            // returns null until Refresh fills it.
            m_UnitIndexList = new List<int>();
        }

        public VDataPlayerDeck m_Data { get; set; }

        /// <summary>
        /// After Refresh, entry i is the position in VPlayerManager.m_UnitList of the unit in slot
        /// i, or -1 when the slot is empty.
        /// </summary>
        public List<int> m_UnitIndexList { get; set; }

        public bool IsActive()
        {
            // Only an m_activeType of 1 counts as active; 0, 2 or any other value does not.
            return m_Data.m_activeType == 1 ? true : false;
        }

        public Int64 GetID(int _slotIndex)
        {
            // An out-of-range index returns 0, the same value as an empty slot, so callers cannot
            // tell the two apart.
            if (_slotIndex < 0 || _slotIndex >= m_Data.m_idList.Count)
                return 0;
            return m_Data.m_idList[_slotIndex];
        }
        public int GetUnitIndex(int _slotIndex)
        {
            if (_slotIndex < 0 || _slotIndex >= m_UnitIndexList.Count)
                return -1;
            return m_UnitIndexList[_slotIndex];
        }

        public VPlayerUnit GetPlayer(int _slotIndex)
        {
            Int64 uniqID = GetID(_slotIndex);
            if (uniqID == 0)
                return null;

            int unitIdx = GetUnitIndex(_slotIndex);
            if (unitIdx == -1)
                return null;

            // The cached position is used without a bounds check, so the cache must come from a
            // Refresh made after the last change to the manager's list.
            VPlayerUnit pUnit = Singleton<VPlayerManager>.Instance.m_UnitList[unitIdx];
            // If the unit at the cached position has another uniqID, the cache is stale. Refresh
            // rebuilds it, but this call still returns null; the next call sees the rebuilt cache.
            if (pUnit != null && pUnit.m_Data.m_uniqID != uniqID)
            {
                Refresh();
                return null;
            }
            
            return pUnit;
        }

        public List<Int64> GetIDList()
        {
            // This returns the deck's own list, so a caller's edits change the deck without a
            // Refresh.
            return m_Data.m_idList;
        }

        public List<VPlayerUnit> RtnUnitList(bool _includeEmptySlot = false)
        {
            List<VPlayerUnit> pList = new List<VPlayerUnit>();
            for (int i = 0; i < m_Data.m_idList.Count; ++i)
            {
                // GetPlayer may call Refresh partway through the loop, and later slots then read
                // the rebuilt cache.
                VPlayerUnit pUnit = GetPlayer(i);

                if (pUnit != null)
                    pList.Add(pUnit);
                else if (_includeEmptySlot)
                    pList.Add(VPlayerManager.EmptyUnit);
            }

            return pList;
        }

        public bool IsExistID(Int64 _uniqID)
        {
            for (int i = 0; i < m_Data.m_idList.Count; ++i)
            {
                if (m_Data.m_idList[i] == _uniqID)
                    return true;
            }

            return false;
        }

        public int GetEmptySlotIndex()
        {
            for (int i = 0; i < m_Data.m_idList.Count; ++i)
            {
                if (m_Data.m_idList[i] == 0)
                    return i;
            }

            return -1;
        }

        public int GetEmptySlotCount()
        {
            int iCount = 0;
            for (int i = 0; i < m_Data.m_idList.Count; ++i)
            {
                if (m_Data.m_idList[i] == 0)
                    ++iCount;
            }

            return iCount;
        }

        public int GetExistSlotCount()
        {
            int iCount = 0;
            for (int i = 0; i < m_Data.m_idList.Count; ++i)
            {
                if (m_Data.m_idList[i] != 0)
                    ++iCount;
            }

            return iCount;
        }

        public int GetMaxSlotCount()
        {
            return m_Data.m_idList.Count;
        }

        public bool IsEmptySlot(int _slotIndex)
        {
            // An out-of-range index also counts as an empty slot.
            return GetID(_slotIndex) == 0 ? true : false;
        }

        public bool IsEmptySlot()
        {
            return GetEmptySlotCount() > 0 ? true : false;
        }

        public bool SetPlayer(int _slotIndex, Int64 _uniqID)
        {
            VPlayerUnit pUnit = Singleton<VPlayerManager>.Instance.FindUniqID(_uniqID);
            if (pUnit == null)
                return false;

            return SetPlayer(_slotIndex, pUnit);
        }

        public bool SetPlayer(int _slotIndex, VPlayerUnit _pUnit)
        {
            Int64 uniqID = _pUnit.GetUniqID();

            if (_slotIndex < 0 || _slotIndex >= m_Data.m_idList.Count)
                return false;
            // Setting the ID a slot already holds returns false and does not refresh.
            if (m_Data.m_idList[_slotIndex] == uniqID)
                return false;

            // Example: with deck [A,B,0], SetPlayer(2, A) clears slot 0 and gives [0,B,A]. Other
            // slots are also cleared if their unit is no longer found or if it shares the new
            // unit's assetID.
            if (uniqID != 0)
            {
                for (int i = 0; i < m_Data.m_idList.Count; ++i)
                {
                    if (i == _slotIndex)
                        continue;

                    if (m_Data.m_idList[i] == uniqID)
                    {
                        // 다른 슬롯에 존재하면 기존 위치 데이터 제거
                        m_Data.m_idList[i] = 0;
                    }
                    else if (m_Data.m_idList[i] != 0)
                    {
                        VPlayerUnit pUnit = Singleton<VPlayerManager>.Instance.FindUniqID(m_Data.m_idList[i]);
                        if (pUnit == null)
                        {
                            // 중복불가 캐릭터가 없다면 제거
                            m_Data.m_idList[i] = 0;
                        }
                        else if (_pUnit.m_Data.m_assetID == pUnit.m_Data.m_assetID)
                        {
                            // 캐릭터 하나 더 획득 했을 경우 새로 얻은 캐릭터에서 원래 파티에 존재한 캐릭터 파티를 제거하는 예외처리..
                            m_Data.m_idList[i] = 0;
                        }
                    }
                }                
            }

            m_Data.m_idList[_slotIndex] = uniqID;

            // The cache is rebuilt so that GetUnitIndex matches the new IDs.
            Refresh();
            return true;
        }

        public bool AddPlayer(Int64 _uniqID)
        {
            int slotIdx = GetEmptySlotIndex();
            if (slotIdx == -1)
                return false;

            // If the unit is already in the deck, SetPlayer moves it to this first empty slot and
            // clears its old slot.
            return SetPlayer(slotIdx, _uniqID);
        }

        public bool AddPlayer(VPlayerUnit _pUnit)
        {
            int slotIdx = GetEmptySlotIndex();
            if (slotIdx == -1)
                return false;

            return SetPlayer(slotIdx, _pUnit);
        }

        public int RemovePlayer(Int64 _uniqID)
        {
            // Returning early keeps an ID of 0 from matching, and clearing, every empty slot.
            if (_uniqID == 0)
                return 0;

            int iRemoveCount = 0;
            for (int i = 0; i < m_Data.m_idList.Count; ++i)
            {
                if (m_Data.m_idList[i] == _uniqID)
                {
                    m_Data.m_idList[i] = 0;
                    // The cache is updated in place rather than through Refresh.
                    m_UnitIndexList[i] = -1;
                    ++iRemoveCount;
                }
            }

            return iRemoveCount;
        }

        public void Refresh()
        {
            // When m_deckIndex is 0, the cache and the IDs are left untouched.
            if (m_Data.m_deckIndex == 0)
                return;

            m_UnitIndexList = new List<int>();
            for (int i = 0; i < m_Data.m_idList.Count; ++i)
            {
                int iIndex = -1;
                if (m_Data.m_idList[i] != 0)
                {
                    iIndex = Singleton<VPlayerManager>.Instance.m_UnitList.FindIndex(m => m.m_Data.m_uniqID == m_Data.m_idList[i]);
                    // An ID missing from the manager's list is cleared to 0 here.
                    if (iIndex == -1) // 자동 리프레쉬
                        m_Data.m_idList[i] = 0;
                }

                m_UnitIndexList.Add(iIndex);
            }
        }
    }
}
