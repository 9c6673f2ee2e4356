/*
 * Manages the one mart in a field and keeps the server packet VPacketFMartInfo and the local
 * objects in step. LoadMart rebuilds the local objects from the packet. CreateMart, GoMartField
 * and NewMartData go the other way: they pick a mart row, generate its contents and slots, and
 * write their save data back into the packet. m_fieldMartType selects the live kind: 1 for the
 * Chochiri mart, 2 for the Bachiri inn, 3 for the blacksmith (which has no sub-object) and 0 for
 * none. VGBaciriMart pairs one Bachiri entry with its table row.
 */
using System;
using System.Collections.Generic;

using HFramework;
using GameAsset;


namespace VGameData
{
    // 장터
    public class VMartGoods
    {
        public int type;
        public int assetID;
    }

    public class VGMartInfo
    {
        /// <summary>
        /// Every sub-object exists from construction, so later code calls ClearData and IsValid on
        /// them without null checks.
        /// </summary>
        public VGMartInfo() {
            m_Data = new VPacketFMartInfo();
            m_fieldMartType = 0;
            m_AssetMartInfo = null;
            m_ChochiriMart = new VMart_Chochiri();
            m_BachiriMart = new VMart_Bachiri();
            m_MartSlot1 = new VMart_Slot1();
            m_MartSlot2 = new VMart_Slot2();
        }

        public VPacketFMartInfo m_Data { get; private set; }
        public int m_fieldMartType { get; private set; }//전체=0, 초치리마트=1, 바치리여관=2, 고치리 대장간=3
        public T_Field_Mart_Info m_AssetMartInfo { get; private set; }
        public VMart_Chochiri m_ChochiriMart { get; private set; }
        public VMart_Bachiri  m_BachiriMart { get; private set; }
        public VMart_Slot1 m_MartSlot1 { get; private set; }
        public VMart_Slot2 m_MartSlot2 { get; private set; }


        /// <summary>
        /// Clears the packet and every sub-object in place instead of replacing them.
        /// </summary>
        public void ClearMart()
        {
            m_Data.ClearData();

            m_fieldMartType = 0;
            m_AssetMartInfo = null;
            m_ChochiriMart.ClearData();
            m_BachiriMart.ClearData();
            m_MartSlot1.ClearData();
            m_MartSlot2.ClearData();
        }

        public int GetMartType()
        {
            return m_fieldMartType;
        }
        /// <summary>
        /// Only types 1 and 2 have their own save data; the blacksmith and the no-mart case give an
        /// empty string.
        /// </summary>
        public string GetSaveData_Mart()
        {
            switch(m_fieldMartType)
            {
                case 1://"초치리마트"
                    return m_ChochiriMart.GetSaveData();
                case 2://"바치리여관"
                    return m_BachiriMart.GetSaveData();
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// These slot accessors return null, 0 or an empty string when the slot is invalid, so
        /// callers can use them without checking the slot first.
        /// </summary>
        public VMart_Slot1 GetMartSlot1()
        {
            if(m_MartSlot1.IsValid() == false)
            {
                return null;
            }
            return m_MartSlot1;
        }
        public int GetID_Slot1()
        {
            if(m_MartSlot1.IsValid() == false)
            {
                return 0;
            }
            return m_MartSlot1.m_Asset.ID;
        }
        public string GetSaveData_Slot1()
        {
            if(m_MartSlot1.IsValid() == false)
            {
                return string.Empty;
            }
            return m_MartSlot1.GetSaveData();
        }
        public VMart_Slot2 GetMartSlot2()
        {
            if(m_MartSlot2.IsValid() == false)
            {
                return null;
            }
            return m_MartSlot2;
        }
        public int GetID_Slot2()
        {
            if(m_MartSlot2.IsValid() == false)
            {
                return 0;
            }
            return m_MartSlot2.m_Asset.ID;
        }
        public string GetSaveData_Slot2()
        {
            if(m_MartSlot2.IsValid() == false)
            {
                return string.Empty;
            }
            return m_MartSlot2.GetSaveData();
        }

        /////////////////////////////////////////////////////
        // setData
        //////////////////////////////////////
        // 서버의 마트 데이터 세팅
        // 마트 세팅
        public bool SetMartData(VPacketFMartInfo _martInfo)
        {
            // The packet reference is replaced before loading because LoadMart reads m_Data.
            m_Data = _martInfo;
            bool isComplete = LoadMart();
            return isComplete;
        }
        // 서버의 마트 데이터를 사용해서 로컬데이터 복원
        public bool LoadMart()
        {
            // Everything is reset first so that nothing from a previous mart survives a load of a
            // different one.
            m_fieldMartType = 0;
            m_AssetMartInfo = null;
            m_ChochiriMart.ClearData();
            m_BachiriMart.ClearData();
            m_MartSlot1.ClearData();
            m_MartSlot2.ClearData();
            // A MartID of 0 means no mart, and it counts as a successful load.
            if(m_Data.MartID == 0)
            {
                return true;
            }
            m_AssetMartInfo = AssetManager.Instance.mart_Info.Find(m => m.ID == m_Data.MartID);
            if(m_AssetMartInfo == null)
            {
                // An id missing from the table is zeroed in the packet as well, and the load
                // reports failure.
                m_Data.MartID = 0;
                return false;
            }
            int loadLevel = m_AssetMartInfo._mart_level;
            // The mart row's type string picks the kind and loads it at the row's level; the match
            // is an exact string comparison.
            if(m_AssetMartInfo._mart_type.CompareTo("CHOCHIRI_MART") == 0)
            {
                m_fieldMartType = 1;
                m_ChochiriMart.SetLoadData(m_Data, loadLevel);
            }
            else if(m_AssetMartInfo._mart_type.CompareTo("BACHIRI_INN") == 0)
            {
                m_fieldMartType = 2;
                m_BachiriMart.SetLoadData(m_Data, loadLevel);
            }
            else if(m_AssetMartInfo._mart_type.CompareTo("GOCHIRI_BLACKSMITH") == 0)
            {
                m_fieldMartType = 3;
            }
            else
            {
                UnityEngine.Debug.LogError("Find not _mart_type !!! _mart_type: " + m_AssetMartInfo._mart_type);
                return false;
            }

            // A slot is loaded only when the packet has a slot id, using the slot type named in
            // the mart row.
            if(m_Data.MartSlotID1 != 0)
            {
                m_MartSlot1.SetLoadData(m_Data, m_AssetMartInfo._mart_slot1_type);
            }
            if(m_Data.MartSlotID2 != 0)
            {
                m_MartSlot2.SetLoadData(m_Data, m_AssetMartInfo._mart_slot2_type);
            }

            return true;
        }
        /// <summary>
        /// Only resolves m_AssetMartInfo for the given packet. m_Data and the sub-objects are
        /// untouched, and for MartID 0 m_AssetMartInfo also keeps its old value.
        /// </summary>
        public bool LoadMart(VPacketFMartInfo _martInfo)
        {
            if(_martInfo.MartID == 0)
            {
                return true;
            }
            m_AssetMartInfo = AssetManager.Instance.mart_Info.Find(m => m.ID == _martInfo.MartID);
            if(m_AssetMartInfo == null)
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// Works in two stages. First the zone's _mart_pct is rolled. On a hit, rows with a
        /// matching _strID and a positive _pdf are collected and their weights are passed in the
        /// same order, so the index VDataUtil.GetRandBoxIndex returns maps back to mart_Infos.
        /// Returns null on a miss, when no rows match, or when the index is -1.
        /// </summary>
        public static T_Field_Mart_Info GetMartBoxAsset(T_Field_Zone_Info _zoneAsset)
        {
            T_Field_Mart_Info _martAsset = null;

            List<int> _itemPDF = new List<int>();
            bool isHit = RandomUtils.IsHit(_zoneAsset._mart_pct);

            if (isHit)
            {
                List<T_Field_Mart_Info> mart_Infos = AssetManager.Instance.mart_Info.FindAll(m => m._strID.CompareTo(_zoneAsset._mart_strID) == 0 && m._pdf > 0);
                if (mart_Infos.Count == 0)
                {
                    UnityEngine.Debug.LogError("martList is zero !!! _mart_str_ID: " + _zoneAsset._mart_strID);
                    return _martAsset;
                }

                _itemPDF = new List<int>();
                for (int i = 0; i < mart_Infos.Count; i++)
                {
                    _itemPDF.Add(mart_Infos[i]._pdf);
                }
                int rndItemIndex = VDataUtil.GetRandBoxIndex(_itemPDF);
                if (rndItemIndex == -1)
                {
                    UnityEngine.Debug.LogError("Find not martIndex !!! _mart_str_ID: " + _zoneAsset._mart_strID);
                    return _martAsset;
                }
                _martAsset = mart_Infos[rndItemIndex];
            }

            return _martAsset;
        }


        /// <summary>
        /// The packet fields are blanked before ClearMart. A zero or unknown id therefore leaves no
        /// mart at all, yet the method still returns true.
        /// </summary>
        public bool CreateMart(int _martID)
        {
            m_Data.MartID = 0;
            m_Data.MartSlotID1 = 0;
            m_Data.MartSlotID2 = 0;
            m_Data.MartInfoJson = string.Empty;

            m_Data.MartSlotInfo1 = string.Empty;
            m_Data.MartSlotInfo2 = string.Empty;
            ClearMart();

            List<int> _spdf = new List<int>();

            // _martID값이 있으면 그 ID로 Mart 생성
            T_Field_Mart_Info _martAsset = null;
            if (_martID != 0)
            {
                _martAsset = AssetManager.Instance.mart_Info.FindID(_martID);
            }
            if (_martAsset != null)
            {
                NewMartData(_martAsset);
            }

            return true;
        }

        /// <summary>
        /// index picks one of the candidate rows, defaulting to the first. With no candidates it
        /// returns false before clearing, so the current mart stays as it was.
        /// </summary>
        public bool GoMartField(VDataFieldInfo _userFieldInfo, T_Field_Info fieldAsset, int index = 0)
        {
            // 장소의 마트스트링 ID로 생성을 시도한다.

            List<T_Field_Mart_Info> fieldMart = AssetManager.Instance.mart_Info.FindAll(m => m._strID.CompareTo(fieldAsset._mart_str_ID) == 0 && m._pdf > 0);
            if (fieldMart.Count == 0)
            {
                UnityEngine.Debug.LogError("martList is zero !!! _mart_str_ID: " + fieldAsset._mart_str_ID);
                return false;
            }

            ClearMart();

            return NewMartData(fieldMart[index]);
        }


        /// <summary>
        /// Writes the mart id and row into the packet, then builds the sub-object through its
        /// static CreateData, which replaces the instance. Save data goes into MartInfoJson only
        /// when the new sub-object is valid.
        /// </summary>
        private bool NewMartData(T_Field_Mart_Info _martAsset)
        {
            if (_martAsset.ID == 0)
            {
                return false;
            }

            m_Data.MartID = _martAsset.ID;
            m_AssetMartInfo = _martAsset;
            int loadLevel = _martAsset._mart_level;
            if (_martAsset._mart_type.CompareTo("CHOCHIRI_MART") == 0)// "CHOCHIRI_MART"
            {
                m_fieldMartType = 1;
                m_ChochiriMart = VMart_Chochiri.CreateData(loadLevel);
                if (m_ChochiriMart.IsValid())
                {
                    m_Data.MartInfoJson = m_ChochiriMart.GetSaveData();
                }
            }
            else if (_martAsset._mart_type.CompareTo("BACHIRI_INN") == 0)// "BACHIRI_INN"
            {
                m_fieldMartType = 2;
                m_BachiriMart = VMart_Bachiri.CreateData(loadLevel);
                if (m_BachiriMart.IsValid())
                {
                    m_Data.MartInfoJson = m_BachiriMart.GetSaveData();
                }
            }
            else if (_martAsset._mart_type.CompareTo("GOCHIRI_BLACKSMITH") == 0)// "GOCHIRI_BLACKSMITH"
            {
                m_fieldMartType = 3;
            }
            else
            {
                // An unknown type is only logged. The method continues to the slots and returns
                // true, with m_fieldMartType left as it was.
                UnityEngine.Debug.LogErrorFormat("Find not _mart_type !!! _mart_type: {0}", _martAsset._mart_type);
            }

            // 확률에 의해 슬롯 설정
            bool isRndSlot1 = RandomUtils.IsHit(_martAsset._mart_slot1_pct);
            if (isRndSlot1)
            {
                m_MartSlot1 = VMart_Slot1.CreateData(_martAsset._mart_slot1_type);
                if (m_MartSlot1.IsValid())
                {
                    m_Data.MartSlotID1 = m_MartSlot1.m_Asset.ID;
                    m_Data.MartSlotInfo1 = m_MartSlot1.GetSaveData();
                }
            }
            bool isRndSlot2 = RandomUtils.IsHit(_martAsset._mart_slot2_pct);
            if (isRndSlot2)
            {
                m_MartSlot2 = VMart_Slot2.CreateData(_martAsset._mart_slot2_type);
                if (m_MartSlot2.IsValid())
                {
                    m_Data.MartSlotID2 = m_MartSlot2.m_Asset.ID;
                    m_Data.MartSlotInfo2 = m_MartSlot2.GetSaveData();
                }
            }

            VPlayerManager.Instance.ClearLocal();

            return true;
        }
        ////////////////////////////////////
        public int GetChochiriGoodsPrice(int goodsId)
        {
            // Returns 0 when the Chochiri mart is not valid, -1 when no goods in its list has this
            // id, and otherwise that goods' price.
            if (!m_ChochiriMart.IsValid())
            {
                return 0;
            }

            for (int i = 0; i < m_ChochiriMart.m_itemList.Count; i++)
            {
                if (m_ChochiriMart.m_itemList[i].m_Asset.ID == goodsId)
                {
                    return m_ChochiriMart.m_itemList[i].m_Asset._goods_price;
                }
            }
            return -1;
        }
    }

    /// <summary>
    /// One Bachiri inn entry by table id, with its hp, mp, cost and a count.
    /// </summary>
    public class VDataBachiriMart
    {
        public int m_aID;
        public int m_hp;
        public int m_mp;
        public int m_cost;
        public int m_count;  // 서버에서 사용

        public VDataBachiriMart()
        {
            m_aID = 0;
            m_hp = 0;
            m_mp = 0;
            // Cost defaults to 1 rather than 0.
            m_cost = 1;
            m_count = 0;
        }
    }

    public class VGBaciriMart
    {
        public VGBaciriMart()
        {
            m_Data = new VDataBachiriMart();
            m_Asset = null;
        }
        /// <summary>
        /// The table row is looked up from the data's id and may be null; IsValid requires both a
        /// nonzero id and a row.
        /// </summary>
        public VGBaciriMart(VDataBachiriMart _data)
        {
            m_Data = _data;
            m_Asset = AssetManager.Instance.mart_Bachiri.FindID(_data.m_aID);
        }

        public VDataBachiriMart m_Data { get; private set; }
        public T_Field_Mart_Bachiri m_Asset { get; private set; }


        public bool IsValid()
        {
            if(m_Data.m_aID == 0)
            {
                return false;
            }
            if(m_Asset == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Replaces the row without checking it against m_Data.m_aID.
        /// </summary>
        public void SetAsset(T_Field_Mart_Bachiri _asset)
        {
            m_Asset = _asset;
        }
    }
}
