/*
 * Holds one account-bound character's state as typed properties and lets generic data code read
 * and write those fields by string key through an indexer. Reading returns most values as stored,
 * but turns both int lists into JSON through MathUtils.ToJson. Writing coerces each incoming
 * object with MathUtils converters, parses JSON back into the lists, and builds the two dates from
 * long values via NetTimeUtil.TimeFromTimestamp. A small dialogue-count record with its own
 * validity check sits alongside.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using HFramework;

namespace VGameData
{
    /// <summary>
    /// 계정에 귀속되는 캐릭터의 정보 ( Element )
    /// </summary>
    public class VDataPlayerUnit : VIDataEntiry, IUnitData
    {		
		/// <summary>
		/// Level, grade and max level start at 1 while the other counters start at 0, both lists
		/// start empty, and both dates start at DateTime.MinValue, so a unit that was never loaded
		/// still has non-null lists.
		/// </summary>
		public VDataPlayerUnit()
		{
			m_uniqID 		= 0;
			m_invenType 	= 0;
			m_assetID 		= 0;
			m_humanType 	= 0;
			m_level 		= 1;
			m_hp 			= 0;
			m_mp 			= 0;
			m_exp 			= 0;
			m_grade 		= 1;
			m_maxLevel 		= 1;
			m_increaseSTR 	= 0;
			m_increaseAGI 	= 0;
			m_increaseINT 	= 0;
			m_increasePoint = 0;
			m_skillPoint 	= 0;
			m_skillLevelList = new List<int>();
			m_thirst 		= 0;
			m_cooltime 		= 0;
			m_createDate 	= DateTime.MinValue;

			m_tempType 		= 0;
			m_tempBuffer 	= string.Empty;
			
			m_OptionList	= new List<int>();

			m_coffinDate	= DateTime.MinValue;
		}

		//--------------------------------------------
		public long			m_uniqID { get; set; } //고유아이디
		public int			m_invenType { get; set; }//인벤 위치
		public int			m_assetID { get; set; }//어셋 아이디
		public int			m_humanType { get; set; }//캐릭터 타입(전사, 궁수, 마법사)
		public int			m_level { get; set; }// 레벨
		public int			m_hp { get; set; } // 체력
		public int			m_mp { get; set; } //마나
		public int			m_exp { get; set; } // 경학치
		public int			m_grade { get; set; } // 등급
		public int			m_maxLevel { get; set; }//최대레벨
		public int			m_increaseSTR { get; set; } // 획득한 STR 스탯 
		public int			m_increaseAGI { get; set; }// 획득한 AGI 스탯
		public int			m_increaseINT { get; set; }// 획득한 INT 스탯
		public int			m_increasePoint { get; set; }					//돌파로 획득한 포인트
		public int			m_skillPoint { get; set; }
		public List<int>	m_skillLevelList { get; set; }
		public int			m_thirst { get; set; }						// 갈망 포인트 ( 업적에 해당 )
		public int			m_cooltime { get; set; }						//훈련 쿨다운
		public DateTime		m_createDate { get; set; }						//캐릭터 생성일
		public int			m_tempType { get; set; }						
		public string		m_tempBuffer { get; set; }						
		public List<int>	m_OptionList { get; set; }
		public DateTime		m_coffinDate { get; set; }
		//--------------------------------------------
		public override object this[string index]
        {
			get
			{
				// Keys are matched case-sensitively against these exact literals, so a key must be
				// spelled exactly the same here and in the setter to round-trip.
				switch(index)
				{
				case "UnitSerial": return m_uniqID;
				case "InvenType": return m_invenType;
				case "AssetID": return m_assetID;
				case "HumanType": return m_humanType;
				case "Level": return m_level;
				case "Hp": return m_hp;
				case "Mp": return m_mp;
				case "Exp": return m_exp;
				case "Grade": return m_grade;
				case "MaxLevel": return m_maxLevel;
				case "IncreaseSTR": return m_increaseSTR;
				case "IncreaseAGI": return m_increaseAGI;
				case "IncreaseINT": return m_increaseINT;
				case "IncreasePoint": return m_increasePoint;
				case "SkillPoint": return m_skillPoint;
				// The list is returned as a JSON string, not the List object, so callers reading
				// this key get text.
				case "SkillLevelList": return MathUtils.ToJson(m_skillLevelList);
				case "Thirst": return m_thirst;
				case "Cooltime": return m_cooltime;
				// The date is returned as a DateTime, while the setter for the same key expects a
				// value that MathUtils.ToLong can read as a timestamp.
				case "CreateDate": return m_createDate;

				case "TempType": return m_tempType;
				case "TempBuffer": return m_tempBuffer;

				case "OptionList": return MathUtils.ToJson(m_OptionList);
				case "CoffinDate": return m_coffinDate;
				default: break;
				}
				// Any key not listed above reads as null.
				return null;
			}
			set
			{
				// Every numeric field goes through MathUtils.ToInt or ToLong, so the value may be
				// any object those helpers accept rather than an exact int or long.
				switch (index)
				{
				case "UnitSerial": m_uniqID = MathUtils.ToLong(value); break;
				case "InvenType": m_invenType = MathUtils.ToInt(value); break;
				case "AssetID": m_assetID = MathUtils.ToInt(value); break;
				case "HumanType": m_humanType = MathUtils.ToInt(value); break;
				case "Level": m_level = MathUtils.ToInt(value); break;
				case "Hp": m_hp = MathUtils.ToInt(value); break;
				case "Mp": m_mp = MathUtils.ToInt(value); break;
				case "Exp": m_exp = MathUtils.ToInt(value); break;
				case "Grade": m_grade = MathUtils.ToInt(value); break;
				case "MaxLevel": m_maxLevel = MathUtils.ToInt(value); break;
				case "IncreaseSTR": m_increaseSTR = MathUtils.ToInt(value); break;
				
				case "IncreaseAGI": m_increaseAGI = MathUtils.ToInt(value); break;
				case "IncreaseINT": m_increaseINT = MathUtils.ToInt(value); break;
				case "IncreasePoint": m_increasePoint = MathUtils.ToInt(value); break;
				case "SkillPoint": m_skillPoint = MathUtils.ToInt(value); break;
				// ToNotNullString runs before ParseJson, and the parsed result replaces the whole
				// list object instead of changing the existing one.
				case "SkillLevelList": m_skillLevelList = MathUtils.ParseJson<List<int>>(MathUtils.ToNotNullString(value)); break;
				case "Thirst": m_thirst = MathUtils.ToInt(value); break;
				case "Cooltime": m_cooltime = MathUtils.ToInt(value); break;
				// The stored number is treated as a timestamp and converted, so a raw DateTime is
				// not written directly.
				case "CreateDate": m_createDate = NetTimeUtil.TimeFromTimestamp(MathUtils.ToLong(value)); break;
						
				case "TempType": m_tempType = MathUtils.ToInt(value); break;
				case "TempBuffer": m_tempBuffer = MathUtils.ToNotNullString(value); break;	
						
				case "OptionList": m_OptionList = MathUtils.ParseJson<List<int>>(MathUtils.ToNotNullString(value)); break;
				case "CoffinDate": m_coffinDate = NetTimeUtil.TimeFromTimestamp(MathUtils.ToLong(value)); break;
				// Unknown keys are ignored without error, so a misspelled key leaves every field
				// unchanged.
				default: break;
				}
			}
		}
    }


	// 대사 카운트
	public class VUnitTemp_Dialogue
	{
		public int maxCount;			// 최대 맥스
		public int count;				// 현재 카운트
		public int decrease;			// 감소 횟수
		public int assetID;				// 에셋 아이디

		public VUnitTemp_Dialogue()
		{
			maxCount = 0;
			count = 0;
			decrease = 0;
			assetID = 0;
		}

		/// <summary>
		/// Returns true only when both maxCount and assetID are nonzero, for example maxCount 5
		/// with assetID 0 gives false; count and decrease are not checked.
		/// </summary>
		public bool IsValid()
		{
			if (maxCount == 0 || assetID == 0)
				return false;
			return true;
		}
	}
}
