/*
 * Stateless combat and stat formulas: each method reads its tuning factors and clamp bounds from
 * VGConfig on every call, then returns an integer. Max HP and MP scale a base value by level and
 * add a stat bonus. The three damage methods cut the attack by a defense ratio capped at a
 * configured maximum. Critical and accuracy rates are percentages clamped to a configured range.
 */
using UnityEngine;
using HFramework;
using VGameData;

public class FORMULA
{
    /// <summary>
    /// With HP_Job_factor 0.1 and HP_STR_factor 1, base 100 at level 3 gives 100 * (1 + 2 * 0.1) =
    /// 120, and strength 20 adds 20 for 140.
    /// </summary>
    public static int MaxHP_Unit(int _baseHP, int _charLV, int _charStr)
    {
        float factor_HP_Job = VGConfig.Instance.Get("HP_Job_factor", 1f).ToFloat();
        float factor_HP_Str = VGConfig.Instance.Get("HP_STR_factor", 1f).ToFloat();

        return (int)((_baseHP * (1 + (_charLV - 1) * factor_HP_Job))) + (int)((_charStr * factor_HP_Str));
    }

    public static int MaxMP_Unit(int _baseMP, int _charLV, int _charInt)
    {
        float factor_MP_Job = VGConfig.Instance.Get("MP_Job_factor", 1f).ToFloat();
        float factor_MP_Int = VGConfig.Instance.Get("MP_INT_factor", 1f).ToFloat();

        return (int)((_baseMP * (1 + (_charLV - 1) * factor_MP_Job))) + (int)((_charInt * factor_MP_Int));
    }

    /// <summary>
    /// Defense over attack is the share of damage removed, capped at ATK_DEF_max. Attack 100
    /// against defense 30 yields 70, while defense 80 is capped at 0.5 and yields 50. Mathf.Max
    /// keeps normal attack damage at 1 or more.
    /// </summary>
    public static int get_ATK_Damage(int _atkValue, int _defValue)
    {
        float maxDefRate = VGConfig.Instance.Get("ATK_DEF_max", 0.5f).ToFloat();

        float rate = (float)_defValue / _atkValue;
        if (rate > maxDefRate)
        {
            rate = maxDefRate;
        }

        int damage = Mathf.Max(1, (int)(_atkValue * (1 - rate)));
        if (damage < 0)
        {
            damage = 0;
        }

        return damage;
    }

    /// <summary>
    /// Both skill damage methods use the same capped-ratio rule but have no floor of 1, so a tiny
    /// attack can round down to 0.
    /// </summary>
    public static int get_Skill_Magic_Damage(int _skillATK, int _magicDef)
    {
        float maxDefRate = VGConfig.Instance.Get("skillATK_magicDEF_max", 0.5f).ToFloat();

        float rate = (float)_magicDef / _skillATK;
        if (rate > maxDefRate)
        {
            rate = maxDefRate;
        }

        int damage = (int)(_skillATK * (1 - rate));
        if (damage < 0)
        {
            damage = 0;
        }

        return damage;
    }

    public static int get_Skill_Attack_Damage(int _skillATK, int _defValue)
    {
        float maxDefRate = VGConfig.Instance.Get("skillATK_DEF_max", 0.5f).ToFloat();

        float rate = (float)_defValue / _skillATK;
        if (rate > maxDefRate)
        {
            rate = maxDefRate;
        }

        int damage = (int)(_skillATK * (1 - rate));
        if (damage < 0)
        {
            damage = 0;
        }

        return damage;
    }

    public static int get_Critical_Rate(int _atkCritical, int _defLevel)
    {
        float maxCriRate = VGConfig.Instance.Get("CRI_rate_factor", 10f).ToFloat();

        int minCritical = VGConfig.Instance.Get("Min_Critical_Rate", 0).ToInt();
        int maxCritical = VGConfig.Instance.Get("Max_Critical_Rate", 50).ToInt();

        // The factor is a float, so this is float division. Critical 50 against defense level 5
        // with factor 10 gives 50 / 150 * 100 = 33 before clamping.
        int _cri = (int)(_atkCritical / (_atkCritical + (5 + _defLevel) * maxCriRate) * 100);

        int cri = _cri;
        if (cri < minCritical)
        {
            cri = minCritical;
        }
        else if (cri > maxCritical)
        {
            cri = maxCritical;
        }
        return cri;
    }

    public static int get_Accuracy_Rate(int _atkAccuracy, int _defEvasion)
    {
        float maxHitRate = VGConfig.Instance.Get("AC_rate_factor", 2f).ToFloat();

        int minAccuracy = VGConfig.Instance.Get("final_AC_rate_min", 20).ToInt();
        int maxAccuracy = VGConfig.Instance.Get("final_AC_rate_max", 80).ToInt();

        // Attack 10 against evasion 90 with factor 2 gives 0.1 * 2 * 100 = 20. Equal values give
        // 100, which is clamped to 80.
        int _ac = (int)(((float)_atkAccuracy) / (_atkAccuracy + _defEvasion) * maxHitRate * 100);

        int ac = _ac;
        if (ac < minAccuracy)
        {
            ac = minAccuracy;
        }
        else if (ac > maxAccuracy)
        {
            ac = maxAccuracy;
        }

        return ac;
    }
}
