/*
 * Holds two code tables, one for a server's open state and one for its user load, each with a
 * lookup that turns a code into its name. Also defines a packet for one user's record on one
 * server. The packet stores its two dates as long timestamps but exposes them through the indexer
 * as converted time values, so reading a date column and writing it back passes through
 * NetTimeUtil in both directions.
 */
using System;
using System.Collections.Generic;
using HFramework;

namespace VGameData {
    public static class defServerState {
        public const int Disable = 0;
        public const int Open = 1;
        public const int MaxUser = 2;
        /// <summary>
        /// The codes are not contiguous, since 3 through 8 have no constant, so GetStrType(5)
        /// returns an empty string.
        /// </summary>
        public const int Hidden = 9;

        /// <summary>
        /// Maps a state code to the name of its constant; for example, 9 gives "Hidden", and any
        /// code without a case gives string.Empty rather than an error.
        /// </summary>
        public static string GetStrType(int _state) {
            switch (_state) {
            case Disable:	return "Disable";
            case Open:		return "Open";
            case MaxUser:	return "MaxUser";
            case Hidden:	return "Hidden";
            default:		return string.Empty;
            }
        }
    }

    public static class defServerUserState {
        public const int Relax 			= 0;
        public const int Normal			= 1;
        public const int Busy			= 2;
        public const int Max			= 3;

        /// <summary>
        /// The same lookup for load levels 0 to 3; for example, 2 gives "Busy" and 4 gives
        /// string.Empty.
        /// </summary>
        public static string GetStrType(int _state) {
            switch (_state) {
            case Relax:		return "Relax";
            case Normal:	return "Normal";
            case Busy:		return "Busy";
            case Max:		return "Max";
            default:		return string.Empty;
            }
        }
    }

    #region Client <-> Server
        [Serializable]
        public class VPacketServerUser : VIPacket {
            public int ServerID { get; set; }
            public long UserSerial { get; set; }
            public string Nickname { get; set; }
            public int Level { get; set; }
            public long RegistDate { get; set; }
            public long LoginDate { get; set; }

            /// <summary>
            /// Both dates start at timestamp 0, so reading them through the indexer before they are
            /// set returns whatever NetTimeUtil.TimeFromTimestamp makes of zero.
            /// </summary>
            public VPacketServerUser(){
                ServerID = 0;
                UserSerial = 0L;
                Nickname = string.Empty;
                Level = 0;
                RegistDate = 0L;
                LoginDate = 0L;
            }

            public static List<string> ColumnList = new List<string>() 
            {
                "ServerID",
                "UserSerial",
                "Nickname",
                "Level",
                "RegistDate",
                "LoginDate"
            };

            public override List<string> GetColumnList(){
                return ColumnList;
            }

            // 테이블 인덱서.
            public override object this[string index] {
                get {
                    switch (index) {
                        case "ServerID":		return ServerID;
                        case "UserSerial":		return UserSerial;
                        case "Nickname":		return Nickname;
                        case "Level":			return Level;
                        // The date is held as a long timestamp, so this returns the converted time
                        // value, not the raw number in the RegistDate property.
                        case "RegistDate":		return NetTimeUtil.TimeFromTimestamp (RegistDate);
                        case "LoginDate":		return NetTimeUtil.TimeFromTimestamp (LoginDate);
                        default:				return null;
                    }
                }
                set {
                    // This switch has no default branch, so an unmatched key leaves every field
                    // unchanged.
                    switch (index) {
                        case "ServerID":		ServerID = MathUtils.ToInt (value);										break;
                        case "UserSerial":		UserSerial = MathUtils.ToLong (value);									break;
                        case "Nickname":		Nickname = MathUtils.ToNotNullString (value);							break;
                        case "Level":			Level = MathUtils.ToInt (value);										break;
                        // The incoming value is first turned into a date by MathUtils.ToDateTime
                        // and then into the stored timestamp by NetTimeUtil.
                        case "RegistDate":		RegistDate = NetTimeUtil.TimestampFromDateTime (MathUtils.ToDateTime (value));	break;
                        case "LoginDate":		LoginDate = NetTimeUtil.TimestampFromDateTime (MathUtils.ToDateTime (value));	break;
                    }
                }
            }
        }
    #endregion
}
