/*
 * Turns skill table rows into in-game effects. Active skills become SkillTrigger objects: a
 * turn-start event carries a rate condition, and a ChangeTile action puts a skill action and event
 * onto a randomly chosen tile of the character. Passive skills read level-scaled factor values
 * from VSkillManager (slot 1 or 2 of the skill) and add or assign them into either the unit's own
 * buffStat or the member pack that CharacterContainer returns for that unit. The CreateSkill
 * overloads and CreatePartySkill look up a factory by skillInfo._skill_option in a dictionary and
 * invoke it. Unknown options return null or do nothing.
 */
using Facebook.Unity;
using GameAsset;
using HFramework;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 스킬의 즉발, 패시브에 따라 나누었고, 넘겨받는 파라미터에 예외가 있습니다.
/// 즉발은 Player 컴포넌트를 기본으로 넘겨받고,
/// 이로인해 아군과 적을 찾을 때 CharacterContainer의 함수를 호출합니다.
/// 이 함수는 Player가 갖고 있는 phase별로 actionInfo를 참조하기 때문에
/// 항상 Player로 넘겨줘야 합니다.
/// ps. 전투 중이 아닐땐 값이 없어서 nullref가 발생합니다.
/// </summary>
public partial class SkillTriggerFactory : Singleton<SkillTriggerFactory>
{
    // Player 스크립트가 호출되는 것들
    public SkillTrigger J_COUNTER_UP(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        // Slot 1 is read as an integer and becomes the trigger rate passed to
        // MakeTileTriggerAtRate.
        var ratio = VGameData.VSkillManager.Instance.SkillFactorValue(charInfo.GetFieldUnitData(), skillInfo, skillLv, 1);
        var pct1 = VGameData.VSkillManager.Instance.SkillFactorValue(charInfo.GetFieldUnitData(), skillInfo, skillLv, 2);

        // A single PlayCounter instance is created here and captured by the hit callback below, so
        // every hit that fires this trigger applies the same action object.
        var action = new SkillTriggerSys.PlayCounter(charInfo, script_player);
        // The HitAt callback receives the uID, the attacker and the hit character. Only targetCha
        // is used, as both the effect target and the single entry of the target list.
        var myEvent = new SkillTriggerSys.HitAt((ushort uID, Character attacker, Character targetCha) =>
        {
            var targets = new List<Character>();
            targets.Add(targetCha);
            // action.Apply runs inside the completion callback, so the counter lands only after
            // the precasting effect for this skill and idx has finished.
            script_player.ShowPrecastingEffect(targetCha, targets, skillInfo.ID, idx, () =>
            {
                action.Apply(targetCha);
            });
        });

        // The resulting trigger fires on turn start with the ratio condition. When it does, it
        // changes tiles chosen by the lambda below so that they carry the counter action and the
        // HitAt event.
        var trigger = MakeTileTriggerAtRate(action, myEvent, skillInfo, script_player, charInfo, skillLv, idx, ratio, () =>
        {
            // The tile picker returns at most one random Battle_Attack tile. If the character has
            // none, it returns an empty list.
            return GetAttackTileRandomOne(charInfo);
        });

        return trigger;
    }


    //====================================================================   Passive
    /// <summary>
    /// 패시브 스킬 생성부
    /// </summary>
    public void P_REST_HP_MP_RECOVERY(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        // Both values are added rather than assigned, so applying this passive twice doubles the
        // resting regeneration. For example, slot values 5 and 3 applied twice give +10 HP and +6
        // MP.
        float hpBase = VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);
        float mpBase = VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 2);

        c.buffStat.Rest_HpRegen += hpBase;
        c.buffStat.Rest_MpRegen += mpBase;
    }

    // -----------------------------  Character Stat Related  ------------------------------  
    public void P_STR_UP(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        // Like most passives in this section, this adds the slot-1 value into the unit's own
        // buffStat, so repeated application stacks.
        c.buffStat.STR += VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);
    }
    public void P_AGI_UP(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        c.buffStat.AGI += VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);
    }
    public void P_INT_UP(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        c.buffStat.INT += VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);

    }
    public void P_ALL_STAT_UP(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        // Each delegated call reads slot 1 again, so the same value goes into STR, AGI and INT.
        P_STR_UP(c, skill, lv);
        P_AGI_UP(c, skill, lv);
        P_INT_UP(c, skill, lv);
    }

    public void P_ATK_UP_PCT(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        c.buffStat.Norm_ATK_Factor += VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);
    }
    public void P_DEF_UP_PCT(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        c.buffStat.Norm_DEF_Factor += VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);
    }
    public void P_CRI_UP(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        c.buffStat.CRI += VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);
    }
    public void P_EVA_UP(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        c.buffStat.EVA += VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);
    }
    public void P_EVA_RATE_UP(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        c.buffStat.EVA_Factor += VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);
    }
    public void P_ACC_UP(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        c.buffStat.ACC += VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);
    }
    public void P_MD_UP_PCT(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        c.buffStat.Skill_DEF_Factor += VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);
    }

    public void P_MAX_HP_UP(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        // The slot-1 value is assigned, not added, so the last call decides MAX_HP rather than
        // stacking with earlier values.
        c.buffStat.MAX_HP = VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);
    }
    public void P_MAX_HP_UP_ALL(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        float power = VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);

        // The bonus goes into the pack CharacterContainer returns for c instead of c.buffStat.
        // This group of methods affects whatever that pack feeds rather than the unit's own buff
        // stats.
        var pack = CharacterContainer.Instance.GetApplyMemberPack(c);
        pack.MAX_HP_RATE += power;
    }

    public void P_MAX_MP_UP(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        float power = VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);

        // MAX_MP is assigned, so a later call replaces the value instead of adding to it.
        c.buffStat.MAX_MP = power;
    }

    public void P_MAX_HP_EXP_UP(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        float hpPower = VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);
        // Slot 2 is read through the integer SkillFactorValue and widened to float before being
        // added to ExpGainRatio.
        float expGainPower = VGameData.VSkillManager.Instance.SkillFactorValue(c, skill, lv, 2);

        c.buffStat.MAX_HP = hpPower;
        c.buffStat.ExpGainRatio += expGainPower;
    }
    public void P_MAX_HP_EXP_UP_ALL(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        float hp = VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);
        float expGain = VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 2);

        var pack = CharacterContainer.Instance.GetApplyMemberPack(c);
        // MAX_HP in the pack is assigned while ExpGainRatio is accumulated, so only the experience
        // part stacks across calls.
        pack.MAX_HP = hp;
        pack.ExpGainRatio += expGain;
    }

    public void P_ACC_CRI_UP(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        float accPower = VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);
        float criPower = VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 2);

        c.buffStat.ACC += accPower;
        c.buffStat.CRI += criPower;
    }
    public void P_ACC_CRI_UP_ALL(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        float acc = VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);
        float cri = VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 2);

        var pack = CharacterContainer.Instance.GetApplyMemberPack(c);
        // Both accuracy and critical bonuses go to the shared pack, not to c.buffStat.
        pack.ACC += acc;
        pack.CRI += cri;
    }

    public void P_EXP_UP(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        float power = VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);
        c.buffStat.ExpGainRatio += power;
    }
    public void P_EXP_UP_ALL(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        float power = VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);

        var pack = CharacterContainer.Instance.GetApplyMemberPack(c);
        pack.ExpGainRatio += power;
    }
    public void P_RECOVER_VALUE_HP_UP(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        float power = VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);
        c.buffStat.HpRegenInc += power;
    }
    public void P_RECOVER_VALUE_HP_UP_BATTLE(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        float power = VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);

        var pack = CharacterContainer.Instance.GetApplyMemberPack(c);
        // This is the pack-level counterpart of P_RECOVER_VALUE_HP_UP, which writes the same kind
        // of value into c.buffStat instead.
        pack.HpRegenInc += power;
    }
    public void P_INCREASE_DAMAGE_MAGIC(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        float power = VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);

        var pack = CharacterContainer.Instance.GetApplyMemberPack(c);
        pack.Skill_ATK_Factor += power;
    }
    public void P_INCREASE_DAMAGE_MAGIC_USER(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        c.buffStat.Skill_ATK_Factor += VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);
    }
    public void P_REDUCE_MEELE(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        float power = VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);

        var pack = CharacterContainer.Instance.GetApplyMemberPack(c);
        // The melee reduction is stored as a defense factor in the pack.
        pack.MeleeDefFactor += power;
    }
    public void P_MD_DOWN_PCT(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        var rate = VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);

        var pack = CharacterContainer.Instance.GetApplyMemberPack(c);
        // Despite the name, this adds the slot-1 rate to Skill_DEF_Factor in the pack, the same
        // field P_MD_UP_PCT raises on the unit.
        pack.Skill_DEF_Factor += rate;
    }
    public void P_ATK_UP(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        float power = VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);

        var pack = CharacterContainer.Instance.GetApplyMemberPack(c);
        pack.Norm_ATK_Factor += power;
    }
    public void P_RANGE_ATK_UP(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        float power = VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);

        var pack = CharacterContainer.Instance.GetApplyMemberPack(c);
        pack.RangeDmgFactor += power;
    }
    public void P_MELEE_ATK_UP(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        c.buffStat.MeleeDmgFactor += VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);
    }

    public void P_STR_UP_AND_DEF_UP(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        // STR is raised first. GetSTR is then read, so any contribution of this bonus to GetSTR
        // also feeds the defense calculation below.
        c.buffStat.STR += VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);
        int def = 0;
        // Slot 2 is a percentage of current STR, truncated to int. For example, STR 157 with slot
        // 2 = 15 gives 157 * 0.15 = 23.55, so DEF rises by 23.
        def = (int)(c.GetSTR() * (VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 2) / 100f));
        c.buffStat.Norm_DEF += def;
    }
    public void P_ALL_STAT_UP_ATK_UP_BY_INT(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        c.buffStat.STR += VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);
        c.buffStat.AGI += VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);
        c.buffStat.INT += VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);

        // Unlike the similar methods, the INT-based attack is not truncated. For example, INT 120
        // with slot 2 = 25 adds 30.0 to Norm_ATK.
        c.buffStat.Norm_ATK += (c.GetINT() * (VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 2) / 100f));
    }

    public void P_ATK_UP_BY_EQUIP(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        // Monster units get no bonus from this passive.
        if (c is VGameData.VMonsterUnit) return;

        var player = c as VGameData.VPlayerUnit;
        var weapon = player.m_Equip.GetATK();
        // Slot 1 is a percentage of equipment ATK. For example, weapon ATK 200 and slot 1 = 15
        // gives 200 * 0.15 = 30 extra Norm_ATK.
        float atk = weapon * (VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1) / 100f);

        c.buffStat.Norm_ATK += atk;
    }
    public void P_ATK_UP_BY_DEF_DOWN(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        // Slot 1 is subtracted from the unit's own defense factor, while the slot-2 attack gain
        // goes into the member pack, so the cost and the benefit land in different places.
        c.buffStat.Norm_DEF_Factor -= VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);

        float power = VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 2);

        var pack = CharacterContainer.Instance.GetApplyMemberPack(c);
        pack.Norm_ATK += power;
    }
    public void P_EVA_UP_BY_STR(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        // The STR bonus here comes from the integer SkillFactorValue, while slot 2 is read as
        // float for the percentage.
        c.buffStat.STR += VGameData.VSkillManager.Instance.SkillFactorValue(c, skill, lv, 1);
        // Truncation example: STR 83 with slot 2 = 10 gives 8.3, so EVA rises by 8.
        int eva = (int)(c.GetSTR() * (VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 2) / 100f));
        c.buffStat.EVA += eva;
    }

    public void P_MAX_HP_AND_EXP_UP(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        // Slot 1 is read as int and assigned to MAX_HP, replacing any earlier value rather than
        // adding to it.
        int hp = VGameData.VSkillManager.Instance.SkillFactorValue(c, skill, lv, 1);
        c.buffStat.MAX_HP = hp;

        float exp = VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 2);
        c.buffStat.ExpGainRatio += exp;
    }
    public void P_REDUCE_ATK_DAMAGE(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        c.buffStat.NormDecFactor += VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);
    }
    public void P_REDUCE_MAGIC_DAMAGE(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        c.buffStat.SkillDmgDecFactor += VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);
    }
    public void P_INT_UP_AND_ATK_UP_BY_INT(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        c.buffStat.INT += VGameData.VSkillManager.Instance.SkillFactorValue(c, skill, lv, 1);
        // Same order as the STR variants: INT is increased first, then GetINT is multiplied by
        // slot 2 percent and truncated. For example, INT 99 at 12 gives 11.88, so Norm_ATK rises
        // by 11.
        int atk = (int)(c.GetINT() * (VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 2) / 100f));
        c.buffStat.Norm_ATK += atk;
    }
    public void P_CRI_DAMAGE_UP(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        c.buffStat.CRI_DMG += VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);
    }
    public void P_CRI_AND_EVA_UP(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        c.buffStat.CRI_Factor += VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);
        // Slot 1 is added to both the critical and evasion factors, so the two rise by the same
        // amount.
        c.buffStat.EVA_Factor += VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);
    }
    public void P_MAX_HP_AND_GOLD_UP(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        float hp = VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);
        // The gold ratio is read as int from slot 2 and added to the pack's GoldGainRatio, while
        // HP is accumulated as float.
        int gold = VGameData.VSkillManager.Instance.SkillFactorValue(c, skill, lv, 2);

        var pack = CharacterContainer.Instance.GetApplyMemberPack(c);
        pack.MAX_HP += hp;
        pack.GoldGainRatio += gold;
    }

    public void P_ALL_STAT_UP_AND_GOLD_UP(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        // Slot 1 goes to all three stats through P_ALL_STAT_UP, and slot 2 goes to the unit's own
        // gold ratio, unlike P_MAX_HP_AND_GOLD_UP which uses the pack.
        P_ALL_STAT_UP(c, skill, lv);
        c.buffStat.GoldGainRatio += VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 2);
    }

    public void P_INT_UP_AND_DEF_UP_BY_INT(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        c.buffStat.INT += VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);
        // GetINT is read after the INT bonus. For example, INT 140 with slot 2 = 20 adds 28 to
        // Norm_DEF.
        int def = (int)(c.GetINT() * (VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 2) / 100f));
        c.buffStat.Norm_DEF += def;
    }
    public void P_MAX_HP_UP_AND_MAX_MP_UP(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        float allyHp = VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);
        // Both maximums are assigned rather than added, so repeated calls do not stack.
        c.buffStat.MAX_HP = allyHp;
        float allyMp = VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 2);
        c.buffStat.MAX_MP = allyMp;
    }

    public void P_TURN_DOWN_PERMANENT(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        // This writes the same SkillTurnDec field as P_TURN_DOWN_PASSIVE, so the two stack when
        // both are applied.
        c.buffStat.SkillTurnDec += VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);
    }

    public void P_REDUCE_ALL_DAMAGE(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        c.buffStat.DamageDecFactor += VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);
    }

    public void P_CRI_UP_AND_CRI_DAMAGE_UP(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        float cri = VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);
        float criDmg = VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 2);

        var pack = CharacterContainer.Instance.GetApplyMemberPack(c);
        // Both values go to the pack: critical through CRI_Factor (not CRI) and critical damage
        // through CRI_DMG.
        pack.CRI_Factor += cri;
        pack.CRI_DMG += criDmg;
    }

    public void P_INCREASE_BOSS_DAMAGE(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        c.buffStat.BossDmgIncFactor += VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);
    }
    public void P_TURN_DOWN_PASSIVE(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        c.buffStat.SkillTurnDec += VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);
    }
    public void P_COUNTER_UP(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        c.buffStat.CounterRatio += VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);
    }
    public void J_COUNTER_UP(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        // This overload shares its name with the active J_COUNTER_UP above. The parameter types
        // select it, and it has the same effect as P_COUNTER_UP.
        c.buffStat.CounterRatio += VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);
    }
    public void P_HP_KILL_RECOVERY(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        c.buffStat.KillRegenHp += VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);
    }
    public void P_MP_KILL_RECOVERY(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        c.buffStat.KillRegenMp += VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);
    }
    public void P_HP_END_RECOVERY(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        c.buffStat.EndRegenHp += VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);
    }
    public void P_MP_END_RECOVERY(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        c.buffStat.EndRegenMp += VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);
    }
    public void P_INCREASE_PVE_DAMAGE(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        c.buffStat.PVE_DmgFactor += VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);
    }
    public void P_INCREASE_PVP_DAMAGE(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        c.buffStat.PVP_DmgFactor += VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);
    }
    public void P_INCREASE_ATK_DAMAGE(VGameData.VIFieldUnit c, T_Skill_Info skill, int lv)
    {
        float power = VGameData.VSkillManager.Instance.SkillFactorValueFloat(c, skill, lv, 1);
        
        var pack = CharacterContainer.Instance.GetApplyMemberPack(c);
        pack.Norm_ATK_Factor += power;
    }

    //====================================================================   Trigger
    /// <summary>
    /// 호출할 스킬 트리거 인스턴스를 생성하는 부분.
    /// </summary>
    public SkillTrigger CreateSkill(T_Skill_Info skillInfo, Character charInfo, int skillLv, int idx, Player script_player)
    {
        // The getters wrap CharacterContainer methods as delegates, so targets are resolved
        // whenever a trigger calls them, not at creation time.
        var allyGetter = new SkillTrigger.TargetGetter(CharacterContainer.Instance.GetAllies);
        var enemyGetter = new SkillTrigger.TargetGetter(CharacterContainer.Instance.GetBattleEnemies);

        // Options with no registered active factory fall through and return null, so callers must
        // handle a missing trigger.
        if (triggerFacDic.ContainsKey(skillInfo._skill_option))
        {
			// Arguments are forwarded in the factory delegate's order, with Player second. Per the
			// class summary, the Player is needed for ally and enemy lookups in battle.
			return triggerFacDic[skillInfo._skill_option](skillInfo, script_player, charInfo, skillLv, idx, allyGetter, enemyGetter);
        }

        return null;
    }

    public void CreateSkill(T_Skill_Info skillInfo, VGameData.VIFieldUnit fieldUnit, int skillLv)
    {
        // An option with no passive entry is ignored without error.
        if (passiveFacDic.ContainsKey(skillInfo._skill_option))
            passiveFacDic[skillInfo._skill_option].Invoke(fieldUnit, skillInfo, skillLv);
    }
    public void CreatePartySkill(T_Skill_Info skillInfo, VGameData.VIFieldUnit fieldUnit, int skillLv)
    {
        // Party passives use a separate dictionary from passiveFacDic, so the same option can map
        // to different effects in each.
        if (partyPassiveFacDic.ContainsKey(skillInfo._skill_option))
            partyPassiveFacDic[skillInfo._skill_option].Invoke(fieldUnit, skillInfo, skillLv);
    }
    //------------------------

    private List<ActionTile> GetAttackTileRandomOne(Character charInfo)
    {
        List<ActionTile> targetTiles = charInfo.behaviourTile.FindAll(m => m.Type == ActionTile.TileType.Battle_Attack);

        List<ActionTile> randomTiles = new List<ActionTile>();

        if (targetTiles != null && targetTiles.Count > 0)
        {
            // Random.Range with int arguments excludes the maximum, so with 3 candidate tiles the
            // index is 0, 1 or 2.
            ActionTile oneTile = targetTiles[UnityEngine.Random.Range(0, targetTiles.Count)];
            randomTiles.Add(oneTile);
        }
        // This logs the result count on every call, including 0 when no attack tile exists.
        UnityEngine.Debug.Log("Find tile count :" + randomTiles.Count);
        return randomTiles;
    }
    private List<ActionTile> GetMoveTileRandomOne(Character charInfo)
    {
        // This is the move-tile counterpart of the method above. It returns an empty list when
        // there is no Battle_Move tile.
        List<ActionTile> targetTiles = charInfo.behaviourTile.FindAll(m => m.Type == ActionTile.TileType.Battle_Move);

        List<ActionTile> randomTiles = new List<ActionTile>();

        if (targetTiles != null && targetTiles.Count > 0)
        {
            ActionTile oneTile = targetTiles[UnityEngine.Random.Range(0, targetTiles.Count)];
            randomTiles.Add(oneTile);
        }
        
        return randomTiles;
    }
    private List<ActionTile> GetMoveTileRandomOneInnerDist(Character charInfo,int dist)
    {
        // The distance check is inclusive and also admits Regenerate tiles. For example, dist 0
        // allows only move or regenerate tiles at the character's own tile index.
        List<ActionTile> targetTiles = charInfo.behaviourTile.FindAll(m => (m.Type == ActionTile.TileType.Battle_Move || m.Type == ActionTile.TileType.Regenerate)&& IntVector2.Distance(m.tileIndex,charInfo._tileIndex) <= dist);

        List<ActionTile> randomTiles = new List<ActionTile>();

        if (targetTiles != null && targetTiles.Count > 0)
        {
            ActionTile oneTile = targetTiles[UnityEngine.Random.Range(0, targetTiles.Count)];
            randomTiles.Add(oneTile);
        }

        return randomTiles;
    }
    private SkillTrigger MakeTileTriggerAtRate(SkillTriggerSys.Action tileOnAction, SkillTriggerSys.TriggerEvent specifyEvent, T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, int ratio, SkillTriggerSys.ChangeTile.ChangeTileLogicAction _changeTileLogic)
    {
        // The trigger is created through NewTrigger with the final flag false. Everything after
        // this configures that one instance.
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx, false);

        // The turn-start event is bound to the trigger's ActTriggerOwner.
        SkillTriggerSys.CountTurnStartAt turnEvent = new SkillTriggerSys.CountTurnStartAt(trigger.ActTriggerOwner);

        SkillTriggerSys.TriggerCondition spinRate = new SkillTriggerSys.TriggerCondition(ratio, skillInfo);
        // In this variant the rate condition is attached directly to the turn event before it
        // becomes trigger.when.
        turnEvent.condition = spinRate;

        trigger.when = turnEvent;

        SkillTriggerSys.ChangeTile makeDebuffTile = new SkillTriggerSys.ChangeTile(charInfo, script_player, tileOnAction, specifyEvent, _changeTileLogic);
        // ChangeTile bundles the tile action, the per-tile event and the tile-choosing logic. It
        // is the trigger's action when the turn event passes.
        trigger.AddAction(makeDebuffTile);
        // SetEvent is called only after when and the ChangeTile action are in place.
        trigger.SetEvent();
        // The character keeps a single tileMakeTrigger, so creating another tile trigger for the
        // same character replaces this reference.
        charInfo.tileMakeTrigger = trigger;
        return trigger;
    }
    private SkillTrigger MakeTileTriggerAtPrecalc(SkillTriggerSys.Action tileOnAction, SkillTriggerSys.TriggerEvent specifyEvent, T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, int ratio, SkillTriggerSys.OneCharTriggerEvent.PreCalcFunc _preCalc, SkillTriggerSys.ChangeTile.ChangeTileLogicAction _changeTileLogic)
    {
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx, false);

        // 턴시작시 일정확률로 발동
        SkillTriggerSys.CountTurnStartAt turnEvent = new SkillTriggerSys.CountTurnStartAt(trigger.ActTriggerOwner);
        // Unlike MakeTileTriggerAtRate, this variant attaches a precalculation function to the
        // turn event.
        turnEvent.preCalcFunc = _preCalc;
        trigger.when = turnEvent;
        
        SkillTriggerSys.TriggerCondition spinRate = new SkillTriggerSys.TriggerCondition(ratio, skillInfo);
        // Here the condition is set through GetEvent(0) after when is assigned, rather than on
        // turnEvent directly.
        trigger.GetEvent(0).condition = spinRate;
        SkillTriggerSys.ChangeTile makeDebuffTile = new SkillTriggerSys.ChangeTile(charInfo, script_player, tileOnAction, specifyEvent, _changeTileLogic);
        trigger.AddAction(makeDebuffTile);
        trigger.SetEvent();

        // As in the rate variant, the new trigger overwrites charInfo.tileMakeTrigger.
        charInfo.tileMakeTrigger = trigger;
        return trigger;
    }
}
