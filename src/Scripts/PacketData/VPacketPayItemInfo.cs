/*
 * Holds one purchasable item's record (buy and reward counters, the last buy and reward dates, and
 * a free-form parameter string) and lets generic code read and write it by column name through a
 * string indexer. ColumnList names the same keys the indexer's cases match. The two dates are kept
 * as long timestamps in the properties. The indexer converts them through NetTimeUtil on read and
 * back from a DateTime on write, so by-name access and direct property access see different types
 * for the same field.
 */
using System.Collections.Generic;
using HFramework;

namespace VGameData
{

    public class VPacketPayItemInfo : VIPacket
    {
        /// <summary>
        /// Entries must match the indexer's case labels exactly.
        /// </summary>
        public static List<string> ColumnList = 
            new List<string> 
            { "AssetID", "BuyCount", "RewardCount", "LastBuyDate", "RewardDate" , "ParamData" };

        public VPacketPayItemInfo()
        {
            AssetID = 0;
            BuyCount = 0;
            RewardCount = 0;
            LastBuyDate = 0;
		    RewardDate = 0;
		    ParamData = string.Empty;
        }

        public override List<string> GetColumnList() { return ColumnList; }

        public int       AssetID { get; set; }
        public int       BuyCount { get; set; }
        public int       RewardCount { get; set; }
        /// <summary>
        /// Stores the raw timestamp, and reading the property skips the conversion the indexer
        /// applies.
        /// </summary>
        public long      LastBuyDate { get; set; }
        public long      RewardDate { get; set; }
        public string    ParamData { get; set; }

        public override object this[string index]
        {
            get
            {
                switch (index)
                {
                    case "AssetID": return AssetID;
                    case "BuyCount": return BuyCount;
                    case "RewardCount": return RewardCount;
                    // Returns the result of TimeFromTimestamp rather than the stored long.
                    case "LastBuyDate": return NetTimeUtil.TimeFromTimestamp(LastBuyDate);
                    case "RewardDate": return NetTimeUtil.TimeFromTimestamp(RewardDate);
                    case "ParamData": return ParamData;
                    // Unknown column names yield null.
                    default: return null;
                }
            }
            set
            {
                switch (index)
                {
                    case "AssetID": AssetID = MathUtils.ToInt(value); break;
                    case "BuyCount": BuyCount = MathUtils.ToInt(value); break;
                    case "RewardCount": RewardCount = MathUtils.ToInt(value); break;
                    // The value is converted to a DateTime first, so it must be in a form
                    // MathUtils.ToDateTime handles before it becomes a timestamp.
                    case "LastBuyDate": LastBuyDate = NetTimeUtil.TimestampFromDateTime(MathUtils.ToDateTime(value)); break;
                    case "RewardDate": RewardDate = NetTimeUtil.TimestampFromDateTime(MathUtils.ToDateTime(value)); break;
                    // The incoming value passes through MathUtils.ToNotNullString before it is
                    // stored.
                    case "ParamData": ParamData = MathUtils.ToNotNullString(value); break;
                    // Assignments to unknown column names are ignored.
                    default: break;
                }
            }
        }
    }

}//end of namespace
