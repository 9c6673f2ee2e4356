/*
 * Builds and runs the presentation of one skill use. Static factories create a context for a
 * battle-start, trigger or active skill, load the skill's effect prefab into the caster's slot,
 * and set a VfxType based on whether a prefab loaded and whether it names a motion. Play branches
 * on that type: VFX_Type hands the context to the player for effect and animation, while the other
 * two types can show skill info and then finish at once through PlayControlOps. A factory must run
 * before Play, because it sets the player, the resource name and the effect type.
 */
using System;
using UnityEngine;
using HFramework;
using Assets.script.Turn;

public class SkillDirectionContext {
    public enum ContextType {
        BattleStartType             = 0,
        TriggerType                 = 1,
        ActiveType                  = 2,
        PassiveType                 = 3
    }

    public enum VfxType {
        VFX_Type                    = 0,
        /// <summary>
        /// Default is an alias of VFX_Type, so both names have the value 0 and take the same switch
        /// case in Play.
        /// </summary>
        Default                     = VFX_Type,
        NonAnim                     = 1,
        NonVfxNonAnim               = 2
    }

    public enum State {
        Ready                       = 0,
        Playing                     = 1,
        Done                        = 2
    }

    public Character caster;
    public Player script_player;
    public ContextType type;
    public VfxType fxType;
    public bool isDone;
    public int skillIdx;
    public bool isShowDesc = true;
    public string skillResName;
    public string fxObjName;
    private Action callAction;
    public State state = State.Ready;
    /// <summary>
    /// The constructor is private, so contexts can only be made through the static factories.
    /// </summary>
    SkillDirectionContext(Character _caster) {
        this.caster = _caster;
    }

    /** <summary> 순서대로 SkillInfo, FX, Action(Turn Action, Battle Start, Battle End) </summary> */
    public bool Play() {
        Debug.Log($"Start Direction {caster.name}'s {skillResName}, type : {type}" + "VFX type" + fxType);
        switch (fxType) {
        case VfxType.NonVfxNonAnim:
        case VfxType.NonAnim:
            if (isShowDesc) {
                script_player.PlaySkillInfo(this);
            }
            // Only the no-animation types finish here. The VFX_Type branch leaves the state at
            // Playing and does not call PlayControlOps, so other code must call it to complete the
            // context.
            PlayControlOps();
            break;
        case VfxType.VFX_Type:
            state = State.Playing;
             script_player.PlaySkillEffectAndAnimation(this);
            break;
        default:
            break;
        }
        // Returns true on every path, including the default branch.
        return true;
    } // Play()

    public void PlayControlOps() {
        state = State.Done;

        // PopBattleStartEvent is called only for a battle-start context with neither effect nor
        // animation.
        if (fxType == VfxType.NonVfxNonAnim && type == ContextType.BattleStartType) {
            Singleton<PawnHandler>.Instance.PopBattleStartEvent();
        }

        // Only the battle-start and trigger factories set callAction. For active contexts this
        // method therefore only marks the state as Done.
        if (callAction != null) {
            // If the caster is not the character whose turn it is, the current-turn character is
            // shown again before the callback runs.
            if (!script_player.IsCurrentTurnCha(caster)) {
                script_player.ShowCurrentTurnCha();
            }
            
            callAction();
        }
    }

    /** <summary> 전투 시작 시 발동 되는 스킬 </summary> */
    public static SkillDirectionContext MakeBattleStartType(Character _caster, Player _player, int _index, Action _callAction) {
        SkillDirectionContext newContext = new SkillDirectionContext(_caster) {
            type = ContextType.BattleStartType,
            script_player = _player,
            skillIdx = _index,
            callAction = _callAction,
            state = State.Ready
        };

        // With no skill asset, the context is returned without a resource name, and fxType keeps
        // its default value 0 (VFX_Type).
        if (_caster.GetFieldUnitData().GetSkillAsset(newContext.skillIdx) == null) {
            return newContext;
        }
        newContext.skillResName = _caster.GetFieldUnitData().GetSkillResName(newContext.skillIdx);

        VfxType loadType = newContext.LoadEff();
        newContext.fxType = loadType;
        return newContext;
    } // MakeBattleStartType()

    public static SkillDirectionContext MakeTriggerType(Character _caster, Player _player,  int _index, Action _callAction, bool _start) {
        SkillDirectionContext newContext = new SkillDirectionContext(_caster) {
            type = ContextType.TriggerType,
            script_player = _player,
            skillIdx = _index,
            callAction = _callAction,
            state = State.Ready
        };
        
        GameAsset.T_Skill_Info skillAsset = _caster.GetUnitData().GetSkillAsset(newContext.skillIdx);
        if (skillAsset == null) {
            return newContext;
        }
        newContext.skillResName = _caster.GetUnitData().GetSkillResName(newContext.skillIdx);

        // When the triggered index equals the caster's active skill index, no prefab is loaded and
        // the context is classified as NonVfxNonAnim.
        if (_caster._activeSkillIndex == _index) {
            newContext.fxType = VfxType.NonVfxNonAnim;
        }
        else {
            VfxType loadType = newContext.LoadEff();
            newContext.fxType = loadType;
        }
        return newContext;
    } // MakeTriggerType()

    /** <summary> 사용자 액션 스킬 발동 </summary> */
    public static SkillDirectionContext MakeActiveType(Character _caster, Player _player) {
        SkillDirectionContext newContext = null;

        newContext = new SkillDirectionContext(_caster) {
            type = ContextType.ActiveType,
            script_player = _player,
            skillIdx = _caster._activeSkillIndex,
            isDone = false,
            state = State.Ready
        };
        
        if (_caster.GetFieldUnitData().GetSkillAsset(newContext.skillIdx) == null) {
            // Unlike the other two factories, this one returns null when the asset is missing, so
            // callers must check the result.
            return null;
        }
        
        newContext.skillResName = _caster.GetFieldUnitData().GetSkillAsset(newContext.skillIdx)._res_name;
        VfxType loadType = newContext.LoadEff();
        newContext.fxType = loadType;
        return newContext;
    } // MakeActiveType()

    VfxType LoadEff() {
        // SkillEffLoad also fills fxObjName as an out value.
        bool isSkillEffect = SkillEffLoad(caster, skillIdx, out fxObjName);

        if (isSkillEffect) {
            // Copies the caster's unique ID onto the loaded prefab's SkillStat component.
            SkillStat skillStat = caster._skillTrans[skillIdx].GetComponent<SkillStat>();
            skillStat.casterUID = caster._uniqID;

            if (skillStat.motionName.IsEmpty()) {
                return VfxType.NonAnim;
            } 
            return VfxType.VFX_Type;
        } // if
        return VfxType.NonVfxNonAnim;
    }
    
    public bool SkillEffLoad(Character _cha, int _idx, out string _name) {
        var res_name = string.Empty;
        // The prefab is loaded from "Skill/" plus the resource name only when the slot is empty.
        // The result is cached in _skillTrans, and later calls reuse it.
        if (_cha._skillTrans[_idx] == null) {
            res_name = _cha.GetUnitData().GetSkillResName(_idx);
            _cha._skillTrans[_idx] = GameManager.Instance.ResourcesLoadGameObject("Skill/" + res_name);
        }
        
        if (_cha._skillTrans[_idx] != null) {
            _name = _cha._skillTrans[_idx].gameObject.name;
            // The object is deactivated right after loading or reuse.
            _cha._skillTrans[_idx].gameObject.SetActive(false);
            return true;
        } else {
            // This branch is reached only after a failed load, so _name holds the resource name
            // that was tried.
            _name = res_name;
            return false;
        }
    }

    public bool IsEnabledEff(Character _cha, int _idx) {
        if (_cha._skillTrans[_idx] == null) {
            return false;
        }

        // activeInHierarchy is also false when any parent object is inactive.
        return _cha._skillTrans[_idx].gameObject.activeInHierarchy;
    }
}
