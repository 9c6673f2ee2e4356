/*
 * Holds one material stack's record: serial, inventory type, asset ID, count and creation time. It
 * follows the equipment record's shape without owner, stats or skills, and its constructor takes
 * the serial from the caller instead of generating one. The string indexer maps keyed data onto
 * these five properties in both directions.
 */
using GameAsset;
using HFramework;
using System;

namespace VGameData
{
    public class VDataMaterialInfo : VIDataEntiry
    {
        public VDataMaterialInfo()
        {
        }

        /// <summary>
        /// Copies all five properties, serial included; a null pMaterialData throws on the first
        /// property read.
        /// </summary>
        public VDataMaterialInfo(VDataMaterialInfo pMaterialData)
        {
            m_uniqID = pMaterialData.m_uniqID;
            m_invenType = pMaterialData.m_invenType;
            m_assetID = pMaterialData.m_assetID;
            m_count = pMaterialData.m_count;
            m_createDate = pMaterialData.m_createDate;
        }

        /// <summary>
        /// Stamps the creation time with NetDateTime.Now rather than the local DateTime.Now used
        /// for equipment, and stores _uniqID as given.
        /// </summary>
        public VDataMaterialInfo(int _invenType, long _uniqID, int _assetID, int _count)
        {
            m_uniqID = _uniqID;
            m_invenType = _invenType;
            m_assetID = _assetID;
            m_count = _count;
            m_createDate = NetDateTime.Now;
        }

        public long m_uniqID { get; set; }

        public int m_invenType { get; set; }

        public int m_assetID { get; set; }

        public int m_count { get; set; }

        public DateTime m_createDate { get; set; }

        /// <summary>
        /// m_invenType is not reset, so a cleared record keeps its inventory type.
        /// </summary>
        public void ClearData()
        {
            m_uniqID = 0L;
            m_assetID = 0;
            m_count = 0;
            m_createDate = DateTime.MinValue;
        }

        public override object this[string index]
        {
            get
            {
                // Unknown keys give null; CreateDate returns a DateTime, while the setter expects
                // a timestamp.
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
                    default:
                        result = null;
                        break;
                }

                return result;
            }
            set
            {
                // Unknown keys are ignored, and matching is case-sensitive, so "count" would not
                // set m_count.
                switch (index)
                {
                    case "ItemSerial":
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
                        m_createDate = NetTimeUtil.TimeFromTimestamp(MathUtils.ToLong(value));
                        break;
                }
            }
        }
    }
}
