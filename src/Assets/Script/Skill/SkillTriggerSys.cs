/*
 * Skill triggers are built from these pieces. A TriggerEvent subscribes one of its own handler
 * methods to a unit's event in SetEvent, and RemoveEvent must be given the same unit to detach it.
 * When the event arrives, the handler runs the optional preCalcFunc first, then the condition's
 * Check, and calls the trigger's callback with an ID_ constant only if both pass. Conditions
 * change their counters inside Check, so asking them uses them up until ConditionReset clears
 * them. Actions apply an effect to a unit and remember that unit for a later reapply.
 */
using System.Collections.Generic;

// The pieces a skill trigger (SkillTrigger) is made of: the event it waits for on a unit (TriggerEvent),
// the condition that lets it go (TriggerCondition), and what it does to a unit (Action).
namespace SkillTriggerSys
{
    /// <summary>
    /// Base of the effects a trigger applies; ID and idx are handed to the hit cue with the shown
    /// value, so the display can tell which skill and which of its effects produced it.
    /// </summary>
    public abstract class Action
    {
        public int ID;
        public int idx;
        public SkillTrigger.fxHitCueAction hitCue;

        private Character lastTarget;

        /// <summary>
        /// The target is stored before OnApply so ApplyReserv can repeat the effect on it;
        /// ApplyReserv calls OnApply directly, so a reapply leaves the stored unit as it is.
        /// </summary>
        public void Apply(Character _target)
        {
            lastTarget = _target;
            OnApply(_target);
        }

        protected abstract void OnApply(Character _target);

        // A reserved action (Character.reservedAction) goes again on the unit it last acted on.
        public virtual void ApplyReserv()
        {
            if (lastTarget != null)
                OnApply(lastTarget);
        }

        /// <summary>
        /// With no cue set nothing is shown; otherwise the cue gets the action's ToString text as
        /// its only label, so a subclass's ToString override decides which text key appears.
        /// </summary>
        protected void ShowCue(Character _target, int _val)
        {
            if (hitCue != null)
                hitCue(_target, ID, new List<string> { ToString() }, idx, _val);
        }
    }

    // Heals a unit by a value or by a rate (%) of its max hp; forced, no regen control lowers it.
    public class HpRegen : Action
    {
        public float hpRegenValue;
        public bool isPercent;
        public bool isForce;

        public HpRegen(Character _caster, float _value, bool _isPercent = false)
        {
            hpRegenValue = _value;
            isPercent = _isPercent;
        }

        /// <summary>
        /// Percent mode takes a share of max hp and truncates: 15 on a unit with 250 max hp gives
        /// (int)37.5 = 37. Flat mode truncates the value, so 12.9 gives 12.
        /// </summary>
        public int GetAmount(Character _target)
        {
            return isPercent ? (int)(_target._maxHp * hpRegenValue / 100f) : (int)hpRegenValue;
        }

        protected override void OnApply(Character _target)
        {
            // A missing or dead unit gets neither the recovery nor the cue.
            if (_target == null || !_target.IsLive)
                return;
            // The unit performs the recovery with this action passed in; the cue's figure is
            // reckoned separately by GetAmount for the same unit.
            _target.Recovery_HpAction(this, true);
            ShowCue(_target, GetAmount(_target));
        }

        public override string ToString()
        {
            return "BTEXT_HP_REGEN";
        }
    }

    // Applies an action of the caster when a buff ends (DestroyChainAction) or on the buff's own event.
    public class DestroyChainAction : Action
    {
        protected readonly Character caster;
        protected readonly Action chain;

        public DestroyChainAction(Character _caster, Action _chain)
        {
            caster = _caster;
            chain = _chain;
        }

        /// <summary>
        /// Goes through Apply rather than OnApply, so the chained action records this unit as its
        /// own last target and can itself be reapplied on it later.
        /// </summary>
        protected override void OnApply(Character _target)
        {
            if (chain != null && _target != null)
                chain.Apply(_target);
        }
    }

    /// <summary>
    /// Behaves exactly like its base; only the type differs.
    /// </summary>
    public class EventChainAction : DestroyChainAction
    {
        public EventChainAction(Character _caster, Action _chain) : base(_caster, _chain)
        {
        }
    }

    // Goes by a rate (%) of the skill; the kinds below go by a flag or a count.
    public class TriggerCondition
    {
        /// <summary>
        /// Defaults to 100, which always passes; every subclass here is built through the protected
        /// constructor and overrides Check without reading it.
        /// </summary>
        private readonly int ratio = 100;
        public readonly GameAsset.T_Skill_Info skillInfo;

        protected TriggerCondition()
        {
        }

        public TriggerCondition(int _ratio, GameAsset.T_Skill_Info _skillInfo)
        {
            ratio = _ratio;
            skillInfo = _skillInfo;
        }

        // true when the trigger may go now (and counts the going).
        public virtual bool Check()
        {
            // A ratio of 30 passes when Random.Range(0, 100) draws 0 to 29, which is 30 of the 100
            // values; 100 or more skips the roll, and 0 or less never passes.
            return ratio >= 100 || UnityEngine.Random.Range(0, 100) < ratio;
        }

        public virtual void ConditionReset()
        {
        }

        /// <summary>
        /// The unit is not read; this overload just forwards to the virtual reset, so a subclass's
        /// reset runs through either form.
        /// </summary>
        public void ConditionReset(Character _cha)
        {
            ConditionReset();
        }
    }

    // Goes once until the flag is reset (OnFlag).
    public class FlagCondition : TriggerCondition
    {
        private bool used;

        /// <summary>
        /// Both active and IsEnable report whether the next Check would pass, without using the
        /// flag up.
        /// </summary>
        public bool active { get { return !used; } }

        public bool IsEnable()
        {
            return active;
        }

        public override bool Check()
        {
            // The first Check after construction or OnFlag returns true and sets used, so every
            // later Check returns false until OnFlag or ConditionReset clears it.
            if (used)
                return false;
            used = true;
            return true;
        }

        public void OnFlag()
        {
            used = false;
        }

        public void OnFlag(Character _cha)
        {
            OnFlag();
        }

        public override void ConditionReset()
        {
            OnFlag();
        }
    }

    // Goes every _count-th time.
    public class CounterCondition : TriggerCondition
    {
        private readonly int count;
        private int current;

        public CounterCondition(int _count)
        {
            // A count below 1 is raised to 1, and with 1 every Check passes.
            count = System.Math.Max(1, _count);
        }

        public override bool Check()
        {
            // With count 3, successive calls return false, false, true, then the counter is back
            // at 0 and the pattern repeats; ConditionReset also restarts it mid-cycle.
            current++;
            if (current < count)
                return false;
            current = 0;
            return true;
        }

        public override void ConditionReset()
        {
            current = 0;
        }
    }

    // Goes at most _limit times until reset; count is the goings left of Val.
    public class CountLimitCondition : TriggerCondition
    {
        private readonly int limit;
        private int used;

        public CountLimitCondition(int _limit)
        {
            limit = _limit;
        }

        public int Val { get { return limit; } }
        /// <summary>
        /// Example: with limit 2, count is 1 after one pass and 0 after two, at which point Check
        /// refuses.
        /// </summary>
        public int count { get { return limit - used; } }

        public override bool Check()
        {
            // A limit of 0 or less never passes.
            if (used >= limit)
                return false;
            used++;
            return true;
        }

        public override void ConditionReset()
        {
            used = 0;
        }
    }

    // Goes for each action (by its ID) at most _limit times until reset.
    public class HistoryCountLimitCondition : TriggerCondition
    {
        private readonly int limit;
        private readonly Dictionary<int, int> history = new Dictionary<int, int>();

        public HistoryCountLimitCondition(int _limit)
        {
            limit = _limit;
        }

        // true (and counted) while the action _id has gone fewer than the limit times.
        public bool HasActivateID(int _id)
        {
            // TryGetValue leaves n at 0 for an unseen ID, so the first call for any ID passes
            // whenever limit is at least 1.
            int n;
            history.TryGetValue(_id, out n);
            if (n >= limit)
                return false;
            // Each ID keeps its own tally: with limit 1, ID 5 and ID 7 may each pass once, and a
            // second call with ID 5 returns false.
            history[_id] = n + 1;
            return true;
        }

        public override void ConditionReset()
        {
            // Clears the tallies of every ID at once.
            history.Clear();
        }
    }

    // The event a trigger waits for on a unit. It goes when its pre-check (preCalcFunc, set by the trigger) and
    // its condition let it.
    public abstract class TriggerEvent
    {
        /// <summary>
        /// Each event class passes its own constant to the callback, so a single callback shared by
        /// several events can tell which one went.
        /// </summary>
        public const ushort ID_BATTLE_START = 0;
        public const ushort ID_TURN_START = 1;
        public const ushort ID_COUNT_TURN_START = 2;
        public const ushort ID_BATTLE_END = 3;
        public const ushort ID_ATTACK = 4;
        public const ushort ID_ATTACK_CALC = 5;
        public const ushort ID_HIT = 6;
        public const ushort ID_HIT_CALC = 7;
        public const ushort ID_KILL = 8;
        public const ushort ID_DEAD = 9;
        public const ushort ID_EVADE = 10;
        public const ushort ID_HP_RECOVER = 11;
        public const ushort ID_HP_RECOVER_ACTION = 12;
        public const ushort ID_SKILL_CAST = 13;
        public const ushort ID_KNOCKBACK = 14;
        public const ushort ID_COUNTER_ATTACK = 15;
        public const ushort ID_ATK_DOUBLE = 16;
        public const ushort ID_TILE_ON = 17;

        /// <summary>
        /// Null means no condition. One condition object serves every unit this event is set on, so
        /// its counters are shared across them.
        /// </summary>
        public TriggerCondition condition;

        public abstract void SetEvent(Character _target);
        public abstract void RemoveEvent(Character _target);

        /// <summary>
        /// With no condition the event always passes; otherwise Check runs, which also advances the
        /// counters of the counting conditions.
        /// </summary>
        protected bool Pass()
        {
            return condition == null || condition.Check();
        }
    }

    // An event about one unit.
    public abstract class OneCharTriggerEvent : TriggerEvent
    {
        public delegate void TriggerAction(ushort _ID, Character _eventChar);
        public delegate bool PreCalcFunc(Character _eventChar);

        /// <summary>
        /// Null skips the pre-check entirely.
        /// </summary>
        public PreCalcFunc preCalcFunc;
        protected readonly TriggerAction onTrigger;
        protected abstract ushort EventID { get; }

        protected OneCharTriggerEvent(TriggerAction _onTrigger)
        {
            onTrigger = _onTrigger;
        }

        /// <summary>
        /// The pre-check runs before the condition, so a rejected pre-check spends no roll, flag or
        /// count. The result tells the caller whether the callback ran.
        /// </summary>
        protected bool Fire(Character _cha)
        {
            if (preCalcFunc != null && !preCalcFunc(_cha))
                return false;
            if (!Pass())
                return false;
            onTrigger(EventID, _cha);
            return true;
        }

        /// <summary>
        /// Plain events ignore the result; the turn-start and battle-start events use it to move
        /// the unit on when nothing went.
        /// </summary>
        protected void OnEvent(Character _cha)
        {
            Fire(_cha);
        }
    }

    // At each turn start of the unit. When it does not go, the unit's next turn start event is called.
    public class TurnStartAt : OneCharTriggerEvent
    {
        public TurnStartAt(TriggerAction _onTrigger) : base(_onTrigger) { }
        protected override ushort EventID { get { return ID_TURN_START; } }

        public override void SetEvent(Character _target)
        {
            System.Action done;
            _target.SetTurnStartEvent(OnTurnStart, out done);
        }

        public override void RemoveEvent(Character _target)
        {
            // Removes the same method that SetEvent added; delegates made from the same method on
            // the same object compare equal, so the removal finds it.
            _target.RemoveTurnStartEvent(OnTurnStart);
        }

        private void OnTurnStart(Character _cha)
        {
            // When the trigger goes, nothing here calls StartReady, so the triggered effect's
            // handling takes over the unit's turn start.
            if (!Fire(_cha))
                _cha.StartReady();
        }
    }

    // At each counted turn start of the unit (EventObj.OnCountTurnEvent).
    public class CountTurnStartAt : OneCharTriggerEvent
    {
        public CountTurnStartAt(TriggerAction _onTrigger) : base(_onTrigger) { }
        protected override ushort EventID { get { return ID_COUNT_TURN_START; } }
        /// <summary>
        /// Subscribes OnEvent directly, so no fallback runs when the trigger does not go.
        /// </summary>
        public override void SetEvent(Character _target) { _target.OnCountTurnEvent += OnEvent; }
        public override void RemoveEvent(Character _target) { _target.OnCountTurnEvent -= OnEvent; }
    }

    // At the battle start, in the order of the battle start events (PawnHandler). When it does not go, the next one pops.
    public class BattleStartAt : OneCharTriggerEvent
    {
        public BattleStartAt(TriggerAction _onTrigger) : base(_onTrigger) { }
        protected override ushort EventID { get { return ID_BATTLE_START; } }

        public override void SetEvent(Character _target)
        {
            // Registers in two places, the unit's own list and PawnHandler's battle-start queue
            // for that unit; RemoveEvent undoes both with the same handler.
            _target.GetBattleOnEvents.Add(OnBattleStart);
            HFramework.Singleton<Assets.script.Turn.PawnHandler>.Instance.RegistBattleStartEvent(OnBattleStart, _target);
        }

        public override void RemoveEvent(Character _target)
        {
            _target.GetBattleOnEvents.Remove(OnBattleStart);
            HFramework.Singleton<Assets.script.Turn.PawnHandler>.Instance.RemoveBattleStartEvent(OnBattleStart, _target);
        }

        private void OnBattleStart(Character _cha)
        {
            // When the trigger goes, no pop is done here, so the queue does not advance from this
            // handler.
            if (!Fire(_cha))
                HFramework.Singleton<Assets.script.Turn.PawnHandler>.Instance.PopBattleStartEvent();
        }
    }

    public class BattleEndAt : OneCharTriggerEvent
    {
        public BattleEndAt(TriggerAction _onTrigger) : base(_onTrigger) { }
        protected override ushort EventID { get { return ID_BATTLE_END; } }
        public override void SetEvent(Character _target) { _target.OnBattleOffEvent += OnEvent; }
        public override void RemoveEvent(Character _target) { _target.OnBattleOffEvent -= OnEvent; }
    }

    public class EvadeAt : OneCharTriggerEvent
    {
        public EvadeAt(TriggerAction _onTrigger) : base(_onTrigger) { }
        protected override ushort EventID { get { return ID_EVADE; } }
        public override void SetEvent(Character _target) { _target.OnEvadeEvent += OnEvent; }
        public override void RemoveEvent(Character _target) { _target.OnEvadeEvent -= OnEvent; }
    }

    public class AtkDoubleAt : OneCharTriggerEvent
    {
        public AtkDoubleAt(TriggerAction _onTrigger) : base(_onTrigger) { }
        protected override ushort EventID { get { return ID_ATK_DOUBLE; } }
        public override void SetEvent(Character _target) { _target.OnATKDouble += OnEvent; }
        public override void RemoveEvent(Character _target) { _target.OnATKDouble -= OnEvent; }
    }

    // When the unit steps on a tile that goes off (EventObj.OnTileActive).
    public class TriggerTileOnAt : TriggerEvent
    {
        public delegate void TriggerAction(ushort _ID, Character _eventChar, ActionTile _tile);

        /// <summary>
        /// Reuses the one-unit pre-check, so it sees the unit but not the tile.
        /// </summary>
        public OneCharTriggerEvent.PreCalcFunc preCalcFunc;
        private readonly TriggerAction onTrigger;

        public TriggerTileOnAt(TriggerAction _onTrigger)
        {
            onTrigger = _onTrigger;
        }

        public override void SetEvent(Character _target) { _target.OnTileActieAt += OnTile; }
        public override void RemoveEvent(Character _target) { _target.OnTileActieAt -= OnTile; }

        /// <summary>
        /// Unlike OneCharTriggerEvent.Fire, nothing is returned and no fallback runs when the
        /// trigger does not go; the tile reaches only the callback.
        /// </summary>
        private void OnTile(Character _cha, ActionTile _tile)
        {
            if (preCalcFunc != null && !preCalcFunc(_cha))
                return;
            if (Pass())
                onTrigger(ID_TILE_ON, _cha, _tile);
        }
    }

    // An event between two units (the one that acts, the one it acts on).
    public abstract class TwoCharTriggerEvent : TriggerEvent
    {
        public delegate void TriggerAction(ushort _ID, Character _cha, Character _other);
        public delegate bool PreCalcFunc(Character _cha, Character _other);

        public PreCalcFunc preCalcFunc;
        private readonly TriggerAction onTrigger;
        protected abstract ushort EventID { get; }

        protected TwoCharTriggerEvent(TriggerAction _onTrigger)
        {
            onTrigger = _onTrigger;
        }

        /// <summary>
        /// Both units go to the pre-check and the callback in the order the unit's event gives
        /// them.
        /// </summary>
        protected void OnEvent(Character _cha, Character _other)
        {
            if (preCalcFunc != null && !preCalcFunc(_cha, _other))
                return;
            if (Pass())
                onTrigger(EventID, _cha, _other);
        }
    }

    public class AttackAt : TwoCharTriggerEvent
    {
        public AttackAt(TriggerAction _onTrigger) : base(_onTrigger) { }
        protected override ushort EventID { get { return ID_ATTACK; } }
        public override void SetEvent(Character _target) { _target.OnStrikeEvent += OnEvent; }
        public override void RemoveEvent(Character _target) { _target.OnStrikeEvent -= OnEvent; }
    }

    public class HitAt : TwoCharTriggerEvent
    {
        public HitAt(TriggerAction _onTrigger) : base(_onTrigger) { }
        protected override ushort EventID { get { return ID_HIT; } }
        public override void SetEvent(Character _target) { _target.OnHitEvent += OnEvent; }
        public override void RemoveEvent(Character _target) { _target.OnHitEvent -= OnEvent; }
    }

    public class KillAt : TwoCharTriggerEvent
    {
        public KillAt(TriggerAction _onTrigger) : base(_onTrigger) { }
        protected override ushort EventID { get { return ID_KILL; } }
        public override void SetEvent(Character _target) { _target.OnKillEvent += OnEvent; }
        public override void RemoveEvent(Character _target) { _target.OnKillEvent -= OnEvent; }
    }

    public class KnockbackAt : TwoCharTriggerEvent
    {
        public KnockbackAt(TriggerAction _onTrigger) : base(_onTrigger) { }
        protected override ushort EventID { get { return ID_KNOCKBACK; } }
        public override void SetEvent(Character _target) { _target.OnKnockbackEvent += OnEvent; }
        public override void RemoveEvent(Character _target) { _target.OnKnockbackEvent -= OnEvent; }
    }

    public class CounterAttackAt : TwoCharTriggerEvent
    {
        public CounterAttackAt(TriggerAction _onTrigger) : base(_onTrigger) { }
        protected override ushort EventID { get { return ID_COUNTER_ATTACK; } }
        public override void SetEvent(Character _target) { _target.OnCounterStrikeEvent += OnEvent; }
        public override void RemoveEvent(Character _target) { _target.OnCounterStrikeEvent -= OnEvent; }
    }

    // An event about a unit and a value (damage dealt, hp recovered, mp used).
    public abstract class CharValueTriggerEvent : TriggerEvent
    {
        public delegate void TriggerAction(ushort _ID, Character _cha, int _val);
        public delegate bool PreCalcFunc(Character _cha, int _val);

        public PreCalcFunc preCalcFunc;
        private readonly TriggerAction onTrigger;
        protected abstract ushort EventID { get; }

        protected CharValueTriggerEvent(TriggerAction _onTrigger)
        {
            onTrigger = _onTrigger;
        }

        /// <summary>
        /// The pre-check gets the value too, so it can compare it before the condition is spent;
        /// the callback receives it unchanged.
        /// </summary>
        protected void OnEvent(Character _cha, int _val)
        {
            if (preCalcFunc != null && !preCalcFunc(_cha, _val))
                return;
            if (Pass())
                onTrigger(EventID, _cha, _val);
        }
    }

    public class AttackCalcAt : CharValueTriggerEvent
    {
        public AttackCalcAt(TriggerAction _onTrigger) : base(_onTrigger) { }
        protected override ushort EventID { get { return ID_ATTACK_CALC; } }
        public override void SetEvent(Character _target) { _target.OnStrikeCalcEvent += OnEvent; }
        public override void RemoveEvent(Character _target) { _target.OnStrikeCalcEvent -= OnEvent; }
    }

    public class HpRecoverAt : CharValueTriggerEvent
    {
        public HpRecoverAt(TriggerAction _onTrigger) : base(_onTrigger) { }
        protected override ushort EventID { get { return ID_HP_RECOVER; } }
        public override void SetEvent(Character _target) { _target.OnHpRecoveryEvent += OnEvent; }
        public override void RemoveEvent(Character _target) { _target.OnHpRecoveryEvent -= OnEvent; }
    }

    public class SkillCastAt : CharValueTriggerEvent
    {
        public SkillCastAt(TriggerAction _onTrigger) : base(_onTrigger) { }
        protected override ushort EventID { get { return ID_SKILL_CAST; } }
        public override void SetEvent(Character _target) { _target.OnCastSkillEvent += OnEvent; }
        public override void RemoveEvent(Character _target) { _target.OnCastSkillEvent -= OnEvent; }
    }

    // A hit reckoned: attacker, the unit hit, the damage.
    public class HitCalcAt : TriggerEvent
    {
        public delegate void TriggerAction(ushort _ID, Character _attacker, Character _hitCha, int _dmg);
        public delegate bool PreCalcFunc(Character _attacker, Character _hitCha, int _dmg);

        public PreCalcFunc preCalcFunc;
        private readonly TriggerAction onTrigger;

        public HitCalcAt(TriggerAction _onTrigger)
        {
            onTrigger = _onTrigger;
        }

        public override void SetEvent(Character _target) { _target.OnHitCalcEvent += OnEvent; }
        public override void RemoveEvent(Character _target) { _target.OnHitCalcEvent -= OnEvent; }

        /// <summary>
        /// Same order as the others: pre-check on attacker, unit hit and damage, then the
        /// condition, then the callback with ID_HIT_CALC.
        /// </summary>
        private void OnEvent(Character _attacker, Character _hitCha, int _dmg)
        {
            if (preCalcFunc != null && !preCalcFunc(_attacker, _hitCha, _dmg))
                return;
            if (Pass())
                onTrigger(ID_HIT_CALC, _attacker, _hitCha, _dmg);
        }
    }

    // The unit's death: its hp before, the damage that killed it.
    public class DeadAt : TriggerEvent
    {
        /// <summary>
        /// The callback gets no unit, only the two numbers.
        /// </summary>
        public delegate void TriggerAction(ushort _ID, int _origHp, int _dmg);
        public delegate bool PreCalcFunc(int _origHp, int _dmg);

        public PreCalcFunc preCalcFunc;
        private readonly TriggerAction onTrigger;

        public DeadAt(TriggerAction _onTrigger)
        {
            onTrigger = _onTrigger;
        }

        public override void SetEvent(Character _target) { _target.OnDeadEvent += OnEvent; }
        public override void RemoveEvent(Character _target) { _target.OnDeadEvent -= OnEvent; }

        /// <summary>
        /// Both numbers are passed as given; hp 20 and damage 35 arrive as 20 and 35, not as the 15
        /// of overkill.
        /// </summary>
        private void OnEvent(int _origHp, int _dmg)
        {
            if (preCalcFunc != null && !preCalcFunc(_origHp, _dmg))
                return;
            if (Pass())
                onTrigger(ID_DEAD, _origHp, _dmg);
        }
    }

    // An hp recovery by an action: the unit healed, the action, the amount.
    public class HpRecoverActionAt : TriggerEvent
    {
        public delegate void TriggerAction(ushort _ID, Character _cha, Action _action, int _val);
        public delegate bool PreCalcFunc(Character _cha, Action _action, int _val);

        public PreCalcFunc preCalcFunc;
        private readonly TriggerAction onTrigger;

        public HpRecoverActionAt(TriggerAction _onTrigger)
        {
            onTrigger = _onTrigger;
        }

        public override void SetEvent(Character _target) { _target.OnHpRecoveryByActionEvent += OnEvent; }
        public override void RemoveEvent(Character _target) { _target.OnHpRecoveryByActionEvent -= OnEvent; }

        /// <summary>
        /// The action behind the recovery is passed along, so a pre-check can tell one heal from
        /// another by it.
        /// </summary>
        private void OnEvent(Character _cha, Action _action, int _val)
        {
            if (preCalcFunc != null && !preCalcFunc(_cha, _action, _val))
                return;
            if (Pass())
                onTrigger(ID_HP_RECOVER_ACTION, _cha, _action, _val);
        }
    }
}
