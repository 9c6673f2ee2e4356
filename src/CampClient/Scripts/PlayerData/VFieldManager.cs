/*
 * Owns the player's current field state (a VGFieldInfo) and its persistence and server requests.
 * LoadData restores it from prefs, NetLoadData from a server packet, and NewGameData starts fresh
 * at zone 1, field 1; each path ends with the data held in m_fieldInfo. SavePrefs writes the field
 * record and the mart record under two separate keys, and the object and monster managers push
 * their JSON into the field record through SetObjectInfo and SetMonsterInfo. Most getters first
 * pass IsValidData and return 0 or empty when it fails. The Net methods all send a GAME_MODE
 * packet made of a command type and three string parameters.
 */
namespace VGameData {
	using UnityEngine;
	using HFramework;
	using GameAsset;

	using System;
	using System.Collections.Generic;
	using HFramework.Net;


	#region [VFieldManager]
	public partial class VFieldManager : Singleton<VFieldManager>
	{
		public const string SaveKey_NetData = "player_fielddata_170911a";
		public const string SaveKey_MartData = "player_fmartdata_180509a";
		/// <summary>
		/// Set true by LoadData (including when nothing is saved), NetLoadData and NewGameData;
		/// ClearData does not reset it.
		/// </summary>
		public bool m_isLoaded = false; 
		/// <summary>
		/// Key for objTileList, which is stored apart from the field record and has its own load
		/// and save methods.
		/// </summary>
		private string SaveKey_ObjLocalData = "obj_localdata";

		protected VGFieldInfo m_fieldInfo = null;		

		// Local Obj tile position list
		public List<IntVector2> objTileList = new List<IntVector2> ();


		//----------------------------------------
		public VFieldManager()
		{
			m_isLoaded = false;
			m_fieldInfo = new VGFieldInfo ();
		}

		public void ClearData(bool _martClear=true)
		{
			// _martClear false keeps the mart data, which NetLoadData relies on; the object and
			// monster managers are always emptied as well.
			m_fieldInfo.ClearData( _martClear );

			VFObjectManager.Instance.ClearData();
			VMonsterManager.Instance.ClearData();
		}

		//----------------------------------------
		public bool isExistSaveData()
		{
			string strKey = SaveKey_NetData;
			return Crypto.HasPrefsKey( strKey );
		}

		// Data Is Valid
		public bool IsValidData()
		{
			if( m_isLoaded == false || m_fieldInfo == null )
			{
				return false;
			}

			// A zero zone or field index counts as no field, so every getter guarded by this check
			// returns 0 for it.
			if( m_fieldInfo.m_Data.ZoneIdx == 0 || m_fieldInfo.m_Data.FieldIdx == 0)
			{
				return false;
			}

			if( GetFieldAID() == 0 )
			{
				return false;
			}

			// Field-type data also needs its field and stage assets, and mart-type data its mart
			// info asset; data of any other type passes once the earlier checks do.
			if( m_fieldInfo.m_Data.IsFieldType() )
			{
				if( m_fieldInfo.m_AssetField == null || m_fieldInfo.m_AssetStage == null )
				{
					return false;
				}
			}
			else if( m_fieldInfo.m_Data.IsMartType() )
			{
				if( m_fieldInfo.m_Mart.m_AssetMartInfo == null )
				{
					return false;
				}
			}
			return true;
		}

		// load local DataBase
		public bool LoadData()
		{
			Debug.Log ("LoadData - VFieldManager.");
			ClearData();
			
			// load field data
			string strKey = SaveKey_NetData;
			string savejson = Crypto.GetPrefsString( strKey, string.Empty );
			// With no save, the manager still counts as loaded but holds an empty field and
			// returns false, so false means both "nothing saved" and "load failed".
			if( savejson.Length <= 0 )
			{
				m_fieldInfo = new VGFieldInfo();
				m_isLoaded = true;
				return false;
			}

			VDataFieldInfo pLoadInfo = MathUtils.ParseJson<VDataFieldInfo>( savejson );
			m_fieldInfo = new VGFieldInfo ();
			bool bResult = m_fieldInfo.LoadFieldData( pLoadInfo );
			if( bResult == false )
				return false;

			// Mart data is restored only for a field with a nonzero zone and mart ID. When no mart
			// JSON is saved, a new mart is created from the ID; when the JSON does not parse, the
			// mart is left as cleared.
			if( (m_fieldInfo.GetZoneIdx() != 0) && // not Title
			   (m_fieldInfo.m_MartAID != 0) ) // has shop
			{
				string mart_json = Crypto.GetPrefsString( SaveKey_MartData, string.Empty );
				if( mart_json.Length <= 0 )
				{
					m_fieldInfo.m_Mart.CreateMart( m_fieldInfo.m_MartAID );
				}
				else
				{
					VPacketFMartInfo pMartInfo = MathUtils.ParseJson<VPacketFMartInfo>( mart_json );
					if( pMartInfo != null )
					{
						m_fieldInfo.m_Mart.SetMartData( pMartInfo );
					}
				}
			}
			Debug.Log ("LoadData - VFieldManager. uniqID: " + VUserManager.Instance.GetUniqID().ToString());
			m_isLoaded = true;

			// load local data 
			LoadObjLocalData();

			return true;
		}

		public void LoadObjLocalData()
		{
			// load local data 
			string localjson = Crypto.GetPrefsString( SaveKey_ObjLocalData,  string.Empty); 
			if( localjson.Length > 0 )
			{
				// Replaces the whole list, so tiles added before this call are discarded.
				objTileList = MathUtils.ParseJson<List<IntVector2>>( localjson );
			}
			else
			{
				objTileList = new List<IntVector2>();
			}
		}

		// local obj data clear!
		public void ClearLocalObjData()
		{
			// Writes an empty string so the next LoadObjLocalData yields an empty list; the list
			// currently in memory is not touched.
			Crypto.SetPrefsString( SaveKey_ObjLocalData,  string.Empty); 
		}

		// load net db
		public bool NetLoadData(VDataFieldInfo _fieldData)
		{
			if( _fieldData == null )
			{
				return false;
			}

			Debug.Log ("NetLoadData - VFieldManager.");
			// Keeps the current mart data while the field is replaced with the server copy, then
			// saves both so the next LoadData sees the server state.
			ClearData( false );
			
			bool bResult = m_fieldInfo.LoadFieldData( _fieldData );
			if( bResult == false )
				return false;

			// save local 
			SavePrefs ();

			Debug.Log ("NetLoadData - VFieldManager. uniqID: " + VUserManager.Instance.GetUniqID().ToString());
			m_isLoaded = true;
			return true;
		}

		// save local DataBase
		public void SavePrefs()
		{
			Debug.Log ("SaveData - VFieldManager.");
			// SoulCount is read before serialization and put back afterwards, so the in-memory
			// count after saving equals the count before it.
			int soulCount = m_fieldInfo.m_Data.SoulCount;

			// save field info
			string strKey = SaveKey_NetData;
			m_fieldInfo.m_Data.SoulCount = m_fieldInfo.m_Data.SoulCount;
			string json = MathUtils.ToJson( m_fieldInfo.m_Data );
			Crypto.SetPrefsString( strKey, json );

			m_fieldInfo.m_Data.SoulCount = soulCount;
			
			// save mart Info!!!
			string mart_key = SaveKey_MartData;
			// Always written, even for fields without a mart, so an earlier mart record is
			// overwritten.
			string mart_json = MathUtils.ToJson( m_fieldInfo.m_Mart.m_Data );
			Crypto.SetPrefsString( mart_key, mart_json );
		}

		// new game data
		public void NewGameData()
		{
			ClearData(true);

			int tempzoneIdx = 1;
			int tempfieldIdx = 1; 
			m_fieldInfo.SetCreateField( tempzoneIdx, tempfieldIdx );
		
			SavePrefs ();
			m_isLoaded = true;
		}

		//--------------------------------------------------------
		public int GetFieldAID()
		{
			// Returns 0 when there is no field info, which IsValidData treats as invalid.
			if( m_fieldInfo != null )
			{
				return m_fieldInfo.CurrentFieldAID;
			}
			return 0;
		}
		
		public int GetZoneNum()
		{
			if( IsValidData() == false)
			{
				return 0;
			}
			return m_fieldInfo.GetZoneIdx();
		}

		public int GetMartAID()
		{
			if( IsValidData() == false )
			{
				return 0;
			}
			
			return m_fieldInfo.m_MartAID; 
		}

		public int GetMartIndex()
		{
			if( IsValidData() == false )
			{
				return 0;
			}
			
			return m_fieldInfo.m_MartIndex; 
		}

		public int GetTileSet()
		{
			// Looks up the zone asset matching the current ZoneIdx; returns tile set 0 when no
			// zone matches.
			T_Field_Zone_Info pZoneInfo = AssetManager.Instance.zoneInfo.Find( (T_Field_Zone_Info m) => { return m._zone == m_fieldInfo.m_Data.ZoneIdx; } );
			if( pZoneInfo == null )
			{
				return 0;
			}
			return pZoneInfo._tile_set;
		}
		//--------------------------------------------------------
		public bool SetClearField(bool _isSave)
		{
			// Zone 0 means there is no field to clear, so it returns false without saving.
			if( m_fieldInfo.m_Data.ZoneIdx == 0 )
				return false;

			// Clears the mart too, unlike the ClearData(false) used by NetLoadData.
			m_fieldInfo.ClearData(true);
			
			if( _isSave == true )
			{
				SavePrefs ();
			}

			return true;
		}

		public bool SetCreateField(int _zoneIdx, int _fieldIdx, bool _isSave)
		{	
			bool bResult = m_fieldInfo.SetCreateField( _zoneIdx, _fieldIdx );
			if( bResult == false )
				return false;

			if( _isSave == true )
			{
				SavePrefs();
			}
			return true;
		}

		public bool SetMoveField(int _zoneIdx, int _fieldIdx, bool _isSave)
		{
			bool bResult = m_fieldInfo.SetMoveField( _zoneIdx, _fieldIdx );
			if( bResult == false )
				return false;
			
			if( _isSave == true )
			{
				SavePrefs();
			}
			return true; 
		}

		//-------------------------------------
		public bool IsMartField()
		{
			if( m_fieldInfo.m_FieldType == 2 ) // Mart Field
			{
				return true;
			}
			return false;
		}
		
		public int CurrentMartType
		{
			get 
			{ 
				// Reads through the singleton instance, which is this same object. Returns 0 for
				// non-mart fields and logs an error when there is no field info.
				if( VFieldManager.Instance.m_fieldInfo != null )
				{
					if( IsMartField() == false )
					{
						return 0;
					}
					return VFieldManager.Instance.m_fieldInfo.m_Mart.m_fieldMartType;
				}
				else
				{
					Debug.LogError("not found Field Info");
				}
				return 0;
			}
		}
		
		/// <summary>
		/// Maps the mart asset type string to a number: CHOCHIRI_MART 1, BACHIRI_INN 2,
		/// GOCHIRI_BLACKSMITH 3, and anything else 0.
		/// </summary>
		public int GetMartType(string _strType)
		{
			int iType = 0; 
			if( _strType.CompareTo("CHOCHIRI_MART") == 0 )
			{
				iType = 1;
			}
			else if( _strType.CompareTo("BACHIRI_INN") == 0 )
			{
				iType = 2;
			}
			else if( _strType.CompareTo("GOCHIRI_BLACKSMITH") == 0 )
			{
				iType = 3;
			}
			else
			{
				iType = 0;
			}
			return iType;
		}
		
		//-------------------------------------
		public bool IsStoryMode()
		{
			// The Camp scene is never story mode. With no field info, story mode depends only on
			// whether a character has been created yet. Otherwise it is decided by the field asset
			// ID.
			if(VUserManager.Instance.GetSceneName() == "Camp")
			{
				return false;
			}
			else if (m_fieldInfo == null)
			{
				return !VAccountManager.Instance.IsCreateCharacter();
			}
			
			return IsStoryMode( m_fieldInfo.m_AssetField );
		}
		
		public bool IsStoryMode(T_Field_Info _fieldAsset)
		{
			if( _fieldAsset == null )
			{
				return false;
			}
			return IsStoryMode( _fieldAsset.ID );
		}
		
		public bool IsStoryMode(int _aID)
		{
			// The split is by asset ID: 599999 is a normal field and 600000 is a story field.
			if( _aID < 600000 ) // normal field
			{
				return false;
			}
			else if( _aID >= 600000 ) // story field
			{
				return true;
			}
			
			Debug.LogError( "Field Data is Error," );
			return false;
		}
		
		//-------------------------------------
		public bool IsCanGoNextField()
		{
			// In story mode the next story asset (current _index + 1) must exist and be in the
			// same zone. Normal zones need GetNextFieldIdx to be nonzero. Zones with _mode 5
			// always allow going on.
			if( IsStoryMode() == true )
			{
				int current_zone = (m_fieldInfo.m_AssetField != null) ? m_fieldInfo.m_AssetField._zone : 0;
				// next index
				int next_index = (m_fieldInfo.m_AssetField != null) ? m_fieldInfo.m_AssetField._index+1 : 0;

				T_Story_Field_Info pNextFieldAsset = AssetManager.Instance.story_field_info.FindIndex( next_index );
				if( pNextFieldAsset == null )
				{
					return false;
				}
				if( pNextFieldAsset._zone != current_zone )
				{
					return false;
				}
			}
			else if( m_fieldInfo.m_AssetZone._mode != 5 ) 
			{
				int fieldNext = m_fieldInfo.GetNextFieldIdx();
				if( fieldNext == 0 )
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Mode-5 zones pass IsCanGoNextField but still return 0 here, since their next step is a
		/// shop or portal rather than a field. For other normal zones at field 3, the AID is
		/// FieldList's entry for field 4.
		/// </summary>
		public int GetNextFieldAID()
		{
			int retAID = 0;
			if( IsCanGoNextField() == false )
			{
				return 0;
			}

			if( IsStoryMode() == true )
			{
				int next_index = (m_fieldInfo.m_AssetField != null) ? m_fieldInfo.m_AssetField._index+1 : 0;
				T_Story_Field_Info pNextFieldAsset = AssetManager.Instance.story_field_info.FindIndex( next_index );
				if( pNextFieldAsset != null )
				{
					retAID = pNextFieldAsset.ID;
				}
			}
			else
			{
				// goto shop, portal 
				if( m_fieldInfo.m_AssetZone._mode == 5 ) 
				{
					retAID = 0;
				}
				else
				{
					int fieldNext = m_fieldInfo.GetFieldIdx()+1;
					retAID = m_fieldInfo.m_Data.GetFieldAID( fieldNext );
				}
			}
			return retAID;
		}

		public bool SetNextField(bool _isSave)
		{
			int curZoneIdx = m_fieldInfo.m_Data.ZoneIdx;
			// Stays in the current zone and only advances the field index, for example from field
			// 2 to field 3; SetMoveField decides whether that field exists.
			int nextFieldIdx = m_fieldInfo.m_Data.FieldIdx+1;

			bool bResult = SetMoveField( curZoneIdx, nextFieldIdx, _isSave );
			return bResult;
		}

		//---------------
		public bool IsPossiblePrevField()
		{
			int prevFieldIdx = m_fieldInfo.m_Data.FieldIdx-1;
			// A zero AID for FieldIdx - 1 means there is no previous field, as on the first field
			// of a zone.
			int prev_aID = m_fieldInfo.m_Data.GetFieldAID( prevFieldIdx );
			if( prev_aID == 0 )
			{
				return false;
			}
			return true;
		}

		public bool SetPrevField()
		{
			if( IsPossiblePrevField() == false )
			{
				return false;
			}
			
			// back to before field
			int prevFieldIdx = m_fieldInfo.m_Data.FieldIdx-1;
			int prev_aID = m_fieldInfo.m_Data.GetFieldAID( prevFieldIdx );
			int zoneIdx = m_fieldInfo.m_Data.ZoneIdx; 
			int fieldIdx = m_fieldInfo.m_Data.FieldIdx - 1;			
			if( m_fieldInfo.IsValidField( zoneIdx, fieldIdx ) == false )
			{
				return false;
			}


			// The local move and the OnNewField call happen only in the server's success callback,
			// and a failure callback does nothing. So a true return means the request was issued,
			// not that the field changed.
			VFieldManager.Instance.NetMoveField( -1, prev_aID, 0, 
			                                    (NetPackage netPackage) => 
			                                    {
				m_fieldInfo.SetMoveField( zoneIdx, fieldIdx );
				VUserManager.Instance.OnNewField();
			}, 
			(NetPackage netPackage) => 
			{
			});
		
			return true;
		}

		//--------------------------------------------------------
		public int GetSoulCount()
		{
			return m_fieldInfo.m_Data.SoulCount;
		}

		public int GetTargetSoulCount()
		{
			return m_fieldInfo.m_targetSoulCount;
		}

		public void SetTargetSouldCount( int _setCount )
		{
			m_fieldInfo.m_targetSoulCount = _setCount;
		}

		public bool OnMoveScene(eSceneType _scene)
		{
			// Passes the scene change on to the player, object and reward managers in that order,
			// and always returns true.
			VPlayerManager.Instance.OnMoveScene( _scene );
			VFObjectManager.Instance.OnMoveScene( _scene );
			VRewardManager.Instance.OnMoveScene( _scene );
			return true;
		}
		//-------------------------------------------
		// getter
		public int GetStageNumber()
		{
			return m_fieldInfo.GetStageNumber();
		}

		public int CurrentFieldIndex()
		{
			return m_fieldInfo.m_Data.FieldIdx;
		}

		public VGFieldInfo GetFieldInfo()
		{
			return m_fieldInfo;
		}
	
		public string GetStageName()
		{
			string stageName = string.Empty;
			// Story fields and ordinary fields are named by tile set and stage number, for example
			// key "Tile_Set_Name_3" followed by " 2". Chochiri and Bachiri marts use their own
			// names, and any other nonzero mart type returns an empty name. Mode-5 zones use the
			// darkness name with the asset's _stage_number.
			if( IsStoryMode() == true ) // story mode
			{
				int nTileIndex = GetTileSet();
				string TileSet_Name = Localization.Get("Tile_Set_Name_" + nTileIndex, true);
				stageName = TileSet_Name + " " + GetStageNumber().ToString();
			}
			else 
			{
				switch (CurrentMartType)
				{
				case (int)eMartType.CHOCHIRI:		return Localization.Get("chochiri_mart_name", true);
				case (int)eMartType.BACHIRI:		return Localization.Get("bachiri_inn_name", true);
				case 0:		break;
				default:	return stageName;
				}

				if( IsDarknessDungeon () == true)
				{
					stageName = Localization.Get("darknessLand", true) + " " + m_fieldInfo.m_AssetField._stage_number;
				}
				else
				{
					int nTileIndex = GetTileSet();
					string TileSet_Name = Localization.Get("Tile_Set_Name_" + nTileIndex, true);
					stageName = TileSet_Name + " " + GetStageNumber().ToString();
				}
			}
			return stageName;
		}

		// reset data

		public void ResetFieldData()
		{
			// Clears the field data, the mart and the local field data, then saves at once so the
			// cleared state replaces what was on disk.
			m_fieldInfo.m_Data.ClearData();
			m_fieldInfo.m_Mart.ClearMart();
			
			// save local field datas
			m_fieldInfo.ClearLocalData();
			
			SavePrefs();
		}

		// saveDataNet
		public bool SaveData_Mart()
		{
			if( IsValidData() == false )
			{
				return false;
			}

			// A mart type of 0 means no mart is open, so nothing is stored. Otherwise the mart
			// JSON is placed in the mart record, which SavePrefs then writes under the mart key.
			int type = m_fieldInfo.m_Mart.GetMartType();
			if( type == 0 )
			{
				return false;
			}

			m_fieldInfo.m_Mart.m_Data.MartInfoJson = m_fieldInfo.m_Mart.GetSaveData_Mart();

			SavePrefs();
			return true;
		}

		public bool SaveData_Slot1()
		{
			if( IsValidData() == false )
			{
				return false;
			}
			// Unlike SaveData_Mart, the slot saves skip the mart-type check and need only valid
			// data.
			m_fieldInfo.m_Mart.m_Data.MartSlotInfo1 = m_fieldInfo.m_Mart.GetSaveData_Slot1();

			SavePrefs();
			return true;
		}
		
		public bool SaveData_Slot2()
		{
			if( IsValidData() == false )
			{
				return false;
			}
			m_fieldInfo.m_Mart.m_Data.MartSlotInfo2 = m_fieldInfo.m_Mart.GetSaveData_Slot2();
			SavePrefs();
			return true;
		}
		
		// //---------------------------------------------
		public int GetStageType()
		{
			// Returns -1 when there is no field info or field asset; otherwise 0 for a normal
			// field and 1 for a story field, using the 600000 threshold.
			if( m_fieldInfo == null )
			{
				return -1; // error
			}

			if( m_fieldInfo.m_AssetField == null )
			{
				return -1; // error
			}

			if( m_fieldInfo.m_AssetField.ID < 600000 ) // normal field
			{
				return 0;
			}
			else if( m_fieldInfo.m_AssetField.ID >= 600000 ) // story field
			{
				return 1;
			}
			
			return -1; // error
		}

		public string GetMapName()
		{
			if ( IsMartField() == true )
			{
				// Mart fields get a map name built from the mart type, for example "shop2" for
				// type 2.
				return "shop" + m_fieldInfo.m_Mart.m_fieldMartType;
			}
			return m_fieldInfo.GetMapName();
		}

		public void SetObjectInfo(string _objInfo, bool _isSave)
		{
			// VFObjectManager.SaveData calls this with _isSave true, so each object save also
			// rewrites the whole field record.
			m_fieldInfo.m_Data.ObjectInfo = _objInfo; 

			if( _isSave )
			{
				SavePrefs();
			}
		}

		public void SetMonsterInfo(string _monInfo, bool _isSave)
		{
			m_fieldInfo.m_Data.MonsterInfo = _monInfo; 
			if( _isSave )
			{
				SavePrefs();
			}
		}

		// torch count function
		public int GetTorchLight()
		{
			return m_fieldInfo.m_Data.TorchLight;
		}

		public void SetTorchLight(int _value)
		{
			m_fieldInfo.m_Data.TorchLight = _value;
		}

		public void SetMaxTorchlight()
		{
			m_fieldInfo.SetMaxTorchlight();
		}

		// portal on!
		public bool IsOpenPortal()
		{
			if( m_fieldInfo != null && m_fieldInfo.m_Data != null )
			{
				return (m_fieldInfo.m_Data.StateType==1);
			}
			return false; 
		}

		public void SetUsePortal()
		{
			// Marks the portal as open in memory only; the change is persisted by the next
			// SavePrefs.
			m_fieldInfo.m_Data.StateType = 1;
		}
		//--------------------------
		// local obj
		public void AddLocalTileIndex( IntVector2 _tile )
		{
			objTileList.Add( _tile );
		}

		public bool RemoveLocalTileIndex( IntVector2 _tile )
		{
			return objTileList.Remove( _tile );
		}

		public IntVector2 GetLocalTileIndex( int idx )
		{
			// An index at or past the end returns the sentinel (-1, -1) instead of throwing.
			if( idx >= objTileList.Count )
			{
				return new IntVector2(-1, -1);
			}
			return objTileList[ idx ];
		}

		public void SaveLocalObjTileIndex()
		{
			string json = MathUtils.ToJson( objTileList );
			Crypto.SetPrefsString( SaveKey_ObjLocalData, json );
		}
		//--------------------------
		// Network Packet
		// game mode start
		public bool NetStartGameMode(int _gameMode, int _zoneIndex, int _deckIndex, Action<NetPackage> _successCall=null, Action<NetPackage> _failCall=null)
		{
			// The GAME_MODE packet carries CmdType and three string parameters; here they hold the
			// game mode, zone index and deck index.
			ActionParam actionParam = new ActionParam();
			actionParam["CmdType"] = (int)eGameModeCmdType.START;
			actionParam["StrParam1"] = _gameMode.ToString();
			actionParam["StrParam2"] = _zoneIndex.ToString();
			actionParam["StrParam3"] = _deckIndex.ToString();

			return SendAction.SendTcp( (ushort)NetCoolTool.eProtocol.GAME_MODE, actionParam, true, 
			                          _successCall, 
			                          _failCall 
			                          );
		}
		
		// result game mode
		public bool NetResultGameMode(int _result, Action<NetPackage> _successCall=null, Action<NetPackage> _failCall=null)
		{
			ActionParam actionParam = new ActionParam();
			actionParam["CmdType"] = (int)eGameModeCmdType.RESULT;
			actionParam["StrParam1"] = _result.ToString();
			actionParam["StrParam2"] = string.Empty;
			actionParam["StrParam3"] = string.Empty;
			
			return SendAction.SendTcp( (ushort)NetCoolTool.eProtocol.GAME_MODE, actionParam, true, 
			                          _successCall, 
			                          _failCall 
			                          );
		}

		public bool NetMapLoadedFail (string noteMsg, string _exceptMsg, Action<NetPackage> _successCall)
		{
			ActionParam actionParam = new ActionParam();
			actionParam["CmdType"] = (int)eGameModeCmdType.RESULT;
			// Sent as a RESULT command with the fixed code 100 and the two messages; only a
			// success callback is passed.
			actionParam["StrParam1"] = 100.ToString();
			actionParam["StrParam2"] = noteMsg ;
			actionParam["StrParam3"] = _exceptMsg;

			return SendAction.SendTcp ((ushort)NetCoolTool.eProtocol.GAME_MODE, actionParam, true,
				_successCall
			);
		}

		//scenario 처리
		public bool NetResultScenarioGameMode(int _result, int scenarioID, Action<NetPackage> _successCall=null, Action<NetPackage> _failCall=null)
		{
			ActionParam actionParam = new ActionParam();
			actionParam["CmdType"] = (int)eGameModeCmdType.RESULT;
			actionParam["StrParam1"] = _result.ToString();
			actionParam["StrParam2"] = scenarioID.ToString();
			actionParam["StrParam3"] = string.Empty;
			
			return SendAction.SendTcp( (ushort)NetCoolTool.eProtocol.GAME_MODE, actionParam, true, 
			                          _successCall, 
			                          _failCall 
			                          );
		}
		
		
		// field move - prev, next  //전 필드 정보 저장.
		public bool NetMoveField(int _moveType, int _fieldAID, int _floorRewardOn, Action<NetPackage> _successCall=null, Action<NetPackage> _failCall=null)
		{
			ActionParam actionParam = new ActionParam();
			actionParam["CmdType"] = (int)eGameModeCmdType.MOVE;
			actionParam["StrParam1"] = _moveType.ToString(); // 0: start, -1: prev, 1: next
			actionParam["StrParam2"] = _fieldAID.ToString();
			actionParam["StrParam3"] = _floorRewardOn.ToString(); //각층의 첫 진입이면 1을 주시기 바랍니다.

			return SendAction.SendTcp( (ushort)NetCoolTool.eProtocol.GAME_MODE, actionParam, true, 
			                          _successCall, 
			                          _failCall 
			                          );
		}
		
		// contimue check
		public bool NetContinueField(int _moveType, int _fieldAID, Action<NetPackage> _successCall=null, Action<NetPackage> _failCall=null)
		{
			ActionParam actionParam = new ActionParam();
			actionParam["CmdType"] = (int)eGameModeCmdType.CONTINUE;
			actionParam["StrParam1"] = _moveType.ToString(); // 0: start, -1: prev, 1: next
			actionParam["StrParam2"] = _fieldAID.ToString();
			actionParam["StrParam3"] = string.Empty;
			
			return SendAction.SendTcp( (ushort)NetCoolTool.eProtocol.GAME_MODE, actionParam, true, 
			                          _successCall, 
			                          _failCall 
			                          );
		}

		//-------------------------------------
		// go to Shop!!!
		public void GoMartField(int _index)
		{
			// Hands the current field data and field asset to the mart, which performs the move
			// into the shop.
			m_fieldInfo.m_Mart.GoMartField( m_fieldInfo.m_Data, m_fieldInfo.m_AssetField, _index );
		}

		public int MaxStageCount
		{
			get { return m_fieldInfo.m_Data.FieldList.Count;  } 
		}
		
		public int NormalStageCount
		{
			get
			{
				int iCount = 0;
				// Counts only FieldList entries that defFieldIDType classifies as normal fields,
				// whereas MaxStageCount counts every entry.
				for (int i = 0; i < m_fieldInfo.m_Data.FieldList.Count; i++)
				{
					if(defFieldIDType.IsNormalFieldType(m_fieldInfo.m_Data.FieldList[i]) == true)
					{
						iCount++;
					}
				}
				return iCount;
			}
		}

		public int TotalBossCount
		{
			get { return 1;}
		}

		public int GetBossID( int _stageNum )
		{
			// The loop only finds the entry whose index equals _stageNum. It returns that stage's
			// boss ID, or 0 when _stageNum is out of range or that field is a story field; for
			// example, stage 5 with three fields returns 0.
			for (int i = 0; i < m_fieldInfo.m_Data.FieldList.Count; i++)
			{
				if( i == _stageNum )
				{
					if( IsStoryMode( m_fieldInfo.m_Data.FieldList[i] ) )
					{
						continue;
					}

					return m_fieldInfo.m_Data.BossList[i];
				}
			}
			return 0;
		}
		
		public T_Field_Monster GetBoss( int _index )
		{
			// A zero StageList entry means the stage has no boss, so null is returned. Otherwise
			// the boss ID comes from BossList at the same index, and the result is null when no
			// monster asset has that ID.
			if ( m_fieldInfo.m_Data.StageList[ _index ] == 0 )
			{
				return null;
			}
			
			T_Field_Monster mobInfo = AssetManager.Instance.monster_Info.Find( (T_Field_Monster m) => { return m.ID == m_fieldInfo.m_Data.BossList[_index]; } );
			return mobInfo;
		}

		public int TombCount
		{
			get { return m_fieldInfo.m_Data.TombCount; }
			set { m_fieldInfo.m_Data.TombCount = value; }
		}
		
		public string TombRewardStrID
		{
			get { return m_fieldInfo.m_AssetField._tomb_str_ID; }
		}

		public T_Field_Stage_Info GetStageAsset( int _index )
		{
			return m_fieldInfo.m_ListAssetStage[ _index ];
		}

		public int GetStageAssetID( int _index )
		{
			return m_fieldInfo.m_ListAssetStage[ _index ].ID;
		}

		//----------------
		public int GetFieldAID( int _index )
		{
			return m_fieldInfo.m_Data.FieldList[ _index ];
		}

		public bool IsDarknessDungeon()
		{
			if( m_fieldInfo == null ) return false;
			return ( m_fieldInfo.m_AssetZone._mode == 5 );
		}

		public void MoveFieldAssetID(int aId, int index)
		{
			m_fieldInfo.m_FieldAID = aId;
		}

		//-------------------------
		public int GetFieldMartType()
		{
			if( IsValidData() == false )
			{
				return 0;
			}
			return m_fieldInfo.m_Mart.m_fieldMartType;
		}

		public string GetMartStrType()
		{
			if( IsValidData() == false )
			{
				return string.Empty;
			}
			return m_fieldInfo.m_Mart.m_AssetMartInfo._mart_type;
		}

		public VMart_Slot1 GetMartSlot1()
		{
			return m_fieldInfo.m_Mart.GetMartSlot1();
		}

		public VMart_Slot2 GetMartSlot2()
		{
			return m_fieldInfo.m_Mart.GetMartSlot2();
		}

		// mart
		public int MartItemCount
		{
			get
			{
				// The Chochiri mart is checked first; when neither mart is loaded the count is 0.
				if( m_fieldInfo.m_Mart.m_ChochiriMart.m_isLoaded == true )
				{
					return m_fieldInfo.m_Mart.m_ChochiriMart.m_itemList.Count;
				}
				else if( m_fieldInfo.m_Mart.m_BachiriMart.m_isLoaded == true )
				{
					return m_fieldInfo.m_Mart.m_BachiriMart.m_itemList.Count;
				}

				return 0;
			}
		}

		public VGChochiriMart GetChochiriMartItem( int _index )
		{
			return m_fieldInfo.m_Mart.m_ChochiriMart.m_itemList[ _index ];
		}

		public VGBaciriMart GetBarchiriMartItem( int _index )
		{
			return m_fieldInfo.m_Mart.m_BachiriMart.m_itemList[ _index ];
		}

		public int TotalMartCount
		{
			get { return 1;}
		}

		//-------------------------
		public int GetCurrentFieldType()
		{
			return defFieldIDType.GetType( GetFieldAID() );
		}

		//---------------
		public void SetMartInfo(VPacketFMartInfo _info)
		{
			// Replaces the mart data with the packet's data and saves at once; it does nothing
			// when there is no field info or mart.
			if(m_fieldInfo != null && m_fieldInfo.m_Mart != null)
			{
				m_fieldInfo.m_Mart.ClearMart ();
				m_fieldInfo.m_Mart.SetMartData (_info);
				SavePrefs();
			}
		}
	}
	#endregion

}
