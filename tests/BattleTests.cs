using UnityEngine;
using VGameData;
using Xunit;

// The rules the battle rests on: tile distances, the damage of a blow, the stat packs, a unit's animation state.
public class BattleTests
{
    public BattleTests() { PlayerLoop.Reset(); }

    [Fact]
    public void TileDistanceCountsStepsAndRangeCountsDiagonalsAsOne()
    {
        var a = new IntVector2(1, 1);
        var b = new IntVector2(3, 2);
        Assert.Equal(3, IntVector2.Distance(a, b));
        Assert.Equal(2, IntVector2.DistanceCross(a, b));
        Assert.True(new IntVector2(0, 0) == IntVector2.zero());
        Assert.Contains(new IntVector2(3, 2), new System.Collections.Generic.List<IntVector2> { new IntVector2(3, 2) });
    }

    static VUnitAttackData Attack(int atk, float crit = 0, float critDmg = 150) =>
        new VUnitAttackData { m_unitID = 1, m_atkValue = atk, m_critical = crit, m_criticalDamage = critDmg };

    static VUnitDefenceData Defence(int def, float dec = 0) =>
        new VUnitDefenceData { m_unitID = 2, m_defValue = def, m_decDmgRate = dec };

    [Fact]
    public void ABlowDealsTheAttackLessTheDefenceLessTheDecrease()
    {
        var calc = new VDamageCalc();
        VDamageData d = calc.Create(Attack(100), Defence(30, 50));
        Assert.Equal(70f, d.realDamage);
        Assert.Equal(35, d.resultDamage);
        Assert.False(d.isCritical);
        Assert.Equal(1, d.atkUnitID);
        Assert.Equal(2, d.defUnitID);

        Assert.Equal(1, calc.Create(Attack(10), Defence(50)).resultDamage);
    }

    [Fact]
    public void ACertainCriticalRaisesTheDamageByTheCriticalDamage()
    {
        VDamageData d = new VDamageCalc().Create(Attack(100, 100, 200), Defence(0));
        Assert.True(d.isCritical);
        Assert.Equal(200, d.resultDamage);
    }

    [Fact]
    public void ABlowMissesOnlyByTheEvasionAboveTheAccuracy()
    {
        var calc = new VDamageCalc();
        for (int i = 0; i < 50; i++)
        {
            Assert.False(calc.CheckEvade(new AccData(1, 80), new EvaData(1, 80)));
            Assert.True(calc.CheckEvade(new AccData(1, 0), new EvaData(1, 100)));
        }
    }

    [Fact]
    public void StatPacksAddByOptionNameByStatIdAndTogether()
    {
        var a = new CharacterBuffStatPack();
        a["MAX_HP"] += 50;
        a["NOT_A_STAT"] += 7;
        a.ApplyUnitStatID(1, 3);
        var b = new CharacterBuffStatPack { MAX_HP = 25, Norm_ATK = 4 };
        CharacterBuffStatPack sum = a + b;
        Assert.Equal(75f, sum.MAX_HP);
        Assert.Equal(3f, sum.STR);
        Assert.Equal(4f, sum.Norm_ATK);
        Assert.Equal(0f, a["NOT_A_STAT"]);
        Assert.Equal(50f, a.MAX_HP);
    }

    [Fact]
    public void AUnitModelShowsItsMoveStateOnItsAnimator()
    {
        var root = new GameObject("cha");
        var model = new GameObject("model");
        model.transform.SetParent(root.transform);
        var body = new GameObject("body");
        body.transform.SetParent(model.transform);
        body.AddComponent<SkinnedMeshRenderer>();
        Animator anim = model.AddComponent<Animator>();

        AnimObj obj = AnimObj.Creat(root.transform, anim);
        Assert.False(obj.isMoving);
        obj.PlayingMoveAnim(true, true);
        Assert.True(obj.isMoving);
        Assert.Equal(Hash.anim_move2, obj.CurrentAnimationStateHash());
        obj.PlayingMoveAnim(false);
        Assert.False(obj.isMoving);
        Assert.Equal("cha", obj.name);
    }

    static Cam_Move MainCamera()
    {
        var go = new GameObject("Main Camera");
        go.tag = "MainCamera";
        go.AddComponent<Camera>();
        Cam_Move cam = go.AddComponent<Cam_Move>();
        cam.transform.position = cam.offset;    // at rest on its (empty) target: only a shake moves it
        return cam;
    }

    static float MaxShake(Cam_Move _cam, int _frames)
    {
        float max = 0f;
        for (int i = 0; i < _frames; i++)
        {
            PlayerLoop.Frame(0.05f);
            max = Mathf.Max(max, (_cam.transform.position - _cam.offset).magnitude);
        }
        return max;
    }

    [Fact]
    public void TheMirageSkillShakesTheMainCameraAsItsImagesStrike()
    {
        Cam_Move cam = MainCamera();
        Assert.Equal(0f, MaxShake(cam, 10));

        var root = new GameObject("mirage_fx");
        root.SetActive(false);
        var image = new GameObject("image");
        image.transform.SetParent(root.transform);
        new GameObject("body").transform.SetParent(image.transform);
        var trail = new GameObject("trail");
        trail.transform.SetParent(image.transform);
        trail.AddComponent<TrailRenderer>();
        root.AddComponent<Mirage>();
        root.SetActive(true);

        Assert.True(MaxShake(cam, 30) > 0f);
    }
}

