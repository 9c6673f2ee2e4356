/*
 * Holds one achievement row, exposed both as typed properties and by column name through the
 * VIPacket indexer, so table code can fill or read it without knowing the type. ColumnList, the
 * getter cases and the setter cases all use the same ten names. rType and rID are text and go
 * through ToNotNullString, while the other eight columns are integers converted with ToInt. The
 * constructor zeroes the integers and empties the strings.
 */
using System.Collections.Generic;
using HFramework;

namespace VGameData {
    public class VPacketAchieveInfo : VIPacket 
    {
        /// <summary>
        /// GetColumnList returns this shared static list. Its entries must match the indexer case
        /// labels exactly, or that column reads as null and is ignored on write.
        /// </summary>
        public static List<string> ColumnList = new List<string>()
        {
            "AssetID",
            "ModeType",
            "Level",
            "MaxLevel",
            "Achieve",
            "Require",
            "RewardType",
            "rType",
            "rID",
            "rValue"
        };

        /// <summary>
        /// Starts every string at string.Empty, so a row that is never filled still has no null
        /// text.
        /// </summary>
        public VPacketAchieveInfo() 
        {
            AssetID = 0;
            ModeType = 0;
            Level = 0;
            MaxLevel = 0;
            Achieve = 0;
            Require = 0;
            RewardType = 0;
            rType = string.Empty;
            rID = string.Empty;
            rValue = 0;
        }

        public override List<string> GetColumnList() { return ColumnList; }

        public int AssetID { get; set; }          // Achieve 정보 ID (Achieve 테이블 ID)
        public int ModeType { get; set; }
        public int Level { get; set; }        // Achieve 레벨
        public int MaxLevel { get; set; }     // Achieve 최대 레벨
        public int Achieve { get; set; }      // 업적 (몬스터 잡은 횟수 등등...)
        public int Require { get; set; }
        public int RewardType { get; set; }
        public string rType { get; set; }     // 보상 타입. (아이템, 재화 어떤 타입이냐)
        public string rID { get; set; }       // 보상 ID ( 아이템, 재화 Key 값  )
        public int rValue { get; set; }       // 보상 value  ( 아이템 지급갯수, 재화 지급량 )

        public override object this[string index]
        {
            get
            {
                // Integer columns come back as boxed ints and text columns as strings.
                switch (index)
                {
                    case "AssetID":
                        return AssetID;
                    case "ModeType":
                        return ModeType;
                    case "Level":
                        return Level;
                    case "MaxLevel":
                        return MaxLevel;
                    case "Achieve":
                        return Achieve;
                    case "Require":
                        return Require;
                    case "RewardType":
                        return RewardType;
                    case "rType":
                        return rType;
                    case "rID":
                        return rID;
                    case "rValue":
                        return rValue;
                }
                // Unknown names give null.
                return null;
            }
            set
            {
                // Only the ten listed names are handled; any other name leaves the row unchanged.
                switch (index)
                {
                    case "AssetID":
                        AssetID = MathUtils.ToInt(value);
                        break;
                    case "ModeType":
                        ModeType = MathUtils.ToInt(value);
                        break;
                    case "Level":
                        Level = MathUtils.ToInt(value);
                        break;
                    case "MaxLevel":
                        MaxLevel = MathUtils.ToInt(value);
                        break;
                    case "Achieve":
                        Achieve = MathUtils.ToInt(value);
                        break;
                    case "Require":
                        Require = MathUtils.ToInt(value);
                        break;
                    case "RewardType":
                        RewardType = MathUtils.ToInt(value);
                        break;
                    case "rType":
                        rType = MathUtils.ToNotNullString(value);
                        break;
                    case "rID":
                        rID = MathUtils.ToNotNullString(value);
                        break;
                    case "rValue":
                        rValue = MathUtils.ToInt(value);
                        break;
                }
            }
        }
    }
}
