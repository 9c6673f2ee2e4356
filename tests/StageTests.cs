using System;
using System.Collections.Generic;
using System.Linq;
using Assets.script.Turn;
using GameAsset;
using HFramework;
using UnityEngine;
using HFramework.Net;
using VGameData;
using Xunit;

// The adventure's first field from the lobby as the player plays it: the World's area, the stage with the party of the
// user's deck and the field's monsters, a battle fought by taps on the tiles and the skill button, its reward.
public class StageTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test and disposes it after, so each test has its own
    /// run.
    /// </summary>
    readonly GameRun run = new GameRun();
    public void Dispose() { run.Dispose(); }

    // The World's first area (a locked one refused: its warning), the guide's way in, the field's battle: the party's
    // blows until the monsters met are dead, their reward (gold, experience) as the server gives it.
    [Fact]
    public void TheFirstFieldsBattleIsFoughtByTapsAndItsRewardReachesTheUser()
    {
        run.ToLobbyWithUser();
        StageRun.OpenWorld();
        StageRun.EnterArea(1);
        Assert.Equal("warning_not_open_stage", CommonPopupManager.Instance.CurrentPopup.message);
        StageRun.EnterFirstField();
        VPlayerUnit main = VPlayerManager.Instance.m_UnitList[0];
        int gold = VUserManager.Instance.GetGold();

        StageRun.MeetNearestMonster();
        // The monsters are taken as the battle starts, because the dead leave the battle's list;
        // read after the battle, the list would miss them.
        List<Character> foes = StageRun.Foes();
        StageRun.FightToTheEnd();

        Assert.True(main.GetHP() > 0);
        Assert.True(foes.TrueForAll(f => !f.IsLive), "the monsters met dead");
        Assert.True(VUserManager.Instance.GetGold() > gold, "the battle's gold");
        Assert.True(main.m_Data.m_exp > 0, "the battle's experience");
    }

    // A returning player's second area (the first cleared, the main at its need level 2; the third still locked: its
    // warning): its field loads with the monsters of its own boxes (T_Field_Info's monster and boss box of zone 2) standing.
    [Fact]
    public void TheSecondAreasFieldHasItsOwnMonsters()
    {
        run.ToLobbyWithUser().StartAgain(server => { server.ClearZones(1, 0); server.Set("Main", "Level", 2); });
        StageRun.OpenWorld();
        // Area indices count from 0: 2 is the third area, which is refused; 1 is the second.
        StageRun.EnterArea(2);
        Assert.Equal("warning_not_open_stage", CommonPopupManager.Instance.CurrentPopup.message);
        StageRun.EnterArea(1);
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Popup_newbieGuide), "the guide");
        GameRun.Tap("bt_goStage");
        StageRun.Loaded();

        T_Field_Info field = VFieldManager.Instance.GetFieldInfo().m_AssetField;
        Assert.Equal(2, field._zone);
        // The set holds the monster box's monster IDs and the boss box's boss IDs. Duplicates do
        // no harm, as only Contains is used.
        List<int> boxes = AssetManager.Instance.monster_Box.FindAll(m => m._str_ID == field._monster_box_ID).ConvertAll(m => m._monster_ID)
            .Concat(AssetManager.Instance.boss_Box.FindAll(m => m._str_ID == field._boss_box_ID).ConvertAll(m => m._boss_ID)).ToList();
        CharacterContainer.Instance.LoopEnemy(c => Assert.True(c.IsLive && boxes.Contains(c.GetFieldUnitData().GetAssetID()), "a monster of the field's boxes"));

        // Started again in the camp with a fallen unit in the party after the main and an empty slot (a unit taken out: the
        // lobby's own check of the slots lets it by to the World): the World's area refuses the stage (error_hasDeadMember).
        long fallen = 0;
        // fallen is set inside the lambda, so it holds the unit's ID only once StartAgain has run
        // it. The next restart reuses it.
        run.StartAgain(server =>
        {
            server.Set("Info", "SceneType", (int)eSceneType.Camp);
            // Give returns the new unit's unique ID.
            fallen = server.Give(defRewardType.CHARACTER_1, "100002");
            server.Set(fallen, "HumanType", (int)VPlayerUnit.ORDER.DEAD, "Hp", 0);
            server.InTheParty(fallen, 2);
        });
        StageRun.OpenWorld();
        StageRun.EnterArea(1);   // the second again (the World's list starts at it, the last entered)
        // A fixed count of frames is run rather than RunUntil, because the guide's absence is
        // checked as well.
        GameRun.RunFrames(5);
        // With the null-conditional, no popup makes the message null and the assertion fails
        // instead of throwing.
        Assert.Equal("error_hasDeadMember", CommonPopupManager.Instance.CurrentPopup?.message);
        Assert.False(GameRun.IsOpen(eGUISetID.Popup_newbieGuide));
        Assert.Equal("Camp", GameManager.Instance.nextSceneName);

        // The unit counted alive again but at no HP: the stage's start, answered, refuses it (error_partyMemberDead) before
        // the stage is entered.
        run.StartAgain(server => server.Set(fallen, "HumanType", (int)VPlayerUnit.ORDER.NORMAL));
        StageRun.OpenWorld();
        StageRun.EnterArea(1);
        GameRun.Answer();   // the field in progress given up (RemovePortal)
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Popup_newbieGuide), "the guide");
        GameRun.Tap("bt_goStage");
        GameRun.RunUntil(() => CommonPopupManager.Instance.CurrentPopup != null, "the stage's start answered");
        Assert.Equal("error_partyMemberDead", CommonPopupManager.Instance.CurrentPopup.message);
        Assert.Equal("Camp", GameManager.Instance.nextSceneName);
    }

    // A monster killed by an overkill (one blow of 1.5 times its max HP, OVER_KILL_FACTOR_MONSTER) gives its overkill reward
    // beside its plain drop: a returning player's main of great strength fells each monster of the first field (80 HP; gold
    // 10, and an overkill's gold 20 at permil 1000) with one blow, and the battle's gold is 30 a monster.
    [Fact]
    public void AMonsterKilledByAnOverkillGivesItsOverkillReward()
    {
        run.ToLobbyWithUser().StartAgain(server => server.Set("Main", "IncreaseSTR", 300));
        StageRun.OpenWorld();
        StageRun.EnterFirstField();
        int gold = VUserManager.Instance.GetGold();

        StageRun.MeetNearestMonster();
        List<Character> foes = StageRun.Foes();
        StageRun.FightToTheEnd();
        // This is 10 plain gold plus 20 overkill gold a monster. For example, three monsters met
        // give gold + 90. It relies on foes being read as the battle started.
        Assert.Equal(gold + 30 * foes.Count, VUserManager.Instance.GetGold());
    }

    // A returning player's main character with a learned skill (DAMAGE_ATK_DEF_DOWN: on the monster in sight): pressed
    // before the player has looked at a monster, it is refused (TargetNone: the game's message); once a finger has picked
    // a fresh monster (its attack tile touched, slid off onto the monster), it hits it, costs its MP and puts its debuff
    // on, which lowers its defence and goes with it. A fresh monster of the first field (80 HP) outlives the blow. On the
    // caster's next turn the skill waits its cool time (the game's message).
    [Fact]
    public void AnActiveSkillHitsItsTargetAndLowersItsDefenceAndWithNoTargetItIsRefused()
    {
        run.ToLobbyWithUser().StartAgain(server => server.Set("Info", "Skill_ID1", 311001));   // a returning player's skill learned
        GameRun.RunUntil(() => GameRun.Find("bt_Adventure") != null, "the lobby again");
        StageRun.OpenWorld();
        StageRun.EnterFirstField();
        StageRun.MeetNearestMonster();

        Character caster = StageRun.AllyTurn();
        GameRun.Find("bt_skill").SendMessage("OnPress", true);
        GameRun.RunFrames(2);
        Assert.Equal("tip_noTarget", GameRun.Find("set_msg(Clone)").GetChild(0).GetComponent<UILabel>().text);
        Assert.Null(StageRun.Stage.activeSkillContext);

        ActionTile beside;
        // Act returns whichever ally's turn comes next, so caster ends as the ally whose tiles
        // include a blow on a monster.
        while ((beside = caster.behaviourTile.Find(t => t.Type == ActionTile.TileType.Battle_Attack)) == null)
            caster = StageRun.Act(caster);   // no monster within a move and a blow yet: nearer
        Character foe = beside.Target[0];
        StageRun.Look(beside.tileIndex, foe._tileIndex);
        int hp = foe.GetHP(), mp = caster.GetMP(), def = foe.GetDefenceData(1, 1).m_defValue;
        // Only a monster at full HP makes the HP drop, the debuff and the defence drop the skill's
        // own.
        Assert.Equal(foe._maxHp, hp);
        UnityEngine.Random.InitState(46);   // the blow's critical roll (5%): a seed whose first hundred draws are above it
        GameRun.Find("bt_skill").SendMessage("OnPress", true);
        GameRun.RunUntil(() => foe.GetHP() < hp, "the skill's hit");
        Assert.True(caster.GetMP() < mp);
        Assert.True(foe.IsLive);
        // The debuff carries the same ID as the skill learned above.
        Assert.Contains(foe.BuffContainer, b => b.ID == 311001);
        Assert.True(foe.GetDefenceData(1, 1).m_defValue < def);

        Character next = StageRun.AllyTurn();   // the caster's next turn: its skill (_cool_time 3) waits
        // Other allies' turns are played until the caster's turn comes round again. A null means
        // the battle ended first, and Assert.Same then fails.
        while (next != null && next != caster)
            next = StageRun.Act(next);
        Assert.Same(caster, next);
        GameRun.Find("bt_skill").SendMessage("OnPress", true);
        GameRun.RunFrames(2);
        Assert.Equal("tip_skillCool", GameRun.Find("set_msg(Clone)").GetChild(0).GetComponent<UILabel>().text);
        Assert.Null(StageRun.Stage.activeSkillContext);

        StageRun.FightToTheEnd();
        CharacterContainer.Instance.LoopTotalAllies(c => Assert.Empty(c.BuffContainer));
        Assert.False(foe.IsLive);
        Assert.Empty(foe.BuffContainer);
    }

    // The field's exit: the party walks there (its battles on the way fought), the server moves the field to its next
    // floor (1309 MOVE) with the cleared floor's reward, one of its three boxes' (T_Field_Info 400001: ITEM_BOX_SC_ZONE_1,
    // EQUIP_BOX_LV_1, MATERIAL_BOX_SC_1; counted from the last answer before the exit: ITEM_BOX_STAGE_1, which monsters and
    // chests on the way give, shares items with them); its box opens and the stage loads the next floor.
    [Fact]
    public void TheExitLeadsToTheNextFloorWithTheFloorsReward()
    {
        run.ToLobbyWithUser();
        StageRun.OpenWorld();
        StageRun.EnterFirstField();
        Assert.Equal(1, VFieldManager.Instance.CurrentFieldIndex());
        var boxes = AssetManager.Instance.item_Box.FindAll(b => b._str_ID == "ITEM_BOX_SC_ZONE_1").ConvertAll(b => b._item_ID)
            .Concat(AssetManager.Instance.item_Equip_Box.FindAll(b => b._str_ID == "EQUIP_BOX_LV_1").ConvertAll(b => b._equip_ID))
            .Concat(AssetManager.Instance.item_Material_Box.FindAll(b => b._str_ID == "MATERIAL_BOX_SC_1").ConvertAll(b => b._item_ID)).ToHashSet();
        // Items and materials count by their stack counts; equipment counts one per bag entry.
        int Held() => VItemManager.Instance.m_itemList.Where(i => boxes.Contains(i.m_Data.m_assetID)).Sum(i => i.m_Data.m_count)
            + VMaterialManager.Instance.m_itemList.Where(i => boxes.Contains(i.m_Data.m_assetID)).Sum(i => i.m_Data.m_count)
            + VEquipManager.Instance.m_inven_Bag.Count(i => boxes.Contains(i.m_Data.m_assetID));
        int held = Held();

        // held is re-read only while nothing else is paying out: no reward popup, no battle and no
        // request in flight. Drops from monsters and chests on the way therefore never count as
        // the floor's reward. The lambda returns true once the reward popup is open.
        StageRun.WalkToExit(() =>
        {
            if (!GameRun.IsOpen(eGUISetID.Popup_FloorReward) && !StageRun.Stage.battleMode && Net.Instance.GetSendPackageCount() == 0)
                held = Held();
            return GameRun.IsOpen(eGUISetID.Popup_FloorReward);
        });
        // The floor's reward is exactly one more unit of one of the three boxes' assets than was
        // held just before the exit.
        Assert.Equal(held + 1, Held());
        // The steps wait in order: the box open, the next floor loaded, then the reward popup
        // closed.
        GameRun.RunUntil(() => GameRun.Find("set_reward")?.gameObject.activeInHierarchy == true, "the box open");
        GameRun.RunUntil(() => VFieldManager.Instance.CurrentFieldIndex() == 2 && GameObject.FindWithTag("Respawn")?.GetComponent<Respawn>().loadingDone == true,
            "the next floor", 20f);
        GameRun.RunUntil(() => !GameRun.IsOpen(eGUISetID.Popup_FloorReward), "the reward closed on the next floor");
    }

    // The last floor's exit ends the field (1309 RESULT): a returning player's field of one floor, gone back into through
    // the camp's portal, walked to its exit; the explorer's result shows it cleared, the zone's record counts the clear
    // and its cube, and the result's button takes the party back to the camp.
    [Fact]
    public void TheLastFloorsExitEndsTheFieldWithItsResult()
    {
        run.ToLobbyWithUser().StartAgain(server => server.LeaveFieldByThePortal(1));
        StageRun.EnterByThePortal();
        StageRun.Loaded();

        StageRun.WalkToExit(() => GameRun.IsOpen(eGUISetID.Popup_ExplorerResult));
        GameRun.RunUntil(() => GameRun.Find("bt_camp") != null, "the result's button");
        Assert.True(GameRun.Find("set_clear") != null && GameRun.Find("set_fail") == null, "cleared");
        Assert.Equal(1, VFieldRewardManager.Instance.GetClearCountByAID(490001));
        Assert.Equal(1, VFieldRewardManager.Instance.GetCubeCountByAID(490001));
        GameRun.Tap("bt_camp");
        GameRun.RunUntil(() => Application.loadedLevelName == "Camp" && GameRun.Find("bt_Adventure") != null, "back in the camp", 20f);
    }

    // A party that falls in a field ends it (1309 RESULT, failed): a returning player's party of one hired unit at 1 HP (the
    // main left out by the character list), its battle lost; the explorer's result shows the failure, the gold lost as it
    // reckons it (INIT_GOLD_SAVE 50 kept) is gone. Started again, the fallen unit is dead: the character list refuses it
    // back into the party (error_partyMemberDead).
    [Fact]
    public void APartyThatFallsEndsTheFieldWithItsResult()
    {
        long raven = 0;
        run.ToLobbyWithUser().StartAgain(server =>
        {
            raven = server.Give(defRewardType.CHARACTER_1, "100002");
            server.Set(raven, "Hp", 1);
        });
        CharRun.OpenCharacterList();
        // The main is taken out before the hired unit joins; bt_confirm then closes the list.
        CharRun.TapUnit(VPlayerManager.Instance.GetMainUnit().GetUniqID());
        GameRun.Tap("bt_join");   // out of the party
        CharRun.TapUnit(raven);
        GameRun.Tap("bt_join");
        GameRun.Tap("bt_confirm");
        GameRun.RunUntil(() => !GameRun.IsOpen(eGUISetID.CharacterSelect), "the list closed");
        StageRun.OpenWorld();
        StageRun.EnterFirstField();
        int gold = VUserManager.Instance.GetGold();

        StageRun.MeetNearestMonster();
        for (Character unit = StageRun.AllyTurn(); unit != null; )
            unit = StageRun.Act(unit);
        GameRun.RunUntil(() => GameRun.Find("bt_camp") != null, "the result's button", 20f);
        Assert.True(GameRun.Find("set_fail") != null && GameRun.Find("set_clear") == null, "failed");
        // The loss is half the gold with integer division, so odd gold keeps the extra one. For
        // example, 101 gold loses 50 and keeps 51.
        Assert.Equal(gold - gold / 2, VUserManager.Instance.GetGold());
        GameRun.Tap("bt_camp");
        GameRun.RunUntil(() => Application.loadedLevelName == "Camp" && GameRun.Find("bt_Adventure") != null, "back in the camp", 20f);

        run.StartAgain();
        CharRun.OpenCharacterList();
        CharRun.TapUnit(raven);
        // The restart left the fallen unit in the party, so this first tap takes it out.
        GameRun.Tap("bt_join");   // out of the party, and back: refused
        CharRun.TapUnit(raven);
        GameRun.Tap("bt_join");
        Assert.Equal("error_partyMemberDead", CommonPopupManager.Instance.CurrentPopup.message);
    }

    // The field's map objects are the server's (1209's ObjectInfo) and one picked up gives its row's reward (1400 ReqType 2): a
    // returning player's field gone back into through the portal with an item chest and a gem stone (T_Field_Map_Object 403005:
    // ITEM_BOX_STAGE_1; 403004: 5 gems; no monster drops gems) and a bag full of potions (its first level's 20 slots). The
    // party walks to the chest: refused, the bag full (error_invenFull), it stands; to the stone: 5 gems.
    [Fact]
    public void AMapObjectPickedUpGivesItsReward()
    {
        run.ToLobbyWithUser().StartAgain(server =>
        {
            server.Give(defRewardType.ITEM, "HP_POTION_1", 20);
            server.Set("Main", "IncreaseSTR", 300);   // each monster on the way felled with a blow
            server.LeaveFieldByThePortal(1, 403005, 403004);
        });
        StageRun.EnterByThePortal();
        StageRun.Loaded();
        Respawn field = GameObject.FindWithTag("Respawn").GetComponent<Respawn>();
        objStat_special chest = field.GetSpecialObj().Find(o => o._id == 403005), stone = field.GetSpecialObj().Find(o => o._id == 403004);

        StageRun.WalkToObject(chest, () => CommonPopupManager.Instance.CurrentPopup?.message == "error_invenFull");
        // The refused chest stays in the field's objects.
        Assert.Contains(chest, field.GetSpecialObj());
        GameRun.RunUntil(() => CommonPopupManager.Instance.CurrentPopup == null, "the message gone");
        // Gems are read after the chest. No monster on the way drops gems, so the 5 gained are the
        // stone's.
        int gem = VUserManager.Instance.GetGem();
        StageRun.WalkToObject(stone, () => VUserManager.Instance.GetGem() != gem);
        Assert.Equal(gem + 5, VUserManager.Instance.GetGem());
    }

    // The areas past the second have their own map objects (T_Field_Info's FIELD_MAP_OBJECT_BOX_2 to _19): a returning
    // player's field of the third area, gone back into through the portal, stands as many objects as its first floor's row
    // names, each of its box.
    [Fact]
    public void TheThirdAreasFieldHasItsMapObjects()
    {
        run.ToLobbyWithUser().StartAgain(server => server.LeaveFieldByThePortal(3));
        StageRun.EnterByThePortal();
        StageRun.Loaded();

        T_Field_Info field = VFieldManager.Instance.GetFieldInfo().m_AssetField;
        Assert.Equal("FIELD_MAP_OBJECT_BOX_2", field._map_object_box_ID);
        List<int> box = AssetManager.Instance.map_ObjectBox.FindAll(m => m._str_ID == field._map_object_box_ID).ConvertAll(m => m._map_object_ID);
        List<objStat_special> objects = GameObject.FindWithTag("Respawn").GetComponent<Respawn>().GetSpecialObj();
        // InRange includes both bounds.
        Assert.InRange(objects.Count, field._map_object_min, field._map_object_max);
        Assert.All(objects, o => Assert.Contains(o._id, box));
    }

    // The minimap's button opens the field's whole map: the minimap's drawing on it, the party's point where the party stands.
    [Fact]
    public void TheMinimapsButtonOpensTheFieldsMapWithThePartyOnIt()
    {
        run.ToLobbyWithUser();
        StageRun.OpenWorld();
        StageRun.EnterFirstField();
        Character lead = CharacterContainer.Instance.GetAlly(0);
        // The start is the world origin. A map point left at zero would match a party still
        // standing there, so the party is moved off it first.
        StageRun.Tap(new IntVector2(lead._tileIndex.x + 2, lead._tileIndex.y));   // a few steps off the start, the origin
        GameRun.RunUntil(() => !lead._moveOn && lead.position == lead._targetPos, "the party's walk");
        Transform miniMap = GameRun.Find("set_miniMap(Clone)");
        GameRun.Tap(miniMap.Find("bt"));
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Map), "the map");
        UI_Map map = GameObject.FindObjectOfType<UI_Map>();
        Assert.Same(UIRefreshManager.Instance.GetMiniMapTex(), map.img.GetComponent<MeshRenderer>().material.mainTexture);
        Assert.NotNull(map.img.GetComponent<MeshRenderer>().material.mainTexture);
        Vector3 at = lead.position;
        Assert.NotEqual(Vector3.zero, at);
        // The world's x and z become the map's x and y, scaled by 8.4. For example, a party at
        // world (2, 0, 1) is drawn at (16.8, 8.4, 0).
        Assert.Equal(new Vector3(at.x, at.z, 0) * 8.4f, map.point.localPosition);
    }

    // The top menu's map button opens the field's floors (set_totalMap: UI_miniMap): the stage's name, a point a floor
    // sized by its stage, the current floor's mark on the first.
    [Fact]
    public void TheTopMenusMapShowsTheFieldsFloors()
    {
        run.ToLobbyWithUser();
        StageRun.OpenWorld();
        StageRun.EnterFirstField();
        GameRun.Tap(GameRun.Find("set_topMenu(Clone)").GetChild(2));
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.TotalMap), "the field's floors");
        Transform floors = GameRun.Find("set_totalMap(Clone)");
        Assert.Equal(VFieldManager.Instance.GetStageName(), floors.Find("txt_title").GetComponent<UILabel>().text);
        Transform curve = floors.GetChild(0);
        // Only active points count, one for each floor.
        Assert.Equal(VFieldManager.Instance.MaxStageCount, curve.Cast<Transform>().Count(p => p.gameObject.activeSelf));
        Assert.True(VFieldManager.Instance.MaxStageCount > 1);
        Assert.Equal(curve.GetChild(0).position, floors.Find("ef_current").position);
        Assert.Equal("btn_slider", curve.GetChild(0).GetChild(0).GetComponent<UISprite>().spriteName);   // not passed yet
        // Both bounds are included.
        Assert.InRange(curve.GetChild(0).GetChild(1).GetComponent<UISprite>().width, 40, 90);   // its size by its stage (or market)
    }

    // The side menu's torch: full as the field starts (its oil refused: error_oil_max); a battle burns some (the server's
    // reward lowers it by T_Field_Common's 25 to 75), its can of oil (250) fills it again and is used up.
    [Fact]
    public void TheTorchBurnsInBattleAndItsOilFillsItAgain()
    {
        run.ToLobbyWithUser().StartAgain(server => server.Give(defRewardType.ITEM, "TORCH_OIL"));
        StageRun.OpenWorld();
        StageRun.EnterFirstField();
        Transform torch = GameRun.Find("set_sideMenu(Clone)").GetChild(3);
        Assert.Equal("100.0%", torch.GetChild(0).GetComponent<UILabel>().text);
        GameRun.Tap(torch);
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Torch), "the torch");
        Assert.Equal("1", GameRun.Find("num_amount").GetComponent<UILabel>().text);
        GameRun.Tap("bt_use");
        Assert.Equal("error_oil_max", CommonPopupManager.Instance.CurrentPopup.message);
        // Frames between the two presses let the key be released, so the second press is seen.
        Input.PressKey(KeyCode.Escape);   // the back key: the message closed, then the torch
        GameRun.RunUntil(() => CommonPopupManager.Instance.CurrentPopup == null, "the message closed");
        GameRun.RunFrames(2);
        Input.PressKey(KeyCode.Escape);
        GameRun.RunUntil(() => !GameRun.IsOpen(eGUISetID.Torch), "the torch closed");
        GameRun.RunFrames(2);   // the key let go

        StageRun.MeetNearestMonster();
        StageRun.FightToTheEnd();
        int burnt = 1000 - VFieldManager.Instance.GetTorchLight();
        Assert.InRange(burnt, 25, 75);
        // The torch is out of 1000, so the rate is burnt / 10 percent. For example, 40 burnt shows
        // "96.0%".
        GameRun.RunUntil(() => torch.GetChild(0).GetComponent<UILabel>().text == (100 - burnt / 10f).ToString("n1") + "%", "the torch's rate");
        GameRun.Tap(torch);
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Torch), "the torch");
        GameRun.Tap("bt_use");
        GameRun.RunUntil(() => VFieldManager.Instance.GetTorchLight() == 1000, "the torch filled");
        Assert.Equal("100%", GameRun.Find("num_torch").GetComponent<UILabel>().text);
        Assert.Equal("0", GameRun.Find("num_amount").GetComponent<UILabel>().text);
    }

    // A tomb on the first field's ground (the game's obj_cemetry, T_Field_Info's 14 on its first floor): the party walks up to
    // one out of the monsters' reach and the player taps it; the leader breaks it on the way, the server takes one of the
    // floor's tombs and gives its reward (TOMB_001: 1 to 5 gold, or an HP recovery). Its spot walked onto again: nothing.
    [Fact]
    public void ATombBrokenOnTheWayGivesItsReward()
    {
        run.ToLobbyWithUser();
        StageRun.OpenWorld();
        StageRun.EnterFirstField();
        Assert.Equal(14, VFieldManager.Instance.TombCount);
        IntVector2 tomb = StageRun.WalkBesideTomb();
        Character lead = CharacterContainer.Instance.GetAlly(0);
        IntVector2 beside = lead._tileIndex;
        int gold = VUserManager.Instance.GetGold(), tombs = VFieldManager.Instance.TombCount;
        StageRun.Tap(tomb);
        GameRun.RunUntil(() => VFieldManager.Instance.TombCount == tombs - 1, "the tomb's reward");
        int reward = VUserManager.Instance.GetGold() - gold;
        // A reward of 0 gold is the HP recovery case.
        Assert.InRange(reward, 0, 5);

        StageRun.Tap(beside);   // a step back, and onto the broken tomb's spot again
        GameRun.RunUntil(() => lead._tileIndex == beside && !lead._moveOn && lead.position == lead._targetPos, "the step back");
        StageRun.Tap(tomb);
        GameRun.RunUntil(() => lead._tileIndex == tomb && !lead._moveOn && lead.position == lead._targetPos, "the step onto its spot");
        // Every request is waited out, so a second reward would have arrived before the counts are
        // checked.
        GameRun.RunUntil(() => Net.Instance.GetSendPackageCount() == 0, "the game's requests answered");
        Assert.Equal(tombs - 1, VFieldManager.Instance.TombCount);
        Assert.Equal(gold + reward, VUserManager.Instance.GetGold());
    }

    // The shortcut bar's auto battle, a returning player with one BAT_SCROLL on zone 1's market floor (left by the portal):
    // tapped, its question answered, the bat leads the party out of the market and its time runs on the next floor (90 s:
    // BAT_SCROLL's 60, half again for the main, a vampire by its human type); once it is out the scroll is used up (the
    // bar's count 0). Auto tapped again with none left: the game asks to buy more (error_shortBat).
    [Fact]
    public void TheAutoBattlesTimeUsesUpItsScroll()
    {
        run.ToLobbyWithUser().StartAgain(server => { server.Give(defRewardType.MATERIAL, "BAT_SCROLL"); server.MarketByThePortal(1, 411001); });
        StageRun.EnterByThePortal();
        GameRun.RunUntil(() => VFieldManager.Instance.IsMartField() && StageRun.Stage != null && GameRun.Find("bt_auto") != null, "the market floor", 20f);
        Assert.Equal("1", GameRun.Find("bt_auto").GetChild(1).GetComponent<UILabel>().text);
        GameRun.Tap("bt_auto");
        GameRun.Answer();   // its question: go on?
        // The 150 s limit stays above the 90 s of flight.
        GameRun.RunUntil(() => VMaterialManager.Instance.GetAutoScrollCount() == 0, "the scroll used up", 150f);   // the game's 90 s and more
        // Find may return null while the bar is rebuilt; ?. keeps the condition false instead of
        // throwing.
        GameRun.RunUntil(() => GameRun.Find("bt_auto")?.GetChild(1).GetComponent<UILabel>().text == "0", "the bar's count");

        GameRun.Tap("bt_auto");
        GameRun.Answer();   // go on? yes: none to go on with
        GameRun.RunUntil(() => CommonPopupManager.Instance.CurrentPopup?.message == "error_shortBat", "the game's question");
    }

    // The item shortcut bar's HP potion in a field: chosen, then a party member's portrait tapped. The main (healed to full
    // as the field starts) is refused (error_fullHPMP); a hurt member of the party drinks it: one potion is gone.
    [Fact]
    public void AnHpPotionFromTheShortcutBarHealsAHurtMember()
    {
        long raven = 0;
        run.ToLobbyWithUser().StartAgain(server =>
        {
            raven = server.Give(defRewardType.CHARACTER_1, "100002");
            server.Set(raven, "Hp", 50);
            server.Give(defRewardType.ITEM, "HP_POTION_1", 2);
        });
        CharRun.Join(raven);
        StageRun.OpenWorld();
        StageRun.EnterFirstField();
        Character main = CharacterContainer.Instance.GetAlly(0), hurt = CharacterContainer.Instance.GetAlly(1);
        Assert.Equal(raven, hurt._uniqID);
        Transform potion = GameRun.Find("set_itemShotcut(Clone)").GetChild(0).GetChild(0);
        Assert.Equal("2", potion.GetChild(1).GetComponent<UILabel>().text);   // the potions held

        GameRun.Tap(potion);
        main._portraitTrans.SendMessage("OnPress", true);
        GameRun.RunFrames(2);
        Assert.Equal("error_fullHPMP", CommonPopupManager.Instance.CurrentPopup.message);
        hurt._portraitTrans.SendMessage("OnPress", true);
        GameRun.RunUntil(() => hurt.GetHP() > 50, "the potion drunk");
        // HP 50 rises to 150, capped at the member's max HP.
        Assert.Equal(Math.Min(150, hurt._maxHp), hurt.GetHP());
        Assert.Equal(1, VItemManager.Instance.GetItemCount(1, "HP_POTION_1"));
    }
}

/// <summary>The stage as the player plays it: the World's areas, the tiles tapped through the camera, the battle's turns.</summary>
static class StageRun
{
    /// <summary>
    /// The result is null when no Player-tagged object exists, as when off the stage.
    /// </summary>
    public static Player Stage => GameObject.FindWithTag("Player")?.GetComponent<Player>();

    public static void OpenWorld()
    {
        GameRun.Tap("bt_Adventure");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.World), "the World open");
        GameRun.RunFrames(3);   // its areas laid out
    }

    /// <summary>The World's area (0 the first): a tap centres it, a second enters it.</summary>
    public static void EnterArea(int index)
    {
        Transform grid = Singleton<UI_Control>.Instance.GetUIObj(eGUISetID.World).GetChild(0).GetChild(0);
        Transform area = grid.Find(index.ToString());
        // Frames between the two taps let the first centre the area before the second enters it.
        GameRun.Tap(area);
        GameRun.RunFrames(2);
        GameRun.Tap(area);
    }

    /// <summary>The first area, the new explorer's guide, the stage loaded with its monsters.</summary>
    public static void EnterFirstField()
    {
        EnterArea(0);
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Popup_newbieGuide), "the guide");
        GameRun.Tap("bt_goStage");
        Loaded();
    }

    /// <summary>The camp's portal tapped, its question answered: back into the field left through it.</summary>
    public static void EnterByThePortal()
    {
        GameRun.TapObject("col_portal");
        GameRun.RunUntil(() => GameRun.IsOpen(eGUISetID.Popup_ExplorerStart), "the portal's question");
        GameRun.Tap("bt_start");
    }

    /// <summary>The stage loaded with its monsters.</summary>
    public static void Loaded()
    {
        GameRun.RunUntil(() => Application.loadedLevelName == "Stage" && GameObject.FindWithTag("Respawn")?.GetComponent<Respawn>().loadingDone == true
            && CharacterContainer.Instance.GetLeftEnemyCount() > 0, "the field loaded", 20f);
        GameRun.RunFrames(20);   // the stage's title, the party's torch
    }

    /// <summary>A finger on the tile (its point on the screen, through the main camera), held, lifted.</summary>
    public static void Tap(IntVector2 tile)
    {
        Input.Touch(ScreenPoint(tile), 3);
        GameRun.RunFrames(5);
    }

    static Vector3 ScreenPoint(IntVector2 tile)
    {
        Vector3 at = Camera.main.WorldToScreenPoint(GameManager.Instance.GetTileTransPos(tile));
        // z above 0 puts the tile in front of the camera; the x and y bounds keep the tap on the
        // screen.
        Assert.True(at.z > 0 && at.x >= 0 && at.x <= Screen.width && at.y >= 0 && at.y <= Screen.height, "the tile on the screen");
        return at;
    }

    /// <summary>The party walks (taps a few tiles at a time) to a free tile beside the nearest monster until they meet: the
    /// battle.</summary>
    public static void MeetNearestMonster()
    {
        Character lead = CharacterContainer.Instance.GetAlly(0), foe = null;
        CharacterContainer.Instance.LoopEnemy(c => { if (foe == null || Distance(c, lead) < Distance(foe, lead)) foe = c; });
        var beside = new List<IntVector2> { new IntVector2(0, -1), new IntVector2(-1, 0), new IntVector2(1, 0), new IntVector2(0, 1) }
            .ConvertAll(d => new IntVector2(foe._tileIndex.x + d.x, foe._tileIndex.y + d.y)).FindAll(GameManager.Instance.IsValidTile);
        for (int step = 0; step < 12 && !Stage.battleMode && beside.Count > 0; step++)
        {
            IntVector2 from = lead._tileIndex, to = beside.OrderBy(t => IntVector2.Distance(t, from)).First();
            int dx = Math.Clamp(to.x - from.x, -3, 3), dy = Math.Clamp(to.y - from.y, -3, 3);
            Tap(Toward(from, dx, dy));
            GameRun.RunUntil(() => Stage.battleMode || (!lead._moveOn && lead.position == lead._targetPos), "the party's walk");
            // A tap that leaves the lead on its tile means there is no way there, and that side is
            // dropped. The loop also ends once no side is left.
            if (lead._tileIndex == from) beside.Remove(to);   // no way there
        }
        // The monsters are recorded as the battle starts, for FightToTheEnd's reward wait.
        Met();
        Assert.True(Stage.battleMode, "a battle met: the party at " + lead._tileIndex.x + "," + lead._tileIndex.y + ", the monster at "
            + foe._tileIndex.x + "," + foe._tileIndex.y);
    }

    /// <summary>The party walks to the field's exit (the far end of the map), fighting the battles met on the way, until it
    /// has left the floor.</summary>
    public static void WalkToExit(Func<bool> left)
    {
        Character lead = CharacterContainer.Instance.GetAlly(0);
        // The exit is the one tile on the map_exit layer; First throws if there is none.
        IntVector2 exit = UnityEngine.Object.FindObjectsOfType<TileIndex>().First(t => t.gameObject.layer == LayerMask.NameToLayer("map_exit")).GetIndex();
        // The loop stops after 40 rounds, when the stage is gone or once left() holds; a battle's
        // round counts as one.
        for (int step = 0; step < 40 && Stage != null && !left(); step++)
        {
            if (Stage.battleMode) { Met(); FightToTheEnd(); continue; }
            IntVector2 from = lead._tileIndex;
            int dx = Math.Clamp(exit.x - from.x, -6, 6), dy = Math.Clamp(exit.y - from.y, -6, 6);
            if (from == exit)   // a battle stopped the party on the exit: a step off it, then back on
                dy = GameManager.Instance.GetTileTrans(new IntVector2(from.x, from.y - 1)) != null ? -1 : 1;
            // A tap is placed through the camera, so it waits for the camera to stop.
            CameraAtRest();
            Tap(Toward(from, dx, dy));
            GameRun.RunUntil(() => Stage == null || left() || Stage.battleMode || (!lead._moveOn && lead.position == lead._targetPos), "the party's walk");
        }
    }

    /// <summary>The party walks (a few tiles a tap, fighting the battles met) to a free tile beside the nearest tomb out of the
    /// monsters' reach (their encounter areas); that tomb's tile.</summary>
    public static IntVector2 WalkBesideTomb()
    {
        Character lead = CharacterContainer.Instance.GetAlly(0);
        // A tile is watched when it lies inside any monster's encounter area; |= keeps the result
        // true across monsters.
        bool Watched(IntVector2 t) { bool near = false; CharacterContainer.Instance.LoopEnemy(c => near |= c._encountArea.Contains(t)); return near; }
        var sides = new[] { new IntVector2(0, -1), new IntVector2(-1, 0), new IntVector2(1, 0), new IntVector2(0, 1) };
        // Candidates are pairs of a tomb and a valid tile beside it, with neither tile watched;
        // the one nearest the lead is taken. First throws when none is left.
        var (tomb, beside) = GameObject.FindWithTag("Respawn").GetComponent<Respawn>().GetBreakObjs()
            .SelectMany(o => sides.Select(d => (o._tileIndex, new IntVector2(o._tileIndex.x + d.x, o._tileIndex.y + d.y))))
            .Where(s => GameManager.Instance.IsValidTile(s.Item2) && !Watched(s.Item1) && !Watched(s.Item2))
            .OrderBy(s => IntVector2.Distance(s.Item2, lead._tileIndex)).First();
        for (int step = 0; step < 20 && lead._tileIndex != beside; step++)
        {
            if (Stage.battleMode) { Met(); FightToTheEnd(); continue; }
            IntVector2 from = lead._tileIndex;
            Tap(Toward(from, Math.Clamp(beside.x - from.x, -5, 5), Math.Clamp(beside.y - from.y, -5, 5)));
            GameRun.RunUntil(() => Stage.battleMode || (!lead._moveOn && lead.position == lead._targetPos), "the party's walk");
        }
        Assert.True(lead._tileIndex == beside, "the party beside the tomb");
        return tomb;
    }

    /// <summary>The party walks to the map object, fighting the battles met on the way, until done: a few tiles a tap towards a
    /// tile beside it, along a row and a column that keep off the exit (a way over it leaves the field); once near, a tap on the
    /// object, which the party picks up from beside it.</summary>
    public static void WalkToObject(objStat_special obj, Func<bool> done)
    {
        Character lead = CharacterContainer.Instance.GetAlly(0);
        IntVector2 exit = UnityEngine.Object.FindObjectsOfType<TileIndex>().First(t => t.gameObject.layer == LayerMask.NameToLayer("map_exit")).GetIndex();
        IntVector2 at = obj._tileIndex, last = lead._tileIndex;
        bool IsTile(IntVector2 t) => GameManager.Instance.GetTileTrans(t) != null;
        // Crosses tests whether the exit lies inside the rectangle spanned by a and b, so any
        // straight or L-shaped walk between them could pass over it. For example, from (0,0) to
        // (4,2) with the exit at (2,1) counts as crossing.
        bool Crosses(IntVector2 a, IntVector2 b) => Math.Min(a.x, b.x) <= exit.x && exit.x <= Math.Max(a.x, b.x) && Math.Min(a.y, b.y) <= exit.y && exit.y <= Math.Max(a.y, b.y);
        // OrderBy on a bool puts false first, so sides on neither the exit's row nor its column
        // are preferred. First throws when no side of the object is a tile.
        IntVector2 beside = new[] { new IntVector2(at.x, at.y - 1), new IntVector2(at.x, at.y + 1), new IntVector2(at.x - 1, at.y), new IntVector2(at.x + 1, at.y) }
            .Where(IsTile).OrderBy(t => t.x == exit.x || t.y == exit.y).First();   // off the exit's row and column: a way there keeps off it
        Vector3 was = Vector3.zero;
        for (int step = 0; step < 60 && !done(); step++)
        {
            if (Stage.battleMode) { Met(); FightToTheEnd(); continue; }
            IntVector2 from = lead._tileIndex, tap = at;
            if (Math.Abs(at.x - from.x) > 3 || Math.Abs(at.y - from.y) > 3 || Crosses(from, at))
            {
                // The two corners, (beside.x, from.y) and (from.x, beside.y), are the turns of an
                // L-shaped walk. With no corner usable, DefaultIfEmpty(from) makes the walk aim
                // straight at the tile beside the object.
                IntVector2 corner = new[] { new IntVector2(beside.x, from.y), new IntVector2(from.x, beside.y) }
                    .Where(c => (c == from || IsTile(c)) && !Crosses(from, c) && !Crosses(c, beside)).DefaultIfEmpty(from).First();
                IntVector2 to = corner != from ? corner : beside;
                // Each tap aims 3 tiles at most along each axis, then 2, then 1, taking the first
                // that is a tile. With none, the party's own tile is tapped.
                tap = new[] { 3, 2, 1 }.Select(n => new IntVector2(from.x + Math.Clamp(to.x - from.x, -n, n), from.y + Math.Clamp(to.y - from.y, -n, n)))
                    .Where(IsTile).DefaultIfEmpty(from).First();
            }
            if (tap == last) tap = from;   // Player.Pick takes the tile tapped last as no new way: the party's own tile first
            // The object's own tile is off the ground, so Tap by tile would find nothing; the tap
            // goes on the object's world position instead.
            if (tap == at) GameRun.TapGround(obj._trans.position);
            else Tap(tap);
            last = tap;
            // "still" means the lead did not move between two checks and is not walking. "was"
            // carries over between taps, so the first check after a tap compares against the last
            // tap's end.
            GameRun.RunUntil(() => { bool still = !lead._moveOn && lead.position == was; was = lead.position; return done() || Stage.battleMode || still; },
                "the party's walk");
        }
        Assert.True(done(), "the object reached");
    }

    /// <summary>The tile dx, dy off the party's, or a nearer one on the way where a map object stands (its tile off the
    /// ground: a tap there finds no tile, and the party stays).</summary>
    static IntVector2 Toward(IntVector2 from, int dx, int dy)
    {
        IntVector2 to = new IntVector2(from.x + dx, from.y + dy);
        // The tap is pulled in one tile at a time until it lands on a tile. For example, dx 3 and
        // dy 1 try (3,1), then (2,1), then (1,1). The offset given is returned as it is once n
        // reaches 0.
        for (int n = Math.Max(Math.Abs(dx), Math.Abs(dy)) - 1; GameManager.Instance.GetTileTrans(to) == null && n > 0; n--)
            to = new IntVector2(from.x + Math.Clamp(dx, -n, n), from.y + Math.Clamp(dy, -n, n));
        return to;
    }

    /// <summary>Frames until the camera is at rest (it follows the unit that moved, or leaves a battle): a tap while it moves
    /// lands beside.</summary>
    static void CameraAtRest()
    {
        Vector3 was = Vector3.zero;
        // The camera is at rest once two checks in a row see the same position. A camera standing
        // at the world origin counts as at rest at once.
        GameRun.RunUntil(() => { Vector3 cam = Camera.main.transform.position; bool still = cam == was; was = cam; return still; }, "the camera at rest");
    }

    static int Distance(Character a, Character b) => IntVector2.Distance(a._tileIndex, b._tileIndex);

    /// <summary>The unit whose turn is played.</summary>
    public static Character TurnUnit => PawnHandler.Instance.GetPlayingObserverIdx == null ? null
        : CharacterContainer.Instance.GetLiveCha(PawnHandler.Instance.GetPlayingObserverIdx.Value.uID);

    /// <summary>The party member's turn waits for the player's tap: the stage's own turn is its (the turn handler moves on a
    /// frame or more before, the unit's tiles still the last turn's), its tiles made and shown (the move states' begin, left
    /// once a tile is taken).</summary>
    static bool Waits(Character unit) => Stage.battleMode && unit != null && !unit.IsEnemyCamp && Stage.IsCurrentTurnCha(unit)
        && Stage.MoveManager.IsCurrentStateBegin && unit.ReadyEventCnt == 0 && !Stage.isSkillCastDoing;

    /// <summary>Frames until a party member's turn waits for the player's tap, or the battle's end (or the party's fall).</summary>
    public static Character AllyTurn()
    {
        GameRun.RunUntil(() => !Stage.battleMode || CharacterContainer.Instance.GetAlliesCount() == 0 || Waits(TurnUnit), "an ally's turn", 20f);
        // The result is null when the battle is over or no ally is left.
        return Stage.battleMode && CharacterContainer.Instance.GetAlliesCount() > 0 ? TurnUnit : null;
    }

    public static IntVector2 Tile(Character unit, ActionTile.TileType type) => unit.behaviourTile.Find(t => t.Type == type).tileIndex;

    /// <summary>The monsters of the battle.</summary>
    public static List<Character> Foes()
    {
        var foes = new List<Character>();
        CharacterContainer.Instance.LoopBattleEnemies(foes.Add);
        return foes;
    }

    /// <summary>The ally's turn: a blow (its attack tile), or a step nearer to a monster; then the next ally's turn (null: the
    /// battle's end).</summary>
    public static Character Act(Character unit)
    {
        ActionTile tile = unit.behaviourTile.Find(t => t.Type == ActionTile.TileType.Battle_Attack);
        if (tile == null)
        {
            List<Character> foes = Foes();
            // Near is a tile's distance to the closest monster of the battle.
            int Near(ActionTile t) => foes.ConvertAll(f => IntVector2.Distance(t.tileIndex, f._tileIndex)).Min();
            tile = unit.behaviourTile.FindAll(t => t.Type == ActionTile.TileType.Battle_Move).OrderBy(Near).First();
        }
        CameraAtRest();
        Tap(tile.tileIndex);
        // This is checked right after the tap: the turn must have stopped waiting.
        Assert.False(Waits(unit), "the tile taken");
        return AllyTurn();
    }

    /// <summary>A finger on the tile, slid onto another before it is lifted: what the first shows (the monster of an attack
    /// tile in sight), and no move where the second is no tile of the turn.</summary>
    public static void Look(IntVector2 tile, IntVector2 off)
    {
        Input.Touch(ScreenPoint(tile), 2);
        GameRun.RunFrames(2);
        Input.Touch(ScreenPoint(off), 3);
        GameRun.RunFrames(5);
    }

    /// <summary>The monsters of the battle met (as it starts: the dead leave the battle's list).</summary>
    static List<Character> met = new List<Character>();

    /// <summary>
    /// Outside a battle the last battle's list is kept.
    /// </summary>
    static void Met() { if (Stage.battleMode) met = Foes(); }

    /// <summary>Each ally's turn played, until the battle ends and its reward is in: the battle's monsters are taken off the
    /// field's units as the stage asks for their reward (Player.OnBattleEnd), and the field takes taps again once the answer
    /// is in (BattleEndDone).</summary>
    public static void FightToTheEnd()
    {
        for (Character unit = AllyTurn(); unit != null; )
            unit = Act(unit);
        // The battle's end is the moment every monster met is gone from VMonsterManager and no
        // request is left unanswered.
        GameRun.RunUntil(() => met.TrueForAll(f => VMonsterManager.Instance.FindUniqID(f._uniqID) == null) && Net.Instance.GetSendPackageCount() == 0,
            "the battle's reward");
    }
}
