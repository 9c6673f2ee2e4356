/*
 * Represents one element entry of a unit as three integers: a character id, an asset id and a
 * level. It has the same static column list and name-keyed indexer as the other packets, for
 * table-style reads and writes.
 */
using System;
using System.Collections.Generic;

namespace VGameData {
    [Serializable]
    public class VPacketUnitElement : VIPacket {
        public int CharAID { get; set; }
        public int AssetID { get; set; }
        public int Level { get; set; }

        public VPacketUnitElement(){
            CharAID = 0;
            AssetID = 0;
            Level = 0;
        }

        /// <summary>
        /// GetColumnList returns this shared static list, and its three names match the indexer
        /// cases exactly.
        /// </summary>
        public static List<string> ColumnList = new List<string>() 
        {
            "CharAID",
            "AssetID",
            "Level"
        };

        public override List<string> GetColumnList(){
            return ColumnList;
        }

        public override object this[string index] {
            set {
                // All three columns are converted with HFramework.MathUtils.ToInt. A key outside
                // the list is ignored on write and reads back as null.
                switch (index) {
                    case "CharAID":     CharAID = HFramework.MathUtils.ToInt (value);       break;
                    case "AssetID":     AssetID = HFramework.MathUtils.ToInt (value);       break;
                    case "Level":       Level = HFramework.MathUtils.ToInt (value);         break;
                    default:                                                                break;
                }
            }
            get {
                switch (index) {
                    case "CharAID":     return CharAID;
                    case "AssetID":     return AssetID;
                    case "Level":       return Level;
                    default:            return null;
                }
            }
        }
    }
}
