/*
 * Applies battle states to a Character by wrapping a state component in a BuffElement and
 * recording it in the character's single AbnormalState slot. Most Set methods follow the same
 * pattern. They skip immune targets, and create the state when the slot holds NoneState. They
 * refresh the existing buff's life turn when the slot already holds the same state type. Otherwise
 * they remove the current state's buffs before installing the new one. Hide and rush buffs stay
 * outside the slot, and knockback creates no buff. The state classes decide through BeginAction
 * whether the holder skips its turn, and their RemoveEvent empties the slot when the buff ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base for state components: SetEvent hooks BeginAction into beginAction so BuffElement.SetComp
/// can pick it up, and RemoveEvent undoes that and resets the slot.
/// </summary>
public abstract class AbnormalComp : BuffComp {
    /// <summary>
    /// Fixed per-type number set by each subclass constructor (1 charm, 2 counter, 5 immune, 6
    /// provoke, 8 rest, 9 silence, 10 stun, 12 snare); rush, NoneState and NonTurnSkipState keep 0.
    /// </summary>
    public int _idx;
    /// <summary>
    /// Set true by charm, provoke, silence, stun and snare, false by the other state constructors.
    /// </summary>
    public bool _isHarmful;

    /// <summary>
    /// Result reported at the start of the holder's turn; BuffElement.BeginAction keeps the highest
    /// result among its components, so one SkipTurn outweighs any number of None results.
    /// </summary>
    public abstract BuffElement.BeginResult BeginAction();

    public AbnormalComp() {
        _idx = 0;
    }

    /// <summary>
    /// Stun defaults to three life turns; lifeTime goes into both the send argument and the life
    /// turn counter, the latter cast to ushort.
    /// </summary>
    public static void SetStun(int _id, int _skillIdx, Character _char, SkillTrigger.fxHitCueAction hitCue = null, int lifeTime = 3) {
        if (_char.bFlagImmune) return;
        if (_char.AbnormalState is NoneState) {
            StunAbnormalState comp = new StunAbnormalState();
            comp.ID = _id;
            BuffElement newBuff = new BuffElement(_id, _skillIdx, _char, _char.RemoveBuff, hitCue, lifeTime, (ushort)lifeTime);
            newBuff.SetComp(_char, comp);
            _char.AddNewBuff(newBuff);
            _char.AbnormalState = comp;
        }
        else if (_char.AbnormalState is StunAbnormalState) {
            BuffElement buff = _char.GetBuff<StunAbnormalState>();
            if (buff != null) {
                buff._lifeTurn = (ushort)lifeTime;
            }
        }
        else {
            // A different state is active, so every buff GetBuff returns for that state's ID is
            // removed first. Their RemoveEvent sets AbnormalState to a new NoneState, which is why
            // the new state is assigned only after this loop; assigning it earlier would let the
            // removal overwrite it.
            List<BuffElement> curAbnormalStateList = _char.GetBuff(_char.AbnormalState.ID);
            for (int i = 0; i < curAbnormalStateList.Count; i++)
                curAbnormalStateList[i].Remove();

            StunAbnormalState comp = new StunAbnormalState();
            comp.ID = _id;
            BuffElement newBuff = new BuffElement(_id, _skillIdx, _char, _char.RemoveBuff, hitCue, lifeTime, (ushort)lifeTime);
            newBuff.SetComp(_char, comp);
            _char.AddNewBuff(newBuff);
            _char.AbnormalState = comp;
        }
    }

    /// <summary>
    /// Caster and target are stored on the component so its RemoveEvent can clear the provoked
    /// character's _targetEnemy when the buff ends.
    /// </summary>
    public static void SetProvoke(int _id, int _idx, Character _char, Character _caster, SkillTrigger.fxHitCueAction hitCue, int _lifeTime) {
        if (_char.bFlagImmune) return;
        if (_char.AbnormalState is NoneState) {
            ProvokeAbnormalState comp = new ProvokeAbnormalState();
            comp.ID = _id;
            BuffElement newBuff = new BuffElement(_id, _idx, _char, _char.RemoveBuff, hitCue, _lifeTime, (ushort)_lifeTime);
            comp._caster = _caster;
            comp._target = _char;
            newBuff.SetComp(_char, comp);
            _char.AddNewBuff(newBuff);
            _char.AbnormalState = comp;
        }
        else if (_char.AbnormalState is ProvokeAbnormalState) {
            BuffElement buff = _char.GetBuff<ProvokeAbnormalState>();
            if (buff != null) {
                buff._lifeTurn = (ushort)_lifeTime;
            }
        }
        else {
            List<BuffElement> curAbnormalStateList = _char.GetBuff(_char.AbnormalState.ID);
            for (int i = 0; i < curAbnormalStateList.Count; i++)
                curAbnormalStateList[i].Remove();

            ProvokeAbnormalState comp = new ProvokeAbnormalState();
            comp.ID = _id;
            BuffElement newBuff = new BuffElement(_id, _idx, _char, _char.RemoveBuff, hitCue, _lifeTime, (ushort)_lifeTime);
            comp._caster = _caster;
            comp._target = _char;
            newBuff.SetComp(_char, comp);
            _char.AddNewBuff(newBuff);
            _char.AbnormalState = comp;
        }
    }

    /// <summary>
    /// The charmed character is kept as target; the component's BeginAction checks its enemy target
    /// each turn, and its RemoveEvent clears that target.
    /// </summary>
    public static void SetCharm(int _id, int _idx, Character _char, SkillTrigger.fxHitCueAction hitCue, int lifeTime) {
        if (_char.bFlagImmune) return;
        if (_char.AbnormalState is NoneState) {
            CharmAbnormalState comp = new CharmAbnormalState();
            comp.ID = _id;
            comp.target = _char;
            BuffElement newBuff = new BuffElement(_id, _idx, _char, _char.RemoveBuff, hitCue, lifeTime, (ushort)lifeTime);
            newBuff.SetComp(_char, comp);
            _char.AddNewBuff(newBuff);
            _char.AbnormalState = comp;
        }
        else if (_char.AbnormalState is CharmAbnormalState) {
            BuffElement buff = _char.GetBuff<CharmAbnormalState>();
            if (buff != null) {
                buff._lifeTurn = (ushort)lifeTime;
            }
        }
        else {
            List<BuffElement> curAbnormalStateList = _char.GetBuff(_char.AbnormalState.ID);
            for (int i = 0; i < curAbnormalStateList.Count; i++)
                curAbnormalStateList[i].Remove();

            CharmAbnormalState comp = new CharmAbnormalState();
            comp.ID = _id;
            comp.target = _char;
            BuffElement newBuff = new BuffElement(_id, _idx, _char, _char.RemoveBuff, hitCue, lifeTime, (ushort)lifeTime);
            newBuff.SetComp(_char, comp);
            _char.AddNewBuff(newBuff);
            _char.AbnormalState = comp;
        }
    }

    /// <summary>
    /// Same install, refresh and replace rules as stun, but snare derives from NonTurnSkipState, so
    /// the holder still acts.
    /// </summary>
    public static void SetSnare(int _id, int _idx, Character _char, SkillTrigger.fxHitCueAction hitCue, int lifeTime) {
        if (_char.bFlagImmune) return;
        if (_char.AbnormalState is NoneState) {
            SnareAbnormalState comp = new SnareAbnormalState();
            comp.ID = _id;
            BuffElement newBuff = new BuffElement(_id, _idx, _char, _char.RemoveBuff, hitCue, lifeTime, (ushort)lifeTime);
            newBuff.SetComp(_char, comp);
            _char.AddNewBuff(newBuff);
            _char.AbnormalState = comp;
        }
        else if (_char.AbnormalState is SnareAbnormalState) {
            BuffElement buff = _char.GetBuff<SnareAbnormalState>();
            if (buff != null) {
                buff._lifeTurn = (ushort)lifeTime;
            }
        }
        else {
            List<BuffElement> curAbnormalStateList = _char.GetBuff(_char.AbnormalState.ID);
            for (int i = 0; i < curAbnormalStateList.Count; i++)
                curAbnormalStateList[i].Remove();

            SnareAbnormalState comp = new SnareAbnormalState();
            comp.ID = _id;
            BuffElement newBuff = new BuffElement(_id, _idx, _char, _char.RemoveBuff, hitCue, lifeTime, (ushort)lifeTime);
            newBuff.SetComp(_char, comp);
            _char.AddNewBuff(newBuff);
            _char.AbnormalState = comp;
        }
    }

    /// <summary>
    /// Hide is a plain buff, not a state: it ignores the AbnormalState slot and the immune flag, so
    /// it coexists with any state, and an existing hide buff only has its life turn reset.
    /// </summary>
    public static void SetHide(int _id, int idx, Character _char, SkillTrigger.fxHitCueAction hitCue, int _lifeTime) {
        BuffElement buff = _char.GetBuff<HideBuffComp>();
        if (buff == null) {
            HideBuffComp comp = new HideBuffComp();
            comp.ID = _id;
            buff = new BuffElement(_id, idx, _char, _char.RemoveBuff, hitCue, _lifeTime, (ushort)_lifeTime);
            buff.SetComp(_char, comp);
            _char.AddNewBuff(buff);
        }
        else {
            if (buff != null) {
                buff._lifeTurn = (ushort)_lifeTime;
            }
        }
    }

    /// <summary>
    /// No buff is created, so nothing expires and AbnormalState is untouched; the object tagged
    /// Player is found and its Player component plays the knockback with victim, attacker and dist
    /// (default 2).
    /// </summary>
    public static void SetKnockback(int _id, int _idx, Character attacker, Character victim, SkillTrigger.fxHitCueAction hitCue, int dist = 2) {
        if (victim.bFlagImmune) return;
        GameObject.FindWithTag("Player").GetComponent<Player>().KnockbackPlay(victim, attacker, dist, true);
    }

    /// <summary>
    /// Rush lives in the character's _rush list rather than the AbnormalState slot, so rush
    /// components can combine with any state; existing ones are matched by ID, and only when
    /// bFlagRush is set.
    /// </summary>
    public static void SetRush(int _id, int _idx, Character _char, SkillTrigger.fxHitCueAction hitCue, int _lifeTime, int rushVal) {
        BuffElement newBuff = null;
        RushAbnormalState comp = null;
        if (_char.bFlagRush) {
            for (int i = 0; i < _char._rush.Count; i++) {
                if (_char._rush[i].ID == _id) {
                    comp = _char._rush[i];
                    break;
                }
            }
        }
        if (comp == null) {
            comp = new RushAbnormalState();
            comp.ID = _id;
            // Unlike the other states, the send argument here is rushVal, while _lifeTime sets the
            // life turn count.
            newBuff = new BuffElement(_id, _idx, _char, _char.RemoveBuff, hitCue, rushVal, (ushort)_lifeTime);
            newBuff.SetComp(_char, comp);
            _char.AddNewBuff(newBuff);
            if (_char._rush == null) {
                _char._rush = new List<RushAbnormalState>();
            }
        }
        else {
            // Refresh path: the life turn is reset on the buff GetBuff returns for the rush type;
            // if none is found, the method returns before rushInc changes.
            newBuff = _char.GetBuff<RushAbnormalState>();
            if (newBuff != null) {
                newBuff._lifeTurn = (ushort)_lifeTime;
            }
            else {
                return;
            }
        }
        // New and refreshed components both take the latest rushVal, e.g. rushVal 3 replaces the
        // default 2; the Contains check keeps a component from being listed twice.
        comp.rushInc = rushVal;
        if (!_char._rush.Contains(comp))
            _char._rush.Add(comp);
    }

    /// <summary>
    /// Rest ignores the immune flag. Its buff starts with life turn 0, so the next turn start that
    /// reaches BuffElement.BeginAction removes it, and RestAbnormalState.RemoveEvent then runs
    /// restAction if the character is still alive.
    /// </summary>
    public static void SetRest(int _id, Character _char, int _skillIdx, SkillTrigger.fxHitCueAction hitCue, Action restAction) {
        if (_char.AbnormalState is NoneState) {
            RestAbnormalState comp = new RestAbnormalState();
            comp.ID = _id;
            BuffElement newBuff = new BuffElement(_id, _skillIdx, _char, _char.RemoveBuff, hitCue, 1f, 0);
            newBuff.SetComp(_char, comp);
            _char.AddNewBuff(newBuff);
            comp.restAction = restAction;
            _char.AbnormalState = comp;
        }
        else if (_char.AbnormalState is RestAbnormalState) {
            // Refreshing sets the life turn to 1, giving one more counted turn before removal; the
            // stored restAction is kept rather than replaced by the new one.
            BuffElement buff = _char.GetBuff<RestAbnormalState>();
            if (buff != null) {
                buff._lifeTurn = 1;
            }
        }
        else {
            List<BuffElement> curAbnormalStateList = _char.GetBuff(_char.AbnormalState.ID);
            for (int i = 0; i < curAbnormalStateList.Count; i++)
                curAbnormalStateList[i].Remove();

            RestAbnormalState comp = new RestAbnormalState();
            comp.ID = _id;
            BuffElement newBuff = new BuffElement(_id, _skillIdx, _char, _char.RemoveBuff, hitCue, 1f, 0);
            newBuff.SetComp(_char, comp);
            _char.AddNewBuff(newBuff);
            _char.AbnormalState = comp;
            comp.restAction = restAction;
        }
    }

    /// <summary>
    /// Same install, refresh and replace rules as stun; silence derives from NonTurnSkipState, so
    /// the holder still acts.
    /// </summary>
    public static void SetSilence(int _id, int _skillIdx, Character _char, SkillTrigger.fxHitCueAction hitCue, int _lifeTime) {
        if (_char.bFlagImmune) return;
        if (_char.AbnormalState is NoneState) {
            SilenceAbnormalState comp = new SilenceAbnormalState();
            comp.ID = _id;
            BuffElement newBuff = new BuffElement(_id, _skillIdx, _char, _char.RemoveBuff, hitCue, _lifeTime, (ushort)_lifeTime);
            newBuff.SetComp(_char, comp);
            _char.AddNewBuff(newBuff);
            _char.AbnormalState = comp;
        }
        else if (_char.AbnormalState is SilenceAbnormalState) {
            BuffElement buff = _char.GetBuff<SilenceAbnormalState>();
            if (buff != null) {
                buff._lifeTurn = (ushort)_lifeTime;
            }
        }
        else {
            List<BuffElement> curAbnormalStateList = _char.GetBuff(_char.AbnormalState.ID);
            for (int i = 0; i < curAbnormalStateList.Count; i++)
                curAbnormalStateList[i].Remove();

            SilenceAbnormalState comp = new SilenceAbnormalState();
            comp.ID = _id;
            BuffElement newBuff = new BuffElement(_id, _skillIdx, _char, _char.RemoveBuff, hitCue, _lifeTime, (ushort)_lifeTime);
            newBuff.SetComp(_char, comp);
            _char.AddNewBuff(newBuff);
            _char.AbnormalState = comp;
        }
    }

    /// <summary>
    /// There is no bFlagImmune check here, so the immune state can replace any other state, harmful
    /// or not, by removing that state's buffs first.
    /// </summary>
    public static void SetImmune(int _id, int _idx, Character _char, SkillTrigger.fxHitCueAction hitCue, int _lifeTime) {
        if (_char.AbnormalState is NoneState) {
            ImmuneAbnormalState comp = new ImmuneAbnormalState();
            comp.ID = _id;
            BuffElement newBuff = new BuffElement(_id, _idx, _char, _char.RemoveBuff, hitCue, _lifeTime, (ushort)_lifeTime);
            newBuff.SetComp(_char, comp);
            _char.AddNewBuff(newBuff);
            _char.AbnormalState = comp;
        }
        else if (_char.AbnormalState is ImmuneAbnormalState) {
            BuffElement buff = _char.GetBuff<ImmuneAbnormalState>();
            if (buff != null) {
                buff._lifeTurn = (ushort)_lifeTime;
            }
        }
        else {
            List<BuffElement> curAbnormalStateList = _char.GetBuff(_char.AbnormalState.ID);
            for (int i = 0; i < curAbnormalStateList.Count; i++)
                curAbnormalStateList[i].Remove();

            ImmuneAbnormalState comp = new ImmuneAbnormalState();
            comp.ID = _id;
            BuffElement newBuff = new BuffElement(_id, _idx, _char, _char.RemoveBuff, hitCue, _lifeTime, (ushort)_lifeTime);
            newBuff.SetComp(_char, comp);
            _char.AddNewBuff(newBuff);
            _char.AbnormalState = comp;
        }
    }

    /// <summary>
    /// Removes every buff carrying the current state's ID; their RemoveEvent returns AbnormalState
    /// to NoneState, and no new buff is added.
    /// </summary>
    public static void SetDispel(int _id, int _idx, Character _char, Character _caster, SkillTrigger.fxHitCueAction hitCue) {
        if (_char.bFlagImmune) return;

        if (!(_char.AbnormalState is NoneState)) {
            List<BuffElement> curAbnormalStateList = _char.GetBuff(_char.AbnormalState.ID);
            for (int i = 0; i < curAbnormalStateList.Count; i++)
                curAbnormalStateList[i].Remove();
        }
    }

    /// <summary>
    /// Must run before BuffElement.SetComp reads beginAction, which SetComp ensures by calling
    /// SetEvent first.
    /// </summary>
    public override void SetEvent(Character targetCha) {
        beginAction += BeginAction;
    }

    /// <summary>
    /// Subclasses that override this either call it (charm, provoke) or repeat its steps themselves
    /// (rest).
    /// </summary>
    public override void RemoveEvent(Character targetCha) {
        beginAction -= BeginAction;
        targetCha.AbnormalState = new NoneState();
    }
}

/// <summary>
/// Marks an empty AbnormalState slot; the Set methods test for it with an is check, so any
/// NoneState instance counts as no state.
/// </summary>
public class NoneState : AbnormalComp {
    public override BuffElement.BeginResult BeginAction() {
        return BuffElement.BeginResult.None;
    }

    public override void LoadJsonInfo(string injectStr) {
    }

    public override void ResetEvent() {
    }

    public override string GetJsonInfo() {
        return string.Empty;
    }
}

/// <summary>
/// Base for states that leave turns unchanged: its BeginAction returns None.
/// </summary>
public class NonTurnSkipState : AbnormalComp {
    public override BuffElement.BeginResult BeginAction() {
        return BuffElement.BeginResult.None;
    }

    public override void LoadJsonInfo(string injectStr) {
    }

    public override void ResetEvent() {
    }

    public override string GetJsonInfo() {
        return string.Empty;
    }
}

public class CharmAbnormalState : NonTurnSkipState {
    public Character target;
    public CharmAbnormalState() {
        _idx = 1;
        _isHarmful = true;
    }
    public override string ToString() {
        return string.Empty;
    }
    public override BuffElement.BeginResult BeginAction() {
        // At each turn start, an enemy target whose camp differs from the charmed character's own
        // camp is cleared.
        if (target != null && target._targetEnemy != null && target.IsEnemyCamp != target._targetEnemy.IsEnemyCamp) {
            target._targetEnemy = null;
        }
        return BuffElement.BeginResult.None;
    }
    public override void RemoveEvent(Character targetCha) {
        // Base first, then the enemy target is cleared so no target chosen while charmed outlasts
        // the state.
        base.RemoveEvent(targetCha);
        targetCha._targetEnemy = null;
    }
}

/// <summary>
/// Non-harmful state that leaves turns unchanged.
/// </summary>
public class CounterAbnormalState : NonTurnSkipState {
    public CounterAbnormalState() {
        _idx = 2;
        _isHarmful = false;
    }
    public override string ToString() {
        return string.Empty;
    }
}

public class ImmuneAbnormalState : NonTurnSkipState {
    public ImmuneAbnormalState() {
        _idx = 5;
        _isHarmful = false;
    }
    public override string ToString() {
        return string.Empty;
    }
}

public class ProvokeAbnormalState : NonTurnSkipState {
    public Character _caster;
    public Character _target;
    public ProvokeAbnormalState() {
        _idx = 6;
        _isHarmful = true;
    }
    public override string ToString() {
        return string.Empty;
    }
    public override void RemoveEvent(Character targetCha) {
        // _target is set only by SetProvoke, so a component created elsewhere must set it before
        // removal; the target is cleared before the base resets the slot.
        _target._targetEnemy = null;
        base.RemoveEvent(targetCha);
    }
}

/// <summary>
/// Rest and stun are the only states here whose BeginAction returns SkipTurn.
/// </summary>
public class RestAbnormalState : AbnormalComp {
    public Action restAction;

    public RestAbnormalState() {
        _idx = 8;
        _isHarmful = false;
    }
    public override string ToString() {
        return string.Empty;
    }
    public override BuffElement.BeginResult BeginAction() {
        return BuffElement.BeginResult.SkipTurn;
    }

    /// <summary>
    /// Repeats the base steps instead of calling base, then runs restAction only for a living
    /// character, so one that died while resting does not get it.
    /// </summary>
    public override void RemoveEvent(Character targetCha) {
        beginAction -= BeginAction;
        targetCha.AbnormalState = new NoneState();
        if (targetCha.IsLive && restAction != null) {
            restAction();
        }
    }

    public override void LoadJsonInfo(string injectStr) {
    }

    public override void ResetEvent() {
    }

    public override string GetJsonInfo() {
        return string.Empty;
    }
}

public class SilenceAbnormalState : NonTurnSkipState {
    public SilenceAbnormalState() {
        _idx = 9;
        _isHarmful = true;
    }
    public override string ToString() {
        return string.Empty;
    }
}

public class StunAbnormalState : AbnormalComp {
    public StunAbnormalState() {
        _idx = 10;
        _isHarmful = true;
    }
    public override string ToString() {
        return string.Empty;
    }
    /// <summary>
    /// Example with lifeTime 3: the counter goes 3 to 2, 2 to 1 and 1 to 0 on three counted turns,
    /// each skipped, and on the fourth it is 0, so the buff is removed.
    /// </summary>
    public override BuffElement.BeginResult BeginAction() {
        return BuffElement.BeginResult.SkipTurn;
    }

    public override void LoadJsonInfo(string injectStr) {
    }

    public override void ResetEvent() {
    }

    public override string GetJsonInfo() {
        return string.Empty;
    }
}

public class SnareAbnormalState : NonTurnSkipState {
    public SnareAbnormalState() {
        _idx = 12;
        _isHarmful = true;
    }
    public override string ToString() {
        return string.Empty;
    }
}

/// <summary>
/// Never placed in AbnormalState; ToString gives the movement-up text key shown in the activation
/// cue.
/// </summary>
public class RushAbnormalState : NonTurnSkipState {
    /// <summary>
    /// Default increment, overwritten by SetRush with rushVal.
    /// </summary>
    public int rushInc = 2;

    public RushAbnormalState() {
        _isHarmful = false;
    }
    public override string ToString() {
        return "BTEXT_MOVEMENT_UP";
    }
    public override void RemoveEvent(Character targetCha) {
        // Only leaves the _rush list; AbnormalState is untouched because rush never occupies it.
        beginAction -= BeginAction;
        targetCha._rush.Remove(this);
    }
}
