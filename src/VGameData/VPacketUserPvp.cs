/*
 * Holds a player's PvP state: points, league, rank and previous rank, reward type, ticket count
 * and refill time, coin balance, shop data and defence data. The three date columns are stored as
 * long timestamps and converted through NetTimeUtil on every indexer read and write. ShopInfo and
 * DefenceInfo are kept as strings and are not interpreted here. Beside it sit two small field-only
 * classes, one for a ticket count with its refill tick and one for a coin shop entry. Neither is a
 * VIPacket or has an indexer.
 */
using System;
using System.Collections.Generic;
using HFramework;
    
namespace VGameData {
    /// <summary>
    /// Has only public fields, with no column list or indexer, so it cannot be filled by column
    /// name.
    /// </summary>
    public class VPacketPvpTicket{
        public int Ticket;
        public long RefillTick;
    }
    /// <summary>
    /// One coin shop offer, kept as plain fields like VPacketPvpTicket. rID is a string so that it
    /// can carry either kind of id noted beside it.
    /// </summary>
    public class VPacketCoinShop {
        public int rType;		// { 0:unit, 1:crystal, ... },
        public string rID;		// { asset 또는 seq ID },
        public int rCount;		// { 개수 또는 시간 },
        public int cost;		// { 가격 },
        public int buyType;	    // { 0=coin, 1=gem }
    }

    [Serializable]
    public class VPacketUserPvp : VIPacket {
        public int Point { get; set; }
        public int League { get; set; }
        public int PvpIndex { get; set; }
        public long InitDate { get; set; }
        public int Rank { get; set; }
        public int PrevRank { get; set; }
        public int RewardType { get; set; }
        public int Ticket { get; set; }
        public long RefillDate { get; set; }
        public int Coin { get; set; }
        public string ShopInfo { get; set; }
        public long ShopRefreshDate { get; set; }

        public string DefenceInfo { get; set; }
        
        /// <summary>
        /// Zero and empty defaults keep both string columns from being null before any value is
        /// set.
        /// </summary>
        public VPacketUserPvp() {
            Point = 0;
            League = 0;
            PvpIndex = 0;
            InitDate = 0L;
            Rank = 0;
            PrevRank = 0;
            RewardType = 0;
            Ticket = 0;
            RefillDate = 0L;
            Coin = 0;
            ShopInfo = string.Empty;
            ShopRefreshDate = 0L;
            DefenceInfo = string.Empty;
        }

        /// <summary>
        /// Thirteen names, one for each property, each spelled the same as its property.
        /// </summary>
        public static List<string> ColumnList = new List<string>() 
        {
            "Point",
            "League",
            "PvpIndex",
            "InitDate",
            "Rank",
            "PrevRank",
            "RewardType",
            "Ticket",
            "RefillDate",
            "Coin",
            "ShopInfo",
            "ShopRefreshDate",
            "DefenceInfo"
        };

        public override List<string> GetColumnList(){
            return ColumnList;
        }

        public override object this[string index] {
            set {
                switch (index) {
                    case "Point":           Point = MathUtils.ToInt (value);			break;
                    case "League":          League = MathUtils.ToInt (value);               break;
                    case "PvpIndex":        PvpIndex = MathUtils.ToInt (value);             break;
                    // Date columns take any value MathUtils.ToDateTime accepts and store the
                    // resulting timestamp. So InitDate, RefillDate and ShopRefreshDate hold longs,
                    // while their columns carry times.
                    case "InitDate":        InitDate = NetTimeUtil.TimestampFromDateTime (MathUtils.ToDateTime (value));         break;
                    case "Rank":            Rank = MathUtils.ToInt (value);                 break;
                    case "PrevRank":        PrevRank = MathUtils.ToInt (value);             break;
                    case "RewardType":      RewardType = MathUtils.ToInt (value);           break;
                    case "Ticket":          Ticket = MathUtils.ToInt (value);               break;
                    case "RefillDate":      RefillDate = NetTimeUtil.TimestampFromDateTime (MathUtils.ToDateTime (value));       break;
                    case "Coin":            Coin = MathUtils.ToInt (value);                 break;
                    case "ShopInfo":        ShopInfo = MathUtils.ToNotNullString (value);   break;
                    case "ShopRefreshDate":	ShopRefreshDate = NetTimeUtil.TimestampFromDateTime (MathUtils.ToDateTime (value));    break;
                    case "DefenceInfo":     DefenceInfo = MathUtils.ToNotNullString (value);            break;
                    // An unmatched key is ignored without error.
                    default:                                                                            break;
                }
            }
            get {
                switch (index) {
                    case "Point":           return Point;
                    case "League":          return League;
                    case "PvpIndex":        return PvpIndex;
                    // Returns the converted time rather than the raw long, matching what the
                    // setter accepts for this key.
                    case "InitDate":        return NetTimeUtil.TimeFromTimestamp (InitDate);
                    case "Rank":            return Rank;
                    case "PrevRank":        return PrevRank;
                    case "RewardType":      return RewardType;
                    case "Ticket":          return Ticket;
                    case "RefillDate":      return NetTimeUtil.TimeFromTimestamp (RefillDate);
                    case "Coin":            return Coin;
                    case "ShopInfo":        return ShopInfo;
                    case "ShopRefreshDate": return NetTimeUtil.TimeFromTimestamp (ShopRefreshDate);
                    case "DefenceInfo":     return DefenceInfo;
                    // An unknown key reads as null.
                    default:                return null;
                }
            }
        }
    }
}
