/*
 * Defines a scout-info packet row that holds an id and three string fields. Code can use them as
 * typed properties or through a string-keyed indexer whose keys match ColumnList. A caller can
 * walk GetColumnList and read or write each column by name, and the setter converts each incoming
 * object through HFramework.MathUtils.
 */
using System;
using System.Collections.Generic;

namespace VGameData {
    [Serializable]
    public class VPacketScoutInfo : VIPacket {
        public long uID { get; set; }
        public string SlotData1 { get; set; }
        public string SlotData2 { get; set; }
        public string ScoutList { get; set; }

        /// <summary>
        /// Gives every field a default, so a new packet holds zero and empty strings rather than
        /// nulls before any column is assigned.
        /// </summary>
        public VPacketScoutInfo(){
            uID = 0;
            SlotData1 = string.Empty;
            SlotData2 = string.Empty;
            ScoutList = string.Empty;
        }

        /// <summary>
        /// All instances share this list, and GetColumnList returns this same object, so changing
        /// it changes the columns reported for every packet of this type.
        /// </summary>
        public static List<string> ColumnList = new List<string>() 
        {
            "uID",
            "SlotData1",
            "SlotData2",
            "ScoutList"
        };

        public override List<string> GetColumnList(){
            return ColumnList;
        }

        public override object this[string index] {
            set {
                // Keys are matched with exact, case-sensitive string comparison, and an unknown
                // key falls to default and is ignored.
                switch (index) {
                    case "uID":
                        uID = HFramework.MathUtils.ToLong (value);
                        break;
                    case "SlotData1":
                        SlotData1 = HFramework.MathUtils.ToNotNullString (value);
                        break;
                    case "SlotData2":
                        SlotData2 = HFramework.MathUtils.ToNotNullString (value);
                        break;
                    case "ScoutList":
                        ScoutList = HFramework.MathUtils.ToNotNullString (value);
                        break;
                    default:
                        break;
                }
            }
            get {
                switch (index) {
                    case "uID":
                        return uID;
                    case "SlotData1":
                        return SlotData1;
                    case "SlotData2":
                        return SlotData2;
                    case "ScoutList":
                        return ScoutList;
                    // An unknown key reads as null instead of throwing.
                    default:
                        return null;
                }
            }
        }
    }
}
