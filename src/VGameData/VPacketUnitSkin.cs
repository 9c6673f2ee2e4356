/*
 * Describes one unit skin item held in the inventory: a long item serial, an asset id, a count and
 * an active type. All four are exposed through a column list and a string indexer, so rows can be
 * filled and read by name.
 */
using System;
using System.Collections.Generic;
using HFramework;

namespace VGameData {
    #region Inven
        [Serializable]
        public class VPacketUnitSkinItem : VIPacket {
            public long ItemSerial { get; set; }
            public int AssetID { get; set; }
            public int Count { get; set; }
            public int ActiveType { get; set; }

            /// <summary>
            /// Every field starts at zero. ItemSerial is the only long field, so it is the only
            /// column that goes through ToLong.
            /// </summary>
            public VPacketUnitSkinItem(){
                ItemSerial = 0;
                AssetID = 0;
                Count = 0;
                ActiveType = 0;
            }

            /// <summary>
            /// Every item uses this same list instance, so modifying it changes the columns that
            /// every instance reports.
            /// </summary>
            public static List<string> ColumnList = new List<string>() 
            {
                "ItemSerial",
                "AssetID",
                "Count",
                "ActiveType"
            };

            public override List<string> GetColumnList(){
                return ColumnList;
            }

            // 테이블 인덱서.
            public override object this[string index] {
                set {
                    // Keys are matched case-sensitively, and an unknown key does nothing, leaving
                    // the item as it was.
                    switch (index) {
                        case "ItemSerial":      ItemSerial = MathUtils.ToLong (value);			break;
                        case "AssetID":         AssetID = MathUtils.ToInt (value);              break;
                        case "Count":           Count = MathUtils.ToInt (value);                break;
                        case "ActiveType":      ActiveType = MathUtils.ToInt (value);           break;
                        default:                                                                break;
                    }
                }
                get {
                    switch (index) {
                        case "ItemSerial":      return ItemSerial;
                        case "AssetID":         return AssetID;
                        case "Count":           return Count;
                        case "ActiveType":      return ActiveType;
                        // Reading a key that is not in ColumnList yields null.
                        default:                return null;
                    }
                }
            }
        }
    #endregion

}
