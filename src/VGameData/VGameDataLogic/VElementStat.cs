/*
 * Accumulates eight element-driven character stats. Each contribution is base plus (level − 1)
 * times factor. Clear zeroes the totals. The asset overload of Add resolves the stat code from the
 * asset's string ID through defElementStatType, then forwards to the numeric Add, which picks the
 * one field to increase. The static GetValue computes the same per-level amount without touching
 * any instance.
 */
using UnityEngine;

namespace VGameData
{
    public class VElementStat
    {
        public VElementStat()
        {
            Clear();
        }

        /// <summary>
        /// Starts from zero, so the totals hold only this one asset's contribution at the given
        /// level.
        /// </summary>
        public VElementStat(GameAsset.T_Character_Element _assetData, int _level)
        {
            Clear();
            Add(_assetData, _level);
        }

        public int     maxHP;
        public int     maxMP;
        public int     Atk;
        public int     Def;
        public int     Eva;
        public int     Acc;
        public int     MD;
        public int     Cri;

        public void Clear()
        {
            maxHP = 0;
            maxMP = 0;
            Atk   = 0;
            Def   = 0;
            Eva   = 0;
            Acc   = 0;
            MD    = 0;
            Cri   = 0;
        }

        /// <summary>
        /// Add Algorythm
        /// </summary>
        public bool Add(int _type, int _base, int _factor, int _level)
        {
            // Levels start at 1. Zero or negative levels add nothing and report false, so callers
            // can tell the stat was not applied.
            if (_level <= 0)
                return false;

            switch(_type)
            {
                // Level 1 adds the base alone. For example, base 10, factor 3 and level 4 add 10 +
                // 3 × 3 = 19. Repeated calls keep adding to the same field.
                case defElementStatType.MaxHP: maxHP += (_base + (_level - 1) * _factor); break;
                case defElementStatType.MaxMP: maxMP += (_base + (_level - 1) * _factor); break;
                case defElementStatType.ATK:   Atk   += (_base + (_level - 1) * _factor); break;
                case defElementStatType.DEF:   Def   += (_base + (_level - 1) * _factor); break;
                case defElementStatType.EVA:   Eva   += (_base + (_level - 1) * _factor); break;
                case defElementStatType.ACC:   Acc   += (_base + (_level - 1) * _factor); break;
                case defElementStatType.MD:    MD    += (_base + (_level - 1) * _factor); break;
                case defElementStatType.CRI:   Cri   += (_base + (_level - 1) * _factor); break;

                // None (0) or any unknown code leaves every field unchanged and returns false.
                default: return false;
            }

            return true;
        }

        /// <summary>
        /// Add Algorythm : Asset
        /// </summary>
        public bool Add(GameAsset.T_Character_Element _assetData, int _level)
        {
            if (_assetData == null) return false;
            int _type = defElementStatType.GetType(_assetData);
            return Add(_type, _assetData._effect_base, _assetData._effect_factor, _level);
        }

        public static int GetType(GameAsset.T_Character_Element _assetData)
        {
            int _type = defElementStatType.GetType(_assetData);
            return _type;
        }

        public static int GetValue(GameAsset.T_Character_Element _assetData, int _level)
        {
            int _value = 0;
            int _type  = defElementStatType.GetType(_assetData);
            // A null asset or an unrecognised string ID resolves to None, so the result is 0.
            if (_type == defElementStatType.None)
                return _value;
            // Unlike Add, there is no level check here, so level 0 gives base minus factor.
            _value = (_assetData._effect_base + (_level - 1) * _assetData._effect_factor);
            return _value;
        }
    }
}
