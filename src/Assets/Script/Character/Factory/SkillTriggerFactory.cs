/*
 * Builds the combat SkillTrigger objects for passive skills, one factory method per skill, on a
 * singleton shared across the game. Each method gets a trigger from NewTrigger, then assigns one
 * or more events to trigger.when, gating checks to preCalcFunc, conditions and Action objects, and
 * ends with SetEvent. The code treats GetEvent(n) as the n-th event assigned to when, so
 * GetEvent(0) and GetEvent(1) depend on the order of those assignments. Many skills add a
 * BattleStartAt that resets event 0's condition or binds an event to characters, then calls
 * PawnHandler.PopBattleStartEvent. Tile-bound skills go through MakeTileTriggerAtRate with a
 * provider that filters the owner's behaviour tiles.
 */
using Assets.script.Turn;
using GameAsset;
using System.Collections.Generic;
using UnityEngine;
using VGameData;
using static HFramework.RandomUtils;
using SkillTriggerSys;

public partial class SkillTriggerFactory : HFramework.Singleton<SkillTriggerFactory>
{
    #region trigger action
    /// <summary>
    /// Freezes the hit character when a hit would leave it at 10% HP or less, with at most one
    /// activation per battle through a FlagCondition that is reset at battle start.
    /// </summary>
    public SkillTrigger ICE_HP_LOW(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);
        HitCalcAt hp_at = new HitCalcAt(trigger.ActTriggerOwner);
        hp_at.preCalcFunc = (attacker, hitCha, val) =>
        {
            // A character already holding a buff whose ID equals this skill's ID never triggers
            // the effect again.
            for (int i = 0; i < hitCha.BuffContainer.Count; i++)
            {
                if (hitCha.BuffContainer[i].ID == skillInfo.ID)
                    return false;
            }

            script_player.skipHitMotion = true;
            // re_hp is the HP left after the hit. GetHpRate(val) returns a fraction rather than a
            // percent, as the comparison with 0.1f shows.
            float re_hp = hitCha.GetHP() - val;
            float next_rate = hitCha.GetHpRate(val);
            // The condition is read from event 0, the HitCalcAt, which is given a FlagCondition
            // below. Without an active flag the hook does nothing.
            var condition = trigger.GetEvent(0).condition as FlagCondition;
            if (condition == null || condition.active == false)
                return false;

            if (next_rate <= 0.1f)
            {
                // A lethal hit is offset by passing -re_hp + 1 to ChangeHp: 50 HP against 60
                // damage gives re_hp -10, so ChangeHp(11) is called.
                if (re_hp <= 0)
                    hitCha.ChangeHp((int)-re_hp + 1);
                return true;
            }
            else if (trigger.GetEvent(0) != null)
            {
                return false;
            }
            
            return false;
        };
        trigger.when = hp_at;

        // Clears event 0's flag at every battle start so the freeze can fire again in the next
        // battle.
        trigger.when = new BattleStartAt(delegate (ushort _id, Character c)
        {
            var sub_trigger = trigger.GetEvent(0);
            if (sub_trigger != null)
            {
                sub_trigger.condition.ConditionReset();
                PawnHandler.Instance.PopBattleStartEvent();
            }
            return;
        });

        // Runs after both when assignments, so GetEvent(0) here is the HitCalcAt, not the
        // BattleStartAt.
        trigger.GetEvent(0).condition = new FlagCondition();

        // The Ice action uses arg_1 as its value and lasts two turns.
        var act = new Ice(charInfo, 0, trigger.arg_1);
        act.lifeTurn = 2;
        trigger.AddAction(act);
        trigger.SetEvent(null);
        return trigger;
    }

    /// <summary>
    /// Survives a lethal blow at 1 HP if the owner's HP before the blow was at least arg_1 percent
    /// of max HP. The FlagCondition, reset at battle start, gates it.
    /// </summary>
    public SkillTrigger SURVIVAL(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);
        DeadAt hp_at = new DeadAt(trigger.ActTriggerOwner);
        FlagCondition condition = new FlagCondition();

        hp_at.preCalcFunc = (int origHp, int dmg) =>
        {
            // Percent of max HP before the damage. With max 200 and origHp 150 it is 75, so an
            // arg_1 of 70 lets the owner survive.
            float orig_rate = (float)origHp / (float)trigger.triggerOwner.GetFieldUnitData().GetMaxHP() * 100.0f;
            if (orig_rate >= trigger.arg_1 && condition.IsEnable() == true)
            {
                script_player.PlayReviveEf(trigger.triggerOwner);
                trigger.triggerOwner.SetHP(1);                
                return true;
            }
            return false;
        };        
        trigger.when = hp_at;

        // The same FlagCondition instance is checked inside preCalcFunc and attached to event 0,
        // so a reset at battle start re-enables both.
        trigger.GetEvent(0).condition = condition;
        trigger.when = new BattleStartAt(delegate (ushort _id, Character c)
        {
            var sub_trigger = trigger.GetEvent(0);
            if (sub_trigger != null)
            {
                sub_trigger.condition.ConditionReset();
                PawnHandler.Instance.PopBattleStartEvent();
            }
            return;
        });
        trigger.SetEvent(null);
        return trigger;
    }

    /// <summary>
    /// Variant of SURVIVAL limited by a CountLimitCondition built from arg_2. It sets HP through
    /// ChangeHp and plays the precast effect in place of the revive effect.
    /// </summary>
    public SkillTrigger SURVIVAL_LIMIT_2(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {   
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);

        DeadAt hp_at = new DeadAt(trigger.ActTriggerOwner);        
        CountLimitCondition condition = new CountLimitCondition(trigger.arg_2);

        hp_at.preCalcFunc = (int origHp, int dmg) =>
        {
            float orig_rate = (float)origHp / (float)trigger.triggerOwner.GetFieldUnitData().GetMaxHP() * 100.0f;
            // Fires only while the condition's count is at least its Val, and the HP check uses
            // the same percent formula as SURVIVAL.
            if (orig_rate >= trigger.arg_1 && condition.count >= condition.Val)
            {
                trigger.triggerOwner.ChangeHp(1, false);
                var sp_target = new List<Character>();
                sp_target.Add(charInfo);
                script_player.ShowPrecastingEffect(charInfo, sp_target, skillInfo.ID, idx, null);
                return true;
            }
            return false;
        };

        // The condition is attached to the DeadAt, which becomes event 0, so the BattleStartAt
        // reset below acts on this CountLimitCondition.
        hp_at.condition = condition;
        trigger.when = hp_at;

        trigger.when = new BattleStartAt(delegate (ushort _id, Character c)
        {
            var sub_trigger = trigger.GetEvent(0);
            if (sub_trigger != null)
            {
                sub_trigger.condition.ConditionReset();
                PawnHandler.Instance.PopBattleStartEvent();
            }
            return;
        });
        trigger.SetEvent(null);
        return trigger;
    }

    /// <summary>
    /// Transforms the owner once the HP left after a hit falls to arg_1 percent or less, as long as
    /// the hit does not kill.
    /// </summary>
    public SkillTrigger COUNTER_UP_DARK_LORD(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx,
        SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);

        HitCalcAt hp_at = new HitCalcAt(trigger.ActTriggerOwner);
        hp_at.preCalcFunc = (attacker, hitCha, val) =>
        {
            int re_hp = hitCha.GetHP() - val;
            // Integer percent, truncated. With max 1000, HP 400 and a hit of 250, re_hp is 150 and
            // the rate is 15, so an arg_1 of 20 triggers.
            int next_rate = (int)((float)re_hp / (float)hitCha.GetFieldUnitData().GetMaxHP() * 100.0f);
            if (next_rate <= trigger.arg_1)
            {
                // Killing hits are excluded, since the transform needs a living owner.
                if (re_hp > 0)
                    return true;
                return false;
            }
            return false;
        };
        hp_at.condition = new FlagCondition();

        trigger.when = hp_at;

        // Event index 0 is the HitCalcAt, whose FlagCondition this call is given along with
        // charInfo.
        trigger.ResetBattleEndClear_Flag(charInfo, 0);

        var act = new TransformDarkLord(charInfo, script_player, trigger.arg_2, idx);

        trigger.AddAction(act);

        trigger.SetEvent(null);
        return trigger;
    }

    /// <summary>
    /// At battle start, casts a shield of strength arg_1 that lasts one unit of lifeTime on the
    /// targets returned by allyGetter.
    /// </summary>
    public SkillTrigger SHIELD_START(T_Skill_Info skillInfo, Player script_player, Character charInfo,
        int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);
        trigger.when = new BattleStartAt(trigger.ActTriggerGetingTarget);
        trigger.targetGetter = allyGetter;

        var act = new CastShield(charInfo, script_player, trigger.arg_1);
        act.lifeTime = 1;
        trigger.AddAction(act);
        trigger.SetEvent(null);
        return trigger;
    }

    public SkillTrigger DISPEL_HP_LOW_AND_HEAL(T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);
        // The activation callback highlights the skill range around charInfo and passes Show only
        // the allies standing inside that range.
        HitCalcAt hp_at = new HitCalcAt((ID, attacker, hitCha, val) =>
        {
            List<Character> shows = new List<Character>();
            List<Character> allies = allyGetter(trigger.triggerOwner);
            List<IntVector2> area_list = VSkillManager.Instance.GetAttackArea(skillInfo._skill_range, charInfo._tileIndex, trigger.triggerOwner);
            script_player.ShowAreaEf(area_list, ActionTile.TileType.Skill_Range);
            for (int i = 0; i < allies.Count; i++)
            {
                if (area_list.Contains(allies[i]._tileIndex))
                {
                    shows.Add(allies[i]);
                }
            }
            trigger.Show(ID, shows);
        });

        hp_at.preCalcFunc = (attacker, hitCha, val) =>
        {
            // After-hit HP as a percent. The comparison truncates it, but the > 0 check uses the
            // float, so lethal hits (0) never trigger while 0.5% still does. For example, 25.4
            // becomes 25, which passes an arg_1 of 30.
            float next_rate = hitCha.GetHpRate(val) * 100.0f;
            int changeRate = trigger.arg_1;
            if ((int)next_rate <= changeRate && next_rate > 0)
            {
                return true;
            }
            return false;
        };
        trigger.when = hp_at;

        // Gives event 0, the HitCalcAt, a flag that the BattleStartAt below clears each battle,
        // limiting the effect to one per battle.
        trigger.GetEvent(0).condition = new FlagCondition();

        trigger.when = new BattleStartAt(delegate (ushort _id, Character c)
        {
            var sub_trigger = trigger.GetEvent(0);
            if (sub_trigger != null)
            {
                sub_trigger.condition.ConditionReset();
                PawnHandler.Instance.PopBattleStartEvent();
            }
            return;
        });

        var dispell = new Dispell(charInfo);
        var regen = new HpRegen(charInfo, trigger.arg_2, false);
        // AddAction returns the trigger, so the actions are chained. Dispell is added before the
        // arg_2 HpRegen.
        trigger.AddAction(dispell).AddAction(regen);
        trigger.SetEvent(null);
        return trigger;
    }

    /// <summary>
    /// Lets the owner join attacks: when a bound character hits a unit inside the owner's skill
    /// range, a SupportAttack is applied to that unit.
    /// </summary>
    public SkillTrigger SUPPORT_ATTACK(T_Skill_Info skillInfo, Player script_player, Character charInfo,
        int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);

        trigger.when = new BattleStartAt(delegate (ushort ID, Character c)
        {
            // Binds event 1, the HitAt assigned below, to each battle enemy not yet recorded as
            // applied.
            var enemies = CharacterContainer.Instance.GetBattleEnemies(trigger.triggerOwner);
            for (int i = 0; i < enemies.Count; i++)
            {
                if (trigger.GetEvent(1) == null)
                    continue;
                if (trigger.IsApplyChar(enemies[i]) == false)
                    trigger.GetEvent(1).SetEvent(enemies[i]);
            }
            PawnHandler.Instance.PopBattleStartEvent();
            return;
        });

        trigger.when = new HitAt(delegate (ushort ID, Character atk, Character hit)
        {
            // The owner's own attacks are ignored, so a support attack cannot chain off itself.
            if (atk == trigger.triggerOwner)
                return;

            if (trigger == null)
                return;
            if (trigger.act == null)
                return;

            SupportAttack act = trigger.act[0] as SupportAttack;
            var tile_list = VSkillManager.Instance.GetAttackArea(skillInfo._skill_range, trigger.triggerOwner._tileIndex);
            if (tile_list.Contains(hit._tileIndex))
            {
                Debug.LogWarning($"support attack active // {Localization.Get(atk._name)}, {hit._name}");
                // Damage is the owner's attack value scaled by arg_2 percent: 300 attack with an
                // arg_2 of 50 gives 150. It is stored on the shared SupportAttack action before it
                // is applied.
                int dmg = (int)(charInfo.GetAttackValue(1) * (trigger.arg_2 / 100.0f));
                act.dmgVal = dmg;
                trigger.ApplyAct(act, hit);
            }
            return;
        });

        // Event 1 is gated by a TriggerCondition built from arg_1 and the skill info.
        trigger.GetEvent(1).condition = new TriggerCondition(trigger.arg_1, skillInfo);
        var skillIndex = GetSkillindex(charInfo, skillInfo.ID);
        SupportAttack attack_act = new SupportAttack(charInfo, script_player, skillInfo);
        trigger.AddAction(attack_act);
        trigger.SetEvent(trigger.triggerOwner);
        return trigger;
    }

    /// <summary>
    /// Lets the owner take part of the damage done to nearby allies. Allies within range 2 of the
    /// owner have arg_1 percent of each hit cut, and that part is reported against the owner.
    /// </summary>
    public SkillTrigger CHIVALRY(T_Skill_Info skillInfo, Player script_player, Character charInfo,
        int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);

        trigger.when = new BattleStartAt(delegate (ushort ID, Character c)
        {
            var allies = allyGetter(trigger.triggerOwner);
            for (int i = 0; i < allies.Count; i++)
            {
                if (trigger.triggerOwner == allies[i])
                    continue;
                if (trigger.IsApplyChar(allies[i]) == false)
                {
                    // Looks up the event by type rather than by index, then records each bound
                    // ally so later battles skip it.
                    var trigger_event = trigger.GetEvent<HitCalcAt>();
                    if (trigger_event == null)
                        continue;
                    trigger_event.SetEvent(allies[i]);
                    trigger.AddApplyChar(allies[i]);
                }                    
            }
            PawnHandler.Instance.PopBattleStartEvent();
            return;
        });

        trigger.when = new HitCalcAt(delegate (ushort ID, Character attackCha, Character hitCha, int dmg)
        {

            // The range is fixed at 2 around the owner's tile, not taken from the skill data.
            List<IntVector2> area_list = VSkillManager.Instance.GetAttackArea(2, trigger.triggerOwner._tileIndex);
            if (area_list.Contains(hitCha._tileIndex))
            {
                if (trigger == null)
                {
                    Debug.LogError("not found trigger");
                    return;
                }

                if (trigger.act == null)
                {
                    Debug.LogError("not found act list object");
                    return;
                }

                if (trigger.act[0] == null)
                {
                    Debug.LogError("not found actor");
                    return;
                }

                CHIVALRY act = trigger.act[0] as CHIVALRY;
                float decVal = dmg * (trigger.arg_1 / 100.0f);
                Debug.Log("dec val: " + decVal);


                // Mathf.RoundToInt rounds halves to even: a hit of 25 with an arg_1 of 50 gives
                // 12.5, then 12, so the ally keeps v = 13 and the owner receives 12.
                int iDec = Mathf.RoundToInt(decVal);
                act.v = dmg - iDec;

                trigger.Show(ID, hitCha);
                script_player.SkillDamageTrigger(attackCha, trigger.triggerOwner, 4, idx, iDec);
            }
            return;
        });

        var chivalry = new CHIVALRY(charInfo);
        trigger.AddAction(chivalry);

        // Binds event 0, the BattleStartAt, to the owner itself.
        trigger.GetEvent(0).SetEvent(trigger.triggerOwner);
        trigger.SetEvent(null);
        return trigger;
    }

    /// <summary>
    /// Heals the owner by arg_1 when another character, ally or enemy, is healed by a different
    /// action.
    /// </summary>
    public SkillTrigger HP_RECOVERY_BY_MELEE(T_Skill_Info skillInfo, Player script_player, Character charInfo,
        int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);
        trigger.when = new BattleStartAt(delegate (ushort ID, Character c)
        {
            // Binds event 1, the HpRecoverActionAt, to every ally and enemy not yet recorded, so
            // heals on any of them are observed.
            var allies = allyGetter(trigger.triggerOwner);

            for (int i = 0; i < allies.Count; i++)
            {
                if (trigger.IsApplyChar(allies[i]) == false)
                {
                    if (trigger.GetEvent(1) == null)
                        return;
                    trigger.GetEvent(1).SetEvent(allies[i]);
                    trigger.AddApplyChar(allies[i]);
                }                    
            }
            var enemies = enemyGetter(trigger.triggerOwner);
            for (int i = 0; i < enemies.Count; i++)
            {
                if(trigger.IsApplyChar(enemies[i]) == false)
                {
                    trigger.GetEvent(1).SetEvent(enemies[i]);
                    trigger.AddApplyChar(enemies[i]);
                }
            }
            PawnHandler.Instance.PopBattleStartEvent();
            return;
        });

        HpRecoverActionAt hp_at = new HpRecoverActionAt(delegate (ushort ID, Character healCha, Action _action, int val)
        {
            if (healCha == trigger.triggerOwner)
                return;

            // act[0] is the HpRegen built below, applied to the owner, not to the healed
            // character.
            Action act = trigger.act[0] as Action;
            trigger.ApplyAct(act, trigger.triggerOwner);
            return;
        });

        hp_at.condition = new HistoryCountLimitCondition(1);
        // Skips heals coming from this skill's own action and heals aimed at the owner. It then
        // defers to the HistoryCountLimitCondition's record of the healing action's ID.
        hp_at.preCalcFunc = (healTarget, _action, val) =>
        {
            int id = trigger.GetID;
            if (_action.ID == id)
                return false;
            if (healTarget == trigger.triggerOwner)
                return false;
            HpRecoverActionAt hp_at_instance = trigger.GetEvent<HpRecoverActionAt>();

            var temp_condition = hp_at_instance.condition as HistoryCountLimitCondition;
            if (temp_condition.HasActivateID(_action.ID) == false)
                return false;
            return true;
        };
        trigger.when = hp_at;

        // Passes event index 1, the HpRecoverActionAt that holds the HistoryCountLimitCondition.
        trigger.EveryTurnClear_History(charInfo, 1);

        HpRegen regen = new HpRegen(trigger.triggerOwner, trigger.arg_1, false);
        trigger.AddAction(regen);
        trigger.SetEvent(trigger.triggerOwner);
        return trigger;
    }

    /// <summary>
    /// At battle start, gives the owner an extra turn through InjectTurn, gated by a
    /// TriggerCondition built from arg_1.
    /// </summary>
    public SkillTrigger ACT_UP_START(T_Skill_Info skillInfo, Player script_player, Character charInfo,
        int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);

        trigger.when = new BattleStartAt(trigger.ActTriggerOwner);
        trigger.GetEvent(0).condition = new TriggerCondition(trigger.arg_1, skillInfo);
        InjectTurn turn_act = new InjectTurn(charInfo);
        trigger.AddAction(turn_act);

        trigger.SetEvent(trigger.triggerOwner);
        return trigger;
    }

    public SkillTrigger ACT_UP_START_NEIGHBOR(T_Skill_Info skillInfo, Player script_player, Character charInfo,
        int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);

        trigger.when = new BattleStartAt(trigger.ActTriggerGetingTarget);
        // Ignores calcCha and returns the allies on tiles inside the skill range around charInfo.
        // Empty tiles give null and are skipped.
        trigger.targetGetter = (calcCha) =>
        {
            List<Character> temp = new List<Character>();
            List<Character> allies = allyGetter(trigger.triggerOwner);
            List<IntVector2> area_list = VSkillManager.Instance.GetAttackArea(skillInfo._skill_range, charInfo._tileIndex, charInfo);
            for (int i = 0; i < area_list.Count; i++)
            {
                var cha = CharacterContainer.Instance.GetAlly(charInfo, area_list[i]);
                if (cha == null)
                    continue;
                temp.Add(cha);
            }
            return temp;
        };
        trigger.GetEvent(0).condition = new TriggerCondition(trigger.arg_1, skillInfo);
        InjectTurn turn_act = new InjectTurn(charInfo);
        trigger.AddAction(turn_act);

        trigger.SetEvent(trigger.triggerOwner);
        return trigger;
    }

    /// <summary>
    /// On attack, applies a MagicMark built with the owner's index for this skill, the fixed value
    /// 3 and the skill range.
    /// </summary>
    public SkillTrigger DAMAGE_MAGIC_SAME_TARGET(T_Skill_Info skillInfo, Player script_player, Character charInfo,
        int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);
        trigger.when = new AttackAt(trigger.ActTriggerTarget);

        var subIdx = GetSkillindex(charInfo, skillInfo.ID);
        var act = new MagicMark(charInfo, script_player, subIdx, 3, skillInfo._skill_range);
        trigger.AddAction(act);
        trigger.SetEvent(null);
        return trigger;
    }

    /// <summary>
    /// At battle start, lowers the owner's defense by arg_1 and passes the arg_2 attack buff to
    /// Show for the other allies. Both are infinite.
    /// </summary>
    public SkillTrigger ATK_UP_BY_DEF_DOWN(T_Skill_Info skillInfo, Player script_player, Character charInfo,
        int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);

        trigger.when = new BattleStartAt(delegate (ushort id, Character c)
        {
            // Copies the getter's list so removing the owner does not alter the list allyGetter
            // returns. targetGetter is read when the event fires, so assigning it afterwards still
            // works.
            List<Character> targets = new List<Character>(trigger.targetGetter(c));
            targets.Remove(trigger.triggerOwner);
            // act[0] is the defense debuff and act[1] the attack buff, following the AddAction
            // order below.
            trigger.ApplyAct(trigger.act[0], trigger.triggerOwner);
            trigger.Show(id, targets, trigger.act[1]);
        });

        trigger.targetGetter = allyGetter;

        var diff_def = new CastDefBuff(charInfo, true);
        diff_def.isInfinite = true;
        diff_def.isDebuff = true;
        diff_def.val = trigger.arg_1;

        var diff_atk = new CastAtkBuff(charInfo, true);
        diff_atk.isInfinite = true;
        diff_atk.val = trigger.arg_2;

        trigger.AddAction(diff_def).AddAction(diff_atk);

        trigger.SetEvent(null);
        return trigger;
    }

    /// <summary>
    /// Turns a share of the owner's damage into healing: before each attack calculation the HpRegen
    /// amount is set to arg_1 percent of the damage.
    /// </summary>
    public SkillTrigger ATK_VAMP_AND_ACC_UP_3(T_Skill_Info skillInfo, Player script_player, Character charInfo,
        int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);

        AttackCalcAt attack_at = new AttackCalcAt(trigger.ActTriggerOwner);
        attack_at.preCalcFunc = (Character t, int arg) =>
        {
            HpRegen hpRegenAction = trigger.act[0] as HpRegen;
            // Truncated share: 240 damage with an arg_1 of 25 gives 60. The function always
            // returns true, so every calculation activates the trigger.
            hpRegenAction.hpRegenValue = (int)(arg * (trigger.arg_1 / 100.0f));
            return true;
        };
        trigger.when = attack_at;

        // Built with 0 because preCalcFunc sets hpRegenValue before each activation.
        HpRegen act = new HpRegen(charInfo, 0, false);
        trigger.AddAction(act);
        trigger.SetEvent(null);
        return trigger;
    }

    /// <summary>
    /// arg_1 반격
    /// arg_2 해제 확률
    /// </summary>
    public SkillTrigger COUNTER_UP_CLEAR(T_Skill_Info skillInfo, Player script_player, Character charInfo,
        int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);

        // Raised directly on the unit's buffStat each time the factory builds this trigger, not
        // when the trigger fires.
        charInfo.GetFieldUnitData().buffStat.CounterRatio += trigger.arg_1;

        CounterAttackAt attackAt = new CounterAttackAt(trigger.ActTriggerHitTarget);
        attackAt.preCalcFunc = (Character attacker, Character c) =>
        {
            // IsHit rolls the random chance held in arg_2 on each counter attack.
            if (IsHit(trigger.arg_2))
                return true;
            return false;
        };
        trigger.when = attackAt;

        var act = new Dispell(charInfo);
        // forceAll is set so the dispel is not limited to a subset of effects.
        act.forceAll = true;
        trigger.AddAction(act);
        trigger.SetEvent(null);
        return trigger;
    }

    /// <summary>
    /// arg_1 마방 감소 - %
    /// </summary>
    public SkillTrigger MD_DOWN_PCT(T_Skill_Info skillInfo, Player script_player, Character charInfo,
        int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);

        // At battle start, the action is aimed at the owner's battle enemies.
        trigger.when = new BattleStartAt(trigger.ActTriggerBattleEnemies);

        // Made a debuff so it counts as a negative effect on the enemies.
        var act = new CastDefBuff(charInfo, trigger.arg_1, false, true, 100);
        act.isDebuff = true;
        trigger.AddAction(act);

        trigger.SetEvent(null);
        return trigger;
    }

    /// <summary>
    /// arg_1 반격 획득 감소 - %
    /// </summary>
    public SkillTrigger COUNTER_DOWN(T_Skill_Info skillInfo, Player script_player, Character charInfo,
        int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);

        // Same battle-start enemy targeting as MD_DOWN_PCT, with arg_1 passed to CastCounterRate.
        trigger.when = new BattleStartAt(trigger.ActTriggerBattleEnemies);

        var act = new CastCounterRate(charInfo, script_player, trigger.arg_1, 100, true);
        trigger.AddAction(act);

        trigger.SetEvent(null);
        return trigger;
    }

    /// <summary>
    /// arg_1 회복량 감소 - %
    /// </summary>
    public SkillTrigger RECOVER_VALUE_HP_DOWN(T_Skill_Info skillInfo, Player script_player, Character charInfo,
        int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        SkillTrigger trigger = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);

        // Same battle-start enemy targeting, with arg_1 passed to CastHpRegenControl.
        trigger.when = new BattleStartAt(trigger.ActTriggerBattleEnemies);

        var act = new CastHpRegenControl(charInfo, trigger.arg_1, 100, true);
        trigger.AddAction(act);

        trigger.SetEvent(null);
        return trigger;
    }

    public SkillTrigger J_REST_HP_MP_RECOVERY(T_Skill_Info skillInfo, Player script_player, Character charInfo,
    int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        // HP and MP amounts come from skill factors 1 and 2 for this skill level and the unit's
        // data.
        int hp = VSkillManager.Instance.SkillFactorValue(charInfo.GetFieldUnitData(), skillInfo, skillLv, 1);
        int mp = VSkillManager.Instance.SkillFactorValue(charInfo.GetFieldUnitData(), skillInfo, skillLv, 2);
        var act = new HpMpRegenAllAlly(charInfo, hp, mp, false);

        // There is no begin event, and the rate is 100. The provider below returns only the
        // owner's Battle_Move and Regenerate behaviour tiles.
        var BFTrigger = MakeTileTriggerAtRate(act, null, skillInfo, script_player, charInfo,
        skillLv, idx, 100, () =>
        {
            List<ActionTile> action_tile_list = charInfo.behaviourTile.FindAll((ActionTile m) =>
            {
                return m.Type == ActionTile.TileType.Battle_Move || m.Type == ActionTile.TileType.Regenerate;
            });
            return action_tile_list;
        });

        return BFTrigger;
    }

    public SkillTrigger J_ATK_LONGSHOT(T_Skill_Info skillInfo, Player script_player, Character charInfo,
    int skillLv, int idx, SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        int factor_1 = VSkillManager.Instance.SkillFactorValue(charInfo.GetFieldUnitData(), skillInfo, skillLv, 1);
        int factor_2 = VSkillManager.Instance.SkillFactorValue(charInfo.GetFieldUnitData(), skillInfo, skillLv, 2);
        // A single instance is shared by every activation, so val is overwritten before each
        // apply. It is a percent, instant buff with lifeTime 0.
        CastAtkBuff atkComp = new CastAtkBuff(charInfo, false);
        atkComp.hitCue = script_player.ShowHitActiveEffect;
        atkComp.ID = skillInfo.ID;
        atkComp.isPercent = true;
        atkComp.lifeTime = 0;
        atkComp.isInstance = true;

        AttackAt begin = new AttackAt((id, attacker, target) =>
        {
            int length = 0;
            Character calc_target = null;
            // The distance is measured to the attacker's current target enemy when it has one,
            // otherwise to the event's target.
            if (attacker._targetEnemy != null)
            {
                calc_target = attacker._targetEnemy;
            }
            else
            {
                calc_target = target;
            }
            length = IntVector2.DistanceCross(attacker._tileIndex, calc_target._tileIndex);
            // The bonus grows with distance: a factor_1 of 5 at distance 3 gives val 15.
            atkComp.val = factor_1 * length;

            List<Character> list = new List<Character>();
            list.Add(attacker);

            // The buff is applied only in the callback after the precast effect, so the effect
            // plays before the attack changes.
            script_player.ShowPrecastingEffect(attacker, list, skillInfo.ID, idx, () =>
            {
                atkComp.Apply(attacker);
            });
        });

        // The AttackAt is passed as the begin event, and the provider limits the trigger to the
        // owner's Battle_Attack tiles.
        var BFTrigger = MakeTileTriggerAtRate(atkComp, begin, skillInfo, script_player, charInfo,
         skillLv, idx, 100, () =>
         {
             List<ActionTile> action_tile_list = charInfo.behaviourTile.FindAll((ActionTile m) =>
             {
                 return m.Type == ActionTile.TileType.Battle_Attack;
             });
             return action_tile_list;
         });

        return BFTrigger;
    }
    #endregion
}
