/*
 * Keeps the goods of a mart whose rewards are resolved under the "EQUIP_BOX" reward type, and
 * places equipment and costume rewards as items in VEquipManager inventory type
 * EQUIP_BOX_INVEN_TYPE. VDataChochiriMart is the serialized record of one entry, VGChochiriMart
 * pairs it with its table asset, and VMart_Chochiri creates, saves and restores the whole list.
 * CreateData empties that inventory, then rolls each candidate of the level by its appearance
 * chance. AddGoods creates the inventory item and keeps its serial. SetLoadData restores a saved
 * list from JSON and creates inventory items again only for costume entries saved without a
 * serial.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameAsset;
using HFramework;

namespace VGameData
{
    public class VDataChochiriMart
    {
        public int      m_aID;
        public int      m_rType;
        public int      m_rID;
        public int      m_rValue;

        /// <summary>
        /// Serial of the inventory item created for this entry. It is 0 when the reward was neither
        /// equipment nor costume.
        /// </summary>
        public long     m_rUniqID;
        /// <summary>
        /// Read only on load, where a costume entry without a serial parses it as a
        /// VReward_EquipInfo. AddGoods leaves it empty.
        /// </summary>
        public string   m_itemInfo;
        public int      m_buyType;

        public VDataChochiriMart()
        {
            m_aID           = 0;
            m_rType         = 0;
            m_rID           = 0;
            m_rValue        = 0;
            m_rUniqID       = 0L;

            m_itemInfo      = string.Empty;
            m_buyType       = 0;
        }
    }

    public class VGChochiriMart
    {
        public VDataChochiriMart  m_Data { get; private set; }
        public T_Field_Mart_Chochiri  m_Asset { get; private set; }

        public VGChochiriMart()
        {
            m_Data          = new VDataChochiriMart();
            m_Asset         = null;
        }

        public VGChochiriMart(VDataChochiriMart _data)
        {
            m_Data          = _data;
            // The asset is looked up from the saved m_aID. An id missing from the table leaves
            // m_Asset null, and IsValid then reports false.
            m_Asset         = AssetManager.Instance.mart_Chochiri.FindID(_data.m_aID);
        }

        public bool IsValid()
        {
            if (m_Data.m_aID == 0 || m_Data.m_rType == 0)
            {
                return false;
            }
            if (m_Asset == null)
            {
                return false;
            }

            return true;
        }

        public void SetAsset(T_Field_Mart_Chochiri _asset)
        {
            m_Asset         = _asset;
        }
    }

// VMart_Chochiri
    public class VMart_Chochiri
    {
        private const int EQUIP_BOX_INVEN_TYPE = 201;

        public bool m_isLoaded;
        public List<VGChochiriMart> m_itemList;

        public VMart_Chochiri()
        {
            m_isLoaded          = false;
            m_itemList          = new List<VGChochiriMart>();
        }

        public void ClearData()
        {
            m_isLoaded          = false;
            m_itemList.Clear();
        }

        public bool IsValid()
        {
            return m_isLoaded;
        }

        public List<T_Field_Mart_Chochiri> GetAssetList()
        {
            List<T_Field_Mart_Chochiri> rtnAssetList = new List<T_Field_Mart_Chochiri>();

            foreach(VGChochiriMart gChochiriMart in m_itemList)
            {
                rtnAssetList.Add(gChochiriMart.m_Asset);
            }

            return rtnAssetList;
        }

        public bool AddGoods(T_Field_Mart_Chochiri _assetGoods)
        {
            // The reward is resolved from the asset's string id and value under the "EQUIP_BOX"
            // type. An invalid reward adds nothing, and false is returned.
            VRewardItem reward      = VRewardManager.GetItem("EQUIP_BOX", _assetGoods._reward_str_ID, _assetGoods._reward_value);
            if (!reward.IsValid())
            {
                return false;
            }

            long uSerial    = 0L;

            // Only equipment and costume rewards get an inventory item. Every other reward type
            // keeps serial 0.
            if (reward.m_Type == (int)eRewardItemType.EQUIP || reward.m_Type == (int)eRewardItemType.COSTUME)
            {
                // The item goes into the EQUIP_BOX_INVEN_TYPE inventory with the reward id and
                // count. The returned serial is what m_rUniqID stores.
                uSerial = VEquipManager.Instance.AddNewItem(string.Empty, EQUIP_BOX_INVEN_TYPE, reward.m_ID, reward.m_Count);
            }

            VGChochiriMart newGoods         = new VGChochiriMart();
            newGoods.m_Data.m_aID           = _assetGoods.ID;
            newGoods.m_Data.m_rType         = reward.m_Type;
            newGoods.m_Data.m_rID           = reward.m_ID;
            newGoods.m_Data.m_rValue        = reward.m_Count;
            newGoods.m_Data.m_rUniqID       = uSerial;
            newGoods.m_Data.m_buyType       = 0;
            newGoods.SetAsset(_assetGoods);

            if (!newGoods.IsValid())
            {
                return false;
            }

            m_itemList.Add(newGoods);

            return true;
        }

        public static VMart_Chochiri CreateData(int _martLevel)
        {
            VMart_Chochiri rtndata      = new VMart_Chochiri();

            List<T_Field_Mart_Chochiri> goodsAssetList  = AssetManager.Instance.mart_Chochiri.FindAll(m => m._mart_level == _martLevel);
            if (goodsAssetList.Count == 0)
            {
                Debug.LogError("VMart_Chochiri.goodsAssetList is zero !!! martLevel: " + _martLevel);
                return rtndata;
            }
            // The old box inventory is emptied only after the level is known to have candidates,
            // and before any AddGoods call adds this roll's items.
            VEquipManager.Instance.RemoveInven(EQUIP_BOX_INVEN_TYPE, true);
            foreach (T_Field_Mart_Chochiri goodsAsset in goodsAssetList)
            {
                bool isAppear   = RandomUtils.IsHit(goodsAsset._appearance_pct);
                if (!isAppear)
                {
                    continue;
                }

                rtndata.AddGoods(goodsAsset);
            }

            if (rtndata.m_itemList.Count <= 0)
            {
                Debug.LogError("VMart_Chochiri.m_itemList is zero !!! martLevel: " + _martLevel);
            }

            rtndata.m_isLoaded      = true;
            return rtndata;
        }

        public string GetSaveData()
        {
            List<VDataChochiriMart> saveItemList    = new List<VDataChochiriMart>();

            foreach (VGChochiriMart item in m_itemList)
            {
                saveItemList.Add(item.m_Data);
            }

            string rtnStr                           = MathUtils.ToJson(saveItemList);
            return rtnStr;
        }

        public bool SetLoadData(VPacketFMartInfo _martInfo, int _martLevel)
        {
            ClearData();

            if (string.IsNullOrEmpty(_martInfo.MartInfoJson))
            {
                VMart_Chochiri newLevelData     = CreateData(_martLevel);
                if (!newLevelData.IsValid())
                {
                    return false;
                }

                m_itemList                      = newLevelData.m_itemList;
                m_isLoaded                      = true;

                // The generated list's JSON is written back into the caller's packet so the new
                // state can be stored.
                _martInfo.MartInfoJson          = newLevelData.GetSaveData();
                return true;
            }

            // Loaded entries are added without an IsValid check. GetAssetList can therefore return
            // null for an id that is no longer in the asset table.
            List<VDataChochiriMart>  itemInfoList    = MathUtils.ParseJson<List<VDataChochiriMart>>(_martInfo.MartInfoJson);
            foreach (VDataChochiriMart itemInfo in itemInfoList)
            {
                VGChochiriMart gChochiriMart          = new VGChochiriMart(itemInfo);

                // Only a costume saved with serial 0 gets an inventory item here. Equipment, and
                // costumes that already have a serial, are added to the list without touching the
                // inventory.
                if (gChochiriMart.m_Data.m_rType == (int)eRewardItemType.COSTUME
                    && gChochiriMart.m_Data.m_rUniqID == 0L)
                {
                    int rewardEquipID   = gChochiriMart.m_Data.m_rID;
                    int equipMaxLevel   = gChochiriMart.m_Data.m_rValue;

                    // Item details come from the entry's m_itemInfo JSON. A fresh EQUIPITEM unique
                    // id and the box inventory type overwrite what was saved there. The saved
                    // m_rValue is passed as AddNewItem's last argument, where AddGoods passes the
                    // reward count. The returned serial is written back into the entry so a later
                    // GetSaveData keeps it.
                    VNetwork.VReward_EquipInfo equipInfo = MathUtils.ParseJson<VNetwork.VReward_EquipInfo>(itemInfo.m_itemInfo);
                    equipInfo.UniqID    = VGenerateID.NewUniqID(eUniqIDType.EQUIPITEM);
                    equipInfo.invenType = EQUIP_BOX_INVEN_TYPE;

                    gChochiriMart.m_Data.m_rUniqID     = VEquipManager.Instance.AddNewItem(equipInfo, EQUIP_BOX_INVEN_TYPE, rewardEquipID, equipMaxLevel);
                }

                m_itemList.Add(gChochiriMart);
            }

            m_isLoaded              = true;
            return true;
        }

        public void SaveData()
        {
            VFieldManager.Instance.SaveData_Mart();
        }
    }
}
