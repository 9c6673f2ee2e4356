/*
 * Runs a mart slot that sells character units. CreateData picks one table row of the requested
 * slot type from the rows' _pdf values, empties VPlayerManager's BOX page and creates
 * _reward_value units there. Each unit becomes a VGMartSlot1 entry with a rolled sale percentage.
 * An entry stores the unit's serial, asset id, grade and max level, which is what GetSaveData
 * writes as JSON. SetLoadData reverses this: it finds the row from the packet's MartSlotID1,
 * empties the BOX page again and recreates each saved unit from its stored fields.
 */
using UnityEngine;
using System.Collections.Generic;
using GameAsset;
using HFramework;

namespace VGameData
{
    public class VDataMartSlot1
    {
        public int      m_aID;
        public int      m_salePct;
        public int      m_count;

        /// <summary>
        /// Serial of the unit in the BOX page that this entry sells. AddGoods uses it to find the
        /// unit, and SetLoadData recreates the unit under it.
        /// </summary>
        public long     m_uSerial;
        public int      m_assetID;
        public int      m_grade;
        public int      m_maxLv;

        public VDataMartSlot1()
        {
            m_aID       = 0;
            m_salePct   = 0;
            m_count     = 0;

            m_uSerial   = 0L;
            m_assetID   = 0;
            m_grade     = 0;
            m_maxLv     = 0;
        }
    }

    public class VGMartSlot1
    {
        public VGMartSlot1()
        {
            m_Data              = new VDataMartSlot1();
        }

        public VGMartSlot1(VDataMartSlot1 _data)
        {
            m_Data              = _data;
        }

        public VDataMartSlot1   m_Data { get; private set; }

        /// <summary>
        /// An entry counts only when the row id, serial, asset id and grade are all non-zero and
        /// the max level is positive.
        /// </summary>
        public bool IsValid()
        {
            if (m_Data.m_aID == 0
                || m_Data.m_uSerial == 0
                || m_Data.m_assetID == 0
                || m_Data.m_grade == 0
                || m_Data.m_maxLv <= 0
                )
            {
                return false;
            }

            return true;
        }
    }

    public class VMart_Slot1
    {
        public bool                             m_isLoaded;
        /// <summary>
        /// The single table row chosen for this slot. IsValid requires it as well as m_isLoaded,
        /// and SetLoadData restores it from MartSlotID1.
        /// </summary>
        public T_Field_Mart_slot1               m_Asset;
        public List<VGMartSlot1>                m_itemList;

        public VMart_Slot1()
        {
            m_isLoaded                  = false;
            m_Asset                     = null;
            m_itemList                  = new List<VGMartSlot1>();
        }

        public void ClearData()
        {
            m_isLoaded                  = false;
            m_Asset                     = null;

            m_itemList.Clear();
        }

        public bool IsValid()
        {
            if (!m_isLoaded
                || m_Asset == null)
            {
                return false;
            }

            return true;
        }

        public T_Field_Mart_slot1 GetAsset()
        {
            return m_Asset;
        }

        public void SetAsset(T_Field_Mart_slot1 _asset)
        {
            m_Asset                     = _asset;
        }

        public bool AddGoods(T_Field_Mart_slot1 _assetGoods, long _uSerial, int _assetID, int _grade, int _maxLevel)
        {
            // The entry is rejected before any lookup when an id or the grade is zero or the max
            // level is not positive.
            if (_assetGoods.ID == 0 || _assetID == 0 || _grade == 0 || _maxLevel <= 0)
            {
                return false;
            }

            T_Character_Info unitAsset     = AssetManager.Instance.character_Info.FindID(_assetID);
            if (unitAsset == null)
            {
                return false;
            }

            // The unit must already exist in the BOX page under this serial, so callers create the
            // unit first and only then call AddGoods.
            VPlayerUnit newItem     = VPlayerManager.Instance.FindUniqID((int)eInvenPageType.BOX, _uSerial);
            if (newItem == null)
            {
                return false;
            }

            VGMartSlot1 newGoods    = new VGMartSlot1();
            newGoods.m_Data.m_aID           = _assetGoods.ID;
            // The sale percentage is rolled from the row's decrease min and max values through
            // RandomUtils.GetRandomMax. The count starts at 0.
            newGoods.m_Data.m_salePct       = RandomUtils.GetRandomMax(_assetGoods._decrease_cost_pct_min, _assetGoods._decrease_cost_pct_max);
            newGoods.m_Data.m_count         = 0;
            newGoods.m_Data.m_uSerial       = _uSerial;
            newGoods.m_Data.m_assetID       = _assetID;
            newGoods.m_Data.m_grade         = _grade;
            newGoods.m_Data.m_maxLv         = _maxLevel;

            if (!newGoods.IsValid())
            {
                return false;
            }

            m_itemList.Add(newGoods);

            return true;
        }

        public static VMart_Slot1 CreateData(string _mart_slot1_type)
        {
            VMart_Slot1 newData             = new VMart_Slot1();
            List<T_Field_Mart_slot1> goodsAssetList     = AssetManager.Instance.mart_Slot1.FindAll(m => m._mart_slot1_type == _mart_slot1_type);

            // With no row for this type, the mart returns with m_isLoaded false and no asset, so
            // IsValid reports false.
            if (goodsAssetList.Count == 0)
            {
                Debug.LogError("VMart_Slot1.goodsAssetList is zero !!! _mart_slot1_type: " + _mart_slot1_type);
                return newData;
            }
            
            // The weights are gathered in goodsAssetList order, so the index GetRandBoxIndex
            // returns maps straight back to a row.
            List<int>   rates = new List<int>();
            for (int i = 0; i < goodsAssetList.Count; i++)
            { 
                rates.Add(goodsAssetList[i]._pdf);
            }

            int rndSumIndex                 = VDataUtil.GetRandBoxIndex(rates);
            newData.m_Asset                 = goodsAssetList[rndSumIndex];

            int skillGrade                  = 100;
            // The BOX page is emptied before new units are created, so afterwards it holds only
            // this roll's units.
            VPlayerManager.Instance.RemoveAll((int)eInvenPageType.BOX, true);
            // One unit is created per point of _reward_value. A unit that fails to create or
            // register is logged and skipped: with _reward_value 3 and one failure, the list ends
            // with 2 entries.
            for (int i = 0; i < newData.m_Asset._reward_value; i++)
            {
                // 캐릭터 리워드 생성
                VPlayerUnit newItem         = VPlayerManager.Instance.AddBoxUnit(newData.m_Asset._reward_str_ID, (int)eInvenPageType.BOX, skillGrade);

                if (newItem == null)
                {
                    Debug.LogError("VMart_Slot1 AddBoxUnit Error!!! _reward_str_ID=" + newData.m_Asset._reward_str_ID);
                    continue;
                }

                bool isValid                = newData.AddGoods(
                    newData.m_Asset
                    , newItem.GetUniqID()
                    , newItem.m_Data.m_assetID
                    , newItem.m_Data.m_grade
                    , newItem.m_Data.m_maxLevel
                );

                if (!isValid)
                {
                    Debug.LogError("VMart_Slot1 AddGoods Error!!! uniqID=" + newItem.GetUniqID());
                    continue;
                }
            }

            // An empty list is only logged. The mart is still marked loaded because a row was
            // chosen.
            if (newData.m_itemList.Count <= 0)
            {
                Debug.LogError("VMart_Slot1.m_itemList is zero !!! _mart_slot1_type: " + _mart_slot1_type);
            }

            newData.m_isLoaded          = true;
            return newData;
        }

        public string GetSaveData()
        {
            List<VDataMartSlot1> itemInfoList    = new List<VDataMartSlot1>();
            foreach (VGMartSlot1 gMartSlot1 in m_itemList)
            {
                itemInfoList.Add(gMartSlot1.m_Data);
            }

            string rtnStr                   = MathUtils.ToJson(itemInfoList);
            return rtnStr;
        }

        public bool SetLoadData(VPacketFMartInfo _martInfo, string _mart_slot1_type)
        {
            ClearData();

            // A MartID of 0 means there is no saved mart. False is returned and the
            // already-cleared state is kept.
            if (_martInfo.MartID == 0)
            {
                return false;
            }

            m_Asset                         = AssetManager.Instance.mart_Slot1.FindID(_martInfo.MartSlotID1);

            if (m_Asset == null)
            {
                Debug.LogError("VMart_Slot1.m_Asset is null. m_martSlotID1=" + _martInfo.MartSlotID1);
                return false;
            }

            // The BOX page is emptied first, so the units recreated below are the only ones in it.
            VPlayerManager.Instance.RemoveAll((int)eInvenPageType.BOX, true);
            List<VDataMartSlot1> saveData   = MathUtils.ParseJson<List<VDataMartSlot1>>(_martInfo.MartSlotInfo1);
            foreach (VDataMartSlot1 itemInfo in saveData)
            {
                VGMartSlot1 loadItem                   = new VGMartSlot1(itemInfo);

                // The entry joins the list before its unit is recreated, so a failed AddNewUnit
                // below only logs and the entry stays listed.
                m_itemList.Add(loadItem);
                
                // 직접 AddBoxUnit을 호출하면 훈련 누적 스택이 초기화됨.
                string createInfo               = MathUtils.ToJson(new VNetwork.VReward_CharacterInfo{UniqID = loadItem.m_Data.m_uSerial, MaxLevel = loadItem.m_Data.m_maxLv});
                // The unit is rebuilt from JSON carrying the saved serial and max level, so it
                // keeps the serial this entry refers to. The asset id and grade are passed
                // separately.
                VPlayerUnit newUnit             = VPlayerManager.Instance.AddNewUnit(createInfo, loadItem.m_Data.m_assetID, (int)eInvenPageType.BOX, loadItem.m_Data.m_grade);

                if (newUnit == null)
                {
                    Debug.LogErrorFormat("VMart_Slot1 AddNewUnit Error!!! createInfo={0}, assetid={1}, grade={2}", createInfo, loadItem.m_Data.m_assetID, loadItem.m_Data.m_grade);
                    continue;
                }
            }

            m_isLoaded                      = true;
            return true;
        }

        public void SaveData()
        {
            VFieldManager.Instance.SaveData_Slot1();
        }
    }
}
