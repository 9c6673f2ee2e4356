/*
 * Builds and restores the goods list of a mart. CreateData takes the mart assets of one level,
 * lets each candidate appear by its own chance and rolls its hp, mp and cost. SetLoadData either
 * rebuilds the list from saved JSON or, when none exists, creates a fresh list and writes its JSON
 * back into the packet. Each entry is a VGBaciriMart, and GetSaveData serializes only their m_Data
 * parts. m_isLoaded records whether creation or loading finished, and ClearData resets it together
 * with the list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameAsset;
using HFramework;

namespace VGameData
{
// VMart_Bachiri
    public class VMart_Bachiri
    {
        public bool                     m_isLoaded;
        public List<VGBaciriMart>       m_itemList;

        public VMart_Bachiri()
        {
            m_isLoaded                  = false;
            m_itemList                  = new List<VGBaciriMart>();
        }

        public void ClearData()
        {
            m_isLoaded                  = false;
            m_itemList.Clear();
        }

        public bool IsValid()
        {
            return m_isLoaded;
        }

        public List<T_Field_Mart_Bachiri>    GetAssetList()
        {
            List<T_Field_Mart_Bachiri>  rtnAssetList    = new List<T_Field_Mart_Bachiri>();

            foreach (VGBaciriMart gBaciriMart in m_itemList)
            {
                rtnAssetList.Add(gBaciriMart.m_Asset);
            }

            return rtnAssetList;
        }

        public bool AddGoods(T_Field_Mart_Bachiri _assetGoods)
        {
            VGBaciriMart newGoods           = new VGBaciriMart();
            newGoods.m_Data.m_aID           = _assetGoods.ID;
            // Each value is rolled from the asset's own min and max through
            // RandomUtils.GetRandomMax, separately for hp, mp and cost.
            newGoods.m_Data.m_hp            = RandomUtils.GetRandomMax(_assetGoods._hp_value_min, _assetGoods._hp_value_max);
            newGoods.m_Data.m_mp            = RandomUtils.GetRandomMax(_assetGoods._mp_value_min, _assetGoods._mp_value_max);
            newGoods.m_Data.m_cost          = RandomUtils.GetRandomMax(_assetGoods._cost_min, _assetGoods._cost_max);
            // The rolled cost is passed through VDataUtil.RtnClipNumber with 100, and only that
            // result is stored and saved.
            newGoods.m_Data.m_cost          = VDataUtil.RtnClipNumber(newGoods.m_Data.m_cost, 100);
            newGoods.m_Data.m_count         = 0;
            newGoods.SetAsset(_assetGoods);

            // A rejected entry is dropped and false is returned. CreateData ignores this result,
            // so a rejected candidate simply does not appear.
            if (!newGoods.IsValid())
            {
                return false;
            }

            m_itemList.Add(newGoods);

            return true;
        }

        public static VMart_Bachiri CreateData(int _martLevel)
        {
            VMart_Bachiri rtndata       = new VMart_Bachiri();

            List<T_Field_Mart_Bachiri> goodsAssetList = AssetManager.Instance.mart_Bachiri.FindAll(m => m._mart_level == _martLevel);
            // With no asset for the level, the mart returns with m_isLoaded still false, which
            // makes SetLoadData fail. A level whose candidates all miss their roll still counts as
            // loaded.
            if (goodsAssetList.Count == 0)
            {
                Debug.LogError("VMart_Bachiri.goodsAssetList is zero !!! martLevel: " + _martLevel);
                return rtndata;
            }

            // 확률로 파는 아이템 결정하고 파는 아이템별로 값은 랜덤결정
            foreach (T_Field_Mart_Bachiri goodsAsset in goodsAssetList)
            {
                // Each candidate rolls its own _appearance_pct, so the list can end with anywhere
                // from zero goods up to the number of candidates.
                bool isAppear = RandomUtils.IsHit(goodsAsset._appearance_pct);

                if (!isAppear)
                {
                    continue;
                }

                rtndata.AddGoods(goodsAsset);
            }

            if (rtndata.m_itemList.Count <= 0)
            {
                Debug.LogError("VMart_Bachiri.m_itemList is zero !!! martLevel: " + _martLevel);
            }

            rtndata.m_isLoaded          = true;
            return rtndata;
        }

        public string GetSaveData()
        {
            List<VDataBachiriMart>       itemInfoList    = new List<VDataBachiriMart>();

            foreach (VGBaciriMart gBaciriMart in m_itemList)
            {
                itemInfoList.Add(gBaciriMart.m_Data);
            }

            string rtnStr                               = MathUtils.ToJson(itemInfoList);
            return rtnStr;
        }

        public bool SetLoadData(VPacketFMartInfo _martInfo, int _martLevel)
        {
            ClearData();

            // A null or empty MartInfoJson means there is no saved state. The generated list's
            // JSON is written into the caller's packet so it can be stored.
            if (string.IsNullOrEmpty(_martInfo.MartInfoJson))
            {
                // 마트 정보 없으면 (유저 첫 입장) 정상적으로 바차리 마트 생성
                VMart_Bachiri newLevelData      = CreateData(_martLevel);
                
                if (!newLevelData.IsValid())
                {
                    return false;
                }

                m_itemList                      = newLevelData.m_itemList;
                m_isLoaded                      = true;

                // 패킷으로 MartInfoJson을 다시 세팅해주어야 하는 경우
                _martInfo.MartInfoJson          = newLevelData.GetSaveData();
                return true;
            }
            
            // Saved entries are rebuilt through the VGBaciriMart data constructor without
            // rerolling or an IsValid check, so the saved hp, mp and cost are kept as they were.
            List<VDataBachiriMart>   itemInfoList    = MathUtils.ParseJson<List<VDataBachiriMart>>(_martInfo.MartInfoJson);

            foreach (VDataBachiriMart itemInfo in itemInfoList)
            {
                VGBaciriMart      gBaciriMart           = new VGBaciriMart(itemInfo);

                m_itemList.Add(gBaciriMart);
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
