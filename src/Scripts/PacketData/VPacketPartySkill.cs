/*
 * Holds one party skill record (a unique ID, an asset ID and a level) and lets generic code read
 * and write its fields by column name through a string indexer. ColumnList lists the same names
 * the indexer's cases match, so callers can loop over the list and fetch or assign each field. The
 * setter passes each incoming object through MathUtils before storing it.
 */
using System.Collections.Generic;
using UnityEngine;
using HFramework;

namespace VGameData
{
    public class VPacketPartySkill : VIPacket
    {
        /// <summary>
        /// Each name here must match a case label in the indexer exactly, since the switch compares
        /// strings with case sensitivity.
        /// </summary>
        public static List<string> ColumnList = new List<string> { "uID", "AssetID", "Level" };

        public VPacketPartySkill()
        {
		    m_uniqID = 0;
		    m_assetID = 0;
		    m_level = 0;
        }

        public override List<string> GetColumnList()
        {
            return ColumnList;
        }

        public long m_uniqID { get; set; }
        public int m_assetID { get; set; }
        public int m_level { get; set; }
       
        public override object this[string index]
        {
            get
            {
                switch (index)
                {
                    case "uID": return m_uniqID;
                    case "AssetID": return m_assetID;
                    case "Level": return m_level;
                    // Unknown column names yield null instead of throwing.
                    default: return null;
                }
            }
            set
            {
                switch (index)
                {
                    // The value arrives as an untyped object and is converted to the property's
                    // type before it is stored.
                    case "uID": m_uniqID = MathUtils.ToLong(value); break;
                    case "AssetID": m_assetID = MathUtils.ToInt(value); break;
                    case "Level": m_level = MathUtils.ToInt(value); break;
                    // Assignments to unknown column names are ignored.
                    default: break;
                }
            }
        }
    }

}//end of namespace
