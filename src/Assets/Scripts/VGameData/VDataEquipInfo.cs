/*
 * Holds one equipment item's record: its serial, inventory type, asset ID, count, creation time,
 * owner, five stat values and three skill IDs. A record can be made new with a generated serial
 * and zeroed stats, or copied property by property from another record. It can also be read and
 * filled through the string indexer, which maps outside key names onto the properties and converts
 * incoming values. ClearData zeroes the record in place so it can be reused.
 */
using GameAsset;
using HFramework;
using System;

namespace VGameData
{
    public class VDataEquipInfo : VIDataEntiry
    {
        public VDataEquipInfo()
        {
        }

        /// <summary>
        /// Copies every property of pItemData, serial included, so both records report the same
        /// serial; a null pItemData throws on the first property read.
        /// </summary>
        public VDataEquipInfo(VDataEquipInfo pItemData)
        {
            m_uniqID = pItemData.m_uniqID;
            m_invenType = pItemData.m_invenType;
            m_assetID = pItemData.m_assetID;
            m_count = pItemData.m_count;
            m_createDate = pItemData.m_createDate;
            m_ownerID = pItemData.m_ownerID;
            m_ATK = pItemData.m_ATK;
            m_DEF = pItemData.m_DEF;
            m_STR = pItemData.m_STR;
            m_AGI = pItemData.m_AGI;
            m_INT = pItemData.m_INT;
            m_skill_ID1 = pItemData.m_skill_ID1;
            m_skill_ID2 = pItemData.m_skill_ID2;
            m_skill_ID3 = pItemData.m_skill_ID3;
        }

        /// <summary>
        /// Starts a fresh item: the serial comes from VGenerateID for the EQUIPITEM kind, and the
        /// creation time is the local clock from DateTime.Now. The owner, every stat and every
        /// skill ID start at 0.
        /// </summary>
        public VDataEquipInfo(int _invenType, int _assetID, int _count)
        {
            m_uniqID = VGenerateID.NewUniqID(eUniqIDType.EQUIPITEM);
            m_invenType = _invenType;
            m_assetID = _assetID;
            m_count = _count;
            m_createDate = DateTime.Now;
            m_ownerID = 0L;
            m_ATK = 0;
            m_DEF = 0;
            m_STR = 0;
            m_AGI = 0;
            m_INT = 0;
            m_skill_ID1 = 0;
            m_skill_ID2 = 0;
            m_skill_ID3 = 0;
        }

        public long m_uniqID { get; set; }

        public int m_invenType { get; set; }

        public int m_assetID { get; set; }

        public int m_count { get; set; }

        public DateTime m_createDate { get; set; }

        public long m_ownerID { get; set; }

        public int m_ATK { get; set; }

        public int m_DEF { get; set; }

        public int m_STR { get; set; }

        public int m_AGI { get; set; }

        public int m_INT { get; set; }

        public int m_skill_ID1 { get; set; }

        public int m_skill_ID2 { get; set; }

        public int m_skill_ID3 { get; set; }

        /// <summary>
        /// m_invenType is not reset, so a cleared record keeps its inventory type, while
        /// m_createDate drops to DateTime.MinValue.
        /// </summary>
        public void ClearData()
        {
            m_uniqID = 0L;
            m_assetID = 0;
            m_count = 0;
            m_createDate = DateTime.MinValue;
            m_ownerID = 0L;
            m_ATK = 0;
            m_DEF = 0;
            m_STR = 0;
            m_AGI = 0;
            m_INT = 0;
            m_skill_ID1 = 0;
            m_skill_ID2 = 0;
            m_skill_ID3 = 0;
        }

        /// <summary>
        /// Keys are matched exactly and case-sensitively, and some differ from the property names:
        /// "ItemSerial" reads and writes m_uniqID, and "Skill_ID1" reads and writes m_skill_ID1.
        /// </summary>
        public override object this[string index]
        {
            get
            {
                // Values come back boxed as long, int or DateTime, so callers must cast to the
                // exact type; an unknown key yields null instead of throwing.
                object result;
                switch (index)
                {
                    case "ItemSerial":
                        result = m_uniqID;
                        break;
                    case "InvenType":
                        result = m_invenType;
                        break;
                    case "AssetID":
                        result = m_assetID;
                        break;
                    case "Count":
                        result = m_count;
                        break;
                    case "CreateDate":
                        result = m_createDate;
                        break;
                    case "OwnerID":
                        result = m_ownerID;
                        break;
                    case "ATK":
                        result = m_ATK;
                        break;
                    case "DEF":
                        result = m_DEF;
                        break;
                    case "STR":
                        result = m_STR;
                        break;
                    case "AGI":
                        result = m_AGI;
                        break;
                    case "INT":
                        result = m_INT;
                        break;
                    case "Skill_ID1":
                        result = m_skill_ID1;
                        break;
                    case "Skill_ID2":
                        result = m_skill_ID2;
                        break;
                    case "Skill_ID3":
                        result = m_skill_ID3;
                        break;
                    default:
                        result = null;
                        break;
                }

                return result;
            }
            set
            {
                // Each value is converted through MathUtils before it is stored; an unknown key
                // falls through every case, so a misspelt key changes nothing and raises no error.
                switch (index)
                {
                    case "ItemSerial":
                        // The serial and OwnerID are longs, so they go through ToLong; the other
                        // numeric keys use ToInt.
                        m_uniqID = MathUtils.ToLong(value);
                        break;
                    case "InvenType":
                        m_invenType = MathUtils.ToInt(value);
                        break;
                    case "AssetID":
                        m_assetID = MathUtils.ToInt(value);
                        break;
                    case "Count":
                        m_count = MathUtils.ToInt(value);
                        break;
                    case "CreateDate":
                        // CreateDate is written from a numeric timestamp that NetTimeUtil turns
                        // into a DateTime, but the getter returns the DateTime itself, so reading
                        // and writing this key use different forms.
                        m_createDate = NetTimeUtil.TimeFromTimestamp(MathUtils.ToLong(value));
                        break;
                    case "OwnerID":
                        m_ownerID = MathUtils.ToLong(value);
                        break;
                    case "ATK":
                        m_ATK = MathUtils.ToInt(value);
                        break;
                    case "DEF":
                        m_DEF = MathUtils.ToInt(value);
                        break;
                    case "STR":
                        m_STR = MathUtils.ToInt(value);
                        break;
                    case "AGI":
                        m_AGI = MathUtils.ToInt(value);
                        break;
                    case "INT":
                        m_INT = MathUtils.ToInt(value);
                        break;
                    case "Skill_ID1":
                        m_skill_ID1 = MathUtils.ToInt(value);
                        break;
                    case "Skill_ID2":
                        m_skill_ID2 = MathUtils.ToInt(value);
                        break;
                    case "Skill_ID3":
                        m_skill_ID3 = MathUtils.ToInt(value);
                        break;
                }
            }
        }
    }
}
