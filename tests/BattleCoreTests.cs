using System;
using System.Collections.Generic;
using Assets.script.Turn;
using GameAsset;
using HFramework;
using UnityEngine;
using VGameData;
using Xunit;

// The battle core (Character, buffs, the skill factory) on the units of the first field, as the stage's own spawn makes
// them from the tables (the party of the user's deck, the field's monsters): buffs over turns, a shield, a passive skill,
// a forced target and a rush, ice. No frame runs while a rule is tried on them.
public class BattleCoreTests : IDisposable
{
    readonly GameRun run;

    public BattleCoreTests()
    {
        run = new GameRun();   // a fresh start (Boot): no turn left paused, no unit left by a battle of a test before
    }

    public void Dispose() { run.Dispose(); }

    /// <summary>The first field as the player enters it: its main character, and the monster nearest to it.</summary>
    Character Field(out Character _foe)
    {
        run.ToLobbyWithUser();
        StageRun.OpenWorld();
        StageRun.EnterFirstField();
        Character main = CharacterContainer.Instance.GetAlly(0), foe = null;
        CharacterContainer.Instance.LoopEnemy(c => { if (foe == null || IntVector2.Distance(c._tileIndex, main._tileIndex) < IntVector2.Distance(foe._tileIndex, main._tileIndex)) foe = c; });
        _foe = foe;
        return main;
    }

    static int Blow(Character _attacker, Character _target)
    {
        UnityEngine.Random.InitState(46);   // the blow's critical roll (the tables' 5%): a seed whose first draws are above it
        return _target._Damage.Create(_attacker.GetAttackData(1, 1, 0, 1), _target.GetDefenceData(1, 1)).resultDamage;
    }

    [Fact]
    public void ADamageDownBuffLowersTheBlowUntilItsTurnsRunOutAndADebuffRaisesIt()
    {
        Character attacker = Field(out Character target);
        int plain = Blow(attacker, target);
        var buff = new BuffElement(501, 0, attacker, b => target.RemoveBuff(b), null, 0, 1);
        buff.SetComp(target, new DmgDecComp(50));
        target.AddNewBuff(buff);
        Assert.Equal(plain / 2, Blow(attacker, target));

        // a counter turn does not count down; a normal turn does, and the next one finds it spent
        Assert.Equal(BuffElement.BeginResult.None, buff.BeginAction(PawnObserver.TurnType.CounterTurn));
        Assert.Equal(BuffElement.BeginResult.None, buff.BeginAction(PawnObserver.TurnType.NormalTurn));
        Assert.Equal(plain / 2, Blow(attacker, target));
        Assert.Equal(BuffElement.BeginResult.Remove, buff.BeginAction(PawnObserver.TurnType.NormalTurn));
        Assert.DoesNotContain(buff, target.BuffContainer);
        Assert.Equal(plain, Blow(attacker, target));

        var debuff = new BuffElement(502, 0, attacker, null, null, 0, 2);
        debuff.SetComp(target, new DmgDecComp(50) { IsDebuff = true });
        target.AddNewBuff(debuff);
        Assert.True(debuff.isDebuff);
        Assert.Equal(plain * 3 / 2, Blow(attacker, target));
    }

    [Fact]
    public void AShieldTakesTheDamageFirst()
    {
        Field(out Character target);
        var shield = new ShieldComp(77, 20);
        target.SetShieldBuff(shield, true);

        Assert.Equal(20, target.GetShieldHP());
        Assert.Equal(-10, target.ApplyShieldDmg(-30));
        Assert.Equal(0, target.GetShieldHP());
        Assert.Equal(0, target.ApplyShieldDmg(0));
    }

    // T_Skill_Info 313002 (P_DEF_UP_PCT): its base and its factor for each level past the first.
    [Fact]
    public void APassiveSkillAddsItsLevelledValueToTheUnitsStats()
    {
        VIFieldUnit unit = Field(out _).GetFieldUnitData();
        T_Skill_Info skill = AssetManager.Instance.skill_Info.FindID(313002);
        Assert.Equal("P_DEF_UP_PCT", skill._skill_option);
        float before = unit.buffStat.Norm_DEF_Factor;

        Singleton<SkillTriggerFactory>.Instance.CreateSkill(skill, unit, 3);
        Assert.Equal(before + skill._effect_base_1 + 2 * skill._effect_factor_1, unit.buffStat.Norm_DEF_Factor);
    }

    // In the battle met (the monsters' turns registered), at the party's turn.
    [Fact]
    public void ATurnTakesItsForcedTargetInSightAndARushMovesFurther()
    {
        Field(out _);
        StageRun.MeetNearestMonster();
        Character cha = StageRun.AllyTurn(), foe = StageRun.Foes()[0];
        Assert.NotSame(foe, cha._targetEnemy);
        cha.StartTurn(PawnObserver.TurnType.InstanceAttackTurn, foe.Observer);
        Assert.Same(foe, cha._targetEnemy);

        cha.ResetMoveCount();
        int moves = cha.MoveCount;
        AbnormalComp.SetRush(602, 0, cha, null, 2, 2);
        cha.ResetMoveCount();
        Assert.Equal(moves + 2, cha.MoveCount);
    }

    // A skill's cast buffs: a flat debuff lowers the stat (ATK_ACC_DOWN); the factories' (caster, true) buff is an up, by its
    // percent (ACC_UP_AND_REDUCE_RANGE, J_ATK_UP_MP); a multi-buff (J_MP_KILL_RECOVERY) gives each unit it hits its own
    // components, each keeping its own unit.
    [Fact]
    public void CastBuffsRaiseOrLowerAsTheySayAndAMultiBuffGivesEachUnitItsOwn()
    {
        Character main = Field(out Character foe);
        float acc = foe.GetAccData(1, 1).value, mainAcc = main.GetAccData(1, 1).value;
        new SkillTriggerSys.CastAccBuff(main) { ID = 604, val = 10, isDebuff = true }.Apply(foe);
        Assert.Equal(acc - 10, foe.GetAccData(1, 1).value);
        new SkillTriggerSys.CastAccBuff(main, true) { ID = 605, val = 10 }.Apply(main);
        Assert.Equal(mainAcc + Mathf.Max(1, (int)(mainAcc * (10 / 100f))), main.GetAccData(1, 1).value);

        Character other = null;
        CharacterContainer.Instance.LoopEnemy(c => { if (c != foe) other = c; });
        var multi = new SkillTriggerSys.CastMultiBuff(main, new List<BuffComp> { new ATKComp(10, true, true, true) }, 10, true, 1) { ID = 606 };
        multi.Apply(foe);
        multi.Apply(other);
        foreach (Character c in new[] { foe, other })
            Assert.Equal(c._uniqID, (long)Newtonsoft.Json.Linq.JObject.Parse(c.GetBuff(606)[0].GetApplyComp<ATKComp>().GetJsonInfo())["targetUID"]);
    }

    [Fact]
    public void IceHurtsAndHealsAsItBreaksNotWhenItIsCast()
    {
        Character cha = Field(out _);
        cha.ChangeHp(-cha._maxHp / 2, false);
        int hp = cha.GetHP();
        new SkillTriggerSys.Ice(cha, 10, 50) { ID = 603, lifeTurn = 1 }.Apply(cha);
        Assert.IsType<ImmuneAbnormalState>(cha.AbnormalState);
        Assert.Equal(hp, cha.GetHP());

        BuffElement ice = cha.GetBuff(603)[0];
        ice.BeginAction(PawnObserver.TurnType.NormalTurn);
        Assert.Equal(BuffElement.BeginResult.Remove, ice.BeginAction(PawnObserver.TurnType.NormalTurn));
        Assert.Equal(hp - 10 + (int)(cha._maxHp * 50 / 100f), cha.GetHP());
    }
}
