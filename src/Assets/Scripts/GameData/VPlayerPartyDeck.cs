/*
 * Keeps the player's party decks as VPlayerDeck wrappers around VDataPlayerDeck records, keyed by
 * deck type and per-type index. Decks come from encrypted prefs (LoadData), from the server
 * (NetLoadData, NetUpdateData) or from defaults (NewGameData). Each of these paths goes through
 * AddPlayerDeck, which either replaces the deck with the same type and index or appends a new one
 * within the Max_PLAYER_DECK per-type cap. RefreshData then normalises the active flags for each
 * type. Member edits find their deck through GetDeck and, when asked, call NetSaveData, which
 * writes every deck to prefs and sends the changed one to the server.
 */
using System;
using System.Collections.Generic;

using HFramework;
using HFramework.Net;

namespace VGameData
{
    public class VPlayerPartyDeck
    {
        public const string SaveKey_DeckData = "player_partydeck";

        /// <summary>
        /// Set only after a full load or a new-game build; ClearData uses it to decide whether the
        /// existing list must be dropped.
        /// </summary>
        public bool isLoaded;
        public VPlayerPartyDeck()
        {
            isLoaded = false;
            m_DeckList = new List<VPlayerDeck>();
        }

        public List<VPlayerDeck> m_DeckList { get; private set; }

        #region Data method
        /// <summary>
        /// Drops the list only when it was marked loaded. If the list is then empty, it is seeded
        /// with Max_PLAYER_DECK type 1 decks plus one type 2 and one type 3 deck, each with
        /// Max_GAME_CHA empty slots. A list that is not loaded but not empty is left as it is.
        /// </summary>
        public void ClearData()
        {
            if (isLoaded)
            {
                isLoaded = false;
                m_DeckList.Clear();
            }

            if (m_DeckList.Count == 0)
            {
                int iMaxCount = Singleton<VGConfig>.Instance.Get("Max_PLAYER_DECK", 1).ToInt(); ;
                int teamCount = Singleton<VGConfig>.Instance.Get("Max_GAME_CHA", 4).ToInt();
                for (int i = 0; i < iMaxCount; ++i)
                    AddPlayerDeck(1, teamCount, false);

                AddPlayerDeck(2, teamCount, false);
                AddPlayerDeck(3, teamCount, false);
            }
        }

        public void LoadData()
        {
            UnityEngine.Debug.Log("LoadData - player partyDeck data.");

            ClearData();

            // An empty or missing save keeps the seeded defaults and leaves isLoaded false.
            String szJson = Crypto.GetPrefsString(SaveKey_DeckData, String.Empty);
            if (szJson.Length <= 0)
            {
                return;
            }

            List<VDataPlayerDeck> deckList = MathUtils.ParseJson<List<VDataPlayerDeck>>(szJson);
            // Saved decks replace seeded decks with the same type and index; any others are
            // appended only within the per-type cap.
            foreach (var data in deckList)
                AddPlayerDeck(data, false);
            
            RefreshData();

            isLoaded = true;
        }

        public bool NetLoadData(List<VDataPlayerDeck> _deckList)
        {
            // An empty server list counts as a failure and leaves the current decks untouched.
            if (_deckList.Count <= 0)
            {
                return false;
            }

            UnityEngine.Debug.Log("LoadData - player partyDeck data.");

            ClearData();
            foreach (var data in _deckList)
                AddPlayerDeck(data, false);

            RefreshData();

            isLoaded = true;
            return true;
        }

        public bool NetUpdateData(List<VDataPlayerDeck> _deckList)
        {
            if (_deckList.Count <= 0)
                return false;

            int updateCount = 0;
                
            // Unlike NetLoadData, this merges into the current list without clearing it, so decks
            // absent from _deckList are kept. Because the list is not empty here, updateCount
            // always ends above 0, and the result is saved and refreshed.
            foreach (var data in _deckList)
            {                    
                AddPlayerDeck(data, false);
                ++updateCount;
            }                

            if (updateCount > 0)
            {
                SavePrefs();
                RefreshData();
            }

            return true;
        }

        /// <summary>
        /// GetActiveIndex reports the first active deck in list order. Example: type 1 decks with
        /// indices 1, 2, 3 flagged 1, 1, 0 give active index 1, so deck 2 is reset to 0. When a
        /// type has no active deck, the first deck flagged 0 is set to 1, and later decks of that
        /// type then see it as the active one.
        /// </summary>
        public void RefreshData()
        {
            foreach (var _deck in m_DeckList)
            {
                int deckIdx = _deck.m_Data.m_deckIndex;
                int deckType = _deck.m_Data.m_deckType;
                int activeIdx = GetActiveIndex(deckType);
                    
                if (activeIdx == 0)
                {
                    if (_deck.m_Data.m_activeType == 0)
                        _deck.m_Data.m_activeType = 1;
                }
                else 
                {
                    if(deckIdx != activeIdx && _deck.m_Data.m_activeType == 1)
                        _deck.m_Data.m_activeType = 0;
                }
            }                
        }

        public void SavePrefs()
        {
            // Every deck is written, not only the changed one, as one JSON array under
            // SaveKey_DeckData.
            List<VDataPlayerDeck> saveList = new List<VDataPlayerDeck>();
            foreach( var data in m_DeckList)
            {
                saveList.Add(data.m_Data);
            }

            String json = MathUtils.ToJson(saveList);
            Crypto.SetPrefsString(SaveKey_DeckData, json);
        }

        public bool NetSaveData(VDataPlayerDeck _saveData)
        {
            // Prefs are written before the character check, so local data is saved even when the
            // method returns false and no packet is sent.
            SavePrefs();

            if (Singleton<VAccountManager>.Instance.IsLoadCharacter() == false)
            {
                return false;
            }

            VPacketPlayerDeck packet = _saveData.GetCreatePacket<VPacketPlayerDeck>();

            ActionParam _actionParam = new ActionParam();
            _actionParam["CmdType"] = (int)eNetCommand.eNC_PlayerDeck_MODIFY;
            _actionParam["StrParam1"] = MathUtils.ToJson(packet);
            _actionParam["StrParam2"] = string.Empty;
            _actionParam["StrParam3"] = string.Empty;

            // Only a packet built from the given deck's record goes out, as JSON in StrParam1 of a
            // PlayerDeck modify command over TCP.
            return SendAction.SendTcp((int)NetCommandGroup.PlayerDeck, _actionParam, false);
        }

        public void NewGameData()
        {
            ClearData();

            int iMaxCount = Singleton<VGConfig>.Instance.Get("Max_PLAYER_DECK",1).ToInt();;
            int teamCount = Singleton<VGConfig>.Instance.Get("Max_GAME_CHA", 4).ToInt();
            for (int i = 0; i < iMaxCount; ++i)
                AddPlayerDeck(1, teamCount, false);

            AddPlayerDeck(2, teamCount, false);
            AddPlayerDeck(3, teamCount, false);

            //각 파티의 1번째 슬롯부터 인벤토리에 있는 순서대로 캐릭터들 등록.
            for (int iDeck = 0; iDeck < m_DeckList.Count; iDeck++)
            {
                for (int iCharacter = 0; iCharacter < Singleton<VPlayerManager>.Instance.m_UnitList.Count; iCharacter++)
                {
                    // Units are taken in m_UnitList order until the deck has no empty slot. The
                    // next deck then starts again from the first unit, so every deck gets the same
                    // leading units.
                    if (m_DeckList[iDeck].IsEmptySlot())
                        m_DeckList[iDeck].AddPlayer(Singleton<VPlayerManager>.Instance.m_UnitList[iCharacter]);
                    else
                        break;
                }
            }
            SavePrefs();
            isLoaded = true;
        }
        #endregion

        #region Method

        /// <summary>
        /// 덱타입 덱수 리턴
        /// </summary>
        public int GetDeckCount(int _deckType)
        {
            int iRtn = 0;
            foreach (var _deck in m_DeckList)
            {
                if (_deck.m_Data.m_deckType == _deckType)
                    iRtn++;
            }

            return iRtn;
        }

        /// <summary>
        /// 파티 타입에 해당하는 액티브된 덱 인덱스 리턴
        ///  - 액티브된게 없다면 리턴값은 0
        /// </summary>
        public int GetActiveIndex(int _deckType)
        {
            int iRtn = 0;

            // Stops at the first match in list order, so if several decks of a type are flagged
            // active, only the earliest index is returned.
            foreach(var _deck in m_DeckList)
            {
                if(_deck.m_Data.m_deckType == _deckType)
                {
                    if( _deck.m_Data.m_activeType == 1)
                    {
                        iRtn = _deck.m_Data.m_deckIndex;
                        break;
                    }
                }
            }

            return iRtn;
        }

        /// <summary>
        /// A _deckIndex of 0 selects the active deck of the type, not a deck whose index is 0.
        /// Indices start at 1 when they are assigned through AddPlayerDeck.
        /// </summary>
        public VPlayerDeck GetDeck(int _deckType, int _deckIndex = 0)
        {
            if (_deckIndex == 0)
                return GetActiveDeck(_deckType);

            return FindPlayerDeck(_deckType, _deckIndex);
        }

        public VPlayerDeck FindPlayerDeck(int _deckType, int _deckIndex)
        {
            return m_DeckList.Find(m => m.m_Data.m_deckType == _deckType && m.m_Data.m_deckIndex == _deckIndex);
        }

        public VPlayerDeck GetActiveDeck(int _deckType)
        {
            return m_DeckList.Find(m => m.m_Data.m_deckType == _deckType && m.m_Data.m_activeType == 1);
        }

        public int GetActiveDeckIndex(int _deckType)
        {
            VPlayerDeck pPartyDeck = GetActiveDeck(_deckType);
            if (pPartyDeck == null)
                return 0;

            return pPartyDeck.m_Data.m_deckIndex;
        }

        //덱 인덱스는 덱 갯수에서 가산으로 등록하는 방식
        public bool AddPlayerDeck(int _deckType, int _maxPlayer, bool _isSave)
        {
            // Example: with two type 1 decks already present, the new index is 3; the first deck
            // of a type gets 1.
            int iDeckIdx = GetDeckCount(_deckType) + 1;
            return AddPlayerDeck(_deckType, iDeckIdx, _maxPlayer, _isSave);
        }

        public bool AddPlayerDeck(int _deckType, int _deckIndex, int _maxPlayer, bool _isSave)
        {
            int iActiveType = 0;
            // Index 1 is created active, so the first deck of each type becomes the default active
            // one.
            if (_deckIndex == 1)
                iActiveType = 1;
            VDataPlayerDeck _pData = new VDataPlayerDeck(_deckType, _deckIndex, _maxPlayer, iActiveType);

            return AddPlayerDeck(_pData, _isSave);
        }

        public bool AddPlayerDeck(VDataPlayerDeck _pData, bool isSave)
        {
            VPlayerDeck _pDeck = FindPlayerDeck(_pData.m_deckType, _pData.m_deckIndex);
            if (_pDeck != null) //#If deck Exist, Update deck
            {
                // The record is replaced by reference and the wrapper refreshed; updates skip the
                // cap check.
                _pDeck.m_Data = _pData;
                _pDeck.Refresh();
            }
            else
            {
                int iMaxCount = Singleton<VGConfig>.Instance.Get("Max_PLAYER_DECK", 1).ToInt();;
                // The cap is per type. With Max_PLAYER_DECK at 3 and three type 2 decks present, a
                // fourth type 2 deck is rejected with false, while other types are unaffected.
                if (GetDeckCount(_pData.m_deckType) >= iMaxCount)
                {
                    return false;
                }

                VPlayerDeck pNew = new VPlayerDeck();
                pNew.m_Data = _pData;
                pNew.Refresh();
                m_DeckList.Add(pNew);
            }

            if (isSave)
                NetSaveData(_pData);

            return true;
        }

        public bool Deck_IsValid_AddPlayer(int _deckType, int _deckIndex, VPlayerUnit _inUnitData)
        {
            // An index of 0 here validates against the type's active deck.
            VPlayerDeck _pDest = GetDeck(_deckType, _deckIndex);
            if (_pDest == null)
                return false;

            // A full deck is rejected before the duplicate check, and each rejection shows its own
            // error popup.
            if (_pDest.GetExistSlotCount() >= _pDest.GetMaxSlotCount())
            {
                CommonPopupManager.Instance.SimpleError("error_partyMememberFull");
                return false;
            }

            List<VPlayerUnit> destUnitlist = _pDest.RtnUnitList(false);
            for (int i = 0; i < destUnitlist.Count; ++i)
            {
                // Duplicates are judged by asset id, so two units of the same character cannot
                // share a deck even when their unique ids differ.
                if (_inUnitData.m_Data.m_assetID == destUnitlist[i].m_Data.m_assetID)
                {
                    CommonPopupManager.Instance.SimpleError("error_PartySameMemeber");
                    return false;
                }
            }

            return true;
        }

        public bool Deck_AddPlayer(int _deckType, int _deckIndex, Int64 _uniqID, bool _isSave)
        {
            VPlayerDeck _pDest = GetDeck(_deckType, _deckIndex);
            if (_pDest == null)
                return false;
            bool _res = _pDest.AddPlayer(_uniqID);
            // Saves only when the slot change succeeded, so a failed edit sends nothing.
            if (_res && _isSave) NetSaveData(_pDest.m_Data);
            return _res;
        }

        public bool Deck_SetPlayer(int _deckType, int _deckIndex, int _slotIndex, Int64 _uniqID, bool _isSave)
        {
            VPlayerDeck _pDest = GetDeck(_deckType, _deckIndex);
            if (_pDest == null)
                return false;
            bool _res = _pDest.SetPlayer(_slotIndex, _uniqID);
            if (_res && _isSave)
                NetSaveData(_pDest.m_Data);
            return _res;
        }

        public int Deck_RemovePlayer(int _deckType, int _deckIndex, Int64 _uniqID, bool _isSave)
        {
            VPlayerDeck _pDest = GetDeck(_deckType, _deckIndex);
            if (_pDest == null)
                return 0;

            int _res = _pDest.RemovePlayer(_uniqID);
            // The result is a count from RemovePlayer, and a save is sent only when it is above 0.
            if (_res > 0 && _isSave)
                NetSaveData(_pDest.m_Data);
            return _res;
        }

        public int AllDeck_RemovePlayer(Int64 _uniqID, bool _isSave)
        {            
            int removeCount = 0;

            // Each deck that lost the unit is saved separately, so one call can send one modify
            // packet per affected deck. The return value sums the removals over all decks.
            foreach (var _deck in m_DeckList)
            {
                int _res = _deck.RemovePlayer(_uniqID);

                if (_res > 0 && _isSave)
                    NetSaveData(_deck.m_Data);

                removeCount += _res;
            }

            return removeCount;
        }
        #endregion        
    }
}
