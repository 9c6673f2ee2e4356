/*
 * Describes one user's entry on a unit board: a character id, a good list, points, a float grade
 * and a message. The indexer reads and writes these fields by the column names listed in
 * ColumnList.
 */
using System;
using System.Collections.Generic;
using HFramework;

namespace VGameData {
    [Serializable]
    public class VPacketUnitBoard_User : VIPacket {
        public int CharAID { get; set; }
        public string GoodList { get; set; }
        public int Point { get; set; }
        public float Grade { get; set; }
        public string Message { get; set; }

        public VPacketUnitBoard_User(){
            CharAID = 0;
            GoodList = string.Empty;
            Point = 0;
            Grade = 0.0f;
            Message = string.Empty;
        }

        /// <summary>
        /// Each name here has a matching case in the indexer, and the list is one shared static
        /// instance for all entries.
        /// </summary>
        public static List<string> ColumnList = new List<string>() 
        {
            "CharAID",
            "GoodList",
            "Point",
            "Grade",
            "Message"
        };

        public override List<string> GetColumnList(){
            return ColumnList;
        }

        public override object this[string index] {
            set {
                switch (index) {
                    case "CharAID":	CharAID = MathUtils.ToInt (value);							break;
                    // GoodList accepts two shapes. A string is stored through ToNotNullString, and
                    // any other object is serialized with MathUtils.ToJson, so the property ends
                    // up holding text either way.
                    case "GoodList":GoodList = (value is string) ? MathUtils.ToNotNullString (value) : MathUtils.ToJson (value);	break;
                    case "Point":	Point = MathUtils.ToInt (value);							break;
                    case "Grade":	Grade = MathUtils.ToFloat (value);							break;
                    case "Message":	Message = MathUtils.ToNotNullString (value);				break;
                    default:																	break;
                }
            }
            get {
                switch (index) {
                    case "CharAID":	return CharAID;
                    case "GoodList":return GoodList;
                    case "Point":	return Point;
                    case "Grade":	return Grade;
                    case "Message":	return Message;
                    // An unknown key reads as null.
                    default:		return null;
                }
            }
        }
    }
}
