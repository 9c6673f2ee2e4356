using System.Collections.Generic;
using UTNotifications;
using Xunit;

// The platform code on the SDK stand-ins (stubs/Platform).
public class PlatformTests
{
    [Fact]
    public void JsonUtilsButtonsRoundTripThroughJsonText()
    {
        var buttons = new List<Button>
        {
            new Button("Open \"shop\"", new Dictionary<string, string> { { "id", "7" }, { "path", "a\\b\nc" } }),
            new Button("Later"),
        };

        JSONNode back = JSONNode.Parse(JsonUtils.ToJson(buttons).ToString());

        Assert.Equal(2, back.Count);
        Assert.Equal("Open \"shop\"", back[0]["title"].Value);
        Assert.Equal("7", back[0]["userData"]["id"].Value);
        Assert.Equal("a\\b\nc", back[0]["userData"]["path"].Value);
        Assert.Equal("Later", back[1]["title"].Value);
        Assert.Null(back[1]["userData"]);
    }

    [Fact]
    public void JsonUtilsWritesNothingForNoButtonsOrNoUserData()
    {
        Assert.Null(JsonUtils.ToJson(new List<Button>()));
        Assert.Null(JsonUtils.ToJson(new Dictionary<string, string>()));
    }
}
