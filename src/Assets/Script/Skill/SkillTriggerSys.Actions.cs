/*
 * Skill trigger actions that each change one unit (or a set of units) when applied. Buff actions
 * turn a MakeComp result into a BuffElement on the target, or only renew the time of one already
 * there. Abnormal actions check that the target lives and hand the state to AbnormalComp. Damage,
 * turn and attack actions pass the work to Player, the pawn handler or the character container.
 * Composite actions (CastMultiAct, Ice, ReservationAction, ChangeTile) hold other actions and
 * apply them later or in order.
 */
using System.Collections.Generic;
using Assets.script.Turn;

// What a skill trigger does to a unit: buffs and abnormal states it casts, damage it deals, hp/mp it gives,
// turns it injects, tiles it changes. The battle screen (Player) plays what is shown.
namespace SkillTriggerSys
{
    // Casts a buff of one component on the unit; a second cast of the same skill renews its time unless it overlaps.
    public abstract class CastBuff : Action
    {
        /// <summary>
        /// Passed into every BuffElement as its owner; the target side is only known at OnApply.
        /// </summary>
        protected readonly Character caster;
        public int val;
        /// <summary>
        /// Cast to ushort at use, so it must stay within 0..65535; the lifeTurn property reads and
        /// writes this same field.
        /// </summary>
        public int lifeTime = 1;
        public bool isDebuff;
        public bool isPercent;
        /// <summary>
        /// Copied onto the comp as isInstance before the buff is built.
        /// </summary>
        public bool isInstance;
        public bool isInfinite;
        public bool isNormal = true;
        /// <summary>
        /// When false, a target that already holds a buff of this ID only has its time renewed;
        /// CastShield sets it true so every cast stacks a new one.
        /// </summary>
        public bool isOverlap;

        public int lifeTurn { get { return lifeTime; } set { lifeTime = value; } }

        protected CastBuff(Character _caster)
        {
            caster = _caster;
        }

        /// <summary>
        /// Each subclass picks the stat component and passes the flags its constructor takes; the
        /// base stamps ID and isInstance afterwards.
        /// </summary>
        protected abstract BuffComp MakeComp();

        protected override void OnApply(Character _target)
        {
            if (_target == null || !_target.IsLive)
                return;
            // Renewal sets the time to lifeTime rather than adding to it, and keeps the old val,
            // so a stronger recast does not raise the value.
            if (!isOverlap && _target.GetBuff(ID).Count > 0)
            {
                _target.UpdateBuffTime(ID, (ushort)lifeTime);
                return;
            }
            BuffComp comp = MakeComp();
            comp.ID = ID;
            comp.isInstance = isInstance;
            // The target's RemoveBuff is given as the removal callback, so the buff takes itself
            // out of the target when it ends.
            BuffElement buff = new BuffElement(ID, idx, caster, _target.RemoveBuff, hitCue, val, (ushort)lifeTime);
            buff.isInfinite = isInfinite;
            // isInfinite has to be set before SetComp and AddNewBuff so the element is stored with
            // it.
            buff.SetComp(_target, comp, true);
            _target.AddNewBuff(buff);
        }
    }

    public class CastAtkBuff : CastBuff
    {
        public CastAtkBuff(Character _caster, bool _isPercent = false) : base(_caster) { isPercent = _isPercent; }

        public CastAtkBuff(Character _caster, int _val, bool _isPercent, int _lifeTime, bool _isDebuff, bool _isNormal) : base(_caster)
        {
            val = _val;
            isPercent = _isPercent;
            lifeTime = _lifeTime;
            isDebuff = _isDebuff;
            isNormal = _isNormal;
        }

        protected override BuffComp MakeComp() { return new ATKComp(val, isDebuff, isPercent, isNormal); }
    }

    public class CastDefBuff : CastBuff
    {
        public CastDefBuff(Character _caster, bool _isPercent = false) : base(_caster) { isPercent = _isPercent; }

        public CastDefBuff(Character _caster, int _val, bool _isPercent, bool _isNormal, int _lifeTime) : base(_caster)
        {
            val = _val;
            isPercent = _isPercent;
            isNormal = _isNormal;
            lifeTime = _lifeTime;
        }

        protected override BuffComp MakeComp() { return new DefComp(val, isDebuff, isPercent, isNormal); }
    }

    public class CastAccBuff : CastBuff
    {
        public CastAccBuff(Character _caster, bool _isPercent = false) : base(_caster) { isPercent = _isPercent; }
        protected override BuffComp MakeComp() { return new AccComp(val, isDebuff, isPercent); }
    }

    public class CastEvaBuff : CastBuff
    {
        public CastEvaBuff(Character _caster, bool _isPercent = false) : base(_caster) { isPercent = _isPercent; }
        protected override BuffComp MakeComp() { return new EvaComp(val, isDebuff, isPercent); }
    }

    public class CastCriBuff : CastBuff
    {
        public CastCriBuff(Character _caster, bool _isPercent) : base(_caster) { isPercent = _isPercent; }

        public CastCriBuff(Character _caster, int _val, bool _isPercent, int _lifeTime) : base(_caster)
        {
            val = _val;
            isPercent = _isPercent;
            lifeTime = _lifeTime;
        }

        protected override BuffComp MakeComp() { return new CriComp(val, isDebuff, isPercent); }
    }

    public class CastDmgDecBuff : CastBuff
    {
        public CastDmgDecBuff(Character _caster) : base(_caster) { }

        public CastDmgDecBuff(Character _caster, int _val, bool _isDebuff) : base(_caster)
        {
            val = _val;
            isDebuff = _isDebuff;
        }

        /// <summary>
        /// DmgDecComp takes only the value, so the debuff flag is set on the comp after it is made.
        /// </summary>
        protected override BuffComp MakeComp()
        {
            BuffComp comp = new DmgDecComp(val);
            comp.IsDebuff = isDebuff;
            return comp;
        }
    }

    public class CastDmgIncBuff : CastBuff
    {
        public CastDmgIncBuff(Character _caster, int _val) : base(_caster) { val = _val; }
        protected override BuffComp MakeComp() { return new DmgIncComp(val); }
    }

    public class CastRangeDecBuff : CastBuff
    {
        public CastRangeDecBuff(Character _caster) : base(_caster) { }
        protected override BuffComp MakeComp() { return new RangeDecComp(val); }
    }

    public class CastDefIgnoreBuff : CastBuff
    {
        public CastDefIgnoreBuff(Character _caster, int _val, bool _isPercent, bool _isNormal, bool _isInstance, bool _isOverlap) : base(_caster)
        {
            val = _val;
            isPercent = _isPercent;
            isNormal = _isNormal;
            isInstance = _isInstance;
            isOverlap = _isOverlap;
        }

        protected override BuffComp MakeComp() { return new DefIgnoreComp(val); }
    }

    public class CastCounterRate : CastBuff
    {
        private readonly Player player;

        public CastCounterRate(Character _caster, Player _player, int _val, int _lifeTime, bool _isInfinite) : base(_caster)
        {
            player = _player;
            val = _val;
            lifeTime = _lifeTime;
            isInfinite = _isInfinite;
        }

        protected override BuffComp MakeComp()
        {
            // The comp gets the Player so the counter it triggers can be played on the battle
            // screen.
            CounterComp comp = new CounterComp(val);
            comp.script_player = player;
            return comp;
        }
    }

    public class CastHpRegenControl : CastBuff
    {
        public CastHpRegenControl(Character _caster, int _val, int _lifeTime, bool _isDebuff) : base(_caster)
        {
            val = _val;
            lifeTime = _lifeTime;
            isDebuff = _isDebuff;
        }

        protected override BuffComp MakeComp() { return new HpRegenControlComp(val, isDebuff); }
    }

    // A shield that takes val damage before the hp.
    public class CastShield : CastBuff
    {
        private readonly Player player;

        public CastShield(Character _caster, Player _player, int _val) : base(_caster)
        {
            player = _player;
            val = _val;
            isOverlap = true;
        }

        protected override BuffComp MakeComp()
        {
            // Unlike the other comps, the shield is built with the skill ID itself; isOverlap
            // being true means each cast adds its own shield.
            ShieldComp comp = new ShieldComp(ID, val);
            comp.script_player = player;
            return comp;
        }
    }

    // One buff of several components (all debuffs or all buffs) of the same value.
    public class CastMultiBuff : Action
    {
        /// <summary>
        /// All the comps go into a single BuffElement under one ID, so they renew and end together.
        /// </summary>
        private readonly Character caster;
        private readonly List<BuffComp> comps;
        private readonly int val;
        private readonly bool isDebuff;
        private readonly int lifeTime;

        public CastMultiBuff(Character _caster, List<BuffComp> _comps, int _val, bool _isDebuff, int _lifeTime)
        {
            caster = _caster;
            comps = _comps;
            val = _val;
            isDebuff = _isDebuff;
            lifeTime = _lifeTime;
        }

        protected override void OnApply(Character _target)
        {
            if (_target == null || !_target.IsLive)
                return;
            // No isOverlap here: a second cast always only renews the time.
            if (_target.GetBuff(ID).Count > 0)
            {
                _target.UpdateBuffTime(ID, (ushort)lifeTime);
                return;
            }
            BuffElement buff = new BuffElement(ID, idx, caster, _target.RemoveBuff, hitCue, val, (ushort)lifeTime);
            for (int i = 0; i < comps.Count; i++)
            {
                // List entries act as templates; each is passed through Copy() before ID and
                // IsDebuff are stamped on it, and the shared list is not changed.
                BuffComp comp = comps[i].Copy();
                comp.ID = ID;
                comp.IsDebuff = isDebuff;
                buff.SetComp(_target, comp, true);
            }
            _target.AddNewBuff(buff);
        }
    }

    // Several actions at once.
    public class CastMultiAct : Action
    {
        private readonly List<Action> acts;

        public CastMultiAct(Character _caster, List<Action> _acts)
        {
            acts = _acts;
        }

        /// <summary>
        /// Children run in list order on the same target. A child with ID 0 or no hitCue takes this
        /// action's values; the assignment sticks to the child for later applies too.
        /// </summary>
        protected override void OnApply(Character _target)
        {
            for (int i = 0; i < acts.Count; i++)
            {
                if (acts[i].ID == 0)
                    acts[i].ID = ID;
                if (acts[i].hitCue == null)
                    acts[i].hitCue = hitCue;
                acts[i].Apply(_target);
            }
        }
    }

    // The abnormal states (AbnormalComp puts them on, one at a time).
    public abstract class CastAbnormal : Action
    {
        protected readonly Character caster;
        public int lifeTime = 1;

        protected CastAbnormal(Character _caster)
        {
            caster = _caster;
        }

        /// <summary>
        /// Dead or null targets are skipped here, so subclasses need no check of their own.
        /// </summary>
        protected override void OnApply(Character _target)
        {
            if (_target != null && _target.IsLive)
                Cast(_target);
        }

        protected abstract void Cast(Character _target);
    }

    public class CastStun : CastAbnormal
    {
        public CastStun(Character _caster) : base(_caster) { }
        protected override void Cast(Character _target) { AbnormalComp.SetStun(ID, idx, _target, hitCue, lifeTime); }
    }

    public class CastCharm : CastAbnormal
    {
        public CastCharm(Character _caster) : base(_caster) { }
        protected override void Cast(Character _target) { AbnormalComp.SetCharm(ID, idx, _target, hitCue, lifeTime); }
    }

    public class CastSnare : CastAbnormal
    {
        public CastSnare(Character _caster) : base(_caster) { }
        protected override void Cast(Character _target) { AbnormalComp.SetSnare(ID, idx, _target, hitCue, lifeTime); }
    }

    public class CastSilence : CastAbnormal
    {
        public CastSilence(Character _caster) : base(_caster) { }
        protected override void Cast(Character _target) { AbnormalComp.SetSilence(ID, idx, _target, hitCue, lifeTime); }
    }

    public class CastHide : CastAbnormal
    {
        public CastHide(Character _caster) : base(_caster) { }
        protected override void Cast(Character _target) { AbnormalComp.SetHide(ID, idx, _target, hitCue, lifeTime); }
    }

    public class CastProvoke : CastAbnormal
    {
        public CastProvoke(Character _caster) : base(_caster) { }
        /// <summary>
        /// The caster is passed as well, so the provoked unit is tied to the one that cast it.
        /// </summary>
        protected override void Cast(Character _target) { AbnormalComp.SetProvoke(ID, idx, _target, caster, hitCue, lifeTime); }
    }

    public class CastImmune : CastAbnormal
    {
        public CastImmune(Character _caster, int _lifeTime) : base(_caster) { lifeTime = _lifeTime; }
        protected override void Cast(Character _target) { AbnormalComp.SetImmune(ID, idx, _target, hitCue, lifeTime); }
    }

    // Knocks the unit back from the caster.
    public class CastKnockback : CastAbnormal
    {
        public CastKnockback(Character _caster) : base(_caster) { }
        /// <summary>
        /// Knockback takes no lifeTime; it needs both caster and target to know the direction.
        /// </summary>
        protected override void Cast(Character _target) { AbnormalComp.SetKnockback(ID, idx, caster, _target, hitCue); }
    }

    public class CastRush : CastAbnormal
    {
        public int val;

        public CastRush(Character _caster, int _skillID, int _rushVal) : base(_caster)
        {
            // ID comes from the skill at construction, rather than being set by the caller after.
            ID = _skillID;
            val = _rushVal;
        }

        protected override void Cast(Character _target) { AbnormalComp.SetRush(ID, idx, _target, hitCue, lifeTime, val); }
    }

    // Takes the buffs off the unit.
    public class Dispell : CastAbnormal
    {
        public bool forceAll;

        public Dispell(Character _caster) : base(_caster) { }

        /// <summary>
        /// forceAll takes off every buff directly; otherwise AbnormalComp decides what the dispel
        /// removes.
        /// </summary>
        protected override void Cast(Character _target)
        {
            if (forceAll)
            {
                // Runs backwards and rechecks Count before each Remove, since one Remove may take
                // more than one entry out of the container while the loop runs.
                for (int i = _target.BuffContainer.Count - 1; i >= 0; i--)
                {
                    if (i < _target.BuffContainer.Count)
                        _target.BuffContainer[i].Remove();
                }
                return;
            }
            AbnormalComp.SetDispel(ID, idx, _target, caster, hitCue);
        }
    }

    // Immune for lifeTurn turns; when the immunity ends, the unit heals healVal % of its max hp.
    public class ImmuneAfterHeal : Action
    {
        protected readonly Character caster;
        public int lifeTurn = 1;
        protected readonly int healVal;

        public ImmuneAfterHeal(Character _caster, int _healVal, Player _player)
        {
            caster = _caster;
            healVal = _healVal;
        }

        /// <summary>
        /// The immunity is set first so its buff can be looked up; the end action is then chained
        /// to that buff's ImmuneAbnormalState comp and runs when it is destroyed.
        /// </summary>
        protected override void OnApply(Character _target)
        {
            if (_target == null || !_target.IsLive)
                return;
            AbnormalComp.SetImmune(ID, idx, _target, hitCue, lifeTurn);
            BuffElement buff = _target.GetBuff<ImmuneAbnormalState>();
            Action end = EndAction();
            // Without an end action (healVal 0 or less and no override) the immunity simply runs
            // out.
            if (buff != null && end != null)
                buff.GetApplyComp<ImmuneAbnormalState>().SetDestroyChainAction(caster, end);
        }

        // What the unit takes as the immunity ends.
        protected virtual Action EndAction()
        {
            // healVal is passed as a percent to HpRegen; for example healVal 20 heals 20 % of max
            // hp when the immunity ends.
            return healVal > 0 ? new HpRegen(caster, healVal, true) : null;
        }
    }

    // Frozen (immune, out of action) for lifeTurn turns, then heals healVal %; dmgVal hurts it as the ice breaks.
    public class Ice : ImmuneAfterHeal
    {
        private readonly int dmgVal;

        public Ice(Character _caster, int _dmgVal, int _healVal) : base(_caster, _healVal, null)
        {
            dmgVal = _dmgVal;
        }

        /// <summary>
        /// Break is listed before the heal, so the damage lands first: dmgVal 30 and healVal 20
        /// take 30 hp, then heal 20 %. With dmgVal 0 or less only the heal (or null) is returned.
        /// </summary>
        protected override Action EndAction()
        {
            Action heal = base.EndAction();
            if (dmgVal <= 0)
                return heal;
            List<Action> acts = new List<Action> { new Break { dmgVal = dmgVal } };
            if (heal != null)
                acts.Add(heal);
            return new CastMultiAct(caster, acts);
        }

        private class Break : Action
        {
            public int dmgVal;

            protected override void OnApply(Character _target)
            {
                // No null check here: the target is the unit whose immunity buff ends.
                if (_target.IsLive)
                    _target.ChangeHp(-dmgVal, true);
            }
        }
    }

    public class HpRegenValue : HpRegen
    {
        /// <summary>
        /// Passes value and percent flag through to HpRegen unchanged.
        /// </summary>
        public HpRegenValue(Character _caster, float _value, bool _isPercent) : base(_caster, _value, _isPercent) { }
    }

    // Gives mp by a value or by a rate (%) of the max mp.
    public class MpRegen : Action
    {
        public float regenValue;
        public bool isPercent;

        public MpRegen(Character _caster) { }

        public MpRegen(Character _caster, float _value, bool _isPercent)
        {
            regenValue = _value;
            isPercent = _isPercent;
        }

        protected override void OnApply(Character _target)
        {
            if (_target == null || !_target.IsLive)
                return;
            // A rate is a percent of max MP, cut toward zero by the int cast: max 250 at 10 gives
            // 25, max 95 at 10 gives 9 (from 9.5). A plain value is also truncated, so 7.8 gives
            // 7.
            int amount = isPercent ? (int)(_target.GetFieldUnitData().GetMaxMP() * regenValue / 100f) : (int)regenValue;
            _target.ChangeMp(amount, true);
            // The cue shows the truncated amount that was applied.
            ShowCue(_target, amount);
        }
    }

    // Heals hp and mp of every live unit of the target's side.
    public class HpMpRegenAllAlly : Action
    {
        private readonly HpRegen hp;
        private readonly MpRegen mp;

        public HpMpRegenAllAlly(Character _caster, int _hp, int _mp, bool _isPercent)
        {
            // Both inner actions are built once and reused for every ally on each apply.
            hp = new HpRegen(_caster, _hp, _isPercent);
            mp = new MpRegen(_caster, _mp, _isPercent);
        }

        protected override void OnApply(Character _target)
        {
            // The side is taken from the target, not from the caster.
            List<Character> side = HFramework.Singleton<CharacterContainer>.Instance.GetAllies(_target);
            for (int i = 0; i < side.Count; i++)
            {
                hp.Apply(side[i]);
                mp.Apply(side[i]);
            }
        }
    }

    // The caster's skill damage on the unit, reckoned from the skill (DealMagic) or of a set value.
    public class DealMagic : Action
    {
        protected readonly Character caster;
        protected readonly Player player;
        protected readonly int skillIdx;

        public DealMagic(Character _caster, Player _player, int _skillIdx)
        {
            caster = _caster;
            player = _player;
            skillIdx = _skillIdx;
        }

        protected virtual int Value { get { return 0; } }

        protected override void OnApply(Character _target)
        {
            // Checks hp above 0 rather than IsLive.
            if (_target == null || _target.GetHP() <= 0)
                return;
            // Value is 0 in this class; DealMagicVal overrides it with its val.
            player.SkillDamageTrigger(caster, _target, 2, skillIdx, Value);
        }
    }

    public class DealMagicVal : DealMagic
    {
        public int val;
        public DealMagicVal(Character _caster, Player _player, int _skillIdx) : base(_caster, _player, _skillIdx) { }
        protected override int Value { get { return val; } }
    }

    // Damage of a set value that no defence lowers.
    public class DealTrueDmgVal : DealMagic
    {
        public int val;

        public DealTrueDmgVal(Character _caster, Player _player, int _skillIdx) : base(_caster, _player, _skillIdx) { }

        protected override void OnApply(Character _target)
        {
            // val 0 or less skips the call entirely.
            if (_target == null || _target.GetHP() <= 0 || val <= 0)
                return;
            player.OnDamage(4, val, false, caster, _target, false, false, 0);
        }
    }

    // The caster strikes every enemy around it.
    public class DealRotatonAttack : Action
    {
        private readonly Character caster;
        private readonly Player player;

        public DealRotatonAttack(Character _caster, Player _player)
        {
            caster = _caster;
            player = _player;
        }

        /// <summary>
        /// _target is not used: the targets are the caster's live battle enemies whose
        /// DistanceCross to the caster's tile is 1 or less.
        /// </summary>
        protected override void OnApply(Character _target)
        {
            List<Character> targets = new List<Character>();
            List<Character> enemies = HFramework.Singleton<CharacterContainer>.Instance.GetBattleEnemies(caster);
            for (int i = 0; i < enemies.Count; i++)
            {
                if (enemies[i].IsLive && IntVector2.DistanceCross(enemies[i]._tileIndex, caster._tileIndex) <= 1)
                    targets.Add(enemies[i]);
            }
            // RotationAttack is only called with at least one target.
            if (targets.Count > 0)
                player.RotationAttack(caster, targets);
        }
    }

    // Damage over turns (a DoT buff of the caster's skill).
    public class DotDamage : Action
    {
        protected readonly Character caster;
        protected readonly Player player;
        protected readonly int skillIdx;
        public int lifeTurn = 1;
        public int dmgVal;

        public DotDamage(Character _caster, Player _player, int _skillIdx)
        {
            caster = _caster;
            player = _player;
            skillIdx = _skillIdx;
        }

        protected override void OnApply(Character _target)
        {
            if (_target == null || !_target.IsLive)
                return;
            // With dmgVal above 0 the set damage is used; otherwise the comp is built without a
            // value from the skill index.
            DoTComp comp = dmgVal > 0 ? new DoTComp(player, caster, skillIdx, dmgVal) : new DoTComp(player, caster, skillIdx);
            comp.ID = ID;
            comp.IsDebuff = true;
            // No renewal check: each apply adds a new DoT buff, always marked as a debuff.
            BuffElement buff = new BuffElement(ID, idx, caster, _target.RemoveBuff, hitCue, dmgVal, (ushort)lifeTurn);
            buff.SetComp(_target, comp, true);
            _target.AddNewBuff(buff);
        }
    }

    // Bleeding: a DoT of a set damage.
    public class DotBleedDamage : DotDamage
    {
        public DotBleedDamage(Character _caster, Player _player, int _skillIdx, int _dmgVal, int _val, int _lifeTurn) : base(_caster, _player, _skillIdx)
        {
            // _val is the fallback: (0, 15) gives 15, (20, 15) gives 20.
            dmgVal = _dmgVal > 0 ? _dmgVal : _val;
            lifeTurn = _lifeTurn;
        }
    }

    // The next damage the unit takes comes down to v (at most).
    public class DamageDecAction : Action
    {
        protected readonly Character caster;
        public int v;

        public DamageDecAction(Character _caster, int _val)
        {
            caster = _caster;
            v = _val;
        }

        protected override void OnApply(Character _target)
        {
            if (_target == null)
                return;
            // v is copied at apply time, so changing v afterwards does not change a cap already
            // set.
            int cap = v;
            // Declared before the lambda so the lambda can refer to itself when it unsubscribes.
            BuffElement.RefArg1Buff once = null;
            // On the next damage check it lowers the damage to cap if higher (120 with cap 50
            // becomes 50; 30 stays 30), then removes itself either way, so it acts once. Each
            // apply adds one more such handler.
            once = (ref float damage) =>
            {
                if (damage > cap)
                    damage = cap;
                _target.DamageControlVal -= once;
            };
            _target.DamageControlVal += once;
        }
    }

    // The knight takes a share of the hit for the unit: the unit's damage comes down to v.
    public class CHIVALRY : DamageDecAction
    {
        /// <summary>
        /// v starts at 0; the cap used is whatever v holds when OnApply runs.
        /// </summary>
        public CHIVALRY(Character _caster) : base(_caster, 0) { }
    }

    // Shortens the unit's active skill cool time (or lengthens it, as a debuff).
    public class DecCoolTime : Action
    {
        public int val = 1;
        public bool isDebuff;

        public DecCoolTime(Character _caster) { }

        protected override void OnApply(Character _target)
        {
            if (_target == null)
                return;
            // A buff subtracts val and a debuff adds it; the result is clamped at 0, so 3 with val
            // 1 gives 2 and 0 stays 0.
            int next = _target.ActiveSkillCoolTime + (isDebuff ? val : -val);
            _target.ActiveSkillCoolTime = System.Math.Max(0, next);
        }
    }

    // Changes the rate (%) of the mp the unit's skills need.
    public class NeedMpRateControl : Action
    {
        public int val;

        public NeedMpRateControl(Character _caster) { }

        protected override void OnApply(Character _target)
        {
            // Lowers the rate by val, never below 0: 100 with val 20 gives 80.
            if (_target != null)
                _target.NeedMpRate = System.Math.Max(0f, _target.NeedMpRate - val);
        }
    }

    // The unit gets one more turn at once.
    public class InjectTurn : Action
    {
        public InjectTurn(Character _caster) { }

        protected override void OnApply(Character _target)
        {
            // A unit without an Observer cannot be given a turn and is skipped.
            if (_target != null && _target.Observer != null)
                HFramework.Singleton<PawnHandler>.Instance.InjectTurn(_target.Observer, PawnObserver.TurnType.InstanceTurn);
        }
    }

    // The unit strikes once more.
    public class OneMoreStrike : Action
    {
        private readonly Player player;

        public OneMoreStrike(Character _caster, Player _player, GameAsset.T_Skill_Info _skillInfo)
        {
            player = _player;
            // ID comes from the skill info rather than being set by the caller.
            ID = _skillInfo.ID;
        }

        protected override void OnApply(Character _target)
        {
            if (_target != null && _target.IsLive)
                player.PlayDoubleAttack(_target);
        }
    }

    // The unit strikes back at the one it counters (or its target).
    public class PlayCounter : Action
    {
        private readonly Player player;

        public PlayCounter(Character _caster, Player _player)
        {
            player = _player;
        }

        protected override void OnApply(Character _counter)
        {
            if (_counter == null || !_counter.IsLive)
                return;
            // The unit the counter is aimed at is preferred, with the current target enemy as the
            // fallback.
            Character attacker = _counter._counterTarget ?? _counter._targetEnemy;
            if (attacker != null && attacker.IsLive)
                player.PlayCounterAttack(_counter, attacker);
        }
    }

    // The caster strikes the unit for dmgVal in support of an ally.
    public class SupportAttack : Action
    {
        private readonly Character caster;
        private readonly Player player;
        public int dmgVal;

        public SupportAttack(Character _caster, Player _player, GameAsset.T_Skill_Info _skillInfo)
        {
            caster = _caster;
            player = _player;
            ID = _skillInfo.ID;
        }

        protected override void OnApply(Character _target)
        {
            // Both the target and the supporting caster must be live.
            if (_target != null && _target.IsLive && caster.IsLive)
                player.SupportAttack(caster, _target, dmgVal);
        }
    }

    // The hit action goes on the targets in a turn of the caster's own (a reservation turn).
    public class ReservationAction : Action
    {
        private readonly Character caster;
        private readonly Player player;
        private readonly Action hitAction;
        /// <summary>
        /// Filled by other code before the reservation turn; ApplyReserv empties it.
        /// </summary>
        public List<Character> targetList = new List<Character>();

        public ReservationAction(Character _caster, Player _player, Action _hitAction)
        {
            caster = _caster;
            player = _player;
            hitAction = _hitAction;
        }

        /// <summary>
        /// The target is not used: the action hands itself to Player, which keeps it for the
        /// caster's reservation turn.
        /// </summary>
        protected override void OnApply(Character _target)
        {
            player.PlayReservationAction(caster, this);
        }

        /// <summary>
        /// Applies the stored hit action to each target still live when the turn comes, then clears
        /// the list so the next reservation starts empty.
        /// </summary>
        public override void ApplyReserv()
        {
            for (int i = 0; i < targetList.Count; i++)
            {
                if (targetList[i].IsLive)
                    hitAction.Apply(targetList[i]);
            }
            targetList.Clear();
        }
    }

    // The caster turns into the dark lord for the rest of the battle.
    public class TransformDarkLord : Action
    {
        private readonly Character caster;
        private readonly Player player;
        private readonly int val;

        public TransformDarkLord(Character _caster, Player _player, int _val, int _idx)
        {
            caster = _caster;
            player = _player;
            val = _val;
            // idx is set here from the constructor rather than by the caller.
            idx = _idx;
        }

        protected override void OnApply(Character _target)
        {
            if (_target == null || !_target.IsLive)
                return;
            TransfromDarkLordComp comp = new TransfromDarkLordComp(val);
            comp.ID = ID;
            comp.script_player = player;
            // Lifetime 0 with isInfinite set, so the transformation does not end by turn count.
            BuffElement buff = new BuffElement(ID, idx, caster, _target.RemoveBuff, hitCue, val, 0);
            buff.isInfinite = true;
            buff.SetComp(_target, comp, true);
            _target.AddNewBuff(buff);
        }
    }

    // A magic mark on the unit; at markCount marks it bursts around within range.
    public class MagicMark : Action
    {
        private readonly Character caster;
        private readonly Player player;
        private readonly int skillIdx;
        private readonly int markCount;
        private readonly int range;

        public MagicMark(Character _caster, Player _player, int _skillIdx, int _markCount, int _range)
        {
            caster = _caster;
            player = _player;
            skillIdx = _skillIdx;
            markCount = _markCount;
            range = _range;
        }

        protected override void OnApply(Character _target)
        {
            if (_target == null || !_target.IsLive)
                return;
            // A mark already on the unit is removed and replaced by the new one, not stacked.
            BuffElement buff = _target.GetBuff<MagicMarkComp>();
            MagicMarkComp comp = new MagicMarkComp(player, caster, skillIdx, markCount, range);
            comp.ID = ID;
            if (buff != null)
                buff.Remove();
            // markCount goes in as both the buff value and its turn count; isInfinite keeps the
            // mark from running out by turns.
            BuffElement element = new BuffElement(ID, idx, caster, _target.RemoveBuff, hitCue, markCount, (ushort)markCount);
            element.isInfinite = true;
            element.SetComp(_target, comp, true);
            _target.AddNewBuff(element);
        }
    }

    // Gold for the party.
    public class AddGold : Action
    {
        private readonly int val;

        public AddGold(Character _caster, Player _player, int _val)
        {
            val = _val;
        }

        /// <summary>
        /// The target is only used to show the cue; the gold goes to the user data.
        /// </summary>
        protected override void OnApply(Character _target)
        {
            VGameData.VUserManager users = VGameData.VUserManager.Instance;
            // Adds val to the stored gold; a negative val takes gold away.
            users.SetGold(users.GetGold() + val);
            ShowCue(_target, val);
        }
    }

    // A chain attack: the ally on the tile strikes the owner's target with it.
    public class ChainAttackAction : Action
    {
        private readonly Player player;
        private readonly Character owner;
        private readonly Character ally;

        public ChainAttackAction(Player _player, Character _owner, Character _ally, IntVector2 _tile)
        {
            player = _player;
            owner = _owner;
            ally = _ally;
        }

        protected override void OnApply(Character _target)
        {
            // _target is not used: the strike goes at the owner's current target enemy, and
            // nothing happens if the owner has none.
            if (ally != null && ally.IsLive && owner._targetEnemy != null)
                player.StartChainAttack(owner, ally, owner._targetEnemy, owner.Observer);
        }
    }

    // The owner and the ally on the tile change places.
    public class ChangePositionAction : Action
    {
        private readonly Player player;
        private readonly Character owner;
        private readonly Character ally;

        public ChangePositionAction(Player _player, Character _owner, Character _ally, IntVector2 _tile)
        {
            player = _player;
            owner = _owner;
            ally = _ally;
        }

        protected override void OnApply(Character _target)
        {
            // The swap goes through Player using the owner's Observer.
            if (ally != null && ally.IsLive)
                player.StartChangeTile(owner, ally, owner.Observer);
        }
    }

    // Turns the tiles the logic picks into trigger tiles of the owner. Stepping on one either does the tile
    // action at once or, with an event given, sets the event on the unit: a tile event goes at once, another
    // event (attack, hit...) brings the effect when it comes.
    public class ChangeTile : Action
    {
        public delegate List<ActionTile> ChangeTileLogicAction();

        /// <summary>
        /// Applied directly to the unit that steps on a tile when no event is given.
        /// </summary>
        private readonly Action tileOnAction;
        private readonly TriggerEvent specifyEvent;
        private readonly ChangeTileLogicAction changeTileLogic;
        /// <summary>
        /// The unit whose event is armed right now; at most one unit at a time per ChangeTile.
        /// </summary>
        private Character armed;

        public ChangeTile(Character _owner, Player _player, Action _tileOnAction, TriggerEvent _specifyEvent, ChangeTileLogicAction _changeTileLogic)
        {
            tileOnAction = _tileOnAction;
            specifyEvent = _specifyEvent;
            changeTileLogic = _changeTileLogic;
        }

        protected override void OnApply(Character _target)
        {
            // Any event still armed from an earlier apply is taken off before the tiles are laid
            // again.
            Disarm();
            List<ActionTile> tiles = changeTileLogic != null ? changeTileLogic() : null;
            if (tiles == null)
                return;
            for (int i = 0; i < tiles.Count; i++)
                tiles[i].ChangeTileType(ActionTile.TileType.Trigger_J1, new TileOn(this, tiles[i]));
        }

        /// <summary>
        /// Does nothing when no unit is armed, so it can be called at any time.
        /// </summary>
        private void Disarm()
        {
            if (armed != null)
                specifyEvent.RemoveEvent(armed);
            armed = null;
        }

        private void OnTile(Character _cha, ActionTile _tile)
        {
            // With no event the tile action runs at once on the stepping unit.
            if (specifyEvent == null)
            {
                tileOnAction.Apply(_cha);
                return;
            }
            // Disarming first keeps only the latest unit armed.
            Disarm();
            specifyEvent.SetEvent(_cha);
            armed = _cha;
            // A tile event fires on the spot through OnTileActive and is disarmed at once; any
            // other event stays armed until it comes or the next step or apply replaces it.
            if (specifyEvent is TriggerTileOnAt)
            {
                _cha.OnTileActive(_tile);
                Disarm();
            }
        }

        /// <summary>
        /// Nested so it can reach the private OnTile of its ChangeTile.
        /// </summary>
        private class TileOn : Action
        {
            private readonly ChangeTile changeTile;
            private readonly ActionTile tile;

            public TileOn(ChangeTile _changeTile, ActionTile _tile)
            {
                changeTile = _changeTile;
                tile = _tile;
            }

            protected override void OnApply(Character _target) { changeTile.OnTile(_target, tile); }
        }
    }
}
