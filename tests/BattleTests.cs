/*
 * Checks the battle's base rules without a running stage: VDamageCalc's damage and evasion on
 * hand-built attack and defence data, and AnimObj's move state on a character model loaded through
 * CharacterManager.
 */
using UnityEngine;
using VGameData;
using Xunit;

// The rules the battle rests on: the damage of a blow (defence, critical, evasion), a unit's animation state.
public class BattleTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so this reset runs before every one of them.
    /// </summary>
    public BattleTests() { PlayerLoop.Reset(); }

    static VUnitAttackData Attack(int atk, float crit = 0, float critDmg = 150) =>
        new VUnitAttackData { m_unitID = 1, m_atkValue = atk, m_critical = crit, m_criticalDamage = critDmg };

    static VUnitDefenceData Defence(int def, float dec = 0) =>
        new VUnitDefenceData { m_unitID = 2, m_defValue = def, m_decDmgRate = dec };

    [Fact]
    public void ABlowTakesTheAttackLessTheDefenceAndACertainCriticalRaisesItByTheCriticalDamage()
    {
        VDamageData d = new VDamageCalc().Create(Attack(100), Defence(30));
        Assert.False(d.isCritical);
        Assert.Equal(70, d.resultDamage);
        // A critical chance of 100 makes the critical certain: 100 attack less 30 defence is 70,
        // and a critical damage of 200 doubles it to 140.
        d = new VDamageCalc().Create(Attack(100, 100, 200), Defence(30));
        Assert.True(d.isCritical);
        Assert.Equal(140, d.resultDamage);
    }

    [Fact]
    public void ABlowMissesOnlyByTheEvasionAboveTheAccuracy()
    {
        var calc = new VDamageCalc();
        // Evasion is rolled, so fifty tries show the outcome holds on every draw: 80 against 80
        // leaves no evasion above the accuracy, while 100 against 0 leaves all of it.
        for (int i = 0; i < 50; i++)
        {
            Assert.False(calc.CheckEvade(new AccData(1, 80), new EvaData(1, 80)));
            Assert.True(calc.CheckEvade(new AccData(1, 0), new EvaData(1, 100)));
        }
    }

    // The blank character model every character loads (Resources/Character/_.prefab), as the camp's loader makes its figures.
    [Fact]
    public void AUnitModelShowsItsMoveStateOnItsAnimator()
    {
        Transform cha = CharacterManager.Instance.CharacterLoader("CHA_Vampire1");
        AnimObj obj = AnimObj.Creat(cha, cha.GetChild(0).GetComponent<Animator>());
        Assert.False(obj.isMoving);
        obj.PlayingMoveAnim(true, true);
        Assert.True(obj.isMoving);
        Assert.Equal(Hash.anim_move2, obj.CurrentAnimationStateHash());
        obj.PlayingMoveAnim(false);
        Assert.False(obj.isMoving);
    }
}
