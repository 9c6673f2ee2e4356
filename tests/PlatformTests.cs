using System.Collections.Generic;
using UTNotifications;
using Xunit;

// The platform code on the SDK stand-ins (stubs/Platform).
public class PlatformTests
{
    [Fact]
    public void JsonUtilsWritesNothingForNoButtonsOrNoUserData()
    {
        Assert.Null(JsonUtils.ToJson(new List<Button>()));
        Assert.Null(JsonUtils.ToJson(new Dictionary<string, string>()));
    }
}
