using System.Collections.Generic;

// The pieces a skill trigger (SkillTrigger) is made of: the event it waits for on a unit (TriggerEvent),
// the condition that lets it go (TriggerCondition), and what it does to a unit (Action).
namespace SkillTriggerSys
{
    public abstract class Action
    {
        public int ID;
        public int idx;
        public SkillTrigger.fxHitCueAction hitCue;

        private Character lastTarget;

        public void Apply(Character _target)
        {
            lastTarget = _target;
            OnApply(_target);
        }

        protected abstract void OnApply(Character _target);

        // A reserved action (Character.reservedAction) goes again on the unit it last acted on.
        public void ApplyReserv()
        {
            if (lastTarget != null)
                OnApply(lastTarget);
        }

        protected void ShowCue(Character _target, int _val)
        {
            if (hitCue != null)
                hitCue(_target, ID, new List<string> { ToString() }, idx, _val);
        }
    }

    // Heals a unit by a value or by a rate (%) of its max hp.
    public class HpRegen : Action
    {
        public float hpRegenValue;
        public bool isPercent;
        private readonly Character caster;

        public HpRegen(Character _caster, float _value, bool _isPercent = false)
        {
            caster = _caster;
            hpRegenValue = _value;
            isPercent = _isPercent;
        }

        public int GetAmount(Character _target)
        {
            return isPercent ? (int)(_target._maxHp * hpRegenValue / 100f) : (int)hpRegenValue;
        }

        protected override void OnApply(Character _target)
        {
            if (_target == null || !_target.IsLive)
                return;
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

        protected override void OnApply(Character _target)
        {
            if (chain != null && _target != null)
                chain.Apply(_target);
        }
    }

    public class EventChainAction : DestroyChainAction
    {
        public EventChainAction(Character _caster, Action _chain) : base(_caster, _chain)
        {
        }
    }

    public abstract class TriggerCondition
    {
        // true when the trigger may go now (and counts the going).
        public abstract bool Check();
        public abstract void ConditionReset();

        public void ConditionReset(Character _cha)
        {
            ConditionReset();
        }
    }

    // Goes once until the flag is reset (OnFlag).
    public class FlagCondition : TriggerCondition
    {
        private bool used;

        public override bool Check()
        {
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
            count = System.Math.Max(1, _count);
        }

        public override bool Check()
        {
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

    // Goes at most _limit times until reset.
    public class CountLimitCondition : TriggerCondition
    {
        private readonly int limit;
        private int used;

        public CountLimitCondition(int _limit)
        {
            limit = _limit;
        }

        public override bool Check()
        {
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

    public abstract class TriggerEvent
    {
        public const ushort ID_BATTLE_START = 0;
        public const ushort ID_TURN_START = 1;
        public const ushort ID_COUNT_TURN_START = 2;

        public TriggerCondition condition;

        public abstract void SetEvent(Character _target);
        public abstract void RemoveEvent(Character _target);

        protected bool Pass()
        {
            return condition == null || condition.Check();
        }
    }

    // Fires at each counted turn start of the unit (EventObj.OnCountTurnEvent).
    public class CountTurnStartAt : TriggerEvent
    {
        public delegate void TriggerAction(ushort _ID, Character _eventChar);

        private readonly TriggerAction onTrigger;

        public CountTurnStartAt(TriggerAction _onTrigger)
        {
            onTrigger = _onTrigger;
        }

        public override void SetEvent(Character _target)
        {
            _target.OnCountTurnEvent += Fire;
        }

        public override void RemoveEvent(Character _target)
        {
            _target.OnCountTurnEvent -= Fire;
        }

        private void Fire(Character _cha)
        {
            if (Pass())
                onTrigger(ID_COUNT_TURN_START, _cha);
        }
    }
}
