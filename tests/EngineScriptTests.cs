using UnityEngine;
using Xunit;

// The graphics scripts that need only the engine, run by the engine stand-in's frame loop.
public class EngineScriptTests
{
    public EngineScriptTests() { PlayerLoop.Reset(); }

    static T Spawn<T>(System.Action<T> setup) where T : MonoBehaviour
    {
        var go = new GameObject(typeof(T).Name);
        // The object stays inactive while its component is added and set up, so the setup's values
        // are in place when it activates.
        go.SetActive(false);
        T script = go.AddComponent<T>();
        setup(script);
        go.SetActive(true);
        return script;
    }

    [Fact]
    public void RotationAxisTurnsItsTransformBySpeedEachSecond()
    {
        var r = Spawn<RotationAxis>(s => { s.axisY = true; s.speed = 90; });
        // Ten frames of 0.1 s make one second, so speed 90 turns it 90 degrees about Y.
        PlayerLoop.Run(10, 0.1f);
        Assert.Equal(90f, r.transform.localEulerAngles.y, 2);
    }

    [Fact]
    public void MoveTargetPosWaitsItsDelayThenMovesToTheTarget()
    {
        var m = Spawn<MoveTargetPos>(s => { s.targetPos = new Vector3(10, 0, 0); s.delay = 0.5f; s.speed = 8; s.playAutomatically = true; });
        // At 0.4 s it is still inside the 0.5 s delay.
        PlayerLoop.Run(4, 0.1f);
        Assert.Equal(Vector3.zero, m.transform.localPosition);
        // At 1.0 s it has moved for 0.5 s at speed 8, about 4 units.
        PlayerLoop.Run(6, 0.1f);
        Assert.InRange(m.transform.localPosition.x, 3f, 5f);
        // By 2.5 s it has gone the full 10 units.
        PlayerLoop.Run(15, 0.1f);
        Assert.Equal(new Vector3(10, 0, 0), m.transform.localPosition);

        m.MoveOn(false);
        PlayerLoop.Run(30, 0.1f);
        Assert.Equal(Vector3.zero, m.transform.localPosition);
    }

    [Fact]
    public void DragonShootsWhenItsQueuedAttackClipStarts()
    {
        var bullet = new GameObject("bullet");
        new GameObject("spark", typeof(ParticleSystem)).transform.SetParent(bullet.transform);
        var fire = new GameObject("fire");
        fire.transform.position = new Vector3(1, 2, 3);
        var d = Spawn<Dragon>(s => { s.gameObject.AddComponent<Animation>(); s.bullet = bullet.transform; s.d_fire = fire.transform; });

        Assert.False(bullet.activeSelf);
        PlayerLoop.Run(20, 0.1f);   // "Attack" at speed 0.4 lasts 2.5 s
        Assert.False(bullet.activeSelf);
        // At 3.0 s the bullet is active and placed at the fire point.
        PlayerLoop.Run(10, 0.1f);
        Assert.True(bullet.activeSelf);
        Assert.True(bullet.transform.GetChild(0).GetComponent<ParticleSystem>().isPlaying);
        Assert.Equal(fire.transform.position, bullet.transform.position);
    }
}
