using System.Collections.Generic;
using UnityEngine.Purchasing;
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

    // A store client the way PurchaseProc drives abPurchaseIap, without the game's tables and server.
    class Iap : abPurchaseIap, IStoreListener
    {
        public bool paid;
        public PurchaseFailureReason? failed;

        public override void init()
        {
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            builder.AddProduct("gem_100", ProductType.Consumable, new IDs { { "gem.100", GooglePlay.Name } });
            UnityPurchasing.Initialize(this, builder);
        }

        public override void buy(string inProductId) { m_StoreController.InitiatePurchase(m_StoreController.products.WithID(inProductId)); }

        public override PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) { paid = true; return PurchaseProcessingResult.Complete; }

        void IStoreListener.OnPurchaseFailed(Product i, PurchaseFailureReason p) { failed = p; OnPurchaseFailed(i, p); }
    }

    [Fact]
    public void APurchaseThroughAbPurchaseIapEndsUnpaid()
    {
        var iap = new Iap();
        Assert.False(iap.IsInitialized());
        iap.init();
        Assert.True(iap.IsInitialized());
        Assert.Equal(string.Empty, iap.getItemPrice("unknown"));

        iap.buy("gem_100");

        Assert.False(iap.paid);
        Assert.Equal(PurchaseFailureReason.UserCancelled, iap.failed);
    }

    [Fact]
    public void FirebaseAnalyticsConnectLogsTheLoginEventWithGoldAndGem()
    {
        var logs = new List<string>();
        UnityEngine.Application.LogCallback onLog = (text, stack, type) => logs.Add(text);
        UnityEngine.Application.logMessageReceived += onLog;
        try { FirebaseAnalytics.Connect("u1", 50, 7); }
        finally { UnityEngine.Application.logMessageReceived -= onLog; }

        Assert.Contains(logs, l => l.Contains("event login") && l.Contains("user=u1") && l.Contains("user_gold=50") && l.Contains("user_gem=7"));
    }
}
