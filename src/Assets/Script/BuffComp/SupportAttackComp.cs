/*
 * Gives the caster's allies a follow-up attack. While active, each ally's OnStrikeCalcEvent calls
 * supportAttack. For a character outside the caster's camp, supportAttack computes a damage
 * amount, plays the precast effect and then injects a summon-supporter turn into PawnHandler. The
 * class also implements iPawn, so when that injected turn starts, StartTurn has the summon
 * component on the caster's skill transform attack, applies the stored damage and ends the turn.
 * target and supportDmg carry data from the trigger to the turn, and they hold only the latest
 * trigger's values.
 */
using UnityEngine;
using System.Collections.Generic;
using HFramework;
using VGameData;
using Assets.script.Turn;

public class SupportAttackComp : BuffComp,iPawn {
    public int skillIdx;
    public Character caster;

    private bool isRelative = false;
    private bool isPercent = false;
    /// <summary>
    /// Set from the caster's allies in the constructor; ResetEvent recomputes it from the restored
    /// target instead.
    /// </summary>
    private List<Character> applyChars;
    private Transform supportTrans;

    /// <summary>
    /// 発動カウント
    /// </summary>
    private int cnt;

    // 召喚Turn
    private PawnObserver supportAtkPawn;
    // skillIndex
    private int skillIndex;
    // target
    private Character target;

    /// <summary>
    /// Written in supportAttack and read in StartTurn.
    /// </summary>
    private float supportDmg;
    
    private BasicInternalInfo info = new BasicInternalInfo();

    public SupportAttackComp(int _ID,
        Player _player,Character _caster, int dmg, bool _isRelative,
        Transform _supportTrans) {

        this.ID = _ID;
        this.script_player = _player;
        this.caster = _caster;
        v = dmg;
        this.supportTrans = _supportTrans;
        applyChars = Singleton<CharacterContainer>.Instance.GetAllies(_caster);
        this.isRelative = _isRelative;

        skillIndex = _caster._activeSkillIndex;
        supportAtkPawn = new PawnObserver();
        supportAtkPawn.name = "SupportAttack";
        supportAtkPawn.uID = 0;
        supportAtkPawn.res_name = string.Empty;
        supportAtkPawn.order = 0;
    }

    public override string ToString() {
        return string.Empty;
    }

    public void supportAttack(Character t,int dmgVal) {

        
        Debug.LogWarning("++++ Call SupportAttack " + ID);
        // When t is in the caster's own camp, the method returns before counting or queuing
        // anything.
        if (caster.IsEnemyCamp == t.IsEnemyCamp) {
            return;
        }


        // With isRelative and v = 30, a dmgVal of 200 gives 200 * (30 / 100) = 60. Otherwise
        // supportDmg is v regardless of dmgVal.
        if (isRelative) {
            // 相対的な値として
            supportDmg =  (dmgVal) * ((float)v / 100);
        } else {
            // 絶対的な火力
            supportDmg = v;
        }

        cnt ++;

        List<Character> nt = new List<Character>();
        nt.Add(t);
        this.target = t;
        // This component is passed to the observer so that the injected turn calls back into
        // StartTurn.
        supportAtkPawn.SetEvent(this);
        supportAtkPawn.turnType = PawnObserver.TurnType.InstanceSumonSupporterTurn;
        script_player.ShowPrecastingEffect(caster, nt, ID, skillIdx, () => {

            Debug.LogWarning("Skill Trigger Summon############## @# " + ID);
            // The turn is injected only after the precast effect completes.
            Singleton<PawnHandler>.Instance.InjectTurn(supportAtkPawn, PawnObserver.TurnType.InstanceSumonSupporterTurn);

        }, false);
    }

    public override void SetEvent(Character targetCha) {
        info.targetUID = targetCha._uniqID;
        // 全部のaallyに残す

        for (int i = 0; i < applyChars.Count; ++i) {
            if (applyChars == null) {
                continue;
            }
            // Each call adds one more subscription per ally, so SetEvent and ResetEvent must be
            // balanced by RemoveEvent.
            applyChars[i].OnStrikeCalcEvent += supportAttack;
        }

    }

    public override void RemoveEvent(Character targetCha) {
        for (int i = 0; i < applyChars.Count; ++i) {
            if (applyChars == null) {
                continue;
            }
            applyChars[i].OnStrikeCalcEvent -= supportAttack;
            
        }
    }

    #region Transfer


    public void StartTurn(PawnObserver.TurnType _turnType, PawnObserver _forceTarget) {

        // If the skill transform has no iSkillSummonAttack, nothing happens, and NotifyTurnEnd is
        // not called.
        iSkillSummonAttack skillAtk = caster._skillTrans[skillIndex].GetComponent<iSkillSummonAttack>();
        if (skillAtk != null) {
            List<Character> atkChar = new List<Character>();
            atkChar.Add(target);
            skillAtk.SummonObjAttack(caster, atkChar, () => {
                // Damage is skipped when target is null or its HP is below 0, but NotifyTurnEnd
                // still runs inside the attack callback.
                if ((target != null) && (target.GetHP() >= 0)) {
                    script_player.SkillDamageTrigger(caster, target, 2, skillIndex, supportDmg);
                }
                supportAtkPawn.NotifyTurnEnd();
            });
        }
    }

    public void RoundEnd() {
    }

    /// <summary>
    /// Returning true lets the injected turn always start.
    /// </summary>
    public bool StartBeforeCheck(PawnObserver _observer) {
        return true;
    }


    #endregion

    public override string GetJsonInfo() {
        info.val = v;
        info.isDebuff = IsDebuff;
        info.isInstance = isInstance;
        info.actCount = actCount;
        return MathUtils.ToJson(info);
    }

    public override void LoadJsonInfo(string injectStr) {
        info = MathUtils.ParseJson<BasicInternalInfo>(injectStr);
        v = info.val;
        IsDebuff = info.isDebuff;
        actCount = info.actCount;
        isInstance = info.isInstance;
    }

    public override void ResetEvent() {
        Character cha = Singleton<CharacterContainer>.Instance.GetLiveCha(info.targetUID);
        if (cha == null) {
            Debug.LogWarning("Not found buff target: " + this.ID + "// ");
            return;
        }
        applyChars = 
            Singleton<CharacterContainer>.Instance.GetAllies(cha);
        for (int i = 0; i < applyChars.Count; ++i) {
            if (applyChars == null) {
                continue;
            }
            applyChars[i].OnStrikeCalcEvent += supportAttack;
        }
    }

    /// <summary>
    /// Returning false tells the caller not to delete this pawn.
    /// </summary>
    public bool DeletePawn() {
        return false;
    }
}
