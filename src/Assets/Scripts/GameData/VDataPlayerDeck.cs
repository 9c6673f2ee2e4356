/*
 * Holds one party deck's saved record: its type, its index within that type, the fixed list of
 * member unique ids and its active flag. The string indexer exposes these four values under fixed
 * keys so the record can be read and written generically, with the id list carried as a JSON
 * string.
 */
using System;
using System.Collections.Generic;

using HFramework;

namespace VGameData
{
    public class VDataPlayerDeck : VIDataEntiry
    {
        public VDataPlayerDeck()
        {
            m_deckType = 0;
            m_deckIndex = 0;
            m_idList = new List<Int64>();
            m_activeType = 0;
        }
        /// <summary>
        /// Pre-sizes the id list with _maxPlayer zeros, so a deck built for 4 players starts as
        /// [0,0,0,0] and its slot count is fixed from creation.
        /// </summary>
        public VDataPlayerDeck(int _deckType, int _deckIndex, int _maxPlayer, int _activeType)
        {
            m_deckType = _deckType;
            m_deckIndex = _deckIndex;

            m_idList = new List<Int64>();
            for (int i = 0; i < _maxPlayer; ++i)
            {
                m_idList.Add(0);
            }
            m_activeType = _activeType;
        }

        /// <summary>
        /// Deck 타입   1.일반  2.보스 3.히즈카타 레이드
        /// </summary>
        public int m_deckType { get; set; }
        /// <summary>
        /// Deck list Index  -> 파티1,2,3
        /// </summary>
        public int m_deckIndex { get; set; }
        /// <summary>
        /// Deck 에 고정되는 UniqueId (파티원 리스트)
        /// </summary>
        public List<Int64> m_idList { get; set; }
        /// <summary>
        /// 게임적으로 활성화된 Deck 인지 여부
        /// </summary>
        public int m_activeType { get; set; }
        //===============

        public void Clear()
        {
            // Zeroes each slot instead of removing it, so the list length, and with it the slot
            // count, is kept.
            for (int i = 0; i < m_idList.Count; ++i)
            {
                m_idList[i] = 0;
            }
        }

        public override object this[string index]
        {
            get
            {
                switch (index)
                {
                    case "DeckType": return this.m_deckType;
                    case "DeckIndex": return this.m_deckIndex;
                    case "IDList": return MathUtils.ToJson(this.m_idList);
                    case "ActiveType": return this.m_activeType;
                }

                // Keys other than the four listed read as null, and the setter ignores them.
                return null;
            }
            set
            {
                switch (index)
                {
                    case "DeckType": this.m_deckType = MathUtils.ToInt(value); break;
                    case "DeckIndex": this.m_deckIndex = MathUtils.ToInt(value); break;
                    case "IDList": this.m_idList = MathUtils.ParseJson<List<Int64>>(MathUtils.ToNotNullString(value)); break;
                    case "ActiveType": this.m_activeType = MathUtils.ToInt(value); break;
                }
            }
        }
    }
}
