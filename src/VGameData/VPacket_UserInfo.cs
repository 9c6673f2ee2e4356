/*
 * Holds a user's account snapshot. This covers identity, currencies, job and three skill slots,
 * bag and inventory levels, game mode, scene and scenario, and crystals with their refill time. It
 * also holds a coffin slot, today's date and mileage points. Typed properties serve code that uses
 * the object directly, and the indexer maps the names in ColumnList onto them for table-style fill
 * and read. Three time values are kept as long ticks and converted through NetTimeUtil on the way
 * in and out, and two of their columns are named differently from their properties.
 */
using System;
using System.Collections.Generic;
using HFramework;
    
namespace VGameData {
    /// <summary>
    /// Field-only pair matching the Crystal and CryRefillTick properties of VPacketUserInfo. It is
    /// not a packet and has no column access.
    /// </summary>
    public class VDataCrystal {
        public int Crystal;
        public long CryRefillTick;
    }
        
    [Serializable]
    public class VPacketUserInfo : VIPacket {
        public long UserSerial { get; set; }
        public string Nickname { get; set; }
        public int SexType { get; set; }
        public int Gold { get; set; }
        public int Gem { get; set; }
        public int Job_ID { get; set; }
        public int Skill_ID1 { get; set; }
        public int Skill_ID2 { get; set; }
        public int Skill_ID3 { get; set; }
        public int PartyBagLv { get; set; }
        public int MemberInvenLv { get; set; }
        public int GameMode { get; set; }
        public long ActiveTick { get; set; }
        public int SceneType { get; set; }
        public int ScenarioID { get; set; }
        public int ItemBagLv { get; set; }

        public int Crystal { get; set; }
        public long CryRefillTick { get; set; }
        public int CoffinSlot { get; set; }
        public long TodayDate { get; set; }
        public int MileagePoint { get; set; }

        /// <summary>
        /// PartyBagLv, MemberInvenLv and ItemBagLv start at 1 while every other number starts at 0,
        /// so a new object already reports level 1 for those three.
        /// </summary>
        public VPacketUserInfo(){
            UserSerial = 0;
            Nickname = string.Empty;
            SexType = 0;
            Gold = 0;
            Gem = 0;
            Job_ID = 0;
            Skill_ID1 = 0;
            Skill_ID2 = 0;
            Skill_ID3 = 0;
            PartyBagLv = 1;
            MemberInvenLv = 1;
            GameMode = 0;
            ActiveTick = 0;
            SceneType = 0;
            ScenarioID = 0;
            ItemBagLv = 1;

            Crystal = 0;
            CryRefillTick = 0;
            CoffinSlot = 0;
            TodayDate = 0;
            MileagePoint = 0;
        }

        /// <summary>
        /// Twenty-one columns, one for each property. "ActiveDate" and "CryRefillDate" are the
        /// column names for ActiveTick and CryRefillTick, and the indexer only answers to the
        /// column names.
        /// </summary>
        public static List<string> ColumnList = new List<string>() 
        {
            "UserSerial",
            "Nickname",
            "SexType",
            "Gold",
            "Gem",
            "Job_ID",
            "Skill_ID1",
            "Skill_ID2",
            "Skill_ID3",
            "PartyBagLv",
            "MemberInvenLv",
            "GameMode",
            "ActiveDate",
            "SceneType",
            "ScenarioID",
            "ItemBagLv",
            "Crystal",
            "CryRefillDate",
            "CoffinSlot",
            "TodayDate",
            "MileagePoint"
        };

        public override List<string> GetColumnList(){
            return ColumnList;
        }

        public override object this[string index] {
            set {
                switch (index) {
                    case "UserSerial":	UserSerial = MathUtils.ToLong (value);							break;
                    case "Nickname":	Nickname = MathUtils.ToNotNullString (value);					break;
                    case "SexType":		SexType = MathUtils.ToInt (value);								break;
                    case "Gold":		Gold = MathUtils.ToInt (value);									break;
                    case "Gem":			Gem = MathUtils.ToInt (value);									break;
                    case "Job_ID":		Job_ID = MathUtils.ToInt (value);								break;
                    case "Skill_ID1":	Skill_ID1 = MathUtils.ToInt (value);							break;
                    case "Skill_ID2":	Skill_ID2 = MathUtils.ToInt (value);							break;
                    case "Skill_ID3":	Skill_ID3 = MathUtils.ToInt (value);							break;
                    case "PartyBagLv":	PartyBagLv = MathUtils.ToInt (value);							break;
                    case "MemberInvenLv": MemberInvenLv = MathUtils.ToInt (value);						break;
                    case "GameMode":	GameMode = MathUtils.ToInt (value);								break;
                    // The value becomes a date through MathUtils.ToDateTime and is stored as a
                    // timestamp in ActiveTick. A write under the key "ActiveTick" would be
                    // ignored.
                    case "ActiveDate":	ActiveTick = NetTimeUtil.TimestampFromDateTime (MathUtils.ToDateTime (value));	break;
                    case "SceneType":	SceneType = MathUtils.ToInt (value);							break;
                    case "ScenarioID":	ScenarioID = MathUtils.ToInt (value);							break;
                    case "ItemBagLv":	ItemBagLv = MathUtils.ToInt (value);							break;

                    case "Crystal":		Crystal = MathUtils.ToInt (value);								break;
                    // Applies the same conversion to the crystal refill time, which is stored in
                    // CryRefillTick.
                    case "CryRefillDate":	CryRefillTick = NetTimeUtil.TimestampFromDateTime (MathUtils.ToDateTime (value));	break;
                    case "CoffinSlot":	CoffinSlot = MathUtils.ToInt (value);							break;
                    // TodayDate uses one name for both column and property, but the property still
                    // holds a timestamp, not a date.
                    case "TodayDate":	TodayDate = NetTimeUtil.TimestampFromDateTime (MathUtils.ToDateTime (value));	break;
                    case "MileagePoint":	MileagePoint = MathUtils.ToInt (value);						break;
                    default:																			break;
                }
            }
            get {
                switch (index) {
                    case "UserSerial":	return UserSerial;
                    case "Nickname":	return Nickname;
                    case "SexType":		return SexType;
                    case "Gold":		return Gold;
                    case "Gem":			return Gem;
                    case "Job_ID":		return Job_ID;
                    case "Skill_ID1":	return Skill_ID1;
                    case "Skill_ID2":	return Skill_ID2;
                    case "Skill_ID3":	return Skill_ID3;
                    case "PartyBagLv":	return PartyBagLv;
                    case "MemberInvenLv": return MemberInvenLv;
                    case "GameMode":	return GameMode;
                    // Reads convert the stored tick back into a time, so a round trip through the
                    // indexer goes from long to time and back to long.
                    case "ActiveDate":	return NetTimeUtil.TimeFromTimestamp (ActiveTick);
                    case "SceneType":	return SceneType;
                    case "ScenarioID":	return ScenarioID;
                    case "ItemBagLv":	return ItemBagLv;

                    case "Crystal":		return Crystal;
                    case "CryRefillDate":	return NetTimeUtil.TimeFromTimestamp (CryRefillTick);
                    case "CoffinSlot":	return CoffinSlot;
                    // The indexer returns a time for "TodayDate", while the property itself gives
                    // the raw long.
                    case "TodayDate":	return NetTimeUtil.TimeFromTimestamp (TodayDate);
                    case "MileagePoint":	return MileagePoint;
                    // Any unknown key reads as null, including property names such as
                    // "ActiveTick".
                    default:			return null;
                }
            }
        }
    }
}
