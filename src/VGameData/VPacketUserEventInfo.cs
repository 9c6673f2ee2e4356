/*
 * Maps one user event row to and from column names. ColumnList gives the names in order, and the
 * string indexer reads or writes the matching property, so code that works from column names can
 * fill or read the row. On a write, MathUtils converts the incoming object to a long, int or
 * non-null string, depending on the column; the constructor starts both strings empty.
 */
using System.Collections.Generic;
using HFramework;

namespace VGameData {
    // The user's state of an event check (action 1215): 1 in RewardType is a reward not yet received.
    public class VPacketUserEventInfo : VIPacket {
        public long uID { get; set; }
        public int EvtType { get; set; }
        public string StrID { get; set; }
        public int Value { get; set; }
        public string Param { get; set; }
        public long UpdateTick { get; set; }
        public int RewardType { get; set; }

        public VPacketUserEventInfo() {
            StrID = string.Empty;
            Param = string.Empty;
        }

        /// <summary>
        /// This is a shared static list, so every instance returns the same list object from
        /// GetColumnList; its names match the indexer's cases one to one.
        /// </summary>
        public static List<string> ColumnList = new List<string>() {
            "uID", "EvtType", "StrID", "Value", "Param", "UpdateTick", "RewardType"
        };

        public override List<string> GetColumnList() {
            return ColumnList;
        }

        public override object this[string index] {
            set {
                switch (index) {
                    case "uID": uID = MathUtils.ToLong(value); break;
                    case "EvtType": EvtType = MathUtils.ToInt(value); break;
                    case "StrID": StrID = MathUtils.ToNotNullString(value); break;
                    case "Value": Value = MathUtils.ToInt(value); break;
                    case "Param": Param = MathUtils.ToNotNullString(value); break;
                    case "UpdateTick": UpdateTick = MathUtils.ToLong(value); break;
                    case "RewardType": RewardType = MathUtils.ToInt(value); break;
                }
            }
            get {
                switch (index) {
                    case "uID": return uID;
                    case "EvtType": return EvtType;
                    case "StrID": return StrID;
                    case "Value": return Value;
                    case "Param": return Param;
                    case "UpdateTick": return UpdateTick;
                    case "RewardType": return RewardType;
                }
                // An unknown column name reads as null rather than throwing; the setter likewise
                // ignores it without error.
                return null;
            }
        }
    }
}
