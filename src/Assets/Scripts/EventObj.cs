/*
 * Provides a per-object event hub for characters, with one multicast delegate slot per EVENTS
 * value held in eventTable. Custom add/remove accessors combine handlers into or remove them from
 * their slot, and the public On… methods read the slot back and invoke it if any handler is
 * attached. Turn-start handlers are not invoked directly; they are copied into startEventQueue for
 * later processing. Battle-on handlers are kept in a separate lazily created list. The debug
 * region reports how many handlers, and which methods, sit in each slot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Most raisers cast this to Character, so instances must be Character objects at runtime or those
/// calls throw InvalidCastException.
/// </summary>
public class EventObj : AnimObj {

    #region eventTable
    /// <summary>
    /// The debug methods report one entry per member in declaration order, so adding, removing or
    /// reordering members shifts the indexes their callers see.
    /// </summary>
    public enum EVENTS {
        BATTLE_ON,
        BATTLE_OFF,
        KILL,
        COUNT_TURN,
        TURN,
        HP_LOW,
        STRIKE,
        STRIKE_COUNTER,
        STRIKE_CALC,
        HIT,
        HIT_CALC,
        RANGE_ATK,
        MELLE_ATK,
        CRITICAL,
        EVADE,
        DOT,
        HP_RECOVERY,
        HP_RECOVERY_ACTION,
        MP_RECOVERY,
        DAMAGE_DEC,
        CAST_SKILL,
        KNOCKBACK,
        DEAD,
        EQUIP_UPDATE,
        ROUND_END,
        ATK_DOUBLE_AT,
        TILE_ACTIVE_AT,
        TURN_END
    }

    /// <summary>
    /// There is one delegate type per handler signature; every slot of eventTable must only ever
    /// hold the type its accessor and raiser use.
    /// </summary>
    public delegate void Event_Char(Character c);

    public delegate void Event_Char_Action_Int(Character t, SkillTriggerSys.Action _action, int val);

    public delegate void Event_Char_Char(Character c, Character t);

    public delegate void Event_Char_Char_int(Character t, Character t2, int val);

    public delegate void Event_Char_Tile(Character c, ActionTile _actTile);

    public delegate void Event_Char_int(Character t, int val);

    /// <summary>
    /// The ref parameter lets each handler in the chain change the value the next handler and the
    /// caller see.
    /// </summary>
    public delegate void Event_Char_refInt(Character t, ref int val);

    public delegate void Event_int_int(int t, int val);

    /// <summary>
    /// The constructor adds every EVENTS key with a null value, so indexer reads never miss a key,
    /// and null means no handlers are attached.
    /// </summary>
    protected Dictionary<EVENTS, Delegate> eventTable;

    /// <summary>
    /// Kept apart from eventTable; it stays null until GetBattleOnEvents is first read.
    /// </summary>
    protected List<Event_Char> battleOnEvents;

    /// <summary>
    /// Creates the list on first access, so callers can Add to it without a null check.
    /// </summary>
    public List<Event_Char> GetBattleOnEvents {
        get {
            if (battleOnEvents == null)
                battleOnEvents = new List<Event_Char>();
            return battleOnEvents;
        }
    }


    /// <summary>
    /// Logs every subscription before combining; Delegate.Combine with a null slot just returns the
    /// new handler.
    /// </summary>
    public event Event_Char OnCountTurnEvent {
        add {
            Debug.Log("On COunt turn Event " + this.name);
            eventTable[EVENTS.COUNT_TURN] = (Event_Char)Delegate.Combine(eventTable[EVENTS.COUNT_TURN], value);
        }
        remove {
            // Delegate.Remove returns the slot unchanged if the handler is absent, and null once
            // the last handler is removed.
            eventTable[EVENTS.COUNT_TURN] = (Event_Char)Delegate.Remove(eventTable[EVENTS.COUNT_TURN], value);
        }
    }

    public event Event_Char OnBattleOffEvent {
        add {
            eventTable[EVENTS.BATTLE_OFF] = (Event_Char)Delegate.Combine(eventTable[EVENTS.BATTLE_OFF], value);
        }
        remove {
            eventTable[EVENTS.BATTLE_OFF] = (Event_Char)Delegate.Remove(eventTable[EVENTS.BATTLE_OFF], value);
        }
    }

    public event Event_Char_Char OnKillEvent {
        add {
            eventTable[EVENTS.KILL] = (Event_Char_Char)Delegate.Combine(eventTable[EVENTS.KILL], value);
        }
        remove {
            eventTable[EVENTS.KILL] = (Event_Char_Char)Delegate.Remove(eventTable[EVENTS.KILL], value);
        }
    }

    public event Event_Char_Char OnStrikeEvent {
        add {
            eventTable[EVENTS.STRIKE] = (Event_Char_Char)Delegate.Combine(eventTable[EVENTS.STRIKE], value);
        }
        remove {
            eventTable[EVENTS.STRIKE] = (Event_Char_Char)Delegate.Remove(eventTable[EVENTS.STRIKE], value);
        }
    }

    public event Event_Char_Char OnCounterStrikeEvent {
        add {
            eventTable[EVENTS.STRIKE_COUNTER] = (Event_Char_Char)Delegate.Combine(eventTable[EVENTS.STRIKE_COUNTER], value);
        }
        remove {
            eventTable[EVENTS.STRIKE_COUNTER] = (Event_Char_Char)Delegate.Remove(eventTable[EVENTS.STRIKE_COUNTER], value);
        }
    }

    public event Event_Char_int OnStrikeCalcEvent {
        add {
            eventTable[EVENTS.STRIKE_CALC] = (Event_Char_int)Delegate.Combine(eventTable[EVENTS.STRIKE_CALC], value);
        }
        remove {
            eventTable[EVENTS.STRIKE_CALC] = (Event_Char_int)Delegate.Remove(eventTable[EVENTS.STRIKE_CALC], value);
        }
    }

    public event Event_Char_Char OnHitEvent {
        add {
            eventTable[EVENTS.HIT] = (Event_Char_Char)Delegate.Combine(eventTable[EVENTS.HIT], value);
        }
        remove {
            eventTable[EVENTS.HIT] = (Event_Char_Char)Delegate.Remove(eventTable[EVENTS.HIT], value);
        }
    }

    public event Event_Char_Char_int OnHitCalcEvent {
        add {
            eventTable[EVENTS.HIT_CALC] = (Event_Char_Char_int)Delegate.Combine(eventTable[EVENTS.HIT_CALC], value);
        }
        remove {
            eventTable[EVENTS.HIT_CALC] = (Event_Char_Char_int)Delegate.Remove(eventTable[EVENTS.HIT_CALC], value);
        }
    }

    /// <summary>
    /// Removes only; no add accessor for the TURN slot appears in this class.
    /// </summary>
    public void RemoveTurnStartEvent(Event_Char turnStartEvent) {
        eventTable[EVENTS.TURN] = (Event_Char)Delegate.Remove(eventTable[EVENTS.TURN], turnStartEvent);
    }


    public event Event_Char_int OnHpRecoveryEvent {
        add {
            eventTable[EVENTS.HP_RECOVERY] = (Event_Char_int)Delegate.Combine(eventTable[EVENTS.HP_RECOVERY], value);
        }
        remove {
            eventTable[EVENTS.HP_RECOVERY] = (Event_Char_int)Delegate.Remove(eventTable[EVENTS.HP_RECOVERY], value);
        }
    }

    public event Event_Char_Action_Int OnHpRecoveryByActionEvent {
        add {
            eventTable[EVENTS.HP_RECOVERY_ACTION] = (Event_Char_Action_Int)Delegate.Combine(eventTable[EVENTS.HP_RECOVERY_ACTION], value);
        }
        remove {
            eventTable[EVENTS.HP_RECOVERY_ACTION] = (Event_Char_Action_Int)Delegate.Remove(eventTable[EVENTS.HP_RECOVERY_ACTION], value);
        }
    }

    public event Event_Char_int OnMpRecoveryEvent {
        add {
            eventTable[EVENTS.MP_RECOVERY] = (Event_Char_int)Delegate.Combine(eventTable[EVENTS.MP_RECOVERY], value);
        }
        remove {
            eventTable[EVENTS.MP_RECOVERY] = (Event_Char_int)Delegate.Remove(eventTable[EVENTS.MP_RECOVERY], value);
        }
    }

    public event Event_Char_Char OnCriticalStrikeEvent {
        add {
            eventTable[EVENTS.CRITICAL] = (Event_Char_Char)Delegate.Combine(eventTable[EVENTS.CRITICAL], value);
        }
        remove {
            eventTable[EVENTS.CRITICAL] = (Event_Char_Char)Delegate.Remove(eventTable[EVENTS.CRITICAL], value);
        }
    }

    public event Event_Char OnEvadeEvent {
        add {
            eventTable[EVENTS.EVADE] = (Event_Char)Delegate.Combine(eventTable[EVENTS.EVADE], value);
        }
        remove {
            eventTable[EVENTS.EVADE] = (Event_Char)Delegate.Remove(eventTable[EVENTS.EVADE], value);
        }
    }

    /// <summary>
    /// Handlers run in subscription order, each receiving the damage value left by the previous
    /// one.
    /// </summary>
    public event Event_Char_refInt OnDamageDecEvent {
        add {
            eventTable[EVENTS.DAMAGE_DEC] = (Event_Char_refInt)Delegate.Combine(eventTable[EVENTS.DAMAGE_DEC], value);
        }
        remove {
            eventTable[EVENTS.DAMAGE_DEC] = (Event_Char_refInt)Delegate.Remove(eventTable[EVENTS.DAMAGE_DEC], value);
        }
    }

    public event Event_Char_int OnCastSkillEvent {
        add {
            eventTable[EVENTS.CAST_SKILL] = (Event_Char_int)Delegate.Combine(eventTable[EVENTS.CAST_SKILL], value);
        }
        remove {
            eventTable[EVENTS.CAST_SKILL] = (Event_Char_int)Delegate.Remove(eventTable[EVENTS.CAST_SKILL], value);
        }
    }

    public event Event_Char_Char OnKnockbackEvent {
        add {
            eventTable[EVENTS.KNOCKBACK] = (Event_Char_Char)Delegate.Combine(eventTable[EVENTS.KNOCKBACK], value);
        }
        remove {
            eventTable[EVENTS.KNOCKBACK] = (Event_Char_Char)Delegate.Remove(eventTable[EVENTS.KNOCKBACK], value);
        }
    }

    public event Event_int_int OnDeadEvent {
        add {
            eventTable[EVENTS.DEAD] = (Event_int_int)Delegate.Combine(eventTable[EVENTS.DEAD], value);
        }
        remove {
            eventTable[EVENTS.DEAD] = (Event_int_int)Delegate.Remove(eventTable[EVENTS.DEAD], value);
        }
    }

    public event Event_Char OnEquipUpdateEvent {
        add {
            eventTable[EVENTS.EQUIP_UPDATE] = (Event_Char)Delegate.Combine(eventTable[EVENTS.EQUIP_UPDATE], value);
        }
        remove {
            eventTable[EVENTS.EQUIP_UPDATE] = (Event_Char)Delegate.Remove(eventTable[EVENTS.EQUIP_UPDATE], value);
        }
    }

    public event Event_Char OnRoundEndEvent {
        add {
            eventTable[EVENTS.ROUND_END] = (Event_Char)Delegate.Combine(eventTable[EVENTS.ROUND_END], value);
        }
        remove {
            eventTable[EVENTS.ROUND_END] = (Event_Char)Delegate.Remove(eventTable[EVENTS.ROUND_END], value);
        }
    }

    public event Event_Char OnATKDouble {
        add {
            eventTable[EVENTS.ATK_DOUBLE_AT] = (Event_Char)Delegate.Combine(eventTable[EVENTS.ATK_DOUBLE_AT], value);
        }
        remove {
            eventTable[EVENTS.ATK_DOUBLE_AT] = (Event_Char)Delegate.Remove(eventTable[EVENTS.ATK_DOUBLE_AT], value);
        }
    }

    public event Event_Char_Tile OnTileActieAt {
        add {
            eventTable[EVENTS.TILE_ACTIVE_AT] = (Event_Char_Tile)Delegate.Combine(eventTable[EVENTS.TILE_ACTIVE_AT], value);
        }
        remove {
            eventTable[EVENTS.TILE_ACTIVE_AT] = (Event_Char_Tile)Delegate.Remove(eventTable[EVENTS.TILE_ACTIVE_AT], value);
        }
    }


    /// <summary>
    /// Enum.GetValues and Enum.GetNames return the same count, so each EVENTS value gets exactly
    /// one null entry.
    /// </summary>
    public EventObj() {
        eventTable = new Dictionary<EVENTS, Delegate>();
        var arr = (EVENTS[])Enum.GetValues(typeof(EVENTS));
        int enumCount = Enum.GetNames(typeof(EVENTS)).Length;
        for (int i = 0; i < enumCount; ++i) {
            eventTable.Add(arr[i], null);
        }
    }

    /// <summary>
    /// Only the BATTLE_OFF and KILL slots are cleared; every other slot keeps its handlers.
    /// </summary>
    public virtual void ResetskillEvent() {
        eventTable[EVENTS.BATTLE_OFF] = null;
        eventTable[EVENTS.KILL] = null;
    }

    #endregion 

    #region eventStart
    public virtual void StartReady() {
    }
    #endregion

    #region Send event


    /// <summary>
    /// Each raiser reads its slot with as, so an empty slot gives null and the call is skipped.
    /// </summary>
    public void OnTileActive(ActionTile _tile) {
        var action = eventTable[EVENTS.TILE_ACTIVE_AT] as Event_Char_Tile;
        if (action != null)
            action((Character)this, _tile);
    }

    public void OnCountTurnStart() {
        var action = eventTable[EVENTS.COUNT_TURN] as Event_Char;
        if (action != null)
            action((Character)this);
    }

    /// <summary>
    /// Filled by OnTurnStart with one entry per turn-start handler, in invocation order.
    /// </summary>
    protected Queue<Event_Char> startEventQueue = new Queue<EventObj.Event_Char>();

    /// <summary>
    /// Does not call the handlers or use script_player; it splits the TURN chain with
    /// GetInvocationList and enqueues each handler separately. For example, with handlers A then B
    /// attached, the queue gains A then B, and each can be dequeued and run individually.
    /// </summary>
    public void OnTurnStart(Player script_player) {
        var action = eventTable[EVENTS.TURN] as Event_Char;
        if (action != null) {
            foreach (var del in action.GetInvocationList()) {
                startEventQueue.Enqueue(del as Event_Char);
            }
        }
    }

    public virtual void OnKillTarget(Character t) {
        var action = eventTable[EVENTS.KILL] as Event_Char_Char;
        if (action != null)
            action((Character)this, t);
    }

    /// <summary>
    /// Unlike OnKillTarget, the character passed to handlers is the argument t, not this object.
    /// </summary>
    public void OnStrikeCalcTarget(Character t, int val) {
        var action = eventTable[EVENTS.STRIKE_CALC] as Event_Char_int;
        if (action != null)
            action(t, val);
    }

    public void OnHitTarget(Character attacker, Character hitter) {
        var action = eventTable[EVENTS.HIT] as Event_Char_Char;
        if (action != null)
            action(attacker, hitter);
    }

    public void OnHitTargetCalc(Character attacker, Character hitCha, int dmgVal) {
        var action = eventTable[EVENTS.HIT_CALC] as Event_Char_Char_int;
        if (action != null)
            action(attacker, hitCha, dmgVal);
    }

    public void OnCriticalStrike(Character attacker, Character victim) {
        var action = eventTable[EVENTS.CRITICAL] as Event_Char_Char;
        if (action != null)
            action(attacker, victim);
    }

    public void OnEvade(Character attacker) {
        var action = eventTable[EVENTS.EVADE] as Event_Char;
        if (action != null)
            action(attacker);
    }

    /// <summary>
    /// For example, with dmgVal 10, a handler subtracting 3 leaves 7, and a following handler
    /// halving it leaves 3 through integer division; the caller's variable ends at 3.
    /// </summary>
    public void OnDamageDecCalc(Character attacker, ref int dmgVal) {
        var action = eventTable[EVENTS.DAMAGE_DEC] as Event_Char_refInt;
        if (action != null)
            action(attacker, ref dmgVal);
    }

    public void OnCastSkill(Character caster, int usedMp) {
        var action = eventTable[EVENTS.CAST_SKILL] as Event_Char_int;
        if (action != null)
            action(caster, usedMp);
    }


    public void OnKnockback(Character caster, Character hitCha) {
        var action = eventTable[EVENTS.KNOCKBACK] as Event_Char_Char;
        if (action != null)
            action(caster, hitCha);
    }

    /// <summary>
    /// Handlers get the two integers only; no character is passed for this event.
    /// </summary>
    public void OnDeadCha(int origHp, int damage) {
        var action = eventTable[EVENTS.DEAD] as Event_int_int;
        if (action != null)
            action(origHp, damage);
    }

    public void OnEquipUpdate() {
        var action = eventTable[EVENTS.EQUIP_UPDATE] as Event_Char;
        if (action != null)
            action((Character)this);
    }

    /// <summary>
    /// Handlers receive this object as the character.
    /// </summary>
    public void OnRoundEnd(Character cha) {
        var action = eventTable[EVENTS.ROUND_END] as Event_Char;
        if (action != null)
            action((Character)this);
    }

    /// <summary>
    /// Handlers receive the cha argument rather than this object.
    /// </summary>
    public void OnAtkDoubleAt(Character cha) {
        var action = eventTable[EVENTS.ATK_DOUBLE_AT] as Event_Char;
        if (action != null)
            action(cha);
    }


    #endregion

    #region 디버그 용도


    /// <summary>
    /// Returns 0 when the battle-on list has never been created.
    /// </summary>
    public int GetCountBattleStartInvokationList() {
        if (battleOnEvents == null)
            return 0;
        return battleOnEvents.Count;
    }

    // 이벤트 관련 디버그용 코드

    // 이벤트타입에 드가있는 모든 이벤트 갯수 구해주는 코드                                                        


    public List<int> GetInvokationListCountAll() {
        // Returns one count per EVENTS value, in enum order; an empty slot gives 0. For example,
        // with two handlers on KILL and nothing else attached, index 2 holds 2 and every other
        // index holds 0.
        List<int> count = new List<int>();
        var arr = (EVENTS[])Enum.GetValues(typeof(EVENTS));
        int enumCount = Enum.GetNames(typeof(EVENTS)).Length;
        for (int i = 0; i < enumCount; ++i) {
            if (eventTable[arr[i]] != null) {
                count.Add((eventTable[arr[i]].GetInvocationList()).Length);
            } else {
                count.Add(0);
            }
        }
        return count;
    }

    /// <summary>
    /// Returns one string per EVENTS value, in enum order, with an empty string for a slot that has
    /// no handlers.
    /// </summary>
    public List<string> GetInvokationListMethodAll() {
        List<string> count = new List<string>();
        var arr = (EVENTS[])Enum.GetValues(typeof(EVENTS));
        int enumCount = Enum.GetNames(typeof(EVENTS)).Length;

        for (int i = 0; i < enumCount; ++i) {
            if (eventTable[arr[i]] != null) {
                string countNum = string.Empty;

                for (int j = 0; j < eventTable[arr[i]].GetInvocationList().Length; ++j) {
                    Delegate del = eventTable[arr[i]].GetInvocationList()[j];
                    // Each handler adds its target object's text, then ") ", the method name and
                    // "// ", so two handlers yield two such segments joined into one string.
                    countNum += del.Target.ToString() + ") " + del.Method.Name + "// ";
                }

                count.Add(countNum);
            } else {
                count.Add(string.Empty);
            }
        }
        return count;

    }


    #endregion
}
