/*
 * Tests three NGUI widgets by stepping PlayerLoop frames with fixed time steps: TweenSprite
 * shrinking and then blinking, ScaleTween_UI running on real time while Time.timeScale is 0, and
 * UI_SpeechSimple showing its text and closing. The constructor resets PlayerLoop before each
 * test.
 */
using UnityEngine;
using Xunit;

// The UI scripts that need only NGUI, run through the NGUI stand-in and the engine's frame loop.
public class NguiUiTests
{
    public NguiUiTests() { PlayerLoop.Reset(); }

    [Fact]
    public void TweenSpriteShrinksItsSpriteToSizeThenBlinks()
    {
        var go = new GameObject("mark");
        // The object stays inactive while the tween's fields are set, so activation starts the
        // tween with them; at activation the width is 100 × startScaleRatio 3 = 300.
        go.SetActive(false);
        var sprite = go.AddComponent<UISprite>();
        sprite.SetDimensions(100, 50);
        var tween = go.AddComponent<TweenSprite>();
        tween.speed = 1000; tween.startScaleRatio = 3; tween.blickTime = 1;
        go.SetActive(true);
        Assert.Equal(300, sprite.width);

        PlayerLoop.Frame(0.1f);
        // One 0.1 s frame at speed 1000 takes the width from 300 to about 200; two more frames
        // bring it to its set size.
        Assert.InRange(sprite.width, 200, 220);
        PlayerLoop.Run(2, 0.1f);
        Assert.Equal((100, 50), (sprite.width, sprite.height));
        Assert.Equal(1f, sprite.alpha);
        // After the shrink, blickTime 1 hides the sprite on the next frame and shows it again
        // within four more 0.1 s frames.
        PlayerLoop.Frame(0.1f);
        Assert.Equal(0f, sprite.alpha);
        PlayerLoop.Run(4, 0.1f);
        Assert.Equal(1f, sprite.alpha);
    }

    [Fact]
    public void ScaleTweenUiOnRealTimeGrowsWhileTheGameIsPaused()
    {
        var real = new GameObject("real").AddComponent<ScaleTween_UI>();
        var game = new GameObject("game").AddComponent<ScaleTween_UI>();
        // Only the real-time tween is deactivated and reactivated around its settings; the other
        // keeps its defaults and so runs on game time.
        real.gameObject.SetActive(false);
        real.realTime = true; real.speed = 2;
        real.gameObject.SetActive(true);
        Time.timeScale = 0;

        // With timeScale 0 the game-time tween stays at zero scale, while the real-time one at
        // speed 2 reaches between 0.35 and 0.85 in 0.4 s and settles at one after ten more frames.
        PlayerLoop.Run(4, 0.1f);
        Assert.Equal(Vector3.zero, game.transform.localScale);
        Assert.InRange(real.transform.localScale.x, 0.35f, 0.85f);
        PlayerLoop.Run(10, 0.1f);
        Assert.Equal(Vector3.one, real.transform.localScale);
    }

    // The speech bubble as UI_Control opens it over a speaker (a market's NPC): its prefab under the UI root.
    [Fact]
    public void SpeechSimpleShowsItsTextAndHidesAfterFiveSeconds()
    {
        Transform speech = UIRefreshManager.Instance.ResourcesLoadGUI(new GameObject("UI Root"), "UI/set_speech_simple");
        Transform context = speech.Find("context");
        var npc = new GameObject("npc");
        npc.transform.position = new Vector3(3, 4, 0);
        bool closed = false;

        speech.GetComponent<UI_SpeechSimple>().ShowSpeechOn(npc.transform, "face_01", "Hello", "Anna", () => closed = true);
        PlayerLoop.Frame();

        Assert.True(speech.gameObject.activeSelf);
        Assert.Equal("face_01", context.Find("portrait").GetComponent<UISprite>().spriteName);
        Assert.Equal("Anna", context.Find("txt_name").GetComponent<UILabel>().text);
        Assert.Equal("Hello", context.Find("txt_speech").GetComponent<UILabel>().text);
        // Forty 0.1 s frames (4 s) leave the bubble open; fifteen more take it past five seconds,
        // so it hides and runs the close callback.
        PlayerLoop.Run(40, 0.1f);
        Assert.False(closed);
        PlayerLoop.Run(15, 0.1f);
        Assert.False(speech.gameObject.activeSelf);
        Assert.True(closed);
    }
}
