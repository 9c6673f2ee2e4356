/*
 * Tracks the elements one character has and the stat total they add up to. Each element is keyed
 * by its asset ID in m_dicElement, and m_Stat is rebuilt from that dictionary by RefreshStat.
 * SetAdd either creates a missing element or raises an existing one's level, capped at the asset's
 * max. SetLevel and AddLevel go through SetAdd for elements not yet present and then refresh the
 * stat, so m_Stat matches the dictionary after each of these calls.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace VGameData
{
    /// <summary>
    /// 개별 유닛의 속성 정보를 관리하는 그룹 오브젝트.
    /// </summary>	
    public class VGUnitElement
    {
        /// <summary>
        /// Character asset ID; the parameterless constructor leaves it 0, which IsValidData treats
        /// as invalid.
        /// </summary>
        public int m_charAID;

        /// <summary>
        /// Keyed by element asset ID; SetAdd only adds a key when it is missing, so each ID has one
        /// entry.
        /// </summary>
        public Dictionary<int, VUnitElement> m_dicElement;

        public VGUnitElement()
        {
            m_charAID = 0;
            m_charAsset = null;
            m_dicElement = new Dictionary<int, VUnitElement>();
            m_Stat = new VElementStat();
        }

        /// <summary>
        /// Throws ArgumentException when the character table has no row for _charAID, so an
        /// instance built here always has a non-null m_charAsset.
        /// </summary>
        public VGUnitElement(int _charAID)
        {
            GameAsset.T_Character_Info charAsset = HFramework.Singleton<GameAsset.AssetManager>.Instance.character_Info.FindID(_charAID);
            if (charAsset == null)
                throw new System.ArgumentException(string.Format("Not found unitElement _charAID:{0}", _charAID));

            this.m_charAID = _charAID;
            this.m_charAsset = charAsset;
            this.m_dicElement = new Dictionary<int, VUnitElement>();
            this.m_Stat = new VElementStat();
        }

        public GameAsset.T_Character_Info m_charAsset { get; private set; }
        /// <summary>
        /// Sum of every element's stat at its current level, rebuilt from scratch by RefreshStat.
        /// </summary>
        public VElementStat m_Stat { get; private set; }

        public void ClearData()
        {
            // Clears both the elements and the stat, so m_Stat stays consistent with an empty
            // dictionary without calling RefreshStat.
            m_dicElement.Clear();
            m_Stat.Clear();
        }

        public bool IsValidData()
        {
            if (m_charAID == 0 || m_charAsset == null)
                return false;

            return true;
        } 

        public int GetLevel(int _assetID)
        {
            // An element the character does not have reports level 0.
            if (false == m_dicElement.ContainsKey(_assetID)) return 0;
            return m_dicElement[_assetID].m_Data.Level;
        }

        public int GetMaxLevel(int _assetID)
        {
            Debug.Log("GetMaxLevel");
            // For an element the character does not have yet, the max level comes from the element
            // asset table; if that table has no row either, 0 is returned.
            if (false == m_dicElement.ContainsKey(_assetID))
            {
                Debug.Log("exist key");
                GameAsset.T_Character_Element asset = HFramework.Singleton<GameAsset.AssetManager>.Instance.character_Element.FindID(_assetID);
                if (asset == null) return 0;                
                Debug.Log("exist asset");
                return asset._max_lv;
            }
            return m_dicElement[_assetID].m_Asset._max_lv;
        }

        public VUnitElement GetData(int _assetID)
        {
            if (false == m_dicElement.ContainsKey(_assetID)) return null;
            return m_dicElement[_assetID];
        }

        public VElementStat GetStatData()
        {
            return m_Stat;
        }

        // setter
        public bool SetAdd(VUnitElement _element, bool _statUpdate)
        {
            // Invalid elements are rejected before their ID and level are passed on to the
            // overload below.
            if (_element.IsValid() == false)
                return false;
            return this.SetAdd(_element.GetElementAID(), _element.GetLevel(), _statUpdate);
        }

        // if (_level == 0) :: 해당 속성을 추가함과 동시에 모든 데이터를 초기화 한다.
        //                      데이터 생성 후 강제 레벨 업을 하면 된다.
        // 속성을 추가/갱신한다. 갱신이 발생하였을시 true, 갱신이 발생하지 않았을 시 false 반환
        public bool SetAdd(int _assetID, int _level, bool _statUpdate)
        {
            // True once an element is created or its level raised; only then is the stat refreshed
            // and true returned.
            bool isDirty = false;

            // 기존 속성이 없을 시 Element를 생성한 후 추가
            if (m_dicElement.ContainsKey(_assetID) == false)
            {
                // A new element is created with _level as given, without the max-level cap applied
                // below to existing elements.
                VUnitElement element = VUnitElement.Create(this.m_charAID, _assetID, _level);
                if (element == null || element.IsValid() == false)
                    return false;

                m_dicElement.Add(_assetID, element);
                isDirty = true;
            }
            // 기존 속성이 존재 할시에는 Level값을 변경
            // 레벨이 0이 들어왔다면, 기존 레벨은 실제 존재하는 값이므로 레벨이 0인 element는 생성되지 않는다.
            else if (_level > m_dicElement[_assetID].m_Data.Level)
            {
                // Levels only go up here. With max 10 and current level 5, _level 12 becomes 10
                // and returns true, while _level 3 leaves 5 and returns false.
                m_dicElement[_assetID].m_Data.Level = _level;
                isDirty = true;
                // 최고치 레벨 넘는지 체크
                if (_level > m_dicElement[_assetID].m_Asset._max_lv)
                {
                    m_dicElement[_assetID].m_Data.Level = m_dicElement[_assetID].m_Asset._max_lv;
                }
            }

            // Callers that batch several changes pass false and call RefreshStat once themselves.
            if (isDirty && _statUpdate)
            {
                this.RefreshStat();
            }

            return isDirty;
        }

        // 속성의 레벨 셋팅
        public void SetLevel(int _assetID, int _level)
        {
            Debug.Log("_assetID : " + _assetID + "   level : " + _level);
            VUnitElement element = GetData(_assetID);
            if (null == element)
            {
                // A missing element is created at _level; if creation fails, the stat is left
                // untouched.
                if (!SetAdd(_assetID, _level, false))
                {
                    return;
                }
            }
            else
            {
                // Unlike SetAdd, an existing level is overwritten as is, so it can go down and is
                // not capped at the asset's max.
                element.m_Data.Level = _level;
            }

            RefreshStat();
        }
        
        public int AddLevel(int _assetID, int _addLevel)
        {
            int retLevel = 0;
            // Zero or negative increments change nothing and report 0.
            if (_addLevel <= 0)
                return 0; // 증가값 없음.

            // 증가 처리
            int before = 0;
            VUnitElement element = GetData(_assetID);
            if (null == element)
            {
                before = 0;
                // A missing element is created with _addLevel as its level, and the stat is
                // refreshed inside SetAdd.
                if (false == SetAdd(_assetID, _addLevel, true))
                {
                    return 0;
                }
            }
            else
            {
                before = element.m_Data.Level;
                // Levels one step at a time and stops at the first step that returns false. For
                // example, from 4 with _addLevel 3 and every step succeeding, the level ends at 7
                // and 3 is returned.
                for (int i = 0; i < _addLevel; i++)
                {
                    bool isSuccess = element.AddLevel(false);

                    if (isSuccess == false)
                        break;
                }

                // The stat is rebuilt only when at least one step took effect.
                if (element.m_Data.Level != before)
                    RefreshStat();
            }

            // 결과 처리
            int after = GetLevel(_assetID);
            // The result is the real gain read back from the dictionary, which can be less than
            // _addLevel when steps stop early.
            if (before == after)
                return 0; // 증가값 없음.

            retLevel = after - before;

            // 결과값은 추가된 레벨수로 반환.
            return retLevel;
        }

        public void RefreshStat()
        {
            // Cleared first so that every element is counted once, at its current level.
            m_Stat.Clear();

            foreach (var pair in m_dicElement)
            {
                VUnitElement unit = pair.Value;

                m_Stat.Add(unit.m_Asset, unit.m_Data.Level);
            }
        }
    }
}
