/*
 * Defines an element's stored record and its runtime form. VDataUnitElement carries the owner ID,
 * the plate asset ID and the level, and can be read and written by field name. VUnitElement
 * resolves the plate ID through the AssetManager's element_Plate table, then follows the plate's
 * _ele_ID into character_Element. It caches the stat code and the stat value for the current
 * level. Create builds a full instance and returns null on any lookup failure, while AddLevel
 * checks validity, max level and cost before raising the level and reporting it to the
 * VMUnitElement singleton.
 */
using System;

using UnityEngine;

namespace VGameData
{
    /// <summary>
    /// Element Entity Data ( DB : TCharacterElements )
    /// </summary>
	public class VDataUnitElement : VIDataEntiry
    {
        public VDataUnitElement()
        {
            CharAID = 0;
            AssetID = 0;
            Level   = 0;
        }

        public int CharAID
        { get; set; }

        public int AssetID
        { get; set; }

        public int Level
        { get; set; }

        /// <summary>
        /// Gives name-based access to the three columns. An unknown name reads as null, and a write
        /// to an unknown name changes nothing. Written values are converted with MathUtils.ToInt
        /// before being stored.
        /// </summary>
        public override object this[string index]
        {
            get
            {
                switch (index)
                {
                    case "CharAID": return CharAID;
                    case "AssetID": return AssetID;
                    case "Level":   return Level;
                }

                return null;
            }

            set
            {
                switch (index)
                {
                    case "CharAID": CharAID = HFramework.MathUtils.ToInt(value); break;
                    case "AssetID": AssetID = HFramework.MathUtils.ToInt(value); break;
                    case "Level":   Level   = HFramework.MathUtils.ToInt(value); break;
                }
            }
        }
    }

    /// <summary>
    /// Runtime Element Instance ( create : with asset :: VMUnitElement::CreateElement )
    /// </summary>
    public class VUnitElement
    {
        public VUnitElement()
        {
            ClearData();
        }

        /// <summary>
        /// Keeps a reference to the caller's record, so a later AddLevel changes that same object.
        /// If the plate is missing, m_Asset stays null, the stat type resolves to None and the
        /// value to 0. The level is used as stored, without the max-level cap that Create applies.
        /// </summary>
        public VUnitElement(VDataUnitElement _data)
        {
            m_Data         = _data;
            m_elementAsset = HFramework.Singleton<GameAsset.AssetManager>.Instance.element_Plate.FindID(_data.AssetID);
            if (m_elementAsset != null)
            {
                m_Asset    = HFramework.Singleton<GameAsset.AssetManager>.Instance.character_Element.FindID(m_elementAsset._ele_ID);
            }
            m_StatType = defElementStatType.GetType(m_Asset);
            // Must run after m_StatType is set, because GetStatValue returns 0 while the type is
            // None.
            m_StatValue= GetStatValue();
        }

        public VUnitElement(int _charAID, int _assetID, int _level)
        {
            // Copies from a temporary instance built by Create. When Create returns null, every
            // property keeps its default, including m_Data as null, so IsValid reports false.
            VUnitElement element = Create(_charAID, _assetID, _level);
            if (element != null)
            {
                m_Data         = element.m_Data;
                m_elementAsset = element.m_elementAsset;
                m_Asset        = element.m_Asset;
                m_StatType     = element.m_StatType;
                m_StatValue    = element.m_StatValue;
            }
        }

        public VDataUnitElement m_Data { get; private set; }
        public GameAsset.T_Character_Element_Plate m_elementAsset { get; private set; }
        public GameAsset.T_Character_Element m_Asset { get; private set; }
        public int m_StatType { get; private set; }
        public int m_StatValue { get; private set; }

        public void ClearData()
        {
            m_Data         = new VDataUnitElement();
            m_elementAsset = null;
            m_Asset        = null;
            m_StatType     = defElementStatType.None;
            m_StatValue    = 0;
        }

        public int GetStatValue()
        {
            int ret = 0;

            if (m_StatType == defElementStatType.None) return defElementStatType.None;

            // Uses the stored level. For example, base 5, factor 2 and level 3 give 5 + 2 × 2 = 9.
            ret = VElementStat.GetValue(m_Asset, m_Data.Level);

            return ret;
        }

        // create
        public static VUnitElement Create(int _charAID, int _assetID, int _level)
        {
            VUnitElement ret = new VUnitElement();

            // Each lookup failure throws and lands in the catch below. The method therefore yields
            // either a fully filled instance or null, and errors are logged rather than rethrown.
            try
            {
                // plate
                GameAsset.T_Character_Element_Plate plateAsset = HFramework.Singleton<GameAsset.AssetManager>.Instance.element_Plate.FindID(_assetID);
                if (plateAsset == null)
                    throw new System.ArgumentException(string.Format("Not found element_Plate _assetID:{0}", _assetID));

                // element		    
                GameAsset.T_Character_Element asset = HFramework.Singleton<GameAsset.AssetManager>.Instance.character_Element.FindID(plateAsset._ele_ID);
                if (asset == null)
                    throw new System.ArgumentException(string.Format("Not found character_Element _assetID:{0}", _assetID));

                ret.m_elementAsset = plateAsset;
                ret.m_Asset        = asset;

                // stat
                if (_level > asset._max_lv)
                    _level = asset._max_lv;

                // By this point the level is capped at the asset's _max_lv, so a request for 12
                // with a max of 10 uses 10. There is no lower bound, so 0 or negative levels pass
                // through unchanged.
                ret.m_StatType = defElementStatType.GetType(asset._strID);
                ret.m_StatValue = VElementStat.GetValue(asset, _level);

                // data
                ret.m_Data           = new VDataUnitElement();
                // The record stores the capped level, which matches the level used for the stat
                // value above.
                ret.m_Data.CharAID   = _charAID;
                ret.m_Data.AssetID   = _assetID;
                ret.m_Data.Level     = _level;

                Debug.Log($"unitElement _charAID={_charAID}, _assetID={_assetID}, _level={_level}");
            }
            catch(System.Exception e)
            {
                Debug.LogException(e);
                return null;
            }

            return ret;
        }

        // asset 혹은 모든 정보가 정상인지 확인
        public bool IsValid()
        {
            // A record with CharAID 0 or AssetID 0 counts as invalid. Both asset references must
            // also have resolved.
            if (m_Data == null) return false;
            if (m_Data.CharAID == 0) return false;
            if (m_Data.AssetID == 0 || m_elementAsset == null || m_Asset == null) return false;

            return true;
        }

        public int GetCharAID()     { return m_Data.CharAID; }
        public int GetElementAID()  { return m_Data.AssetID; }
        public int GetLevel()       { return m_Data.Level; }
        public int GetMaxLevel()    { return m_Asset._max_lv; }
        public int GetLevelupCost() { return GetLevelupCost(m_Asset, m_Data.Level); }

        // 레벨업 비용 계산
        public static int GetLevelupCost(GameAsset.T_Character_Element _pAsset, int _level)
        {
            // The cost is base plus factor times the current level. For example, base 100 and
            // factor 20 at level 3 cost 160, while level 0 or below costs the base alone.
            int ret = _pAsset._lv_up_cost_value_base;
            if (_level > 0)
            {
                ret += (_pAsset._lv_up_cost_value_factor * _level);
            }
            return ret;
        }

        public void SetData(VDataUnitElement _inData)
        {
            // Replaces the record only. The cached assets, stat type and stat value are not
            // recomputed and still reflect the earlier record.
            m_Data = _inData;
        }

        // 레벨업을 시도하여 성공시 true, 실패시 false 반환
        public bool AddLevel(bool _isEnableCost = true)
        {
            // 데이터가 무결한지 체크
            if (!IsValid()) return false;
            // 현재 정보에서 레벨업이 가능한지 체크
            if (m_Data.Level >= GetMaxLevel()) return false;
            // 레벨업 비용 체크
            int cost = GetLevelupCost();
            // A cost of zero or less blocks the level-up; only the sign of the cost is used here.
            if (cost <= 0) return false;

            // Incremented before the notification, so OnLevelup receives the new level.
            // m_StatValue is not refreshed here and keeps the value computed for the earlier
            // level.
            m_Data.Level++;
            HFramework.Singleton<VMUnitElement>.Instance.OnLevelup(m_Data.CharAID, m_Data.AssetID, m_Data.Level);

            return true;
        }
    }
}
