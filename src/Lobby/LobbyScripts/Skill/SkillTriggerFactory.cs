/*
 * Builds one SkillTrigger per passive skill keyword for battle, from the skill's table row,
 * player, owning character, level, index and two target getters. Every method follows the same
 * sequence: NewTrigger creates the trigger with its arg_1 and arg_2, `when` sets the firing event,
 * actions are attached with AddAction, and SetEvent is called before the trigger is returned.
 * Several events carry a preCalcFunc that runs when the event fires and returns whether the
 * trigger goes on. Some of these write freshly computed numbers into actions they reach by
 * position in trigger.act, so the order of AddAction calls is part of their contract. Some
 * triggers also replace targetGetter with a closure that scans tiles or filters an ally list each
 * time it is asked.
 */
using System.Collections.Generic;
using HFramework;
using UnityEngine;
using GameAsset;
using Random = UnityEngine.Random;
using VGameData;

public partial class SkillTriggerFactory : Singleton<SkillTriggerFactory>
{
    //-----------------------------------------------
    // ALL_KILL_RECOVERY_PCT
    // 자동격파 회복
    // 처치시 피아식별 없이 range안에 있는 모든 아군의 HP,MP 를 N% 회복
    //-----------------------------------------------
    public SkillTrigger ALL_KILL_RECOVERY_PCT(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        //트리거 생성
        SkillTrigger newTrigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);

        //트리거 타겟 처치대상으로
        newTrigger.when = new SkillTriggerSys.KillAt(newTrigger.ActTriggerGetingTarget);
        // The KillAt is built with ActTriggerGetingTarget, so the recovery goes to whatever
        // allyGetter returns. ALL_RECOVERY at the end of the class uses ActTriggerOwner with no
        // getter for the same pair of actions.
        newTrigger.targetGetter = allyGetter;

        //HP, MP 회복 액션 추가
        SkillTriggerSys.HpRegen hpRegenAction = new SkillTriggerSys.HpRegen(charInfo, newTrigger.arg_1, true);
        // Both regens treat arg_1 as a percentage. The HpRegen gets that through the third
        // constructor argument, and the MpRegen gets isPercent and regenValue set as fields after
        // construction.
        SkillTriggerSys.MpRegen mpRegenAction = new SkillTriggerSys.MpRegen(charInfo);
        mpRegenAction.isPercent = true;
        mpRegenAction.regenValue = newTrigger.arg_1;
        // Both actions run on the same firing, in the order added: HP first, then MP.
        newTrigger.AddAction(hpRegenAction);
        newTrigger.AddAction(mpRegenAction);

        //스킬스크립트 내용 설정
        newTrigger.SetEvent();

        return newTrigger;
    }

    //-----------------------------------------------
    // ATK_UP_BY_TURN
    // 집중사격
    // 턴시작시 공격력 상승, 누적 상승치가 최대치에 도달할 때까지
    //-----------------------------------------------
    public SkillTrigger ATK_UP_BY_TURN(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        //트리거 생성
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);
        //발동조건 TurnStart로 설정
        SkillTriggerSys.TurnStartAt turnStart = new SkillTriggerSys.TurnStartAt(trigger.ActTriggerOwner);
        // Runs at each turn start before the buff is cast. It sums the ATK values of the owner's
        // ATK buffs whose ID equals this trigger's ID, which are the stacks this skill has already
        // applied, and returns false once that sum reaches arg_2. Example with arg_1 = 5 and arg_2
        // = 20: turns 1 to 4 see sums 0, 5, 10 and 15 and each add a stack; turn 5 sees 20 >= 20
        // and stops.
        turnStart.preCalcFunc = (cha) =>
        {
            List<BuffElement> atkBuffs = trigger.triggerOwner.GetBuffs<ATKComp>();

            float eqCount = 0;
            for (int i = 0; i < atkBuffs.Count; i++)
            {
                // Null entries are skipped, and only buffs carrying this trigger's ID are counted,
                // so ATK buffs from other sources do not use up this cap.
                if (atkBuffs[i] != null && atkBuffs[i].ID == trigger.GetID)
                {
                    eqCount += atkBuffs[i].GetApplyComp<ATKComp>().Value;
                }
            }

            //이미 증가한 수치가 최대치를 넘지 않을 때만 지속
            if (eqCount >= trigger.arg_2)
            {
                return false;
            }
            return true;
        };

        trigger.when = turnStart;

        //행동 토글  => 공격력증감 버프 부여
        SkillTriggerSys.CastAtkBuff btl_cast_buff = new SkillTriggerSys.CastAtkBuff(charInfo, false);
        // arg_1 is the per-turn percentage. An IMMUTABLE lifetime together with isOverlap keeps
        // each turn's buff in place as its own stack, and the preCalcFunc above counts those
        // stacks.
        btl_cast_buff.val = trigger.arg_1;
        btl_cast_buff.lifeTime = BuffElement.IMMUTABLE;
        btl_cast_buff.isPercent = true;
        btl_cast_buff.isOverlap = true;


        trigger.AddAction(btl_cast_buff);

        //실제 트리거로 설정
        trigger.SetEvent();
        return trigger;
    }


    //-----------------------------------------------
    // ATK_ACC_DOWN
    // 명중감소
    // 공격시 명중 감소
    //-----------------------------------------------
    public SkillTrigger ATK_ACC_DOWN(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);
        // AttackAt with ActTriggerTarget sends the debuff to the attacked character rather than
        // the attacker.
        trigger.when = new SkillTriggerSys.AttackAt(trigger.ActTriggerTarget);
        // GetEvent(0) is the AttackAt just assigned. Its condition is a TriggerCondition built
        // from arg_1 and the skill info, which decides on each attack whether the actions go
        // ahead.
        trigger.GetEvent(0).condition
            = new SkillTriggerSys.TriggerCondition(trigger.arg_1, skillInfo);

        SkillTriggerSys.CastAccBuff action = new SkillTriggerSys.CastAccBuff(charInfo);
        action.isDebuff = true;
        // The accuracy debuff uses arg_2 as its size and lasts two via lifeTurn, so arg_1 and
        // arg_2 play separate roles in this skill.
        action.lifeTurn = 2;
        action.val = trigger.arg_2;
        trigger.AddAction(action);
        trigger.SetEvent();

        return trigger;
    }


    //-----------------------------------------------
    // DAMAGE_MAGIC_BY_EVA
    // 회피 대미지
    // 회피시 공격자에게 마법 대미지
    //-----------------------------------------------
    public SkillTrigger DAMAGE_MAGIC_BY_EVA(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);
        // Fires when the owner evades. The targets come from the targetGetter assigned further
        // down, not from the two getters passed in.
        trigger.when = new SkillTriggerSys.EvadeAt(trigger.ActTriggerGetingTarget);
        int skill_idx = GetSkillindex(charInfo, skillInfo.ID);
        // skill_idx is looked up from the owner and the skill ID, and it tells DealMagic which of
        // the owner's skills to deal.
        SkillTriggerSys.DealMagic hitAciton =
            new SkillTriggerSys.DealMagic(trigger.triggerOwner, script_player, skill_idx);

        // The DealMagic is wrapped in a ReservationAction instead of being added directly. The
        // wrapper's targetList is filled by the targetGetter below each time targets are resolved.
        SkillTriggerSys.ReservationAction customAction =
            new SkillTriggerSys.ReservationAction(trigger.triggerOwner, script_player, hitAciton);

        trigger.AddAction(customAction);
        trigger.SetEvent();

        // On each resolution, this walks the tiles of the skill's _skill_range area around the
        // owner's current tile and collects the battle enemy on each tile. Tiles where
        // GetBattleEnemy returns null, such as empty tiles, are skipped.
        trigger.targetGetter = (calcCha) =>
        {
            Debug.Log("Evasion at target getting start---!!");

            List<Character> targets = new List<Character>();

            List<IntVector2> attackArea =
                VSkillManager.Instance.GetAttackArea(skillInfo._skill_range, charInfo._tileIndex, charInfo);

            for (int ii = 0; ii < attackArea.Count; ii++)
            {
                Character curC = CharacterContainer.Instance.GetBattleEnemy(charInfo, attackArea[ii]);
                if (curC == null) continue;
                targets.Add(curC);
            }

            // Each ReservationAction in act receives its own copy of the list, so later changes to
            // the returned list do not change what the reserved magic hits.
            for (int i = 0; i < trigger.act.Count; i++)
            {
                if (trigger.act[i] as SkillTriggerSys.ReservationAction is SkillTriggerSys.ReservationAction)
                {
                    SkillTriggerSys.ReservationAction acCast =
                        trigger.act[i] as SkillTriggerSys.ReservationAction;
                    acCast.targetList = new List<Character>(targets);
                }
            }

            return targets;
        };

        return trigger;
    }


    //-----------------------------------------------
    // CHARM_BY_SHOT
    // 피격혼란
    // 공격받을경우 혼란 상태이상 부여
    //-----------------------------------------------
    public SkillTrigger CHARM_BY_SHOT(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);
        // HitAt fires when the owner is hit. ActTriggerLeftTarget selects who receives the charm.
        trigger.when = new SkillTriggerSys.HitAt(trigger.ActTriggerLeftTarget);

        // Gated the same way as ATK_ACC_DOWN, with a TriggerCondition built from arg_1 and the
        // skill info on the first event.
        trigger.GetEvent(0).condition =
            new SkillTriggerSys.TriggerCondition(trigger.arg_1, skillInfo);


        SkillTriggerSys.CastCharm castCharm = new SkillTriggerSys.CastCharm(charInfo);
        // The charm needs no value. Only its lifeTime of 2 is set.
        castCharm.lifeTime = 2;
        trigger.AddAction(castCharm);
        trigger.SetEvent();

        return trigger;
    }


    //-----------------------------------------------
    // ATK_ADD_PCT
    // 처형
    // 공격시 대상의 HP에 %만큼 마법 대미지
    //-----------------------------------------------
    public SkillTrigger ATK_ADD_PCT(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);
        SkillTriggerSys.AttackAt attackAt = new SkillTriggerSys.AttackAt(trigger.ActTriggerHitTarget);
        // On each attack, this takes arg_1 percent of the target's current HP, not its max HP, and
        // writes it into the DealMagicVal before that action runs. Example: target HP 850 with
        // arg_1 = 10 gives (int)(850 * 0.1) = 85. The fraction is truncated, so a 9 HP target at
        // 10% gets val 0.
        attackAt.preCalcFunc = (attacker, eventChar) =>
        {
            int pct = (int)((float)eventChar.GetHP() * (trigger.arg_1 / 100f));
            // The cast depends on the DealMagicVal added below being the only action, and
            // therefore act[0].
            SkillTriggerSys.DealMagicVal dg = (SkillTriggerSys.DealMagicVal)trigger.act[0];
            dg.val = pct;
            // Returns true on every path, so this check only sets the damage and never blocks the
            // trigger.
            return true;
        };
        trigger.when = attackAt;
        int skill_idx = GetSkillindex(charInfo, skillInfo.ID);
        SkillTriggerSys.DealMagicVal hitAciton =
            new SkillTriggerSys.DealMagicVal(charInfo, script_player, skill_idx);
        trigger.AddAction(hitAciton);
        trigger.SetEvent();
        return trigger;
    }



    //-----------------------------------------------  
    // THORNS
    // 반격.
    // 공격받을때  피해의 N%를 공격자에게 되돌림(진짜 대미지)
    //-----------------------------------------------
    public SkillTrigger THORNS(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);

        //공격시 발동
        SkillTriggerSys.HitCalcAt hitCalcAt = new SkillTriggerSys.HitCalcAt(trigger.ActTriggerHitTarget);
        // The damage under calculation, dmgVal, is scaled by arg_1 percent and stored in the
        // DealTrueDmgVal at act[0]. The trigger stops if either the attacker or the second
        // character is no longer alive.
        hitCalcAt.preCalcFunc = (attackCha, ch2, dmgVal) =>
        {
            if (attackCha.IsLive == false || ch2.IsLive == false) return false;

            int val = (int)(dmgVal * (trigger.arg_1 / 100f));
            // The clamp means each hit reflects at least 1. With arg_1 = 10, dmgVal 37 gives 3,
            // while dmgVal 5 gives (int)0.5 = 0, which is raised to 1.
            val = Mathf.Max(val, 1);
            SkillTriggerSys.DealTrueDmgVal td = (SkillTriggerSys.DealTrueDmgVal)trigger.act[0];
            td.val = val;
            return true;
        };

        trigger.when = hitCalcAt;

        int skill_idx = GetSkillindex(charInfo, skillInfo.ID);
        SkillTriggerSys.DealTrueDmgVal hitAciton =
            new SkillTriggerSys.DealTrueDmgVal(charInfo, script_player, skill_idx);

        // This must stay the first action, because the preCalcFunc casts act[0].
        trigger.AddAction(hitAciton);
        trigger.SetEvent();
        return trigger;

    }


    //-----------------------------------------------
    // REDUCE_MEELE_AND_ATK_DOWN_BY_SHOT_2
    // 접근대응
    // 공격받을시 공격자의 ATK 수치 감소
    //-----------------------------------------------
    public SkillTrigger REDUCE_MEELE_AND_ATK_DOWN_BY_SHOT_2(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);

        // ActTriggerToEventChar aims the debuff at the character from the hit event rather than at
        // the owner.
        trigger.when = new SkillTriggerSys.HitAt(trigger.ActTriggerToEventChar);

        SkillTriggerSys.CastAtkBuff btl_buff =
            new SkillTriggerSys.CastAtkBuff(charInfo);
        // A flat ATK debuff of arg_1 with lifeTime 2. Unlike the buffs in ATK_UP_BY_TURN and
        // RANGE_ATK_UP, no isPercent is set.
        btl_buff.isDebuff = true;
        btl_buff.val = trigger.arg_1;
        btl_buff.lifeTime = 2;
        trigger.AddAction(btl_buff);

        //트리거내용 설정
        trigger.SetEvent();
        return trigger;
    }


    //-----------------------------------------------
    // HP_TURN_RECOVERY
    // 일제정비
    // 아군의 턴이 시작시 자신 HP회복
    //-----------------------------------------------
    public SkillTrigger HP_TURN_RECOVERY(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        SkillTrigger newTrigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);

        //턴시작시 발동
        newTrigger.when = new SkillTriggerSys.TurnStartAt(newTrigger.ActTriggerGetingTarget);
        // The heal reaches every character allyGetter returns at the turn start, not only the
        // owner.
        newTrigger.targetGetter = allyGetter;

        //HP 회복 
        SkillTriggerSys.HpRegen hpRegenAction = new SkillTriggerSys.HpRegen(charInfo, newTrigger.arg_1);
        // Built with the two-argument HpRegen constructor, without the true flag that
        // ALL_KILL_RECOVERY_PCT passes, so arg_1 is not marked as a percentage here.
        newTrigger.AddAction(hpRegenAction);

        //스킬스크립트 내용 설정
        newTrigger.SetEvent();

        return newTrigger;

    }


    //-----------------------------------------------
    // RANGE_ATK_UP
    // 원거리 강타.
    // 거리 2이상 공격시 공격력 증가.
    //-----------------------------------------------
    public SkillTrigger RANGE_ATK_UP(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);

        SkillTriggerSys.AttackAt atAt = new SkillTriggerSys.AttackAt(trigger.ActTriggerOwner);
        // Gates on DistanceCross between the attacked character's tile and the owner's tile. A
        // distance of 1 returns false, and 2 or more returns true and lets the ATK buff apply.
        atAt.preCalcFunc = (attacker, hitTarget) =>
        {
            IntVector2 original = trigger.triggerOwner._tileIndex;

            SkillTriggerSys.CastAtkBuff buff =
                (SkillTriggerSys.CastAtkBuff)trigger.act[0];

            int distance = IntVector2.DistanceCross(hitTarget._tileIndex, original);



            if (distance > 1)
            {
                return true;
            }
            return false;
        };

        trigger.when = atAt;

        SkillTriggerSys.CastAtkBuff action = new SkillTriggerSys.CastAtkBuff(charInfo, false);
        action.isPercent = true;
        // A percentage ATK buff of arg_1 with lifeTime 0, unlike the 2 and IMMUTABLE lifetimes
        // used by other ATK buffs in this class.
        action.lifeTime = 0;
        action.val = trigger.arg_1;
        trigger.AddAction(action);

        trigger.SetEvent();

        return trigger;
    }
    //-----------------------------------------------
    // EXPLOSION_KILL 광역플라즈마
    // 자신을 처치시 워리어랙스의 공격범위와 같은 범위에 폭발 피해
    //-----------------------------------------------
    public SkillTrigger EXPLOSION_KILL(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);

        // Targets come from trigger.targetGetter, which the preCalcFunc below replaces on every
        // kill.
        SkillTriggerSys.KillAt kill = new SkillTriggerSys.KillAt(trigger.ActTriggerGetingTarget);
        // At kill time, the area is computed from the skill range centred on the dead character's
        // tile, not the owner's tile. It is shown on the board as Skill_Range tiles and then
        // captured by a new targetGetter.
        kill.preCalcFunc = (caster, deadCha) =>
        {

            List<IntVector2> targetPos =
                VSkillManager.Instance.GetAttackArea(skillInfo._skill_range, deadCha._tileIndex, trigger.triggerOwner);
            script_player.ShowAreaEf(targetPos, ActionTile.TileType.Skill_Range, false);

            // The new getter keeps only the owner's battle enemies whose tile lies in that kill's
            // targetPos, so each kill explodes around its own position.
            trigger.targetGetter = (c) =>
            {
                List<Character> chT = new List<Character>();
                List<Character> enemies = CharacterContainer.Instance.GetBattleEnemies(trigger.triggerOwner);
                for (int i = 0; i < enemies.Count; i++)
                {
                    if (targetPos.Contains(enemies[i]._tileIndex))
                    {
                        chT.Add(enemies[i]);
                    }
                }
                return chT;
            };
            return true;
        };
        // CountLimitCondition(1) allows one firing until the condition is reset.
        // EveryTurnClear_Flag is then called on the trigger with the owner.
        kill.condition = new SkillTriggerSys.CountLimitCondition(1);

        trigger.when = kill;
        trigger.EveryTurnClear_Flag(charInfo);

        int skill_idx = GetSkillindex(charInfo, skillInfo.ID);

        // The explosion is dealt as the owner's skill at skill_idx, against the enemies the getter
        // picked.
        SkillTriggerSys.DealMagic skillAt
            = new SkillTriggerSys.DealMagic(charInfo, script_player, skill_idx);

        trigger.AddAction(skillAt);
        trigger.SetEvent();

        return trigger;
    }

    //-----------------------------------------------
    // INCREASE_DAMAGE_TO_LOW_LV
    // 레벨돌파.
    // 자신보다 레벨이 낮은 대상을 공격시 일정한 비율로 대미지 상승.
    //-----------------------------------------------
    public SkillTrigger INCREASE_DAMAGE_TO_LOW_LV(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);


        SkillTriggerSys.AttackAt hitCalcAt = new SkillTriggerSys.AttackAt(trigger.ActTriggerOwner);
        // A strict comparison of field-unit levels. An owner at level 30 triggers against level
        // 29, but not against another level 30.
        hitCalcAt.preCalcFunc = (attacker, eventChar) =>
        {
            if (eventChar.GetFieldUnitData().GetLevel() < trigger.triggerOwner.GetFieldUnitData().GetLevel())
            {
                return true;
            }
            return false;
        };

        trigger.when = hitCalcAt;

        SkillTriggerSys.CastAtkBuff btl_cast_buff = new SkillTriggerSys.CastAtkBuff(trigger.triggerOwner);
        SkillTriggerSys.CastAtkBuff btl_cast_buff_mg = new SkillTriggerSys.CastAtkBuff(trigger.triggerOwner);
        btl_cast_buff_mg.isNormal = false;

        // The ATK buff that is added carries arg_1 as its value.
        btl_cast_buff.val = trigger.arg_1;
        //버프 부여
        trigger.AddAction(btl_cast_buff);
        trigger.SetEvent();

        return trigger;

    }

    //-----------------------------------------------
    // REDUCE_DAMAGE_MELEE
    // 근접결계.
    // 적이 근접했을 경우 범위 N 이내에서 공격 받을 때 피해량 N% 경감.
    //-----------------------------------------------
    public SkillTrigger REDUCE_DAMAGE_MELEE(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);

        SkillTriggerSys.HitAt hitAt = new SkillTriggerSys.HitAt(trigger.ActTriggerOwner);
        // Measures DistanceCross between the lambda's first character and the owner. A distance of
        // 1 or less passes; anything farther gives no reduction.
        hitAt.preCalcFunc = (triggerOwner, attackCha) =>
        {
            int curDis = IntVector2.DistanceCross(triggerOwner._tileIndex, trigger.triggerOwner._tileIndex);
            if (curDis <= 1)
            {
                return true;
            }
            return false;
        };

        trigger.when = hitAt;

        // Two DEF buffs with the same arg_1 value. The second has isNormal cleared, matching the
        // paired normal and non-normal buffs elsewhere in this class.
        SkillTriggerSys.CastDefBuff btl_cast_buff = new SkillTriggerSys.CastDefBuff(trigger.triggerOwner, true);
        SkillTriggerSys.CastDefBuff btl_cast_buff_mg = new SkillTriggerSys.CastDefBuff(trigger.triggerOwner, true);
        btl_cast_buff_mg.isNormal = false;

        btl_cast_buff.val = trigger.arg_1;
        btl_cast_buff_mg.val = trigger.arg_1;
        //버프 부여
        trigger.AddAction(btl_cast_buff).AddAction(btl_cast_buff_mg);

        trigger.SetEvent();
        return trigger;
    }

    //-----------------------------------------------
    // REDUCE_MEELE
    // 결계.
    // 적이 근접했을 경우 범위 N 이내에서 공격 받을 때 피해량 N% 경감.
    //-----------------------------------------------
    public SkillTrigger REDUCE_MEELE(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);

        SkillTriggerSys.HitAt hitAt = new SkillTriggerSys.HitAt(trigger.ActTriggerOwner);
        // The same adjacency gate as REDUCE_DAMAGE_MELEE.
        hitAt.preCalcFunc = (triggerOwner, attackCha) =>
        {
            int curDis = IntVector2.DistanceCross(triggerOwner._tileIndex, trigger.triggerOwner._tileIndex);
            if (curDis <= 1)
            {
                return true;
            }
            return false;
        };

        trigger.when = hitAt;

        // A single CastDmgDecBuff, with arg_1 passed through its constructor, takes the place of
        // the pair of DEF buffs used above.
        SkillTriggerSys.CastDmgDecBuff btl_cast_buff =
            new SkillTriggerSys.CastDmgDecBuff(trigger.triggerOwner, trigger.arg_1, false);

        trigger.AddAction(btl_cast_buff);

        trigger.SetEvent();
        return trigger;
    }





    //-----------------------------------------------
    // ATK_KNOCKBACK 넉백
    // 공격시 대상을 반대방향으로 밀어냄
    //-----------------------------------------------
    public SkillTrigger ATK_KNOCKBACK(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        SkillTrigger trigger = NewTrigger( skillInfo,  script_player,  charInfo,  skillLv,  idx);
        // Fires on the owner's attack, with ActTriggerTarget aiming the knockback at the attacked
        // character.
        trigger.when = new SkillTriggerSys.AttackAt(trigger.ActTriggerTarget);

        // Gated by a TriggerCondition from arg_1 and the skill info, the same as ATK_ACC_DOWN and
        // CHARM_BY_SHOT.
        trigger.GetEvent(0).condition
            = new SkillTriggerSys.TriggerCondition(trigger.arg_1, skillInfo);

        // The knockback is built from the owner alone, with no value fields to set.
        SkillTriggerSys.CastKnockback btl_cast_buff_knockback = new SkillTriggerSys.CastKnockback(trigger.triggerOwner);

        trigger.AddAction(btl_cast_buff_knockback);

        trigger.SetEvent();
        return trigger;
    }

    //-----------------------------------------------
    // MAGIC_BARRIER 마력장벽
    // 받는 피해를 대미지 N% 경감 피해를 받는순간 MP(N전환)로 소모됨. (MP 부족시 소모되지 않고 HP를 차감함)
    //-----------------------------------------------
    public SkillTrigger MAGIC_BARRIER(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);
		// arg_1 is added to the owner's DamageDecFactor as soon as the trigger is built,
		// independent of any hit.
		charInfo.GetFieldUnitData().buffStat.DamageDecFactor += trigger.arg_1;

        SkillTriggerSys.HitCalcAt hitCalcAt = new SkillTriggerSys.HitCalcAt(trigger.ActTriggerOwner);
        trigger.when = hitCalcAt;
        // For incoming damage val, this sets the DamageDecAction at act[1] to the reduced amount
        // and the MpRegen at act[0] to the negative of what was removed, so the absorbed part is
        // taken from MP. Example: val 100 with arg_1 = 30 gives v = 70 and regenValue = -30. The
        // trigger goes on only if the owner's MP is at least 30; otherwise it returns false and
        // neither action runs.
        hitCalcAt.preCalcFunc = (attacker, damageCha, val) =>
        {
            SkillTriggerSys.DamageDecAction decAction =
                (SkillTriggerSys.DamageDecAction)trigger.act[1];
            decAction.v = (int)(val * (1 - trigger.arg_1/100f));

            SkillTriggerSys.MpRegen mpRegen =
                (SkillTriggerSys.MpRegen)trigger.act[0];
            mpRegen.regenValue = decAction.v - val;

            return charInfo.GetMP() >= val - decAction.v;
        };

        SkillTriggerSys.MpRegen mpRegenAction = new SkillTriggerSys.MpRegen(charInfo);
        SkillTriggerSys.DamageDecAction dmgDecAction = new SkillTriggerSys.DamageDecAction(charInfo, trigger.arg_1);
        // The preCalcFunc casts by position, so MpRegen must stay act[0] and DamageDecAction must
        // stay act[1].
        trigger.AddAction(mpRegenAction).AddAction(dmgDecAction);


        trigger.SetEvent();
        return trigger;
    }

    //-----------------------------------------------
    // MP_RECOVERY_SHOT 동료적원
    // 공격시 자신을 제외한 아군의 MP를 N 회복
    //-----------------------------------------------
    public SkillTrigger MP_RECOVERY_SHOT(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);
        trigger.when = new SkillTriggerSys.HitAt(trigger.ActTriggerGetingTarget);

        // Calls allyGetter for the owner on each firing and drops charInfo by reference, so the
        // owner never restores its own MP. An ally list holding only the owner yields no targets.
        trigger.targetGetter = (calcCha) =>
        {
            List<Character> targets = new List<Character>();
            List<Character> originTargets = allyGetter(trigger.triggerOwner);
            for (int i = 0; i < originTargets.Count; i++)
            {
                if (originTargets[i] != charInfo)
                {
                    targets.Add(originTargets[i]);
                }
            }
            return targets;
        };


        SkillTriggerSys.MpRegen mpRegenAction = new SkillTriggerSys.MpRegen(trigger.triggerOwner);
        // A flat MP amount of arg_1, with no isPercent set.
        mpRegenAction.regenValue = trigger.arg_1;

        trigger.AddAction(mpRegenAction);
        trigger.SetEvent();
        return trigger;
    }

    //-----------------------------------------------
    // INCREASE_DAMAGE_TO_LOW_HP
    // 약자멸시
    // 상대 HP가 일정 수치 이하일때 대상이 공격할 때 피해량 상승
    //-----------------------------------------------
    public SkillTrigger INCREASE_DAMAGE_TO_LOW_HP(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);


        SkillTriggerSys.AttackAt hitCalcAt = new SkillTriggerSys.AttackAt(trigger.ActTriggerOwner);
        // Compares the attacked character's current HP ratio with arg_1 percent, passing at or
        // below it. Example: 300 of 1000 HP is 0.3, which passes with arg_1 = 30 (0.3 <= 0.3) but
        // not with arg_1 = 29.
        hitCalcAt.preCalcFunc = (attacker, c) =>
        {
            float hpPct = ((float)c.GetHP() / (float)c.GetFieldUnitData().GetMaxHP());
            if (hpPct <= (float)trigger.arg_1 / 100.0f)
            {
                return true;
            }
            return false;
        };

        trigger.when = hitCalcAt;

        // Both buffs carry arg_2 and differ only in their last constructor argument. arg_1 serves
        // only as the HP threshold.
        SkillTriggerSys.CastAtkBuff btl_cast_buff = new SkillTriggerSys.CastAtkBuff(charInfo, trigger.arg_2, true, 0, false, true);
        SkillTriggerSys.CastAtkBuff btl_cast_buff_mg = new SkillTriggerSys.CastAtkBuff(charInfo, trigger.arg_2, true, 0, false, false);

        trigger.AddAction(btl_cast_buff).AddAction(btl_cast_buff_mg);
        trigger.SetEvent();

        return trigger;

    }

    //-----------------------------------------------
    // REDUCE_ALL_DAMAGE_LOW_HP
    // 자기방어
    // 자신의 HP 일정 수치 이하일때 받는 모든 피해량 경감
    //-----------------------------------------------
    public SkillTrigger REDUCE_ALL_DAMAGE_LOW_HP(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);

        trigger.when = new SkillTriggerSys.HitAt(trigger.ActTriggerOwner);
        // GetEvent<HitAt>() returns the HitAt just assigned through `when`, so its preCalcFunc can
        // be set after the assignment.
        SkillTriggerSys.HitAt hitCalcAt = trigger.GetEvent<SkillTriggerSys.HitAt>();
        // Reads the owner's own HP ratio, not the attacker's. At or below arg_1 percent, the
        // damage reduction of arg_2 is cast.
        hitCalcAt.preCalcFunc = (c, hit) =>
        {
            float hpPct = (float)trigger.triggerOwner.GetHP() / (float)trigger.triggerOwner.GetFieldUnitData().GetMaxHP();

            if (hpPct <= (float)trigger.arg_1 / 100.0f)
            {
                return true;
            }
            return false;
        };

        SkillTriggerSys.CastDmgDecBuff btl_cast_buff = new SkillTriggerSys.CastDmgDecBuff(charInfo);

        btl_cast_buff.val = trigger.arg_2;
        trigger.AddAction(btl_cast_buff);
        trigger.SetEvent();

        return trigger;
    }

    //-----------------------------------------------
    // INCREASE_BOSS_DAMAGE 보스킬러
    // 보스 대상일때 받는 피해량 N% 상승
    //-----------------------------------------------
    public SkillTrigger INCREASE_BOSS_DAMAGE(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);

        trigger.when = new SkillTriggerSys.HitAt(trigger.ActTriggerOwner);
        SkillTriggerSys.HitAt hitCalcAt = trigger.GetEvent<SkillTriggerSys.HitAt>();

        // Passes only when the first character passed by the hit event has IsBoss set.
        hitCalcAt.preCalcFunc = (c, hit) =>
        {
            if (c.IsBoss == true)
            {
                return true;
            }
            return false;
        };

        // A normal ATK buff and one with isNormal cleared, both with value arg_1.
        SkillTriggerSys.CastAtkBuff btl_cast_buff = new SkillTriggerSys.CastAtkBuff(charInfo);
        SkillTriggerSys.CastAtkBuff btl_cast_buff_mg = new SkillTriggerSys.CastAtkBuff(charInfo);
        btl_cast_buff_mg.isNormal = false;

        btl_cast_buff.val = trigger.arg_1;
        btl_cast_buff_mg.val = trigger.arg_1;

        trigger.AddAction(btl_cast_buff).AddAction(btl_cast_buff_mg);
        trigger.SetEvent();

        return trigger;
    }

    //-----------------------------------------------
    // REDUCE_DAMAGE_FROM_HIGH_LV 강자견제
    // 자신보다 레벨이 높은대상에게 공격 받을시 피해량 경감
    //-----------------------------------------------
    public SkillTrigger REDUCE_DAMAGE_FROM_HIGH_LV(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);


        trigger.when = new SkillTriggerSys.HitAt(trigger.ActTriggerOwner);
        SkillTriggerSys.HitAt hitCalcAt = trigger.GetEvent<SkillTriggerSys.HitAt>();

        // The owner's level must be strictly below that of the first character from the hit event.
        // Equal levels give no reduction.
        hitCalcAt.preCalcFunc = (c, hitCha) =>
        {
            if (trigger.triggerOwner.GetLV() < c.GetLV())
            {
                return true;
            }
            return false;
        };


        SkillTriggerSys.CastDmgDecBuff btl_cast_buff = new SkillTriggerSys.CastDmgDecBuff(charInfo);

        btl_cast_buff.val = trigger.arg_1;
        trigger.AddAction(btl_cast_buff);
        trigger.SetEvent();

        return trigger;
    }

    //-----------------------------------------------
    // ACC_DOWN_PCT_MELEE 접근경계
    // 자신과 인접한 칸에 적이 있을 경우 해당 적은 N만큼 명중 하락
    //-----------------------------------------------
    public SkillTrigger ACC_DOWN_PCT_MELEE(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);

        // Targets are recomputed at every turn start, so enemies that have moved next to the owner
        // since the last turn are picked up.
        trigger.when = new SkillTriggerSys.TurnStartAt(trigger.ActTriggerGetingTarget);

        trigger.targetGetter = (calcCha) =>
        {
            List<Character> targets = new List<Character>();
            // The two-argument GetAttackArea is called with 2 around the owner's current tile
            // instead of the skill's range. Tiles with no battle enemy are skipped.
            List<IntVector2> attackArea =
               VSkillManager.Instance.GetAttackArea(2, charInfo._tileIndex);

            for (int ii = 0; ii < attackArea.Count; ii++)
            {
                Character curC = CharacterContainer.Instance.GetBattleEnemy(charInfo, attackArea[ii]);
                if (curC == null) continue;

                targets.Add(curC);
            }

            return targets;
        };

        // An accuracy debuff of arg_1. Unlike ATK_ACC_DOWN, no lifeTurn is set here.
        SkillTriggerSys.CastAccBuff btl_cast_buff = new SkillTriggerSys.CastAccBuff(charInfo);
        btl_cast_buff.isDebuff = true;
        btl_cast_buff.val = trigger.arg_1;
        trigger.AddAction(btl_cast_buff);

        trigger.SetEvent();
        return trigger;

    }

    //-----------------------------------------------
    // INCREASE_MAGIC_DAMAGE 마력증폭
    // 공격시 마법 공격력 N% 상승
    //-----------------------------------------------
    public SkillTrigger INCREASE_MAGIC_DAMAGE(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);

        // Fires on the owner's attack, and the buff goes to each character allyGetter returns.
        trigger.when = new SkillTriggerSys.AttackAt(trigger.ActTriggerGetingTarget);
        trigger.targetGetter = allyGetter;

        SkillTriggerSys.CastAtkBuff btl_cast_buff = new SkillTriggerSys.CastAtkBuff(charInfo);
        // isNormal is cleared, matching the magic half of the buff pairs used elsewhere in this
        // class.
        btl_cast_buff.isNormal = false;

        btl_cast_buff.val = trigger.arg_1;
        trigger.AddAction(btl_cast_buff);
        trigger.SetEvent();
        return trigger;
    }

    //-----------------------------------------------
    // ATK_UP_BY_HP_RECOVERY HP일제정화
    // HP 회복시 공격력 상승 (턴마다 1회)
    //-----------------------------------------------
    public SkillTrigger ATK_UP_BY_HP_RECOVERY(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);

        // HpRecoverAt fires when HP is recovered. Its CountLimitCondition(1) allows one firing
        // until the condition is reset.
        SkillTriggerSys.HpRecoverAt turnStart = new SkillTriggerSys.HpRecoverAt(trigger.ActTriggerOwner);

        turnStart.condition = new SkillTriggerSys.CountLimitCondition(1);


        trigger.when = turnStart;

        // A second assignment to `when`. Its TurnStartAt callback looks up the HpRecoverAt through
        // GetEvent and calls ConditionReset, which reopens the one-firing allowance at each turn
        // start.
        trigger.when = new SkillTriggerSys.TurnStartAt((id, c) =>
        {
            SkillTriggerSys.HpRecoverAt tn = trigger.GetEvent<SkillTriggerSys.HpRecoverAt>();
            tn.condition.ConditionReset();
        });


        SkillTriggerSys.CastAtkBuff btl_cast_buff = new SkillTriggerSys.CastAtkBuff(charInfo);
        // isOverlap with lifeTime 2 lets buffs from recoveries in consecutive turns stack instead
        // of replacing each other.
        btl_cast_buff.isOverlap = true;
        btl_cast_buff.val = trigger.arg_1;
        btl_cast_buff.lifeTime = 2;
        trigger.AddAction(btl_cast_buff);

        trigger.SetEvent();
        return trigger;
    }

    //-----------------------------------------------
    // INCREASE_ATK_DAMAGE 충격강화
    // 공격시 공격대미지 N% 상승.
    //-----------------------------------------------
    public SkillTrigger INCREASE_ATK_DAMAGE(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);

        // Built like INCREASE_MAGIC_DAMAGE, but the ATK buff keeps its default isNormal.
        trigger.when = new SkillTriggerSys.AttackAt(trigger.ActTriggerGetingTarget);
        trigger.targetGetter = allyGetter;

        SkillTriggerSys.CastAtkBuff btl_cast_buff = new SkillTriggerSys.CastAtkBuff(charInfo);

        btl_cast_buff.val = trigger.arg_1;
        trigger.AddAction(btl_cast_buff);

        trigger.SetEvent();
        return trigger;
    }

    //-----------------------------------------------
    // ALL_RECOVERY 자동격파 회복
    // 처치시 자신의 HP,MP 를 N 회복
    //-----------------------------------------------
    public SkillTrigger ALL_RECOVERY(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);

        // ActTriggerOwner with no targetGetter, in contrast with ALL_KILL_RECOVERY_PCT, which
        // heals the allyGetter's targets.
        trigger.when = new SkillTriggerSys.KillAt(trigger.ActTriggerOwner);

        // HP and MP are both restored by a flat arg_1, with no percent flag or isPercent set.
        SkillTriggerSys.HpRegen hpRegenAction = new SkillTriggerSys.HpRegen(charInfo, trigger.arg_1);
        SkillTriggerSys.MpRegen mpRegenAction = new SkillTriggerSys.MpRegen(charInfo);

        mpRegenAction.regenValue = trigger.arg_1;

        trigger.AddAction(hpRegenAction).AddAction((mpRegenAction));

        trigger.SetEvent();

        return trigger;
    }
}
