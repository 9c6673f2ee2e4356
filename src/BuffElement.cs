/*
 * Represents one buff on a character as a list of BuffComp components sharing one life turn
 * counter. SetComp attaches a component, calls its SetEvent and merges its begin callback.
 * BeginAction runs at each turn start to count down life turns and combine the components'
 * results. Remove runs destroy-chain actions and the owner's remove callback, then unhooks every
 * component. The activation cue plays at most once until its flag is reset.
 */
using GameAsset;
using System;
using System.Collections.Generic;
using UnityEngine;

using Assets.script.Turn;
using HFramework;


public class BuffElement {
    public int ID;
    public int idx;
    public Character caster;
    public Transform effectTrans;

    public delegate void CharArg1Buff(Character t);
    public delegate void RefArg1Buff(ref float v);
    public delegate void RefArg2Buff(ref float v, ref float v2);

    public delegate BeginResult BeginStateAction();
    public enum BeginResult {
        None = 0,
        SkipTurn,
        Remove,
    }

    public ushort _lifeTurn { get; set; }
    public static short IMMUTABLE = -1;

    public event Action<BuffElement> OnRemove;
    private List<BuffComp> componentList;
    public bool isInfinite = false;
    public T_Skill_Info info;
    private BeginStateAction beginEvent;
    private SkillTrigger.fxHitCueAction cue;
    private int sendArg;
    private bool isShowing;
    public Character targetCha;
    private iBuffPresenter presenter;

    /// <summary>
    /// Skill info is looked up from the asset table by _id; _sendArg is truncated to int, so 2.7 is
    /// stored as 2, and _removeFunc becomes the sole OnRemove handler.
    /// </summary>
    public BuffElement(int _id, int _idx, Character _caster, Action<BuffElement> _removeFunc, SkillTrigger.fxHitCueAction _cueAction, float _sendArg, ushort lifeTurn) {
        ID = _id;
        idx = _idx;
        _lifeTurn = lifeTurn;
        componentList = new List<BuffComp>();
        OnRemove = _removeFunc;
        cue = _cueAction;
        sendArg = (int)_sendArg;
        caster = _caster;
        isShowing = false;
        info = Singleton<AssetManager>.Instance.skill_Info.FindID(_id);
    }

    public int ComponentCount {
        get { return componentList.Count; }
    }

    /// <summary>
    /// True when any component is a debuff.
    /// </summary>
    public bool isDebuff {
        get {
            bool v = false;
            for (int i = 0; i < componentList.Count; i++) {
                v |= componentList[i].IsDebuff;
            }
            return v;
        }
    }

    /// <summary>
    /// Counter, double target, reservation and instant summon supporter turns do not use up a life
    /// turn; every other turn type does.
    /// </summary>
    private bool IsDecTurn(PawnObserver.TurnType tType) {
        switch (tType) {
            case Assets.script.Turn.PawnObserver.TurnType.CounterTurn:
            case Assets.script.Turn.PawnObserver.TurnType.DoubleTargetTurn:
            case Assets.script.Turn.PawnObserver.TurnType.ReservationTurn:
            case Assets.script.Turn.PawnObserver.TurnType.InstanceSumonSupporterTurn:
                return false;
        }

        return true;
    }

    /// <summary>
    /// A life turn of 0 removes the buff before any component runs. Otherwise the counter drops on
    /// counted turns, then each begin callback runs and the highest result wins in enum order None,
    /// SkipTurn, Remove. Infinite buffs skip all of this.
    /// </summary>
    public BeginResult BeginAction(PawnObserver.TurnType _tType) {
        if (isInfinite) {
            return BeginResult.None;
        }

        if (_lifeTurn >= 0) {
            if (_lifeTurn == 0) {
                Remove();
                return BeginResult.Remove;
            }
            else if (IsDecTurn(_tType)) {
                _lifeTurn--;
            }
        }

        if (beginEvent != null) {
            BeginResult result = BeginResult.None;
            foreach (BeginStateAction act in beginEvent.GetInvocationList()) {
                BeginResult r = act();
                if (r > result)
                    result = r;
            }
            return result;
        }
        ShowRemainTurn();
        return BeginResult.None;
    }

    /// <summary>
    /// Destroy-chain actions run first, then OnRemove, then RemoveEvent on every component, which
    /// for states resets the character's AbnormalState.
    /// </summary>
    public void Remove() {
        Debug.Log("----- Remove buff : " + ID);
        for (int i = 0; i < componentList.Count; i++) {
            componentList[i].ApplyDestroyChainAction(targetCha);
        }

        if (OnRemove != null)
            OnRemove(this);
        else
            Debug.Log("not found OnRemove :" + ID);
        RemoveComp(targetCha);
    }

    public void SetComp(Character targetChar, BuffComp component, bool show = true) {
        targetCha = targetChar;
        if (componentList == null)
            componentList = new List<BuffComp>();
        componentList.Add(component);
        // SetEvent runs before beginAction is read, so a callback added inside SetEvent, as
        // AbnormalComp does, is included in beginEvent.
        component.SetEvent(targetChar);

        if (beginEvent == null) {
            beginEvent = component.beginAction;
        }
        else {
            beginEvent += component.beginAction;
        }

    }

    /// <summary>
    /// If any component is a DefIgnoreComp the cue plays on the caster instead of the target; the
    /// list holds each component's ToString text.
    /// </summary>
    public void ShowActivateCue() {
        bool isSpecial = false;
        List<string> cueList = new List<string>();

        if (componentList == null)
            return;

        for (int i = 0; i < componentList.Count; i++) {
            if (componentList[i] is DefIgnoreComp) {
                isSpecial = true;
            }

            cueList.Add(componentList[i].ToString());
        }

        if (cue != null && isShowing == false) {
            if (isSpecial) {
                cue(caster, ID, cueList, idx, sendArg);
            }
            else {
                cue(targetCha , ID, cueList, idx, sendArg);
            }

            isShowing = true;
        }
    }

    public void ShowRemainTurn() {

    }

    /// <summary>
    /// Lets ShowActivateCue play again; HideVFX does the opposite and suppresses it.
    /// </summary>
    public void ResetShowingFlag() {
        isShowing = false;
    }

    public void RemoveComp(Character targetChar) {

        if (componentList == null){
            Debug.LogWarning(targetChar.name + "s  idx  buff has already removed");
            return;
        }
        for (int i = 0; i < componentList.Count; i++) {
            componentList[i].RemoveEvent(targetChar);
        }

        // Clearing after RemoveEvent means a later call finds no components to unhook.
        componentList.Clear();
    }

    /// <summary>
    /// Returns the first component assignable to T, so a base type such as NonTurnSkipState also
    /// matches its subclasses.
    /// </summary>
    public T GetApplyComp<T>() where T : BuffComp {
        if (componentList == null)
            return null;

        for (int i = 0; i < componentList.Count; i++) {
            if (componentList[i] is T) {
                return componentList[i] as T;
            }
        }
        return null;
    }

    /// <summary>
    /// Matches with Equals, which by default means the same instance.
    /// </summary>
    public bool ContainApplyComp(BuffComp comp) {
        if (componentList == null)
            return false;

        for (int i = 0; i < componentList.Count; i++) {
            if (componentList[i].Equals(comp)) {
                return true;
            }
        }

        return false;
    }

    public string GetAllCompTypes() {
        if (componentList == null)
            return string.Empty;

        string ret = string.Empty;
        for (int i = 0; i < componentList.Count; i++) {
            // Entries are joined without separators, e.g. 0) A1) B for two components.
            ret += i + ") " + componentList[i].ToString();
        }

        return ret;
    }

    public void HideVFX() {
        isShowing = true;
    }
}
