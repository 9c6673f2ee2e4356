using UnityEngine;
using Xunit;

// The UI scripts that need only NGUI, run through the NGUI stand-in and the engine's frame loop.
public class NguiUiTests
{
    public NguiUiTests() { PlayerLoop.Reset(); }

    static GameObject Child(GameObject parent, string name, params System.Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.SetParent(parent.transform);
        return go;
    }

    // A tab bar as the screens build it: each tab a button holding its label first, then "icon" and "bg".
    static UI_Tabs MakeTabs(int count)
    {
        var root = new GameObject("tabs");
        root.SetActive(false);
        for (int i = 0; i < count; i++)
        {
            GameObject tab = Child(root, "tab" + i, typeof(UIButton));
            Child(tab, "txt", typeof(UILabel));
            Child(tab, "icon", typeof(UISprite));
            Child(tab, "bg", typeof(UISprite));
        }
        UI_Tabs tabs = root.AddComponent<UI_Tabs>();
        root.SetActive(true);
        return tabs;
    }

    static Color LabelColor(UI_Tabs tabs, int i) => tabs.transform.GetChild(i).GetChild(0).GetComponent<UILabel>().color;
    static Color SpriteColor(UI_Tabs tabs, int i, string name) => tabs.transform.GetChild(i).Find(name).GetComponent<UISprite>().color;

    [Fact]
    public void ClickingATabSelectsItRunsOnClickAndMovesThePairAlong()
    {
        UI_Tabs tabs = MakeTabs(3), pair = MakeTabs(3);
        tabs.pair = pair;
        int clicks = 0;
        tabs.onClick = new EventDelegate(() => clicks++);
        Assert.Equal(Color.black, LabelColor(tabs, 0));

        tabs.transform.GetChild(2).gameObject.SendMessage("OnClick");

        Assert.Equal(1, clicks);
        Assert.Null(UIButton.current);
        for (int i = 0; i < 3; i++)
            foreach (UI_Tabs t in new[] { tabs, pair })
            {
                Assert.Equal(i == 2 ? Color.black : Color.white, LabelColor(t, i));
                Assert.Equal(i == 2 ? Color.black : Color.white, SpriteColor(t, i, "icon"));
                Assert.Equal(i == 2 ? Color.white : Color.clear, SpriteColor(t, i, "bg"));
            }
    }

    [Fact]
    public void ADisabledTabShowsRedEvenWhenSelected()
    {
        UI_Tabs tabs = MakeTabs(2);
        tabs.SetDisableIndex(1);
        tabs.SetIndex_NoExecute(1);
        Assert.Equal(Color.red, LabelColor(tabs, 1));
        Assert.Equal(Color.clear, SpriteColor(tabs, 1, "bg"));
        Assert.Equal(Color.white, LabelColor(tabs, 0));
    }

    [Fact]
    public void TweenSpriteShrinksItsSpriteToSizeThenBlinks()
    {
        var go = new GameObject("mark");
        go.SetActive(false);
        var sprite = go.AddComponent<UISprite>();
        sprite.SetDimensions(100, 50);
        var tween = go.AddComponent<TweenSprite>();
        tween.speed = 1000; tween.startScaleRatio = 3; tween.blickTime = 1;
        go.SetActive(true);
        Assert.Equal(300, sprite.width);

        PlayerLoop.Frame(0.1f);
        Assert.InRange(sprite.width, 200, 220);
        PlayerLoop.Run(2, 0.1f);
        Assert.Equal((100, 50), (sprite.width, sprite.height));
        Assert.Equal(1f, sprite.alpha);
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
        real.gameObject.SetActive(false);
        real.realTime = true; real.speed = 2;
        real.gameObject.SetActive(true);
        Time.timeScale = 0;

        PlayerLoop.Run(4, 0.1f);
        Assert.Equal(Vector3.zero, game.transform.localScale);
        Assert.InRange(real.transform.localScale.x, 0.35f, 0.85f);
        PlayerLoop.Run(10, 0.1f);
        Assert.Equal(Vector3.one, real.transform.localScale);
    }

    [Fact]
    public void SpeechSimpleShowsItsTextAndHidesAfterFiveSeconds()
    {
        var speech = new GameObject("speech", typeof(UIFollowTarget));
        speech.SetActive(false);
        GameObject context = Child(speech, "context");
        Child(context, "portrait", typeof(UISprite));
        Child(context, "txt_name", typeof(UILabel));
        Child(context, "txt_speech", typeof(UILabel));
        var script = speech.AddComponent<UI_SpeechSimple>();
        var npc = new GameObject("npc");
        npc.transform.position = new Vector3(3, 4, 0);
        bool closed = false;

        script.ShowSpeechOn(npc.transform, "face_01", "Hello", "Anna", () => closed = true);
        PlayerLoop.Frame();

        Assert.True(speech.activeSelf);
        Assert.Equal("face_01", context.transform.Find("portrait").GetComponent<UISprite>().spriteName);
        Assert.Equal("Anna", context.transform.Find("txt_name").GetComponent<UILabel>().text);
        Assert.Equal("Hello", context.transform.Find("txt_speech").GetComponent<UILabel>().text);
        PlayerLoop.Run(40, 0.1f);
        Assert.False(closed);
        PlayerLoop.Run(15, 0.1f);
        Assert.False(speech.activeSelf);
        Assert.True(closed);
    }
}
