/*
 * Defines game data helpers: VRecoverCoffin, a timed record with OLE Automation timestamps;
 * VShareUnit, a per-unit holder of buff stats, skills and flags; and VSkillManager, which turns
 * skill table rows into damage type codes, level-scaled values and lists of grid tiles covered by
 * an area type. Skill values come from the T_Skill_Info base and factor fields, optionally scaled
 * by a field unit's STR, AGI or INT. Area lookups flow from the Character overload, which pulls
 * ally and enemy lists from CharacterContainer, into the list overload. That overload answers the
 * target-all types 99, 100 and 1000 itself and sends every other type to the geometric shape
 * builder with the centre included. VSkillManager keeps no state between calls, and each lookup
 * returns a new list.
 */
using GameAsset; 
using HFramework;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace VGameData
{ 
    /// <summary>
    /// The attribute's error flag is set, so any code that names VRecoverCoffin fails to compile.
    /// Times are stored as OLE Automation dates (days as a double) and turned back into DateTime
    /// with FromOADate; state 1 is the only value isOpen reports as open.
    /// </summary>
    [System.Obsolete("Deprecate", true)]
    public class VRecoverCoffin
    {
        /// <summary>
        /// Zero means empty, as both isEmpty and Clear treat it.
        /// </summary>
        public long uID;
        public int state;
        public int thirst;
        /// <summary>
        /// Target time as an OA date: the current time, or now plus an offset when set through
        /// AddSeconds; read back through the time property.
        /// </summary>
        public double dTime;
        /// <summary>
        /// Moment the record was started; GetAfterSeconds measures elapsed time from it.
        /// </summary>
        public double dStartTime;
        /// <summary>
        /// Produces an empty, locked record: uID 0 and state 0, with both timestamps at the current
        /// local time.
        /// </summary>
        public VRecoverCoffin()
        {
            this.uID = 0;
            this.thirst = 0;
            this.dTime = System.DateTime.Now.ToOADate();
            this.dStartTime = System.DateTime.Now.ToOADate();
            this.state = 0;
        }

        /// <summary>
        /// Same as the default constructor but with a caller-chosen state; passing 1 gives an open
        /// empty record.
        /// </summary>
        public VRecoverCoffin(int _state)
        {
            this.uID = 0;
            this.thirst = 0;
            this.dTime = System.DateTime.Now.ToOADate();
            this.dStartTime = System.DateTime.Now.ToOADate();
            this.state = _state;
        }

        /// <summary>
        /// Produces an open record (state 1) whose dTime and dStartTime both come from the current
        /// time, so time equals the creation moment.
        /// </summary>
        public VRecoverCoffin(long _uID, int _thirst)
        {
            this.uID = _uID;
            this.thirst = _thirst;
            this.dTime = System.DateTime.Now.ToOADate();
            this.dStartTime = System.DateTime.Now.ToOADate();
            this.state = 1;
        }

        /// <summary>
        /// AddSeconds sets dTime to now plus _seconds, so 60 puts time one minute after creation,
        /// while dStartTime is still now and GetAfterSeconds starts near zero.
        /// </summary>
        public VRecoverCoffin(long _uID, int _thirst, int _seconds) // 시간 정해진 생성자
        {
            this.uID = _uID;
            this.thirst = _thirst;
            this.AddSeconds(_seconds);
            this.dStartTime = System.DateTime.Now.ToOADate();
            this.state = 1;
        }

        /// <summary>
        /// Only state 1 counts as open; 0 and any other value read as closed.
        /// </summary>
        public bool isOpen
        {
            get
            {
                if (this.state == 1) return true;
                else return false;
            }
        }

        /// <summary>
        /// Converts the stored OA date back to a DateTime; the values are written from
        /// DateTime.Now, so the result is in local time.
        /// </summary>
        public System.DateTime time
        {
            get
            {
                return System.DateTime.FromOADate(this.dTime);
            }
        }

        /// <summary>
        /// Emptiness depends on uID alone; thirst and state are not checked.
        /// </summary>
        public bool isEmpty
        {
            get
            {
                return (this.uID == 0) ? true : false;
            }
        }

        /// <summary>
        /// Resets id, thirst and both timestamps but leaves state untouched, so an open record
        /// stays open after clearing.
        /// </summary>
        public void Clear()
        {
            this.uID = 0;
            this.thirst = 0;
            this.dTime = System.DateTime.Now.ToOADate();
            this.dStartTime = System.DateTime.Now.ToOADate();
        }

        /// <summary>
        /// Replaces dTime instead of adding to it: the offset counts from the current clock, not
        /// from the previous dTime. Calling AddSeconds(30) twice, ten seconds apart, leaves dTime
        /// 30 seconds after the second call.
        /// </summary>
        public void AddSeconds(int _seconds)
        {
            this.dTime = System.DateTime.Now.AddSeconds(_seconds).ToOADate();
        }

        /// <summary>
        /// Returns elapsed seconds since dStartTime as a double with fractions; the value is
        /// negative if dStartTime is later than the current time.
        /// </summary>
        public double GetAfterSeconds()
        {
            System.DateTime startTime = System.DateTime.FromOADate(this.dStartTime);
            System.TimeSpan diffTime = System.DateTime.Now - startTime;

            return diffTime.TotalSeconds;
        }
        /// <summary>
        /// true locks the record (state 0, isOpen false) and false opens it (state 1); whatever
        /// state held before is overwritten.
        /// </summary>
        public void SetLock(bool enable)
        {
            if (enable)
            {
                this.state = 0;
            }
            else
            {
                this.state = 1;
            }
        }
    }

    /// <summary>
    /// Holds per-unit data, built from a unit type and an id. The constructor runs InitShareData,
    /// which gives the unit a fresh CharacterBuffStatPack and clears the overkill flag. Skills live
    /// in a list of ids and a four-slot array of table rows.
    /// </summary>
    public class VShareUnit
    {
        /// <summary>
        /// Plain pass-through to _buffStat; null is not blocked, and InitShareData replaces
        /// whatever is stored.
        /// </summary>
        public CharacterBuffStatPack buffStat
        {
            get { return this._buffStat; }
            set { this._buffStat = value; }
        }

        public VShareUnit(int _unitType, long _uniqID)
        {
            this.m_unitType = _unitType;
            this.InitShareData(_uniqID);
        }

        /// <summary>
        /// Set only in the constructor; InitShareData leaves it alone, so re-initialising keeps the
        /// unit type.
        /// </summary>
        public int m_unitType { get; private set; }

        private long m_uID;
        public bool m_isOverKill { get; private set; }

        private CharacterBuffStatPack _buffStat;
        /// <summary>
        /// Starts empty, and InitShareData does not clear it, so skill ids carry over a
        /// re-initialisation.
        /// </summary>
        protected List<int> m_SkillIdList = new List<int>();
        /// <summary>
        /// Always four slots, each null until assigned elsewhere.
        /// </summary>
        public GameAsset.T_Skill_Info[] m_AssetSkill = new GameAsset.T_Skill_Info[4];
        
        /// <summary>
        /// These three values are not written by this class and start at 0.
        /// </summary>
        public int thirstDecStrValue;
        public int thirstDecAgiValue;
        public int thirstDecIntValue;
        /// <summary>
        /// Can be called again to reuse the object for another id. It replaces the id, discards the
        /// previous buff pack for a new one and resets overkill, but the skill list, skill array,
        /// thirst values and unit type keep their contents.
        /// </summary>
        public void InitShareData(long _uniqID)
        {
            this.m_uID = _uniqID;
            this.buffStat = new CharacterBuffStatPack();
            this.m_isOverKill = false;
        }

        /// <summary>
        /// Returns the same value as the m_isOverKill property. Since that property's setter is
        /// private, SetOverKill and InitShareData are the only ways to change the flag.
        /// </summary>
        public bool GetOverKill()
        {
            return this.m_isOverKill;
        }
        public void SetOverKill(bool _isOverKill)
        {
            this.m_isOverKill = _isOverKill;
        }
    }


    //////////////////////////////////////////////////////////////////////////////////
    /// SkillManager
    //////////////////////////////////////////////////////////////////////////////////
    public class VSkillManager : Singleton<VSkillManager>
    {
        /// <summary>
        /// Static, so it works without the singleton instance. Maps the _damage_type text to a
        /// code: MAGIC_DAMAGE gives 2, ATK_DAMAGE gives 3, TRUE_DAMAGE gives 4. Any other text also
        /// yields 3 because _type starts there, so a misspelled type silently acts as ATK_DAMAGE.
        /// _skillInfo and its _damage_type must be non-null, since CompareTo is called on the
        /// string.
        /// </summary>
        public static int GetSkillDamageType(GameAsset.T_Skill_Info _skillInfo)
        {
            int _type = 3;

            if (_skillInfo._damage_type.CompareTo("MAGIC_DAMAGE") == 0)
                _type = 2;
            else if (_skillInfo._damage_type.CompareTo("ATK_DAMAGE") == 0)
                _type = 3;
            else if (_skillInfo._damage_type.CompareTo("TRUE_DAMAGE") == 0)
                _type = 4;

            return _type;
        }

        /// <summary>
        /// Produces a level-scaled value with no stat bonus: base + (level - 1) * per-level factor,
        /// from slot 1 or slot 2. Level 1 gives the base alone; base 10, factor 3 and level 4 give
        /// 10 + 3*3 = 19. A null skill, or a _factor other than 1 or 2, returns 0.
        /// </summary>
        public int GetSkillATK(GameAsset.T_Skill_Info _skillInfo, int _skillLv, int _factor)
        {
            if (_skillInfo == null)
                return 0;

            float _skillAtk = 0;

            if (_factor == 1)
                _skillAtk = _skillInfo._effect_base_1 + (_skillLv - 1) * _skillInfo._effect_factor_1;
            else if (_factor == 2)
                _skillAtk = _skillInfo._effect_base_2 + (_skillLv - 1) * _skillInfo._effect_factor_2;

            // The cast truncates toward zero, so 19.9 becomes 19 and -2.5 becomes -2.
            return (int)_skillAtk;
        }

        /// <summary> 스텟반영되어있는 스킬수치 줌 </summary>
        public int SkillFactorValue(VIFieldUnit pFieldUnit, GameAsset.T_Skill_Info info, int lv, int factorIndex)
        {
            // Truncating wrapper over SkillFactorValueFloat; call the float version when fractions
            // matter, for example when several values are summed before rounding.
            return (int)SkillFactorValueFloat(pFieldUnit, info, lv, factorIndex);
        }

        /// <summary>
        /// Like GetSkillATK but with a stat term: base + (lv-1)*factor + stat*(statBase +
        /// (lv-1)*statFactor), where the stat is chosen by the slot's bonus stat type. factorIndex
        /// 1 selects slot 1, and every other value, 0 or 3 included, selects slot 2, unlike
        /// GetSkillATK, which returns 0 there. info must be non-null; pFieldUnit is only called
        /// when the bonus type is STR, AGI or INT.
        /// </summary>
        public float SkillFactorValueFloat(VIFieldUnit pFieldUnit, GameAsset.T_Skill_Info info, int lv, int factorIndex)
        {
            // Stays 0 when the bonus type is none of STR, AGI or INT, which removes the stat term
            // and leaves only the level-scaled base.
            int stat = 0;
            float value = 0;
            float bonus = 0;

            if (factorIndex == 1)
            {
                if (info._bonus_stat_type_1.CompareTo("STR") == 0)
                    stat = pFieldUnit.GetSTR();
                else if (info._bonus_stat_type_1.CompareTo("AGI") == 0)
                    stat = pFieldUnit.GetAGI();
                else if (info._bonus_stat_type_1.CompareTo("INT") == 0)
                    stat = pFieldUnit.GetINT();

                // Example: base 10, factor 2, stat base 1, stat factor 1, level 3 and STR 20 give
                // 10 + 2*2 + 20*(1 + 2*1) = 74.
                value = info._effect_base_1 + (lv - 1) * info._effect_factor_1 + stat * (info._stat_base_1 + (lv - 1) * info._stat_factor_1);
                return value;
            }
            else
            {
                if (info._bonus_stat_type_2.CompareTo("STR") == 0)
                    stat = pFieldUnit.GetSTR();
                else if (info._bonus_stat_type_2.CompareTo("AGI") == 0)
                    stat = pFieldUnit.GetAGI();
                else if (info._bonus_stat_type_2.CompareTo("INT") == 0)
                    stat = pFieldUnit.GetINT();

                // Same formula on the slot-2 fields, so a change to the calculation has to be made
                // in both branches.
                bonus = info._effect_base_2 + (lv - 1) * info._effect_factor_2 + stat * (info._stat_base_2 + (lv - 1) * info._stat_factor_2);
                return bonus;
            }
        }

        /// <summary> 범위에 타일 추가해주기 </summary>
        public List<IntVector2> GetAttackArea(int _type, IntVector2 _pos)
        {
            // Shape only: the centre tile is left out unless the shape itself contains it, as type
            // 1 does.
            return this.GetAttackArea(_type, _pos, false);
        }

        /// <summary>
        /// Builds the tile list for a numeric area shape around _pos. Offsets are added to _pos
        /// with no bounds check, so tiles can fall outside the board or have negative coordinates.
        /// Types from 1000 up are reduced by 1000 and never get the centre added up front. Any type
        /// without a case, such as 0, 23 to 30 or above 36, returns only the centre when it was
        /// requested and otherwise an empty list.
        /// </summary>
        public List<IntVector2> GetAttackArea(int _type, IntVector2 _pos, bool _includeCenter)
        {
            List<IntVector2> _List = new List<IntVector2>();

            // The centre is added first, so it sits at index 0; case 34 counts from the list's
            // current length for this reason.
            if (_includeCenter && _type < 1000)
                _List.Add(_pos);
            else if (_type >= 1000)
                _type -= 1000;

            switch (_type)
            {
                //직선타입 
                case 1:
                    {
                        // Type 1 is the centre alone. It is added here only when the earlier step
                        // skipped it, so the centre never appears twice. With type 1001 and
                        // _includeCenter true, both steps skip it and the list comes back empty.
                        if (!_includeCenter)
                            _List.Add(_pos);

                        break;
                    }
                //t타입 1연결
                case 2:
                    {
                        // The four orthogonal neighbours, 4 tiles.
                        _List.Add(new IntVector2(_pos.x, _pos.y + 1));
                        _List.Add(new IntVector2(_pos.x, _pos.y - 1));
                        _List.Add(new IntVector2(_pos.x + 1, _pos.y));
                        _List.Add(new IntVector2(_pos.x - 1, _pos.y));

                        break;
                    }
                //정사각형 3*3
                case 3:
                    {
                        // Full 3x3 block minus the centre: 8 tiles.
                        for (int _x = -1; _x < 2; ++_x)
                        {
                            for (int _y = -1; _y < 2; ++_y)
                            {
                                if (_x == 0 && _y == 0)
                                    continue;

                                _List.Add(new IntVector2(_pos.x + _x, _pos.y + _y));
                            }
                        }

                        break;
                    }
                //t타입 2연결 
                case 4:
                    {
                        // Every tile within Manhattan distance 2 except the centre: the 4
                        // neighbours, then the 4 diagonals and the 4 tiles two steps out on the
                        // axes, 12 tiles.
                        _List.Add(new IntVector2(_pos.x, _pos.y + 1));
                        _List.Add(new IntVector2(_pos.x, _pos.y - 1));
                        _List.Add(new IntVector2(_pos.x + 1, _pos.y));
                        _List.Add(new IntVector2(_pos.x - 1, _pos.y));
                        _List.Add(new IntVector2(_pos.x + 1, _pos.y + 1));
                        _List.Add(new IntVector2(_pos.x + 1, _pos.y - 1));
                        _List.Add(new IntVector2(_pos.x - 1, _pos.y + 1));
                        _List.Add(new IntVector2(_pos.x - 1, _pos.y - 1));
                        _List.Add(new IntVector2(_pos.x, _pos.y + 2));
                        _List.Add(new IntVector2(_pos.x, _pos.y - 2));
                        _List.Add(new IntVector2(_pos.x + 2, _pos.y));
                        _List.Add(new IntVector2(_pos.x - 2, _pos.y));

                        break;
                    }
                case 5:
                    {
                        // 5x5 block minus the centre: 24 tiles.
                        for (int _x = -2; _x < 3; ++_x)
                        {
                            for (int _y = -2; _y < 3; ++_y)
                            {
                                if (_x == 0 && _y == 0)
                                    continue;

                                _List.Add(new IntVector2(_pos.x + _x, _pos.y + _y));
                            }
                        }

                        break;
                    }
                case 6:
                    {
                        // Manhattan distance up to 3, written out: the 12 tiles of type 4 plus the
                        // 12 tiles at distance 3, 24 in total.
                        _List.Add(new IntVector2(_pos.x, _pos.y + 1));
                        _List.Add(new IntVector2(_pos.x, _pos.y - 1));
                        _List.Add(new IntVector2(_pos.x + 1, _pos.y));
                        _List.Add(new IntVector2(_pos.x - 1, _pos.y));
                        _List.Add(new IntVector2(_pos.x + 1, _pos.y + 1));
                        _List.Add(new IntVector2(_pos.x + 1, _pos.y - 1));
                        _List.Add(new IntVector2(_pos.x - 1, _pos.y + 1));
                        _List.Add(new IntVector2(_pos.x - 1, _pos.y - 1));
                        _List.Add(new IntVector2(_pos.x, _pos.y + 2));
                        _List.Add(new IntVector2(_pos.x, _pos.y - 2));
                        _List.Add(new IntVector2(_pos.x + 2, _pos.y));
                        _List.Add(new IntVector2(_pos.x - 2, _pos.y));
                        _List.Add(new IntVector2(_pos.x, _pos.y + 3));
                        _List.Add(new IntVector2(_pos.x, _pos.y - 3));
                        _List.Add(new IntVector2(_pos.x + 3, _pos.y));
                        _List.Add(new IntVector2(_pos.x - 3, _pos.y));
                        _List.Add(new IntVector2(_pos.x + 1, _pos.y + 2));
                        _List.Add(new IntVector2(_pos.x + 1, _pos.y - 2));
                        _List.Add(new IntVector2(_pos.x - 1, _pos.y + 2));
                        _List.Add(new IntVector2(_pos.x - 1, _pos.y - 2));
                        _List.Add(new IntVector2(_pos.x + 2, _pos.y + 1));
                        _List.Add(new IntVector2(_pos.x + 2, _pos.y - 1));
                        _List.Add(new IntVector2(_pos.x - 2, _pos.y + 1));
                        _List.Add(new IntVector2(_pos.x - 2, _pos.y - 1));

                        break;
                    }
                case 7:
                    {
                        // 7x7 block minus the centre: 48 tiles.
                        for (int _x = -3; _x < 4; ++_x)
                        {
                            for (int _y = -3; _y < 4; ++_y)
                            {
                                if (_x == 0 && _y == 0)
                                    continue;

                                _List.Add(new IntVector2(_pos.x + _x, _pos.y + _y));
                            }
                        }

                        break;
                    }
                case 8:
                    {
                        // Manhattan distance up to 4: the 24 tiles of type 6 plus 16 at distance
                        // 4, 40 tiles.
                        _List.Add(new IntVector2(_pos.x, _pos.y + 1));
                        _List.Add(new IntVector2(_pos.x, _pos.y - 1));
                        _List.Add(new IntVector2(_pos.x + 1, _pos.y));
                        _List.Add(new IntVector2(_pos.x - 1, _pos.y));
                        _List.Add(new IntVector2(_pos.x + 1, _pos.y + 1));
                        _List.Add(new IntVector2(_pos.x + 1, _pos.y - 1));
                        _List.Add(new IntVector2(_pos.x - 1, _pos.y + 1));
                        _List.Add(new IntVector2(_pos.x - 1, _pos.y - 1));
                        _List.Add(new IntVector2(_pos.x, _pos.y + 2));
                        _List.Add(new IntVector2(_pos.x, _pos.y - 2));
                        _List.Add(new IntVector2(_pos.x + 2, _pos.y));
                        _List.Add(new IntVector2(_pos.x - 2, _pos.y));
                        _List.Add(new IntVector2(_pos.x, _pos.y + 3));
                        _List.Add(new IntVector2(_pos.x, _pos.y - 3));
                        _List.Add(new IntVector2(_pos.x + 3, _pos.y));
                        _List.Add(new IntVector2(_pos.x - 3, _pos.y));
                        _List.Add(new IntVector2(_pos.x + 1, _pos.y + 2));
                        _List.Add(new IntVector2(_pos.x + 1, _pos.y - 2));
                        _List.Add(new IntVector2(_pos.x - 1, _pos.y + 2));
                        _List.Add(new IntVector2(_pos.x - 1, _pos.y - 2));
                        _List.Add(new IntVector2(_pos.x + 2, _pos.y + 1));
                        _List.Add(new IntVector2(_pos.x + 2, _pos.y - 1));
                        _List.Add(new IntVector2(_pos.x - 2, _pos.y + 1));
                        _List.Add(new IntVector2(_pos.x - 2, _pos.y - 1));
                        _List.Add(new IntVector2(_pos.x + 1, _pos.y + 3));
                        _List.Add(new IntVector2(_pos.x + 1, _pos.y - 3));
                        _List.Add(new IntVector2(_pos.x - 1, _pos.y + 3));
                        _List.Add(new IntVector2(_pos.x - 1, _pos.y - 3));
                        _List.Add(new IntVector2(_pos.x + 3, _pos.y + 1));
                        _List.Add(new IntVector2(_pos.x + 3, _pos.y - 1));
                        _List.Add(new IntVector2(_pos.x - 3, _pos.y + 1));
                        _List.Add(new IntVector2(_pos.x - 3, _pos.y - 1));
                        _List.Add(new IntVector2(_pos.x + 2, _pos.y + 2));
                        _List.Add(new IntVector2(_pos.x + 2, _pos.y - 2));
                        _List.Add(new IntVector2(_pos.x - 2, _pos.y + 2));
                        _List.Add(new IntVector2(_pos.x - 2, _pos.y - 2));
                        _List.Add(new IntVector2(_pos.x, _pos.y + 4));
                        _List.Add(new IntVector2(_pos.x, _pos.y - 4));
                        _List.Add(new IntVector2(_pos.x + 4, _pos.y));
                        _List.Add(new IntVector2(_pos.x - 4, _pos.y));

                        break;
                    }
                case 9:
                    {
                        // 9x9 block minus the centre: 80 tiles.
                        for (int _x = -4; _x < 5; ++_x)
                        {
                            for (int _y = -4; _y < 5; ++_y)
                            {
                                if (_x == 0 && _y == 0)
                                    continue;

                                _List.Add(new IntVector2(_pos.x + _x, _pos.y + _y));
                            }
                        }

                        break;
                    }

                case 10:
                    {
                        // Diamond of Manhattan radius 5, built ring by ring from the outside in;
                        // it continues the series of types 4, 6 and 8 and totals 4*(5+4+3+2+1) =
                        // 60 tiles.
                        int _size = 5;
                        for (int _rowCnt = _size; _rowCnt > 0; _rowCnt--)
                        {
                            // For ring r, _i walks x from r down to -r, and y = |r - |x|| equals r
                            // - |x| because |x| never exceeds r. Each x adds (x, +y), and also (x,
                            // -y) unless y is 0, giving 4r tiles per ring. For r = 2 this yields
                            // (2,0), (1,±1), (0,±2), (-1,±1) and (-2,0).
                            for (int _i = 0; _i < _rowCnt * 2 + 1; _i++)
                            {
                                int _tempX = _rowCnt - _i;
                                int _tempY = Mathf.Abs(_rowCnt - Mathf.Abs(_tempX));
                                _List.Add(new IntVector2(_pos.x + _tempX, _pos.y + _tempY));
                                if (_tempY == 0) continue;
                                _List.Add(new IntVector2(_pos.x + _tempX, _pos.y - _tempY));
                            }
                        }

                        break;
                    }
                case 11:
                    {
                        // 11x11 block minus the centre: 120 tiles.
                        for (int _x = -5; _x < 6; ++_x)
                        {
                            for (int _y = -5; _y < 6; ++_y)
                            {
                                if (_x == 0 && _y == 0)
                                    continue;

                                _List.Add(new IntVector2(_pos.x + _x, _pos.y + _y));
                            }
                        }

                        break;
                    }
                case 12:
                    {
                        // Same ring construction as type 10 with radius 6: 4*(6+5+4+3+2+1) = 84
                        // tiles.
                        int _size = 6;
                        for (int _rowCnt = _size; _rowCnt > 0; _rowCnt--)
                        {
                            for (int _i = 0; _i < _rowCnt * 2 + 1; _i++)
                            {
                                int _tempX = _rowCnt - _i;
                                int _tempY = Mathf.Abs(_rowCnt - Mathf.Abs(_tempX));
                                _List.Add(new IntVector2(_pos.x + _tempX, _pos.y + _tempY));
                                if (_tempY == 0) continue;
                                _List.Add(new IntVector2(_pos.x + _tempX, _pos.y - _tempY));
                            }
                        }

                        break;
                    }
                case 13:    //2타일거리 상하좌우
                    {

                        // Plus shape with arms of length 2 (i runs 1 to 2), 8 tiles. Types 14 to
                        // 17 repeat this with arm lengths 3 to 6, so each gives 4 times its arm
                        // length.
                        for (int i = 1; i < 3; i++)
                        {
                            _List.Add(new IntVector2(_pos.x, _pos.y + i));
                            _List.Add(new IntVector2(_pos.x, _pos.y - i));
                            _List.Add(new IntVector2(_pos.x + i, _pos.y));
                            _List.Add(new IntVector2(_pos.x - i, _pos.y));
                        }

                        break;
                    }
                case 14:    //3타일거리 상하좌우
                    {

                        for (int i = 1; i < 4; i++)
                        {
                            _List.Add(new IntVector2(_pos.x, _pos.y + i));
                            _List.Add(new IntVector2(_pos.x, _pos.y - i));
                            _List.Add(new IntVector2(_pos.x + i, _pos.y));
                            _List.Add(new IntVector2(_pos.x - i, _pos.y));
                        }

                        break;
                    }
                case 15:    //4타일거리 상하좌우
                    {

                        for (int i = 1; i < 5; i++)
                        {
                            _List.Add(new IntVector2(_pos.x, _pos.y + i));
                            _List.Add(new IntVector2(_pos.x, _pos.y - i));
                            _List.Add(new IntVector2(_pos.x + i, _pos.y));
                            _List.Add(new IntVector2(_pos.x - i, _pos.y));
                        }

                        break;
                    }
                case 16:    //5타일거리 상하좌우
                    {

                        for (int i = 1; i < 6; i++)
                        {
                            _List.Add(new IntVector2(_pos.x, _pos.y + i));
                            _List.Add(new IntVector2(_pos.x, _pos.y - i));
                            _List.Add(new IntVector2(_pos.x + i, _pos.y));
                            _List.Add(new IntVector2(_pos.x - i, _pos.y));
                        }

                        break;
                    }
                case 17:    //6타일거리 상하좌우
                    {

                        for (int i = 1; i < 7; i++)
                        {
                            _List.Add(new IntVector2(_pos.x, _pos.y + i));
                            _List.Add(new IntVector2(_pos.x, _pos.y - i));
                            _List.Add(new IntVector2(_pos.x + i, _pos.y));
                            _List.Add(new IntVector2(_pos.x - i, _pos.y));
                        }

                        break;
                    }
                case 18:    //X 타입 1타일
                    {

                        // The four diagonal neighbours only; type 33 produces the same tiles in a
                        // different order.
                        _List.Add(new IntVector2(_pos.x + 1, _pos.y + 1));
                        _List.Add(new IntVector2(_pos.x + 1, _pos.y - 1));
                        _List.Add(new IntVector2(_pos.x - 1, _pos.y + 1));
                        _List.Add(new IntVector2(_pos.x - 1, _pos.y - 1));

                        break;
                    }
                case 19:    //X 타입 2타일
                    {

                        // Diagonal X with arms of length 2, 8 tiles. Types 20 to 22 extend the
                        // arms to 3, 4 and 5, adding 4 tiles per step.
                        for (int i = 0; i < 2; i++)
                        {
                            int _value = i + 1;
                            _List.Add(new IntVector2(_pos.x + _value, _pos.y + _value));
                            _List.Add(new IntVector2(_pos.x + _value, _pos.y - _value));
                            _List.Add(new IntVector2(_pos.x - _value, _pos.y + _value));
                            _List.Add(new IntVector2(_pos.x - _value, _pos.y - _value));
                        }

                        break;
                    }
                case 20:    //X 타입 3타일
                    {

                        for (int i = 0; i < 3; i++)
                        {
                            int _value = i + 1;
                            _List.Add(new IntVector2(_pos.x + _value, _pos.y + _value));
                            _List.Add(new IntVector2(_pos.x + _value, _pos.y - _value));
                            _List.Add(new IntVector2(_pos.x - _value, _pos.y + _value));
                            _List.Add(new IntVector2(_pos.x - _value, _pos.y - _value));
                        }

                        break;
                    }
                case 21:    //X 타입 4타일
                    {

                        for (int i = 0; i < 4; i++)
                        {
                            int _value = i + 1;
                            _List.Add(new IntVector2(_pos.x + _value, _pos.y + _value));
                            _List.Add(new IntVector2(_pos.x + _value, _pos.y - _value));
                            _List.Add(new IntVector2(_pos.x - _value, _pos.y + _value));
                            _List.Add(new IntVector2(_pos.x - _value, _pos.y - _value));
                        }

                        break;
                    }
                case 22:    //X 타입 5타일
                    {

                        for (int i = 0; i < 5; i++)
                        {
                            int _value = i + 1;
                            _List.Add(new IntVector2(_pos.x + _value, _pos.y + _value));
                            _List.Add(new IntVector2(_pos.x + _value, _pos.y - _value));
                            _List.Add(new IntVector2(_pos.x - _value, _pos.y + _value));
                            _List.Add(new IntVector2(_pos.x - _value, _pos.y - _value));
                        }

                        break;
                    }
                case 31:
                    {
                        // Only the ring at Manhattan distance exactly 2, a hollow diamond of 8
                        // tiles: one pass of the type 10 ring loop with no inner rings.
                        int _size = 2;
                        for (int _i = 0; _i < _size * 2 + 1; _i++)
                        {
                            int _tempX = _size - _i;
                            int _tempY = Mathf.Abs(_size - Mathf.Abs(_tempX));
                            _List.Add(new IntVector2(_pos.x + _tempX, _pos.y + _tempY));
                            if (_tempY == 0) continue;
                            _List.Add(new IntVector2(_pos.x + _tempX, _pos.y - _tempY));
                        }
                        break;
                    }
                case 32:
                    {
                        {
                            // Rings at distance 3 and then 2, 12 + 8 = 20 tiles, leaving out
                            // distance 1 and the centre. The separate braces let both blocks reuse
                            // the _size name.
                            int _size = 3;
                            for (int _i = 0; _i < _size * 2 + 1; _i++)
                            {
                                int _tempX = _size - _i;
                                int _tempY = Mathf.Abs(_size - Mathf.Abs(_tempX));
                                _List.Add(new IntVector2(_pos.x + _tempX, _pos.y + _tempY));
                                if (_tempY == 0) continue;
                                _List.Add(new IntVector2(_pos.x + _tempX, _pos.y - _tempY));
                            }
                        }
                        {
                            int _size = 2;
                            for (int _i = 0; _i < _size * 2 + 1; _i++)
                            {
                                int _tempX = _size - _i;
                                int _tempY = Mathf.Abs(_size - Mathf.Abs(_tempX));
                                _List.Add(new IntVector2(_pos.x + _tempX, _pos.y + _tempY));
                                if (_tempY == 0) continue;
                                _List.Add(new IntVector2(_pos.x + _tempX, _pos.y - _tempY));
                            }
                        }
                        break;
                    }
                case 33:
                    {
                        _List.Add(new IntVector2(_pos.x - 1, _pos.y + 1));
                        _List.Add(new IntVector2(_pos.x - 1, _pos.y - 1));
                        _List.Add(new IntVector2(_pos.x + 1, _pos.y + 1));
                        _List.Add(new IntVector2(_pos.x + 1, _pos.y - 1));
                        break;
                    }
                case 34:
                    {
                        // Outline of the 5x5 square: the four corners are added first, then each
                        // edge is walked from one corner to the next. _cornerBase is the list
                        // length before the corners, which is 1 when the centre was added, so
                        // corners are read back from the correct indices.
                        int _cornerBase = _List.Count;
                        _List.Add(new IntVector2(_pos.x - 2, _pos.y - 2));
                        _List.Add(new IntVector2(_pos.x - 2, _pos.y + 2));
                        _List.Add(new IntVector2(_pos.x + 2, _pos.y + 2));
                        _List.Add(new IntVector2(_pos.x + 2, _pos.y - 2));

                        for (int i = 0, _max = 4; i < _max; ++i)
                        {
                            int _startInex = i;
                            int _endIndex = i + 1;
                            // Edge 3 closes the loop, from the fourth corner back to the first.
                            if (_startInex == 3) _endIndex = 0;

                            IntVector2 _endPoint = _List[_cornerBase + _endIndex];
                            IntVector2 _startPoint = _List[_cornerBase + _startInex];

                            bool _isEndPoint = true;
                            // Steps one tile at a time toward the end corner, on x while x differs
                            // and then on y; each edge here changes only one axis, so the path is
                            // straight. The end corner is not added again because it is already in
                            // the list. From (-2,-2) to (-2,2) this adds (-2,-1), (-2,0) and
                            // (-2,1), so four edges of 3 tiles plus 4 corners give 16 tiles.
                            while (_isEndPoint)
                            {
                                int _DiffX = _endPoint.x - _startPoint.x;
                                int _DiffY = _endPoint.y - _startPoint.y;

                                int _tempX = _startPoint.x;
                                int _tempY = _startPoint.y;

                                if (Mathf.Abs(_DiffX) > 0)
                                {
                                    if (_DiffX > 0) _tempX += 1;
                                    else _tempX -= 1;
                                }
                                else if (Mathf.Abs(_DiffY) > 0)
                                {
                                    if (_DiffY > 0) _tempY += 1;
                                    else _tempY -= 1;
                                }

                                _startPoint = new IntVector2(_tempX, _tempY);
                                if (_startPoint.x == _endPoint.x && _startPoint.y == _endPoint.y)
                                {
                                    _isEndPoint = false;
                                }
                                else {
                                    _List.Add(_startPoint);
                                }
                            }
                        }

                        break;
                    }
                case 35:
                    {
                        // Plus shape at distances 2 and 3 only, skipping the adjacent tiles: 8
                        // tiles.
                        _List.Add(new IntVector2(_pos.x + 2, _pos.y));
                        _List.Add(new IntVector2(_pos.x + 3, _pos.y));
                        _List.Add(new IntVector2(_pos.x - 2, _pos.y));
                        _List.Add(new IntVector2(_pos.x - 3, _pos.y));
                        _List.Add(new IntVector2(_pos.x, _pos.y + 2));
                        _List.Add(new IntVector2(_pos.x, _pos.y + 3));
                        _List.Add(new IntVector2(_pos.x, _pos.y - 2));
                        _List.Add(new IntVector2(_pos.x, _pos.y - 3));
                        break;
                    }
                case 36:
                    {
                        // Plus shape at distances 2 to 4, again skipping distance 1: 12 tiles.
                        _List.Add(new IntVector2(_pos.x + 2, _pos.y));
                        _List.Add(new IntVector2(_pos.x + 3, _pos.y));
                        _List.Add(new IntVector2(_pos.x + 4, _pos.y));
                        _List.Add(new IntVector2(_pos.x - 2, _pos.y));
                        _List.Add(new IntVector2(_pos.x - 3, _pos.y));
                        _List.Add(new IntVector2(_pos.x - 4, _pos.y));
                        _List.Add(new IntVector2(_pos.x, _pos.y + 2));
                        _List.Add(new IntVector2(_pos.x, _pos.y + 3));
                        _List.Add(new IntVector2(_pos.x, _pos.y + 4));
                        _List.Add(new IntVector2(_pos.x, _pos.y - 2));
                        _List.Add(new IntVector2(_pos.x, _pos.y - 3));
                        _List.Add(new IntVector2(_pos.x, _pos.y - 4));
                        break;
                    }
            }

            return _List;
        }
        // 아군 or 적군 표시
        public List<IntVector2> GetAttackArea(int _type, IntVector2 _pos, Character basicCha)
        {
            // Both lists are fetched on every call, including geometric types that never read
            // them.
            List<Character> ally = CharacterContainer.Instance.GetAllies(basicCha);
            List<Character> enemy = CharacterContainer.Instance.GetBattleEnemies(basicCha);
            return GetAttackArea(_type, _pos, ally, enemy);
        }

        /// <summary>
        /// Types 100, 99 and 1000 return the tiles of the listed characters in list order instead
        /// of a shape, and use _pos only for the 1000 filter. Tiles repeat if two characters report
        /// the same one. Every other type goes to the shape builder with the centre included, so
        /// type 3 gives 9 tiles here; types above 1000 lose 1000 there and still skip the centre.
        /// ally and enemy are read only for types 100, 99 and 1000.
        /// </summary>
        public List<IntVector2> GetAttackArea(int _type, IntVector2 _pos, List<Character> ally, List<Character> enemy)
        {
            if (_type == 100)
            {
                List<IntVector2> _list = new List<IntVector2>();
                for (int i = 0; i < ally.Count; ++i)
                {
                    _list.Add(ally[i]._tileIndex);
                }
                return _list;
            }
            else if (_type == 99)
            {
                List<IntVector2> _list = new List<IntVector2>();
                for (int i = 0; i < enemy.Count; ++i)
                {
                    _list.Add(enemy[i]._tileIndex);
                }
                return _list;
            }
            else if (_type == 1000)  // 자신 뺴고 아군
            {
                List<IntVector2> _list = new List<IntVector2>();
                for (int i = 0; i < ally.Count; ++i)
                {
                    // Skips every ally whose tile equals _pos under IntVector2 ==, not just the
                    // first one.
                    if (ally[i]._tileIndex == _pos) continue;
                    _list.Add(ally[i]._tileIndex);
                }
                return _list;
            }

            return GetAttackArea(_type, _pos, true);
        }
    }

}
