/*
 * Each trigger holds actions to apply and the trigger events that fire them. Events are appended
 * through `when`, actions through AddAction, and SetEvent registers every event on a character and
 * records that character in applyList. A firing event calls an ActTrigger overload, which picks
 * the targets and passes them to Show. If a pre-cast cue is bound, Show applies the actions only
 * in the cue's callback; otherwise it does battle-start or turn-start bookkeeping. The Reset*
 * methods hook condition resets to round, turn or battle-end events, and Remove undoes the
 * recorded hook, releases the events and drops its references.
 */
using SkillTriggerSys;
using UnityEngine;
using System.Collections.Generic;
using Assets.script.Turn;
using VGameData;

public class SkillTrigger
{
    /// <summary>
    /// Applied in list order to each target; AddAction stamps each entry with this trigger's ID,
    /// Idx and hitCue.
    /// </summary>
    public List<SkillTriggerSys.Action> act;
    /// <summary>
    /// Positional list: GetEvent(idx) and resetEventIdx both refer to an index here. It becomes
    /// null after Remove.
    /// </summary>
    protected List<SkillTriggerSys.TriggerEvent> eventList;
    public int skillLv;
    /// <summary>
    /// arg_1/fArg_1 and arg_2/fArg_2 are the int and float skill factors for slots 1 and 2, filled
    /// by SetFactorValue.
    /// </summary>
    public int arg_1;
    public float fArg_1;
    public int arg_2;
    public float fArg_2;

    /// <summary>
    /// Computes the targets from the trigger owner. The ActTriggerGetingTarget overloads log an
    /// error and show nothing when this is null.
    /// </summary>
    public delegate List<Character> TargetGetter(Character calcCha);
    public TargetGetter targetGetter = null;

    /// <summary>
    /// Show passes its apply step as the last argument, so the actions run only when the bound cue
    /// invokes that callback.
    /// </summary>
    public delegate void fxPreCueAction(Character _caster, List<Character> _target, int ID, int _idx, System.Action action);
    public delegate void fxHitCueAction(Character _target, int ID, List<string> _optionName, int _idx, int _val);

    private Character _triggerOwner;
    private int ID;
    private string options;
    private string abnormalStats;

    /// <summary>
    /// Copied into actions by AddAction, so set it before adding actions.
    /// </summary>
    public int Idx;

    private int applyRange;
    private string applyTarget;

    public fxPreCueAction preCue = null;
    public fxHitCueAction hitCue = null;
    protected System.Action<bool> hideAreaEf;
    public System.Action doneAction;
    /// <summary>
    /// Characters the events were registered on; Release calls RemoveEvent for each of them.
    /// Entries are not deduplicated.
    /// </summary>
    private List<Character> applyList;

    /// <summary>
    /// hasRoundClearEvent and conditionType tell Remove which reset handler to unsubscribe. Each
    /// Reset* call overwrites them, so Remove unsubscribes only the handler of the most recent
    /// call.
    /// </summary>
    protected bool hasRoundClearEvent = false;
    /// <summary>
    /// Index into eventList of the event whose condition the reset handlers reset.
    /// </summary>
    protected int resetEventIdx;

    protected enum eConditionType
    {
        RoundClear_Counter, 
        RoundClear_Flag, 
        TurnClear_Counter, 
        EveryTurnClear_Counter,
        EveryTurnClear_History,
        BattleEndClea_Flag,
    }
    protected eConditionType conditionType;
    /// <summary>
    /// Set by ResetRoundClear and reset at round end by ResetStoreCondition.
    /// </summary>
    private SkillTriggerSys.TriggerCondition storeCondition;

    /// <summary>
    /// Copies the skill's ID, range, target, option and status type, and binds the hit cue and
    /// area-effect hider to the player. In this overload preCue is bound whatever the resource
    /// name's length.
    /// </summary>
    public SkillTrigger(GameAsset.T_Skill_Info skillInfo, Player playerScript)
    {
        ID = skillInfo.ID;
        act = new List<SkillTriggerSys.Action>();
        this.targetGetter = null;

        applyRange = skillInfo._skill_range;
        applyTarget = skillInfo._skill_target;

        if (skillInfo._res_name.Length > 1)
            preCue = new fxPreCueAction(playerScript.ShowPrecastingEffect);
        else
            preCue = new fxPreCueAction(playerScript.ShowPrecastingEffect);
        hitCue = new fxHitCueAction(playerScript.ShowHitActiveEffect);
        hideAreaEf = new System.Action<bool>(playerScript.HideAreaEf);
        
        eventList = new List<SkillTriggerSys.TriggerEvent>();
        applyList = new List<Character>();

        options = skillInfo._skill_option;
        abnormalStats = skillInfo._status_type;
    }

    /// <summary>
    /// Here preCue stays null unless the resource name is longer than one character and hasPreCue
    /// is true. Without a cue, Show never plays an effect and applies actions only for
    /// ID_COUNT_TURN_START.
    /// </summary>
    public SkillTrigger(GameAsset.T_Skill_Info skillInfo, Player playerScript, bool hasPreCue)
    {
        ID = skillInfo.ID;
        act = new List<SkillTriggerSys.Action>();
        this.targetGetter = null;

        applyRange = skillInfo._skill_range;
        applyTarget = skillInfo._skill_target;

        if (skillInfo._res_name.Length > 1 && hasPreCue == true)
            preCue = new fxPreCueAction(playerScript.ShowPrecastingEffect);
       
        hitCue = new fxHitCueAction(playerScript.ShowHitActiveEffect);
        hideAreaEf = new System.Action<bool>(playerScript.HideAreaEf);
        

        eventList = new List<SkillTriggerSys.TriggerEvent>();
        applyList = new List<Character>();

        options = skillInfo._skill_option;
        abnormalStats = skillInfo._status_type;
    }

    /// <summary>
    /// Produces "(ownerName) ID // option" and needs triggerOwner, which Remove sets to null.
    /// </summary>
    public override string ToString()
    {
        return string.Format("({2}) {0} // {1}", ID, Option, Localization.Get(triggerOwner.ObserverName));
    }


    /// <summary>
    /// Write-only; each assignment appends another event rather than replacing the previous one.
    /// </summary>
    public SkillTriggerSys.TriggerEvent when
    {
        set { eventList.Add(value); }
    }

    /// <summary>
    /// Returns null for an index at or past the end or after Remove. A negative index makes the
    /// List indexer throw.
    /// </summary>
    public SkillTriggerSys.TriggerEvent GetEvent(int idx)
    {
        if (eventList == null) return null;
        if (idx >= eventList.Count) return null;
        return eventList[idx];
    }

    /// <summary>
    /// Returns the first event of type T in list order, or null if none matches.
    /// </summary>
    public T GetEvent<T>() where T : TriggerEvent
    {
        if (eventList == null) return null;
        for (int i = 0; i < eventList.Count; ++i)
        {
            if (eventList[i] is T)
                return eventList[i] as T;
        }
        return null;
    }

    public Character triggerOwner
    {
        get { return _triggerOwner; }
        set
        {
            _triggerOwner = value;
        }
    }

    public int GetID { get { return ID; } }
    public string Option { get { return options; } }
    protected int eventCount
    {
        get
        {
            if (eventList != null)
                return eventList.Count;
            else
                return 0;
        }
    }
    /// <summary>
    /// With a null target the area effect is hidden and the no-cue branch runs. At turn start that
    /// branch readies the owner only if its startAllreadyAction is set.
    /// </summary>
    public virtual void Show(ushort _ID, Character t)
    {
        if (t == null)
            hideAreaEf(true);
        if (preCue != null && t != null)
        {
            List<Character> tList = new List<Character>();
            tList.Add(t);
            // Applying inside the callback makes the actions and the owner's StartReady follow the
            // cue's completion.
            preCue(triggerOwner, tList, ID, Idx, () => { 
                ApplyActAll(t);
                if (_ID == TriggerEvent.ID_TURN_START)
                {
                    triggerOwner.StartReady();
                }
            });
        }
        else
        {
            if (_ID == TriggerEvent.ID_BATTLE_START)
            {
                PawnHandler.Instance.PopBattleStartEvent();
            }
            else if (_ID == TriggerEvent.ID_TURN_START)
            {
                if (triggerOwner.startAllreadyAction != null)
                {
                    triggerOwner.StartReady();
                }
            }
        }
    }

    /// <summary>
    /// An empty list hides the area effect and skips the cue, since the cue path needs at least one
    /// target. A null list goes straight to the no-cue branch, where ID_COUNT_TURN_START still
    /// applies the actions to every target without an effect.
    /// </summary>
    public virtual void Show(ushort _ID, List<Character> t)
    {
        if (t != null)
        {
            if(t.Count <= 0)
                hideAreaEf(true);
        }
        if (preCue != null && t != null && t.Count >= 1)
        {
            preCue(triggerOwner, t, ID, Idx, ()=>
            {
                for (int i = 0; i < t.Count; ++i)
                {
                    ApplyActAll(t[i]);
                }

                if (_ID == TriggerEvent.ID_TURN_START)
                {
                    triggerOwner.StartReady();
                }
            });
        }
        else
        {
            if (_ID == TriggerEvent.ID_BATTLE_START)
            {
                PawnHandler.Instance.PopBattleStartEvent();
            }
            else if (_ID == TriggerEvent.ID_TURN_START)
            {
                if (triggerOwner.startAllreadyAction != null)
                {
                    triggerOwner.StartReady();
                }
            }
            else if (_ID == TriggerEvent.ID_COUNT_TURN_START)
            {
                for (int i = 0; t != null && i < t.Count; ++i)
                {
                    ApplyActAll(t[i]);
                }
            }
        }
    }

    /// <summary>
    /// Applies only the given action, and at turn start readies each target rather than the owner.
    /// A non-null empty list still enters the cue path, whose callback then applies nothing.
    /// </summary>
    public virtual void Show(ushort _ID, List<Character> t, Action showAction)
    {
        if (t != null)
        {
            if (t.Count <= 0)
                hideAreaEf(true);
        }
        if (preCue != null && t != null)
        {
            preCue(triggerOwner, t, ID, Idx, () =>
            {
                for (int i = 0; i < t.Count; ++i)
                {
                    ApplyAct(showAction, t[i]);
                    if (_ID == TriggerEvent.ID_TURN_START)
                    {
                        t[i].StartReady();
                    }
                }
            });
        }
        else
        {
            if (_ID == TriggerEvent.ID_BATTLE_START)
            {
                PawnHandler.Instance.PopBattleStartEvent();
            }
            else if (_ID == TriggerEvent.ID_TURN_START)
            {
                if (triggerOwner.startAllreadyAction != null)
                {
                    triggerOwner.StartReady();
                }
            }
        }
    }

    public bool IsApplyChar(Character c)
    {
        return applyList.Contains(c);
    }

    /// <summary>
    /// Unsubscribing needs triggerOwner and Release needs eventList, so both run before those
    /// fields are nulled. Afterwards eventCount is 0 and ApplyActAll and ShowOwnerOnly return
    /// early.
    /// </summary>
    public void Remove()
    {
        if (hasRoundClearEvent == true)
        {
            switch (conditionType)
            {
                case eConditionType.RoundClear_Counter:
                    triggerOwner.OnRoundEndEvent -= ResetRoundClearCounter;
                    break;
                case eConditionType.RoundClear_Flag:
                    triggerOwner.OnRoundEndEvent -= ResetRoundClearFlag;
                    break;
                case eConditionType.TurnClear_Counter:
                    triggerOwner.RemoveTurnStartEvent(ResetRoundClearCounter);
                    break;
                case eConditionType.EveryTurnClear_Counter:
                    PawnHandler.Instance.TurnStartEvent -= ResetEveryTurnClearCountLimit;
                    break;
                case eConditionType.EveryTurnClear_History:
                    PawnHandler.Instance.TurnStartEvent -= ResetEveryTurnClearHistory;
                    break;
                case eConditionType.BattleEndClea_Flag:
                    triggerOwner.OnBattleOffEvent -= ResetRoundClearFlag;
                    break;
            }
        }

        Release();
        eventList = null;
        if (act != null)
        {
            act.Clear();
        }
        act = null;
        preCue = null;
        hitCue = null;
        targetGetter = null;
        triggerOwner = null;
    }

    /// <summary>
    /// Unregisters every event from every recorded character, then empties applyList. eventList
    /// itself is kept, so SetEvent can register the events again.
    /// </summary>
    public void Release()
    {
        for (int i = 0; i < eventCount; ++i)
        {
            for (int j = 0; j < applyList.Count; ++j)
            {
                GetEvent(i).RemoveEvent(applyList[j]);
            }
        }
        applyList.Clear();
    }

    public void ChangeEveentRate(int _rate)
    {
    }

    public void ApplyAct(Action act, Character c)
    {
        act.Apply(c);
    }

    /// <summary>
    /// The check after each action stops the loop if applying it led to Remove on this trigger,
    /// which sets act to null.
    /// </summary>
    public void ApplyActAll(Character eventChar)
    {
        if (act == null) return;
        if (act.Count == 0) return;
        for (int i = 0; i < act.Count; ++i)
        {
            ApplyAct(act[i], eventChar);
            if (act == null) return;
        }
    }

    /// <summary>
    /// Each of these overloads wraps one chosen character in a list for Show. The extra parameters
    /// only match the event's signature and are ignored. Hit and Left pick the first character,
    /// Right the second.
    /// </summary>
    public void ActTriggerHitTarget(ushort ID, Character atk, Character t)
    {
        List<Character> tList = new List<Character>();
        tList.Add(t);
        Show(ID, tList);
    }

    public void ActTriggerHitTarget(ushort ID, Character t, int val)
    {
        List<Character> tList = new List<Character>();
        tList.Add(t);
        Show(ID, tList);
    }

    public void ActTriggerLeftTarget(ushort ID, Character t, Character t2)
    {
        List<Character> tList = new List<Character>();
        tList.Add(t);
        Show(ID, tList);
    }

    public void ActTriggerRightTarget(ushort ID, Character t, Character t2)
    {
        List<Character> tList = new List<Character>();
        tList.Add(t2);
        Show(ID, tList);
    }

    public void ActTriggerHitTarget(ushort ID, Character t, Character t2, int val)
    {
        List<Character> tList = new List<Character>();
        tList.Add(t);
        Show(ID, tList);
    }

    public void ActTriggerTarget(ushort ID, Character eventChar)
    {
        List<Character> tList = new List<Character>();
        tList.Add(eventChar);
        Show(ID, tList);
    }

    public void ActTriggerTarget(ushort ID, Character eventChar, int val)
    {
        List<Character> tList = new List<Character>();
        tList.Add(eventChar);
        Show(ID, tList);
    }

    /// <summary>
    /// Picks the second character, t, not eventChar.
    /// </summary>
    public void ActTriggerTarget(ushort ID, Character eventChar, Character t)
    {
        List<Character> tList = new List<Character>();
        tList.Add(t);
        Show(ID, tList);
    }

    /// <summary>
    /// Picks eventChar, not t.
    /// </summary>
    public void ActTriggerToEventChar(ushort ID, Character eventChar, Character t)
    {
        List<Character> tList = new List<Character>();
        tList.Add(eventChar);
        Show(ID, tList);
    }

    /// <summary>
    /// Returns without showing when act or the owner is null, for example after Remove.
    /// </summary>
    private void ShowOwnerOnly(ushort ID)
    {
        if (act == null || triggerOwner == null) return;
        List<Character> tList = new List<Character>();
        tList.Add(triggerOwner);
        Show(ID, tList);
    }

    public void ActTriggerOwner(ushort ID, int val, int val2)
    {
        ShowOwnerOnly(ID);
    }

    public void ActTriggerOwner(ushort ID, Character eventChar)
    {
        ShowOwnerOnly(ID);
    }

    public void ActTriggerBattleEnemies(ushort ID, Character eventChar)
    {
        // Enemies of the owner; the three-argument overload below uses the attacker's enemies
        // instead.
        List<Character> clist = CharacterContainer.Instance.GetBattleEnemies(triggerOwner);
        Show(ID, clist);
    }

    public void ActTriggerBattleEnemies(ushort ID, Character attacker, Character target)
    {
        List<Character> clist = CharacterContainer.Instance.GetBattleEnemies(attacker);
        Show(ID, clist);
    }

    public void ActTriggerOwner(ushort ID, Character eventChar, Character t)
    {
        ShowOwnerOnly(ID);
    }

    public void ActTriggerOwner(ushort ID, Character eventChar, int val)
    {
        ShowOwnerOnly(ID);
    }

    public void ActTriggerOwner(ushort ID, Character eventCha, Character ch2, int val)
    {
        ShowOwnerOnly(ID);
    }

    /// <summary>
    /// Targets come from the owner; eventChar is used only in the error message.
    /// </summary>
    public void ActTriggerGetingTarget(ushort ID, Character eventChar)
    {
        if (targetGetter == null)
        {
            Debug.LogError("This trigger not has targetGetter //"+ Localization.Get(eventChar._name) + " ID: " + ID + "idx: " + Idx);
            return;
        }
        Show(ID, targetGetter(triggerOwner));
    }

    public void ActTriggerGetingTarget(ushort ID, Character eventChar, int dmgVal)
    {
        if (targetGetter == null)
        {
            Debug.LogError("This trigger not has targetGetter //" + Localization.Get(eventChar._name) + " ID: " + ID + "idx: " + Idx);
            return;
        }
        Show(ID, targetGetter(triggerOwner));
    }

    public void ActTriggerAllAllies(ushort ID, Character eventChar)
    {
        // Allies of eventChar, not of the owner.
        Show(ID, CharacterContainer.Instance.GetAllies(eventChar));
    }


    public void ActTriggerGetingTarget(ushort ID, Character eventChar, Character t)
    {
        if (targetGetter == null)
        {
            Debug.LogError("This trigger not has targetGetter");
            return;
        }
        Show(ID, targetGetter(triggerOwner));
    }

    /// <summary>
    /// Returns this so calls can be chained. ID is fixed at construction, but Idx and hitCue are
    /// read at call time.
    /// </summary>
    public SkillTrigger AddAction(SkillTriggerSys.Action val)
    {
        val.ID = ID;
        val.idx = Idx;
        val.hitCue = hitCue;
        act.Add(val);
        return this;
    }

    /// <summary>
    /// A null target defaults to the owner. Calling twice for the same character records it twice,
    /// so Release then calls RemoveEvent on it twice.
    /// </summary>
    public void SetEvent(Character eventTarget = null)
    {
        if (eventTarget == null)
            eventTarget = triggerOwner;
        for (int i = 0; i < eventCount; ++i)
        {
            GetEvent(i).SetEvent(eventTarget);
        }
        applyList.Add(eventTarget);
    }

    public void SetEvent(TriggerEvent evnt, Character target)
    {
        if (target == null) target = triggerOwner;
        evnt.SetEvent(target);
        applyList.Add(target);
    }

    /// <summary>
    /// Acts only on the owner; List.Remove drops just the first matching entry.
    /// </summary>
    public void RemoveEvent(TriggerEvent evnt)
    {
        evnt.RemoveEvent(triggerOwner);
        applyList.Remove(triggerOwner);
    }

    public void AddApplyChar(Character cha)
    {
        applyList.Add(cha);
    }

    /// <summary>
    /// Needs triggerOwner set. The skillLv parameter hides the field, so the field is not updated.
    /// </summary>
    public void SetFactorValue(GameAsset.T_Skill_Info info, int skillLv)
    {
        arg_1 = VSkillManager.Instance.SkillFactorValue(triggerOwner.GetFieldUnitData(), info, skillLv, 1);
        fArg_1 = VSkillManager.Instance.SkillFactorValueFloat(triggerOwner.GetFieldUnitData(), info, skillLv, 1);
        arg_2 = VSkillManager.Instance.SkillFactorValue(triggerOwner.GetFieldUnitData(), info, skillLv, 2);
        fArg_2 = VSkillManager.Instance.SkillFactorValueFloat(triggerOwner.GetFieldUnitData(), info, skillLv, 2);
    }

    /// <summary>
    /// Subscribes the count-limit reset to the handler's global turn start; cha is not used.
    /// </summary>
    public void EveryTurnClear_Flag(Character cha, int eventIndex = 0)
    {
        hasRoundClearEvent = true;
        conditionType = eConditionType.EveryTurnClear_Counter;
        resetEventIdx = eventIndex;
        PawnHandler.Instance.TurnStartEvent += ResetEveryTurnClearCountLimit;

    }

    public void EveryTurnClear_History(Character cha, int eventIndex)
    {
        hasRoundClearEvent = true;
        conditionType = eConditionType.EveryTurnClear_History;
        resetEventIdx = eventIndex;
        PawnHandler.Instance.TurnStartEvent += ResetEveryTurnClearHistory;
    }

    /// <summary>
    /// The out action from SetTurnStartEvent is discarded. Remove unsubscribes from triggerOwner,
    /// not cha, so these hooks are removed only when cha is the owner.
    /// </summary>
    public void ResetTurnClear_Counter(Character cha, int eventIndex)
    {
        hasRoundClearEvent = true;
        conditionType = eConditionType.TurnClear_Counter;
        resetEventIdx = eventIndex;
        System.Action act;
        cha.SetTurnStartEvent(ResetRoundClearCounter, out act);
    }

    public void ResetRoundClear_Counter(Character cha, int eventIndex)
    {
        hasRoundClearEvent = true;
        conditionType = eConditionType.RoundClear_Counter;
        resetEventIdx = eventIndex;
        cha.OnRoundEndEvent += ResetRoundClearCounter;
    }

    public void ResetRoundClear_Flag(Character cha, int eventIndex)
    {
        hasRoundClearEvent = true;
        conditionType = eConditionType.RoundClear_Flag;
        resetEventIdx = eventIndex;
        cha.OnRoundEndEvent += ResetRoundClearFlag;
    }

    public void ResetRoundClear(Character cha, TriggerCondition _condition)
    {
        storeCondition = _condition;
        cha.OnRoundEndEvent += ResetStoreCondition;
    }
    public void ResetBattleEndClear_Flag(Character cha, int eventIndex)
    {
        hasRoundClearEvent = true;
        conditionType = eConditionType.BattleEndClea_Flag;
        resetEventIdx = eventIndex;
        cha.OnBattleOffEvent += ResetRoundClearFlag;
    }

    /// <summary>
    /// The event at resetEventIdx must exist and hold a CountLimitCondition; otherwise the `as`
    /// cast yields null and the call throws.
    /// </summary>
    private void ResetRoundClearCounter(Character cha)
    {
        TriggerEvent evnt = GetEvent(resetEventIdx);
        var condi = evnt.condition as CountLimitCondition;
        condi.ConditionReset(cha);
    }

    /// <summary>
    /// Shared by the round-end and battle-off hooks; the condition must be a FlagCondition.
    /// </summary>
    private void ResetRoundClearFlag(Character cha)
    {
        TriggerEvent evnt = GetEvent(resetEventIdx);
        var condi = evnt.condition as FlagCondition;
        condi.OnFlag();
    }

    /// <summary>
    /// Uses the parameterless reset, since the global turn-start event supplies no character.
    /// </summary>
    private void ResetEveryTurnClearCountLimit()
    {
        TriggerEvent evnt = GetEvent(resetEventIdx);
        var condi = evnt.condition as CountLimitCondition;
        condi.ConditionReset();
    }

    /// <summary>
    /// Tolerates a missing event; any condition type is reset.
    /// </summary>
    private void ResetEveryTurnClearHistory()
    {
        TriggerEvent evnt = GetEvent(resetEventIdx);
        if (evnt == null) return;
        evnt.condition.ConditionReset();
    }

    private void ResetStoreCondition(Character cha)
    {
        // Does nothing until ResetRoundClear has stored a condition.
        if (storeCondition!=null)
        {
            storeCondition.ConditionReset();
        }
    }

    private void ResetBattleOffCondition(Character cha)
    {
        // Resets the condition at resetEventIdx if that event exists.
        TriggerEvent evnt = GetEvent(resetEventIdx);
        if (evnt == null) return;
        evnt.condition.ConditionReset();
    }
}    
