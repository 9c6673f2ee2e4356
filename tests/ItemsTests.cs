using System.Collections.Generic;
using System.Linq;
using GameAsset;
using HFramework.Net;
using UnityEngine;
using VGameData;
using VNetwork;
using Xunit;

// Issue 15: the party bag from the lobby's bag button, its item popups, equipping, moving, using, selling, extending and
// crafting, each answered by the stand-in server from the user's state.
public class ItemsTests : System.IDisposable
{
    readonly GameRun run = new GameRun();
    public void Dispose() { run.Dispose(); }

    [Fact]
    public void EquippingMovesTheItemFromTheBagOntoTheUnitAndRaisesItsAttack()
    {
        ItemsRun.ToLobby(run);
        ItemsRun.Gain(defRewardType.EQUIP, "SWORD_5_1", "SWORD_1_1");
        VPlayerUnit main = VPlayerManager.Instance.m_UnitList.Single();
        int attack = main.GetATK(), strength = main.GetSTR();
        ItemsRun.OpenBag();

        GameRun.Tap(ItemsRun.Slot(0));                 // the level-5 sword first (the bag sorts by level): no unit can wear it
        Assert.True(GameRun.Find("txt_empty").gameObject.activeInHierarchy);
        GameRun.Tap("bt_close");

        GameRun.Tap(ItemsRun.Slot(1));                 // the level-1 sword, onto the main character
        GameRun.Tap("bt_select");
        GameRun.RunUntil(() => main.m_Equip.GetItem(0).IsValid(), "the sword worn");

        VGEquipInfo sword = main.m_Equip.GetItem(0);
        Assert.Equal("SWORD_1_1", sword.m_Asset._strID);
        Assert.DoesNotContain(sword, VEquipManager.Instance.m_inven_Bag);
        Assert.Equal(strength + sword.m_Data.m_STR, main.GetSTR());
        Assert.True(main.GetATK() >= attack + sword.m_Data.m_ATK);

        UserRun.StartAgain(run);                        // the server keeps it worn
        Assert.Equal(sword.GetUniqID(), VPlayerManager.Instance.m_UnitList.Single().m_Equip.GetItem(0).GetUniqID());
    }
}

/// <summary>The lobby past the story, the party bag opened by its button, the user's gains.</summary>
static class ItemsRun
{
    /// <summary>A new user's lobby once the story's first chapters are behind it (as the nickname screen's skip leaves
    /// it: scenario 3, the story past chapter 2): the lobby's side menu is up.</summary>
    public static void ToLobby(GameRun run)
    {
        run.ToLobbyWithUser();
        VUserManager.Instance.m_userInfo.m_Data.m_scenarioID = 3;
        List<T_Story_Trigger_Table> chapter2 = AssetManager.Instance.story_trigger.FindAll(m => m._chapter_index == 2);
        VUserManager.Instance.CurrentScenarioID = chapter2[chapter2.Count - 1].ID + 1;
        GameManager.Instance.MoveScene("Camp");
        GameRun.RunUntil(() => GameObject.FindWithTag("uiRoot") != null && GameRun.Find("bt_bag") != null, "the lobby's bag button");
        CommonPopupManager.Instance.IsClose();
    }

    /// <summary>The user gains what is named (a reward the server gives, 1400), one of each.</summary>
    public static void Gain(int rewardType, params string[] assets)
    {
        CUserRewardPacket packet = new CUserRewardPacket();
        foreach (string asset in assets) packet.AddReward(rewardType, asset, 1, 0, string.Empty);
        NetPackage done = null;
        VRewardManager.Instance.SendRequest(packet, p => done = p, p => done = p, 0);
        GameRun.RunUntil(() => done != null, "the gain");
        Assert.Equal(0, done.ErrorCode);
    }

    public static void OpenBag()
    {
        GameRun.Tap("bt_bag");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.PartyBag), "the bag open");
    }

    /// <summary>The bag's slot of that index.</summary>
    public static Transform Slot(int index) => GameRun.Find("set_items").GetChild(index);
}
