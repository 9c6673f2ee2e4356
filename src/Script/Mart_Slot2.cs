/*
 * Runs a mart slot held by one NPC whose kind comes from the chosen table row's _name:
 * "NPC_WANDERER" maps to type 1, "NPC_TELEPORT" to 2, "NPC_EVIL_SOUL" to 3 and any other name to
 * 0. VGMartSlot2 holds that type's data in one of three shapes: a list of reward records for type
 * 1, or a single record for types 2 and 3. Its ClearData allocates only the field matching the
 * type. VMart_Slot2.CreateData picks a row from the rows' _pdf values and fills the slot through
 * SetGoods. GetSaveData serializes whichever shape is active. SetLoadData parses that shape back,
 * choosing it by the type of the row named in MartSlotID2.
 */
using UnityEngine;
using System.Collections.Generic;
using GameAsset;
using HFramework;

namespace VGameData
{
// Wanderer
    public class VDataMartSlot2_Type1
    {
        /// <summary>
        /// Table row id. For type 1, both reward records built from one row share this id.
        /// </summary>
        public int  m_aID;
        /// <summary>
        /// Reward type, id and count copied from the VRewardItem that SetGoods resolved for this
        /// record.
        /// </summary>
        public int  m_rType;
        public int  m_rID;
        public int  m_rValue;
        public int  m_buyCnt;

        public VDataMartSlot2_Type1()
        {
            m_aID       = 0;
            m_rType     = 0;
            m_rID       = 0;
            m_rValue    = 0;
            m_buyCnt    = 0;
        }
    }

// Teleporter
    public class VDataMartSlot2_Type2
    {
        public int  m_aID;
        public int  m_buyCnt;

        public VDataMartSlot2_Type2()
        {
            m_aID       = 0;
            m_buyCnt    = 0;
        }
    }

// EvilSoul
    public class VDataMartSlot2_Type3
    {
        public int  m_aID;
        public int  m_buyCnt;

        public VDataMartSlot2_Type3()
        {
            m_aID       = 0;
            m_buyCnt    = 0;
        }
    }

    public class VGMartSlot2
    {
        /// <summary>
        /// Selects the field in use: 1 uses m_DataList, 2 uses m_Data2 and 3 uses m_Data3. After
        /// ClearData the other two fields are null, and for 0 or an unknown value all three are
        /// null.
        /// </summary>
        public int                              m_npcType;
        public List<VDataMartSlot2_Type1>       m_DataList;
        public VDataMartSlot2_Type2             m_Data2;
        public VDataMartSlot2_Type3             m_Data3;

        /// <summary>
        /// Leaves the type at 0 with every field null, which IsValid reports as false.
        /// </summary>
        public VGMartSlot2()
        {
            m_npcType           = 0;
            m_DataList          = null;
            m_Data2             = null;
            m_Data3             = null;
        }
        
        public VGMartSlot2(int _npcType)
        {
            ClearData(_npcType);
        }

        /// <summary>
        /// The type comes from the row's name, and the JSON is parsed into the matching shape. An
        /// empty string, or a type that maps to 0, keeps the data ClearData allocated.
        /// </summary>
        public VGMartSlot2(T_Field_Mart_slot2 _asset, string _martInfo)
        {
            int rtnType         = VMart_Slot2.GetNpcType(_asset);

            ClearData(rtnType);

            if (!string.IsNullOrEmpty(_martInfo))
            {
                if (this.m_npcType == 1)
                {
                    this.m_DataList     = MathUtils.ParseJson<List<VDataMartSlot2_Type1>>(_martInfo);
                }
                else if (this.m_npcType == 2)
                {
                    this.m_Data2        = MathUtils.ParseJson<VDataMartSlot2_Type2>(_martInfo);
                }
                else if (this.m_npcType == 3)
                {
                    this.m_Data3        = MathUtils.ParseJson<VDataMartSlot2_Type3>(_martInfo);
                }
            }
        }

        /// <summary>
        /// These constructors set the type through ClearData, then replace the freshly allocated
        /// field with the given object itself.
        /// </summary>
        public VGMartSlot2(List<VDataMartSlot2_Type1> _dataList)
        {
            ClearData(1);
            m_DataList                  = _dataList;
        }

        public VGMartSlot2(VDataMartSlot2_Type2 _data)
        {
            ClearData(2);
            m_Data2                     = _data;
        }

        public VGMartSlot2(VDataMartSlot2_Type3 _data)
        {
            ClearData(3);
            m_Data3                     = _data;
        }

        /// <summary>
        /// Reallocates empty data for the current type, discarding the current contents.
        /// </summary>
        public void ClearData()
        {
            ClearData(m_npcType);
        }

        /// <summary>
        /// All three fields are nulled first, so only the one matching _npcType is allocated. Type
        /// 0 or an unknown type leaves all three null.
        /// </summary>
        public void ClearData(int _npcType)
        {
            m_npcType                   = _npcType;

            m_DataList                  = null;
            m_Data2                     = null;
            m_Data3                     = null;
            switch (_npcType)
            {
                case 1:
                    m_DataList          = new List<VDataMartSlot2_Type1>();
                    break;

                case 2:
                    m_Data2             = new VDataMartSlot2_Type2();
                    break;

                case 3:
                    m_Data3             = new VDataMartSlot2_Type3();
                    break;
            }
        }

        /// <summary>
        /// Type 1 is valid with at least one reward record, and types 2 and 3 are valid when their
        /// record has a non-zero id. Any other type falls to false without reading its null fields.
        /// </summary>
        public bool IsValid()
        {
            switch (m_npcType)
            {
                case 1:
                    if (m_DataList.Count > 0)
                    {
                        return true;
                    }
                    break;

                case 2:
                    if (m_Data2.m_aID != 0)
                    {
                        return true;
                    }
                    break;

                case 3:
                    if (m_Data3.m_aID != 0)
                    {
                        return true;
                    }
                    break;

                default:
                    break;
            }

            return false;
        }
    }

    public class VMart_Slot2
    {
        public bool                             m_isLoaded;
        public T_Field_Mart_slot2               m_Asset;
        /// <summary>
        /// Starts as an empty type-0 holder. SetGoods and SetLoadData replace this object rather
        /// than filling it.
        /// </summary>
        public VGMartSlot2                      m_SlotData;

        public VMart_Slot2()
        {
            m_isLoaded                  = false;
            m_Asset                     = null;
            m_SlotData                  = new VGMartSlot2();
        }

        public void ClearData()
        {
            m_isLoaded                  = false;
            m_Asset                     = null;

            // Resetting to type 0 leaves all three data fields null, so IsValid stays false until
            // new slot data is set.
            m_SlotData.ClearData(0);
        }

        public bool IsValid()
        {
            if (!m_isLoaded
                || m_Asset == null)
            {
                return false;
            }

            if (!m_SlotData.IsValid())
            {
                return false;
            }

            return true;
        }

        public static int GetNpcType(T_Field_Mart_slot2 _martAsset)
        {
            return GetNpcType(_martAsset._name);
        }

        /// <summary>
        /// Unrecognized names, including null, map to 0, which no slot data shape accepts as valid.
        /// </summary>
        public static int GetNpcType(string _npcName)
        {
            switch (_npcName)
            {
                case "NPC_WANDERER":
                    return 1;
                case "NPC_TELEPORT":
                    return 2;
                case "NPC_EVIL_SOUL":
                    return 3;
                default:
                    return 0;
            }
        }

        public T_Field_Mart_slot2 GetAsset()
        {
            return m_Asset;
        }

        public void SetAsset(T_Field_Mart_slot2 _asset)
        {
            m_Asset                     = _asset;
        }

        /// <summary>
        /// Builds a new VGMartSlot2 for the row's NPC type. The row and slot data are committed
        /// only when the result passes IsValid; on failure, m_Asset and m_SlotData keep their
        /// previous values.
        /// </summary>
        public bool SetGoods(T_Field_Mart_slot2 _assetGoods)
        {
            if (_assetGoods.ID == 0)
            {
                return false;
            }

            int _npcType                = GetNpcType(_assetGoods);

            VGMartSlot2 newGoods        = new VGMartSlot2(_npcType);
            if (_npcType == 1)
            {
                // Type 1 takes up to two rewards, from the row's reward1 and reward2 columns. Each
                // invalid reward is logged and skipped. One valid reward still makes the slot
                // valid, while two invalid ones leave the list empty and the call fails.
                VRewardItem newReward1      = VRewardManager.GetItem(_assetGoods._reward1_type, _assetGoods._reward1_str_ID, _assetGoods._reward1_value);
                if (newReward1.IsValid())
                {
                    VDataMartSlot2_Type1 newWandererMart    = new VDataMartSlot2_Type1();
                    newWandererMart.m_aID       = _assetGoods.ID;
                    newWandererMart.m_rType     = newReward1.m_Type;
                    newWandererMart.m_rID       = newReward1.m_ID;
                    newWandererMart.m_rValue    = newReward1.m_Count;
                    newWandererMart.m_buyCnt    = 0;

                    newGoods.m_DataList.Add(newWandererMart);
                }
                else
                {
                    Debug.LogError(
                                        "VMart_Slot2.Wanderer invalid newReward1. _reward1_type=" + _assetGoods._reward1_type 
                                    +   ", _reward1_str_ID" + _assetGoods._reward1_str_ID
                                    +   ", _reward1_value" + _assetGoods._reward1_value
                        );
                }

                VRewardItem newReward2      = VRewardManager.GetItem(_assetGoods._reward2_type, _assetGoods._reward2_str_ID, _assetGoods._reward2_value);
                if (newReward2.IsValid())
                {
                    VDataMartSlot2_Type1 newWandererMart    = new VDataMartSlot2_Type1();
                    newWandererMart.m_aID       = _assetGoods.ID;
                    newWandererMart.m_rType     = newReward2.m_Type;
                    newWandererMart.m_rID       = newReward2.m_ID;
                    newWandererMart.m_rValue    = newReward2.m_Count;
                    newWandererMart.m_buyCnt    = 0;

                    newGoods.m_DataList.Add(newWandererMart);
                }
                else
                {
                    Debug.LogError(
                                        "VMart_Slot2.Wanderer invalid newReward2. _reward2_type=" + _assetGoods._reward2_type 
                                    +   ", _reward2_str_ID" + _assetGoods._reward2_str_ID
                                    +   ", _reward2_value" + _assetGoods._reward2_value
                        );
                }
            }
            else if (_npcType == 2)
            {
                // Types 2 and 3 store only the row id and a zero buy count. Since a zero id was
                // rejected above, they always pass IsValid.
                VDataMartSlot2_Type2 newData     = new VDataMartSlot2_Type2();
                newData.m_aID                    = _assetGoods.ID;
                newData.m_buyCnt                 = 0;

                newGoods.m_Data2                 = newData;
            }
            else if (_npcType == 3)
            {
                VDataMartSlot2_Type3 newData     = new VDataMartSlot2_Type3();
                newData.m_aID                    = _assetGoods.ID;
                newData.m_buyCnt                 = 0;

                newGoods.m_Data3                 = newData;
            }

            // A row whose name maps to type 0 has no data shape and fails here.
            if (!newGoods.IsValid())
            {
                Debug.LogError("VMart_Slot2.newGoods invalid. assetID=" + _assetGoods.ID);
                return false;
            }

            m_Asset     = _assetGoods;
            m_SlotData  = newGoods;
            
            return true;
        }

        public static VMart_Slot2 CreateData(string _mart_slot2_type)
        {
            VMart_Slot2 newData             = new VMart_Slot2();
            List<T_Field_Mart_slot2> goodsAssetList     = AssetManager.Instance.mart_Slot2.FindAll(m => m._mart_slot2_type == _mart_slot2_type);

            // With no row for this type, the mart returns unloaded and without an asset.
            if (goodsAssetList.Count == 0)
            {
                Debug.LogError("VMart_Slot2.goodsAssetList is zero !!! _mart_slot2_type: " + _mart_slot2_type);
                return newData;
            }

            // The weights follow goodsAssetList order, so the index GetRandBoxIndex returns
            // selects the matching row.
            List<int>   rates = new List<int>();
            for (int i = 0; i < goodsAssetList.Count; i++)
            {
                rates.Add(goodsAssetList[i]._pdf);
            }

            int rndSumIndex                 = VDataUtil.GetRandBoxIndex(rates);
            // The picked row is stored before SetGoods, so it stays set even when SetGoods fails,
            // and the error log below reads its id.
            newData.m_Asset                 = goodsAssetList[rndSumIndex];

            bool isValid                    = newData.SetGoods(newData.m_Asset);

            // m_isLoaded is set only on success, so a failed pick returns a mart whose IsValid is
            // false.
            if (isValid)
            {
                newData.m_isLoaded          = true;
            }
            else
            {
                Debug.LogError("VMart_Slot2 SetGoods Error!!! assetID=" + newData.m_Asset.ID);
            }

            return newData;
        }

        /// <summary>
        /// Serializes only the active shape. Type 0 yields an empty string.
        /// </summary>
        public string GetSaveData()
        {
            string rtnStr                           = string.Empty;

            if      (m_SlotData.m_npcType == 1)
            {
                rtnStr  = MathUtils.ToJson(m_SlotData.m_DataList);
            }
            else if (m_SlotData.m_npcType == 2)
            {
                rtnStr  = MathUtils.ToJson(m_SlotData.m_Data2);
            }
            else if (m_SlotData.m_npcType == 3)
            {
                rtnStr  = MathUtils.ToJson(m_SlotData.m_Data3);
            }

            return rtnStr;
        }

        public bool SetLoadData(VPacketFMartInfo _martInfo, string _mart_slot2_type)
        {
            ClearData();

            // A MartID of 0 means there is no saved mart. The cleared, unloaded state is kept and
            // false is returned.
            if (_martInfo.MartID == 0)
            {
                return false;
            }

            m_Asset             = AssetManager.Instance.mart_Slot2.FindID(_martInfo.MartSlotID2);

            if (m_Asset == null)
            {
                Debug.LogError("VMart_Slot2.m_Asset is null. m_martSlotID2=" + _martInfo.MartSlotID2);
                return false;
            }
            
            // The NPC type comes from the row named by MartSlotID2, not from the saved JSON, so
            // that JSON must be in the shape for that row's type.
            int npcType         = GetNpcType(m_Asset._name);

            // 방랑자
            if (npcType == 1)
            {
                var saveData    = MathUtils.ParseJson<List<VDataMartSlot2_Type1>>(_martInfo.MartSlotInfo2);
                // When parsing yields null, m_SlotData keeps the cleared type-0 state that
                // ClearData left.
                if (saveData != null)
                {
                    m_SlotData  = new VGMartSlot2(saveData);
                }
            }
            // 텔레포트
            else if (npcType == 2)
            {
                var saveData    = MathUtils.ParseJson<VDataMartSlot2_Type2>(_martInfo.MartSlotInfo2);
                if (saveData != null)
                {
                    m_SlotData  = new VGMartSlot2(saveData);
                }
            }
            // 저주받은..
            else if (npcType == 3)
            {
                var saveData    = MathUtils.ParseJson<VDataMartSlot2_Type3>(_martInfo.MartSlotInfo2);
                if (saveData != null)
                {
                    m_SlotData  = new VGMartSlot2(saveData);
                }
            }

            // m_isLoaded is set for every row found, including rows of type 0 and null parses. A
            // true result therefore does not mean IsValid is true, and callers that need content
            // should check IsValid.
            m_isLoaded          = true;
            return true;
        }

        public void SaveData()
        {
            VFieldManager.Instance.SaveData_Slot2();
        }
    }
}
