/*
 * Keeps the player's party research skills as a list of VPartySkill entries. Each entry pairs a
 * serializable packet (unique ID, asset ID, level) with its row from the party research asset
 * table. Data comes from the network through NetLoadData or NetUpdateData, or from encrypted prefs
 * through LoadData, and SavePrefs writes the packet list back as JSON. Level changes and completed
 * loads end in OnUpdate, which zeroes the cached bonus totals and re-adds each learned skill's
 * effect. The Get accessors therefore return the sums from the last OnUpdate call, not live
 * values.
 */
using UnityEngine;
using System.Collections.Generic;
using HFramework;
using GameAsset;
using VGameData;

namespace VGameData
{
	/// <summary>
	/// 파티 스킬 정보
	/// </summary>
	public class VMPartySkill : Singleton<VMPartySkill>
	{
		/// <summary>
		/// Stored under SaveKey_Version by NewGameData; LoadData compares the saved value against
		/// this one and, on any difference, wipes the saved network data and starts with an empty
		/// list.
		/// </summary>
		public const string SaveValue_DataVersion = "170821b";

		public const string SaveKey_Version	= "partyskill_version";
		public const string SaveKey_NetData	= "partyskill_netdata";
		public const string SaveKey_LocalData	= "partyskill_localdata";

		/// <summary>
		/// Set when a load or NewGameData finishes; ClearData empties the list only while this is
		/// true.
		/// </summary>
		public bool isLoaded = false;

		// network data
		public List<VPartySkill> m_skillList = null;
		
		// cache data ---------------------
		private int _Str	= 0;
		private int _Agi	= 0;
		private int _Int	= 0;
		private int _Atk	= 0;
		private int _Def	= 0;
		private int _Magicdef = 0;
		private int _Acc	= 0;
		private int _Eva	= 0;
		private int _Cri	= 0;
		private int _CriDmg	= 0;
		private int _MaxHp	= 0;
		private int _MaxMp	= 0;
		private int _Gold	= 0;
		private int _Exp	= 0;
		private int _Potion	= 0;
		private int _CostReduce = 0;
		private int _Drop	= 0;
		private int _SaveGold	= 0;
		private int _KinghtRegenHp	= 0;
		private int _MageAllStat	= 0;
		private int _RangerAtk	= 0;
		// --------------------------------

		public VMPartySkill()
		{
			isLoaded		= false;
			m_skillList		= new List<VPartySkill>();
		}
		
		/// <summary>
		/// 초기화
		/// </summary>
		public void ClearData()
		{			
			// Entries are removed only after a load has completed; while isLoaded is false the
			// list is left as it is.
			if (isLoaded == true)
			{
				isLoaded = false;
				
				m_skillList.Clear();
			}
		}
		
		/// <summary>
		/// 스킬 레벨
		/// ASSET ID 로 조회
		/// </summary>
		/// <param name="_assetID"></param>
		public int GetLevel(int _assetID)
		{
			// An owned skill returns its stored level. For an unowned skill, 0 means the main
			// character level meets the asset's requirement, and -1 means it is still locked or
			// the asset ID is unknown. Example: a requirement of 20 gives 0 at main level 25 and
			// -1 at main level 15.
			VPartySkill skill = FindID(_assetID);
			if ( skill == null )
			{
				int mainLv = VPlayerManager.Instance.GetMainLevel();
				
				// 파티 스킬 정보
				GameAsset.T_Party_Research_Info partyAsset = GameAsset.AssetManager.Instance.party_Research_Info.FindID( _assetID );
				if ( partyAsset == null ) 	return -1;
				
				if ( mainLv >= partyAsset._need_character_lv )
					return 0;
				else
					return -1;
			}
		
			return skill.m_Data.m_level;
		}

		/// <summary>
		/// 스킬 레벨업
		/// </summary>
		/// <param name="_assetID"></param>
		public bool AddLevel(int _assetID, bool _isSave)
		{
			VPartySkill skill = FindID(_assetID);
			if ( skill == null )
			{
				// An unowned skill is created directly at level 1.
				return NewSkill(_assetID, 1, _isSave);
			}

			int level = skill.m_Data.m_level + 1;
		
			return SetLevel( skill, level, _isSave );
		}

		public bool SetLevel(int _assetID, int _level, bool _isSave)
		{
			VPartySkill skill = FindID(_assetID);
			if ( skill == null )
			{
				return NewSkill(_assetID, _level, _isSave);
			}

			return SetLevel( skill, _level, _isSave );
		}

		/// <summary>
		/// 데이터 업데이트
		/// </summary>
		/// <param name="_pSkillData"></param>
		public bool SetLevel(VPartySkill _pSkillData, int _level, bool _isSave = true)
		{
			if ( _pSkillData == null )	return false;
			// A level is accepted only if it lies in 0.._max_lv and is strictly higher than the
			// current one, so this never lowers or repeats a level. Example: with max 10 and
			// current 3, level 5 succeeds, while 3 or 11 returns false without saving or
			// recalculating.
			if ( _level < 0 || _level > _pSkillData.m_Asset._max_lv )
				return false;
			if ( _pSkillData.m_Data.m_level >= _level ) return false;
		
			_pSkillData.m_Data.m_level = _level;
			
			// With _isSave false the change stays in memory until a later SavePrefs.
			if (_isSave)
				SavePrefs();
			
			// Rebuilds every cached bonus total so the getters reflect the new level.
			OnUpdate();
			
			return true;
		}

		// 현재 열려있는 인덱스
		public int GetCurrentUnlockIndex()
		{
			// Stays 1000 when no skill is locked.
			int unLockIndex = 1000;		// 아무것도 안열려있는 경우에 대한..

			for ( int i = 0; i < GameAsset.AssetManager.Instance.party_Research_Info.GetCount(); i++ )
			{
				T_Party_Research_Info info = GameAsset.AssetManager.Instance.party_Research_Info[i];

				// GetLevel gives -1 only for unowned skills whose character-level requirement is
				// unmet, so the loop keeps the smallest _index among still-locked entries.
				int skillLv = ( int )HFramework.Singleton<VMPartySkill>.Instance.GetLevel( info.ID );

				// 언락된것 우선 , 그리고 인덱스도 제일 작은걸로
				if ( skillLv < 0 && info._index < unLockIndex )
				{
					unLockIndex = info._index;
				}
			}

			return unLockIndex;
		}

		/// <summary>
		/// _assetID : Prime key index;
		/// </summary>
		/// <param name="_assetID"></param>
		public bool NewSkill(int _assetID, int _level, bool _isSave)
		{
			VPartySkill skill = FindID(_assetID);
			if ( skill != null )
			{
				return SetLevel( skill, _level, _isSave );
			}

			// A unique ID of 0 makes Create generate a fresh one. Create returns null for an
			// unknown asset ID and clamps a level above the maximum down to it.
			VPartySkill newSkill = VPartySkill.Create(0, _assetID, _level);
			if ( newSkill == null )
			{
				return false;
			}

			m_skillList.Add(newSkill);

			if (_isSave)
				SavePrefs();
		
			OnUpdate();
			
			return true;
		}
		/// <summary>
		/// 데이타 추가
		/// </summary>
		/// <param name="_data"></param>
		public bool AddData(VPacketPartySkill _data)
		{
			// The asset row is looked up from the packet's asset ID. No duplicate check, save or
			// OnUpdate happens here, so the load methods recalculate once after adding a batch.
			VPartySkill skill = new VPartySkill( _data );
			if ( skill == null ) return false;
			
			m_skillList.Add(skill);

			return true;
		}
		
		/// <summary>
		/// 데이타 삭제
		/// </summary>
		/// <param name="_uniqID"></param>
		public bool RemoveData(long _uniqID, bool _isSave)
		{
			VPartySkill skill = FindUniqID(_uniqID);
			if ( skill == null ) return false;
			
			return RemoveData( skill, _isSave );
		}

		/// <summary>
		/// List.Remove uses the class's default equality, so the instance passed must be one held
		/// in the list.
		/// </summary>
		public bool RemoveData(VPartySkill _pData, bool _isSave)
		{
			long uniqId = _pData.m_Data.m_uniqID;
			
			bool success = m_skillList.Remove( _pData );
			if ( success && _isSave )
				SavePrefs();
			
			return success;
		}
		
		/// <summary>
		/// 데이터 찾기
		/// </summary>
		/// <param name="_assetID"></param>
		/// <returns></returns>
		public VPartySkill FindID(int _assetID)
		{
			// Linear search that returns the first match, or null when there is none.
			return m_skillList.Find(m => m.m_Data.m_assetID == _assetID);
		}
		
		public VPartySkill FindUniqID(long _uniqID)
		{
			return m_skillList.Find(m => m.m_Data.m_uniqID == _uniqID);
		}
		
		/// <summary>
		/// 게임 데이타 생성
		/// </summary>
		public bool NewGameData()
		{
			// 모든 정보 삭제
			ClearData();

			// Writes the current version so the next LoadData accepts saved data; no skill list is
			// saved here.
			Crypto.SetPrefsString(SaveKey_Version, SaveValue_DataVersion);
			
			isLoaded = true;			
			return true;
		}

		/// <summary>
		/// 데이터 로드 ( local )
		/// </summary>
		public void LoadData()
		{			
			Debug.Log("LoadData - Partyskill Data.");

			ClearData();

			string currDataVersion = Crypto.GetPrefsString(SaveKey_Version, string.Empty);
			// 버전이 다를 경우
			if (currDataVersion.CompareTo(SaveValue_DataVersion) != 0)
			{
				// A missing or different version key discards the saved network JSON before
				// starting fresh.
				Crypto.SetPrefsString(SaveKey_NetData, string.Empty);
				NewGameData();
				return;
			}

			// 네트워크 데이터 Json 디코딩
			string json_network = Crypto.GetPrefsString(SaveKey_NetData, string.Empty);			
			// Empty saved data also starts a fresh, empty list.
			if (json_network.Length <= 0)
			{
				NewGameData();
				return;
			}

			List<VPacketPartySkill> packetList = MathUtils.ParseJson<List<VPacketPartySkill>>(json_network);
			// Each packet becomes an entry through AddData, and a single OnUpdate after the loop
			// computes the totals once.
			foreach (var data in packetList)
			{
				Debug.Log("LoadData - partyskill assetID:" + data.m_assetID);
				AddData( data );
			}

			isLoaded = true;
			OnUpdate();
		}
		/// <summary>
		/// 데이터 로드 ( Network Data )
		/// </summary>
		/// <param name="_skillList"></param>
		public bool NetLoadData(List<VPacketPartySkill> _skillList)
		{
			// An empty list is refused and leaves the current data and isLoaded untouched.
			if ( _skillList.Count <= 0 ) return false;

			Debug.Log("Network LoadData - Partyskill Data.");
			
			// Existing entries are replaced, not merged, and nothing is written to prefs here.
			ClearData();
			
			foreach( var data in _skillList )
			{
				Debug.Log("LoadData - partyskill assetID:" + data.m_assetID);
				AddData( data );
			}
			
			isLoaded = true;
			OnUpdate();
			
			return true;
		}

		/// <summary>
		/// 데이터 갱신 ( Network Data )
		/// </summary>
		/// <param name="_skillList"></param>
		public bool NetUpdateData(List<VPacketPartySkill> _skillList)
		{
			if ( _skillList.Count <= 0 ) return false;

			int updateCount = 0;
			
			foreach( var recvData in _skillList )
			{
				// Entries are matched by unique ID. A match takes the received packet but keeps
				// the m_Asset it already holds; unmatched packets are appended.
				VPartySkill skill = FindUniqID( recvData.m_uniqID );
				if ( skill != null )
				{
					skill.SetData( recvData );
				}else
				{
					AddData( recvData );
				}

				++updateCount;
			}
			
			// Totals are rebuilt and saved once, after every packet has been applied.
			if ( updateCount > 0 )
			{
				OnUpdate();
				SavePrefs();
			}

			return true;
		}


		/// <summary>
		/// 데이터 저장
		/// </summary>
		public void SavePrefs()
		{
			// 저장 Network Data
			List<VPacketPartySkill> networkList = new List<VPacketPartySkill>();
			// Only the packet part of each entry is serialized; loading rebuilds the asset link
			// from each asset ID.
			foreach( var skill in m_skillList )
			{
				networkList.Add( skill.m_Data );
			}
			string json_network = MathUtils.ToJson(networkList);
			Crypto.SetPrefsString(SaveKey_NetData, json_network);
		}

		private void ClearPartyArg()
		{
			 _Str	= 0;
			 _Agi	= 0;
			 _Int	= 0;
			 _Atk	= 0;
			 _Def	= 0;
			 _Magicdef = 0;
			 _Acc	= 0;
			 _Eva	= 0;
			 _Cri	= 0;
			 _CriDmg	= 0;
			 _MaxHp	= 0;
			 _MaxMp	= 0;
			 _Gold	= 0;
			 _Exp	= 0;
			 _Potion	= 0;
			_CostReduce = 0;
			 _Drop	= 0;
			_KinghtRegenHp 		= 0;
			_MageAllStat 		= 0;
			_RangerAtk 		= 0;
			_SaveGold = 0;
		}

		// => 데이터 변경 시 호출. 캐릭터, 아이템
		public void OnUpdate()
		{
			// Totals are rebuilt from zero on each call, so repeated calls never double count.
			ClearPartyArg();
			
			for ( int i = 0; i < m_skillList.Count; ++i )
			{
				// Level 0 entries are available but unlearned, so they add nothing.
				if ( m_skillList[i].m_Data.m_level <= 0 ) continue;
				
				OnUpdateStat( m_skillList[i].m_Asset, m_skillList[i].m_Data.m_level );
			}
		}

		private void OnUpdateStat(GameAsset.T_Party_Research_Info asset, int lv)
		{
			if ( lv <= 0 )	return;
			
			// The effect grows linearly from level 1. Example: base 5 and factor 2 at level 3 give
			// 5 + 2 * 2 = 9.
			int res = asset._effect_base + asset._effect_factor * ( lv - 1 );
			
			// The asset's string ID picks which total receives the value; IDs not listed add
			// nothing.
			switch ( asset._strID )
			{
			case "RESEARCH_GOLD_SAVE":_SaveGold += res;break;
			case "RESEARCH_ACC_UP":	_Acc		+= res;break;
			case "RESEARCH_ATK_UP":	_Atk		+= res;break;
			case "RESEARCH_STR_UP":	_Str		+= res;break;
			case "RESEARCH_AGI_UP":	_Agi		+= res;break;
			case "RESEARCH_INT_UP":	_Int		+= res;break;
			case "RESEARCH_MAX_HP_UP": _MaxHp	+= res;break;
			case "RESEARCH_MAX_MP_UP": _MaxMp	+= res;break;
			case "RESEARCH_DEF_UP":	_Def		+= res;break;
			case "RESEARCH_MD_UP":	_Magicdef	+= res;break;
			case "RESEARCH_EVA_UP":	_Eva		+= res;break;
			case "RESEARCH_CRI_UP":	_Cri		+= res;break;
			
			case "RESEARCH_GOLD_UP": _Gold		+= res;break;
			case "RESEARCH_EXP_UP":	_Exp		+= res;break;
			case "RESEARCH_DROP_UP":_Drop		+= res;break;
			case "RESEARCH_POTION_UP": _Potion	+= res;break;
			
			case "RESEARCH_COST_DOWN": 			_CostReduce += res;break;
			case "RESEARCH_HP_RECOVERY_END_KNIGHT": 	_KinghtRegenHp += res;break;
			case "RESEARCH_ALL_STAT_UP_MAGICIAN": 	_MageAllStat += res;break;
			case "RESEARCH_ATK_UP_ARCHER": 		_RangerAtk += res;break;
			}
		}

		public int GetATK(int jobType)
		{
			// Archers get the general attack bonus plus the archer-only one.
			if ( jobType == Character.JOB_ARCHER ) return _Atk + _RangerAtk;
			else return _Atk;
		}
		public int GetDEF()		{return _Def;}
		public int GetMagicDef(){return _Magicdef;}
		public int GetAcc()		{return _Acc;}
		public int GetEva()		{return _Eva;}
		public int GetCri()		{return _Cri;}
		public int GetCriDmg()	{return _CriDmg;}
		public int GetMaxHp()	{return _MaxHp;}
		public int GetMaxMp()	{return _MaxMp;}
		public int GetSaveGold()	{return _SaveGold;}
		
		
		public int GetStr(int jobType)
		{
			// Mages add the magician all-stat bonus to strength, agility and intelligence alike.
			if ( jobType == Character.JOB_MAGE ) return _Str + _MageAllStat;
			else return _Str;
		}
		public int GetAgi(int jobType)
		{
			if ( jobType == Character.JOB_MAGE ) return _Agi + _MageAllStat;
			else return _Agi;
		}
		public int GetInt(int jobType)
		{
			if ( jobType == Character.JOB_MAGE ) return _Int + _MageAllStat;
			else return _Int;
		}
		
		// 스테이지 보상 골드 추가. 스테이지 보상 일때만 증가 되는 수치
		public int GetGainGold()		{return _Gold;}
		// 스테이지 보상 경험치 추가. 전투에서 오른 경험치 증가. 아이템 획득
		public int GetGainExp()		{return _Exp;}

		// 포션 회복량 증가
		public int GetPotionEff()	{return _Potion;}
		public int GetResearchReduce()	{return _CostReduce;}
		public int GetKnightRegenHp()	{return _KinghtRegenHp;}
	}
	
	public class VPartySkill
	{
		public VPartySkill()
		{
			ClearData();
		}

		public VPartySkill( VPacketPartySkill _data )
		{
			// m_Asset stays null when the asset ID is not in the table, and IsValid then reports
			// false.
			m_Data = _data;
			m_Asset = HFramework.Singleton<GameAsset.AssetManager>.Instance.party_Research_Info.FindID( _data.m_assetID );
		}

		public VPartySkill(long _uniqID, int _assetID, int _level)
		{
			// Delegates to Create; if Create fails, both properties are left null.
			VPartySkill newItem = Create(_uniqID, _assetID, _level);
			if ( newItem != null )
			{
				m_Data = newItem.m_Data;
				m_Asset = newItem.m_Asset;
			}
		}
		

		public VPacketPartySkill m_Data
		{
			get;
			private set;
		}
		
		public GameAsset.T_Party_Research_Info m_Asset
		{
			get;
			private set;
		}
		
		/// <summary>
		/// 파티스킬 데이터 초기화
		/// </summary>
		public void ClearData()
		{
			m_Data = new VPacketPartySkill();
			m_Asset = null;
		}
		/// <summary>
		/// 파티스킬 생성
		/// </summary>
		/// <param name="_uniqID">유니크 아이디</param>
		/// <param name="_assetID"></param>
		/// <param name="_level"></param>
		public static VPartySkill Create(long _uniqID, int _assetID, int _level)
		{
			VPartySkill skill = new VPartySkill();

			// asset refresh
			try {
				GameAsset.T_Party_Research_Info asset = GameAsset.AssetManager.Instance.party_Research_Info.FindID( _assetID );
				if ( asset == null )
				{
					throw new System.ArgumentException(
						string.Format("Not found partyskill _assetID:{0}", _assetID));
				}

				if (_uniqID == 0)
				{
					// A unique ID of zero means none has been assigned yet, so a new local one is
					// generated.
					_uniqID = VGenerateID.NewUniqID(eUniqIDType.PARTY_SKILL);
				}

				// Asset 정보
				skill.m_Asset = asset;

				// Levels above the asset maximum are clamped; negative levels pass through
				// unchanged.
				if ( _level > asset._max_lv ) _level = asset._max_lv;

				// 서버 데이터
				skill.m_Data = new VPacketPartySkill();
				skill.m_Data.m_uniqID = _uniqID;
				skill.m_Data.m_assetID = _assetID;
				skill.m_Data.m_level = _level;

				Debug.Log("partyskill _uniqID=" + _uniqID + ", _assetID=" + _assetID + ", _level=" + _level );
				
			}catch(System.Exception e)
			{
				// Any failure, including the unknown asset ID above, is logged and turned into a
				// null result rather than a thrown exception.
				Debug.LogException(e);
				return null;
			}
			
			return skill;
		}
		
		public bool IsValid()
		{
			if (m_Data == null)
				return false;
			// A unique ID of 0 or an asset ID of 0 counts as unset.
			if (m_Data.m_uniqID == 0)
				return false;
			if (m_Data.m_assetID == 0 || m_Asset == null)
				return false;
			return true;
		}
		
		public void SetData( VPacketPartySkill _skillData )
		{
			// Replaces only the packet; m_Asset keeps the row found when the entry was built.
			m_Data = _skillData;
		}
	}
}
