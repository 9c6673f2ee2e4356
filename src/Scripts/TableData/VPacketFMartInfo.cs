/*
 * Holds one mart row with two slot IDs and three text fields, readable and writable by column name
 * through the VIPacket indexer. Unlike the other rows, it resets through a public ClearData, which
 * the constructor also calls, so an instance can be emptied and reused. The three text columns are
 * stored as given after ToNotNullString, and nothing here parses MartInfoJson.
 */
using System.Collections.Generic;
using HFramework;

namespace VGameData {
    public class VPacketFMartInfo : VIPacket 
    {
        /// <summary>
        /// Uses the same names as the indexer cases and is shared by all instances.
        /// </summary>
        public static List<string> ColumnList = new List<string>()
        {
            "MartID",
            "MartSlotID1",
            "MartSlotID2",
            "MartInfoJson",
            "MartSlotInfo1",
            "MartSlotInfo2"
        };

        /// <summary>
        /// Calls ClearData so the default values live in one place.
        /// </summary>
        public VPacketFMartInfo() {
            ClearData();
        }

        public override List<string> GetColumnList() { return ColumnList; }

        public int MartID { get; set; }
        public int MartSlotID1 { get; set; }
        public int MartSlotID2 { get; set; }
        public string MartInfoJson { get; set; }
        public string MartSlotInfo1 { get; set; }
        public string MartSlotInfo2 { get; set; }

        /// <summary>
        /// Sets the integers to zero and the strings to string.Empty, which is the same state as a
        /// new instance.
        /// </summary>
        public void ClearData() {
            MartID = 0;
            MartSlotID1 = 0;
            MartSlotID2 = 0;
            MartInfoJson = string.Empty;
            MartSlotInfo1 = string.Empty;
            MartSlotInfo2 = string.Empty;
        }

        public override object this[string index]
        {
            get
            {
                switch (index)
                {
                    case "MartID":
                        return MartID;
                    case "MartSlotID1":
                        return MartSlotID1;
                    case "MartSlotID2":
                        return MartSlotID2;
                    case "MartInfoJson":
                        return MartInfoJson;
                    case "MartSlotInfo1":
                        return MartSlotInfo1;
                    case "MartSlotInfo2":
                        return MartSlotInfo2;
                }
                // Unknown column names read as null.
                return null;
            }
            set
            {
                // Unknown names are ignored.
                switch (index)
                {
                    case "MartID":
                        MartID = MathUtils.ToInt(value);
                        break;
                    case "MartSlotID1":
                        MartSlotID1 = MathUtils.ToInt(value);
                        break;
                    case "MartSlotID2":
                        MartSlotID2 = MathUtils.ToInt(value);
                        break;
                    case "MartInfoJson":
                        MartInfoJson = MathUtils.ToNotNullString(value);
                        break;
                    case "MartSlotInfo1":
                        MartSlotInfo1 = MathUtils.ToNotNullString(value);
                        break;
                    case "MartSlotInfo2":
                        MartSlotInfo2 = MathUtils.ToNotNullString(value);
                        break;
                }
            }
        }
    }
}
