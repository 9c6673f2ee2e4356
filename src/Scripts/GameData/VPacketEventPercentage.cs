/*
 * Holds one row of an event-percentage table, readable and writable by column name through the
 * VIPacket indexer. ColumnList names every column, and each name matches a case in both the getter
 * and the setter, so code that walks GetColumnList and reads or writes this[name] reaches every
 * field. The constructor sets strings to empty and numbers to zero, so no field starts null.
 * Writes convert the incoming object with MathUtils: id and _server_ID to int, and all the others
 * to non-null strings.
 */
using System.Collections.Generic;
using HFramework;

namespace VGameData {
    public class VPacketEventPercentage : VIPacket 
    {
        /// <summary>
        /// This list is static and shared by every instance, and GetColumnList hands out this same
        /// list. Adding or removing a name therefore changes it for all rows, and each entry must
        /// stay in step with the indexer cases.
        /// </summary>
        public static List<string> ColumnList = new List<string>()
        {
            "id",
            "_event_strID",
            "_start_date",
            "_end_date",
            "_server_ID",
            "_event_type",
            "_param_1",
            "_param_2",
            "_param_3",
            "_param_4",
            "_param_5"
        };
        
        /// <summary>
        /// Gives a row that is never filled empty text rather than null.
        /// </summary>
        public VPacketEventPercentage() {
            id = 0;
            _event_strID = string.Empty;
            _start_date = string.Empty;
            _end_date = string.Empty;
            _server_ID = 0;
            _event_type = string.Empty;
            _param_1 = string.Empty;
            _param_2 = string.Empty;
            _param_3 = string.Empty;
            _param_4 = string.Empty;
            _param_5 = string.Empty;
        }

        /// <summary>
        /// Returns the shared static list, not a copy.
        /// </summary>
        public override List<string> GetColumnList() { return ColumnList; }

        public int id { get; set; }                 //table index
        public string _event_strID { get; set; }    //uniq event string
        public string _start_date { get; set; }     //event start date
        public string _end_date { get; set; }       //event end date
        public int _server_ID { get; set; }
        public string _event_type { get; set; }
        public string _param_1 { get; set; }
        public string _param_2 { get; set; }
        public string _param_3 { get; set; }
        public string _param_4 { get; set; }
        public string _param_5 { get; set; }

        /// <summary>
        /// Name lookup is case-sensitive and must match a ColumnList entry exactly; integer columns
        /// come back boxed.
        /// </summary>
        public override object this[string index] {
            get {
                switch (index) {
                    case "id":
                        return id;
                    case "_event_strID":
                        return _event_strID;
                    case "_start_date":
                        return _start_date;
                    case "_end_date":
                        return _end_date;
                    case "_server_ID":
                        return _server_ID;
                    case "_event_type":
                        return _event_type;
                    case "_param_1":
                        return _param_1;
                    case "_param_2":
                        return _param_2;
                    case "_param_3":
                        return _param_3;
                    case "_param_4":
                        return _param_4;
                    case "_param_5":
                        return _param_5;
                }
                // Any name outside ColumnList reads as null rather than throwing.
                return null;
            }
            // A name with no case is ignored and leaves the row unchanged.
            set {
                switch (index) {
                    case "id":
                        // id and _server_ID are the only integer columns; every other column goes
                        // through ToNotNullString.
                        id = MathUtils.ToInt(value);
                        break;
                    case "_event_strID":
                        _event_strID = MathUtils.ToNotNullString(value);
                        break;
                    case "_start_date":
                        _start_date = MathUtils.ToNotNullString(value);
                        break;
                    case "_end_date":
                        _end_date = MathUtils.ToNotNullString(value);
                        break;
                    case "_server_ID":
                        _server_ID = MathUtils.ToInt(value);
                        break;
                    case "_event_type":
                        _event_type = MathUtils.ToNotNullString(value);
                        break;
                    case "_param_1":
                        _param_1 = MathUtils.ToNotNullString(value);
                        break;
                    case "_param_2":
                        _param_2 = MathUtils.ToNotNullString(value);
                        break;
                    case "_param_3":
                        _param_3 = MathUtils.ToNotNullString(value);
                        break;
                    case "_param_4":
                        _param_4 = MathUtils.ToNotNullString(value);
                        break;
                    case "_param_5":
                        _param_5 = MathUtils.ToNotNullString(value);
                        break;
                }
            }
        }
    }
}
