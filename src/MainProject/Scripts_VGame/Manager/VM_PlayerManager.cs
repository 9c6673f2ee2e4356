/*
 * Keeps the player's character units in memory, tracks which of them form the active party, and
 * persists them as JSON through Crypto prefs. Units live in one of two lists, chosen by inventory
 * type: eMember or type 11. m_dicUnit indexes both lists by unique ID, and SavePrefs serializes
 * from that index. The party view in m_partyList is derived: SetSelectDeck and RefreshPartyList
 * rebuild it from a deck held by m_partyDeck. Every loader follows the same order: clear, add
 * units, overlay local data, load decks, then select the deck for the current game mode. Network
 * replies and popups call back into these same methods.
 */
using HFramework;
using HFramework.Net;
using UnityEngine;
using System;
using System.Collections.Generic;
using GameAsset;
using VNetwork;

namespace VGameData
{
	public partial class VPlayerManager : VNewItemManager < VPlayerManager >
	{
		/// <summary>
		/// Prefs key for the JSON list of every indexed unit's m_Data, written by SavePrefs and
		/// read by LoadData.
		/// </summary>
		public const string SaveKey_UnitData = "player_unitdata";
		/// <summary>
		/// Prefs key for the JSON list of local unit data; SaveLocal writes it only for current
		/// party members, and the loaders overlay it by unique ID.
		/// </summary>
		public const string SaveKey_LocalData = "player_localdata";

		public static VPlayerUnit EmptyUnit = new VPlayerUnit();

		/// <summary>
		/// Set true only at the end of LoadData, NetLoadData, NewGameData or NewTutorialData, and
		/// reset by ClearData; OnMoveScene does nothing while it is false.
		/// </summary>
		public bool isLoaded;
		/// <summary>
		/// Units of inventory type eMember; Add_UnitList enforces the member slot limit on this
		/// list.
		/// </summary>
		public List < VPlayerUnit > m_UnitList;

		/// <summary>
		/// Cache filled lazily by GetMainUnit; it is rechecked on each call, so a stale entry whose
		/// human type changed is replaced.
		/// </summary>
		public VPlayerUnit m_MainUnit;
		/// <summary>
		/// Last unit placed in the member list by Add_UnitList or created by NewRandomUnit.
		/// </summary>
		public VPlayerUnit m_newUnitPtr;

		/// <summary>
		/// Deck type of the deck last selected by SetSelectDeck; GetSelectDeck turns deckType_None
		/// into deckType_Manual.
		/// </summary>
		public int m_deckType;
		public VPlayerPartyDeck m_partyDeck;
		/// <summary>
		/// Units in the occupied slots of the selected deck, in slot order; GetPartyList returns
		/// this same instance, so callers see later rebuilds.
		/// </summary>
		public List < VPlayerUnit > m_partyList{ get; private set;}

		/// <summary>
		/// Units of inventory type 11; no slot limit is applied to this list.
		/// </summary>
		public List < VPlayerUnit > m_MartUnitList;

		public List < VPlayerUnit > m_SummonList;
		/// <summary>
		/// Index by unique ID across both unit lists. Add_UnitList adds to it only on success and
		/// rejects duplicate IDs, so anything saved by SavePrefs must be indexed here.
		/// </summary>
		public Dictionary < long , VPlayerUnit > m_dicUnit;
		public string m_MapResName;

		public VPlayerManager()
		{
			isLoaded = false;
			m_UnitList = new List < VPlayerUnit >();

			m_MainUnit = null;
			m_newUnitPtr = null;

			m_deckType = defBattleConst.deckType_Manual;
			m_partyDeck = new VPlayerPartyDeck();
			m_partyList = new List < VPlayerUnit >();

			m_MartUnitList = new List < VPlayerUnit >();

			m_dicUnit = new Dictionary < long , VPlayerUnit >();

			m_MapResName = string.Empty;
		}

		/// <summary>
		/// Resets units, decks and party to an empty, unloaded state. The portrait cache, best
		/// comments and map name are left as they are.
		/// </summary>
		public void ClearData()
		{
			isLoaded = false;
			m_UnitList.Clear();
			m_MainUnit = null;
			m_newUnitPtr = null;

			m_deckType = defBattleConst.deckType_Manual;
			m_partyDeck.ClearData();
			m_partyList.Clear();

			m_MartUnitList.Clear();

			m_dicUnit.Clear();
		}

		/// <summary>
		/// Works only on member units: each unit's local data is cleared and its share data is
		/// re-initialized from its own unique ID. Type 11 units are untouched.
		/// </summary>
		public void ClearLocal()
		{
			for ( int index = 0 ; index < m_UnitList.Count ; index ++ )
			{
				m_UnitList[ index ].m_Local.Clear();
				m_UnitList[ index ].InitShareData( m_UnitList[ index ].m_Data.m_uniqID );
			}
		}

		public int GetUnitCount()
		{
			return m_UnitList.Count;
		}

		public int GetMaxUnitCount()
		{
			return VUserManager.Instance.GetMaxSlot_Member();
		}

		/// <summary>
		/// Opposite of IsEmptyUnitSlot; for example, 30 units with a 30-slot limit gives true.
		/// </summary>
		public bool IsMaxInventory()
		{
			int count   = GetUnitCount();
			int iMaxCnt = GetMaxUnitCount();
			return ( count >= iMaxCnt ) ? true : false;
		}

		public bool IsEmptyUnitSlot()
		{
			if ( GetUnitCount( ) >= GetMaxUnitCount( ) )
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Clamped at zero when the limit is below the unit count; for example, max 20 with 25
		/// units gives 0, not -5.
		/// </summary>
		public int GetEmptySlotCount()
		{
			int iMaxCnt = GetMaxUnitCount();
			int remainCnt = iMaxCnt - GetUnitCount();

			if ( remainCnt < 0 ) remainCnt = 0;
			return remainCnt;
		}

		/// <summary>
		/// Central insertion path. A duplicate unique ID is rejected first. A member unit must fit
		/// the slot limit (unless _isMaxCheck is false) and gets fresh element data for its asset.
		/// A type 11 unit is appended without a limit. Any other type is refused. The index entry
		/// is added last, so a rejected unit ends up in neither a list nor the index.
		/// </summary>
		bool Add_UnitList( VPlayerUnit _unitData , bool _isMaxCheck = true )
		{		
			if ( m_dicUnit.ContainsKey( _unitData.GetUniqID() ) )
			{
				// 중복이다
				return false;
			}

			if ( _unitData.m_Data.m_invenType == (int)eINVENTORY_TYPE.eMember )
			{
				// 보관 가능 검사
				if ( _isMaxCheck && IsEmptyUnitSlot() == false )
				{
					return false;
				}

				// Element data is fetched by asset ID and attached before the unit becomes visible
				// in the list.
				VGUnitElement backUpElement = VMUnitElement.Instance.GetNewUnit( _unitData.m_Data.m_assetID );
				_unitData.SetElementData( backUpElement );
				m_UnitList.Add( _unitData );

				m_newUnitPtr = _unitData;
			}
			else if ( _unitData.m_Data.m_invenType == 11 )
			{
				m_MartUnitList.Add( _unitData );
			}
			else
			{
				return false;
			}

			m_dicUnit.Add( _unitData.GetUniqID() , _unitData );
			return true;
		}

		/// <summary>
		/// Builds a unit with VPlayerUnit.Create and registers it through Add_UnitList; returns
		/// null if creation or registration fails. It does not save unit prefs itself.
		/// </summary>
		public VPlayerUnit NewUnit( long _uniqID , int _assetID , int _invenType , int _humanType , int _gradeType , int _maxLevel )
		{
			VPlayerUnit newData = VPlayerUnit.Create( _uniqID , _assetID , _invenType , _humanType , _gradeType , _maxLevel );
			if ( newData == null )
			{
				return null;
			}

			// 캐릭터 에셋이 참조하는 주인공 속성 업데이트
			if ( _humanType == (int)defGameConst.eHumanType.Main )
			{
				VUserManager.Instance.m_userInfo.m_Data.m_job_ID = newData.m_AssetInfo._job_ID;
				VUserManager.Instance.SavePrefs();
			}

			// 메모리 리스트에 담는다
			bool isAdd = Add_UnitList( newData );
			if ( isAdd == false )
			{
				return null;
			}

			return newData;
		}

		/// <summary>
		/// Resolves a grade through GetBoxRandomGrade, then creates a unit with zero for the ID,
		/// asset, inventory type, human type and max level. Unit prefs are saved only when the add
		/// succeeds.
		/// </summary>
		public VPlayerUnit NewRandomUnit( int _gradeType )
		{
			int nGradeType = GetBoxRandomGrade( _gradeType );

			VPlayerUnit newData = VPlayerUnit.Create( 0 , 0 , 0 , 0 , nGradeType , 0 );
			if ( newData == null )
			{
				return null;
			}

			// 메모리 리스트에 담는다
			bool isAdd = Add_UnitList( newData );
			if ( isAdd == false )
			{
				return null;
			}

			this.SavePrefs();
			m_newUnitPtr = newData;
			return newData;
		}

		/// <summary>
		/// Wraps stored or server data plus a local part into a unit and registers it. The
		/// duplicate and slot-limit rules of Add_UnitList apply, so the result can be false.
		/// </summary>
		public bool AddUnit( VDataPlayerUnit _data , VLocalPlayerUnit _local )
		{
			VPlayerUnit newData = new VPlayerUnit( _data , _local );
			if ( newData == null )
			{
				return false;
			}

			bool bAdd = Add_UnitList( newData );
			return bAdd;
		}

		/// <summary>
		/// Puts the selected deck's party (deck index 0) first, in slot order, then appends every
		/// other member unit in list order. For example, party [B, A] and units [A, B, C] give [B,
		/// A, C].
		/// </summary>
		public List < VPlayerUnit > GetList()
		{
			List < VPlayerUnit > list = RtnPartyList(GetSelectDeck() , 0);

			for ( int i = m_UnitList.Count , index = 0 ; index < i ; index ++ )
			{
				var data = m_UnitList[ index ];

				if (!list.Contains(data))
				{
					list.Add(data);
				}
			}

			return list;
		}

		/// <summary>
		/// Returns the manager's own list for eMember or type 11, so changes to it change the
		/// manager; any other type gets a fresh empty list.
		/// </summary>
		public List < VPlayerUnit > GetList( int _invenType )
		{
			switch ( _invenType )
			{
				case (int)eINVENTORY_TYPE.eMember: return m_UnitList;
				case 11: return m_MartUnitList;
			}
			return new List < VPlayerUnit >();
		}

		#region USER_FUNCTION
		/// <summary>
		/// The cached unit is reused only while it still has the Main human type. Otherwise the
		/// member list is searched, and the result, possibly null, is cached.
		/// </summary>
		public VPlayerUnit GetMainUnit()
		{
			if ( m_MainUnit != null && m_MainUnit.m_Data.m_humanType == (int)defGameConst.eHumanType.Main )
			{
				return m_MainUnit;
			}
			m_MainUnit = m_UnitList.Find( m =>
			{
				return ( m.m_Data.m_humanType == (int)defGameConst.eHumanType.Main );
			}
			);
			return m_MainUnit;
		}

		/// <summary>
		/// Falls back to level 1 when there is no main unit.
		/// </summary>
		public int GetMainLevel()
		{
			VPlayerUnit main = GetMainUnit();
			if ( main != null )
			{
				return main.GetLevel();
			}

			return 1;
		}

		public float GetMainExpRatio()
		{
			VPlayerUnit main = GetMainUnit();
			if ( main != null )
			{
				return main.GetExpRatio();
			}

			return 0f;
		}

		/// <summary>
		/// Scans member units that pass IsPartyMember(true) and stops after the fourth match.
		/// Returns 999 if none match; for example, party levels 10, 7 and 12 give 7.
		/// </summary>
		public int GetPartyMinLevel()
		{
			int minLevel = 999;
			int count = 0;
			for ( int i = 0 , iMax = m_UnitList.Count ; i < iMax ; i ++ )
			{
				VPlayerUnit unit = m_UnitList[ i ];
				if ( unit.IsPartyMember( true ) == false ) continue;

				if ( unit.GetLevel() < minLevel )
				{
					minLevel = unit.GetLevel();
				}
				count ++;
				if ( count >= 4 ) break;
			}
			return minLevel;
		}

		/// <summary>
		/// Uses the skin resource when the asset's skin is enabled and its name is non-empty;
		/// otherwise it uses the asset's own resource name. The actual load goes through the cached
		/// string overload.
		/// </summary>
		public Texture GetPortrait( int _assetID )
		{
			T_Character_Info assetInfo = AssetManager.Instance.character_Info.FindID( _assetID );
			string name = string.Empty;
			if ( VMSkin.Instance.IsEnableSkin( _assetID ) )
			{
				name = VMSkin.Instance.GetUsedSkinRes( assetInfo._strID );
			}
			if ( name == string.Empty )
			{
				name = assetInfo._res_name;
			}
			return this.GetPortrait( name );
		}

		/// <summary>
		/// Portrait cache keyed by resource name; OnMoveScene clears it.
		/// </summary>
		Dictionary < string , Texture > dicTexture = new Dictionary < string , Texture >();
		public Texture GetPortrait( string _resName )
		{
			if ( dicTexture.ContainsKey( _resName ) ) return dicTexture[ _resName ];

			// Loads from Resources under "Portrait/". A failed load stores null, and that null is
			// returned from the cache on later calls until the cache is cleared.
			Texture tex = Resources.Load( "Portrait/" + _resName ) as Texture;
			dicTexture.Add( _resName , tex );
			return dicTexture[ _resName ];
		}

		Dictionary < int , string > dicBestComment = new Dictionary < int , string >();
		/// <summary>
		/// Stores one comment per asset ID; a second insert replaces the first.
		/// </summary>
		public void InsertBestComment( int _aID , string _comment )
		{
			if ( !dicBestComment.ContainsKey( _aID ) )
			{
				dicBestComment.Add( _aID , _comment );
			}
			else
			{
				dicBestComment[ _aID ] = _comment;
			}
		}
		/// <summary>
		/// On a miss, TryGetValue sets resultStr to null, so a miss returns null with findIt false
		/// rather than an empty string.
		/// </summary>
		public string GetBestComment( int _aID , out bool findIt )
		{
			string resultStr = string.Empty;
			if ( !dicBestComment.TryGetValue( _aID , out resultStr ) )
			{
				findIt = false;
			}
			else
			{
				findIt = true;
			}
			return resultStr;
		}
		#endregion

		#region PLAYER_UNIT
		/// <summary>
		/// Looks up through the index, so it finds units of either inventory type.
		/// </summary>
		public bool RemoveUnit( long _uniqID , bool _isSave )
		{
			VPlayerUnit findData = FindUniqID( _uniqID );
			if ( findData == null ) return false;

			return RemoveUnit( findData , _isSave );
		}

		/// <summary>
		/// Searches only the list for _invenType; an unknown type gives an empty list and therefore
		/// false.
		/// </summary>
		public bool RemoveUnit( long _uniqID , int _invenType , bool _isSave )
		{
			VPlayerUnit findData = FindUniqID( _invenType , _uniqID );
			if ( findData == null ) return false;

			return RemoveUnit( findData , _isSave );
		}

		/// <summary>
		/// A member unit is first removed from every deck (with deck saving forced on), then from
		/// the member list. If the list removal succeeds, the Player-tagged object is notified.
		/// Type 11 units are only removed from their list. The return value reflects the list
		/// removal.
		/// </summary>
		public bool RemoveUnit( VPlayerUnit _unitData , bool _isSave )
		{
			long uniqID = _unitData.GetUniqID();
			bool bRet = false;

			if ( _unitData.m_Data.m_invenType == (int)eINVENTORY_TYPE.eMember )
			{
				Deck_RemoveAll_PlayerID( uniqID , true );
				bRet = m_UnitList.Remove( _unitData );

				if ( bRet )
				{
					GameObject obj = GameObject.FindWithTag( "Player" );
					if ( obj != null )
					{
						// With DontRequireReceiver, a target without a RemoveUnit handler raises
						// no error.
						obj.SendMessage( "RemoveUnit" , _unitData , SendMessageOptions.DontRequireReceiver );
					}
				}
			}
			else if ( _unitData.m_Data.m_invenType == 11 )
			{
				bRet = m_MartUnitList.Remove( _unitData );
			}

			// The index entry is dropped for every inventory type, even when the list removal
			// returned false.
			m_dicUnit.Remove( uniqID );

			if ( _isSave )
			{
				VPlayerManager.Instance.SavePrefs();
			}
			return bRet;
		}

		/// <summary>
		/// For eMember, all member units are removed from the index and list, and the deck type,
		/// decks and party are reset. For type 11, only those units are removed. Any other type
		/// returns false with no change. Prefs are saved only if at least one unit was removed and
		/// _isSave is true.
		/// </summary>
		public bool RemoveAll( int _invenType , bool _isSave )
		{
			int count = 0;

			switch ( _invenType )
			{
				case (int)eINVENTORY_TYPE.eMember:
				{
					foreach ( VPlayerUnit data in m_UnitList )
					{
						m_dicUnit.Remove( data.GetUniqID() );
						++ count;
					}
					m_UnitList.Clear();

					m_deckType = defBattleConst.deckType_Manual;
					m_partyDeck.ClearData();
					m_partyList.Clear();

					break;
				}
				case 11:
				{
					foreach ( VPlayerUnit data in m_MartUnitList )
					{
						m_dicUnit.Remove( data.GetUniqID() );
						++ count;
					}
					m_MartUnitList.Clear();

					break;
				}
				default:
				{
					return false;
				}
			}

			if ( count > 0 && _isSave )
			{
				VPlayerManager.Instance.SavePrefs();
			}

			return true;
		}

		/// <summary>
		/// Moves a unit to another inventory type by removing it without saving, rewriting its
		/// inventory type, and re-adding it. Moving to the same type or out of eMember is refused.
		/// Moving into eMember needs a free slot, checked before removal and again by Add_UnitList.
		/// </summary>
		public bool SetInvenChanage( VPlayerUnit _unitData , int _newInvenType , bool _updateDatabase )
		{
			if ( _unitData.m_Data.m_invenType == _newInvenType )
			{
				return false;
			}

			if ( _unitData.m_Data.m_invenType == (int)eINVENTORY_TYPE.eMember )
			{
				// 옮길 수 없다
				return false;
			}

			if ( _newInvenType == (int)eINVENTORY_TYPE.eMember && IsEmptyUnitSlot() == false )
			{
				return false;
			}

			if ( RemoveUnit( _unitData , false ) == false )
			{
				return false;
			}

			// 저장 변수만 세팅한다
			_unitData.m_Data.m_invenType = _newInvenType;

			bool bAdd = Add_UnitList( _unitData );
			if ( !bAdd )
			{
				return false;
			}

			if ( _updateDatabase )
			{
				VPlayerManager.Instance.SavePrefs();
			}

			return true;
		}

		/// <summary>
		/// Returns the first member unit with the asset ID; type 11 units are not searched.
		/// </summary>
		public VPlayerUnit FindID( int _assetID )
		{
			return m_UnitList.Find( m =>
			{
				return ( m.m_Data.m_assetID == _assetID );
			}
			);
		}

		public VPlayerUnit FindUniqID( long _uniqID )
		{
			if ( m_dicUnit.ContainsKey( _uniqID ) )
			{
				return m_dicUnit[ _uniqID ];
			}
			return null;
		}

		/// <summary>
		/// Linear search within one inventory list; unlike FindUniqID(long), this does not use the
		/// index.
		/// </summary>
		public VPlayerUnit FindUniqID( int _invenType , long _uniqID )
		{
			List < VPlayerUnit > unitList = GetList( _invenType );
			return unitList.Find( m =>
			{
				return ( m.m_Data.m_uniqID == _uniqID );
			}
			);
		}

		/// <summary>
		/// Returns null when the index is outside the list, including any index into the empty list
		/// returned for an unknown type.
		/// </summary>
		public VPlayerUnit FindIndex( int _invenType , int _index )
		{
			List < VPlayerUnit > unitList = GetList( _invenType );
			if ( _index < 0 || _index >= unitList.Count )
			{
				return null;
			}

			return unitList[ _index ];
		}
		#endregion PLAYER_UNIT

		#region PLAYER_EQUIP
		/// <summary>
		/// Returns null when no unit has this unique ID.
		/// </summary>
		public VPlayerEquip FindEquipData( long _uniqID )
		{
			VPlayerUnit unit = FindUniqID( _uniqID );
			if ( unit == null )
			{
				return null;
			}

			return unit.m_Equip;
		}
		public VGEquipInfo FindEquipItem( long _uniqID , int _equipIndex )
		{
			VPlayerEquip equipData = FindEquipData( _uniqID );
			if ( equipData == null )
			{
				return null;
			}
			return equipData.GetItem( _equipIndex );
		}
		/// <summary>
		/// Returns 0 when either the unit or the equip slot item is missing.
		/// </summary>
		public long FindEquipUniqID( long _uniqID , int _equipIndex )
		{
			VGEquipInfo equipItem = FindEquipItem( _uniqID , _equipIndex );
			if ( equipItem == null )
			{
				return 0;
			}

			return equipItem.GetUniqID();
		}
		/// <summary>
		/// Returns 0 when either the unit or the equip slot item is missing.
		/// </summary>
		public int FindEquipAssetID( long _uniqID , int _equipIndex )
		{
			VGEquipInfo equipItem = FindEquipItem( _uniqID , _equipIndex );
			if ( equipItem == null )
			{
				return 0;
			}

			return equipItem.GetAssetID();
		}
		#endregion PLAYER_EQUIP

		public bool IsExistUniqID( long _uniqID )
		{
			return ( FindUniqID( _uniqID ) != null ) ? true: false;
		}

		/// <summary>
		/// Starts a fresh save. The main unit depends on the user's sex type: 0 and 1 each pick a
		/// fixed asset ID, and any other value creates no unit. The main unit is Legend grade with
		/// the configured max level (default 200). After that, units are saved, new decks are
		/// created, and the deck for the current game mode is selected.
		/// </summary>
		public void NewGameData()
		{
			this.ClearData();

			int maxUnitLevel = ObjectExtend.ToInt( VGConfig.Instance.Get( "MaxUnitLevel" , 200 ) );
			if ( VUserManager.Instance.m_userInfo.m_Data.m_sexType == 0 )
			{
				NewUnit( 0L , 100000 , (int)eINVENTORY_TYPE.eMember , (int)defGameConst.eHumanType.Main , (int)defGameConst.eGradeType.Legend , maxUnitLevel );
			}
			else if ( VUserManager.Instance.m_userInfo.m_Data.m_sexType == 1 )
			{
				NewUnit( 0L , 100001 , (int)eINVENTORY_TYPE.eMember , (int)defGameConst.eHumanType.Main , (int)defGameConst.eGradeType.Legend , maxUnitLevel );
			}

			this.SavePrefs();
			isLoaded = true;

			m_deckType = defBattleConst.deckType_Manual;
			m_partyDeck.NewGameData();

			// 액티브 덱으로 갱신
			var gameMode = VUserManager.Instance.GetGameMode();
			SetSelectDeck( gameMode , 0 );
		}

		/// <summary>
		/// Starts tutorial data. The first story trigger with action type "EMOTION" gives a
		/// resource name, and the character with that resource name becomes a Normal-grade Party
		/// unit with max level 100. After the decks are created, the selected deck's empty slots
		/// are compacted and the unit is added to it without saving.
		/// </summary>
		public void NewTutorialData()
		{
			this.ClearData();

			string mainResName = AssetManager.Instance.story_trigger.Find(m => m._action_type == "EMOTION")._res_name;
			var mainID = AssetManager.Instance.character_Info.Find(m => m._res_name == mainResName).ID;
			VPlayerUnit newMain = NewUnit( 0L , mainID , (int)eINVENTORY_TYPE.eMember ,
				(int)defGameConst.eHumanType.Party , (int)defGameConst.eGradeType.Normal , 100 );

			this.SavePrefs();
			isLoaded = true;

			m_deckType = defBattleConst.deckType_Manual;
			m_partyDeck.NewGameData();

			this.SortEmptySlotDesc();
			Deck_AddPlayerID( newMain.GetUniqID() , false );

			// 액티브 덱으로 갱신
			int gameMode = VUserManager.Instance.GetGameMode();
			SetSelectDeck( gameMode , 0 );
		}

		///////////////////////
		// Save and Load
		public void LoadData()
		{
			this.ClearData();

			// 데이터가 없으면 에러 유저
			string unitDataStr = Crypto.GetPrefsString( VPlayerManager.SaveKey_UnitData , string.Empty );
			// With no saved unit string, loading stops here: isLoaded stays false and the decks
			// are not loaded.
			if ( unitDataStr.Length <= 0 )
			{
				return;
			}

			List < VDataPlayerUnit > list_UnitData = MathUtils.ParseJson< List < VDataPlayerUnit > >( unitDataStr );
			foreach ( VDataPlayerUnit data in list_UnitData )
			{
				// Loaded units pass through Add_UnitList, so duplicate IDs and member units beyond
				// the slot limit are dropped.
				AddUnit( data , new VLocalPlayerUnit() );
			}

			// 로컬 데이터 셋팅
			string localDataStr = Crypto.GetPrefsString( VPlayerManager.SaveKey_LocalData , string.Empty );
			if ( localDataStr.Length > 0 )
			{
				List < VLocalPlayerUnit > list_LocalData = MathUtils.ParseJson< List < VLocalPlayerUnit > >( localDataStr );
				// Local entries are matched to units by unique ID; an entry with no matching unit
				// is ignored.
				foreach ( VLocalPlayerUnit data in list_LocalData )
				{
					long uniqID = data.m_uniqID;
					VPlayerUnit findData = FindUniqID( uniqID );
					if ( findData != null )
					{
						findData.SetLocalData( data );
					}
				}
			}

			isLoaded = true;

			// Decks load after the units, so deck slots can resolve to units that already exist.
			m_partyDeck.LoadData();

			// 액티브 덱으로 갱신
			var gameMode = VUserManager.Instance.GetGameMode();
			SetSelectDeck( gameMode , 0 );
		}

		/// <summary>
		/// Replaces all unit data with the server list, but only when the scenario ID is at least 1
		/// and the list is non-empty; otherwise current data stays and false is returned. Unlike
		/// LoadData, it also saves prefs, refreshes party skills for the selected deck and reloads
		/// new-item IDs.
		/// </summary>
		public bool NetLoadData( List < VDataPlayerUnit > _unitDataList )
		{
			int iScenarioID = VUserManager.Instance.m_userInfo.m_Data.m_scenarioID;

			// 시나리오 튜토리얼 데이터는 변경 없음
			if ( iScenarioID < 1 ) return false;

			if ( _unitDataList.Count <= 0 )
			{
				return false;
			}
			this.ClearData();

			foreach ( VDataPlayerUnit data in _unitDataList )
			{
				AddUnit( data , new VLocalPlayerUnit() );
			}

			// 로컬 데이터 셋팅
			string localDataStr = Crypto.GetPrefsString( VPlayerManager.SaveKey_LocalData , string.Empty );
			if ( localDataStr.Length > 0 )
			{
				List < VLocalPlayerUnit > list_LocalData = MathUtils.ParseJson< List < VLocalPlayerUnit > >( localDataStr );
				foreach ( VLocalPlayerUnit data in list_LocalData )
				{
					long uniqID = data.m_uniqID;
					VPlayerUnit findData = FindUniqID( uniqID );
					if ( findData != null )
					{
						findData.SetLocalData( data );
					}
				}
			}

			// Runs before SetSelectDeck rebuilds m_partyList, which SaveLocal reads while saving.
			this.SavePrefs();
			isLoaded = true;

			m_partyDeck.LoadData();

			// 액티브 덱으로 갱신
			var gameMode = VUserManager.Instance.GetGameMode();
			SetSelectDeck( gameMode , 0 );

			VPlayerDeck deck = GetDeck();
			List < VPlayerUnit >  partyList = deck.RtnUnitList(false);
			// Only units in the selected deck's occupied slots get their party skills refreshed;
			// RtnUnitList(false) leaves out empty slots.
			for ( int i = 0 , iMax = partyList.Count ; i < iMax ; i ++ )
			{
				partyList[i].InitPartySkillUpdate();
			}

			// 신규 아이템 아이디 목록 불러오기
			this.LoadNewItemData();
			return true;
		}

		/// <summary>
		/// Updates an existing unit in place or adds a new one, then saves. The return is true even
		/// if Add_UnitList rejected the new unit.
		/// </summary>
		public bool NetUpdateUnit( VDataPlayerUnit _unitData )
		{
			VPlayerUnit backUpData = FindUniqID( _unitData.m_uniqID );
			if ( backUpData != null )
			{
				// 갱신 시키자
				backUpData.SetUnitData( _unitData );
			}
			else
			{
				// 신규 셋팅
				AddUnit( _unitData , new VLocalPlayerUnit() );
			}

			VPlayerManager.Instance.SavePrefs();
			return true;
		}

		/// <summary>
		/// Serializes the m_Data of every indexed unit, both member and type 11, in dictionary
		/// enumeration order, then writes local data through SaveLocal.
		/// </summary>
		public void SavePrefs()
		{
			Debug.Log( "SaveData - player unit data." );

			List < VDataPlayerUnit > list_Data = new List < VDataPlayerUnit >();
			foreach ( KeyValuePair < long , VPlayerUnit > pair in m_dicUnit )
			{
				list_Data.Add( pair.Value.m_Data );
			}

			string saveDataStr = MathUtils.ToJson( list_Data );
			Crypto.SetPrefsString( VPlayerManager.SaveKey_UnitData , saveDataStr );
			SaveLocal();
		}

		/// <summary>
		/// Only current party members whose local unique ID is non-zero have their local data
		/// written; all other local data is left out of the save.
		/// </summary>
		public void SaveLocal()
		{
			List < VLocalPlayerUnit > list_LocalData = new List < VLocalPlayerUnit >();
			foreach ( VPlayerUnit data in m_partyList )
			{
				if ( data.m_Local.m_uniqID != 0 )
				{
					list_LocalData.Add( data.m_Local );
				}
			}

			string saveLocalStr = MathUtils.ToJson( list_LocalData );
			Crypto.SetPrefsString( VPlayerManager.SaveKey_LocalData , saveLocalStr );
		}

		#region NETWORK
		/// <summary>
		/// Refuses with false until the account has a loaded character. Otherwise it packs the
		/// command type and three string parameters and sends them over TCP as a PLAYER event,
		/// returning the send result.
		/// </summary>
		public bool NetRequest(int _commandType, string _param1, string _param2, string _param3,
								Action<NetPackage> _successCall = null, Action<NetPackage> _failCall = null)
		{
			if (VAccountManager.Instance.IsLoadCharacter() == false)
			{
				return false;
			}

			ActionParam param = new ActionParam();
			param[ "CmdType" ] = _commandType;
			param[ "StrParam1" ] = _param1;
			param[ "StrParam2" ] = _param2;
			param[ "StrParam3" ] = _param3;

			return SendAction.SendTcp(	CGamePacket.eEVENT.PLAYER , param ,
										true , _successCall, _failCall );
		}

		/// <summary>
		/// Copies the named fields of the unit's m_Data as strings, skipping null fields, and sends
		/// them with an Enchant command. For example, two non-null field names produce a two-entry
		/// JSON list. Returns false if the unit is missing or no field was found.
		/// </summary>
		public bool NetSaveUnit( long _uniqID , int _cmdType , params string[] _saveList )
		{
			VPlayerUnit unit = FindUniqID( _uniqID );
			if ( unit == null ) return false;

			List <VDataParameter> listParam = new List <VDataParameter>();
			foreach ( var param in _saveList )
			{
				object obj = unit.m_Data[ param ];
				if ( obj == null ) continue;
				VDataParameter target = new VDataParameter( param , obj.ToString() );
				listParam.Add( target );
			}

			if ( listParam.Count <= 0 )
			{
				return false;
			}

			return NetRequest( (int)(ePLAYER_CommandType.Enchant) , _uniqID.ToString() , _cmdType.ToString() ,
							MathUtils.ToJson( listParam ) );
		}
		#endregion NETWORK
		/// <summary>
		/// Ignored until data is loaded. Entering Camp recovers each party unit. The deck for the
		/// current game mode is then reselected, which rebuilds the party. Finally, the item,
		/// material and equip managers are notified and the portrait cache is emptied.
		/// </summary>
		public void OnMoveScene( eSceneType _scene )
		{
			Debug.Log( "OnMoveScene - 1" );
			if ( !isLoaded ) return;
			Debug.Log( "OnMoveScene - 2" );

			if ( _scene == eSceneType.Camp )
			{
				foreach ( VPlayerUnit unit in m_partyList )
				{
					unit.SetRecovery();
				}
			}

			Debug.Log( "OnMoveScene - 3" );

			// 컷씬과 전투 에서는 액티브 덱으로 떙겨 준다
			int gameMode = VUserManager.Instance.GetGameMode();
			SetSelectDeck( gameMode , 0 );

			VItemManager.Instance.OnMoveScene( _scene );
			VMaterialManager.Instance.OnMoveScene( _scene );

			VEquipManager.Instance.OnMoveScene( _scene );
			dicTexture.Clear();
		}

		/// <summary>
		/// Box rows whose string ID matches exactly and whose _pdf weight is positive; zero-weight
		/// rows can never be drawn.
		/// </summary>
		public List < T_Character_Box > FindBoxItemList( string _strID )
		{
			List < T_Character_Box > findList = AssetManager.Instance.character_Box.FindAll( m => {
				return m._str_ID.CompareTo( _strID ) == 0 && m._pdf > 0;
			}
			);
			return findList;
		}

		public bool IsValidItemBox( string _strID )
		{
			List < T_Character_Box > findList = FindBoxItemList( _strID );
			if ( findList.Count <= 0 ) return false;

			return true;
		}

		/// <summary>
		/// Draws one row, using the _pdf values as weights through VDataUtil.GetRandBoxIndex.
		/// Returns 0 when there are no rows, the index is out of range, or the drawn character ID
		/// is not in the character table; callers treat 0 as "no unit".
		/// </summary>
		public int GetBoxRandomID( string _strID )
		{
			List < T_Character_Box > findList = FindBoxItemList( _strID );
			if ( findList.Count == 0 )
			{
				return 0;
			}

			List < int > randomList = new List < int >();
			for ( int i = 0 ; i < findList.Count ; i ++ )
			{
				randomList.Add( findList[ i ]._pdf );
			}

			int randIndex = VDataUtil.GetRandBoxIndex( randomList );
			if ( randIndex < 0 || randIndex >= findList.Count )
			{
				return 0;
			}

			int charID = findList[ randIndex ]._Character_ID;

			if ( AssetManager.Instance.character_Info.FindID( charID ) == null )
			{
				Debug.LogError( "Find not VPlayerManager.GetBoxRandomID !!! assetID: " + charID );
				charID = 0;
			}

			return charID;
		}

		/// <summary>
		/// A plain grade value is returned unchanged. The common and premium ticket box types roll
		/// the five grade weights of their ticket row, and the result is the drawn index plus one,
		/// so index 2 gives grade 3. Any other value, or a missing ticket row, gives Normal.
		/// </summary>
		public int GetBoxRandomGrade( int _unitGradeType )
		{
			int randGrade = (int)defGameConst.eGradeType.Normal;

			switch ( _unitGradeType )
			{
				case (int)defGameConst.eGradeType.Normal: return (int)defGameConst.eGradeType.Normal;
				case (int)defGameConst.eGradeType.Advance: return (int)defGameConst.eGradeType.Advance;
				case (int)defGameConst.eGradeType.Rare: return (int)defGameConst.eGradeType.Rare;
				case (int)defGameConst.eGradeType.Hero: return (int)defGameConst.eGradeType.Hero;
				case (int)defGameConst.eGradeType.Legend: return (int)defGameConst.eGradeType.Legend;
				default:break;
			}

			List < int > randList = new List < int >();
			T_Item_Ticket_Info findTicketInfo = null;
			if ( _unitGradeType == (int)eItemBoxType.mgt_CommonTicket )
			{
				findTicketInfo = AssetManager.Instance.item_Ticket_Info.Find( m => { return m._strID == "CHARACTER_COMMON"; } );
			}
			else if ( _unitGradeType == (int)eItemBoxType.mgt_PremiumTicket )
			{
				findTicketInfo = AssetManager.Instance.item_Ticket_Info.Find( m => { return m._strID == "CHARACTER_PREMIUM"; } );
			}

			if ( findTicketInfo == null ) return randGrade;

			randList.Add( findTicketInfo._1 );
			randList.Add( findTicketInfo._2 );
			randList.Add( findTicketInfo._3 );
			randList.Add( findTicketInfo._4 );
			randList.Add( findTicketInfo._5 );

			int randIndex = VDataUtil.GetRandBoxIndex( randList );
			if ( randIndex < 0 || randIndex >= randList.Count )
			{
				return randGrade;
			}
			randGrade = randIndex + 1;
			return randGrade;
		}

		/// <summary>
		/// Repeats the single-unit overload _itemCount times and returns how many calls produced a
		/// unit; with _isSave each success saves separately.
		/// </summary>
		public int AddBoxUnit( string _strID  , int _invenType , int _itemCount , int _gradeType , bool _isSave = true )
		{
			int makeCnt = 0;

			for ( int count = 0 ; count < _itemCount ; count ++ )
			{
				if ( AddBoxUnit( _strID , _invenType , _gradeType , _isSave ) != null )
				{
					++ makeCnt;
				}
			}

			return makeCnt;
		}

		/// <summary>
		/// Returns null, with an error log, when the box yields no character.
		/// </summary>
		public VPlayerUnit AddBoxUnit( string _strID  , int _invenType , int _gradeType , bool _isSave = true )
		{
			int charID = GetBoxRandomID( _strID );
			if ( charID == 0 )
			{
				Debug.LogError( "Find not BoxCharID !!! _strID: " + _strID );
				return null;
			}

			return AddNewUnit( string.Empty , charID , _invenType , _gradeType , _isSave );
		}

		/// <summary>
		/// Creates a unit for an existing character asset. If _resultStr parses, its unique ID and
		/// max level are used and friendship data is registered; otherwise the ID is 0 and the max
		/// level is 1. The grade goes through GetBoxRandomGrade, and the human type is None.
		/// </summary>
		public VPlayerUnit AddNewUnit( string _resultStr , int _assetID , int _invenType , int _gradeType , bool _isSave = true )
		{
			if ( AssetManager.Instance.character_Info.isExist( _assetID ) == false ) return null;

			VReward_CharacterInfo extInfo = MathUtils.ParseJson< VReward_CharacterInfo >( _resultStr );

			int maxLevel = 1;
			long uniqID = 0L;
			if ( extInfo != null ) 
			{
				uniqID = extInfo.UniqID;
				maxLevel = extInfo.MaxLevel;

				// 호감도 정보 등록
				VFriendshipManager.Instance.RegitByAID( _assetID , extInfo.Intimacy );
				VFriendshipManager.Instance.RegitMedalAID( _assetID , extInfo.MedalCnt );
			}

			// 몇성
			int gradeType = GetBoxRandomGrade( _gradeType );

			VPlayerUnit newUnit = NewUnit( uniqID , _assetID , _invenType , (int)defGameConst.eHumanType.None , gradeType , maxLevel );
			if ( newUnit != null && _isSave )
			{
				SavePrefs();
			}

			// 멤버인 경우만 new 를 붙여준다
			if ( _invenType == (int)eINVENTORY_TYPE.eMember )
			{
				// The new-item mark is added for member units only and uses uniqID, which is 0
				// when _resultStr did not parse.
				AddNewItemID( uniqID );
			}

			return newUnit;
		}

		/// <summary>
		/// Clears member units' local data, then rewrites the local prefs from the current party.
		/// </summary>
		public void OnNewField()
		{
			ClearLocal();
			SaveLocal();
		}

		/// <summary>
		/// Slot 0 is open at level 0. Slots 1 to 3 read their open level from config, with a
		/// default of 999. Any other index gets 999.
		/// </summary>
		public int GetSkillOpenLevel( int _index )
		{
			int levelConfigID = 999;
			if ( _index == 0 )
			{
				return 0; // main
			}
			else if ( _index == 1 )
			{
				levelConfigID = ObjectExtend.ToInt( VGConfig.Instance.Get( "MAIN_CHARACTER_SLOT1_OPEN", 999 ) );
			}
			else if ( _index == 2 )
			{
				levelConfigID = ObjectExtend.ToInt( VGConfig.Instance.Get( "MAIN_CHARACTER_SLOT2_OPEN", 999 ) );
			}
			else if ( _index == 3 )
			{
				levelConfigID = ObjectExtend.ToInt( VGConfig.Instance.Get( "MAIN_CHARACTER_SLOT3_OPEN", 999 ) );
			}

			return levelConfigID;
		}
		/// <summary>
		/// Returns the _index of the first grade row, in table order, whose _skill_slot_open is at
		/// least the slot index. For example, rows with values 0, 1, 2 and slot 2 give the third
		/// row's index. Slot 0 or no match gives 0.
		/// </summary>
		public int GetSkillOpenGrade( int _index )
		{
			if ( _index == 0 )
			{
				return 0; // main
			}

			int iMax = AssetManager.Instance.character_Grade.GetCount();
			for ( int i = 0 ; i < iMax ; i ++ )
			{
				T_Character_Grade_Info info = AssetManager.Instance.character_Grade[i];
				if ( _index <= info._skill_slot_open )
				{
					return info._index;
				}
			}

			return 0;
		}

		///////////////////////////////////
		// 파티원 덱 정보 관리자
		public VPlayerDeck GetDeck()
		{
			return m_partyDeck.GetDeck( GetSelectDeck() , 0 );
		}
		public VPlayerDeck GetDeck( int _deckType , int _deckIndex = 0 )
		{
			return m_partyDeck.GetDeck( _deckType , _deckIndex );
		}

		public bool AddPlayerDeck( int _deckType , int _maxPlayer , bool _isSave )
		{
			return m_partyDeck.AddPlayerDeck( _deckType , _maxPlayer , _isSave );
		}

		/// <summary>
		/// Raid and Friendship modes use the Manual deck; TotalAssault and SlayerAssault have their
		/// own deck types. Any other mode, including ALL, falls back to Manual.
		/// </summary>
		public int GetDeckTypeToGameMode( int _gameMode )
		{
			int selectDeck = defBattleConst.deckType_Manual;
			switch( _gameMode )
			{
				// 레이드 모드 (기본)
				case defGameConst.GameMode_RaidMode: selectDeck = defBattleConst.deckType_Manual; break;

				// 호감도 던전 모드
				case defGameConst.GameMode_Friendship: selectDeck = defBattleConst.deckType_Manual; break;
				// 총력전 모드
				case defGameConst.GameMode_TotalAssault: selectDeck = defBattleConst.deckType_TotalAssault; break;
				// 악마침공 모드
				case defGameConst.GameMode_SlayerAssault: selectDeck = defBattleConst.deckType_Slayer; break;
			}

			return selectDeck;
		}

		public int GetSelectDeck()
		{
			if ( m_deckType == defBattleConst.deckType_None )
			{
				m_deckType = defBattleConst.deckType_Manual;
			}

			return m_deckType;
		}

		/// <summary>
		/// Makes the deck for this game mode and index the active party. A missing deck is created
		/// only when _IsCreat is set, sized by the "Max_GAME_CHA" config (default 4). The deck's
		/// active flag is turned on, optionally saved to the server, and the party is rebuilt from
		/// it. Finally, the deck type and the game mode are recorded.
		/// </summary>
		public bool SetSelectDeck( int _gameMode , int _deckIndex , bool _isSave = false , bool _IsCreat = false)
		{
			if ( _gameMode == defGameConst.GameMode_ALL && _isSave ) 
			{
				// Game mode ALL is refused only when saving; without _isSave it proceeds and maps
				// to the Manual deck.
				Debug.LogErrorFormat("SetSelectDeck _gameMode is Zero!!");
				return false;
			}

			int deckType = GetDeckTypeToGameMode( _gameMode );
			VPlayerDeck deck = GetDeck( deckType , _deckIndex );
			if ( deck == null )
			{
				if (_IsCreat == true)
				{
					int iMaxGameChartCnt = ObjectExtend.ToInt( VGConfig.Instance.Get( "Max_GAME_CHA" , 4 ) );
					bool bRet = AddPlayerDeck(deckType , iMaxGameChartCnt , _isSave );
					if (bRet == true)
					{
						deck = GetDeck( deckType , _deckIndex );
						Debug.Log("add  !");
					}
					else
					{
						Debug.Log("error !");
						return false;
					}

				}
				else
				{
					return false;
				}
			}

			deck.Refresh();
			if ( deck.m_Data.m_activeType != (int)eOnOffType.On )
			{
				deck.m_Data.m_activeType = (int)eOnOffType.On;
				if ( _isSave )
				{
					m_partyDeck.NetSaveData( deck.m_Data );
				}

				// Only when the deck was off: other decks of the same type with a different index
				// are switched off, so one deck per type stays active.
				foreach ( VPlayerDeck temp in m_partyDeck.m_DeckList )
				{
					if ( temp.m_Data.m_deckType == deckType &&
						temp.m_Data.m_deckIndex != _deckIndex &&
						temp.m_Data.m_activeType != (int)eOnOffType.Off )
					{
						temp.m_Data.m_activeType = (int)eOnOffType.Off;
						if ( _isSave )
						{
							m_partyDeck.NetSaveData( temp.m_Data );
						}
					}
				}
			}
			else
			{
				if ( _isSave )
				{
					m_partyDeck.NetSaveData( deck.m_Data );
				}
			}

			m_partyList.Clear();
			// Empty slots are skipped, so m_partyList can be shorter than the deck's slot count
			// while keeping slot order.
			for ( int index = 0 ; index < deck.GetMaxSlotCount() ; index ++ )
			{
				VPlayerUnit unit = deck.GetPlayer( index );
				if ( unit == null )
				{
					continue;
				}
				m_partyList.Add( unit );
			}

			m_deckType = deckType;

			// 캐릭터 선택 데이터 갱신
			VUserManager.Instance.SetGameMode( _gameMode , _isSave );
			return true;
		}

		/// <summary>
		/// Rebuilds the party from the mode's deck while keeping current pet-type units, which are
		/// appended after the deck units. If the deck is missing, the party is left empty, pets
		/// included. Unlike SetSelectDeck, this changes neither m_deckType nor the decks' active
		/// flags.
		/// </summary>
		public void RefreshPartyList(int gameMode, int _deckIndex)
		{
			// 펫이 내려갔었기때문에 펫은 따로 백업해줌
			List<VPlayerUnit> currentPet =  new List<VPlayerUnit>();

			for (int i = 0; i < m_partyList.Count; i++)
			{
				if(m_partyList[i].m_Data.m_invenType == (int)eINVENTORY_TYPE.ePet)
				{
					currentPet.Add(m_partyList[i]);
				}
			}

			VPlayerDeck deck = GetDeck( GetDeckTypeToGameMode( gameMode ) , _deckIndex );
			m_partyList.Clear();
			if ( deck == null )
			{
				return;
			}

			for ( int index = 0 ; index < deck.GetMaxSlotCount() ; index ++ )
			{
				VPlayerUnit unit = deck.GetPlayer( index );
				if ( unit == null )
				{
					continue;
				}
				m_partyList.Add( unit );
			}
			
			// 파티정보에 펫 다시 삽입
			for (int i = 0; i < currentPet.Count; i++)
			{
				m_partyList.Add(currentPet[i]);
			}
		}

		/// <summary>
		/// Counts member units with the Party human type whose HP is zero or below; other human
		/// types are not counted.
		/// </summary>
		public int GetDeadCount()
		{
			int iMaxCount = m_UnitList.Count;
			int deadCount = 0;
			for ( int i = 0 ; i < iMaxCount ; i ++ )
			{
				if ( m_UnitList[ i ].m_Data.m_humanType == (int)defGameConst.eHumanType.Party
					&& m_UnitList[ i ].m_Data.m_hp <= 0 )
				{
					deadCount ++;
				}
			}
			return deadCount;
		}

		public List < VPlayerUnit > GetPartyList()
		{
			return m_partyList;
		}

		/// <summary>
		/// Returns a new list, so filtering out dead units does not change m_partyList.
		/// </summary>
		public List < VPlayerUnit > GetPartyList_Live()
		{
			List < VPlayerUnit > list = new List < VPlayerUnit >();
			foreach ( VPlayerUnit unit in m_partyList )
			{
				if ( unit.IsAliveType() == false ) continue;

				list.Add( unit );
			}

			return list;
		}

		/// <summary>
		/// A missing deck gives a new empty list instead of null.
		/// </summary>
		public List < VPlayerUnit > RtnPartyList( int _deckType , int _deckIndex , bool _includeEmptySlot = false )
		{
			VPlayerDeck deck = GetDeck( _deckType , _deckIndex );
			if ( deck == null ) 
			{
				List< VPlayerUnit > list = new List < VPlayerUnit >();
				return list;
			}

			return deck.RtnUnitList( _includeEmptySlot );
		}

		public bool Deck_IsExistID( int _deckType , int _deckIndex , long _uniqID )
		{
			VPlayerDeck deck = GetDeck( _deckType , _deckIndex );
			if ( deck == null ) return false;

			return deck.IsExistID( _uniqID );
		}

		/// <summary>
		/// Checks the current party list rather than a stored deck.
		/// </summary>
		public bool Deck_IsExistID( long _uniqID )
		{
			return m_partyList.Exists( m => { return m.GetUniqID() == _uniqID; } );
		}

		public bool Deck_IsEmptySlot( int _deckType , int _deckIndex )
		{
			VPlayerDeck deck = GetDeck( _deckType , _deckIndex );
			if ( deck == null ) return false;
			return deck.IsEmptySlot();
		}

		public int Deck_PlayerCount( int _deckType , int _deckIndex )
		{
			VPlayerDeck deck = GetDeck( _deckType , _deckIndex );
			if ( deck == null ) return 0;

			return deck.GetExistSlotCount();
		}
		public int Deck_PlayerCount()
		{
			return m_partyList.Count;
		}

		// 살아 있는 파티원
		public int GetPartyCount()
		{
			int count = 0;
			for ( int index = 0 ; index < m_partyList.Count ; index ++ )
			{
				VPlayerUnit unit = m_partyList[ index ];
				if ( unit.IsAliveType() )
				{
					count ++;
				}
			}
			return count;
		}

		/// <summary>
		/// Checks only deck index 0 of the selected deck type.
		/// </summary>
		public bool Deck_IsValid_AddPlayer( VPlayerUnit _inUnitData )
		{
			return m_partyDeck.Deck_IsValid_AddPlayer( GetSelectDeck() , 0 , _inUnitData );
		}

		public bool Deck_AddPlayerID( long _uniqID , bool _isSave )
		{
			bool bRet = m_partyDeck.Deck_AddPlayer( GetSelectDeck() , 0 , _uniqID , _isSave );

			return bRet;
		}

		/// <summary>
		/// Moves non-zero IDs forward: each zero slot takes the next non-zero ID after it. For
		/// example, [0,5,0,7] becomes [5,0,0,7] after slot 0, then [5,7,0,0] after slot 1.
		/// </summary>
		public void SortEmptySlotDesc()
		{
			VPlayerDeck deck = GetDeck( GetSelectDeck() , 0 );

			List < long > idList = deck.GetIDList();
			for ( int index = 0 ; index < idList.Count ; index ++ )
			{
				if ( idList[ index ] == 0 && index + 1 < idList.Count )
				{
					for ( int check = 1 ; check < idList.Count - index ; check ++ )
					{
						if ( idList[ index + check ] == 0 )
						{
							continue;
						}

						idList[ index ] = idList[ index + check ];
						idList[ index + check ] = 0;
						break;
					}
				}
			}
		}

		public bool Deck_SetPlayerID( int _slotIndex , long _uniqID , bool _isSave )
		{
			bool bRet = m_partyDeck.Deck_SetPlayer( GetSelectDeck() , 0 , _slotIndex , _uniqID , _isSave );

			return bRet;
		}

		public int Deck_RemovePlayerID( int _deckType , int _deckIndex , long _uniqID , bool _isSave )
		{
			int iRetCnt = m_partyDeck.Deck_RemovePlayer( _deckType , _deckIndex , _uniqID , _isSave );

			return iRetCnt;
		}

		public int Deck_RemovePlayerID( long _uniqID , bool _isSave )
		{
			return Deck_RemovePlayerID( GetSelectDeck() , 0 , _uniqID , _isSave );
		}

		/// <summary>
		/// Removes the unit from every deck. If any deck held it, the unit is also dropped from
		/// m_partyList so the party matches the decks. Returns the count reported by the deck
		/// container.
		/// </summary>
		public int Deck_RemoveAll_PlayerID( long _uniqID , bool _isSave )
		{
			int iRetCnt = m_partyDeck.AllDeck_RemovePlayer( _uniqID , _isSave );
			if ( iRetCnt > 0 )
			{
				VPlayerUnit removeUnit = m_partyList.Find( m => { return m.GetUniqID() == _uniqID; } );
				if ( removeUnit != null )
				{
					m_partyList.Remove( removeUnit );
				}
			}
			return iRetCnt;
		}

		public void SetMapName(string _mapName)
		{
			m_MapResName = _mapName;
		}

#region REWARD
		/// <summary>
		/// Each party unit heals _rate percent of its max HP plus its HpRegenInc buff. For example,
		/// rate 30, max HP 200 and regen 5 give 60 + 5 = 65. A rate of zero or below does nothing
		/// and returns false.
		/// </summary>
		public bool OnReward_RecoveryHP_Party( int _rate , bool _isSave )
		{
			if ( _rate <= 0 ) return false;

			List < VPlayerUnit > partyList = GetPartyList();

			foreach ( VPlayerUnit unit in partyList )
			{
				float value = (float)( _rate * 0.01f * unit.GetMaxHP() );
				int regenValue = (int)unit.buffStat.HpRegenInc;
				value += regenValue;
				unit.ChangeHp( (int)value , _isSave );
			}
			
			return true;
		}
#endregion

#region BREED
		/// <summary>
		/// Sends the unit IDs as JSON with the Breed command. On success, each unit listed in
		/// StrParam2 is found by uID, receives its bite result, and is sent a Revive message
		/// through the Player-tagged object. The result popup then shows those results with the
		/// experience data from StrParam3. No failure callback is given.
		/// </summary>
		public void BreedOn( List < long > biteListIDs )
		{
			string packetStr = MathUtils.ToJson( biteListIDs );

			NetRequest( (int)ePLAYER_CommandType.Breed , packetStr , string.Empty , string.Empty ,
				netPackage =>
				{
					ActionResult resultData = netPackage.GetResponseData();

					string responeStr = resultData.Get<string>( "StrParam1" );
					string breedInfoStr = resultData.Get<string>( "StrParam2" );
					string playerExpStr = resultData.Get<string>( "StrParam3" );

					List < VPacketResult_Bite > resultParam = 
						MathUtils.ParseJson < List < VPacketResult_Bite > >( breedInfoStr );
					
					VPacketPlayerExp expParam = 
						MathUtils.ParseJson < VPacketPlayerExp >( playerExpStr );

					GameObject fakeOBJ = GameObject.FindWithTag( "Player" );

					// 대상 유닛을 타격처리?
					for ( int i = 0 ; i < resultParam.Count ; i ++ )
					{
						VPlayerUnit target = FindUniqID( resultParam[ i ].uID );
						target.OnBiteHuman( resultParam[ i ] );

						if ( fakeOBJ != null )
						{
							fakeOBJ.SendMessage( "Revive" , target , SendMessageOptions.DontRequireReceiver );
						}
					}

					// UI 출력
					UI_Control.Instance.UIOn_BreedResult( resultParam , expParam );
				} ,
				null
			);
		}
#endregion REWARD

#region EXPEND_SLOT
		/// <summary>
		/// Refuses with an error popup once the member inventory level reaches the cost table's row
		/// count. Otherwise it shows a yes/no popup with the next level's cost icon and amount, and
		/// confirming calls ExpendSlotConfirm.
		/// </summary>
		public void ExpendSlot()
		{
			int iCurLevel = VUserManager.Instance.GetInvenLevel_Member();

			int iNextLevel = iCurLevel + 1;
			if ( iCurLevel >= AssetManager.Instance.party_Member_Cost.GetCount() )
			{
				// 창고는 더이상 확장할 수 없습니다
				CommonPopupManager.Instance.SimpleError( "error_maxCharacterSlot2" );
				return;
			}

			T_Party_Member_Cost extendConstInfo = AssetManager.Instance.party_Member_Cost.FindIndex( iNextLevel );
			if ( extendConstInfo == null )
			{
				return;
			}

			string popup_desc = Localization.Get( "error_maxCharacterSlot1" );
			string icon = VRewardManager.Instance.GetIconName( extendConstInfo._cost_type );
			int cost = extendConstInfo._cost_value;

			CommonPopupManager.Instance.StartPopup( 
				CommonPopupManager.ePopupType.YESNO , popup_desc , 
				ExpendSlotConfirm ,
				null ,
				icon ,
				cost.ToString() );
		}

		/// <summary>
		/// Reads the level again at confirm time and checks that the gold or gem cost can be paid.
		/// It then requests the expansion. On success, the member inventory size is set from
		/// resultStr1, the UI is refreshed, and the slots gained are shown; for example, old row
		/// max_slot 30 and new row 40 show 10.
		/// </summary>
		private void ExpendSlotConfirm()
		{
			// 현 인벤 사이즈
			int iCurLevel = VUserManager.Instance.GetInvenLevel_Member();

			int iNextLevel = iCurLevel + 1;
			T_Party_Member_Cost curAsset = AssetManager.Instance.party_Member_Cost.FindIndex( iNextLevel );
			if ( curAsset == null ) return;

			T_Party_Member_Cost oldAsset = AssetManager.Instance.party_Member_Cost.FindIndex( iCurLevel );
			int oldValue = oldAsset._max_slot;


			// 비용체크
			int cost = curAsset._cost_value;
			if ( defRewardType.GetType(curAsset._cost_type) == (int)RewardType.Gold )
			{
				// The cost is passed as a negative amount, as the change to the balance that would
				// follow.
				if ( !VUserManager.Instance.IsValidGold( -cost ) ) return;
			}
			else if ( defRewardType.GetType(curAsset._cost_type) == (int)RewardType.Gem )
			{
				if ( !VUserManager.Instance.IsValidGem( -cost ) ) return;
			}		

			CUserRewardPacket packet = new CUserRewardPacket();
			packet.reqType = (int)eRewardReqType.Member_Expend;

			VRewardManager.Instance.SendRequest( packet
				, netPackage => 
				{
					ActionResult resultData = netPackage.GetResponseData();
					string jsonStr = resultData.Get<string>( "RewardJson" );
					CUserRewardPacket resultPacket = MathUtils.ParseJson< CUserRewardPacket >( jsonStr );
					int reqSize = ObjectExtend.ToInt( resultPacket.resultStr1 );
					VUserManager.Instance.SetExtend_MemberInven( reqSize , true );

					UI_Control.Instance.SendMessageUI( "RefreshUI" );
					string faillSTR = String.Format(Localization.Get( "msg_expendUnit" ) , curAsset._max_slot - oldValue);
					CommonPopupManager.Instance.SimpleError( faillSTR );
				} ,
				null , (int)eRewardActType.PlayerExtend
			);
		}
#endregion EXPAND_SLOT

		/// <summary>
		/// Default name color for human types that GetNameColor does not list.
		/// </summary>
		private Color nameColor0 = new Color( 0.8f , 0.9f , 1.0f , 1.0f );
		private Color nameColor1 = new Color( 1.0f , 0.4f , 0.2f , 1.0f );
		private Color nameColor2 = new Color( 0.8f , 0.5f , 1.0f , 1.0f );
		private Color nameColor_dead = new Color( 0.5f , 0.5f , 0.5f , 1.0f );

		public Color GetNameColor( int _humanType )
		{
			switch ( _humanType )
			{
				case (int)defGameConst.eHumanType.Npc:		return nameColor1;
				case (int)defGameConst.eHumanType.Main:		return nameColor2;
				case (int)defGameConst.eHumanType.DEAD:		return nameColor_dead;
			}

			return nameColor0;
		}

		/// <summary>
		/// Key this manager hands to its VNewItemManager base for the stored new-character ID list.
		/// </summary>
		protected override string GetNewItemKey()
		{
			return "newCharacter_idList";
		}


		/// <summary>
		/// Sends the unit IDs as JSON in a dismiss request. On success, the result list is read
		/// from resultStr1, _successCB runs, and then the result UI opens. This method does not
		/// remove units from the local lists.
		/// </summary>
		public void Dismiss( List <long > _uniqIDs , Action _successCB )
		{
			CUserRewardPacket packet = new CUserRewardPacket();
			packet.reqType = (int)eRewardReqType.Player_Dismiss;
			packet.paramStr = MathUtils.ToJson( _uniqIDs );
			VRewardManager.Instance.SendRequest( packet
				, netPackage =>
			{
				ActionResult resultData = netPackage.GetResponseData();
				int reqType = resultData.Get< int >( "ReqType" );
				string jsonStr = resultData.Get< string >( "RewardJson" );
				CUserRewardPacket resultPacket = MathUtils.ParseJson< CUserRewardPacket >( jsonStr );
				
				List < VPacketResult_Dismiss > resultList = MathUtils.ParseJson< List < VPacketResult_Dismiss >>( resultPacket.resultStr1 );
				_successCB.Invoke();
				UI_Control.Instance.UIOn_DismissResult( resultList );
			} ,
			null , (int)eRewardActType.Dismiss
			);
		}

		/// <summary>
		/// For every unit in the singleton's party, resets passive skills, local data and skill
		/// cooldown, then rewrites local prefs from the party list.
		/// </summary>
		public void ClearPartyUnits()
		{
			List < VPlayerUnit > currentList =  HFramework.Singleton<VPlayerManager>.Instance.GetPartyList();	
			
			for(int i = 0; i < currentList.Count; i++)
			{
				currentList[i].ResetCharPassiveSkill();
				currentList[i].m_Local.Clear();
				currentList[i].SetSkillCoolTime(0);
			}
			SaveLocal();
		}
	}
}
