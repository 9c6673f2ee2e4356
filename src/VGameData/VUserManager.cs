/*
 * Holds the player's account state in one singleton: basic profile, currencies, crystal
 * regeneration, scene tracking, bag and storage levels, scout slots, achievement and daily-event
 * caches, and purchase history. `m_userInfo` is the shared record behind almost every accessor,
 * and `isLoaded` and `m_netLoadData` gate how it may be read and sent. Data arrives from local
 * prefs through `LoadData`, from a server result through `NetLoadData`, or is built fresh by
 * `NewGameData`. Changes are written back through `SavePrefs`, and selected columns go to the
 * server through `NetSaveCommand`. `Load_AllData`, `ClearAllData` and `NewGameData` also drive the
 * other game managers in a fixed order.
 */
namespace VGameData
{
	using UnityEngine;
	using System;
	using System.Collections.Generic;
	using HFramework;
	using HFramework.Net;

	public partial class VUserManager : Singleton<VUserManager>
	{
		/// <summary>
		/// Prefs key under which the JSON form of `m_userInfo.m_Data` is stored by `SavePrefs` and
		/// read back by `LoadData`.
		/// </summary>
		private const string PREFS_KEY = "player_userdata";

		/// <summary>
		/// Set by `LoadData`, `NetLoadData` and `NewGameData` and cleared by `ClearData`;
		/// `IsValidData` reports it, and the gold and gem checks lazily load when it is false.
		/// </summary>
		public bool isLoaded = false;
		/// <summary>
		/// Set only by `NetLoadData`; `NetSaveCommand` and `NetCommand` refuse to send anything
		/// while it is false.
		/// </summary>
		public bool m_netLoadData = false;
		public bool m_netStartLoading = false;
		private bool _netLoadnigComplete = false;
		/// <summary>
		/// The setter logs every change, so each assignment (including the one in the constructor
		/// and in `ClearData`) produces a debug line.
		/// </summary>
		public bool m_netLoadingComplete
		{
			get	{ return _netLoadnigComplete; }
			set	{ Debug.Log("------------ Setup NetLoading flag --------- "+ value); _netLoadnigComplete = value; }
		}
		public bool m_loadGameUserData = false;
		public VGUserInfo m_userInfo = null;
		/// <summary>
		/// Scene type cached in memory; used on its own when `m_userInfo` is null and reconciled
		/// into the saved data by `GetSceneType`.
		/// </summary>
		public eSceneType m_curSceneType = eSceneType.None;

		public int m_mailCount = 0;
		public bool m_tutorialSkip = false;

		/// <summary>
		/// Achievement lists keyed by request type, replaced as a whole by `SetAchieveInfoList` and
		/// patched per entry by `SetAChieveInfo`.
		/// </summary>
		Dictionary<int, List<VPacketAchieveInfo>> achieveStore = new Dictionary<int, List<VPacketAchieveInfo>> ();
		/// <summary>
		/// Daily-event reward lists keyed by request type; `IsRecvDailyInfo` falls back to these
		/// when no per-event info matches.
		/// </summary>
		Dictionary<int, List<VPacketEventReward>> eventCheckStore = new Dictionary<int, List<VPacketEventReward>> ();

		/// <summary>
		/// Per-event status entries searched by `EvtType`; the first match wins in the getters,
		/// while `SetEventCheckInfoToRecvDone` updates every match.
		/// </summary>
		List<VPacketUserEventInfo> eventCheckInfoList = new List<VPacketUserEventInfo> ();


		/// <summary>
		/// Stays null until `Init` is called; the scout accessors that use `IsValidScoutInfo`
		/// return defaults before then, but `IsUsedCharacter`, `AddScoutChars`, `GetScoutCharCnt`
		/// and `RefreshSlot` dereference it directly.
		/// </summary>
		private SoulScoutDataPack soulScoutInfo = null;
		public int GetAvailableRecvCount = 0;

		/// <summary>
		/// Stays null until `SetPayInfos` or `SetPayInfo` runs; the purchase-history lookups search
		/// it directly.
		/// </summary>
		List<VPacketPayItemInfo> payItemList = null;

		/// <summary>
		/// Read once from the "Signed" player pref in the constructor and returned unchanged by
		/// `IsSigned`.
		/// </summary>
		public int sign;

		public Dictionary<int, VPacketUnitBoard_User> unitBoardDic = new Dictionary<int, VPacketUnitBoard_User>();
		public VPacketUnitBoard_User tempMyUnitBoard = new VPacketUnitBoard_User ();
		public List<VPacketUnitBoardText> tempUnitBoardNewList = new List<VPacketUnitBoardText> ();
		public List<VPacketUnitBoardText> tempUnitBoardGoodList = new List<VPacketUnitBoardText> ();

		public VUserManager()
		{
			this.isLoaded = false;
			this.m_netLoadData = false;
			this.m_netStartLoading = false;
			this.m_netLoadingComplete = false;
			this.m_loadGameUserData = false;
			this.m_userInfo = null;

			this.m_curSceneType = eSceneType.None;
			m_mailCount = 0;
			m_tutorialSkip = false;

			// Only `sign` is loaded here; the user record itself stays null until `LoadData`,
			// `ClearData` or `NewGameData` creates it.
			sign = PlayerPrefs.GetInt ("Signed", 0);
		}

		//------------------------------------------------------------
		// get, set
		public eSceneType SavedSceneType
		{
			get
			{
				// Reads `m_userInfo` without a null check, so it needs loaded user data.
				return (eSceneType)m_userInfo.m_Data.m_sceneType;
			}
		}

		public int CurrentScenarioID
		{
			get
			{
                // The scenario ID lives in its own prefs entry, separate from the user JSON, so it
                // survives `ClearData`. `ClearAllData` resets it explicitly.
                int scenarioID = Crypto.GetPrefsInt("KEY_ScenarioID", 0);
				// Without user data the stored value is returned as is, with no tutorial
				// adjustment.
				if (m_userInfo == null || m_userInfo.m_Data == null)
					return scenarioID;
				//---------------
				// 튜토리얼 연속기능 변경 코드
				if( m_userInfo.m_Data.m_scenarioID == 1)
				{
					// When the user record's scenario ID is 1, the stored value is raised to the
					// last story-trigger ID of chapter 1 and written back. Example: stored 3, last
					// chapter-1 trigger 12, so 12 is saved and returned. A stored value already at
					// or above it is left alone.
					int monsterRegenID = GetLastSenarioID(1);
					if (scenarioID < monsterRegenID)
					{
						scenarioID = monsterRegenID;
                        Crypto.SetPrefsInt("KEY_ScenarioID", monsterRegenID);
					}
				}
				return scenarioID;
			}
			set
			{
                Crypto.SetPrefsInt("KEY_ScenarioID", value);
			}
		}

		public bool IsEnableExplore()
		{
			// True for scenario IDs 4 and up, compared against the user record rather than
			// `CurrentScenarioID`.
			return m_userInfo.m_Data.m_scenarioID > 3;
		}

		public int ChapterID
		{
			get
			{
				// Reads the same `m_scenarioID` field that `CurrentScenarioID` compares against,
				// not the separate prefs value.
				return m_userInfo.m_Data.m_scenarioID;
			}
			private set
			{
				m_userInfo.m_Data.m_scenarioID = value;
			}
		}

		public int GetLostGoldRatio
		{
			get
			{
				// 100 minus the configured base save rate and the party-skill bonus. Example:
				// INIT_GOLD_SAVE 30 and `GetSaveGold` 10 give 60.
				return 100 - (ObjectExtend.ToInt( Singleton<VGConfig>.Instance.Get("INIT_GOLD_SAVE")) + Singleton<VMPartySkill>.Instance.GetSaveGold());
			}
		}


		public void Init(VPacketScoutInfo _info)
		{
			// Replaces any earlier scout data completely, including the joined-character list.
			soulScoutInfo = new SoulScoutDataPack(_info);
		}

		/// <summary>
		/// Returns -1 only when there is no scout info. When no slot's `rID` matches `aID`,
		/// `slotIndex` keeps its starting value 0.
		/// </summary>
		public int FindScoutSlotIndex(int aID)
		{
			if( null == soulScoutInfo)
				return -1;
			int slotIndex = 0;
			for (int index = 0; index < soulScoutInfo.scoutDataList.Count; index++)
			{
				// Assumes every slot entry is non-null, unlike `GetScoutCharCnt`, which skips null
				// slots.
				if (soulScoutInfo.scoutDataList[index].rID.ToInt() == aID)
				{
					slotIndex = index;
					break;
				}
			}
			return slotIndex;
		}

		public VScoutSlotData GetScoutSlotData(int _index)
		{
			// The index and scout-info checks are shared by every per-slot getter below, which
			// return 0 when this yields null.
			if( false == IsValidScoutInfo(_index))
				return null;
			var info = soulScoutInfo.GetSlotData(_index);
			return info;

		}

		public int GetScoutCost(int _index)
		{
			VScoutSlotData info = GetScoutSlotData(_index);
			if (info == null)
				return 0;

			return info.price;
		}

		/// <summary>
		/// Returns 0 when the slot is missing and -1 when its grade is unknown or no hire-cost row
		/// matches, so callers can tell the cases apart.
		/// </summary>
		public int GetScoutGemCost(int _index)
		{
			VScoutSlotData info = GetScoutSlotData(_index);
			if (info == null)
				return 0;

			int curGrade = GetScoutGrade(_index);
			if (curGrade == 0)
				return -1;
			// Looks up the hire-cost row whose `_index` equals the slot grade from
			// `GetScoutGrade`.
			GameAsset.T_Scout_Hire_Cost hireAsset = Singleton<GameAsset.AssetManager>.Instance.scout_Cost.Find(m => m._index == curGrade);
			if (hireAsset == null)
			{
				Debug.LogError("not founds hire asset " + curGrade);
				return -1;
			}

			return hireAsset._gem;
		}

		public int GetScoutCount(int _index)
		{
			VScoutSlotData info = GetScoutSlotData(_index);
			if (info == null)
				return 0;
			return info.negoCnt;
		}

		public int GetScoutGrade(int _index)
		{
			VScoutSlotData info = GetScoutSlotData(_index);
			if (info == null)
				return 0;
			// `rType` values 11 to 15 map to grades 1 to 5, and anything else gives 0. Example: 13
			// gives 3.
			switch (info.rType)
			{
				case 11:
					return 1;
				case 12:
					return 2;
				case 13:
					return 3;
				case 14:
					return 4;
				case 15:
					return 5;
			}
			return 0;
		}

		public int GetScoutMaxLV(int _index)
		{
			VScoutSlotData info = GetScoutSlotData(_index);
			if (info == null)
				return 0;
			return info.maxLv;
		}

		public int GetScoutSlotState(int _index)
		{
			VScoutSlotData info = GetScoutSlotData(_index);
			if (info == null)
				return 0;
			return info.slotType;
		}

		/// <summary>
		/// Rejects the index only when scout info is absent or the index is at or past the slot
		/// count. The list built by `SoulScoutDataPack` has two entries.
		/// </summary>
		private bool IsValidScoutInfo(int _index)
		{
			if( null == soulScoutInfo)
				return false;
			if (_index >= soulScoutInfo.scoutDataList.Count)
				return false;
			return  true;
		}

		public bool IsUsedCharacter(long _uID)
		{
			// Checks membership in the joined-character IDs parsed from `ScoutList` or added by
			// `AddScoutChars`.
			return soulScoutInfo.joinChars.Contains(_uID);
		}

		public void AddScoutChars(long uID)
		{
			soulScoutInfo.joinChars.Add(uID);
		}

		/// <summary>
		/// Counts slots whose `rID` is non-zero, skipping null slots. Example: slot 0 with `rID` 7
		/// and slot 1 with `rID` 0 give 1. A pack with `uID` 0 always counts as 0.
		/// </summary>
		public int GetScoutCharCnt()
		{
			int curCnt = 0;
			if (soulScoutInfo.uID == 0)
				return 0;

			for (int index = 0; index < soulScoutInfo.scoutDataList.Count; index++)
			{
				if (soulScoutInfo.scoutDataList[index] == null)
					continue;

				if (soulScoutInfo.scoutDataList[index].rID.ToInt() != 0)
				{
					curCnt++;
				}
			}
			return curCnt;
		}

		public bool IsValidNego(int _slotIdx)
		{
			if( false == IsValidScoutInfo(_slotIdx))
				return false;
			// A slot with a negotiation count of zero or below cannot negotiate.
			if( 0 >= soulScoutInfo.scoutDataList[_slotIdx].negoCnt)
				return false;
		
			return true;
		}

		public void SetSlotType(int _slotIdx, int _type)
		{
			if( false == IsValidScoutInfo(_slotIdx))
				return ;

			soulScoutInfo.scoutDataList[_slotIdx].slotType = _type;
		}

		/// <summary>
		/// Uses the result's own `slotIndex` with no range check, copying only the negotiation
		/// count, price and bonus count into the existing slot object.
		/// </summary>
		public void RefreshSlot(VScoutResultData info)
		{
			VScoutSlotData slotInfo = soulScoutInfo.scoutDataList[info.slotIndex];
			slotInfo.negoCnt	= info.negoCnt;
			slotInfo.price		= info.price;
			slotInfo.bonusCnt	= info.bonusCnt;
		}

		/// <summary>
		/// Leaves an empty `VGUserInfo` rather than null, so accessors that skip null checks still
		/// find a record. The scene cache, the stores and the scout data are left as they are.
		/// </summary>
		public void ClearData()
		{
			this.isLoaded = false;
			this.m_netLoadData = false;
			this.m_netStartLoading = false;
			this.m_netLoadingComplete = false;
			this.m_loadGameUserData = false;
			this.m_userInfo = new VGUserInfo();
			m_mailCount = 0;
			m_tutorialSkip = false;
		}

		/// <summary>
		/// Both the user-data key and the "CreateUserDate" entry written by `NewGameData` must
		/// exist for a save to count.
		/// </summary>
		public bool isExistSaveData()
		{
			string keyName = PREFS_KEY;
			if( !Crypto.HasPrefsKey(keyName) )
			{
				Debug.Log("Not has Player user data pref Key");
				return false;
			}

			if (VGPrefs.IsExist("CreateUserDate") == false)
			{
				Debug.Log("Not has Player user Create Date pref Key");
				return false;
			}

			return true;
		}

		/// <summary>
		/// The other managers are loaded only when this class's own load succeeds. Nothing reloads
		/// when data is already valid and no reload is forced, but `RefreshData` still runs on
		/// every successful path.
		/// </summary>
		public bool Load_AllData(bool _isReload)
		{
			if( false == this.IsValidData() || _isReload )
			{
				bool ret = this.LoadData();
				if( false == ret ) { return false; }

				Singleton<VPlayerManager>.Instance.LoadData();
				Singleton<VMUnitElement>.Instance.LoadData();
				Singleton<VEquipManager>.Instance.LoadAllData();
				Singleton<VMPartySkill>.Instance.LoadData();
				Singleton<VFieldManager>.Instance.LoadData();
				Singleton<VDungeonManager>.Instance.LoadData();
				Singleton<VCoffinManager>.Instance.LoadData();

			}

			if( null != m_userInfo )
			{
				m_userInfo.RefreshData();
			}
			return true;
		}

		public void ClearAllData()
		{
			// `ClearData` runs first so `m_userInfo` is a fresh empty record before the scenario
			// prefs entry and every other manager are reset.
			this.ClearData();
			CurrentScenarioID = 0;

			Singleton<VPlayerManager>.Instance.ClearData ();
			Singleton<VMUnitElement>.Instance.ClearData ();
			Singleton<VItemManager>.Instance.ClearData();
			Singleton<VMaterialManager>.Instance.ClearData();
			Singleton<VEquipManager>.Instance.ClearData();
			Singleton<VMPartySkill>.Instance.ClearData();
			Singleton<VFieldManager>.Instance.ClearData(true);
			Singleton<VDungeonManager>.Instance.ClearData();
			Singleton<VPvPManager>.Instance.ClearData();
			Singleton<VCoffinManager>.Instance.ClearData();
			Singleton<VMailManager>.Instance.ClearData();
			Singleton<VGSaveData>.Instance.ClearData();
			Singleton<VFriendshipManager>.Instance.ClearData();
			Singleton<CharacterContainer>.Instance.Clear();
			Singleton<CharacterContainer>.Instance.AllReleaseStatPack();
		}


		public bool LoadData()
		{
			Debug.Log("LoadData - VUserManager.");

			// Clearing first means a missing save leaves `isLoaded` false and `m_userInfo` empty,
			// not stale data from an earlier session.
			this.ClearData();

			//---------------
			// 프레퍼런스 로컬 데이터
			string keyName = PREFS_KEY;
            string sSavedData = Crypto.GetPrefsString(keyName);
			
			if( sSavedData.Length <= 0 )
			{
				Debug.LogWarning("userData not found");
				return false;
			}
			// json -> VGUserInfo
            VDataUserInfo data = MathUtils.ParseJson<VDataUserInfo>(sSavedData);

			// The parsed JSON becomes the data of a new `VGUserInfo`, which is what `SavePrefs`
			// serialises back under the same key.
			this.m_userInfo = new VGUserInfo(data);

			Debug.Log("LoadData - VUserManager. uniqID: "+ m_userInfo.m_Data.m_uniqID + ", nickname: "+ m_userInfo.m_Data.m_nickName );

			this.isLoaded = true;
			return true;
		}



		/// <summary>
		/// Copies each column named in `VPacketUserInfo.ColumnList` from the server result into
		/// `m_Data` through their indexers. Columns missing (null) on either side are skipped and
		/// keep their local value.
		/// </summary>
		public bool NetLoadData(ActionResult actionResult)
		{
			// 시간 감안하여 하나씩 복사
			foreach (string dbName in VPacketUserInfo.ColumnList)
			{
				if (m_userInfo.m_Data[dbName] == null)
					continue;
				if (actionResult[dbName] == null)
					continue;

				m_userInfo.m_Data[dbName] = actionResult[dbName];
			}

			// The mail count is optional in the result; without it the current count is kept.
			if (actionResult.IsExist("MailCount"))
			{
				m_mailCount = actionResult["MailCount"].ToInt();
			}

			// The data is refreshed and saved locally before the flags are set, so the prefs copy
			// matches the server copy once the load counts as complete.
			this.m_userInfo.RefreshData();
			SavePrefs();	// 저장

			this.isLoaded = true;
			m_netLoadData = true;
			return true;
		}

		
		public void SavePrefs()
		{
			Debug.Log("SavePrefs - VUserManager.");
			string keyName = PREFS_KEY;

			string sSaveData = MathUtils.ToJson(m_userInfo.m_Data);
            Crypto.SetPrefsString(keyName, sSaveData);
		}


		/// <summary>
		/// Writes prefs before sending, then packs each named column with a non-null value as a
		/// name/string pair. Example: `NetSaveCommand(3, "SceneType")` sends one pair. It returns
		/// false when no column had a value, and otherwise returns the send result.
		/// </summary>
		public bool NetSaveCommand(int _saveType, params string[] _saveList)
		{
			if (m_userInfo == null || false == m_netLoadData)
				return false;
			SavePrefs();

			List<VDataParameter> xmlList = new List<VDataParameter>();

			foreach(string columnName in _saveList )
			{
				object val = m_userInfo.m_Data[columnName];
				if (val == null)
					continue;
				VDataParameter pack = new VDataParameter(columnName, val.ToString());
				xmlList.Add(pack);
			}

			if (xmlList.Count <= 0)
				return false;

			var param = new ActionParam();
			// The save type travels as `StrParam1` and the JSON list of pairs as `StrParam2` under
			// command type 1 of action 1302.
			param["CmdType"] = 1;
			param["StrParam1"] = _saveType.ToString();
			param["StrParam2"] = MathUtils.ToJson(xmlList);
			param["StrParam3"] = string.Empty;

			return SendAction.SendTcp(1302, param, true, null, null, null, null);
		}


		/// <summary>
		/// Sends a raw command through the same action 1302 as `NetSaveCommand`, under the same
		/// net-load gate, without touching local data.
		/// </summary>
		public bool NetCommand(int _cmdType, string _param1, string _param2, string _param3, bool _hasLoading = true)
		{
			if (m_userInfo == null || false == m_netLoadData)
				return false;

			var param = new ActionParam();
			param["CmdType"]	= _cmdType;
			param["StrParam1"]	= _param1;
			param["StrParam2"]	= _param2;
			param["StrParam3"]	= _param3;

			return SendAction.SendTcp(1302, 
									param, 
									_hasLoading,
									null, null, null, null  );
		}

		/// <summary>
		/// Wipes all saved data and every manager, then records the creation date that
		/// `isExistSaveData` requires, and only then fills the new record.
		/// </summary>
		public void NewGameData(string _nickName, int _sexType, bool _isTutorial)
		{
			VGameSetting.Instance.DeleteAll_SaveData(true);
			this.ClearAllData();
			VGPrefs.Set("CreateUserDate", DateTime.Now, true);

			PlayerPrefs.SetInt("HelperIndex", 0);
			long userSerial = VAccountManager.Instance.GetUserSerial();
			// With no account serial, the current network timestamp becomes the unique ID.
			if (userSerial == 0)
				userSerial = (long)NetTimeUtil.NowTimeStamp;

			// 기본 유저정보 초기화
			this.m_userInfo.m_Data.m_uniqID = userSerial;
			// Example: an empty name with unique ID 12345 becomes "Guest_12345".
			if( string.IsNullOrEmpty(_nickName) ) { _nickName = string.Format("Guest_{0}", this.m_userInfo.m_Data.m_uniqID); }
			this.m_userInfo.m_Data.m_nickName = _nickName;
			this.m_userInfo.m_Data.m_sexType = _sexType;
			this.m_userInfo.m_Data.m_gold = VGConfig.Instance.Get("NewGame_Gold", 0).ToInt();
			this.m_userInfo.m_Data.m_gem = VGConfig.Instance.Get("NewGame_Gem", 0).ToInt();
			this.m_userInfo.m_Data.m_job_ID = 0;
			this.m_userInfo.m_Data.m_skill_ID1 = 0;
			this.m_userInfo.m_Data.m_skill_ID2 = 0;
			this.m_userInfo.m_Data.m_skill_ID3 = 0;
			this.m_userInfo.m_Data.m_partyBagLv = 1;
			this.m_userInfo.m_Data.m_memberInvenLv = 1;
			this.m_userInfo.m_Data.m_gameMode = 0;
			this.m_userInfo.m_Data.m_activeDate = DateTime.Now;
			this.m_userInfo.m_Data.m_sceneType = (int)m_curSceneType;
			this.m_userInfo.m_Data.m_scenarioID = 0;
			this.m_userInfo.m_Data.m_itemBagLv = 1;
			this.m_userInfo.m_Data.m_coffinSlot = 0;
			// The tutorial path keeps scenario 0 and skips the other managers' new-game setup. The
			// scenario path starts at chapter 1 and initialises the field, party, item, material,
			// equipment and party-skill data.
			if( _isTutorial )
			{
				this.m_userInfo.m_Data.m_gameMode = (int)eGameMode.Tutorial;
				this.m_userInfo.m_Data.m_scenarioID = 0;
			}
			else
			{
				this.m_userInfo.m_Data.m_gameMode = (int)eGameMode.Scenario;
				this.m_userInfo.m_Data.m_scenarioID = (int)eScenarioIDType.CHAPTER1_START;
			}
			m_mailCount = 0;
			Debug.Log("NewGame!!! nickname:" + this.m_userInfo.m_Data.m_nickName );
			// Saved before the other managers run their new-game setup, so the user record is
			// already in prefs at that point.
			SavePrefs();
			this.isLoaded = true;

			if( false == _isTutorial )
			{
				Singleton<VFieldManager>.Instance.NewGameData();
				Singleton<VPlayerManager>.Instance.NewGameData();
				Singleton<VItemManager>.Instance.NewGameData();
				Singleton<VMaterialManager>.Instance.NewGameData();
				Singleton<VEquipManager>.Instance.NewGameData();
                Singleton<VMPartySkill>.Instance.NewGameData();
			}
		}

		public long GetUniqID() // 유저정보 테이블에서 키값으로 접속 할수 있는 값
		{
			if( null == m_userInfo )
				return 0;
			else
				return m_userInfo.m_Data.m_uniqID;
		}
		
		public string GetNickName()
		{
			if( null == m_userInfo )
				return string.Empty;
			else
				return m_userInfo.m_Data.m_nickName;
		}
		
		public int GetSexType()
		{
			if( null == m_userInfo )
				return 0;
			else
				return m_userInfo.m_Data.m_sexType;
		}
		

		/// <summary>
		/// Loads local data on demand, then maps the scene name to a type. Names not listed map to
		/// None. Returns false without side effects when the scene type is unchanged, and otherwise
		/// saves the new type and notifies the field manager.
		/// </summary>
		public bool OnMoveScene(string _sceneName)
		{
			if (IsValidData() == false) LoadData();

			eSceneType sceneType = eSceneType.None;
			switch(_sceneName)
			{
				case "Intro": sceneType = eSceneType.Intro; break;
				case "Camp": sceneType = eSceneType.Camp; break;
				case "Stage": sceneType = eSceneType.Stage; break;
				case "Depot": sceneType = eSceneType.Depot; break;
				case "Empty": sceneType = eSceneType.Empty; break;
			}

			if (GetSceneType() == sceneType)
				return false;

			SetSceneType(sceneType, true);

			Singleton<VFieldManager>.Instance.OnMoveScene(sceneType);
			return true;
        }


		public int GetGold()
		{
			// Reads `m_userInfo.m_Data` without a null check, like `GetGem` below.
			return m_userInfo.m_Data.m_gold;
		}
		
		public int GetGem()
		{
			return m_userInfo.m_Data.m_gem;
		}

		/// <summary>
		/// This getter can write. A cached non-None type that differs from the saved one is pushed
		/// into the record through `SetSceneType`, which may save locally or send to the server.
		/// </summary>
		public eSceneType GetSceneType()
		{
			if( null == m_userInfo ) { return m_curSceneType; }

			if (( eSceneType.None != m_curSceneType )&&
				( m_curSceneType != (eSceneType)(m_userInfo.m_Data).m_sceneType ))
			{
				SetSceneType(m_curSceneType, true);
			}
            return (eSceneType)(m_userInfo.m_Data).m_sceneType;
		}
		
		/// <summary>
		/// Depot, Empty, Loading and None all yield an empty string.
		/// </summary>
		public string GetSceneName()	//eSceneType
		{
			switch( GetSceneType() )
			{
			case eSceneType.Intro:		
				return   "Intro";
			case eSceneType.Camp:
				return  "Camp";
			case eSceneType.Stage:
				return   "Stage";
			default:
				return   string.Empty;
			}

		}
		
		/// <summary>
		/// With no user record only the cache is updated and false is returned. Otherwise the
		/// record always takes the new type, but persistence happens only when the value changed
		/// and `_isSave` is set: Camp and Stage go to the server with save type 3, and other types
		/// are written to prefs only.
		/// </summary>
		public bool SetSceneType(eSceneType _type, bool _isSave )
		{
			if( null == m_userInfo ) { m_curSceneType = _type; return false; }

			bool isUpdate = false;

			if( m_userInfo.m_Data.m_sceneType != (int)_type )
			{
				isUpdate = true;
			}

			// 현재 씬 타입 캐싱
			m_curSceneType = _type;
			// DB 에는 캠프,스테이션 타입만 기록할수 있도록
			m_userInfo.m_Data.m_sceneType = (int)_type;

			if( true == isUpdate && _isSave )
			{
				switch (_type)
				{
					case eSceneType.Camp:
					case eSceneType.Stage:
						this.NetSaveCommand(3, "SceneType");
						break;
					default:
						SavePrefs();
						break;
				}
			}

			return true;
		}

		public bool IsIntro()
		{
			return (GetSceneType() == eSceneType.Intro) ;
		}
		
		public bool IsCamp()
		{
			return (GetSceneType() == eSceneType.Camp) ;
		}
		
		public bool IsStage()
		{
			return (GetSceneType() == eSceneType.Stage) ;
		}

		public bool IsLoading()
		{
			return (GetSceneType() == eSceneType.Loading) ;
		}
		
		public bool IsDepot()
		{
			return (GetSceneType() == eSceneType.Depot) ;
		}

		public bool IsValidData()
		{
			return this.isLoaded;
		}
		
		public bool IsNetLoaded()
		{
			return this.m_netLoadData;
		}

		// 골드, 잼
		public bool IsValidGold(int _gold)
		{
			if (this.isLoaded == false) { this.LoadData(); }

			if (this.m_userInfo.m_Data.m_gold + _gold < 0)
			{
				Singleton<UI_Control>.Instance.CloseLastUI();
				CommonPopupManager.Instance.ShortGold();
				return false;
			}
			return true;
		}

		/// <summary>
		/// Sets the absolute amount without saving to prefs, then refreshes the gold display.
		/// </summary>
		public void SetGold(int _value)
		{
			(m_userInfo.m_Data).m_gold = _value;

			UIRefreshManager.Instance.RefreshGoldUI();
		}

		/// <summary>
		/// Takes only the crystal count from the JSON and leaves the refill date alone, unlike
		/// `SetCrystal`.
		/// </summary>
		public void SetSoulCrystal(string resultStr )
		{
			VDataCrystal data = MathUtils.ParseJson<VDataCrystal>(resultStr);
			m_userInfo.m_Data.m_crystal = data.Crystal;
		}

		/// <summary>
		/// Same rule as `IsValidGold`, checked against gems and with the gem shortage popup.
		/// </summary>
		public bool IsValidGem(int _gem)
		{
			if (this.isLoaded == false) { this.LoadData(); }

			if (this.m_userInfo.m_Data.m_gem + _gem < 0)
			{
				Singleton<UI_Control>.Instance.CloseLastUI();
				CommonPopupManager.Instance.ShortGem();
				return false;
			}
			return true;
		}

		/// <summary>
		/// Sets the absolute amount without saving to prefs, then refreshes the gem display.
		/// </summary>
		public void SetGem(int _value)
		{
			(m_userInfo.m_Data).m_gem = _value;

			UIRefreshManager.Instance.RefreshGemUI();
		}

		/// <summary>
		/// Applies any pending regeneration and saves before returning the count, so the read can
		/// change stored data.
		/// </summary>
		public int GetCrystal()
		{
			if (UpdateCrystal(true) == false)
			{
				Debug.LogFormat("UpdateCrystal Error! (Get) Crystal={0}", m_userInfo.m_Data.m_crystal);
			}
			return m_userInfo.m_Data.m_crystal;
		}

		public bool IsValidCrystal( int _addCount )
		{
			int crystalCount = GetCrystal();

			int fCrystalCount = crystalCount + _addCount;

			if( fCrystalCount < 0 )
			{
				Debug.LogFormat("IsValidCrystal Error! (Set) Crystal={0}, addCount={1}, result={2}", crystalCount, _addCount, fCrystalCount);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Takes the count and refill time from the server JSON, then runs `UpdateCrystal` so time
		/// elapsed since that refill time is credited at once. Returns false only when the JSON
		/// does not parse.
		/// </summary>
		public bool SetCrystal(string _resultInfo, bool _isSave)
		{
			VDataCrystal data = MathUtils.ParseJson<VDataCrystal>(_resultInfo);
			if( null == data ) return false;

			m_userInfo.m_Data.m_crystal = data.Crystal;
            m_userInfo.m_Data.m_cryRefillDate = NetTimeUtil.TimeFromTimestamp( data.CryRefillTick );
			return UpdateCrystal(_isSave);
		}

		/// <summary>
		/// A zero change is rejected before anything else. `IsValidCrystal` also applies pending
		/// regeneration, so the count used afterwards may already have grown.
		/// </summary>
		public bool SetChangeCrystal(int _addCount, bool _isSave)
		{
			if (_addCount == 0)	return false;

			int crystalCount = m_userInfo.m_Data.m_crystal + _addCount;

			if (IsValidCrystal(_addCount) == false)
			{
				crystalCount = m_userInfo.m_Data.m_crystal + _addCount;
				Debug.LogFormat("SetChangeCrystal Error! (Set) Crystal={0}, addCount={1}, result={2}", m_userInfo.m_Data.m_crystal, _addCount, crystalCount);
				return false;
			}

			crystalCount = m_userInfo.m_Data.m_crystal + _addCount;
			int maxCrystalCount = GetMaxCrystal();
			// The refill timer restarts only when the count drops from the cap or above to below
			// it. Example: cap 5, count 5, change -1 gives 4 and a refill date of now.
			if (m_userInfo.m_Data.m_crystal >= maxCrystalCount && crystalCount < maxCrystalCount)
			{
				m_userInfo.m_Data.m_cryRefillDate = DateTime.Now;
			}
			m_userInfo.m_Data.m_crystal = crystalCount;

			if (_isSave) { SavePrefs(); }

			return true;
		}

		/// <summary>
		/// Tops the count up to the cap and restarts the refill timer; a count already at or above
		/// the cap is left untouched.
		/// </summary>
		public void SetMaxCrystal(bool _isSave)
		{
			int maxCrystalCount = GetMaxCrystal();

			if( m_userInfo.m_Data.m_crystal < maxCrystalCount)
			{
				m_userInfo.m_Data.m_crystal = maxCrystalCount;
				m_userInfo.m_Data.m_cryRefillDate = DateTime.Now;

				if( _isSave ) { SavePrefs(); }
			}
		}

		/// <summary>
		/// Regenerates one crystal per recovery period while below the cap. Example: cap 5, count
		/// 2, period 1800 s, last refill 4000 s ago gives 2 crystals (count 4), and the refill date
		/// moves forward 3600 s so the remaining 400 s carry into the next period. Reaching the cap
		/// clamps the count and resets the date to now.
		/// </summary>
		public bool UpdateCrystal(bool _isSave)
		{
            bool isUpdateTime = false;
            int maxCrystalCount = GetMaxCrystal();
            DateTime nowDT = NetDateTime.Now;
            if (m_userInfo.m_Data.m_crystal < maxCrystalCount)
            {
                // An unset refill date only starts the timer; nothing is credited on this call.
                if (m_userInfo.m_Data.m_cryRefillDate == DateTime.MinValue)
                {
                    m_userInfo.m_Data.m_cryRefillDate = nowDT;
                    isUpdateTime = true;
                }
                else
                {
                    // The recovery period comes from config, with 1800 seconds when the key is
                    // absent.
                    long cryTime = VGConfig.Instance.Get("SCOUT_RECOVERY_TIME", 1800).ToInt();
                    TimeSpan span = nowDT - m_userInfo.m_Data.m_cryRefillDate;
                    if (span.TotalSeconds >= cryTime)
                    {
                        long increase = (long)span.TotalSeconds / cryTime;
                        if (increase > maxCrystalCount)
                        {
                            increase = maxCrystalCount;
                        }
                        else if (increase < 0)
                        {
                            increase = 0;
                        }
                        m_userInfo.m_Data.m_crystal += (int)increase;
                        if (m_userInfo.m_Data.m_crystal >= maxCrystalCount)
                        {
                            m_userInfo.m_Data.m_crystal = maxCrystalCount;
                            m_userInfo.m_Data.m_cryRefillDate = nowDT;
                        }
                        else
                        {
                            long add = increase * cryTime;
                            m_userInfo.m_Data.m_cryRefillDate = m_userInfo.m_Data.m_cryRefillDate.AddSeconds(add);
                        }

                        isUpdateTime = true;
                    }
                }

                if( true == _isSave && isUpdateTime ) SavePrefs();
            }

			return true;
		}

        /// <summary>
        /// Callback type passed to `GetCrystalUpdateTimeSpan`, run after a regeneration step.
        /// </summary>
        public delegate bool UpdateAction();
		/// <summary>
		/// Returns the time until the next crystal, or zero when at the cap or no timer is set.
		/// Continuing the `UpdateCrystal` example, 400 s of progress leaves 1400 s. When a full
		/// period has already passed, it regenerates and saves first, then runs the optional
		/// callback.
		/// </summary>
		public TimeSpan GetCrystalUpdateTimeSpan(UpdateAction crystalUpdateAction=null)
		{
            int maxCrystalCount = GetMaxCrystal();
            DateTime nowDT = NetDateTime.Now;
            if (m_userInfo.m_Data.m_crystal < maxCrystalCount)
            {
                if (m_userInfo.m_Data.m_cryRefillDate == DateTime.MinValue)
                {
                    return new TimeSpan(0);
                }
                else
                {
                    long cryTime = VGConfig.Instance.Get("SCOUT_RECOVERY_TIME", 1800).ToInt();
                    TimeSpan initTimeSpan = new TimeSpan(0, 0, (int)cryTime);
                    TimeSpan span = nowDT - m_userInfo.m_Data.m_cryRefillDate;
                    if (span.TotalSeconds >= cryTime)
                    {
                        UpdateCrystal(true);
                        span = nowDT - m_userInfo.m_Data.m_cryRefillDate;

                        double remainSec = cryTime - span.TotalSeconds;

                        if (crystalUpdateAction != null)
                        {
                            crystalUpdateAction();
                        }
                        return new TimeSpan(0, 0, (int)remainSec);
                    }

                    return initTimeSpan - span;
                }
            }
            return new TimeSpan(0);
		}

		// 가방
		public int GetMaxSlot_Equip()
		{
			return this.m_userInfo.m_equip_maxSlot;
		}
		public int GetInvenLevel_Equip()
		{
			return this.m_userInfo.m_Data.m_partyBagLv;
		}
		public int GetMaxInvenLevel_Equip()
		{
			// The maximum bag level is the `_index` of the last row in the equipment bag cost
			// table, or 0 if the table is empty; the item and member versions below work the same
			// way.
			int maxCount = Singleton<GameAsset.AssetManager>.Instance.bag_EquipCost.GetCount();
			if( 0 < maxCount ) { return Singleton<GameAsset.AssetManager>.Instance.bag_EquipCost[maxCount-1]._index; }
			return 0;
		}

		/// <summary>
		/// The storage level is the saved count plus one. The stash row with that `_index` supplies
		/// the slot count, and `camp_stash[0]` is used when none matches. Example: saved count 2
		/// reads the row with `_index` 3.
		/// </summary>
		public int GetMaxSlot_Equip_Storage()
		{
			var saveSlotCount = VGSaveData.Get("EqiupStorageCnt", 0).ToInt();
			var assetData = Singleton<GameAsset.AssetManager>.Instance.camp_stash.Find(m => m._index == (saveSlotCount + 1));
			if (assetData == null)
				assetData = Singleton<GameAsset.AssetManager>.Instance.camp_stash[0];
			if( null != assetData ) { return assetData._max_slot_equip; }
			return 20;
		}
		/// <summary>
		/// Level equals the saved "EqiupStorageCnt" value plus one, so a missing entry (0) is level
		/// 1.
		/// </summary>
		public int GetInvenLevel_Equip_Storage()
		{
			var saveSlotCount = VGSaveData.Get("EqiupStorageCnt", 0).ToInt();
			return (saveSlotCount + 1);
		}

		public int GetMaxInvenLevel_Equip_Storage()
		{
			int maxCount = Singleton<GameAsset.AssetManager>.Instance.camp_stash.GetCount();
			if (0 < maxCount) { return Singleton<GameAsset.AssetManager>.Instance.camp_stash[maxCount - 1]._index; }
			return 0;
		}

		public int GetMaxSlot_Item()
		{
			return m_userInfo.m_item_maxSlot;
		}
		public int GetInvenLevel_Item()
		{
			return this.m_userInfo.m_Data.m_itemBagLv;
		}
		public int GetMaxInvenLevel_Item()
		{
			int maxCount = Singleton<GameAsset.AssetManager>.Instance.bag_ItemCost.GetCount();
			if( 0 < maxCount ) { return Singleton<GameAsset.AssetManager>.Instance.bag_ItemCost[maxCount-1]._index; }
			return 0;
		}

		/// <summary>
		/// Same lookup as the equipment storage above, using "ItemStorageCnt" and the item slot
		/// column.
		/// </summary>
		public int GetMaxSlot_Item_Storage()
		{
			var saveSlotCount = VGSaveData.Get("ItemStorageCnt", 0).ToInt();
			var assetData = Singleton<GameAsset.AssetManager>.Instance.camp_stash.Find(m => m._index == (saveSlotCount + 1));
			if (assetData == null)
				assetData = Singleton<GameAsset.AssetManager>.Instance.camp_stash[0];
			if (null != assetData) { return assetData._max_slot_item; }
			return 20;
		}
		public int GetInvenLevel_Item_Storage()
		{
			var saveSlotCount = VGSaveData.Get("ItemStorageCnt", 0).ToInt();
			return (saveSlotCount + 1);
		}

		public int GetMaxInvenLevel_Item_Storage()
		{
			int maxCount = Singleton<GameAsset.AssetManager>.Instance.camp_stash.GetCount();
			if (0 < maxCount) { return Singleton<GameAsset.AssetManager>.Instance.camp_stash[maxCount - 1]._index; }
			return 0;
		}

		public void SetBonusSlot1(int _bonusSlot_equip1, int _bonusSlot_item1)
		{
			this.m_userInfo.m_bonusSlot_equip1 = _bonusSlot_equip1;
			this.m_userInfo.m_bonusSlot_item1 = _bonusSlot_item1;
		}

		#region[미니맵]
		public void SetBonusSlot2(int _bonusSlot_equip2, int _bonusSlot_item2, int _bonusSlot_character2)
		{
			this.m_userInfo.m_bonusSlot_equip2 = _bonusSlot_equip2;
			this.m_userInfo.m_bonusSlot_item2 = _bonusSlot_item2;
			this.m_userInfo.m_bonusSlot_character2 = _bonusSlot_character2;
		}
		#endregion

		#region[ 지도 표식 먹이기 ]
		public void SetMapDetailMode(bool _on)
		{
			m_userInfo.m_mapDetail = _on;
		}
		#endregion

		#region[ No Ads ]
		public void SetNoAdsMode(bool _on)
		{
			m_userInfo.m_noAds = _on;
		}
		#endregion

		#region[ 이동 수레 ]
		public void SetUseCart(bool _on)
		{
			m_userInfo.m_useCart = _on;
		}

		public bool GetUseCart()
		{
			return m_userInfo.m_useCart;
		}
		#endregion

		#region[ No Ads ]
		public bool GetNoAdsMode()
		{
			return m_userInfo.m_noAds;
		}
		#endregion

		public int GetMaxSlot_Member()
		{
			return m_userInfo.m_member_maxSlot;
		}

		public int GetInvenLevel_Member()
		{
			return this.m_userInfo.m_Data.m_memberInvenLv;
		}

		public int GetMaxInvenLevel_Member()
		{
			int maxCount = Singleton<GameAsset.AssetManager>.Instance.party_Member_Cost.GetCount();
			if( 0 < maxCount ) { return Singleton<GameAsset.AssetManager>.Instance.party_Member_Cost[maxCount-1]._index; }
			return 0;
		}

		/// <summary>
		/// Sets the level, then `RefreshData` recomputes derived values such as the maximum slots
		/// read by `GetMaxSlot_Equip`, before the optional save.
		/// </summary>
		public bool SetExtend_EquipInven(int _level, bool _isSave = true)
		{
			m_userInfo.m_Data.m_partyBagLv = _level;

			this.m_userInfo.RefreshData();

			if (_isSave) { SavePrefs(); }

			return true;
		}

		public bool SetExtend_ItemInven(int _level, bool _isSave = true)
		{
			m_userInfo.m_Data.m_itemBagLv = _level;

			this.m_userInfo.RefreshData();

			if (_isSave) { SavePrefs(); }

			return true;
		}

		/// <summary>
		/// Besides saving, this refreshes the party bag view when it is open so the new member slot
		/// count shows at once.
		/// </summary>
		public bool SetExtend_MemberInven(int _level, bool _isSave)
		{
			m_userInfo.m_Data.m_memberInvenLv = _level;

			this.m_userInfo.RefreshData();

			if (_isSave) { SavePrefs(); }

			if (Singleton<UI_Control>.Instance.IsOpenUI(eGUISetID.PartyBag))
			{
				((Singleton<UI_Control>.Instance.GetScriptObj(eGUISetID.PartyBag)) as Component).GetComponent<UI_PartyBag>().RefreshInven();
			}

			return true;
		}

        /// <summary>
        /// Type 0 extends the equipment bag, 1 the item bag, and 2 returns at once. The slots added
        /// are the next level's `_max_slot` minus the current one. Example: 30 slots at level 2 and
        /// 40 at level 3 show 10 in the popup. Both cost rows must exist or nothing is shown.
        /// </summary>
        public void ExtendBag(int _type)
		{
			// 넘어온 확장가방타입이 장비인지 아이템인지 구분
			int cur = 0, add = 0;
			string costType = string.Empty;
			int costValue = 9999;

			switch( _type )
			{
			case 0:
				{
					cur = VUserManager.Instance.GetInvenLevel_Equip();
					if( cur >= VUserManager.Instance.GetMaxInvenLevel_Equip() )
					{
						CommonPopupManager.Instance.SimpleError("error_maxInvenSlot");
						return;
					}
					GameAsset.T_Party_Bag_Equip_Cost costCur = Singleton<GameAsset.AssetManager>.Instance.bag_EquipCost.FindIndex(cur);
					GameAsset.T_Party_Bag_Equip_Cost costMax = Singleton<GameAsset.AssetManager>.Instance.bag_EquipCost.FindIndex(cur+1);
					if( null == costCur || null == costMax ) { return; }
					add = costMax._max_slot - costCur._max_slot ;
					costType = costMax._cost_type;
					costValue = costMax._cost_value;
				}
				break;
			case 1:
				{
					cur = VUserManager.Instance.GetInvenLevel_Item();
					if( cur >= VUserManager.Instance.GetMaxInvenLevel_Item() )
					{
						CommonPopupManager.Instance.SimpleError("error_maxInvenSlot");
						return;
					}
					GameAsset.T_Party_Bag_Item_Cost costCur = Singleton<GameAsset.AssetManager>.Instance.bag_ItemCost.FindIndex(cur);
					GameAsset.T_Party_Bag_Item_Cost costMax = Singleton<GameAsset.AssetManager>.Instance.bag_ItemCost.FindIndex(cur+1);
					if( null == costCur || null == costMax ) { return; }

					add = costMax._max_slot - costCur._max_slot;
					costType = costMax._cost_type;
					costValue = costMax._cost_value;
				}
				break;
			case 2:
				{
					return;
				}
			}

			// 팝업 메시지
			// 확장가방 구매 시 필요한 재화 아이콘
			string addIcon = HFramework.Singleton<VRewardManager>.Instance.GetIconName(costType);

			string addText = string.Format(Localization.Get("confirm_expend_bag"), add);
			CommonPopupManager.Instance.StartPopup
			(
				CommonPopupManager.ePopupType.YESNO, addText,
				(() =>
				{
					// Affordability is checked only when the player confirms, by testing a
					// negative reward of the cost amount.
					if (Singleton<VRewardManager>.Instance.IsValid(defRewardType.GetType(costType), string.Empty, -costValue, 1) == false)
					{   return; }

					// The request carries type 6 and the bag type. The response names the bag in
					// `resultStr1` and the new level in `resultStr2`, and that level is applied
					// locally before the bag UI is told to refresh.
					VNetwork.CUserRewardPacket data = new VNetwork.CUserRewardPacket();
					data.reqType = 6;
					data.paramStr = _type.ToString();
					VRewardManager.Instance.SendRequest(data, (netPackage) =>
					{
						ActionResult result = netPackage.GetResponseData();

						int reqType = result.Get<int>("ReqType");
						string rewardJson = result.Get<string>("RewardJson");
						var root = MathUtils.ParseJson<VNetwork.CUserRewardPacket>(rewardJson);

						int bagType = root.resultStr1.ToInt();
						int curSlotLV = root.resultStr2.ToInt();

						switch (bagType)
						{
							case 0: Singleton<VUserManager>.Instance.SetExtend_EquipInven(curSlotLV); break;
							case 1: Singleton<VUserManager>.Instance.SetExtend_ItemInven(curSlotLV); break;
						}
						Singleton<UI_Control>.Instance.SendMessageUI("ShowBag");
					}, null, 1);
				}),
				null, addIcon, costValue.ToString(), string.Empty, string.Empty
			);
		}

		// 창고 확장
		public void ExtendStorage(int _type)
		{
			// 넘어온 확장가방타입이 장비인지 아이템인지 구분
			int cur = 0, add = 0;
			// The same flow as `ExtendBag` for camp storage, using the stash table's equipment or
			// item columns, a request of type 70 and the storage type sent as `_type + 1`. The
			// response gives the storage type (1 or 2) in `paramStr` and the new level in
			// `resultStr1`.
			string costType = string.Empty;
			int costValue = 9999;

			switch (_type)
			{
				case 0:
					{
						cur = VUserManager.Instance.GetInvenLevel_Equip_Storage();
						if (cur >= VUserManager.Instance.GetMaxInvenLevel_Equip_Storage())
						{
							CommonPopupManager.Instance.SimpleError("error_maxInvenSlot");
							return;
						}
						GameAsset.T_Camp_Stash costCur = Singleton<GameAsset.AssetManager>.Instance.camp_stash.FindIndex(cur);
						GameAsset.T_Camp_Stash costMax = Singleton<GameAsset.AssetManager>.Instance.camp_stash.FindIndex(cur + 1);
						if (null == costCur || null == costMax) { return; }
						add = costMax._max_slot_equip - costCur._max_slot_equip;
						costType = costMax._cost_type_equip;
						costValue = costMax._cost_value_equip;
					}
					break;
				case 1:
					{
						cur = VUserManager.Instance.GetInvenLevel_Item_Storage();
						if (cur >= VUserManager.Instance.GetMaxInvenLevel_Item_Storage())
						{
							CommonPopupManager.Instance.SimpleError("error_maxInvenSlot");
							return;
						}
						GameAsset.T_Camp_Stash costCur = Singleton<GameAsset.AssetManager>.Instance.camp_stash.FindIndex(cur);
						GameAsset.T_Camp_Stash costMax = Singleton<GameAsset.AssetManager>.Instance.camp_stash.FindIndex(cur + 1);
						if (null == costCur || null == costMax) { return; }

						add = costMax._max_slot_item - costCur._max_slot_item;
						costType = costMax._cost_type_item;
						costValue = costMax._cost_value_item;
					}
					break;
				case 2:
					{
						return;
					}
			}

			// 팝업 메시지
			// 창고 확장 구매 시 필요한 재화 아이콘
			string addIcon = HFramework.Singleton<VRewardManager>.Instance.GetIconName(costType);

			string addText = string.Format(Localization.Get("confirm_expend_outBox"), add);
			CommonPopupManager.Instance.StartPopup
			(
				CommonPopupManager.ePopupType.YESNO, addText,
				(() =>
				{
					if (Singleton<VRewardManager>.Instance.IsValid(defRewardType.GetType(costType), string.Empty, -costValue, 1) == false)
					{ return; }

					VNetwork.CUserRewardPacket data = new VNetwork.CUserRewardPacket();
					data.reqType = 70;
					data.paramStr = (_type+1).ToString();
					VRewardManager.Instance.SendRequest(data, (netPackage) =>
					{
						ActionResult result = netPackage.GetResponseData();

						int reqType = result.Get<int>("ReqType");
						string rewardJson = result.Get<string>("RewardJson");
						var root = MathUtils.ParseJson<VNetwork.CUserRewardPacket>(rewardJson);

						int bagType = root.paramStr.ToInt();
						int curSlotLV = root.resultStr1.ToInt();
						switch (bagType)
						{
							case 1: Singleton<VUserManager>.Instance.SetExtend_EquipInven_Storage(curSlotLV); break;
							case 2: Singleton<VUserManager>.Instance.SetExtend_ItemInven_Storage(curSlotLV); break;
						}
						Singleton<UI_Control>.Instance.SendMessageUI("ShowOutBox");
					}, null, 1);
				}),
				null, addIcon, costValue.ToString(), string.Empty, string.Empty
			);
		}

		/// <summary>
		/// Writes the received level straight into the saved-count entry that
		/// `GetInvenLevel_Equip_Storage` reads and adds one to.
		/// </summary>
		public bool SetExtend_EquipInven_Storage(int _level, bool _isSave = true)
		{
			VGSaveData.Set("EqiupStorageCnt", _level);
			return true;
		}

		public bool SetExtend_ItemInven_Storage(int _level, bool _isSave = true)
		{
			VGSaveData.Set("ItemStorageCnt", _level);
			return true;
		}

		/// <summary>
		/// Asks each manager in turn to prepare for a new field, starting with the party.
		/// </summary>
		public void OnNewField() // 새로운 필드 진입시 캐릭터, 몬스터 로딩
		{
			// 파티원을 새로 로딩하고 전투데이터 업데이트
			Singleton<VPlayerManager>.Instance.OnNewField();

			// 몬스터는 리젠될때마다 로딩
			Singleton<VMonsterManager>.Instance.OnNewField();
			// 장비는 인벤에 들어올때마다 로딩
			Singleton<VEquipManager>.Instance.OnNewField();
			// 아이템은 인벤에 들어올때마다 로딩
			Singleton<VItemManager>.Instance.OnNewField();
			// 자원은 장비에 들어올때마다 로딩
			Singleton<VMaterialManager>.Instance.OnNewField();
		}

		// client local save data
		public int GameMode
		{
			// Unloaded data reads as mode 0, and writes are silently dropped until data is loaded.
			get
			{
				if (IsValidData() == false)
					return 0;

				return m_userInfo.m_Data.m_gameMode;
			}
			set
			{
				if (IsValidData() == false)
					return;

				m_userInfo.m_Data.m_gameMode = value;

				Debug.Log("-----------------------Game Mode " + value);
			}
		}

		public int GetGameMode()
		{
			if (IsValidData() == false)
				return 0;
			return m_userInfo.m_Data.m_gameMode;
		}

		/// <summary>
		/// Changes only the in-memory record; no save is made here.
		/// </summary>
		public bool SetGameMode(int _gameMode, bool _isSave = false)
		{
			if (IsValidData() == false)
				return false;
			m_userInfo.m_Data.m_gameMode = _gameMode;
			return true;
		}


		/// <summary>
		/// Returns the ID of the last row in table order whose chapter matches, or 0 when none
		/// does. Example: rows for chapter 1 with IDs 3, 8 and 5 give 5.
		/// </summary>
		public int		GetLastSenarioID(int _chapter_index)
		{
			int last_story_id = 0;
			List<GameAsset.T_Story_Trigger_Table> list = Singleton<GameAsset.AssetManager>.Instance.story_trigger.GetList();

			foreach (var elem in list)
			{
				if (elem._chapter_index == _chapter_index)
				{
					last_story_id = elem.ID;
				}
			}
			return last_story_id;
		}

		/// <summary>
		/// Like `GetLastSenarioID` but matches on action type by string comparison; the last
		/// matching row's ID wins, 0 if none.
		/// </summary>
		public int GetSenarioAssetID(string _actionType)
		{
			int last_story_id = 0;
			List<GameAsset.T_Story_Trigger_Table> list = Singleton<GameAsset.AssetManager>.Instance.story_trigger.GetList();

			foreach (var elem in list)
			{
				if (elem._action_type.CompareTo(_actionType) == 0)
				{
					last_story_id = elem.ID;
				}
			}
			return last_story_id;
		}


		#region    [ 알림 배지 ]
		//---------------------------------------
		// 읽지않은 메일의 확인은 다른 방식으로 체크는 하지만
		// 쿠폰 인벤토리 체크가 계속 발생하는것도 문제가 되므로
		// 쿠폰 여부를 체크해서 옵션에 사용함
		// 게임종료시 초기화
		//---------------------------------------
		public int GetMailCount()
		{
			// The mail count is set by `NetLoadData` and `SetMailCount` and cleared by
			// `ClearData`.
			return m_mailCount;
		}
		public void SetMailCount(int _count)
		{
			m_mailCount = _count;
		}
		#endregion

		#region   [ 로딩시 체크 업무 및 이벤트 ]
		/// <summary>
		/// Acts only on a new date: the date is stored in the user record (not saved here) and the
		/// day-change resets run once.
		/// </summary>
		public bool	SetChangeDay(DateTime _newTodayDate)
		{
			if (m_userInfo.m_Data.m_todayDate == _newTodayDate)
				return false;

			m_userInfo.m_Data.m_todayDate = _newTodayDate;

			this.OnChanageDay();

			return true;
		}

		/// <summary>
		/// Resets the relay timer and clears two per-day prefs flags back to 0.
		/// </summary>
		public void	OnChanageDay()
		{
			VNetManager.Instance.m_Game.SetRelayTimeInit();

			//잠든신의 가호 알림 초기화
			UnityEngine.PlayerPrefs.SetInt("OPEN_NCAFE_DAILY", 0);

			//상점 정보유도 초기화
			UnityEngine.PlayerPrefs.SetInt("ShowShop", 0);
		}


		/// <summary>
		/// A missing type returns a fresh empty list that is not stored, so adding to it does not
		/// change the store.
		/// </summary>
		public List<VPacketAchieveInfo> GetAcheiveInfoList(int _reqType)
		{
			if (!achieveStore.ContainsKey(_reqType))
			{
				return new List<VPacketAchieveInfo>();
			}
			return achieveStore[_reqType];
		}

		public int GetAcheiveInfoCount(int _reqType)
		{
			if (!achieveStore.ContainsKey(_reqType))
			{
				return 0;
			}
			return achieveStore[_reqType].Count;
		}

		/// <summary>
		/// Reward type 1 entries move to the front and the rest go in ascending reward type.
		/// Example: types 3, 1, 2 become 1, 2, 3. An existing list for the type is replaced, null
		/// included.
		/// </summary>
		public void SetAchieveInfoList(int _reqType, List<VPacketAchieveInfo> achieveList )
		{
			if (achieveList != null && achieveList.Count > 0 )
			{
				achieveList.Sort((x, y) =>
				{
					if (x.RewardType == 1) return -1;
					if (y.RewardType == 1) return 1;
					if (x.RewardType >= y.RewardType) return 1;
					return -1;
				});
			}
			if (!achieveStore.ContainsKey(_reqType))
			{
				achieveStore.Add(_reqType, achieveList);
			}
			else
			{
				achieveStore[_reqType] = achieveList;
			}
		}

		/// <summary>
		/// Replaces the entry with the matching asset ID; an unknown ID changes nothing and is not
		/// added.
		/// </summary>
		public void SetAChieveInfo(int _reqType, int aid, VPacketAchieveInfo achieveInfo)
		{
			if (achieveStore.ContainsKey(_reqType) == false)
			{
				Debug.LogError("Invalid achieve Require type: " + _reqType);
				return;
			}
			List<VPacketAchieveInfo> temp = achieveStore[_reqType];
			int tempIndex = temp.FindIndex(m => m.AssetID == aid);
			if (tempIndex >= 0)
				temp[tempIndex] = achieveInfo;
		}

		/// <summary>
		/// Unlike `GetAcheiveInfoList`, a missing type gives null, so callers must check.
		/// </summary>
		public List<VPacketEventReward> GetEventList(int _reqType)
		{
			if (!eventCheckStore.ContainsKey(_reqType))
			{
				return null;
			}
			return eventCheckStore[_reqType];
		}

		/// <summary>
		/// Every entry of the event type is marked with reward type 0 and the received day; a new
		/// entry is added only when none exists.
		/// </summary>
		public void SetEventCheckInfoToRecvDone(int eventType, int recvDay )
		{
			bool existsEvent = false;
			for (int i = 0; i < eventCheckInfoList.Count; i++)
			{
				if (eventCheckInfoList[i].EvtType == eventType)
				{
					eventCheckInfoList[i].RewardType = 0;
					eventCheckInfoList[i].Value = recvDay;
					existsEvent = true;
				}
			}

			if (!existsEvent)
			{
				VPacketUserEventInfo info = new VPacketUserEventInfo();
				info.EvtType = eventType;
				info.Value = recvDay;
				eventCheckInfoList.Add(info);
			}
		}

		/// <summary>
		/// Stores or replaces the reward list for the type.
		/// </summary>
		public void SetDailyCheckList(int _reqType, VPacketEventList eventList, List<VPacketEventReward> eventRewards)
		{
			if (!eventCheckStore.ContainsKey(_reqType))
			{
				eventCheckStore.Add(_reqType, eventRewards);
			}
			else
			{
				eventCheckStore[_reqType] = eventRewards;
			}
		}

		/// <summary>
		/// Same replace-by-asset-ID rule as `SetAChieveInfo`, applied to the event reward store.
		/// </summary>
		public void SetDailyCheckInfo(int _reqType, int aID, VPacketEventReward eventReward)
		{
			if (eventCheckStore.ContainsKey(_reqType) == false)
			{
				Debug.LogError("Invalid achieve Require type: " + _reqType);
				return;
			}
			List<VPacketEventReward> temp = eventCheckStore[_reqType];
			int tempIndex = temp.FindIndex(m => m.AssetID == aID);
			if (tempIndex >= 0)
				temp[tempIndex] = eventReward;
		}

		/// <summary>
		/// Replaces the event status list with the caller's list object itself.
		/// </summary>
		public void SetDailyCheckInfo(List<VPacketUserEventInfo> _infos)
		{
			eventCheckInfoList = _infos;
		}

		public VPacketUserEventInfo GetDailyEventInfo(int _reqType)
		{
			for (int i = 0; i < eventCheckInfoList.Count; i++)
			{
				if (eventCheckInfoList[i].EvtType == _reqType)
				{
					return eventCheckInfoList[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the first matching event's value, or 0 when the type is absent.
		/// </summary>
		public int GetDailyValueInfo(int _reqType)
		{
			for (int i = 0; i < eventCheckInfoList.Count; i++)
			{
				if (eventCheckInfoList[i].EvtType == _reqType)
				{
					return eventCheckInfoList[i].Value;
				}
			}
			return 0;
		}

		/// <summary>
		/// An existing status entry decides on its own: reward type 1 means true. Otherwise the
		/// result is true when the reward store holds at least one reward for the type.
		/// </summary>
		public bool IsRecvDailyInfo(int _reqType)
		{
			bool checkable = false;
			if (eventCheckInfoList.Count > 0)
			{
				for (int i = 0; i < eventCheckInfoList.Count; i++)
				{
					if (eventCheckInfoList[i].EvtType == _reqType)
					{
						return eventCheckInfoList[i].RewardType == 1;
					}
				}

				if (eventCheckStore[_reqType].Count > 0)
					checkable = true;
			}
			else if (eventCheckStore[_reqType] != null && eventCheckStore[_reqType].Count > 0)
				checkable = true;
			return checkable;
		}


		/// <summary>
		/// The day boundary is the configured InitHour (0 when absent), handled by `NetDateTime`.
		/// </summary>
		public bool IsTodayDate(DateTime _targetDate)
		{
			int initTime = VGConfig.Instance.Get("InitHour", 0).ToInt();
			return NetDateTime.IsTodayDate(initTime, _targetDate);
		}

		public TimeSpan NextDateGap()
		{
			int initTime = VGConfig.Instance.Get("InitHour", 0).ToInt();
			return NetDateTime.GetNextDateGap(initTime);
		}

		public void SetPayInfos(List<VPacketPayItemInfo> infos)
		{
			payItemList = infos;
		}

		/// <summary>
		/// With no list yet, the incoming list is copied in. When `reqID` exists in both lists, its
		/// buy and reward fields are copied onto every stored entry with that ID. Otherwise the
		/// whole incoming list is appended.
		/// </summary>
		public void SetPayInfo(long reqID, List<VPacketPayItemInfo> info)
		{
			if (payItemList == null)
			{
				payItemList = new List<VPacketPayItemInfo>();
				payItemList.AddRange(info);
			}
			else
			{
				VPacketPayItemInfo temp = payItemList.Find(m => m.AssetID == reqID);
				VPacketPayItemInfo infoTemp = info.Find(m => m.AssetID == reqID);

				if (temp != null && infoTemp != null)
				{
					for (int i = 0; i < payItemList.Count; i++)
					{
						if (payItemList[i].AssetID == reqID)
						{
							payItemList[i].BuyCount = infoTemp.BuyCount;
							payItemList[i].LastBuyDate = infoTemp.LastBuyDate;
							payItemList[i].RewardCount = infoTemp.RewardCount;
							payItemList[i].RewardDate = infoTemp.RewardDate;
						}
					}
				}
				else
				{
					payItemList.AddRange(info);
				}
			}

		}


		/// <summary>
		/// Any stored purchase counts as bought, except a period item with no rewards left, past
		/// its expiry and with account limit 0. Example: period 30, last bought 31 days ago, zero
		/// reward count and limit 0 gives false.
		/// </summary>
		public bool HasBoughtHistroy(int aid)
		{
			VPacketPayItemInfo info = payItemList.Find(m => m.AssetID == aid);
			if (info == null) return false;

			var asset = Singleton<GameAsset.AssetManager>.Instance.shop_Billing.FindID(aid);
			if (null == asset)
			{
				Debug.LogError( "Not found Asset info : " + aid);
				return false;
			}

			// 기간이 넘어갔는지 체크
			if ( asset._period > 0)
			{
				if (info.RewardCount <= 0)
				{
					DateTime expireDt = NetTimeUtil.TimeFromTimestamp(info.LastBuyDate.ToLong());
					expireDt = expireDt.AddDays(asset._period);
					if (NetDateTime.Now > expireDt && asset._account_limit == 0)
					{
						return false;
					}
					return true;
				}
				return true;
			}
			return true;
		}

		/// <summary>
		/// Every output is -1 (and `hasPeriod` false) when the purchase record or the billing asset
		/// is missing. Day counts are filled only for period items.
		/// </summary>
		public void GetBoughtHistoryInfo(int aid, out int rewardCount, out int maxCount, out int dayCount , out int maxDayCount, out bool hasPeriod)
		{
			VPacketPayItemInfo info = payItemList.Find(m => m.AssetID == aid);
			if (info == null)
			{
				rewardCount = -1;
				maxCount = -1;
				dayCount = -1;
				maxDayCount = -1;
				hasPeriod = false;
				return;
			}
			var asset = Singleton<GameAsset.AssetManager>.Instance.shop_Billing.FindID(aid);
			if (null == asset)
			{
				rewardCount = -1;
				maxCount = -1;
				dayCount = -1;
				maxDayCount = -1;
				hasPeriod = false;
				Debug.LogError("Not found Asset info : " + aid);
				return;
			}

			//일일 구매 보상 기능(기간제)일 때,
			if (asset._period > 0)
			{
				hasPeriod = true;
				dayCount = info.RewardCount;
				maxDayCount = asset._period;
			}
			else
			{
				hasPeriod = false;
				dayCount = -1;
				maxDayCount = -1;
			}
			rewardCount = info.BuyCount;
			maxCount = asset._account_limit;
		}
		#endregion

		public int IsSigned()
		{
			return sign;
		}

		/// <summary>
		/// Cap equals config SCOUT_MAX (5 when absent) plus the skin bonus. Example: 5 plus a bonus
		/// of 2 gives 7.
		/// </summary>
		public int GetMaxCrystal()
		{
			int maxCrystalCount = VGConfig.Instance.Get("SCOUT_MAX", 5).ToInt();
			maxCrystalCount += (int)Singleton<VMSkin>.Instance.MaxCrystal;
			return maxCrystalCount;
		}

		/// <summary>
		/// Wraps one scout response: the pack ID, the joined character IDs and exactly two slot
		/// entries parsed from separate JSON fields.
		/// </summary>
		public class SoulScoutDataPack
		{
			public long uID = 0;
			public List<long> joinChars = new List<long>();
			public List<VScoutSlotData> scoutDataList = new List<VScoutSlotData>();

			public SoulScoutDataPack(VPacketScoutInfo _info)
			{
				uID = _info.uID;

				// Replaces the initial empty list with the parsed one, so `joinChars` is whatever
				// the JSON yields.
				joinChars = MathUtils.ParseJson<List<long>>(_info.ScoutList);
				scoutDataList.Clear();
				for(int index = 0; index < 2 ; index++)
				{
					VScoutSlotData resultData = null;
					if( 0 == index )
					{
						resultData = MathUtils.ParseJson<VScoutSlotData>(_info.SlotData1);
					}
					else if( 1 == index )
					{
						resultData = MathUtils.ParseJson<VScoutSlotData>(_info.SlotData2);
					}
					// The parsed result is added even when it is null, so the list always has two
					// entries and the slot index matches `SlotData1` or `SlotData2`.
					scoutDataList.Add(resultData);
				}
			}

			/// <summary>
			/// Returns null for an index at or past the count instead of throwing.
			/// </summary>
			public VScoutSlotData GetSlotData(int _index)
			{

				if( null == scoutDataList || scoutDataList.Count <= _index )
					return null;
				return scoutDataList[_index];
			}

			public int DataCount { get { return scoutDataList.Count; } }
		}
	}

}
