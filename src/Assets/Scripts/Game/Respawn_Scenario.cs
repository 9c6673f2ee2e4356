/*
 * Sets up the current map for whichever scenario or chapter cutscene is playing, checking chapter
 * ids in a fixed order and running only the first that matches. Depending on the chapter, it opens
 * the player's exit, places special field objects, or places monster units at named spot
 * transforms inside the map. Spot world positions are converted to tile indices on the player's
 * tile layer. A unit's saved position overrides its spot when both saved coordinates are nonzero.
 * The monster branches take units from m_UnitList by running index and save monster data
 * afterwards.
 */
using HFramework;
using System.Collections.Generic;
using GameAsset;
using UnityEngine;
using VGameData;

/// <summary>
/// main run에 사용되는 scenario 관련 정보만 취급한다.
/// 아래 지정된 것들만 넣을 것.
/// </summary>
public class Respawn_Scenario
{
	/// <summary>
	/// The player supplies the tile layer used for position conversion and the exit to open;
	/// respawn does the summoning. Both are set only by the constructor.
	/// </summary>
	Player player;
	Respawn respawn;
	
	public Respawn_Scenario(Player _player, Respawn _respawn)
	{
		this.player = _player;
		respawn = _respawn;
	}

    /// <summary>
    /// get map transform para
    /// </summary>
    public void LoadScenarioScene(Transform map)
    {
        //스토리 1의 컷씬 진행상황에 따라서 출구를 개방할지를 검사한다.
        if(CutSceneReader.Instance.IsPlayingChapter("scenario_1"))
        {
            Debug.LogWarning("Scenario - Cur ID: " + VUserManager.Instance.CurrentScenarioID);
            // The exit opens once the current scenario id reaches the ID of the first story
            // trigger with action type CHECK_ITEM. For example, a trigger ID of 5 opens it at
            // current id 5 or 6 but not at 4.
            if (AssetManager.Instance.story_trigger.Find(d => d._action_type == "CHECK_ITEM").ID <= VUserManager.Instance.CurrentScenarioID)
            {
                player.OpenExit();
            }

            // summon special obj
            VFieldObject fObj = new VFieldObject(0, 4, 403286);
            // A missing spot only logs an error, and the rest of the branch still runs.
            var tr_o_spot = map.FindChildByRecursive("OBJ_SPOT_1");
            if (tr_o_spot == null)
            {
                Debug.LogError("Not found obj (OBJ_SPOT_1)");
            }
            else
            {
                var point = GameManager.Instance.GetTileIndexByVector3(tr_o_spot.position, player.tileLayer.value);
                respawn.SummonSpecialObj(fObj, point);
            }
            
            
            // This check is separate from the trigger check above, so OpenExit can run twice in
            // one load when both conditions hold.
            T_Item_Material_Info mInfo = AssetManager.Instance.item_Material_Info.Find(d => d._str_ID == "FLOWER_OF_PARADAISE");
            VGMaterialInfo matInfo = VMaterialManager.Instance.FindStrID(1, mInfo._str_ID);
            if (matInfo != null)
            {
                player.OpenExit();
            }
        }
        //스토리 2의 컷씬 진행상황에 따라서 출구를 개방할지를 검사한다.
        else if (CutSceneReader.Instance.IsPlayingChapter("scenario_2"))
        {
            Debug.LogWarning("Scenario - #2 Cur ID: " + VUserManager.Instance.CurrentScenarioID);

            VFieldObject fObj = new VFieldObject(0, 5, 403287);
            var tr_o_spot = map.FindChildByRecursive("OBJ_SPOT_2");
            if (tr_o_spot == null)
            {
                Debug.LogError("Not found obj (OBJ_SPOT_2)");
            }
            else
            {
                var point = GameManager.Instance.GetTileIndexByVector3(tr_o_spot.position, player.tileLayer.value);
                respawn.SummonSpecialObj(fObj, point);
            }
        }
        
        //스토리 3
        else if (CutSceneReader.Instance.IsPlayingChapter("scenario_3"))
        {
            Debug.LogWarning("Scenario - Cur ID: " + VUserManager.Instance.CurrentScenarioID);

            // With no monster units, the whole branch is skipped, SaveData included.
            if (VMonsterManager.Instance.m_UnitList.Count > 0)
            {
                // z is both the m_UnitList index and the index passed to SummonEnemy, and it
                // advances only after a successful summon. With all spots present, the units used
                // are 0, 1 and 2. If MON_SPOT_1 is missing, MON_SPOT_2 takes unit 0 instead.
                int z = 0;

                var tr_spot = map.FindChildByRecursive("MON_SPOT_1");
                if (tr_spot == null)
                {
                    Debug.LogError("Not found obj (MON_SPOT_1)");
                }
                else
                {
                    var point = GameManager.Instance.GetTileIndexByVector3(tr_spot.position, player.tileLayer.value);
                    var monunit = VMonsterManager.Instance.m_UnitList[z];
                    respawn.SummonEnemy(z, point);
                    z++;
                }

                tr_spot = map.FindChildByRecursive("MON_SPOT_2");
                if (tr_spot == null)
                {
                    Debug.LogError("Not found obj (MON_SPOT_2)");
                }
                else
                {
                    var point = GameManager.Instance.GetTileIndexByVector3(tr_spot.position, player.tileLayer.value);
                    VMonsterUnit boss = VMonsterManager.Instance.m_UnitList[z];
                    respawn.SummonEnemy(z, point);
                    z++;
                    // MON_SPOT_3 is looked up only when MON_SPOT_2 was found.
                    tr_spot = map.FindChildByRecursive("MON_SPOT_3");
                    if (tr_spot == null)
                    {
                        Debug.LogError("Not found obj (MON_SPOT_3)");
                    }
                    else
                    {
                        var point2 = GameManager.Instance.GetTileIndexByVector3(tr_spot.position, player.tileLayer.value);
                        boss = VMonsterManager.Instance.m_UnitList[z];
                        // The saved position replaces the spot tile only if both coordinates are
                        // nonzero. A saved (3, 0) therefore keeps the spot tile.
                        if (boss.m_Local.m_posX != 0 && boss.m_Local.m_posY != 0)
                        {
                            point2.x = boss.m_Local.m_posX;
                            point2.y = boss.m_Local.m_posY;
                        }
                        respawn.SummonEnemy(z, point2);
                    }
                }

                tr_spot = map.FindChildByRecursive("BOSS_SPOT");
                if (tr_spot == null)
                {
                    Debug.LogError("Not found obj (MON_SPOT_3)");
                }
                else
                {
                    var point = GameManager.Instance.GetTileIndexByVector3(tr_spot.position, player.tileLayer.value);
                    // If GetBossUnit(0) gives nothing, the last unit in the list is used. If that
                    // unit is not flagged as a boss, the method returns early and skips SaveData.
                    VMonsterUnit boss = VMonsterManager.Instance.GetBossUnit(0);

                    // 0이 안나오는 경우
                    if (boss == null)
                    {
                        boss = VMonsterManager.Instance.m_UnitList[VMonsterManager.Instance.m_UnitList.Count - 1];
                        if (boss.m_AssetInfo._is_boss == 0)
                        {
                            return;
                        }
                    }

                    T_Field_Monster monsterData = boss.m_AssetInfo;
                    if (monsterData == null)
                    {
                        // Returning here also skips SaveData for units already summoned above.
                        return;
                    }

                    if (boss.m_Local.m_posX != 0 && boss.m_Local.m_posY != 0)
                    {
                        point.x = boss.m_Local.m_posX;
                        point.y = boss.m_Local.m_posY;
                    }

                    // 보스의 위치상에 다른 놈이 있는 경우 처리
                    List<IntVector2> attackArea = VSkillManager.Instance.GetAttackArea((int)eEffectType.rush_2, point);
                    int cnt = attackArea.Count;
                    for (int i = 0; i < cnt; i++)
                    {
                        GameManager.Instance.RemoveValidTile(attackArea[i]);
                    }

                    // Unlike the other units, the boss is built directly from the prefab at
                    // "Enemy/" plus its resource name and is then added to CharacterContainer.
                    Transform tr = GameManager.Instance.ResourcesLoadGameObject("Enemy/" + monsterData._res_name);
                    CharacterContainer.Instance.AddEnemy(respawn.NewEnemy(boss, tr, point, 0));
                }

                VMonsterManager.Instance.SaveData();
            }
        }
        // 1-3 - 1
        else if (CutSceneReader.Instance.IsPlayingChapter("scenario_4"))
        {

        }
        // 2-1
        else if(CutSceneReader.Instance.IsPlayingChapter("chapter_2_1"))
        {

        }
        // 2-2
        else if (CutSceneReader.Instance.IsPlayingChapter("chapter_2_2"))
        {
            if (VMonsterManager.Instance.m_UnitList.Count > 0)
            {
                int i = 0;
                // Only the direct children of the child named "d" are searched.
                map = map.Find("d");
                for (int j = 0; j < map.childCount; j++)
                {
                    Transform t = map.GetChild(j);

                    // Each child named 2_2_MONSTER takes the next unit index in sibling order. For
                    // example, three matches use units 0, 1 and 2.
                    if (t.name == "2_2_MONSTER")
                    {
                        var point = GameManager.Instance.GetTileIndexByVector3(t.position, player.tileLayer.value);

                        var monunit = VMonsterManager.Instance.m_UnitList[i];

                        // As with the other units, the saved position overrides the spot only when
                        // both coordinates are nonzero.
                        if (monunit.m_Local.m_posX != 0 && monunit.m_Local.m_posY != 0)
                        {
                            point.x = monunit.m_Local.m_posX;
                            point.y = monunit.m_Local.m_posY;
                        }
                        respawn.SummonEnemy(i, point);
                        i++;
                    }
                }

                VMonsterManager.Instance.SaveData();
            }
        }
    }
}
