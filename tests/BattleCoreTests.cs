using System.Collections.Generic;
using Assets.script.Turn;
using GameAsset;
using HFramework;
using UnityEngine;
using VGameData;
using Xunit;

// The battle core (Character, CharacterContainer, PawnHandler, buffs, the skill factory): a unit's damage and death,
// buffs over turns, a turn passing, a passive skill.
public class BattleCoreTests
{
    public BattleCoreTests()
    {
        PlayerLoop.Reset();
        Singletons.ForgetAll();   // a fresh start: no turn left paused by a battle of a test before
        Singleton<PawnHandler>.Instance.Clear();
        Singleton<CharacterContainer>.Instance.Clear();
        ((IAssetHelper)Singleton<AssetManager>.Instance["T_Field_Monster"]).SetJsonList(
            "[{\"ID\":9001,\"_lv\":3,\"_hp\":100,\"_mp\":10,\"_atk\":40,\"_def\":10,\"_accuracy\":100,\"_evasion\":0,\"_critical\":0,\"_critical_damage\":150},"
            + "{\"ID\":9002,\"_lv\":3,\"_hp\":100,\"_mp\":10,\"_atk\":40,\"_skill1_ID\":8001,\"_skill1_lv\":1}]");
        ((IAssetHelper)Singleton<AssetManager>.Instance["T_Skill_Info"]).SetJsonList(
            "[{\"ID\":8001,\"_skill_option\":\"DAMAGE_ATK_DEF_DOWN\",\"_damage_type\":\"ATK_DAMAGE\",\"_is_active\":1,\"_skill_range\":1,\"_need_MP_base\":5,"
            + "\"_bonus_stat_type_1\":\"0\",\"_bonus_stat_type_2\":\"0\"}]");
    }

    static Character Unit(long _uID, int _hp, bool _enemy, int _assetID = 9001)
    {
        var data = new VDataMonsterUnit { m_uniqID = _uID, m_assetID = _assetID, m_hp = _hp, m_mp = 10 };
        var cha = new Character();
        cha._trans = new GameObject("unit" + _uID).transform;
        cha._name = "unit" + _uID;
        cha.SetMonsterUnit(new VMonsterUnit(data, new VLocalMonsterUnit()));
        cha.SetCampPosition(true, _enemy);
        return cha;
    }

    [Fact]
    public void ABlowTakesTheAttackLessTheDefenceAndTheLastBlowKills()
    {
        Character attacker = Unit(1, 100, false);
        Character target = Unit(2, 100, true);
        CharacterContainer container = Singleton<CharacterContainer>.Instance;
        container.AddEnemy(target);
        container.AddBattleReadyEnemy(target);
        Singleton<PawnHandler>.Instance.RegistEnemy(target, 1);

        Assert.False(target._Damage.CheckEvade(attacker.GetAccData(1, 0), target.GetEvaData(1)));
        VDamageData blow = target._Damage.Create(attacker.GetAttackData(1, 1, 0, 1), target.GetDefenceData(1, 1));
        Assert.Equal(30, blow.resultDamage);

        target.ChangeHp(-blow.resultDamage, false);
        Assert.Equal(70, target.GetHP());
        Assert.True(target.IsLive);

        target.ChangeHp(-500, false);
        Assert.Equal(0, target.GetHP());
        Assert.False(target.IsLive);
        target.DeadRelease();
        Assert.False(container.HasContainBattleEnemy(target));
        Assert.Null(container.GetLiveCha(2));
        Assert.Empty(Singleton<PawnHandler>.Instance.GetPawnContainer);
    }

    static int Blow(Character _attacker, Character _target)
    {
        return _target._Damage.Create(_attacker.GetAttackData(1, 1, 0, 1), _target.GetDefenceData(1, 1)).resultDamage;
    }

    [Fact]
    public void ADamageDownBuffLowersTheBlowUntilItsTurnsRunOut()
    {
        Character attacker = Unit(4, 100, false);
        Character target = Unit(5, 100, true);
        var buff = new BuffElement(501, 0, attacker, b => target.RemoveBuff(b), null, 0, 1);
        buff.SetComp(target, new DmgDecComp(50));
        target.AddNewBuff(buff);
        Assert.Equal(15, Blow(attacker, target));

        // a counter turn does not count down; a normal turn does, and the next one finds it spent
        Assert.Equal(BuffElement.BeginResult.None, buff.BeginAction(PawnObserver.TurnType.CounterTurn));
        Assert.Equal(BuffElement.BeginResult.None, buff.BeginAction(PawnObserver.TurnType.NormalTurn));
        Assert.Equal(15, Blow(attacker, target));
        Assert.Equal(BuffElement.BeginResult.Remove, buff.BeginAction(PawnObserver.TurnType.NormalTurn));
        Assert.Empty(target.BuffContainer);
        Assert.Equal(30, Blow(attacker, target));
    }

    [Fact]
    public void ADamageUpDebuffRaisesTheBlow()
    {
        Character attacker = Unit(6, 100, false);
        Character target = Unit(7, 100, true);
        var buff = new BuffElement(502, 0, attacker, null, null, 0, 2);
        buff.SetComp(target, new DmgDecComp(50) { IsDebuff = true });
        target.AddNewBuff(buff);
        Assert.True(buff.isDebuff);
        Assert.Equal(45, Blow(attacker, target));
    }

    [Fact]
    public void AShieldTakesTheDamageFirst()
    {
        Character target = Unit(3, 100, true);
        var shield = new ShieldComp(77, 20);
        target.SetShieldBuff(shield, true);

        Assert.Equal(20, target.GetShieldHP());
        Assert.Equal(-10, target.ApplyShieldDmg(-30));
        Assert.Equal(0, target.GetShieldHP());
        Assert.Equal(0, target.ApplyShieldDmg(0));
    }

    [Fact]
    public void UnitsTakeTheirTurnsByOrderAndADeadOneIsPassedOver()
    {
        var log = new List<string>();
        Character slow = Unit(11, 100, true), fast = Unit(12, 100, true), dead = Unit(13, 100, true);
        foreach (Character cha in new[] { slow, fast, dead })
            cha.SetEvents((c, type) => { log.Add(c._name); c.NotifyTurnEnd(); }, null, null, null);
        PawnHandler handler = Singleton<PawnHandler>.Instance;
        handler.RegistEnemy(slow, 1);
        handler.RegistEnemy(fast, 9);
        handler.RegistEnemy(dead, 5);
        dead.ChangeHp(-500, false);

        handler.StartTurnSystem(3, null);
        for (int i = 0; i < 10 && log.Count < 2; i++)   // stops inside the round: the handler keeps no round end
            handler.Update();
        Assert.Equal(new[] { "unit12", "unit11" }, log);
    }

    [Fact]
    public void APassiveSkillAddsItsLevelledValueToTheUnitsStats()
    {
        VIFieldUnit unit = Unit(21, 100, false).GetFieldUnitData();
        var skill = new T_Skill_Info { ID = 7001, _skill_option = "P_DEF_UP_PCT", _effect_base_1 = 5, _effect_factor_1 = 2 };
        float before = unit.buffStat.Norm_DEF_Factor;

        Singleton<SkillTriggerFactory>.Instance.CreateSkill(skill, unit, 3);   // 5 + (3 - 1) * 2
        Assert.Equal(before + 9f, unit.buffStat.Norm_DEF_Factor);

        skill._skill_option = "NO_SUCH_PASSIVE";
        Singleton<SkillTriggerFactory>.Instance.CreateSkill(skill, unit, 3);
        Assert.Equal(before + 9f, unit.buffStat.Norm_DEF_Factor);
    }

    [Fact]
    public void AStunnedUnitsTurnEndsAtOnceInTheBeginState()
    {
        Character cha = Unit(31, 100, false);
        AbnormalComp.SetStun(601, 0, cha, null, 2);
        var stage = new GameObject("stage");
        stage.SetActive(false);   // the battle screen's script, not woken: no scene around it
        Player player = stage.AddComponent<Player>();
        player.torchImpact = true;
        Character ended = null;
        var begin = new CharacterFarme.MoveSystem.BeginState(player) { exitAction = c => ended = c };
        begin.SetCharacter(cha);
        begin.InjectTurnType(PawnObserver.TurnType.MainTargetTurn);

        begin.Update();
        Assert.Same(cha, ended);
        Assert.True(cha.isAnimDone);
        Assert.Equal(1, cha.GetBuff(601)[0]._lifeTurn);

        ended = null;   // stunned for two turns: the second is skipped too, and spends the stun
        begin.Update();
        Assert.Same(cha, ended);
        Assert.Equal(0, cha.GetBuff(601)[0]._lifeTurn);
    }

    [Fact]
    public void AnActiveSkillTakesTheUnitInSightAndWithNoneItIsRefused()
    {
        Character caster = Unit(41, 100, true, 9002), ally = Unit(42, 100, false);
        caster._tileIndex = new IntVector2(3, 4);
        ally._tileIndex = new IntVector2(3, 3);
        Singleton<CharacterContainer>.Instance.AddAlly(ally);
        caster._activeSkillIndex = 0;
        T_Skill_Info skill = caster.GetUnitData().GetSkillAsset(0);
        caster.skillComponent = Singleton<SkillComponentFactory>.Instance.GetSkillComponet(skill, caster);
        Assert.IsType<DAMAGE_ATK_DEF_DOWN>(caster.skillComponent);

        Assert.Equal(Character.SkillUseAvail.TargetNone, caster.IsUseSkillActive());   // no one in sight
        caster._targetEnemy = ally;
        Assert.Equal(Character.SkillUseAvail.skillOK, caster.IsUseSkillActive());
        Assert.Same(ally, caster.skillComponent.GetSkillTarget(ally._tileIndex));

        // an option no class implements: the caller falls back to a plain damage skill
        skill._skill_option = "NO_SUCH_ACTIVE";
        Assert.Null(Singleton<SkillComponentFactory>.Instance.GetSkillComponet(skill, caster));
    }

    [Fact]
    public void ATurnTakesItsForcedTargetInSightAndARushMovesFurther()
    {
        Character cha = Unit(51, 100, false), foe = Unit(52, 100, true);
        Singleton<CharacterContainer>.Instance.AddAlly(cha);
        Singleton<CharacterContainer>.Instance.AddBattleReadyEnemy(foe);
        Singleton<PawnHandler>.Instance.RegistEnemy(foe, 1);
        cha.StartTurn(PawnObserver.TurnType.InstanceAttackTurn, foe.Observer);
        Assert.Same(foe, cha._targetEnemy);

        cha.ResetMoveCount();
        Assert.Equal(2, cha.MoveCount);
        AbnormalComp.SetRush(602, 0, cha, null, 2, 2);
        cha.ResetMoveCount();
        Assert.Equal(4, cha.MoveCount);
    }

    [Fact]
    public void IceHurtsAndHealsAsItBreaksNotWhenItIsCast()
    {
        Character cha = Unit(61, 50, false);
        new SkillTriggerSys.Ice(cha, 10, 50) { ID = 603, lifeTurn = 1 }.Apply(cha);
        Assert.IsType<ImmuneAbnormalState>(cha.AbnormalState);
        Assert.Equal(50, cha.GetHP());

        BuffElement ice = cha.GetBuff(603)[0];
        ice.BeginAction(PawnObserver.TurnType.NormalTurn);
        Assert.Equal(BuffElement.BeginResult.Remove, ice.BeginAction(PawnObserver.TurnType.NormalTurn));
        Assert.Equal(90, cha.GetHP());   // 50 - 10 + 50 % of 100
    }
}
