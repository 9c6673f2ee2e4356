/*
 * Carries one message posted on a unit board, with its author's serial and nickname, a like count,
 * a language code and an update time. The indexer maps these fields to named columns. The update
 * time is kept as a long in UpdateTick, but its column is named UpdateDate. Table-style access
 * must therefore use "UpdateDate", while code that uses the object directly reads UpdateTick.
 */
using System;
using System.Collections.Generic;
using HFramework;
    
namespace VGameData {
    [Serializable]
    public class VPacketUnitBoardText : VIPacket {
        public long uID { get; set; }
        public long UserSerial { get; set; }
        public string Nickname { get; set; }
        public string Message { get; set; }
        public int GoodCount { get; set; }
        public string LangCode { get; set; }
        public long UpdateTick { get; set; }

        public VPacketUnitBoardText(){
            uID = 0;
            UserSerial = 0;
            Nickname = string.Empty;
            Message = string.Empty;
            GoodCount = 0;
            LangCode = string.Empty;
            UpdateTick = 0;
        }

        /// <summary>
        /// The last column is "UpdateDate", not "UpdateTick", and it is the only key whose name
        /// differs from its property.
        /// </summary>
        public static List<string> ColumnList = new List<string>() 
        {
            "uID",
            "UserSerial",
            "Nickname",
            "Message",
            "GoodCount",
            "LangCode",
            "UpdateDate"
        };

        public override List<string> GetColumnList(){
            return ColumnList;
        }

        public override object this[string index] {
            set {
                switch (index) {
                    case "uID":				uID = MathUtils.ToLong (value);									break;
                    case "UserSerial":		UserSerial = MathUtils.ToLong (value);							break;
                    case "Nickname":		Nickname = MathUtils.ToNotNullString (value);					break;
                    case "Message":			Message = MathUtils.ToNotNullString (value);					break;
                    case "GoodCount":		GoodCount = MathUtils.ToInt (value);							break;
                    case "LangCode":		LangCode = MathUtils.ToNotNullString (value);					break;
                    // Converts the incoming value to a date with MathUtils.ToDateTime and stores
                    // it as a timestamp through NetTimeUtil. A write under the key "UpdateTick"
                    // would be ignored.
                    case "UpdateDate":		UpdateTick = NetTimeUtil.TimestampFromDateTime (MathUtils.ToDateTime (value));	break;
                    default:																				break;
                }
            }
            get {
                switch (index) {
                    case "uID":				return uID;
                    case "UserSerial":		return UserSerial;
                    case "Nickname":		return Nickname;
                    case "Message":			return Message;
                    case "GoodCount":		return GoodCount;
                    case "LangCode":		return LangCode;
                    // The value is converted back from the stored tick, so something written under
                    // "UpdateDate" reads back as a time, not a long.
                    case "UpdateDate":		return NetTimeUtil.TimeFromTimestamp (UpdateTick);
                    default:				return null;
                }
            }
        }
    }
}
