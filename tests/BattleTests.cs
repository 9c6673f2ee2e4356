using UnityEngine;
using VGameData;
using Xunit;

// The rules the battle rests on: the damage of a blow (critical, evasion), a unit's animation state.
public class BattleTests
{
    public BattleTests() { PlayerLoop.Reset(); }

    static VUnitAttackData Attack(int atk, float crit = 0, float critDmg = 150) =>
        new VUnitAttackData { m_unitID = 1, m_atkValue = atk, m_critical = crit, m_criticalDamage = critDmg };

    static VUnitDefenceData Defence(int def, float dec = 0) =>
        new VUnitDefenceData { m_unitID = 2, m_defValue = def, m_decDmgRate = dec };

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

