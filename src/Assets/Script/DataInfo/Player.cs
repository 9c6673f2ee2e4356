/*
 * Handles what happens when the party reaches a map object or the field exit. SetNearObj records
 * the target in nearObj, and BreakObj plays the break motion and reaches BreakObjImpact.
 * BreakObjImpact either starts GetSpecialItem_Coroutine for special objects or shatters the
 * object, sending cemetery objects through GainGoldByCemetry. Reward requests go through
 * VRewardManager, sometimes behind an ad popup that depends on saved counters, and each request's
 * success and failure callback re-enables control. CheckEntrance starts GoEnd at most once at a
 * time. GoEnd walks the allies through MoveEntrance while moveNextField stays true, then posts the
 * run result or requests the next field.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using VGameData;
using HFramework;
using HFramework.Net;
using VNetwork;
using GameAsset;
using Assets.script.Turn;

public partial class Player : MonoBehaviour, iPlayerManager, iBuffPresenter
{
    /// <summary>
    /// Grants the reward of the special object in nearObj; BreakObjImpact starts it when
    /// nearObj._type is 2. Without a loaded character it hands out a local reward. Otherwise it
    /// checks inventory space, plays the closing animation and sends a reward request whose
    /// callbacks end in RemoveSpecialObj.
    /// </summary>
    private IEnumerator GetSpecialItem_Coroutine()
    {
        // An id with no map data ends the coroutine here, before any path or speed state is
        // touched.
        T_Field_Map_Object objData = AssetManager.Instance.map_Object.FindID(nearObj._id);

        if (objData == null)
        {
            yield break;
        }

        // The "End" clip is looked up on the first child; objects without an Animation there skip
        // both animation steps below.
        Animation anim = nearObj._trans.GetChild(0).GetComponent<Animation>();

        // No loaded character: only the two listed ids grant fixed rewards through OnReceive, each
        // with a freshly generated unique id. Any other id grants nothing, and no server request
        // is sent on this path.
        if (VAccountManager.Instance.IsLoadCharacter() == false)
        {
            switch (nearObj._id)
            {
                case 403286:
                    VRewardManager.Instance.OnReceive(40, "FLOWER_OF_PARADAISE", 1 , VGenerateID.NewUniqID(eUniqIDType.MATERIAL), "1", string.Empty);

                    break;
                case 403287 :
                    VRewardManager.Instance.OnReceive(30, "MUSKET_1_1", 1, VGenerateID.NewUniqID(eUniqIDType.EQUIPITEM), string.Empty, string.Empty);

                    break;

            }

  
            // A speed of 0.3 stretches the "End" clip to about 3.3 times its normal length.
            if (anim != null)
            {
                anim["End"].speed = 0.3f;
                anim.Play("End");
            }
          
            // Passing null is fine here because RemoveSpecialObj never reads its argument.
            RemoveSpecialObj(null);
            yield break;            
        }



        // With pathLength at 0, the pathLength > 0 checks elsewhere in this file do not restart
        // ally movement.
        pathLength = 0;
        targetTileTrans = null;

        CharacterContainer.Instance.GetAlly(0)._movespeed = 2;

        // The type code derived from _reward_type drives both the capacity check and the sound and
        // ads switch below.
        int type = VGameData.defRewardType.GetType(objData._reward_type);
        int value_id = objData._reward_value;

        //인벤체크
        bool maxFlag = false;

        // Only item and equipment rewards are checked against inventory limits; every other type
        // leaves maxFlag false.
        if (VGameData.defRewardType.IsItemType(type) == true)
        {
            maxFlag = VItemManager.Instance.IsMaxInventory(1);
        }
        else if (VGameData.defRewardType.IsEquipType(type) == true)
        {
            maxFlag = VEquipManager.Instance.IsMaxInventory(1);
        }

        // On a full inventory the object stays on the map and nearObj is left untouched. Camera
        // and control are restored, and auto exploration is ended rather than resumed.
        if (maxFlag == true)
        {
            CommonPopupManager.Instance.SimpleError("error_invenFull");
            UnityEngine.Debug.LogError("Valid Check Fail - Client ");

            script_cam.SetBattleCamera(false);
            DisableControl(false);

            if (AutoMode == true)
            {
                EndAutoExplore();
            }

            yield break;
        }

        if (anim != null)
        {
            anim["End"].speed = 0.3f;
            anim.Play("End");
        }
        // Types 101 and 102 play WaterPool, type 2 may detour through the ad popup, and every
        // other type plays DestroyObj.
        switch (type)
        {
            case 101:
            case 102:

                UI_Control.Instance.GetSoundObj().WaterPool();

                break;
            case 2:

                // FILM_OBJ_CNT is a saved counter read with a default of 0. A positive value takes
                // the ad path, while 0 breaks out to the plain request below.
                int filmCount = VGSaveData.Get("FILM_OBJ_CNT", 0).ToInt();

                if (filmCount > 0)
                {
                    string message = Localization.Get("confirm_ads");
                    T_Shop_Common shop = AssetManager.Instance.shop_Common.Find(m => m._strID == "FILM_OBJECT_VALUE");

                    // In no-ads mode GetGemSpecailObj_Ads runs directly. Otherwise the popup's
                    // first action shows an ad and then calls it, and the second action sends the
                    // plain request. The popup shows the shop's FILM_OBJECT_VALUE next to the
                    // object's reward value.
                    if (VUserManager.Instance.GetNoAdsMode() == false)
                        CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.ADS, message,
                            new Action(() =>
                            {
                                AdsMng.Show(new Action(() =>
                                    {
                                        GetGemSpecailObj_Ads();
                                    }
                                ));
                            }), new Action(() =>
                            {
                                CUserRewardPacket reqPacket = new CUserRewardPacket();
                                reqPacket.reqType = 2;//cmd type
                                reqPacket.paramStr = nearObj._uniqID.ToString();

                                if (AutoMode == true)
                                {
                                    reqPacket.resultStr1 = 1.ToString();//결과보상 팝업 몰 보이게
                                }
                                else
                                {
                                    reqPacket.resultStr1 = 0.ToString();//결과보상 팝업 몰 보이게
                                }

                                VRewardManager.Instance.SendRequest(reqPacket, RemoveSpecialObj, RemoveSpecialObj, 1);
                            }),
                            "icon_gem", shop._value.ToString(),
                            "icon_gem", objData._reward_value.ToString());
                    else
                    {
                        GetGemSpecailObj_Ads();
                    }


                    // Each ad branch sends its own request, so the coroutine stops here rather
                    // than also sending the plain request below.
                    yield break;
                }

                UI_Control.Instance.GetSoundObj().DestroyObj();

                break;
            default:

                UI_Control.Instance.GetSoundObj().DestroyObj();
                break;
        }        
      

        // Plain reward request: reqType 2 with the object's unique id. Success and failure both go
        // to RemoveSpecialObj, so the object is removed and control returns even when the request
        // fails.
        CUserRewardPacket sendPacket = new CUserRewardPacket();
        sendPacket.reqType = 2;//cmd type
        sendPacket.paramStr = nearObj._uniqID.ToString();

        if (AutoMode == true)
        {
            sendPacket.resultStr1 = 1.ToString();//결과보상 팝업 몰 보이게
        }
        else
        {
            sendPacket.resultStr1 = 0.ToString();//결과보상 팝업 몰 보이게
        }

        VRewardManager.Instance.SendRequest(sendPacket, RemoveSpecialObj, RemoveSpecialObj, 1);

    }

    /// <summary>
    /// Sends the same request as the plain special-object reward, differing only in resultStr2
    /// being "1". On success it parses the "RewardJson" response and stores its resultStr3 as the
    /// new FILM_OBJ_CNT. It then removes the object; failure goes straight to RemoveSpecialObj.
    /// </summary>
    private void GetGemSpecailObj_Ads()
    {
        CUserRewardPacket sendPacket = new CUserRewardPacket();
        sendPacket.reqType = 2;//cmd type
        sendPacket.paramStr = nearObj._uniqID.ToString();

        if (AutoMode == true)
        {
            sendPacket.resultStr1 = 1.ToString();//결과보상 팝업 몰 보이게
        }
        else
        {
            sendPacket.resultStr1 = 0.ToString();//결과보상 팝업 몰 보이게
        }

        sendPacket.resultStr2 = 1.ToString();

        VRewardManager.Instance.SendRequest(sendPacket, (netPackage) => {

            ActionResult actionMap = netPackage.GetResponseData();
            int nReqType = actionMap.Get<int>("ReqType");
            string ack_packet = actionMap.Get<string>("RewardJson");

            CUserRewardPacket recvpacket = ack_packet.ParseJson<CUserRewardPacket>();

            VGSaveData.Set("FILM_OBJ_CNT", recvpacket.resultStr3);

            RemoveSpecialObj(null);
        }, RemoveSpecialObj, 1);

    }

    /// <summary>
    /// Shared final step for special objects, used as both success and failure callback; the
    /// package argument is ignored. It hides the second child if there is one, unregisters the
    /// object with script_respawn and passes -1 to the minimap for the object's tile. It then
    /// zeroes nearObj's fields, leaving _tileIndex as it was.
    /// </summary>
    private void RemoveSpecialObj(NetPackage netPackage)
    {        
        if (nearObj != null)
        {
          
            if (nearObj._trans.childCount > 1)
            {
                nearObj._trans.GetChild(1).gameObject.SetActive(false);                
            }

            script_respawn.RemoveSpecialObj(nearObj);

            UIRefreshManager.Instance.ModifyMiniMap(nearObj._tileIndex, -1);
            // With _trans null, BreakObj and BreakObjImpact both return early, so the removed
            // object cannot be broken again.
            nearObj._type = 0;
            nearObj._trans = null;
            nearObj._uniqID = 0;
            nearObj._id = 0;
        }
        
        script_cam.SetBattleCamera(false);
        DisableControl(false);

        // In auto mode exploration restarts after every special object, whether its request
        // succeeded or failed.
        if (AutoMode == true)
        {
            AutoExploreStart();
        }
    }

    /// <summary>
    /// Adds a unit to the running party when the deck accepts it. The unit is loaded at an index
    /// equal to the current ally count, so with three allies it becomes index 3, after the last
    /// one. Portraits are rearranged whenever the deck accepts the unit, even if loading fails.
    /// </summary>
    public void OnAddNewPartyDeck(VPlayerUnit pNewUnitData)
    {
        if(VPlayerManager.Instance.Deck_IsValid_AddPlayer(pNewUnitData) == true)
        {
            int iCount = CharacterContainer.Instance.GetAlliesCount();

            if (script_respawn.LoadAllyCha(pNewUnitData, iCount))
            {
                Character characterInfo = CharacterContainer.Instance.GetAlly(pNewUnitData);

                // A unit that loads but cannot be found returns before PortraitArrange runs.
                if (characterInfo == null)
                {
                    Debug.Log("not found ally");
                    return;
                }

                script_ui.SetPortrait(pNewUnitData);
                characterInfo.OnUpdateChaStatus();

                RegistAlly(characterInfo);
            }

            UIRefreshManager.Instance.PortraitArrange();            
        }        
    }

    /// <summary>
    /// Shows floating recovery text over the target. The "n0" format rounds to a whole number with
    /// the current culture's group separators, so 1234.6 shows as "1,235" under an English culture.
    /// </summary>
    public void RecoverHudOn(Character targetCha, float amount, bool isHp = true)
    {
        if (isHp)
        {
            script_ui.ShowSkillTxtCard(targetCha._uniqID, targetCha._trans, Color.cyan, "[c][ffaa00]HP + " + amount.ToString("n0") + "[-][/c]");

            // Only an enemy boss also refreshes the boss HP bar; MP recovery never touches it.
            if (targetCha.IsEnemyCamp && targetCha.IsBoss)
            {
                script_ui.SetBossHp(targetCha.GetFieldUnitData().GetLevel(), targetCha.name, targetCha.GetHP(), targetCha._maxHp);
            }
        }
        else
        {
            script_ui.ShowSkillTxtCard(targetCha._uniqID, targetCha._trans, Color.cyan, "[c][00aaff]MP + " + amount.ToString("n0") + "[-][/c]");

        }
    }

    /// <summary>
    /// Settles the tomb reward after a cemetery object breaks. False means nothing was sent and the
    /// caller must restore control itself. True means a popup or request is pending and its
    /// callbacks restore control. In battle mode it only bumps the battle object break count.
    /// </summary>
    private bool GainGoldByCemetry(Transform _cemetary)
    {
        if (battleMode == true)
        {
            VMonsterManager.Instance.AddBattleObjBreakCount();
            return false;
        }

        if (VFieldManager.Instance.IsValidData() == false)
        {
            return false;
        }

        // A field with no tombs left, or with invalid field data, yields no request.
        int tombCount = VFieldManager.Instance.TombCount;

        if (tombCount <= 0)
        {
            return false;
        }

        Debug.Log("GainGoldByCemetry_start");

        string itemStrID = VFieldManager.Instance.TombRewardStrID;
        T_Shop_Common shopData = AssetManager.Instance.shop_Common.Find(m => m._strID == "FILM_TOMB_PCT");

        // Random.Range with int bounds excludes the upper bound, so the roll is 0 to 99. With a
        // FILM_TOMB_PCT value of 30, rolls 0 to 29 (30%) open the ad branch; 0 never does, and 100
        // or more always does.
        if (UnityEngine.Random.Range(0, 100) < shopData._value)
        {
            int tombFilmCount = VGSaveData.Get("FILM_TOMB_CNT", 0).ToInt();

            // With FILM_TOMB_CNT at 0 a winning roll is ignored and the plain request below is
            // sent.
            if (tombFilmCount > 0)
            {
                if (VUserManager.Instance.GetNoAdsMode() == false)
                {
                    string message = Localization.Get("confirm_ads");
                    T_Shop_Common shop = AssetManager.Instance.shop_Common.Find(m => m._strID == "FILM_TOMB_VALUE");
                    // The first popup action shows an ad and then calls GetTombGem_Ads. The second
                    // sends the plain reqType 1 request, showing "?" in place of the reward
                    // amount.
                    CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.ADS, message,
                        new Action(() =>
                        {
                            AdsMng.Show(new Action(() =>
                                {
                                    GetTombGem_Ads();
                                }
                            ));

                        }),
                        new Action(() =>
                        {
                            // The declined-ad request matches the plain one below, but both of its
                            // callbacks also set every ally moving again when a path remains.
                            CUserRewardPacket sendPacket2 = new CUserRewardPacket();
                            sendPacket2.reqType = 1;//cmd type

                            VRewardManager.Instance.SendRequest(sendPacket2, (netPackage) => {

                                ActionResult actionMap = netPackage.GetResponseData();
                                int nReqType = actionMap.Get<int>("ReqType");
                                string ack_packet = actionMap.Get<string>("RewardJson");

                                CUserRewardPacket recvpacket = ack_packet.ParseJson<CUserRewardPacket>();

                                // The server's resultStr1 replaces the local tomb count, which is
                                // saved to prefs right away.
                                VFieldManager.Instance.TombCount = recvpacket.resultStr1.ToInt();
                                VFieldManager.Instance.SavePrefs();

                                DisableControl(false);

                                if (pathLength > 0)
                                {
                                    CharacterContainer.Instance.LoopAllies(iter =>
                                    {
                                        iter._moveOn = true;
                                        SetMoveMotion(iter, true);
                                    });

                                    pathChange = false;
                                }

                            }, (netPackage) => {
                              

                                DisableControl(false);

                                if (pathLength > 0)
                                {
                                    CharacterContainer.Instance.LoopAllies(iter =>
                                    {
                                        iter._moveOn = true;
                                        SetMoveMotion(iter, true);
                                    });

                                    pathChange = false;
                                }

                            }, 1);
                        }),
                        "icon_gem", shop._value.ToString(),
                        string.Empty, "?");


                }
                else
                {
                    GetTombGem_Ads();
                }

                return true;
            }
        }

        // Plain tomb request. Both callbacks restore control and clear pathChange when a path
        // remains, but unlike the popup branch they do not restart the move motions.
        CUserRewardPacket sendPacket = new CUserRewardPacket();
        sendPacket.reqType = 1;//cmd type

        VRewardManager.Instance.SendRequest(sendPacket, (netPackage) => {

            ActionResult actionMap = netPackage.GetResponseData();
            int nReqType = actionMap.Get<int>("ReqType");
            string ack_packet = actionMap.Get<string>("RewardJson");

            CUserRewardPacket recvpacket = ack_packet.ParseJson<CUserRewardPacket>();

            VFieldManager.Instance.TombCount = recvpacket.resultStr1.ToInt();
            VFieldManager.Instance.SavePrefs();

            DisableControl(false);

            if (pathLength > 0)
            {
                pathChange = false;
            }

        }, (netPackage) => {
          

            DisableControl(false);

            if (pathLength > 0)
            {
                pathChange = false;
            }

        }, 1);

        // Returns true while the request is still in flight; the callbacks, not the caller,
        // re-enable control.
        return true;
    }

    /// <summary>
    /// Ad reward for a tomb: reqType TOMB_GEM with paramStr "1". On success resultStr1 becomes the
    /// saved FILM_TOMB_CNT and resultStr2 the new tomb count, saved at once. Either outcome
    /// re-enables control and, with a path remaining, restarts every ally's motion.
    /// </summary>
    private void GetTombGem_Ads()
    {
        CUserRewardPacket sendPacket = new CUserRewardPacket();
        sendPacket.reqType = (int)VGameData.eRewardCmdType.TOMB_GEM;//cmd type
        sendPacket.paramStr = 1.ToString();

        VRewardManager.Instance.SendRequest(sendPacket, (netPackage) => {

            ActionResult actionMap = netPackage.GetResponseData();
            int nReqType = actionMap.Get<int>("ReqType");
            string ack_packet = actionMap.Get<string>("RewardJson");

            CUserRewardPacket recvpacket = ack_packet.ParseJson<CUserRewardPacket>();

            VGSaveData.Set("FILM_TOMB_CNT", recvpacket.resultStr1);

            VFieldManager.Instance.TombCount = recvpacket.resultStr2.ToInt();
            VFieldManager.Instance.SavePrefs();

            DisableControl(false);

            if (pathLength > 0)
            {
                CharacterContainer.Instance.LoopAllies(iter =>
                {
                    iter._moveOn = true;
                    SetMoveMotion(iter, true);
                });

                pathChange = false;
            }

        }, (netPackage) => {

            DisableControl(false);

            if (pathLength > 0)
            {
                CharacterContainer.Instance.LoopAllies(iter =>
                {
                    iter._moveOn = true;
                    SetMoveMotion(iter, true);
                });

                pathChange = false;
            }

        }, 1);
    }

    /// <summary>
    /// Records the object the party stands next to. All break and reward methods here act on this
    /// single nearObj, so each call overwrites the previous target; nearObj must already exist
    /// because its fields are written in place.
    /// </summary>
    public void SetNearObj(int _type, int _id, long _uniqID, IntVector2 _tileIndex, Transform _trans)
    {
        nearObj._trans = _trans;
        nearObj._type = _type;
        nearObj._id = _id;
        nearObj._uniqID = _uniqID;
        nearObj._tileIndex = _tileIndex;
    }

    //____________________________________________________________________________________________________
    //Bruk object called from character motion
    public IEnumerator BreakObj(Character animCha)
    {
        // Control stays disabled through the break, and objImpact stays true until the motion
        // ends. A character with HasAnimation skips the motion and triggers the impact at once.
        Debug.Log("BreakObj !!!!! ");

        if (nearObj._trans == null)
        {
            yield break;
        }

        script_ui.HideAllFollowIcon();

        DisableControl(true);

        objImpact = true;
        if (animCha.HasAnimation)
        {
            BreakObjImpact();
            objImpact = false;
            yield break;
        }

        // Waits out a break state still playing from an earlier break. The target is then checked
        // again, because nearObj may have been cleared during those frames.
        while (animCha.CurrentAnimationStateHash() == anim_break1)
        {
            yield return null;
        }

        if (nearObj._trans == null)
        {
            yield break;
        }
        AnimationClip rndMotionClip = null;
        Vector3 targetPos = nearObj._trans.position;
        // Special objects switch to the battle camera and aim half a unit lower. InitObj types 1
        // and 2 use clip_breakSpecial; any other type, or no InitObj, picks clip_break[0] or [1],
        // since Random.Range(0, 2) returns 0 or 1.
        if (nearObj._type == 2)
        {
            script_cam.SetBattleCamera(true);
            targetPos -= Vector3.up * 0.5f;
            int objType_ = 0;

            if (nearObj._trans.GetComponent<InitObj>() != null)
            {
                objType_ = nearObj._trans.GetComponent<InitObj>().type;
            }

            switch (objType_)
            {
                case 2:
                case 1:
                    rndMotionClip = clip_breakSpecial;
                    break;
                default:
                    rndMotionClip = clip_break[UnityEngine.Random.Range(0, 2)];
                    break;
            }

        }
        else
        {
            rndMotionClip = clip_break[UnityEngine.Random.Range(0, 2)];
        }

        // Stop point 0.7 units from the target toward the character: a target at (0,0,0) and a
        // character at (3,0,0) give (0.7,0,0).
        Vector3 middlePos = targetPos + Vector3.Normalize(animCha._trans.position - targetPos) * 0.7f;

        // A character with isChange set plays no motion and triggers the impact immediately.
        if (animCha != null && animCha.isChange == false)
        {
            animCha.PlayOverrideMotion(clip_break[0], rndMotionClip, anim_break1);
        }
        else
        {
            BreakObjImpact();
        }

        // One frame passes before the state check, so the override motion has had a chance to
        // enter anim_break1 before the loop tests for it.
        yield return null;

        // While the break state plays, the character turns to the target and slides toward
        // middlePos at up to 5 units per second.
        while (animCha.CurrentAnimationStateHash() == anim_break1)
        {
            animCha.RotationTarget(targetPos, 10);
            animCha.position = Vector3.MoveTowards(animCha.position, middlePos, Time.deltaTime * 5);
            yield return null;
        }

        // Outside battle the walk resumes, and after the break an encounter check runs at the
        // character's tile.
        if (battleMode == false)
        {
            animCha._moveOn = true;
            SetMoveMotion(animCha, true);
        }

        objImpact = false;


        if (battleMode == false)
        {
            script_respawn.IsEncountArea(animCha._tileIndex);
        }
    }
    //____________________________________________________________________________________________________

    public void BreakObjImpact()
    {
        // Applies the hit to nearObj and sets pathChange first. Special objects hand off to
        // GetSpecialItem_Coroutine, which restores control itself. Other objects are removed from
        // their tile and shattered, and control returns here unless GainGoldByCemetry reported a
        // pending request.
        Debug.Log("Break Impact call");
        if (nearObj._trans == null)
            return;

        pathChange = true;

        if (nearObj._type == 2)
        {
            StartCoroutine(GetSpecialItem_Coroutine());
        }
        else
        {
            script_respawn.RemoveBreakObj(nearObj._tileIndex);

            GameManager.Instance.ShatterObj(nearObj._trans, 80);

            // Cemetery objects are recognised only by "cemetry" in the transform's name.
            if (nearObj._trans.name.Contains("cemetry"))
            {
                Debug.Log("cemetry");
                bool isGainGold = GainGoldByCemetry(nearObj._trans);

                if (isGainGold == false)
                {
                    DisableControl(false);

                    if (pathLength > 0 && battleMode == false)
                    {
                        CharacterContainer.Instance.LoopAllies(iter =>
                        {
                            iter._moveOn = true;
                            SetMoveMotion(iter, true);
                        });

                        pathChange = false;
                    }
                }
            }
            else
            {
                Debug.Log("none");
                DisableControl(false);
                if (pathLength > 0 && battleMode == false)
                {
                    CharacterContainer.Instance.LoopAllies(iter =>
                    {
                        iter._moveOn = true;
                        SetMoveMotion(iter, true);
                    });

                    pathChange = false;
                }

            }

            // Every non-special break plays DestroyObj, whichever branch ran above.
            UI_Control.Instance.GetSoundObj().DestroyObj();
        }
    }

    /// <summary>
    /// MonsterDead runs for each enemy while it is still in the container; ClearEnemies empties the
    /// container only afterwards.
    /// </summary>
    public void ClearEnemy()
    {
        CharacterContainer.Instance.LoopEnemy((iter, i) =>
        {
            MonsterDead(null, iter);
        });

        CharacterContainer.Instance.ClearEnemies();
    }

    /// <summary>
    /// Tiles on layer 15 are handled as the exit. A closed exit shows a message and returns false.
    /// An open exit returns true even when GoEnd is already running, because the coGoEnd check only
    /// prevents a second start.
    /// </summary>
    private bool CheckEntrance(Transform _tile)
    {
        if (_tile == null)
        {
            return false;
        }

        if (_tile.gameObject.layer == 15)
        {
            if (openExitOn == false)
            {
                UIRefreshManager.Instance.ShowMsg("error_exitOpenError", "icon_x");

                return false;
            }

            if (coGoEnd == null)
            {
                coGoEnd = GoEnd(_tile.forward);
                StartCoroutine(coGoEnd);
            }            

            return true;
        }
        return false;
    }

    //_________________________________________________________________________________________
    //출구로 이동함
    public IEnumerator GoEnd(Vector3 _tileForward, int _fieldDir = 0)
    {
        // Setting moveNextField keeps every MoveEntrance loop running; in this file only
        // NetMoveField's failure callback sets it back to false. battleCount restarts at 0 for the
        // next field.
        moveNextField = true;
        battleCount = 0;
        DisableControl(true);
        Debug.Log("Go End !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!=====================");
        line_path.positionCount = 0;
        ef_select.gameObject.SetActive(false);
        SetCamTarget(null, 5);
        script_ui.MainUIOn(false);
        script_ui.HideAllNameCard();

        // This value is overwritten at once: StartCoroutine runs each MoveEntrance up to its first
        // yield, and each of them sets speedFactor to 2.
        speedFactor = 1;

        Vector3 entrancePos = CharacterContainer.Instance.GetAlly(0).position;
        for (int i = 0; i < CharacterContainer.Instance.GetAlliesCount(); i++)
        {
            StartCoroutine(MoveEntrance(i, entrancePos, _tileForward));
        }

        yield return new WaitForSeconds(0.5f);

        // Allies of type EQUIPMENT_SAUROM_CAMP leave the party here: they are unregistered, faded
        // out, lose their portrait and are removed from the container. Every ally visited gets
        // _moveOn set to false.
        CharacterContainer.Instance.ReverseLoopAllies(iter =>
        {
            if (iter.GetPlayerUnit().m_Data.m_invenType == (int)defineData.eInvenType.EQUIPMENT_SAUROM_CAMP)
            {
                PawnHandler.Instance.UnregistAlly(iter.Observer);

                iter.ClearTrigger();
                StartCoroutine(Disapear(iter, iter.shadowRenderer.gameObject));

                if (iter._portraitTrans != null) { iter._portraitTrans.gameObject.SetActive(false); }

                CharacterContainer.Instance.RemoveAlly(iter);
                VPlayerManager.Instance.GetList();
            }

            iter._moveOn = false;
        });


        // The remaining allies are renumbered from 0 by their new index.
        CharacterContainer.Instance.LoopAllies((iter, i) =>
        {
            ChangeOrder(iter.GetUnitData().GetUniqID(), i);
        });

        for (int i = loadMannequinCha.Count - 1; i >= 0; i--)
        {
            AnimObj obj = loadMannequinCha[i];

            Destroy(obj._trans.gameObject);
        }

        loadMannequinCha.Clear();

        // Current gold is kept as beforeFailGold for the result screen.
        beforeFailGold = VUserManager.Instance.GetGold();

        yield return null;

        //앞에 갈 필드가 없음
        if (VFieldManager.Instance.IsCanGoNextField() == false)
        {
            // No further field, so the run ends: HP and MP are recovered by the
            // CAMP_HP_MP_RECOVERY setting (default 0) before the result request. Both callbacks
            // call SetClearField(false) and open the result UI with ComebackCamp, and failure
            // passes 0 gold.
            int addHp = VGConfig.Instance.Get("CAMP_HP_MP_RECOVERY", 0).ToInt();
            CharacterContainer.Instance.Recovery_HpMpRateAll(addHp);

            VFieldManager.Instance.NetResultGameMode(1, (netPackage) => {

                ActionResult actionMap = netPackage.GetResponseData();
                int cmdType = actionMap.Get<int>("CmdType");
                string result_value1 = actionMap.Get<string>("StrParam1");
                string result_value2 = actionMap.Get<string>("StrParam2");
                string result_value3 = actionMap.Get<string>("StrParam3");

                int gameMode = VUserManager.Instance.GameMode;

                int addGold = 0;
                if (gameMode == 1)//zone mode
                {
                    // In zone mode StrParam2 holds the zone id and StrParam3 the rank point. Gold
                    // comes from the zone's _cube_value and stays 0 for an unknown zone.
                    int zoneAID = result_value2.ToInt();

                    int rankPoint = result_value3.ToInt();

                    T_Field_Zone_Info zoneInfo = AssetManager.Instance.zoneInfo.Find(m => m.ID == zoneAID);

                    if (zoneInfo != null)
                    {
                        addGold = zoneInfo._cube_value;
                    }
                    //첫 클리어를 하면 구글 전송
                    if (VAccountManager.Instance.IsLoadCharacter() == true && VFieldRewardManager.Instance.GetClearCountByAID(zoneAID) == 0 && zoneInfo != null)
                    {
                        GameManager.Instance.GoogleReport(zoneInfo._zone);
                    }

                    VFieldRewardManager.Instance.SetCubeCount(zoneAID, rankPoint);
                }

                VFieldManager.Instance.SetClearField(false);

                UI_Control.Instance.UIOn_ExplorerResult(1, beforeFailGold, ComebackCamp, addGold);


            }, (netPackage) => {


                VFieldManager.Instance.SetClearField(false);

                UI_Control.Instance.UIOn_ExplorerResult(1, beforeFailGold, ComebackCamp, 0);
            });
        }
        else
        {
            // With no loaded character the next stage is entered locally, without a server
            // request.
            if (VAccountManager.Instance.IsLoadCharacter() == false)
            {
                coGoEnd = null;

                VFieldManager.Instance.SetNextField(false);
                GameManager.Instance.MoveStage(DeleteStage);
            }
            else
            {
                int nextAID = VFieldManager.Instance.GetNextFieldAID();

                // Success reads the next zone and map ids from StrParam2 and StrParam3 and
                // optional reward JSON from StrParam4. A darkness dungeon applies the ids and
                // moves on. Otherwise a present reward opens the floor reward UI without calling
                // NextStage here, and an empty one moves on at once.
                VFieldManager.Instance.NetMoveField(0, nextAID, 1, (netPackage) => {

                    Debug.Log("---------------------------------------------------------------------------------------- 11111");
                    ActionResult actionMap = netPackage.GetResponseData();
                    string result_value1 = actionMap.Get<string>("StrParam2");
                    string result_value2 = actionMap.Get<string>("StrParam3");
                    string result_value3 = actionMap.Get<string>("StrParam4");

                    int nextZoneAID = result_value1.ToInt();
                    int nextMapAID = result_value2.ToInt();

                    if (VFieldManager.Instance.IsDarknessDungeon() == true)
                    {
                        VFieldManager.Instance.MoveFieldAssetID(nextZoneAID, nextMapAID);

                        NextStage();
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(result_value3) == false)
                        {
                            VRewardItem rewardData = result_value3.ParseJson<VRewardItem>();

                            Debug.LogFormat("FieldClearReard. type={0}, id={1}, value={2}", rewardData.m_Type, rewardData.m_ID, rewardData.m_Count);

                            UI_Control.Instance.UIOn_FloorReward(AutoMode, rewardData.m_Type, rewardData.m_ID, rewardData.m_Count);
                        }
                        else
                        {
                            NextStage();
                        }
                    }


                }, (netPackage) => {

                    // Failure undoes the exit: the MoveEntrance loops stop, coGoEnd is cleared so
                    // CheckEntrance can start GoEnd again, and UI and control come back.
                    moveNextField = false;
                    coGoEnd = null;
                    script_ui.MainUIOn(true);
                    DisableControl(false);
                });

            }
        }
    }

    public void NextStage()
    {
        // Clearing coGoEnd lets the next field's exit start GoEnd again. Per-field data is reset
        // before DeleteStage is handed to MoveStage, and DeleteStage destroys the map and turns
        // the pet light off.
        coGoEnd = null;
        VFieldManager.Instance.ClearLocalObjData();
        VUserManager.Instance.OnNewField();
        GameManager.Instance.MoveStage(DeleteStage);
    }

    public void DeleteStage()
    {
        script_respawn.DestroyMap();
        script_torchLight.ShowPetOff();
    }

    /// <summary>
    /// Moves one ally each frame until moveNextField turns false. The ally ahead is resolved once
    /// at the start, so later removals do not change whom it follows.
    /// </summary>
    IEnumerator MoveEntrance(int _index, Vector3 _pos, Vector3 _dir)
    {
        Debug.Log("Start Move Entrance coRuootine calling");
        Character beforeCha = null;
        Character iter = CharacterContainer.Instance.GetAlly(_index);

        Transform chaTrans = iter._trans;

        SetMoveSpeed(iter, 1);
        SetMoveMotion(iter, true);
        speedFactor = 2;
        // An ally behind a camp unit is treated as a leader, because that unit is removed from the
        // party in GoEnd.
        if (_index >=1)
        {
            beforeCha = CharacterContainer.Instance.GetAlly(_index - 1);

            if (beforeCha.GetPlayerUnit().m_Data.m_invenType == (int)defineData.eInvenType.EQUIPMENT_SAUROM_CAMP)
            {
                beforeCha = null;
            }
        }

        while(moveNextField == true)
        {
            if (beforeCha == null)//앞에 사람없을때
            {
                // A leader walks straight along -_dir at 3 units per second and faces that way.
                Vector3 nextPos = chaTrans.position + (-_dir) * Time.deltaTime * 3;

                iter.SetPosition(nextPos,0.01f);


                Vector3 rotTarget = chaTrans.position - _dir;
                iter.RotationTarget(rotTarget, 5);
            }
            else
            {

                Vector3 moveDir = iter.position - beforeCha.position;
               
                // A follower steps along the gap to the ally ahead, scaled by 3. A gap of 2 units
                // gives 6 units per second, and the step shrinks as the gap closes, so followers
                // ease in behind without overtaking.
                Vector3 nextPos = chaTrans.position + (-moveDir) * Time.deltaTime * 3;

                iter.SetPosition(nextPos, 0.01f);


                Vector3 rotTarget = chaTrans.position - moveDir;
                iter.RotationTarget(rotTarget, 5);
            }
             

            yield return null;
        }
    }

    /// <summary>
    /// Returns whether the tile is an encounter area; BreakObj runs the same check but ignores the
    /// result.
    /// </summary>
    bool CheckAttack(IntVector2 _tileIndex)
    {
        bool isBattle = script_respawn.IsEncountArea(_tileIndex);

        return isBattle;
    }

    /// <summary>
    /// Starts SetBattleMode(true, _delay) as a coroutine and returns immediately.
    /// </summary>
    public void DelayBattleMode(float _delay = 1)
    {
        StartCoroutine(SetBattleMode(true, _delay));
    }

    /// <summary>
    /// Read-only count that GoEnd resets to 0 whenever the party leaves a field.
    /// </summary>
    public int BattleCount
    {
        get
        {
            return battleCount;
        }
    }
}
