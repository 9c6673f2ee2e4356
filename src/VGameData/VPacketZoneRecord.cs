/*
 * Records a player's result for one zone: a record id, the zone's asset id, a cube count, a clear
 * count and a reward string. These are read and written by column name through the indexer.
 * VCubeReward pairs an asset id with a count as plain fields and is not itself a packet.
 * CubeReward is held in the packet only as a string and is not converted to VCubeReward in this
 * file.
 */
using System;
using System.Collections.Generic;
using HFramework;

namespace VGameData
{
    #region Client <-> Server
    /// <summary>
    /// Plain field pair with no column list or indexer, so it cannot be filled through table-style
    /// access.
    /// </summary>
    public class VCubeReward
    {
        public int aID;
        public int Count;
    }
    [Serializable]
    public class VPacketZoneRecord : VIPacket
    {
        public long uID { get; set; }
        public int AssetID { get; set; }
        public int CubeCount { get; set; }
        public string CubeReward { get; set; }
        public int ClearCnt { get; set; }

        /// <summary>
        /// Defaults to zeros and an empty reward string, so a column that has not been set never
        /// reads as null.
        /// </summary>
        public VPacketZoneRecord()
        {
            uID = 0;
            AssetID = 0;
            CubeCount = 0;
            CubeReward = string.Empty;
            ClearCnt = 0;
        }

        public static List<string> ColumnList = new List<string>()
        {
            "uID",
            "AssetID",
            "CubeCount",
            "CubeReward",
            "ClearCnt"
        };

        public override List<string> GetColumnList()
        {
            return ColumnList;
        }

        public override object this[string index]
        {
            set
            {
                switch(index)
                {
                    case "uID":			    uID = MathUtils.ToLong(value);                              break;
                    case "AssetID":         AssetID = MathUtils.ToInt(value);                           break;
                    case "CubeCount":       CubeCount = MathUtils.ToInt(value);                         break;
                    // Stored as text in whatever form ToNotNullString returns, and this setter
                    // does not parse it into reward entries.
                    case "CubeReward":      CubeReward = MathUtils.ToNotNullString(value);              break;
                    case "ClearCnt":        ClearCnt = MathUtils.ToInt(value);                          break;
                    default:                                                                            break;
                }
            }
            get
            {
                switch(index)
                {
                    case "uID":			    return uID;
                    case "AssetID":         return AssetID;
                    case "CubeCount":       return CubeCount;
                    case "CubeReward":      return CubeReward;
                    case "ClearCnt":        return ClearCnt;
                    // An unknown key reads as null.
                    default:                return null;
                }
            }
        }
    }
    #endregion

}
