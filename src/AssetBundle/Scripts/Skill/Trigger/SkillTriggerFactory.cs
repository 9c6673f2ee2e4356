/*
 * Builds one SkillTrigger per passive or conditional skill on a singleton factory, with one method
 * per skill and the same parameter list for each. Every method starts from NewTrigger, assigns
 * `when` an event (attack, hit, battle or turn start, death, knockback, skill cast) with the
 * handler that fires the trigger, and may add a targetGetter or a preCalcFunc gate. It then adds
 * actions tuned from trigger.arg_1 and trigger.arg_2 and calls SetEvent last. Several lambdas
 * capture the trigger and read trigger.act by index, so the order of AddAction calls is part of
 * their contract.
 */
using System;
using System.Collections.Generic;
using VGameData;
using Assets.script.Turn;
using UnityEngine;
using GameAsset;

using TID = System.UInt16;

using SkillTriggerSys;

public partial class SkillTriggerFactory :HFramework.Singleton<SkillTriggerFactory>
{
    //tankman_0 스킬 : 도발
    public SkillTrigger ATK_PROVOKE_2(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        // Provoke: on attack, every distinct battle enemy in the skill range around the caster is
        // provoked for a fixed two turns.
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);

        // ActTriggerGetingTarget is the handler used wherever this file also sets a targetGetter;
        // the getter below supplies its targets.
        trigger.when = new SkillTriggerSys.AttackAt(trigger.ActTriggerGetingTarget);

        // Runs each time the trigger fires, not once at build time, so the caster's current tile
        // and the current ally and enemy lists are used.
        trigger.targetGetter = calcCha =>
        {
            List<Character> targets = new List<Character>();
            // This call passes the ally and enemy lists as well; the other area lookups in this
            // file pass only range and tile.
            List<IntVector2> targetTiles = VSkillManager.Instance.GetAttackArea(skillInfo._skill_range, charInfo._tileIndex, CharacterContainer.Instance.GetAllies(), CharacterContainer.Instance.GetBattleEnemies());

            // Highlights the whole area, including tiles with no enemy, before any target is
            // chosen.
            script_player.ShowAreaEf(targetTiles, ActionTile.TileType.Skill_Range, false);
            for (int i = 0; i < targetTiles.Count; i++)
            {
                //적만 포함
                var cha = CharacterContainer.Instance.GetBattleEnemy(charInfo, targetTiles[i]);
                // GetBattleEnemy yields null for a tile without an enemy of the caster, and such
                // tiles are skipped.
                if (cha == null)
                    continue;
                // Keeps each enemy once even if more than one tile maps to it, so the provoke is
                // not applied twice.
                if (targets.Contains(cha))
                    continue;
                targets.Add(cha);
            }
            return targets;
        };

        // The firing condition is built from arg_1 and the skill info; the same pattern recurs on
        // the other hit and attack triggers below.
        trigger.GetEvent(0).condition = new TriggerCondition(trigger.arg_1, skillInfo);

        var provoke = new CastProvoke(charInfo);
        // Lifetime is fixed at two here instead of coming from the skill arguments.
        provoke.lifeTime = (ushort)2;

        trigger.AddAction(provoke);

        trigger.SetEvent();
        return trigger;
    }

    //tankman_1
    public SkillTrigger ATK_RUN(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        // On the owner's attack, grants an attack buff of arg_2 while the owner is moving, and
        // registers a rush through AbnormalComp with arg_1.
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);
        trigger.when = new SkillTriggerSys.AttackAt(trigger.ActTriggerOwner);

        //공격하는동안 속도 증가
        var evt = trigger.GetEvent<SkillTriggerSys.AttackAt>();
        // The gate is simply the owner's ActiveMove flag; when false the attack buff is not
        // granted.
        evt.preCalcFunc = (attacker, _) =>
        {
            if (trigger.triggerOwner.ActiveMove)
                return true;
            return false;
        };

        // The buff value comes from arg_2, while arg_1 goes to SetRush below.
        CastAtkBuff atkBuff = new CastAtkBuff(charInfo, true);
        atkBuff.val = trigger.arg_2;

        trigger.AddAction(atkBuff);

        trigger.SetEvent();
        // Called after SetEvent, once at build time, with the owner's hit-effect callback, the
        // constant 200 and arg_1.
        AbnormalComp.SetRush(skillInfo.ID, idx, charInfo, script_player.ShowHitActiveEffect, 200, trigger.arg_1);

        return trigger;
    }

    // 속도 증가 시작(배틀 시작 시 발동)
    public SkillTrigger SPEED_UP_START(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        // At battle start, casts a rush on the allies returned by allyGetter, with arg_1 passed to
        // the constructor and arg_2 as its value.
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);
        trigger.when = new SkillTriggerSys.BattleStartAt(trigger.ActTriggerGetingTarget);

        // The supplied allyGetter is used unchanged as the target list.
        trigger.targetGetter = allyGetter;

        CastRush spdUp = new CastRush(charInfo, skillInfo.ID, trigger.arg_1);
        spdUp.val = trigger.arg_2;

        trigger.AddAction(spdUp);

        trigger.SetEvent();
        return trigger;
    }

    // pir_teamman_2 HP 회복
    public SkillTrigger HP_LOW_HEAL(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        // On the owner's death, forces an HP regen of arg_1, gated by a FlagCondition that the
        // battle-start handler resets.
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);
        trigger.when = new SkillTriggerSys.DeadAt(trigger.ActTriggerOwner);

        var evt = trigger.GetEvent<SkillTriggerSys.DeadAt>();
        // The FlagCondition is stored on the DeadAt event so that the battle-start handler can
        // reset it.
        evt.condition = new FlagCondition();

        // `when` is assigned twice; this handler reads back event 0 through GetEvent instead of
        // holding a reference to the DeadAt event.
        trigger.when = new SkillTriggerSys.BattleStartAt((__, c) =>
        {
            // If GetEvent(0) returns null, nothing is reset and no battle-start event is popped.
            var dead = trigger.GetEvent(0);
            if (dead != null)
            {
                dead.condition.ConditionReset();
                // Popped only when an event was found and its condition reset.
                PawnHandler.Instance.PopBattleStartEvent();
            }
        });

        // The regen amount is arg_1; isForce is set right after.
        var cast = new SkillTriggerSys.HpRegen(charInfo, trigger.arg_1, true);

        //강제적으로 회복
        cast.isForce = true;

        trigger.AddAction(cast);
        
        trigger.SetEvent();
        return trigger;
    }

    //sorcerer_1 : 공격마법 침묵 선제
    public SkillTrigger DAMAGE_MAGIC_SILENCE_START(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        // At battle start, deals magic damage to every distinct enemy in skill range and silences
        // them for arg_2.
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);

        trigger.when = new SkillTriggerSys.BattleStartAt(trigger.ActTriggerGetingTarget);

        // The skill index is looked up once while the trigger is built, and DealMagic keeps that
        // value.
        int calcSkillIndex = GetSkillindex(charInfo, skillInfo.ID);
        trigger.targetGetter = (calcCha) =>
        {
            List<Character> targets = new List<Character>();
            // Uses only range and caster tile, unlike the provoke lookup, and removes duplicates
            // the same way.
            List<IntVector2> targetTiles = VSkillManager.Instance.GetAttackArea(skillInfo._skill_range, charInfo._tileIndex);

            script_player.ShowAreaEf(targetTiles, ActionTile.TileType.Skill_Range, false);
            for (int i = 0; i < targetTiles.Count; i++)
            {
                var cha = CharacterContainer.Instance.GetBattleEnemy(charInfo, targetTiles[i]);
                if (cha == null)
                    continue;
                if (targets.Contains(cha))
                    continue;
                targets.Add(cha);
            }
            return targets;
        };

        // The silence takes the skill ID and the player's hit-effect callback so it can show its
        // own cue.
        var dmg = new DealMagic(charInfo, script_player, calcSkillIndex);
        var silence = new CastSilence(charInfo);
        silence.ID = skillInfo.ID;
        silence.hitCue = script_player.ShowHitActiveEffect;
        silence.lifeTime = trigger.arg_2;

        // List order is damage first, then silence, and CastMultiAct receives them in that order.
        List<SkillTriggerSys.Action> actList = new List<SkillTriggerSys.Action>();
        actList.Add(dmg);
        actList.Add(silence);

        var multiAct = new CastMultiAct(charInfo, actList);

        trigger.AddAction(multiAct);

        trigger.SetEvent();
        return trigger;
    }

    // ranger_2 /WarlockSKILL_1 : 명중 증가 및 사거리 감소
    public SkillTrigger ACC_UP_AND_REDUCE_RANGE(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        // At each turn start, every ally standing inside the skill area around the caster gains
        // accuracy arg_1 and loses range arg_2.
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);

        trigger.when = new SkillTriggerSys.TurnStartAt(trigger.ActTriggerGetingTarget);


        trigger.targetGetter = calcCha =>
        {
            List<Character> targets = new List<Character>();
            // Allies come from allyGetter for the current trigger owner, then are filtered by
            // tile.
            var allies = allyGetter(trigger.triggerOwner);
            List<IntVector2> targetTiles = VSkillManager.Instance.GetAttackArea(skillInfo._skill_range, charInfo._tileIndex);
            for (int i = 0; i < allies.Count; i++)
            {
                // An ally counts only if its tile index is in the area list, so an ally outside
                // the range is skipped even though allyGetter returned it.
                if (targetTiles.Contains(allies[i]._tileIndex))
                    targets.Add(allies[i]);
            }
            return targets;
        };

        var accUp = new CastAccBuff(charInfo, true);
        accUp.val = trigger.arg_1;

        var rangeDec = new CastRangeDecBuff(charInfo);
        rangeDec.val = trigger.arg_2;

        // AddAction returns the trigger, so calls chain; the range decrease is added before the
        // accuracy buff.
        trigger.AddAction(rangeDec).AddAction(accUp);

        trigger.SetEvent();
        return trigger;
    }

    // HIDE_HP_LOW : tracer_0 스텔스모드 체력 낮을 경우                        
    public SkillTrigger HIDE_HP_LOW(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        // When a hit is calculated on the owner at or below arg_1 percent HP, the owner hides for
        // two turns and gains crit arg_2.
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);
        trigger.when = new SkillTriggerSys.HitCalcAt(trigger.ActTriggerOwner);

        var hit = trigger.GetEvent<SkillTriggerSys.HitCalcAt>();
        hit.preCalcFunc = (ch, ch2, val) =>
        {
            // HP percent is HP over max HP times 100, truncated by the int cast; for example, 30
            // of 120 gives 0.25 × 100 = 25.
            int owner_hp = (int)(((float)trigger.triggerOwner.GetHP() / trigger.triggerOwner.GetFieldUnitData().GetMaxHP()) * 100);
            // The comparison includes equality; with arg_1 = 25, the owner at 25% triggers, and at
            // 26% it does not.
            if (owner_hp <= trigger.arg_1)
            {
                return true;
            }
            else
                return false;
        };

        // Hide lasts a fixed two turns here, while HIDE_START takes its length from arg_1.
        var hide = new CastHide(charInfo);
        hide.lifeTime = 2;

        var critUp = new CastCriBuff(charInfo, true);
        critUp.val = trigger.arg_2;

        // Hide is act[0] and the crit buff act[1].
        trigger.AddAction(hide).AddAction(critUp);

        trigger.SetEvent();
        return trigger;
    }

    // IMMUNE_AND_HP_RECOVERY_START : 선제공격 아프로디테 불사
    public SkillTrigger IMMUNE_AND_HP_RECOVERY_START(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        // At battle start, applies one ImmuneAfterHeal to the owner; arg_2 goes to its constructor
        // and arg_1 becomes its lifeTurn.
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);
        trigger.when = new SkillTriggerSys.BattleStartAt(trigger.ActTriggerOwner);
        var beforeHeal = new SkillTriggerSys.ImmuneAfterHeal(charInfo, trigger.arg_2, script_player);
        beforeHeal.lifeTurn = trigger.arg_1;

        trigger.AddAction(beforeHeal);
        
        trigger.SetEvent();
        return trigger;
    }

    // HIDE_START : wh_dog_2 도적 은신
    public SkillTrigger HIDE_START(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        // At battle start, hides the allies from allyGetter for arg_1.
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);
        trigger.when = new SkillTriggerSys.BattleStartAt(trigger.ActTriggerGetingTarget);

        trigger.targetGetter = allyGetter;

        var cast = new CastHide(charInfo);
        cast.lifeTime = trigger.arg_1;

        trigger.AddAction(cast);

        trigger.SetEvent();
        return trigger;
    }
    
    // sorcerer_0 : 공격 명중 시 침묵
    public SkillTrigger SILENCE_BY_SHOT(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        // On a hit that passes the arg_1 condition, silences every enemy in skill range for arg_2.
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);


        trigger.when = new SkillTriggerSys.HitAt(trigger.ActTriggerGetingTarget);
        trigger.GetEvent(0).condition = new TriggerCondition(trigger.arg_1, skillInfo);

        // Unlike the provoke and silence-start getters, this one has no duplicate check before
        // adding.
        trigger.targetGetter = calcCha =>
        {
            List<Character> targets = new List<Character>();
            List<IntVector2> targetTiles = VSkillManager.Instance.GetAttackArea(skillInfo._skill_range, charInfo._tileIndex);
            for (int i = 0; i < targetTiles.Count; i++)
            {
                var cha = CharacterContainer.Instance.GetBattleEnemy(charInfo, targetTiles[i]);
                if (cha == null)
                    continue;
                targets.Add(cha);
            }

            // The ground splash plays at the caster's position every time targets are gathered,
            // even when the list is empty.
            EffectManager.Instance.EffectOn(EffectManager.FXTYPE.GroudSplash, charInfo._trans.position);

            return targets;
        };

        var cast = new CastSilence(charInfo);
        cast.lifeTime = trigger.arg_2;

        trigger.AddAction(cast);

        trigger.SetEvent();
        return trigger;
    }

    // INCREASE_DAMAGE_PERSIST : hunter_0 지속 피해 공격 시 추가 대미지
    public SkillTrigger INCREASE_DAMAGE_PERSIST(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        // On the owner's attack against a target with a persist state, adds arg_1 to attack for
        // both damage types.
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);
        trigger.when = new SkillTriggerSys.AttackAt(trigger.ActTriggerOwner);

        var evt = trigger.GetEvent<SkillTriggerSys.AttackAt>();
        // The gate looks only at the hit character's HasPersistState; the attacker parameter is
        // unused.
        evt.preCalcFunc = (attacker, hitCha) =>
        {
            if (hitCha.HasPersistState())
                return true;
            return false;
        };

        // Two buffs with the same value differ only in isNormal, one for true and one for false,
        // so both damage kinds receive the bonus.
        var atkUp_damType_1 = new CastAtkBuff(charInfo, true);
        atkUp_damType_1.val = trigger.arg_1;
        atkUp_damType_1.isNormal = true;

        var atkUp_damType_2 = new CastAtkBuff(charInfo, true);
        atkUp_damType_2.val = trigger.arg_1;
        atkUp_damType_2.isNormal = false;

        trigger.AddAction(atkUp_damType_1).AddAction(atkUp_damType_2);

        trigger.SetEvent();
        return trigger;
    }

    // INCREASE_DAMAGE_TO_STATUS : tank_0 방벽몬스터 기절공격시 추가대미지
    public SkillTrigger INCREASE_DAMAGE_TO_STATUS(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        // On the owner's attack, grants an instant damage-increase buff of arg_1 when the target
        // is stunned, snared, silenced or charmed.
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);
        trigger.when = new SkillTriggerSys.AttackAt(trigger.ActTriggerOwner);

        var evt = trigger.GetEvent<SkillTriggerSys.AttackAt>();
        evt.preCalcFunc = (attacker, hitCha) =>
        {
            // Any one of the four flags is enough, and with none set the buff is skipped.
            if (hitCha.bFlagStun || hitCha.bFlagSnare || hitCha.bFlagSilence || hitCha.bFlagCharm)
                return true;
            return false;
        };

        // arg_1 is passed both to the constructor and to val.
        var dmgInc = new CastDmgIncBuff(charInfo, trigger.arg_1); // 공격마법 구분없는 대미지 증가 pet_1에서 수정하면서 만들어짐
        dmgInc.val = trigger.arg_1;
        dmgInc.isInstance = true;

        trigger.AddAction(dmgInc);

        trigger.SetEvent();
        return trigger;
    }

    // TURN_DOWN_START : pir_0 배틀 쿨타임 감소
    public SkillTrigger TURN_DOWN_START(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        // At battle start, applies a cooldown decrease of arg_1 to the allies from allyGetter.
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);

        trigger.when = new SkillTriggerSys.BattleStartAt(trigger.ActTriggerGetingTarget);

        trigger.targetGetter = allyGetter;

        var down = new DecCoolTime(charInfo);
        down.val = trigger.arg_1;

        trigger.AddAction(down);

        trigger.SetEvent();
        return trigger;
    }

    // TURN_UP_AND_EVA_DOWN_START : tracer_0 적 턴 증가, 회피 감소
    public SkillTrigger TURN_UP_AND_EVA_DOWN_START(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        // At battle start, applies to the enemies from enemyGetter a cooldown change of arg_1
        // marked as a debuff, plus an evasion debuff of arg_2.
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);

        trigger.when = new SkillTriggerSys.BattleStartAt(trigger.ActTriggerGetingTarget);

        trigger.targetGetter = enemyGetter;

        // The same DecCoolTime action as TURN_DOWN_START, flagged isDebuff and aimed at enemies.
        var decCoolTime = new DecCoolTime(charInfo);
        decCoolTime.val = trigger.arg_1;
        decCoolTime.isDebuff = true;

        var evaDown = new CastEvaBuff(charInfo, true);
        evaDown.isDebuff = true;
        evaDown.val = trigger.arg_2;
        // The evasion debuff lasts a fixed three turns.
        evaDown.lifeTurn = 3;

        trigger.AddAction(decCoolTime).AddAction(evaDown);

        trigger.SetEvent();
        return trigger;
    }

    // RANGE_BARRIER_SHOT : WH_DOG_0 경호원 광역 가드
    public SkillTrigger RANGE_BARRIER_SHOT(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        // When a hit passes the arg_1 condition, the allies near the hit character take a range
        // decrease of arg_2 for two turns.
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);

        var hitEvt = new SkillTriggerSys.HitAt(trigger.ActTriggerGetingTarget);

        // The parameter is the hit character, not the caster, so the area is centred on whoever
        // was hit.
        trigger.targetGetter = (_hitCha) =>
        {
            List<Character> targets = new List<Character>();
            var allies = CharacterContainer.Instance.GetAllies(_hitCha);
            // The radius is the constant 3, not the skill's range.
            List<IntVector2> targetTiles = VSkillManager.Instance.GetAttackArea(3, _hitCha._tileIndex);
            for (int i = 0; i < allies.Count; i++)
            {
                // The hit character itself is excluded even though its own tile is inside the
                // area.
                if (targetTiles.Contains(allies[i]._tileIndex) && allies[i] != _hitCha)
                    targets.Add(allies[i]);
            }

            // GetEvent(0) is read when the getter runs, so building hitEvt before `when` is
            // assigned below does not matter.
            var hitevt = trigger.GetEvent(0);
            if (hitevt == null)
            {
                targets.Clear(); // 거리에 의한 회피인 경우 트리거가 활성화되지 않도록
                return targets;
            }
            return targets;
        };

        trigger.when = hitEvt;
        // GetEvent(0) is called right after hitEvt is assigned to `when`, and the condition is set
        // on what it returns.
        trigger.GetEvent(0).condition = new TriggerCondition(trigger.arg_1, skillInfo);

        var rangeDec = new CastRangeDecBuff(charInfo);
        rangeDec.val = trigger.arg_2;
        // Range decrease lasts two turns.
        rangeDec.lifeTurn = 2;

        trigger.AddAction(rangeDec);

        trigger.SetEvent();
        return trigger;
    }

    // WH_DOG_1 공격시 해제
    public SkillTrigger DISPEL_SHOT(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        // When a hit passes the arg_1 condition, dispels every enemy within a fixed range of 2
        // around the caster.
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);

        trigger.when = new SkillTriggerSys.HitAt(trigger.ActTriggerGetingTarget);
        trigger.GetEvent(0).condition = new TriggerCondition(trigger.arg_1, skillInfo);

        trigger.targetGetter = calcCha =>
        {
            List<Character> targets = new List<Character>();
            // The constant 2 is used in place of the skill range.
            List<IntVector2> targetTiles = VSkillManager.Instance.GetAttackArea(2, charInfo._tileIndex);
            for (int i = 0; i < targetTiles.Count; i++)
            {
                var cha = CharacterContainer.Instance.GetBattleEnemy(charInfo, targetTiles[i]);
                if (cha == null)
                    continue;
                targets.Add(cha);
            }
            return targets;
        };

        // Dispell needs no value from the skill arguments.
        var dispel = new Dispell(charInfo);

        trigger.AddAction(dispel);
        trigger.SetEvent();
        return trigger;
    }


    // TURN_DOWN_AND_REDUCE_MP_START : ranger_0 턴 감소 및 적군 스킬 MP 소모 증가
    public SkillTrigger TURN_DOWN_AND_REDUCE_MP_START(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        // At battle start, the allies from allyGetter receive a cooldown decrease of arg_1 and an
        // MP rate control of arg_2.
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);

        // 배틀 시작 시
        trigger.when = new SkillTriggerSys.BattleStartAt(trigger.ActTriggerGetingTarget);

        // Both actions go to the same allyGetter targets.
        trigger.targetGetter = allyGetter;

        // 턴 감소
        var cool = new DecCoolTime(charInfo);
        cool.val = trigger.arg_1;

        // 적 마나 감소
        var dec = new NeedMpRateControl(charInfo);
        // The MP rate control value comes from arg_2.
        dec.val = trigger.arg_2;

        trigger.AddAction(cool).AddAction(dec);

        trigger.SetEvent();
        return trigger;
    }

    // TURN_DOWN_PASSIVE
    public SkillTrigger TURN_DOWN_PASSIVE(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        // The passive variant of TURN_DOWN_START: it uses ActTriggerOwner and sets no
        // targetGetter.
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);

        // 배틀 시작 시
        trigger.when = new SkillTriggerSys.BattleStartAt(trigger.ActTriggerOwner);

        // 턴 감소
        var cool = new DecCoolTime(charInfo);
        cool.val = trigger.arg_1;

        trigger.AddAction(cool);

        trigger.SetEvent();
        return trigger;
    }

    // ATK_MP_BURN 타격시 마나 소모
    public SkillTrigger ATK_MP_BURN(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        // When the owner's attack damage is calculated, burns MP from the attacked character and
        // gives the owner the same amount, set by arg_1 percent of the damage.
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);

        var atkCalcEvt = new SkillTriggerSys.AttackCalcAt(trigger.ActTriggerOwner);
        // act[0] and act[1] are read by index, so they must stay in the burn-then-regen order
        // added below.
        atkCalcEvt.preCalcFunc = (c, dmgVal) =>
        {
            var dec = trigger.act[0] as MpRegen;
            var regen = trigger.act[1] as MpRegen;

            // 100.0f keeps the division in floating point; for example, 250 damage with arg_1 = 10
            // gives 25.
            float val = dmgVal * (trigger.arg_1 / 100.0f);
            // Floors the amount at 1, so 5 damage at 10% gives 0.5, which is raised to 1.
            val = Mathf.Max(val, 1);

            // The negated value drains; 25 becomes -25 on the attacked character.
            dec.regenValue = (int)-val;
            Debug.Log("--- mana burn dmg: " + dmgVal + " // Dec val : " + dec.regenValue + " // trigger arg: " + trigger.arg_1);
            regen.regenValue = (int)val;
            // The drain goes to the attacked character c, and the regen goes to the trigger owner.
            dec.Apply(c);
            regen.Apply(trigger.triggerOwner);
            // Both actions are applied here, then false is returned, the value the other gates in
            // this file return when their condition fails.
            return false;
        };

        trigger.when = atkCalcEvt;

        // 개틀링 캐릭터 Mp 감소
        var burn = new MpRegen(charInfo);

        // 랜드 Mp 회복
        var downUser = new MpRegen(charInfo);
        // burn is act[0] and downUser act[1]; both start with no regenValue set, and the damage
        // handler fills it in on each attack.
        trigger.AddAction(burn).AddAction(downUser);
        
        trigger.SetEvent();
        return trigger;
    }

    // REDUCE_BOSS_DAMAGE_AND_RECOVERY_MP : pir_garand_0
    public SkillTrigger REDUCE_BOSS_DAMAGE_AND_RECOVERY_MP(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        // Boss hits on the owner or on allies are reduced by arg_1, and at each turn start every
        // ally gets the permanent MP regen of arg_2.
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);

        // When the attacker is a boss, act[0], the damage decrease, is applied to the hit
        // character; other attackers do nothing here.
        var hitEvt = new SkillTriggerSys.HitAt((ID, atkCha, hitCha) =>
        {
            if (atkCha.IsBoss)
            {
                var bossDmgDec = trigger.act[0];
                bossDmgDec.Apply(hitCha);
            }
        });
        trigger.when = hitEvt;

        // This second assignment to `when` adds the turn-start handler; hitEvt keeps its own
        // reference for the ally registrations below.
        trigger.when = new SkillTriggerSys.TurnStartAt((ID, c) =>
        {
            var regenAct = trigger.act[1];
            var allies = allyGetter(trigger.triggerOwner);
            for (int i = 0; i < allies.Count; i++)
            {
                // Only the owner's regen waits on preCue, with an empty target list, and runs
                // inside its completion callback.
                if (trigger.triggerOwner == allies[i])
                {
                    trigger.preCue(trigger.triggerOwner, new List<Character>(), trigger.GetID, trigger.Idx,
                        () =>
                        {
                            trigger.ApplyAct(trigger.act[1], allies[i]);
                        }
                    );
                }
                else
                    trigger.ApplyAct(trigger.act[1], allies[i]);
            }
            // StartReady is called after the loop whether or not any ally was found.
            c.StartReady();
        });

        // 보스 공격 피해 감소
        var dmgDec = new CastDmgDecBuff(charInfo);
        dmgDec.val = trigger.arg_1;
        dmgDec.isInstance = true;
        // lifeTurn 0 together with isInstance marks a reduction meant for the current hit only.
        dmgDec.lifeTurn = 0;
        
        // 영구 마나 회복
        var mpRegen = new MpRegen(charInfo, trigger.arg_2, true);

        // 자신 이벤트 등록
        trigger.AddAction(dmgDec).AddAction(mpRegen);
        // Registers the events on the owner through SetEvent with the owner passed in.
        trigger.SetEvent(trigger.triggerOwner);

        // 아군 이벤트 등록
        var allyList = allyGetter(charInfo);
        // The ally list is taken once when the trigger is built.
        for (int i = 0; i < allyList.Count; i++)
        {
            // The owner is skipped because its events were registered just above.
            if (allyList[i] == charInfo)
                continue;
            // Registers only hitEvt on other allies, so the boss damage reduction also reacts when
            // they are hit.
            trigger.SetEvent(hitEvt, allyList[i]);
        }
            
        return trigger;
    }


    public SkillTrigger MP_RECOVERY_SKILL(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        // When the owner casts a skill, regains arg_2 percent of the MP spent.
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);

        var skillCastEvt = new SkillTriggerSys.SkillCastAt(trigger.ActTriggerOwner);
        skillCastEvt.preCalcFunc = (c, usedMp) => 
        {
            var regen = trigger.act[0] as MpRegen;
            // For example, 40 MP used with arg_2 = 25 gives 40 × 0.25 = 10; the int cast drops any
            // fraction.
            regen.regenValue = (int)(usedMp * (trigger.arg_2 / 100.0f));
            return true;
        };

        trigger.when = skillCastEvt;
        // The condition uses the constant 100 where the other methods pass arg_1.
        trigger.GetEvent(0).condition = new TriggerCondition(100, skillInfo);
        var mpRegen = new MpRegen(charInfo);

        trigger.AddAction(mpRegen);
        trigger.SetEvent();
        return trigger;
    }


    // BLEEDING : knife_0
    public SkillTrigger BLEEDING(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        // When the owner's attack damage is calculated, a bleed of arg_1 percent of that damage is
        // set on the DotBleedDamage action before it is applied.
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);

        var attackCalcEvt = new SkillTriggerSys.AttackCalcAt(trigger.ActTriggerTarget);
        attackCalcEvt.preCalcFunc = (c, val)=> 
        {
            // For example, 200 damage with arg_1 = 15 gives 30.
            int dmgVal = (int)(val * (trigger.arg_1 / 100.0f));
            // The type check writes dmgVal only when act[0] is a DotBleedDamage, and the gate
            // returns true in either case.
            if(trigger.act[0] != null && trigger.act[0] is SkillTriggerSys.DotBleedDamage)
            {
                SkillTriggerSys.DotBleedDamage dmg = trigger.act[0] as SkillTriggerSys.DotBleedDamage;
                dmg.dmgVal = dmgVal;
            }
            return true;
        };

        trigger.when = attackCalcEvt;

        // Built with 0 in the slot where the bleed damage is then refreshed by the gate on each
        // attack.
        var dot = new SkillTriggerSys.DotBleedDamage(charInfo, script_player, idx, 0, trigger.arg_2, 1);

        trigger.AddAction(dot);

        trigger.SetEvent();
        return trigger;
    }


    // MP_RECOVERY_AND_GOLD_UP_BY_KNOCKBACK : knife_1
    public SkillTrigger MP_RECOVERY_AND_GOLD_UP_BY_KNOCKBACK(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        // On a knockback, grants MP arg_1 and gold arg_2 through separate actions.
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);
        trigger.when = new SkillTriggerSys.KnockbackAt(trigger.ActTriggerTarget);

        var mp = new MpRegen(charInfo);
        mp.regenValue = trigger.arg_1;

        // The gold action takes the player and arg_2 directly in its constructor.
        var gold = new AddGold(charInfo, script_player, trigger.arg_2);

        trigger.AddAction(mp).AddAction(gold);

        trigger.SetEvent();
        return trigger;
    }

    // DEMONHUNTER_DOUBLE : hunter_1
    public SkillTrigger DEMONHUNTER_DOUBLE(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        // On an AtkDoubleAt event that passes the arg_1 condition, performs one extra strike built
        // from the caster, player and skill info.
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);

        trigger.when = new SkillTriggerSys.AtkDoubleAt(trigger.ActTriggerTarget);

        trigger.GetEvent(0).condition = new TriggerCondition(trigger.arg_1, skillInfo);

        var plus = new OneMoreStrike(charInfo, script_player, skillInfo);

        trigger.AddAction(plus);

        trigger.SetEvent();
        return trigger;
    }
}
