/*
 * Holds one inventory item row whose column names differ from its property names: ItemSerial maps
 * to m_uniqID, and CreateDate maps to m_createTick. The creation time is kept as a long timestamp
 * and converted at the indexer boundary. Reading CreateDate yields whatever
 * NetTimeUtil.TimeFromTimestamp returns, and writing it takes any value MathUtils.ToDateTime can
 * convert.
 */
using System.Collections.Generic;
using HFramework;

namespace VGameData {
    public class VPacketItemNormal : VIPacket {
        /// <summary>
        /// These are the column names the indexer expects, not the m_ property names.
        /// </summary>
        public static List<string> ColumnList = new List<string>()
        {
            "ItemSerial",
            "InvenType",
            "AssetID",
            "Count",
            "CreateDate"
        };

        public VPacketItemNormal() {
            m_uniqID = 0;
            m_invenType = 0;
            m_assetID = 0;
            m_count = 0;
            m_createTick = 0;
        }

        public override List<string> GetColumnList() { return ColumnList; }

        /// <summary>
        /// Read and written as a long through the ItemSerial column, unlike the int columns.
        /// </summary>
        public long m_uniqID { get; set; }     //itemID (Uniq)
        public int m_invenType { get; set; }   //한개의 인벤토리에 모든 아이템을 넣어버리니 이렇게 만들었다.
        public int m_assetID { get; set; }     //ItemAsset 참조 ID
        public int m_count { get; set; }       //개수.
        public long m_createTick { get; set; } //생성 시간

        public override object this[string index] {
            get {
                switch (index) {
                    case "ItemSerial":
                        return m_uniqID;
                    case "InvenType":
                        return m_invenType;
                    case "AssetID":
                        return m_assetID;
                    case "Count":
                        return m_count;
                    case "CreateDate":
                        // Converts the stored timestamp back on each read; the raw number is
                        // available only through m_createTick.
                        return NetTimeUtil.TimeFromTimestamp(m_createTick);
                }
                return null;
            }
            set {
                switch (index) {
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
                        // Converts the value to a DateTime first and then to a timestamp, so the
                        // row stores only the number.
                        m_createTick = NetTimeUtil.TimestampFromDateTime(MathUtils.ToDateTime(value));
                        break;
                }
            }
        }
    }
    
}
