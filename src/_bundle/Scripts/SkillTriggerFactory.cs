/*
 * Builds the passive skill triggers for characters, one public method per skill, each taking the
 * skill row, skill level and slot index and returning a configured SkillTrigger. Most methods read
 * factor values 1 and 2 for the level from VSkillManager and build one or more actions such as
 * buffs, damage or crowd control. They wrap those actions in a timing object (AttackAt,
 * TriggerTileOnAt or AttackCalcAt) whose callback plays a precasting effect through the Player,
 * and the action is applied only in that effect's completion callback. The action, the timing
 * object, a rate or turn count and a tile selector are then handed to one of the MakeTileTrigger
 * helpers; the selector returns the ActionTiles on which the skill may fire. Actions and closures
 * are created once per call, so every activation of the returned trigger reuses and mutates the
 * same action objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameAsset;
using SkillTriggerSys;
using HFramework;
using VGameData;

public partial class SkillTriggerFactory : HFramework.Singleton<SkillTriggerFactory>
{
    #region 스킬 트리거 팩토리

    /// <summary>
    /// Self-buff on attack: at rate 100, on attack tiles next to the character, the attacker pays a
    /// share of its current HP and then receives a critical buff whose value is arg_2.
    /// </summary>
    public SkillTrigger J_ATK_CRITICAL
        (T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx,
            SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        // Factor 1 is the HP cost percentage used in the attack callback.
        var arg_1 = VSkillManager.Instance.SkillFactorValue(charInfo.GetFieldUnitData(), skillInfo, skillLv, 1);
        // Factor 2 becomes the critical buff value, copied into criComp each time the trigger
        // fires.
        var arg_2 = VSkillManager.Instance.SkillFactorValue(charInfo.GetFieldUnitData(), skillInfo, skillLv, 2);

        // Created with value 0; the real value is written just before each apply.
        var criComp = new CastCriBuff(charInfo, 0, true, 0);
        criComp.ID = skillInfo.ID;
        criComp.hitCue = script_player.ShowHitActiveEffect;

        var attackAt = new AttackAt(
            (ushort uID, Character attacker, Character targetCha) =>
            {
                // The cost is arg_1 percent of the attacker's current HP, truncated by the int
                // cast; for example HP 250 with arg_1 = 10 gives 25, while HP 5 with arg_1 = 10
                // gives 0.5, which truncates to 0.
                int dmgVal = (int) (attacker.GetHP() * arg_1 / 100f);
                // Clamped so the attacker always pays at least 1 HP per activation, which turns
                // the 0 from the low-HP example above into 1.
                dmgVal = Mathf.Max(1, dmgVal);
                // The HUD is given the negative change before ChangeHp applies it, then OnDealHud
                // reports the positive amount.
                attacker.LifeStatChangeHudOn(-dmgVal);
                attacker.ChangeHp(-dmgVal, false);
                script_player.OnDealHud(attacker, dmgVal, Player.dealHudType.Deal);
                // Set before the precasting effect starts, so the buff applied in the completion
                // callback carries the current arg_2.
                criComp.val = arg_2;

                List<Character> effectTargets = new List<Character>();
                effectTargets.Add(attacker);
                script_player.ShowPrecastingEffect(attacker, effectTargets, skillInfo.ID, idx, () =>
                    {
                        // The buff goes on the attacker, not on the attack's target.
                        criComp.Apply(attacker);
                    }
                );
            });

        SkillTrigger result = MakeTileTriggerAtRate
        (
            criComp
            , attackAt
            , skillInfo
            , script_player
            , charInfo
            , skillLv
            , idx
            , 100
            , () =>
            {
                // Keeps only attack tiles at distance at most 1 from the character's own tile; an
                // empty list comes back when no attack tile is that close.
                var changeTargetTiles = new List<ActionTile>();
                // 실제 공격 타일 
                List<ActionTile> atkTile = charInfo.behaviourTile.FindAll(delegate(ActionTile m)
                {
                    return m.Type == ActionTile.TileType.Battle_Attack;
                });
                for (int i = 0; i < atkTile.Count; i++)
                {
                    if(IntVector2.Distance(atkTile[i].tileIndex,charInfo._tileIndex)<=1)
                        changeTargetTiles.Add(atkTile[i]);
                }
                return changeTargetTiles;
            }
        );
        return result;
    }

    /// <summary>
    /// On an attack, at a chance of arg_1 on one randomly picked attack tile, stuns the target for
    /// arg_2.
    /// </summary>
    public SkillTrigger J_ATK_STUN
        (T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx,
            SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        var arg_1 = VSkillManager.Instance.SkillFactorValue(charInfo.GetFieldUnitData(), skillInfo, skillLv, 1);
        var arg_2 = VSkillManager.Instance.SkillFactorValue(charInfo.GetFieldUnitData(), skillInfo, skillLv, 2);

        var stunComp = new CastStun(charInfo);
        stunComp.ID = skillInfo.ID;
        stunComp.hitCue = script_player.ShowHitActiveEffect;
        // Stun duration comes from factor 2, set once when the trigger is built.
        stunComp.lifeTime = arg_2;
        var attackAt = new AttackAt(
            (ushort id, Character attacker, Character target) =>
            {
                List<Character> effectTargets = new List<Character>();
                effectTargets.Add(target);
                // The stun lands on the attack's target, after the precasting effect finishes.
                script_player.ShowPrecastingEffect(attacker, effectTargets, skillInfo.ID, idx, () => { stunComp.Apply(target); });
            });
        SkillTrigger result = MakeTileTriggerAtRate
        (
            stunComp
            , attackAt
            , skillInfo
            , script_player
            , charInfo
            , skillLv
            , idx
            , arg_1
            , () =>
            {
                var attackableTile = GetAttackTileRandomOne(charInfo);
                return attackableTile;
            }
        );
        return result;
    }

    /// <summary>
    /// Every third turn (turn count 3), hits all enemies in skill range with magic damage and heals
    /// the character in proportion to how many enemies were in range.
    /// </summary>
    public SkillTrigger J_DAMAGE_TURN_3
        (T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx,
            SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        var arg_1 = VSkillManager.Instance.SkillFactorValue(charInfo.GetFieldUnitData(), skillInfo, skillLv, 1);
        var arg_2 = VSkillManager.Instance.SkillFactorValue(charInfo.GetFieldUnitData(), skillInfo, skillLv, 2);
        // The skill's slot index on the character is looked up by ID and passed to DealMagic.
        int skillIdx = GetSkillindex(charInfo, skillInfo.ID);
        int range = skillInfo._skill_range;
        var dealAct = new DealMagic(charInfo, script_player, skillIdx);
        // Heal value starts at 0 and is recomputed on each activation from the enemy count.
        var heal = new HpRegen(charInfo, 0, false);
        var tileOnAt = new TriggerTileOnAt(
            (ushort id, Character attacker, ActionTile _tile) =>
            {
                List<Character> effectTargets = new List<Character>();
                // The area is taken around the character's own tile, not around the triggering
                // _tile.
                List<IntVector2> attackrange =
                    VSkillManager.Instance.GetAttackArea(range, charInfo._tileIndex);
                script_player.ShowAreaEf(attackrange, ActionTile.TileType.Skill_Range, false);

                for (int i = 0; i < attackrange.Count; i++)
                {
                    Character enemyCha =
                        CharacterContainer.Instance.GetBattleEnemy(charInfo, attackrange[i]);
                    // Cells with no battle enemy are skipped, so effectTargets holds only occupied
                    // cells.
                    if (enemyCha == null)
                        continue;
                    effectTargets.Add(enemyCha);
                }
                //힐량 설정
                heal.hpRegenValue = effectTargets.Count * arg_2;   //체력의 N%를 회복
                // The heal is applied immediately, before the precasting effect, so it lands
                // before any of the damage.
                heal.Apply(charInfo);

                //여러명에게 발사({enemyCha}순회)

                script_player.ShowPrecastingEffect(attacker, effectTargets, skillInfo.ID, idx, () =>
                {
                    // Each collected enemy takes one DealMagic application, in the order the area
                    // cells were listed.
                    for (int j = 0; j < effectTargets.Count; j++)
                    {
                        dealAct.Apply(effectTargets[j]);
                    }
                });
            });

        SkillTrigger result = MakeTileTriggerAtTurnCount
        (
            dealAct
            , tileOnAt
            , skillInfo
            , script_player
            , charInfo
            , skillLv
            , idx
            , 3
            , () =>
            {
                var attackableTile = GetAttackTileRandomOne(charInfo);
                return attackableTile;
            }
        );
        return result;
    }

    /// <summary>
    /// Spin attack that fires at rate 100 on attack tiles where at least two enemies are in reach,
    /// at the permanent cost of lowering the character's normal attack factor by arg_2.
    /// </summary>
    public SkillTrigger J_ATK_ALL
        (T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx,
            SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        var arg_1 = VSkillManager.Instance.SkillFactorValue(charInfo.GetFieldUnitData(), skillInfo, skillLv, 1);
        var arg_2 = VSkillManager.Instance.SkillFactorValue(charInfo.GetFieldUnitData(), skillInfo, skillLv, 2);

        //N%만큼 공격력 감소 시킴
        charInfo.GetFieldUnitData().buffStat.Norm_ATK_Factor += -arg_2;
        // Refreshes the character's status so the lowered attack factor takes effect; both steps
        // run each time this method is called, not when the trigger fires.
        charInfo.OnUpdateChaStatus();

        // The rotation action is applied from the attacker's position in the completion callback.
        var rotateAction = new DealRotatonAttack(charInfo, script_player);
        rotateAction.hitCue = script_player.ShowHitActiveEffect;
        rotateAction.ID = skillInfo.ID;

        AttackAt attackAt = new AttackAt(
            (ushort id, Character attacker, Character target) =>
            {
                //2개이상 적 처리 <-- 몬스터 2마리 이상 타격 시 -> 연쇄 전부 타격

                List<Character> effectTargets = new List<Character>();
                // The effect list holds the skill owner rather than the attacked target.
                effectTargets.Add(charInfo);

                script_player.ShowPrecastingEffect(attacker, effectTargets, skillInfo.ID, idx, () =>
                {
                    rotateAction.Apply(attacker);
                });
            }
        );

        SkillTrigger result = MakeTileTriggerAtRate
        (
            rotateAction
            , attackAt
            , skillInfo
            , script_player
            , charInfo
            , skillLv
            , idx
            , 100
            , () => //해당 타일이 강제 스킬 조건을 만족하는지 확인
            {
                // Collects attack tiles from which the character's attack range reaches two or
                // more enemies.
                var changeTargetTiles = new List<ActionTile>();
                // 실제 공격 타일 
                List<ActionTile> atkTile = charInfo.behaviourTile.FindAll(delegate(ActionTile m)
                {
                    return m.Type == ActionTile.TileType.Battle_Attack;
                });

                bool condition = false;

                for (int i = 0; i < atkTile.Count; i++)
                {
                    // The character's own attack range is laid out around each candidate attack
                    // tile.
                    List<IntVector2> range = VSkillManager.Instance.GetAttackArea(charInfo._attack_range, atkTile[i].tileIndex);

                    int attackcounter = 0;

                    for (int j = 0; j < range.Count; j++)
                    {
                        var tempEnemyCha = CharacterContainer.Instance.GetBattleEnemy(charInfo, range[j]);
                        if (tempEnemyCha != null)
                        {
                            attackcounter++;
                            // Enemies are added to the tile's Target list as they are found, even
                            // on a tile that ends up with only one enemy and is rejected.
                            atkTile[i].Target.Add(tempEnemyCha);
                        }

                        // Checked inside the scan, so it stops at the second enemy; with enemies
                        // in cells 1 and 4, the scan breaks at cell 4, later cells are never read
                        // and Target gains exactly two entries.
                        if (attackcounter >= 2)
                        {
                            condition = true;
                            changeTargetTiles.Add(atkTile[i]);
                            break;
                        }
                    }
                }

                // Returns null instead of an empty list when no attack tile qualified.
                if (!condition)
                {
                    return null;
                }
                else
                    return changeTargetTiles;
            }
        );
        return result;
    }

    /// <summary>
    /// At a chance of arg_1, grants an extra strike on a random attack tile, only while the
    /// character's turn type is NONE.
    /// </summary>
    public SkillTrigger J_ATK_DOUBLE
        (T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx,
            SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        var arg_1 = VSkillManager.Instance.SkillFactorValue(charInfo.GetFieldUnitData(), skillInfo, skillLv, 1);
        var arg_2 = VSkillManager.Instance.SkillFactorValue(charInfo.GetFieldUnitData(), skillInfo, skillLv, 2);

        OneMoreStrike oneMoreAtk = new OneMoreStrike(charInfo, script_player, skillInfo);

        TriggerTileOnAt tileOnAt = new TriggerTileOnAt(
            (ushort id, Character cha, ActionTile _tile) =>
            {
                List<Character> effectTargets = new List<Character>();
                effectTargets.Add(cha);

                script_player.ShowPrecastingEffect(cha, effectTargets, skillInfo.ID, idx, () =>
                {
                    oneMoreAtk.Apply(cha);
                }); //2번 공격
            });

        // Runs before the trigger fires and refuses it whenever the attacker is in any turn type
        // other than NONE.
        tileOnAt.preCalcFunc = (Character attacker) =>
        {
            if (attacker.turnType != Character.TurnType.NONE)
            {
                return false;
            }

            // Only the skill with this exact ID also calls OnAtkDoubleAt on the attacker before
            // firing.
            if (skillInfo.ID == 312009) //범차지
            {
                attacker.OnAtkDoubleAt(attacker);
            }
            return true;
        };

        // The same FlagCondition instance is set as tileOnAt's condition and later passed to
        // ResetRoundClear, so both share one flag.
        FlagCondition flagCondi = new FlagCondition();
        tileOnAt.condition = flagCondi;

        SkillTrigger result = MakeTileTriggerAtRate
        (
            oneMoreAtk
            , tileOnAt
            , skillInfo
            , script_player
            , charInfo
            , skillLv
            , idx
            , arg_1
            , () =>
            {
                // Mirrors the preCalcFunc check: outside turn type NONE no tile is offered at all.
                if (charInfo.turnType != Character.TurnType.NONE)
                {
                    return new List<ActionTile>();
                }

                var attackableTile = GetAttackTileRandomOne(charInfo);
                return attackableTile;
            }
        );
        // Called after the trigger is built, with the same charInfo and flag used above.
        result.ResetRoundClear(charInfo, flagCondi);
        return result;
    }

    /// <summary>
    /// At a chance of arg_1, on a hit, puts a two-turn damage-over-time on the hit enemy, with each
    /// tick dealing arg_2 percent of that hit's damage.
    /// </summary>
    public SkillTrigger J_ATK_PERSIST_PTC_2
        (T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx,
            SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        var arg_1 = VSkillManager.Instance.SkillFactorValue(charInfo.GetFieldUnitData(), skillInfo, skillLv, 1);
        var arg_2 = VSkillManager.Instance.SkillFactorValue(charInfo.GetFieldUnitData(), skillInfo, skillLv, 2);

        var dot = new DotDamage(charInfo, script_player, idx);
        // Two turns, fixed here rather than read from a skill factor.
        dot.lifeTurn = 2;

        var calcAt = new AttackCalcAt(
            (ushort uID, Character targetEenemy, int arg) =>
            {
                List<Character> effectTargets = new List<Character>();
                effectTargets.Add(targetEenemy);
                // The effect plays from the skill owner (charInfo) toward the hit enemy.
                script_player.ShowPrecastingEffect(charInfo, effectTargets, skillInfo.ID, idx, () => { dot.Apply(targetEenemy); });
            });

        calcAt.preCalcFunc = (Character hitCha, int dmgVal) =>
        {
            // For example, a hit of 300 with arg_2 = 20 gives 300 × 0.2 = 60 per tick, truncated
            // to an int.
            int val = (int) (dmgVal * (arg_2 / 100f));
            if (dot != null)
            {
                // The value is stored on the single shared dot object, so whichever hit last ran
                // this function sets the damage the next Apply uses.
                dot.dmgVal = val;
            }
            // Always true, so this function never blocks the trigger; it only updates the tick
            // damage.
            return true;
        };

        SkillTrigger result = MakeTileTriggerAtRate
        (
            dot
            , calcAt
            , skillInfo
            , script_player
            , charInfo
            , skillLv
            , idx
            , arg_1
            , () =>
            {
                var attackableTile = GetAttackTileRandomOne(charInfo);
                return attackableTile;
            }
        );
        return result;
    }

    /// <summary>
    /// When the battle ends, restores arg_1 HP and arg_2 MP to the targets returned by allyGetter,
    /// using NewTrigger directly rather than a tile helper.
    /// </summary>
    public SkillTrigger J_HP_MP_END
        (T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx,
            SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        var result = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);
        // The battle-end timing calls back into the trigger's own target-fetching activation.
        result.when = new BattleEndAt(result.ActTriggerGetingTarget);
        result.targetGetter = allyGetter;
        // The factor values are read from the trigger that NewTrigger filled in, not from
        // VSkillManager.
        var arg_1 = result.arg_1;
        var arg_2 = result.arg_2;

        var hpRegen = new HpRegenValue(charInfo, arg_1, false);
        var mpRegen = new MpRegen(charInfo);

        // The HP amount is passed both to the constructor and to this field; both use arg_1.
        hpRegen.hpRegenValue = arg_1;
        mpRegen.regenValue = arg_2;
        
        // AddAction returns the trigger so the calls chain; HP regeneration is added before MP
        // regeneration.
        result.AddAction(hpRegen).AddAction(mpRegen);
        // Called only after the timing, the target getter and both actions are in place.
        result.SetEvent();
        return result;
    }

    /// <summary>
    /// While MP is at least half of max MP, spends arg_1 MP on an attack to gain a one-attack
    /// attack buff of arg_2.
    /// </summary>
    public SkillTrigger J_ATK_UP_MP
        (T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx,
            SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        var arg_1 = VSkillManager.Instance.SkillFactorValue(charInfo.GetFieldUnitData(), skillInfo, skillLv, 1);
        var arg_2 = VSkillManager.Instance.SkillFactorValue(charInfo.GetFieldUnitData(), skillInfo, skillLv, 2); //공증 수치

        var atkVal = new CastAtkBuff(charInfo, true);
        atkVal.isInstance = true;
        // A lifetime of 0 combined with isInstance makes this a single-use buff, per the existing
        // note.
        atkVal.lifeTime = 0; //1번 공격 시 해제
        atkVal.ID = skillInfo.ID;
        atkVal.hitCue = script_player.ShowHitActiveEffect;
        atkVal.val = arg_2;

        var tileOnAt = new TriggerTileOnAt(
            (ushort id, Character cha, ActionTile _tile) =>
            {
                List<Character> effectTargets = new List<Character>();
                effectTargets.Add(cha);

                script_player.ShowPrecastingEffect(cha, effectTargets, skillInfo.ID, idx, () =>
                {
                    atkVal.Apply(cha);
                });
            });

        // Runs before firing, spends arg_1 MP, and always returns true, so the MP cost is paid
        // whenever this function is reached.
        tileOnAt.preCalcFunc = (Character c) =>
        {
            c.ChangeMp(-arg_1, false); //예정 증가량만큼 MP 소모
            //성공 시 효과  발동
            return true;
        };

        // Uses the precalc helper, passing a rate of 100 and an MP gate in addition to the tile
        // selector.
        SkillTrigger result = MakeTileTriggerAtPrecalc
        (
            atkVal
            , tileOnAt
            , skillInfo
            , script_player
            , charInfo
            , skillLv
            , idx
            , 100
            , (Character attacker) =>
            {
                // 몇 % 이상일 경우 조건
                //mp량이 50%이상이면 On
                float val = ((float) attacker.GetMP()/ (float) attacker.GetFieldUnitData().GetMaxMP()) * 100;
                // For example, 40 of 80 MP gives 50, which passes; 39 of 80 gives 48.75, which
                // fails.
                if (val >= 50)
                {
                    return true;
                }
                return false;
            }
            , () => //출발지에서 적용
            {
                var attackableTile = GetAttackTileRandomOne(charInfo);

                return attackableTile;
            }
        );
        return result;
    }

    /// <summary>
    /// Once per battle, gives every ally of the triggering character a defense buff of arg_2 and
    /// immunity, both lasting arg_1 turns, on a tile chosen near the fight.
    /// </summary>
    public SkillTrigger J_IMMUNE_START_AND_DEF_UP_PCT
        (T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx,
            SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        var arg_1 = VSkillManager.Instance.SkillFactorValue(charInfo.GetFieldUnitData(), skillInfo, skillLv, 1); // 버프 지속 턴
        //버프 지속 턴

        var arg_2 = VSkillManager.Instance.SkillFactorValue(charInfo.GetFieldUnitData(), skillInfo, skillLv, 2); // 방어력 증가량
        //방어력 증가량

        var immune = new CastImmune(charInfo, arg_1);
        immune.ID = skillInfo.ID;

        // The arg_1 lifetime passed here matches the immunity's duration.
        var defVal = new CastDefBuff(charInfo, arg_2, true, true, arg_1);
        defVal.ID = skillInfo.ID;
        defVal.hitCue = script_player.ShowHitActiveEffect;

        // The defense buff is listed before the immunity, so CastMultiAct receives them in that
        // order for each target.
        List<SkillTriggerSys.Action> actions = new List<SkillTriggerSys.Action>();
        actions.Add(defVal);
        actions.Add(immune);

        //한 Character에게 다중 사용
        var multiAct = new CastMultiAct(charInfo, actions);
        multiAct.ID = skillInfo.ID;
        multiAct.hitCue = script_player.ShowHitActiveEffect;

        var tileOnAt = new TriggerTileOnAt(
            (ushort uID, Character targetCha, ActionTile _tile) =>
            {
                // The allies come from GetAllies of the triggering character; each one receives
                // the whole multi-action in the completion callback.
                var targetList = CharacterContainer.Instance.GetAllies(targetCha);

                script_player.ShowPrecastingEffect(targetCha, targetList, skillInfo.ID, idx, () =>
                    {
                        for (int i = 0; i < targetList.Count; i++)
                        {
                            multiAct.Apply(targetList[i]);
                        }
                    }
                );
            });

        SkillTrigger result = MakeTileTriggerOnceAtBattle
        (
            multiAct
            , tileOnAt
            , skillInfo
            , script_player
            , charInfo
            , skillLv
            , idx
            , () =>
            {
                // Chooses the tile to fire on: when there is an attack tile, a move tile near a
                // random attack tile; otherwise the move tile nearest the first enemy.
                var changeTargetTiles = new List<ActionTile>();
                // 실제 공격 타일 
                List<ActionTile> atkTile = charInfo.behaviourTile.FindAll(delegate(ActionTile m)
                {
                    return m.Type == ActionTile.TileType.Battle_Attack;
                });

                // This branch runs when the character has no attack tiles at all.
                if (atkTile.Count <= 0)
                {
                    List<ActionTile> moveTile = charInfo.behaviourTile.FindAll(delegate(ActionTile m)
                    {
                        return m.Type == ActionTile.TileType.Battle_Move ||
                               m.Type == ActionTile.TileType.Regenerate;
                    });

                    // 999 serves as the starting best distance; because the comparison below is
                    // <=, a later tile with an equal distance replaces an earlier one.
                    int dist = 999;
                    ActionTile nearTile = null;
                    // Only the first enemy in this list is used as the distance reference.
                    List<Character> Chas = CharacterContainer.Instance.GetBattleEnemies(charInfo);

                    if (Chas.Count <= 0)
                    {
                        // With no enemies, falls back to a random move tile within distance 1.
                        changeTargetTiles = GetMoveTileRandomOneInnerDist(charInfo, 1);
                    }
                    else
                    {
                        for (int i = 0; i < moveTile.Count; i++)
                        {
                            int clacDist = IntVector2.Distance(moveTile[i].tileIndex, Chas[0]._tileIndex);
                            if (clacDist <= dist)
                            {
                                dist = clacDist;
                                nearTile = moveTile[i];
                            }
                        }
                        // When there are no move or regenerate tiles, nearTile stays null and that
                        // null is what gets added.
                        changeTargetTiles.Add(nearTile);
                    }
                }
                else
                {
                    // Picks one attack tile at random as the anchor for the move tile search.
                    ActionTile temp = atkTile[UnityEngine.Random.Range(0, (atkTile.Count - 1))];

                    List<ActionTile> dragTile = charInfo.behaviourTile.FindAll(delegate(ActionTile m)
                    {
                        // Candidates are move or regenerate tiles within distance 2 of the chosen
                        // attack tile.
                        return IntVector2.Distance(m.tileIndex, temp.tileIndex) <= 2 &&
                               (m.Type == ActionTile.TileType.Battle_Move ||
                                m.Type == ActionTile.TileType.Regenerate);
                    });

                    // When nothing is close enough, the list stays empty and no tile is offered.
                    if (dragTile != null && dragTile.Count > 0)
                    {
                        ActionTile drag = dragTile[UnityEngine.Random.Range(0, (dragTile.Count - 1))];
                        changeTargetTiles.Add(drag);
                    }
                }

                return changeTargetTiles;
            }
        );
        return result;
    }

    /// <summary>
    /// At a chance of arg_1 on any attack tile, knocks the attacked target back and then snares it.
    /// </summary>
    public SkillTrigger J_ATK_KNOCKBACK
        (T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx,
            SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        var arg_1 = VSkillManager.Instance.SkillFactorValue(charInfo.GetFieldUnitData(), skillInfo, skillLv, 1);
        var arg_2 = VSkillManager.Instance.SkillFactorValue(charInfo.GetFieldUnitData(), skillInfo, skillLv, 2);

        CastKnockback knockback = new CastKnockback(charInfo);
        knockback.ID = skillInfo.ID;
        knockback.hitCue = script_player.ShowHitActiveEffect;

        CastSnare snare = new CastSnare(charInfo);
        snare.ID = skillInfo.ID;
        snare.hitCue = script_player.ShowHitActiveEffect;

        var actions = new List<SkillTriggerSys.Action>();
        // The knockback is listed before the snare, so CastMultiAct receives them in that order.
        actions.Add(knockback);
        actions.Add(snare);

        var multiAct = new CastMultiAct(charInfo, actions);

        var attackAt = new AttackAt((ushort uID, Character attacker, Character targetCha) =>
        {
            var effectTargets = new List<Character>();
            effectTargets.Add(targetCha);

            script_player.ShowPrecastingEffect(attacker, effectTargets, skillInfo.ID, idx, () =>
                {
                    // Both actions go to the attacked target once the precasting effect finishes.
                    multiAct.Apply(targetCha);
                }
            );
        });
        SkillTrigger result = MakeTileTriggerAtRate
        (
            multiAct
            , attackAt
            , skillInfo
            , script_player
            , charInfo
            , skillLv
            , idx
            , arg_1, () =>
            {
                // Every attack tile qualifies, with no distance or enemy-count filter.
                var changeTargetTiles = charInfo.behaviourTile.FindAll(delegate(ActionTile m)
                {
                    return m.Type == ActionTile.TileType.Battle_Attack;
                });
                return changeTargetTiles;
            });
        return result;
    }


    /// <summary>
    /// Gives the attacker an instant attack buff of arg_2 when attacking from tiles at cross
    /// distance 2 or more, and registers a rush state with increment arg_1 on the character.
    /// </summary>
    public SkillTrigger J_ATK_RUN
        (T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx,
            SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        var arg_1 = VSkillManager.Instance.SkillFactorValue(charInfo.GetFieldUnitData(), skillInfo, skillLv, 1);
        var arg_2 = VSkillManager.Instance.SkillFactorValue(charInfo.GetFieldUnitData(), skillInfo, skillLv, 2);

        var atkBuff = new CastAtkBuff(charInfo, arg_2, true, 0, false, true);
        // Marked as instant, like the one-shot buff in J_ATK_UP_MP.
        atkBuff.isInstance = true;
        atkBuff.ID = skillInfo.ID;
        atkBuff.hitCue = script_player.ShowHitActiveEffect;

        AttackAt attackAt = new AttackAt(
            (ushort uID, Character attacker, Character targetCha) =>
            {
                var effectTargets = new List<Character>();
                effectTargets.Add(attacker);

                script_player.ShowPrecastingEffect(attacker, effectTargets, skillInfo.ID, idx, () =>
                    {
                        atkBuff.Apply(attacker);
                    }
                );
            });
        SkillTrigger result = MakeTileTriggerAtRate
        (
            atkBuff
            , attackAt
            , skillInfo
            , script_player
            , charInfo
            , skillLv
            , idx
            , 100
            , () =>
            {
                var changeTargetTiles = charInfo.behaviourTile.FindAll(delegate(ActionTile m)
                {
                    return m.Type == ActionTile.TileType.Battle_Attack;
                });
                var attackableTile = new List<ActionTile>();

                for (int i = 0; i < changeTargetTiles.Count; i++)
                {
                    // Keeps attack tiles whose DistanceCross from the character is 2 or more; a
                    // tile at cross distance 1 is dropped.
                    if (changeTargetTiles != null && changeTargetTiles.Count > 0 &&
                        IntVector2.DistanceCross(changeTargetTiles[i].tileIndex, charInfo._tileIndex) >= 2)
                    {
                        attackableTile.Add(changeTargetTiles[i]);
                    }
                }
                return attackableTile;
            }
        );
        // The rush state is registered when the trigger is built, whether or not the trigger ever
        // fires, and each call adds one more entry.
        var runAct = new RushAbnormalState();
        runAct.ID = skillInfo.ID;
        runAct.rushInc = arg_1;

        // The list is created on first use, so the character's _rush list holds every entry added
        // by calls to this method.
        if (charInfo._rush != null)
        {
            charInfo._rush.Add(runAct);
        }
        else
        {
            charInfo._rush = new List<RushAbnormalState>();
            charInfo._rush.Add(runAct);
        }
        return result;
    }


    /// <summary>
    /// At a chance of arg_1, from a random move tile, lowers the attack and critical stats of every
    /// battle enemy of the triggering character by arg_2.
    /// </summary>
    public SkillTrigger J_MP_KILL_RECOVERY
        (T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx,
            SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        var arg_1 = VSkillManager.Instance.SkillFactorValue(charInfo.GetFieldUnitData(), skillInfo, skillLv, 1);
        var arg_2 = VSkillManager.Instance.SkillFactorValue(charInfo.GetFieldUnitData(), skillInfo, skillLv, 2);

        var atkComp = new ATKComp(arg_2, true, true, true); //공격력 감소
        var cirComp = new CriComp(arg_2, true, true); //치명력 감소
        var actions = new List<BuffComp>();
        actions.Add(atkComp);
        actions.Add(cirComp);

        // Both stat components are bundled into one multi-buff, so each enemy receives both in one
        // Apply.
        var multiDebuff = new CastMultiBuff(charInfo, actions, arg_2, true, 1);
        multiDebuff.ID = skillInfo.ID;
        multiDebuff.hitCue = script_player.ShowHitActiveEffect;

        var tileOnAt = new TriggerTileOnAt(
            (ushort uID, Character targetCha, ActionTile _tile) =>
            {
                // The targets come from GetBattleEnemies of the triggering character; each one
                // receives the multi-debuff after the effect.
                var enemies = CharacterContainer.Instance.GetBattleEnemies(targetCha);
                
                script_player.ShowPrecastingEffect(targetCha, enemies, skillInfo.ID, idx, () =>
                    {
                        for (int i = 0; i < enemies.Count; i++)
                        {
                            multiDebuff.Apply(enemies[i]);
                        }
                    }
                ); //주위의 모든 적
            });

        SkillTrigger result = MakeTileTriggerAtRate
        (
            multiDebuff
            , tileOnAt
            , skillInfo
            , script_player
            , charInfo
            , skillLv
            , idx
            , arg_1, () => //출발지에서 적용
            {
                // The skill fires from a randomly chosen move tile rather than an attack tile.
                var moveTile = GetMoveTileRandomOne(charInfo);

                return moveTile;
            }
        );
        return result;
    }

    /// <summary>
    /// At a chance of arg_1 on a random attack tile, applies a defense-ignore buff once the
    /// precasting effect finishes.
    /// </summary>
    public SkillTrigger J_ATK_IGNORE_DEF
        (T_Skill_Info skillInfo, Player script_player, Character charInfo, int skillLv, int idx,
            SkillTrigger.TargetGetter allyGetter, SkillTrigger.TargetGetter enemyGetter)
    {
        var arg_1 = VSkillManager.Instance.SkillFactorValue(charInfo.GetFieldUnitData(), skillInfo, skillLv, 1);
        var arg_2 = VSkillManager.Instance.SkillFactorValue(charInfo.GetFieldUnitData(), skillInfo, skillLv, 2);

        CastDefIgnoreBuff def = new CastDefIgnoreBuff(charInfo, arg_2, true, true, true, true);
        def.ID = skillInfo.ID;
        def.hitCue = script_player.ShowHitActiveEffect;

        var tileOnAt = new TriggerTileOnAt(
            (ushort uID, Character targetCha, ActionTile _tile) =>
            {
                List<Character> effectTargets = new List<Character>();

                // The effect's target is the character's current target enemy if it has one, else
                // the tile's first Target; with neither, the callback returns without doing
                // anything.
                if (targetCha._targetEnemy != null)
                {
                    effectTargets.Add(targetCha._targetEnemy);
                }
                else if (_tile.Target.Count > 0 && _tile.Target[0] != null)
                {
                    effectTargets.Add(_tile.Target[0]);
                }
                else
                {
                    return;
                }

                script_player.ShowPrecastingEffect(targetCha, effectTargets, skillInfo.ID, idx, ()=>
                    {
                        // If the captured def variable is null, it is rebuilt with the same
                        // arguments, ID and hit cue as above.
                        if (def == null)
                        {
                            def = new CastDefIgnoreBuff(charInfo, arg_2, true, true, true, true);
                            def.ID = skillInfo.ID;
                            def.hitCue = script_player.ShowHitActiveEffect;
                        }

                        // The buff is applied to the tile's first Target, whichever character the
                        // effect was shown on.
                        def.Apply(_tile.Target[0]);
                    }
                );
            });

        SkillTrigger result = MakeTileTriggerAtRate
        (
            def
            , tileOnAt
            , skillInfo
            , script_player
            , charInfo
            , skillLv
            , idx
            , arg_1
            , () => //출발지에서 적용
            {
                // A single random attack tile is offered each time, through the shared helper.
                var attackableTile = GetAttackTileRandomOne(charInfo);
                return attackableTile;
            }
        );
        return result;
    }

    #endregion
    
}
