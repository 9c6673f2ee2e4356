/*
 * Abstract base for buff components that subclasses extend to hook and unhook events on a
 * Character and to save and restore their state as a string. The base holds an ID, a debuff flag,
 * a value and two optional chain actions. One chain action is for destroy and one is for a
 * specific event, and each is applied to a target character. Copy depends on each subclass's
 * GetJsonInfo and LoadJsonInfo pair.
 */
using HFramework;
using Assets.script.Turn;
using System;
using UnityEngine;

public abstract class BuffComp {

    protected class BasicInternalInfo {
        public long targetUID;
        public float val;
        public bool isDebuff;
        public bool isPercent;
        public bool isInstance;
        public ushort actCount;
    }

    public int ID;
    protected bool debuff;
    public bool isInstance = false;
    public BuffElement.BeginStateAction beginAction;
    private SkillTriggerSys.DestroyChainAction destChainAction;
    private SkillTriggerSys.EventChainAction specEventChainAction;
    protected ushort actCount;
    public Player script_player;

    public bool IsDebuff { get { return debuff; } set { debuff = value; } }
    protected float v;
    /// <summary>
    /// Subclasses may override this to compute the value instead of returning v.
    /// </summary>
    public virtual float Value { get { return v; } }

    public abstract void SetEvent(Character targetCha);
    public abstract void RemoveEvent(Character targetCha);
    public abstract string GetJsonInfo();
    public abstract void LoadJsonInfo(string injectStr);
    public abstract void ResetEvent();

    // A copy with its own state (its saved info too), for the same buff cast on another unit.
    public BuffComp Copy() {
        BuffComp copy = (BuffComp)MemberwiseClone();
        // MemberwiseClone is shallow, so reloading the saved string replaces shared references
        // with state the copy owns.
        copy.LoadJsonInfo(GetJsonInfo());
        return copy;
    }

    /// <summary>
    /// With isInstance set, only the first call returns true: actCount goes 0 to 1, then later
    /// calls return false. Other buffs return true every call.
    /// </summary>
    public bool IsActive() {
        if (isInstance && actCount > 0) {
            return false;
        }

        actCount++;
        return true;
    }

    /// <summary>
    /// Replaces any earlier destroy action, since only one is held.
    /// </summary>
    public void SetDestroyChainAction(Character _caster, SkillTriggerSys.Action _act) {
        destChainAction = new SkillTriggerSys.DestroyChainAction(_caster, _act);
    }

    public void ApplyDestroyChainAction(Character _t) {
        // Does nothing if no destroy action was set.
        if (destChainAction != null)
            destChainAction.Apply(_t);
    }

    public void SetEventChainAction(Character _caster, SkillTriggerSys.Action _act) {
        specEventChainAction = new SkillTriggerSys.EventChainAction(_caster, _act);
    }

    public void ApplySpecEventChainAction(Character _t) {
        if (specEventChainAction != null)
            specEventChainAction.Apply(_t);
    }
}
