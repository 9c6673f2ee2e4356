/*
 * Stores one saved key/value pair for a user, with the key and value both as strings and an
 * integer save type. The indexer maps these to three named columns.
 */
using System;
using System.Collections.Generic;
using HFramework;
    
namespace VGameData {
    [Serializable]
    public class VPacketUserSaveValue : VIPacket {
        public string StrKey { get; set; }
        public string StrValue { get; set; }
        public int SaveType { get; set; }

        public VPacketUserSaveValue(){
            StrKey = string.Empty;
            StrValue = string.Empty;
            SaveType = 0;
        }

        /// <summary>
        /// Each column name matches its property name exactly, so every column reads and writes the
        /// property of the same name.
        /// </summary>
        public static List<string> ColumnList = new List<string>() 
        {
            "StrKey",
            "StrValue",
            "SaveType"
        };

        public override List<string> GetColumnList(){
            return ColumnList;
        }

        public override object this[string index] {
            set {
                // StrKey and StrValue go through ToNotNullString and SaveType goes through ToInt.
                // Any other key is ignored.
                switch (index) {
                    case "StrKey":          StrKey = MathUtils.ToNotNullString (value);     break;
                    case "StrValue":        StrValue = MathUtils.ToNotNullString (value);   break;
                    case "SaveType":        SaveType = MathUtils.ToInt (value);             break;
                    default:                                                                break;
                }
            }
            get {
                switch (index) {
                    case "StrKey":          return StrKey;
                    case "StrValue":        return StrValue;
                    case "SaveType":        return SaveType;
                    // A key outside the list returns null rather than throwing.
                    default:                return null;
                }
            }
        }
    }
}
