/*
 * A battle unit wraps its unit data (_FieldUnit) and routes HP, MP, attack, defence, accuracy and
 * evasion through buff delegates that rewrite the stat in place. The status flags are rebuilt from
 * AbnormalState, the hide buffs and _rush by OnUpdateChaStatus. Those flags then gate moving,
 * countering, evasion and skill use. Turn flow goes through the PawnObserver, the event table and
 * four screen callbacks given by SetEvents. A unit data must be set first, because most HP, MP and
 * stat calls use _FieldUnit without a null check.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameAsset;
using VGameData;
using Assets.script.Turn;

// The turn a buff waits for (OneMoreActComp): Next is the unit's own next turn.
public static class TurnType
{
    /// <summary>
    /// Next and Character.TurnType.NONE hold the same value, NormalTurn.
    /// </summary>
    public const PawnObserver.TurnType Next = PawnObserver.TurnType.NormalTurn;
}

// A unit on the battle field: its pawn in the turn order, its unit data (hp, mp, stats), its buffs and
// the battle flags the move states, skills and buff components read and set.
public class Character : EventObj, iPawn
{
    /// <summary>
    /// SetCampPosition picks one of these four camps. IsEnemyCamp counts only camps 1 and 2, so
    /// ally summons (3) fall on the ally side there.
    /// </summary>
    public const int defAllyCamp = 0;
    public const int defEnemyCamp = 1;
    public const int defPvPCamp = 2;
    public const int defAllySummons = 3;
    public const string ENEMY_RES = "enemy";
    public const int JOB_KNIGHT = 1;
    public const int JOB_ARCHER = 2;
    public const int JOB_MAGE = 3;

    public enum COLOR_TYPE_LIST { NORMAL = 0, ACTIVE }
    /// <summary>
    /// IsUseSkillActive returns these values in the order it checks them, and the first check that
    /// fails decides the answer.
    /// </summary>
    public enum SkillUseAvail { skillOK = 0, SkillNone, NotAvailSkill, Silence, NotActiveCoolTime, NotEnoughMP, TargetNone }

    // IsUseSkillActive's answer as the stage screen asks it: Yes, the active skill may be used.
    public static class useSkillRemainType
    {
        public const SkillUseAvail Yes = SkillUseAvail.skillOK;
    }

    // The kinds of turn a unit takes, as the skills ask: NONE is its own ordinary turn.
    public static class TurnType
    {
        public const PawnObserver.TurnType NONE = PawnObserver.TurnType.NormalTurn;
    }

    // unit data
    public VIFieldUnit _FieldUnit;
    /// <summary>
    /// SetFieldUnit copies this from the unit data, and it goes out as m_unitID in every attack and
    /// defence data.
    /// </summary>
    public long _uniqID;
    public int AssetID;
    public string _name;
    public int _level;
    /// <summary>
    /// This is a cached copy of the unit data's max HP and is the upper bound for SetHP, ChangeHp
    /// and Revive. ResetMaxHP refreshes it.
    /// </summary>
    public int _maxHp;
    public int _humanType;
    public int _acq_exp;
    public int _attack_range;
    public int _help_range;
    public string _weaponTypeStr;
    public readonly VDamageCalc _Damage = new VDamageCalc();

    // scene parts (set when the unit is loaded)
    public Transform _attackTrans;
    public Transform _hpGauge;
    public Transform _nameCard;
    public Transform _portraitTrans;
    public Transform[] _skillTrans;
    public Material defaultMat;
    public AudioClip _sfx_fire;
    public AudioClip _sfx_impact;
    public AudioClip _sfx_swing;
    public AudioClip _voice_atk;
    public AudioClip _voice_dead;
    public float _bulletSpeed;
    public float _movespeed;
    public Vector3 _sidePos;
    public Vector3 _targetPos;

    // field and battle state
    public bool _life = true;
    public bool _justDead;
    public bool _isSummon;
    public bool _moveOn;
    public int campPosition;
    public int Order;
    public IntVector2 _tileIndex;
    public IntVector2 _targetSkillTile;
    public List<IntVector2> _encountArea = new List<IntVector2>();
    public List<ActionTile> behaviourTile = new List<ActionTile>();
    public List<Character> attackAbleEnemyList = new List<Character>();
    public Character _targetEnemy;
    public Character _counterTarget;
    public PawnObserver.TurnType turnType;
    public int MoveCount;
    public int FieldMoveCount;
    public int attackCount;
    public int lifeTime;
    public bool ActiveMove;
    public bool isAnimDone = true;   // no animation of a turn of its own playing (BeginFightTurn sets it off)
    public bool isAutoSkill;
    public int isUsedAutoSkill;
    public bool isChange;
    public bool isRest;
    public bool isShow = true;
    public bool nonDamage;
    public bool useActiveSkill;
    /// <summary>
    /// While this is above 0, IsUseSkillActive answers NotActiveCoolTime. RoundEnd lowers it by one
    /// each round.
    /// </summary>
    public int ActiveSkillCoolTime;
    public int BattleBeforeCoolTime;
    public int _activeSkillIndex;
    public SkillCompoenent skillComponent;
    public SkillTrigger tileMakeTrigger;
    public SkillTriggerSys.Action reservedAction;
    public Action<Character> startAllreadyAction;
    public float ChainAtkDmgRate = 1.0f;
    /// <summary>
    /// This is a percent of the skill's MP cost. For example, 75 with a cost of 40 needs (int)30
    /// MP.
    /// </summary>
    public float NeedMpRate = 100f;
    public int supportAttackDmg;
    public int tempDmg;
    public bool tempCri;

    // abnormal states and buffs
    public AbnormalComp AbnormalState = new NoneState();
    /// <summary>
    /// This may be null. ResetMoveCount and OnUpdateChaStatus both check for that.
    /// </summary>
    public List<RushAbnormalState> _rush;
    public List<BuffElement> BuffContainer = new List<BuffElement>();
    public bool bFlagHide;
    public bool bFlagImmune;
    public bool bFlagProvoke;
    public bool bFlagRush;
    public bool bFlagSnare;
    public bool bFlagCharm;
    public bool bFlagStun;
    public bool bFlagSilence;
    public bool bFlagUncontrol;
    /// <summary>
    /// The order of adding is the order in which ApplyShieldDmg uses the shields. SetShieldBuff
    /// keeps out duplicates.
    /// </summary>
    private readonly List<ShieldComp> shields = new List<ShieldComp>();

    // stat modifiers that the buff components add and remove
    public BuffElement.RefArg2Buff NormAtkBuffVal;
    public BuffElement.RefArg2Buff MagicAtkBuffVal;
    public BuffElement.RefArg2Buff NormDefBuffVal;
    public BuffElement.RefArg2Buff MagicDefBuffVal;
    public BuffElement.RefArg2Buff AccBuffVal;
    public BuffElement.RefArg2Buff EvaBuffVal;
    public BuffElement.RefArg2Buff CriBuffVal;
    public BuffElement.RefArg2Buff CriDmgBuffVal;
    /// <summary>
    /// These take one ref value. It is a percent starting at 0 for counter rate, damage
    /// increase/decrease and regen, but the damage itself for DamageControlVal.
    /// </summary>
    public BuffElement.RefArg1Buff CounterRateVal;
    public BuffElement.RefArg1Buff DamageControlVal;
    public BuffElement.RefArg1Buff DmgDecBuffVal;
    public BuffElement.RefArg1Buff DmgIncBufffVal;
    public BuffElement.RefArg1Buff MeleeDecBuffVal;
    public BuffElement.RefArg1Buff RangeDecBuffVal;
    public BuffElement.RefArg1Buff HpRegenIncBuffVal;

    // what the battle screen does for this unit
    private Action<Character, PawnObserver.TurnType> beginTurnAction;
    private Action<Character, float, bool> recoverHudAction;
    private Action<Character, int, int, BuffElement> endBuffAction;
    private Action<Character, string> buffRemainAction;

    private PawnObserver observer;

    /// <summary>
    /// Setting an observer hooks this unit into it with SetEvent. Setting null only drops the
    /// reference.
    /// </summary>
    public PawnObserver Observer
    {
        get { return observer; }
        set
        {
            observer = value;
            if (observer != null)
                observer.SetEvent(this);
        }
    }

    public string ObserverName { get { return observer != null ? observer.name : _name; } }

    /// <summary>
    /// A unit is live only while _life is true and HP is above 0. Either one alone is not enough.
    /// </summary>
    public bool IsLive { get { return _life && GetHP() > 0; } }
    public bool IsMonster { get { return _FieldUnit is VMonsterUnit; } }
    public bool IsBoss { get { return IsMonster && GetMonsterUnit().IsBoss(); } }
    public bool IsEnemyCamp { get { return campPosition == defEnemyCamp || campPosition == defPvPCamp; } }
    /// <summary>
    /// This is the number of queued turn start events that StartReady has yet to run.
    /// </summary>
    public int ReadyEventCnt { get { return startEventQueue.Count; } }
    // the active skill's turns to wait (T_Skill_Info._cool_time), shortened by the buffs' SkillTurnDec (as the cast's log shows them)
    public int GetMaxCoolTime
    {
        // For example, a cool time of 5 with SkillTurnDec 2 gives 3, and with SkillTurnDec 7 it
        // gives 0 through Math.Max. With no unit data or no skill at that index, the answer is 0.
        get
        {
            T_Skill_Info skill = _FieldUnit != null ? _FieldUnit.GetSkillAsset(_activeSkillIndex) : null;
            return skill != null ? Math.Max(0, skill._cool_time - (int)_FieldUnit.buffStat.SkillTurnDec) : 0;
        }
    }
    public bool IsPlayingSkillAnim { get { return IsPlayingAnimation("Skill"); } }
    public bool IsPlayingEmotionAnim { get { return IsPlayingAnimation("Emotion"); } }

    #region unit data
    /// <summary>
    /// This and SetMonsterUnit are typed entry points that do the same thing.
    /// </summary>
    public void SetPlayerUnit(VPlayerUnit _unit)
    {
        SetFieldUnit(_unit);
    }

    public void SetMonsterUnit(VMonsterUnit _unit)
    {
        SetFieldUnit(_unit);
    }

    /// <summary>
    /// This caches id, level and max HP, and marks the unit alive only if its HP is above 0. It
    /// must run before SetHP, ChangeHp, ChangeMp and the attack and defence builders, which use
    /// _FieldUnit without a null check.
    /// </summary>
    private void SetFieldUnit(VIFieldUnit _unit)
    {
        _FieldUnit = _unit;
        _uniqID = _unit.GetUniqID();
        _level = _unit.GetLevel();
        _maxHp = _unit.GetMaxHP();
        _life = _unit.GetHP() > 0;
    }

    public VIFieldUnit GetFieldUnitData() { return _FieldUnit; }
    public VIFieldUnit GetUnitData() { return _FieldUnit; }
    public VPlayerUnit GetPlayerUnit() { return _FieldUnit as VPlayerUnit; }
    public VMonsterUnit GetMonsterUnit() { return _FieldUnit as VMonsterUnit; }

    public int GetHP() { return _FieldUnit != null ? _FieldUnit.GetHP() : 0; }
    public int GetMP() { return _FieldUnit != null ? _FieldUnit.GetMP() : 0; }
    /// <summary>
    /// Without unit data, the cached _level is the answer.
    /// </summary>
    public int GetLV() { return _FieldUnit != null ? _FieldUnit.GetLevel() : _level; }
    public int GetINT() { return _FieldUnit != null ? _FieldUnit.GetINT() : 0; }

    /// <summary>
    /// After the max HP changes, this re-reads it and cuts the current HP down to fit. It never
    /// raises HP.
    /// </summary>
    public void ResetMaxHP()
    {
        _maxHp = _FieldUnit.GetMaxHP();
        if (GetHP() > _maxHp)
            _FieldUnit.SetHP(_maxHp);
    }

    public bool IsExistSkill(int _index)
    {
        return _FieldUnit != null && _FieldUnit.IsExistSkill(_index);
    }

    // The side of a monster or a player's unit: allies, an ally's summons, the enemy's monsters, an enemy player's units (PvP).
    public void SetCampPosition(bool _monster, bool _enemySide)
    {
        // The four cases are: enemy monster → 1, enemy player → 2, own monster → 3, own player →
        // 0.
        if (_enemySide)
            campPosition = _monster ? defEnemyCamp : defPvPCamp;
        else
            campPosition = _monster ? defAllySummons : defAllyCamp;
        // The unit data gets only the side, not the camp number.
        if (_FieldUnit != null)
            _FieldUnit.IsEnemyCamp = _enemySide;
    }

    /// <summary>
    /// Only a player unit passes the order on to its data; a monster keeps it here only.
    /// </summary>
    public void SetOrder(int _order, bool _isSave = true)
    {
        Order = _order;
        VPlayerUnit unit = GetPlayerUnit();
        if (unit != null)
            unit.SetOrder(_order, _isSave);
    }
    #endregion

    #region hp / mp
    /// <summary>
    /// This clamps to 0.._maxHp and shows no HUD.
    /// </summary>
    public void SetHP(int _hp)
    {
        _FieldUnit.SetHP(Mathf.Clamp(_hp, 0, _maxHp));
    }

    // Adds _value (negative: damage) to the hp, kept within 0..max hp.
    public void ChangeHp(int _value, bool _hud = true)
    {
        // For example, with HP 40 of 100, -55 gives 0 and +80 gives 100. The HUD is shown the
        // asked _value (80), not the 60 that was applied.
        int hp = Mathf.Clamp(GetHP() + _value, 0, _maxHp);
        _FieldUnit.SetHP(hp);
        if (_hud && _value != 0)
            LifeStatChangeHudOn(_value, true);
    }

    public void ChangeMp(int _value, bool _hud = true)
    {
        // The bound is the unit data's max MP, read at each call rather than cached.
        int mp = Mathf.Clamp(GetMP() + _value, 0, _FieldUnit.GetMaxMP());
        _FieldUnit.SetMP(mp);
        if (_hud && _value != 0)
            LifeStatChangeHudOn(_value, false);
    }

    public void LifeStatChangeHudOn(int _amount, bool _isHp = true)
    {
        if (recoverHudAction != null)
            recoverHudAction(this, _amount, _isHp);
    }

    /// <summary>
    /// For example, a regen of 200 with the buff at 25 gives (int)250. A forced regen skips the
    /// buff. The recovery events get the boosted amount, even when clamping applied less.
    /// </summary>
    public void Recovery_HpAction(SkillTriggerSys.HpRegen _regen, bool _hud = true)
    {
        int amount = _regen.GetAmount(this);
        float inc = 0f;
        if (HpRegenIncBuffVal != null && !_regen.isForce)
            HpRegenIncBuffVal(ref inc);
        amount = (int)(amount * (1f + inc / 100f));
        ChangeHp(amount, _hud);
        OnHpRecoveryAction(_regen, amount);
    }

    // The hp left (as a rate of the max hp) after a damage of _damage.
    public float GetHpRate(int _damage)
    {
        // For example, HP 80 of 200 after 30 damage gives 0.25. This goes below 0 when the damage
        // is more than the HP, and it is 0 when max HP is 0.
        return _maxHp > 0 ? (GetHP() - _damage) / (float)_maxHp : 0f;
    }

    public void Recovery_HpRate(float _rate, bool _hud = true)
    {
        // _rate is a percent, so max HP 300 at rate 10 heals (int)30.
        ChangeHp((int)(_maxHp * _rate / 100f), _hud);
    }

    public void Recovery_MpRate(float _rate, bool _hud = true)
    {
        ChangeMp((int)(_FieldUnit.GetMaxMP() * _rate / 100f), _hud);
    }

    /// <summary>
    /// This fires HP_RECOVERY_ACTION, then HP_RECOVERY. A missing handler, or one of another
    /// delegate type, fails the cast and is skipped.
    /// </summary>
    private void OnHpRecoveryAction(SkillTriggerSys.Action _action, int _val)
    {
        var action = eventTable[EVENTS.HP_RECOVERY_ACTION] as Event_Char_Action_Int;
        if (action != null)
            action(this, _action, _val);
        var recovery = eventTable[EVENTS.HP_RECOVERY] as Event_Char_int;
        if (recovery != null)
            recovery(this, _val);
    }

    /// <summary>
    /// With no DamageControlVal, the damage comes back unchanged.
    /// </summary>
    public float DamageControl(float _damage)
    {
        if (DamageControlVal != null)
            DamageControlVal(ref _damage);
        return _damage;
    }

    public void SetShieldBuff(ShieldComp _shield, bool _on)
    {
        if (_on)
        {
            if (!shields.Contains(_shield))
                shields.Add(_shield);
        }
        else
            shields.Remove(_shield);
    }

    /// <summary>
    /// Shield values are summed as floats and truncated once at the end.
    /// </summary>
    public int GetShieldHP()
    {
        float sum = 0f;
        for (int i = 0; i < shields.Count; i++)
            sum += shields[i].Value;
        return (int)sum;
    }

    // _damage is negative; the shields take it in turn and the rest (negative or 0) comes back.
    public int ApplyShieldDmg(int _damage)
    {
        // Shields after the one that brings the damage to 0 are not touched.
        for (int i = 0; i < shields.Count && _damage < 0; i++)
            _damage = shields[i].UseShield(_damage);
        return _damage;
    }

    public void Revive(IntVector2 _tile)
    {
        _life = true;
        _justDead = false;
        // Max(1, ...) keeps the revived unit live even if max HP were 0.
        _FieldUnit.SetHP(Mathf.Max(1, _maxHp));
        SetTileIndex(_tile, false);
        // The ally container takes the unit back; the tile is set without saving.
        HFramework.Singleton<CharacterContainer>.Instance.ReviveAlly(this);
    }

    public void DeadRelease()
    {
        _life = false;
        // Remove comes back through RemoveBuff and takes the buff out of the list, so the loop
        // walks backwards with a bounds check. Clear then drops anything left over.
        for (int i = BuffContainer.Count - 1; i >= 0; i--)
        {
            if (i < BuffContainer.Count)
                BuffContainer[i].Remove();
        }
        BuffContainer.Clear();
        shields.Clear();
        AbnormalState = new NoneState();
        // Summons are unregistered as enemies here whatever their camp, while DeletePawn goes by
        // IsEnemyCamp alone.
        if (IsEnemyCamp || _isSummon)
        {
            HFramework.Singleton<PawnHandler>.Instance.UnregistEnemy(observer);
            HFramework.Singleton<CharacterContainer>.Instance.TryRemoveEnemy(this);
        }
        else
        {
            if (observer != null)
                HFramework.Singleton<PawnHandler>.Instance.UnregistAlly(observer);
            HFramework.Singleton<CharacterContainer>.Instance.DeadAlly(this);
        }
    }
    #endregion

    #region attack / defence
    // atkType 1: normal attack, 2: skill (magic); distance 1 is melee.
    public VUnitAttackData GetAttackData(int atkType, int distance, int spidx, int factor)
    {
        // The attack value gets its own buff first; MakeAttackData then adds critical chance,
        // critical damage and the damage increase.
        return MakeAttackData(atkType, distance, GetAttackValue(atkType, spidx, factor));
    }

    /// <summary>
    /// A fixed value skips the attack buffs but still gets the critical values and DmgIncBufffVal.
    /// idx lands in m_distance.
    /// </summary>
    public VUnitAttackData GetAttackDataByValue(int atkType, int idx, float _setValue)
    {
        return MakeAttackData(atkType, idx, _setValue);
    }

    private VUnitAttackData MakeAttackData(int _atkType, int _distance, float _atkValue)
    {
        VUnitAttackData data = new VUnitAttackData();
        data.m_unitID = _uniqID;
        data.m_atkType = _atkType;
        data.m_distance = _distance;
        float crit = _FieldUnit.GetCritical();
        float critOrig = crit;
        if (CriBuffVal != null)
            CriBuffVal(ref crit, ref critOrig);
        float critDmg = _FieldUnit.GetCriticalDamage();
        float critDmgOrig = critDmg;
        if (CriDmgBuffVal != null)
            CriDmgBuffVal(ref critDmg, ref critDmgOrig);
        float inc = 0f;
        if (DmgIncBufffVal != null)
            DmgIncBufffVal(ref inc);
        // For example, an attack of 200 with an increase of 15 gives (int)230.
        data.m_atkValue = (int)(_atkValue * (1f + inc / 100f));
        data.m_critical = crit;
        data.m_criticalDamage = critDmg;
        return data;
    }

    public float GetAttackValue(int atkType = 1, int spidx = 0, int factor = 1)
    {
        float value;
        float orig;
        // Only 1 uses ATK. Every other type reads the skill attack for spidx and factor, with the
        // magic buff.
        if (atkType == 1)
        {
            value = _FieldUnit.GetATK();
            orig = value;
            if (NormAtkBuffVal != null)
                NormAtkBuffVal(ref value, ref orig);
        }
        else
        {
            value = _FieldUnit.GetSkillATK(spidx, factor);
            orig = value;
            if (MagicAtkBuffVal != null)
                MagicAtkBuffVal(ref value, ref orig);
        }
        return value;
    }

    // atkType 1: normal attack (defence), 4: pure damage (none), else skill (magic defence); spidx: the distance (1 is melee; the tile damage names it spidx).
    public VUnitDefenceData GetDefenceData(int atkType, int spidx)
    {
        VUnitDefenceData data = new VUnitDefenceData();
        data.m_unitID = _uniqID;
        float def = 0f;
        float orig;
        // A pure attack (dtPure) skips both branches, so the defence stays 0.
        if (atkType == 1)
        {
            def = _FieldUnit.GetDefence();
            orig = def;
            if (NormDefBuffVal != null)
                NormDefBuffVal(ref def, ref orig);
        }
        else if (atkType != (int)DamageType.dtPure)
        {
            def = _FieldUnit.GetMagicDef();
            orig = def;
            if (MagicDefBuffVal != null)
                MagicDefBuffVal(ref def, ref orig);
        }
        // The general reduction is summed first, then exactly one of melee (spidx 0 or 1) or range
        // (above 1) is added.
        float dec = 0f;
        if (DmgDecBuffVal != null)
            DmgDecBuffVal(ref dec);
        if (spidx <= 1 && MeleeDecBuffVal != null)
            MeleeDecBuffVal(ref dec);
        else if (spidx > 1 && RangeDecBuffVal != null)
            RangeDecBuffVal(ref dec);
        // Defence is truncated to int, while the reduction rate stays a float.
        data.m_defValue = (int)def;
        data.m_decDmgRate = dec;
        return data;
    }

    public AccData GetAccData(int atkType, int spidx)
    {
        float acc = _FieldUnit.GetAccuracy();
        float orig = acc;
        if (AccBuffVal != null)
            AccBuffVal(ref acc, ref orig);
        return new AccData(atkType, acc);
    }

    public EvaData GetEvaData(int atkType)
    {
        float eva = _FieldUnit.GetEvation();
        float orig = eva;
        if (EvaBuffVal != null)
            EvaBuffVal(ref eva, ref orig);
        // A snared or stunned unit has 0 evasion, whatever its buffs.
        return new EvaData(atkType, bFlagSnare || bFlagStun ? 0f : eva);
    }

    public bool isActiveCounter(PawnObserver.TurnType _attackerTurn)
    {
        // A counter is never answered with a counter, and stun or charm blocks countering.
        if (!IsLive || bFlagStun || bFlagCharm || _attackerTurn == PawnObserver.TurnType.CounterTurn)
            return false;
        float rate = 0f;
        if (CounterRateVal != null)
            CounterRateVal(ref rate);
        // A counter state always counters. Otherwise Random.Range(0, 100) must fall below the
        // rate, so a rate of 0 never counters and 100 always does.
        return AbnormalState is CounterAbnormalState || UnityEngine.Random.Range(0f, 100f) < rate;
    }

    public bool IsAttackAbleTarget(Character _target)
    {
        // The target must also be in attackAbleEnemyList, which ResetAttackAbleList empties when a
        // battle starts.
        return _target != null && _target != this && _target.IsLive && !_target.bFlagHide
            && attackAbleEnemyList.Contains(_target);
    }

    public void ResetAttackAbleList()
    {
        attackAbleEnemyList.Clear();
    }

    public void AddAttackAbleList(Character _enemy)
    {
        if (!attackAbleEnemyList.Contains(_enemy))
            attackAbleEnemyList.Add(_enemy);
    }

    /// <summary>
    /// The handler gets the attacker and target passed in, which need not include this unit.
    /// </summary>
    public void OnStrikeTarget(Character _attacker, Character _target)
    {
        var action = eventTable[EVENTS.STRIKE] as Event_Char_Char;
        if (action != null)
            action(_attacker, _target);
    }
    #endregion

    #region moves
    public bool IsMoveAble(bool _checkCount = true)
    {
        // With _checkCount false, this only asks whether the status lets the unit move.
        if (!IsLive || bFlagSnare || bFlagStun || AbnormalState is RestAbnormalState)
            return false;
        return !_checkCount || MoveCount > 0;
    }

    // A unit moves two tiles a turn (the path and move areas count what is above two), more in a rush.
    private const int defMoveCount = 2;

    public void ResetMoveCount()
    {
        MoveCount = defMoveCount;
        // Rushes do not add up: the largest rushInc wins. For example, rushes of +1 and +3 give 5,
        // not 6.
        for (int i = 0; _rush != null && i < _rush.Count; i++)
            MoveCount = Mathf.Max(MoveCount, defMoveCount + _rush[i].rushInc);
        ActiveMove = true;
    }

    public void DecMoveCount()
    {
        if (MoveCount > 0)
            MoveCount--;
    }

    /// <summary>
    /// ActiveMove goes off too, unlike DecMoveCount reaching 0.
    /// </summary>
    public void DontMove()
    {
        MoveCount = 0;
        ActiveMove = false;
    }

    public void SetTileIndex(IntVector2 _index, bool _save = true)
    {
        _tileIndex = _index;
        // Only a player unit stores its position, and only saves when _save is true.
        VPlayerUnit unit = GetPlayerUnit();
        if (unit != null)
            unit.SetPosition(_index, _save);
        // a monster meets the party on the tiles its encounter range reaches (Respawn.IsEncountArea)
        VMonsterUnit monster = _FieldUnit as VMonsterUnit;
        if (monster != null && monster.m_AssetInfo != null)
            _encountArea = VSkillManager.Instance.GetAttackArea(monster.m_AssetInfo._encounter_range, _index, true);
    }

    public void SetPosition(Vector3 _pos, float _height = 0f)
    {
        if (_trans != null)
            _trans.position = new Vector3(_pos.x, _pos.y + _height, _pos.z);
    }

    public void SetShadowPosition(Vector3 _pos, float _height = 0f)
    {
        if (shadowRenderer != null)
            shadowRenderer.transform.position = new Vector3(_pos.x, _pos.y + _height, _pos.z);
    }

    /// <summary>
    /// The direction is flattened to the ground plane, and a zero direction is skipped because
    /// LookRotation needs a non-zero vector.
    /// </summary>
    public void RotationTarget(Vector3 _target, float _speed)
    {
        if (_trans == null)
            return;
        Vector3 dir = _target - _trans.position;
        dir.y = 0f;
        if (dir.sqrMagnitude <= 0f)
            return;
        // The first child turns if there is one. The blend is deltaTime × _speed, clamped to 1, so
        // speed 10 at 0.016 s moves 0.16 of the way per frame.
        Transform body = _trans.childCount > 0 ? _trans.GetChild(0) : _trans;
        body.rotation = Quaternion.Slerp(body.rotation, Quaternion.LookRotation(dir), Mathf.Clamp01(Time.deltaTime * _speed));
    }

    public void RotationTarget(Character _target, float _speed)
    {
        if (_target != null && _target._trans != null)
            RotationTarget(_target._trans.position, _speed);
    }
    #endregion

    #region buffs
    /// <summary>
    /// There is no duplicate check: the same buff added twice is listed twice.
    /// </summary>
    public void AddNewBuff(BuffElement _buff)
    {
        BuffContainer.Add(_buff);
        _buff.ShowActivateCue();
        OnUpdateChaStatus();
    }

    // Takes the buff off (its components let go of the unit); BuffElement.Remove ends here too.
    public void RemoveBuff(BuffElement _buff)
    {
        // A buff that is not held returns at once, so a second removal does not run RemoveComp or
        // endBuffAction again.
        if (!BuffContainer.Remove(_buff))
            return;
        _buff.RemoveComp(this);
        if (endBuffAction != null)
            endBuffAction(this, _buff.ID, _buff.idx, _buff);
        OnUpdateChaStatus();
    }

    public List<BuffElement> GetBuff(int _id)
    {
        // This returns every buff with that ID, or an empty list.
        return BuffContainer.FindAll(m => m.ID == _id);
    }

    public BuffElement GetBuff<T>() where T : BuffComp
    {
        // This returns the first buff that carries a component of T, or null.
        return BuffContainer.Find(m => m.GetApplyComp<T>() != null);
    }

    // A damage over turns stands on the unit.
    public bool HasPersistState()
    {
        return GetBuff<DoTComp>() != null;
    }

    public List<BuffElement> GetBuffs<T>() where T : BuffComp
    {
        return BuffContainer.FindAll(m => m.GetApplyComp<T>() != null);
    }

    public void UpdateBuffTime(int _id, int _lifeTurn)
    {
        // buffRemainAction fires once per matching buff with the new turn count; the turns are
        // stored as ushort.
        List<BuffElement> list = GetBuff(_id);
        for (int i = 0; i < list.Count; i++)
        {
            list[i]._lifeTurn = (ushort)_lifeTurn;
            list[i].ResetShowingFlag();
            if (buffRemainAction != null)
                buffRemainAction(this, _lifeTurn.ToString());
        }
    }

    // Sets the flags from the buffs that stand.
    public void OnUpdateChaStatus()
    {
        // Only bFlagHide looks at BuffContainer. The other flags come from the single
        // AbnormalState and from _rush.
        bFlagHide = GetBuff<HideBuffComp>() != null;
        bFlagImmune = AbnormalState is ImmuneAbnormalState;
        bFlagProvoke = AbnormalState is ProvokeAbnormalState;
        bFlagCharm = AbnormalState is CharmAbnormalState;
        bFlagSnare = AbnormalState is SnareAbnormalState;
        bFlagStun = AbnormalState is StunAbnormalState;
        bFlagSilence = AbnormalState is SilenceAbnormalState;
        bFlagRush = _rush != null && _rush.Count > 0;
        // Uncontrolled means charmed or stunned.
        bFlagUncontrol = bFlagCharm || bFlagStun;
    }
    #endregion

    #region skills
    public SkillUseAvail IsUseSkillActive()
    {
        if (_FieldUnit == null || _activeSkillIndex < 0)
            return SkillUseAvail.SkillNone;
        if (!IsExistSkill(_activeSkillIndex))
            return SkillUseAvail.NotAvailSkill;
        if (bFlagSilence)
            return SkillUseAvail.Silence;
        if (ActiveSkillCoolTime > 0)
            return SkillUseAvail.NotActiveCoolTime;
        // The MP need is truncated: a cost of 40 at NeedMpRate 75 needs 30.
        int needMp = (int)(_FieldUnit.GetSkillNeedMP(_activeSkillIndex) * (NeedMpRate / 100f));
        if (GetMP() < needMp)
            return SkillUseAvail.NotEnoughMP;
        if (skillComponent != null)
            skillComponent.Setup(_FieldUnit.GetSkillAsset(_activeSkillIndex), this);   // the targets as they stand now
        // With no skillComponent, the target check is skipped and the skill counts as usable.
        if (skillComponent != null && skillComponent.GetTargetsCount() == 0)
            return SkillUseAvail.TargetNone;
        return SkillUseAvail.skillOK;
    }

    // The unit's active skill is the one its unit data names.
    public void SetActiveSkill()
    {
        // A monster keeps whatever _activeSkillIndex it already has.
        VPlayerUnit unit = GetPlayerUnit();
        if (unit != null)
            _activeSkillIndex = unit.GetActiveSkillIndex();
    }

    public void SetCharSkill(int _skillIdx)
    {
        VPlayerUnit unit = GetPlayerUnit();
        if (unit != null)
            unit.SetCharSkill(_skillIdx);
    }

    // Loads the effect object of the skill _idx (Resources "Skill/" + its res name), kept hidden until it plays.
    public bool SkillEffLoad(int _idx, out string _name)
    {
        string resName = string.Empty;
        // Each skill index loads its prefab once, and later calls reuse the instance.
        if (_skillTrans[_idx] == null)
        {
            resName = _FieldUnit.GetSkillResName(_idx);
            GameObject prefab = Resources.Load("Skill/" + resName) as GameObject;
            if (prefab != null)
                _skillTrans[_idx] = UnityEngine.Object.Instantiate(prefab).transform;
        }
        if (_skillTrans[_idx] == null)
        {
            // On failure, the out name is the res name that was tried.
            _name = resName;
            return false;
        }
        // On success, the out name is the instance's object name, which Unity's Instantiate ends
        // with "(Clone)".
        _name = _skillTrans[_idx].gameObject.name;
        _skillTrans[_idx].gameObject.SetActive(false);
        return true;
    }

    public void ResetCharAllSkill()
    {
        ResetskillEvent();
        VPlayerUnit unit = GetPlayerUnit();
        if (unit != null)
            unit.ResetCharPassiveSkill();
    }

    public void SetPartySkillEvent()
    {
        VPlayerUnit unit = GetPlayerUnit();
        if (unit != null)
            unit.InitPartySkillUpdate();
    }
    #endregion

    #region turn
    // Into the battle: a fresh move count and targets. Out of it: the battle-off event, and the buffs of the
    // battle end (those for the whole stage stay).
    public void OnBattleMode(bool _on)
    {
        // Entering battle only resets targets and moves; the buffs stay.
        if (_on)
        {
            ResetAttackAbleList();
            ResetMoveCount();
            return;
        }
        var action = eventTable[EVENTS.BATTLE_OFF] as Event_Char;
        if (action != null)
            action(this);
        // Backwards with a bounds check, because Remove takes the buff out of the list. Buffs
        // marked isInfinite stay.
        for (int i = BuffContainer.Count - 1; i >= 0; i--)
        {
            if (i < BuffContainer.Count && !BuffContainer[i].isInfinite)
                BuffContainer[i].Remove();
        }
        _targetEnemy = null;
        _counterTarget = null;
    }

    // Takes off the unit's tile trigger and its skill events.
    public void ClearTrigger()
    {
        if (tileMakeTrigger != null)
        {
            // The trigger is removed before the reference is dropped, so it is never left active
            // and unreachable.
            tileMakeTrigger.Remove();
            tileMakeTrigger = null;
        }
        ResetskillEvent();
    }

    public void SetEvents(Action<Character, PawnObserver.TurnType> _beginTurn, Action<Character, float, bool> _recoverHud,
        Action<Character, int, int, BuffElement> _endBuff, Action<Character, string> _buffRemain)
    {
        // Each call replaces all four, and a null turns that screen action off.
        beginTurnAction = _beginTurn;
        recoverHudAction = _recoverHud;
        endBuffAction = _endBuff;
        buffRemainAction = _buffRemain;
    }

    // The event is called at each turn start of this unit; _done takes it off again.
    public void SetTurnStartEvent(Event_Char _event, out Action _done)
    {
        // Delegate.Combine adds to any handlers already on TURN. _done takes off only this one.
        eventTable[EVENTS.TURN] = (Event_Char)Delegate.Combine(eventTable[EVENTS.TURN], _event);
        _done = () => RemoveTurnStartEvent(_event);
    }

    // Calls the next queued turn start event; when none is left, the unit is ready.
    public override void StartReady()
    {
        // Each call runs at most one queued event. startAllreadyAction fires only on a call that
        // finds the queue empty.
        if (startEventQueue.Count > 0)
        {
            Event_Char next = startEventQueue.Dequeue();
            next(this);
            return;
        }
        if (startAllreadyAction != null)
            startAllreadyAction(this);
    }

    // The unit's turn (its buffs count down in the move system's begin state): the battle screen plays it.
    public void StartTurn(PawnObserver.TurnType _turnType, PawnObserver _forceTarget)
    {
        turnType = _turnType;
        if (_forceTarget != null)
            _targetEnemy = HFramework.Singleton<CharacterContainer>.Instance.GetLiveCha(_forceTarget.uID);
        // Flags are rebuilt before beginTurnAction, so the screen sees the current state.
        OnUpdateChaStatus();
        if (beginTurnAction != null)
            beginTurnAction(this, _turnType);
    }

    public bool NotifyTurnEnd()
    {
        // Without an observer, the turn end is not reported and the answer is false.
        if (observer == null)
            return false;
        return observer.NotifyTurnEnd();
    }

    public void RoundEnd()
    {
        // The cool time stops at 0; for example, 3 becomes 2 here.
        if (ActiveSkillCoolTime > 0)
            ActiveSkillCoolTime--;
        OnRoundEnd(this);
    }

    public bool StartBeforeCheck(PawnObserver _observer)
    {
        // _observer is not read: only life and a scene transform count.
        return IsLive && _trans != null;
    }

    public bool DeletePawn()
    {
        if (observer == null)
            return false;
        // The choice goes by IsEnemyCamp alone, so an ally summon (camp 3) unregisters as an ally
        // here.
        if (IsEnemyCamp)
            HFramework.Singleton<PawnHandler>.Instance.UnregistEnemy(observer);
        else
            HFramework.Singleton<PawnHandler>.Instance.UnregistAlly(observer);
        return true;
    }
    #endregion
}
