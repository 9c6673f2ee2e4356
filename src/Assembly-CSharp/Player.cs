/*
 * Handles the battle part of the player controller: entering and leaving battle mode, per-turn
 * setup, the round limit and the reaper that punishes it, and building each character's move and
 * attack tiles. SetBattleMode is a coroutine that flips battleMode at once, then on entry settles
 * allies into place, waits for the torch and starts the PawnHandler turn system with EndRound as
 * its round callback; on exit it stops that system and resolves the outcome for each game mode.
 * BeginFightTurn prepares each new turn before handing it to moveManager, and OnEndTurn closes it.
 * Shared state such as battleMode, curTurnCha, skillContextStack, posHistory and skipCount ties
 * these steps together, with OnBattleStart resetting most of it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CharacterFarme.MoveSystem;
using Facebook.Unity;
using GameAsset;
using HFramework;
using VGameData;
using Assets.script;
using Assets.script.Turn;
using Random = UnityEngine.Random;

public partial class Player : MonoBehaviour, iPlayerManager, iBuffPresenter
{
	/// <summary>
	/// battleMode is set before the first yield, so other code sees the new mode straight away.
	/// Camera, UI and turn changes wait one frame, then for the leader's emotion animation to
	/// finish, then for the optional _delay (applied only when above zero).
	/// </summary>
	private IEnumerator SetBattleMode(bool _on, float _delay = 0f)
	{
		Debug.Log("Battle Mode: " + _on);

		battleMode = _on;

		yield return null;

		targetTileTrans = null;

		if (leaderCha != null)
		{
			while (leaderCha.CurrentAnimationStateHash() == Hash.animKey_emotion)
			{
				yield return null;
			}
		}

		if (_delay > 0f)
		{
			yield return new WaitForSeconds(_delay);
		}

		keyDown = false;

		script_cam.SetBattleCamera(battleMode);
		script_cam.SetUpCamAngle(battleMode);

		battleStart = null;

		// Both entry and exit restore normal time scale.
		Time.timeScale = 1f;

		if (_on)
		{
			beforelifeParty = CharacterContainer.Instance.GetAlliesCount();

			// Cleared here so the wait further down holds until torchImpact turns true again; in
			// PvP it is set directly instead.
			torchImpact = false;

			Debug.Log("===========Battle Start===========");

			this.OnBattleStart();

			script_respawn.VisionPathOff();

			UIRefreshManager.Instance.ItemUseMode(0);

			// Allies face the first battle enemy, so entry assumes at least one enemy is
			// registered.
			Vector3 targetEnemyPos = CharacterContainer.Instance.GetBattleEnemy(0)._trans.position;
			// For about 0.5 seconds of summed frame time, allies glide toward _targetPos, each
			// later ally faster (5 + order units per second; the third ally moves at 7). Arrived
			// allies leave move mode and turn to the enemy. While the leader plays its break
			// animation, delay is reset to 0, which restarts the window. The return only ends that
			// ally's step, so order is not increased for it.
			float delay = 0f;
			while (delay < 0.5f)
			{
				int order = 0;
				CharacterContainer.Instance.LoopAllies(iter =>
				{
					if (iter == leaderCha && leaderCha.CurrentAnimationStateHash() == Hash.anim_break)
					{
						delay = 0;
						return;
					}
					if(iter.position == iter._targetPos)
					{
						if(iter._moveOn)
						{
							iter._moveOn = false;
							SetMoveSpeed(iter, 1f);
							iter.SetAnimBool(Hash.animKey_moveMode, false);
						}
						iter.RotationTarget(targetEnemyPos, 12);
					}
					else
					{
						iter.position = Vector3.MoveTowards(iter.position, iter._targetPos, Time.deltaTime * (5+order));
						iter.RotationTarget(iter._targetPos, 12);
					}
					++order;
				});
				delay += Time.deltaTime;
				yield return null;
			}
			// Move mode is cleared for every ally after the window, whether or not it reached its
			// target.
			CharacterContainer.Instance.LoopAllies(iter =>
			{
				iter.SetAnimBool(Hash.animKey_moveMode, false);
			});
			
			SetGrabTorch(true);

			if (leaderCha == null)
			{
				leaderCha = CharacterContainer.Instance.GetAlly(0);
			}
			while (leaderCha.IsPlayingEmotionAnim)
			{
				yield return null;
			}

			// PvP skips this wait; other modes stay here until torchImpact becomes true.
			while (!torchImpact && VUserManager.Instance.GameMode != VUserManager.GAME_MODE.PVP)
			{
				yield return null;
			}
			// The round limit comes from config: PVP_ROUND_MAX in PvP, BATTLE_REAPER_ROUND
			// otherwise. EndRound is called with the current and maximum round.
			if (VAccountManager.Instance.IsLoadCharacter())
			{
				if (VUserManager.Instance.GameMode == VUserManager.GAME_MODE.PVP)
				{
					torchImpact = true;
					PawnHandler.Instance.StartTurnSystem(VGConfig.Instance.Get("PVP_ROUND_MAX").ToInt(), EndRound);
				}
				else
				{
					PawnHandler.Instance.StartTurnSystem(VGConfig.Instance.Get("BATTLE_REAPER_ROUND").ToInt(), EndRound);	
				}
			}
			else
			{
				//첫로그인 설명메시지때문에 라운드 체크 안함.
				PawnHandler.Instance.StartTurnSystem();

				// The tile guide is loaded once, cached in set_tileGuide, shown only on this path
				// and hidden again when battle ends.
				if(set_tileGuide == null)
				{
					set_tileGuide = UIRefreshManager.Instance.ResourcesLoadGUI("UI/set_tileGuide");
				}
				if(set_tileGuide != null)
				{
					set_tileGuide.gameObject.SetActive(true);
				}
			}

			this.script_ui.RefreshBattleOrderUI();

			this.PlayBattleBGM();
			UI_Control.Instance.GetSoundObj().BattleStart();
			
			CalculateAutoSkill();
		}
		else
		{
			// Leaving battle during auto explore stops automation if IsContinueAutoExplore finds a
			// weakened human ally.
			if(VUserManager.Instance.GameMode == VUserManager.GAME_MODE.EXPLORE)
			{
				if(AutoMode)
				{					
					int vampCount = 0;
					
					if (IsContinueAutoExplore(out vampCount) == false)
					{
						CommonPopupManager.Instance.SimpleError(Localization.Get("warning_use_batscroll_2"));
						EndAutoExplore();
					}
				}
			}

			// Turn system and move manager are stopped before OnBattleEnd, with one frame between
			// them.
			SetGrabTorch(true);
			PawnHandler.Instance.EndTurnSystem();

			MoveManager.SetBattleEnd();

			yield return null;

			OnBattleEnd();

			ef_select.gameObject.SetActive(false);

			switch(VUserManager.Instance.GameMode)
			{
				// When no enemies remain and another wave exists, a confirm popup shows
				// totGoldValue in both format slots; confirming returns to camp.
				case VUserManager.GAME_MODE.DUNGEON:
					if( CharacterContainer.Instance.GetBattleEnemiesCount() == 0 && VDungeonManager.Instance.HasNextWave() )
					{
						string sMsg = Localization.Get("UI_GoldDungeonFinishMessage");
						CommonPopupManager.Instance.StartPopup( CommonPopupManager.ePopupType.CONFIRM, GameManager.Instance.StringFormat(sMsg, totGoldValue.ToString(), totGoldValue.ToString()), () =>
						{
							this.ComebackCamp();
						}, null);
					}
				break;
				case VUserManager.GAME_MODE.PVP:
					{
						VPvPManager.Instance.EndPvP(true);
					}
					break;
			}
		    
			this.PlayMapBGM();
			UI_Control.Instance.GetSoundObj().BattleEnd();

			if(set_tileGuide != null)
			{
				set_tileGuide.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Round callback. Reaching or passing the maximum round calls the reaper; the UI round counter
	/// is refreshed in every case.
	/// </summary>
	private void EndRound(int _curRound, int _maxRound)
	{
		if (_curRound >= _maxRound)
		{
			CallReapers();
		}
		
		script_ui.RefreshRound(_curRound, _maxRound);

		//적 캐릭터가 자동시스템 통과 후에 막혀있으니까 자동탐색을 종료시킴.
		bool samePos = true;
		// samePos stays true only if every compared ally is resting on the tile recorded for its
		// index in posHistory. Allies past the end of posHistory are ignored and keep their
		// isRest. Compared allies have isRest cleared for the next round.
		if (AutoMode)
		{
			CharacterContainer.Instance.LoopAllies((iter, i) =>
			{
				bool result = true;
				if(i >= posHistory.Count)
				{
					return;
				}
				if(posHistory[i] == iter._tileIndex && iter.isRest)
				{
					samePos = (samePos == result);
				}
				else
				{
					samePos = false;
				}
				
				iter.isRest = false;
			});
			
			if(samePos)
			{
				++skipCount;
			}

			// After three stuck rounds (skipCount 3 > 2), auto explore ends. skipCount goes back
			// to 0 only when the popup is confirmed or a battle starts.
			if(2 < skipCount)
			{
				CommonPopupManager.Instance.StartPopup( CommonPopupManager.ePopupType.CONFIRM, Localization.Get("confirm_NotFoundPath"), () =>
				{
					skipCount = 0;
				}, null);
				this.EndAutoExplore();
			}
		}
	}

	/// <summary>
	/// Points the torch light at the same transform the camera follows; SetCamTargetPos moves only
	/// the camera.
	/// </summary>
	public void SetCamTarget(Transform _trans, float _speed)
	{
		this.script_cam.SetTarget(_trans, _speed);
		this.script_torchLight.target = _trans;
	}

	public void SetCamTargetPos(Vector3 _pos, float _speed = 5f)
	{
		this.script_cam.SetTargetPos(_pos, _speed);
	}

	/// <summary>
	/// Always ends auto explore. The reaper appears only if at least one battle enemy still has
	/// _life; if all are dead, nothing else happens.
	/// </summary>
	private void CallReapers()
	{
		Debug.Log("Call reaper");
		if (AutoMode)
		{
			EndAutoExplore();
		}

		bool allDead = true;
		CharacterContainer.Instance.LoopBattleEnemies(iter =>
		{
			if (iter._life)
			{
				allDead = false;
			}
		});

		if (allDead == false)
		{
			StartCoroutine(coReaperAction());
		}
	}

	/// <summary>
	/// Pauses the turn system for the whole sequence and resumes it at the end. The reaper object
	/// is loaded once and cached; its two attack clips are slowed to 0.3 speed only on that first
	/// load.
	/// </summary>
	private IEnumerator coReaperAction()
	{
		PawnHandler.Instance.PauseTurn();

		Animation anim_reaper = null;
		if (reaper == null)
		{
			reaper = GameManager.Instance.ResourcesLoadGameObject("Summon/reaper");
			anim_reaper = reaper.GetComponent<Animation>();
			anim_reaper["attack"].speed = 0.3f;
			anim_reaper["attack_i"].speed = 0.3f;
		}
		else
		{
			anim_reaper = reaper.GetComponent<Animation>();
		}

		anim_reaper.Play("attack");

		reaper.transform.rotation = Quaternion.Euler(0, -135, 0);
		// The reaper stands at the average ally position, raised to the highest ally. For allies
		// at y 0 and y 2, it is placed at y 2. maxHeight starts at -100 so any real height
		// replaces it.
		Vector3 reaperPos = Vector3.zero;
		float maxHeight = -100;
		CharacterContainer.Instance.LoopAllies(iter =>
		{
			reaperPos += iter.position;
			if (maxHeight < iter.position.y)
			{
				maxHeight = iter.position.y;
			}
		});
		reaperPos /= CharacterContainer.Instance.GetAlliesCount();
		reaperPos.y = maxHeight;
		reaper.position = reaperPos;

		reaper.gameObject.SetActive(true);

		Material mat = reaper.GetChild(1).GetComponent<SkinnedMeshRenderer>().material;
		
		float alpha = 0f;
		script_torchLight.LightChangeOnColor(Color.red);

		SetCamTargetPos(reaperPos, 5.0f);

		// The 0.25 default holds only when no field or zone info exists. Zone mode 5 uses its own
		// config key; otherwise the difficulty name picks a key, and unknown names share the HELL
		// key.
		float reaperDmgFactor = 0.25f; //default
		VGFieldInfo fieldInfo = VFieldManager.Instance.GetFieldInfo();
		if( fieldInfo != null && fieldInfo.m_AssetZone != null )
		{
			T_Field_Zone_Info tAssetZone = fieldInfo.m_AssetZone;
			
			string diffName = tAssetZone._difficulty_name;
			if( tAssetZone._mode == 5 )/*DARKNESS*/
			{
				reaperDmgFactor = (VGConfig.Instance.Get("BATTLE_REAPER_ATTACK_PCT_DARKNESS").ToFloat());
			}
			else
			{
				switch( diffName )
				{
				case "STORY":
				case "NORMAL":
					reaperDmgFactor = (VGConfig.Instance.Get("BATTLE_REAPER_ATTACK_PCT_1").ToFloat());
					break;
					
				case "HERO":
					reaperDmgFactor = (VGConfig.Instance.Get("BATTLE_REAPER_ATTACK_PCT_2").ToFloat());
					break;
					
				case "LEGEND":
					reaperDmgFactor = (VGConfig.Instance.Get("BATTLE_REAPER_ATTACK_PCT_3").ToFloat());
					break;
					
				case "HELL":
					reaperDmgFactor = (VGConfig.Instance.Get("BATTLE_REAPER_ATTACK_PCT_4").ToFloat());
					break;
					
				default:
					reaperDmgFactor = (VGConfig.Instance.Get("BATTLE_REAPER_ATTACK_PCT_4").ToFloat());
					break;
				}
			}
		}


		// The factor is shown as a whole percentage: 0.25 becomes 25.
		string info_reaper = string.Format(Localization.Get("info_Reaper"), (int)(reaperDmgFactor * 100f));
		script_ui.ShowBattleTxt(Localization.Get("SpawnReaper"), info_reaper, Color.magenta);

		// While the attack clip plays, the shader alpha climbs toward 3 at 4 per second, about
		// 0.75 seconds to full.
		while (anim_reaper.IsPlaying("attack"))
		{
			if (alpha < 3f)
				alpha = Mathf.MoveTowards(alpha, 3f, Time.deltaTime * 4f);

			mat.SetFloat(Hash.shader_alpha, alpha);
			yield return null;
		}

		script_cam.HitCam();

		UI_Control.Instance.GetSoundObj().SkillCast();
		reaper.GetChild(2).GetComponent<ParticleSystem>().Play();

		// Damage lands after the attack clip ends, together with the camera hit, particles,
		// refraction effect and shake.
		DealReapers(reaperDmgFactor);

		pt_deadRefraction.transform.position = reaper.position;
		pt_deadRefraction.Play();

		StartCoroutine(GameManager.Instance.ShakeTrans(Camera.main.transform, new Vector3(0.1f, 0f, 0f), 40, 5, null, false, -0.8f));
		anim_reaper.Play("attack_i");

		// Fading restarts from 2, not 3, and falls at 2 per second, so it takes about one second
		// before the reaper is hidden.
		alpha = 2f;
		while (alpha > 0)
		{
			alpha = Mathf.MoveTowards(alpha, 0f, Time.deltaTime * 2f);
			mat.SetFloat(Hash.shader_alpha, alpha);
			yield return null;
		}

		script_torchLight.LightChangeOff();
		reaper.gameObject.SetActive(false);

		PawnHandler.Instance.ResumeTurn();
	}

	/// <summary>
	/// Each ally takes pure damage equal to its max HP times the factor, truncated. Max HP 1000 at
	/// 0.25 gives 250. No attacker is passed.
	/// </summary>
	private void DealReapers(float _reaperDmgFactor)
	{
		CharacterContainer.Instance.LoopAllies(iter =>
		{
			int calcDmg = (int)(iter._maxHp * _reaperDmgFactor);
			OnDamage((int)DamageType.dtPure, calcDmg, false, null, iter, false, false);
		});
	}
	
	/// <summary>
	/// Returns false when any humanType 0 ally is at or below half HP: 50/100 gives 0.5 and stops.
	/// Units of type 2 are skipped entirely. vampCount reports how many allies have humanType 1 or
	/// more.
	/// </summary>
	public bool IsContinueAutoExplore(out int vampCount)
	{
		//진행불가
		bool hasHalfHpHuman = false;
		int retCount = 0;
		int aliveCount = 0;
		CharacterContainer.Instance.LoopAllies(iter =>
		{
			//펫체크
			if (iter.GetFieldUnitData().GetUnitType() == 2)
				return;
			
			if (iter.GetHP() > 0)
			{
				++aliveCount;
			}
			if (iter.GetPlayerUnit().m_Data.m_humanType == 0)
			{
				float hpPercent = ((float)iter.GetHP() / (float)iter._maxHp);
				if (hpPercent <= 0.5f)
					hasHalfHpHuman = true;
			}
			else if (iter.GetPlayerUnit().m_Data.m_humanType >= 1)
			{
				retCount += 1;
			}
		});
		vampCount = retCount;

		if (hasHalfHpHuman)
		{
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// Per-turn setup. The checks run in order: auto explore, lifeTime countdown, no allies (stage
	/// fail), no enemies (leave battle). Only after these does battle mode matter.
	/// </summary>
	private void BeginFightTurn(Character _startCha, PawnObserver.TurnType _turnType)
	{
		int vampCount = 0;
		if (AutoMode && IsContinueAutoExplore(out vampCount) == false)
		{
			CommonPopupManager.Instance.SimpleError(Localization.Get("warning_use_batscroll_2"));
			EndAutoExplore();
		}

		HideTileInfo();
		
		
		// A positive lifeTime counts down once per turn start; the character dies at the start of
		// the turn where it would reach 0. lifeTime 3 goes to 2, then 1, then dies on the third
		// turn. Zero or negative values are never counted down.
		if(_startCha.lifeTime > 0)
		{
			if (_startCha.lifeTime-1 <= 0)
			{
				OnEndTurn(_startCha);
				DeadCharacter(null, _startCha);
				return;
			}
			--(_startCha.lifeTime);
		}

		if (CharacterContainer.Instance.GetAlliesCount() <= 0)
		{
			this.StageFail();
			return;
		}

		if (CharacterContainer.Instance.GetBattleEnemiesCount() <= 0)
		{
			StartCoroutine(SetBattleMode(false));
			return;
		}

		if (_startCha.IsEnemyCamp)
		{
			_startCha.gameObject.SetActive(true);
		}

		curTurnCha = _startCha;

		_startCha.useActiveSkill = false;
		_startCha.isAnimDone = false;

		//연계기 배율 초기화
		_startCha.ChainAtkDmgRate = 1.0f;

		// Outside battle mode, the turn state above is reset but no camera, UI or movement work is
		// done.
		if (battleMode == false)
		{
			return;
		}
		
		if (_startCha._life == false)
		{
			WaitingStand(0.2f);
			return;
		}

		script_ui.PortraitTurnOn(curTurnCha);
		script_ui.RefreshBattleOrderUI();

		// For automated or enemy-side turns, the camera aims halfway between the actor and its
		// chosen target. An actor at (0,0,0) and target at (4,0,2) gives (2,0,1).
		// Player-controlled turns follow the actor instead and show the turn marker.
		if (AutoMode || curTurnCha.campPosition == Character.defEnemyCamp || curTurnCha.campPosition == Character.defPvPCamp)
		{
			Vector3 centerPos = _startCha._trans.position;
			curNearEnemy = MoveManager.GetAttackDestTarget(_startCha,
				CharacterContainer.Instance.GetBattleEnemies(_startCha));
			if (curNearEnemy != null && curNearEnemy._trans != null)
			{
				centerPos = (centerPos + curNearEnemy.position) * 0.5f;
			}
			SetCamTargetPos(centerPos, 1);
		}
		else
		{
			script_cam.SetTargetDirect(_startCha._trans, 6.0f);
			ShowEf_CurTurn();
		}

		bool IsuseActiveSkill = false;
		IsuseActiveSkill = curTurnCha.GetUnitData().IsExistSkill(curTurnCha._activeSkillIndex);
		// isUsedAutoSkill is 0 when the active skill exists and is off cooldown, and 2 otherwise.
		if (IsuseActiveSkill && curTurnCha.ActiveSkillCoolTime <= 0)
		{
			//스킬 준비 되 있음.
			curTurnCha.isUsedAutoSkill = 0;
			
		}
		else
		{
			//스킬 타입이 사용X
			curTurnCha.isUsedAutoSkill = 2;
		}


		if (_turnType == PawnObserver.TurnType.CounterTurn)
		{
			string usnm = !curTurnCha.IsMonster ? curTurnCha._resName : Character.ENEMY_RES;
			script_ui.ShowTileMsg(curTurnCha._uniqID, Localization.Get("UI_Combat_Counter"), string.Empty, string.Empty, usnm, false);
		}
		else if (_turnType == PawnObserver.TurnType.ChainAttackTurn)
		{
			string usnm = !curTurnCha.IsMonster ? curTurnCha._resName : Character.ENEMY_RES;
			script_ui.ShowTileMsg(curTurnCha._uniqID, Localization.Get("UI_Combat_ChainAttack"), string.Empty, string.Empty, usnm, false);
		}
		else if (_turnType == PawnObserver.TurnType.InstanceAttackTurn)
		{
			//적 선제 공격인데 예외 체크.
			if (!curTurnCha._targetEnemy.IsLive)
			{
				_startCha.isAnimDone = true;
				curTurnCha.NotifyTurnEnd();
				return;
			}

			string usnm = !curTurnCha.IsMonster ? curTurnCha._resName : Character.ENEMY_RES;
			script_ui.ShowTileMsg(curTurnCha._uniqID, Localization.Get("UI_Combat_SupportAttack"), string.Empty, string.Empty, usnm, false);
		}
		else if (_turnType == PawnObserver.TurnType.ReservationTurn)
		{
			if (curTurnCha.reservedAction != null)
			{
				EffectManager.Instance.EffectOn(EffectManager.FXTYPE.Hit, curTurnCha._trans.position);
			}
		}

		// moveManager receives the turn only after all the checks above pass; isRest is cleared
		// afterwards.
		moveManager.BeginTurn(_startCha, _turnType, battleMode);

		_startCha.isRest = false;
	}

	/// <summary>
	/// Move radius is 4 plus 2 for each MoveCount above 2, so MoveCount 4 gives 8. The own tile is
	/// always the first behaviour tile, as Regenerate, so the own-tile entry in the loop is
	/// skipped.
	/// </summary>
	public void SetMoveAreaAndAttackAbleList(Character _checkCha, bool isReset = true)
	{
		int moveableCount = 4;
		if (_checkCha.MoveCount > 2)
		{
			int chaMoveCount = (_checkCha.MoveCount - 2);
			moveableCount += chaMoveCount * 2;
		}

		
		List<IntVector2> calcPosArray = VSkillManager.Instance.GetAttackArea(moveableCount, _checkCha._tileIndex, true);

		_checkCha.behaviourTile.Clear();
		_checkCha.behaviourTile.Add(ActionTile.MakeActiveTile(this, ActionTile.TileType.Regenerate, _checkCha._tileIndex, _checkCha));

		if (_checkCha.IsMoveAble() == true)
		{
			// Candidate tiles are walked from the end. Rejected tiles are removed; skipped tiles
			// keep their entry but get no action tile.
			for (int i = calcPosArray.Count - 1; i >= 0; --i)
			{
				bool isDel = false;
				ActionTile.TileType tileType = ActionTile.TileType.None;
				// 자기 자신은 포함 해제.
				if(_checkCha._tileIndex == calcPosArray[i])
				{
					continue;
				}
				// 이동 타일이 캐릭터 일경우.
				if (CharacterContainer.Instance.GetBattleEnemy(_checkCha, calcPosArray[i]) != null)
				{
					isDel = true;
				}
				else
				{
					Character allyTargetCha = CharacterContainer.Instance.GetAlly(_checkCha, calcPosArray[i]);
					if (allyTargetCha != null)
					{
						isDel = true;

						// 상태이상 걸리면 스킵
						if (_checkCha.bFlagUncontrol == true)
						{
							continue;
						}

						// 아군은 연계기 부분 체크.
						Character otherAlly = allyTargetCha;
						
						if(otherAlly != null && otherAlly.bFlagUncontrol == false && otherAlly.bFlagSnare == false)
						{
							if (otherAlly.GetBuff(312127).Count > 0)
							{
								continue;
							}
							List<IntVector2> checkAttackArea = VSkillManager.Instance.GetAttackArea(_checkCha._attack_range,
								otherAlly._tileIndex);
							List<IntVector2> atkAreaArray = VSkillManager.Instance.GetAttackArea(otherAlly._attack_range,
								_checkCha._tileIndex);

							// 연계기 타입은 적이 범위 내에 1명이라도 있으면 연계기 진행.
							bool canChainAttackArea = false;
							bool otherEnemyInRange = false;
							for (int j = 0; j < checkAttackArea.Count; ++j)
							{
								Character target = CharacterContainer.Instance.GetBattleEnemy(_checkCha, checkAttackArea[j]);
								if (target != null && target.bFlagHide == false)
								{
									canChainAttackArea = true;
									break;
								}
							}
							for (int j = 0; j < atkAreaArray.Count; ++j)
							{
								Character target = CharacterContainer.Instance.GetBattleEnemy(_checkCha, atkAreaArray[j]);
								if (target != null && target.bFlagHide == false)
								{
									otherEnemyInRange = true;
									
									break;
								}
							}
							
							if (canChainAttackArea && otherEnemyInRange)
							{
								isDel = false;
								tileType = ActionTile.TileType.ChainAttack;
							}
						}
					}
					// 아무것도 없는 타일일경우.
					else if (GameManager.Instance.GetTileTrans(calcPosArray[i]) == null)
					{
						isDel = true;
					}
				}

				if (isDel)
				{
					calcPosArray.Remove(calcPosArray[i]);
					continue;
				}
				int height = 0;
				int realDist = IntVector2.Distance(calcPosArray[i], _checkCha._tileIndex);
				height = IntVector2.DistanceCross(calcPosArray[i], _checkCha._tileIndex);
				
				// Plain tiles at distance 1 or less become Regenerate, farther ones Battle_Move.
				// height comes from DistanceCross.
				if (tileType == ActionTile.TileType.None)
				{
					if (realDist <= 1)
					{
						tileType = ActionTile.TileType.Regenerate;
					}
					else
					{
						tileType = ActionTile.TileType.Battle_Move;
					}
				}
				
				ActionTile setTile = ActionTile.MakeActiveTile(this, tileType, calcPosArray[i], _checkCha, height);
				_checkCha.behaviourTile.Add(setTile);
			}
		}

		// Attack reach is 3 plus 1 for each MoveCount above 2; the distance below must be strictly
		// smaller. MoveCount 4 gives 5, so distances up to 4 qualify.
		int attackMoveableCount = 3;
		if (_checkCha.MoveCount > 2)
		{
			attackMoveableCount += _checkCha.MoveCount - 2;
		}

		// 적은 타일을 순회하여 유효타일 판별한다.
		CharacterContainer.Instance.LoopBattleEnemies(_checkCha, iter =>
		{
			// 은신 처리 해결.
			// 기타 사유 이동불가는 AI에서 컨트롤한다.
			if (iter.bFlagHide == false)
			{
				// 졸탄호드 대응
				if (iter.IsBoss)
				{
					bool hasBoss = false;
					var pos = VSkillManager.Instance.GetAttackArea(2, iter._tileIndex);
					for (int i = 0; i < pos.Count; ++i)
					{
						var attackAbleTile = VSkillManager.Instance.GetAttackArea(_checkCha._attack_range, pos[i]);
						
						for (int j = 0; j < attackAbleTile.Count; ++j)
						{
							// 이동가능 횟수 체크.
							if (IntVector2.Distance(attackAbleTile[j], _checkCha._tileIndex) < attackMoveableCount)
							{
								// 타일 정보로 해당 타일 위에 아군이 있는지 없는지 체크.
								var otherChaOnTile = CharacterContainer.Instance.GetAlly(_checkCha, attackAbleTile[j]);

								if (otherChaOnTile == null || otherChaOnTile == _checkCha)
								{
									// 타일이 유효한지 체크							
									if (GameManager.Instance.GetTileTrans(attackAbleTile[j]) != null)
									{
										// A qualifying tile that already has an action tile
										// becomes an attack tile for this enemy. The enemy still
										// joins the attack list when no action tile exists there,
										// for example when the mover cannot move.
										ActionTile findActionTile = _checkCha.behaviourTile.Find(m => m.tileIndex == attackAbleTile[j]);
										if (findActionTile != null)
										{
											 findActionTile.ChangeAttackTile(iter);
										}

										hasBoss = true;
									}
								}
							}
						}
					}

					if (hasBoss)
					{
						_checkCha.AddAttackAbleList(iter);
					}
				}
				else
				{
					var attackAbleTile = VSkillManager.Instance.GetAttackArea(_checkCha._attack_range, iter._tileIndex);

					bool hasTarget = false;
					
					for (int i = 0; i < attackAbleTile.Count; ++i)
					{
						// 이동가능 횟수 체크.
						if (IntVector2.Distance(attackAbleTile[i], _checkCha._tileIndex) < attackMoveableCount)
						{
							// 타일 정보로 해당 타일 위에 아군이 있는지 없는지 체크.
							var otherChaOnTile = CharacterContainer.Instance.GetAlly(_checkCha, attackAbleTile[i]);

							if (otherChaOnTile == null || otherChaOnTile == _checkCha)
							{
								// 타일이 유효한지 체크							
								if (GameManager.Instance.GetTileTrans(attackAbleTile[i]) != null)
								{
									// 보스와 동일하게 타일갱신 / 공격타일이 무조건 존재함.
									ActionTile findActionTile = _checkCha.behaviourTile.Find(m => m.tileIndex == attackAbleTile[i]);
									if (findActionTile != null)
									{
										findActionTile.ChangeAttackTile(iter);
									}

									hasTarget = true;
								}
							}
						}
					}

					if (hasTarget)
					{
						_checkCha.AddAttackAbleList(iter);
					}
				}
			}
		});
	}

	/// <summary>
	/// Moves the current-turn marker onto curTurnCha, so curTurnCha must already be set.
	/// </summary>
	private void ShowEf_CurTurn()
	{
		ef_curTurn.position = curTurnCha.position;
		ef_curTurn.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Breakable objects are passed only for monster turns; other turns pass null.
	/// </summary>
	public void UpdateExclude(Character _baseCha)
	{
		List<objStat> breakObjs = null;
		if (_baseCha.IsMonster == true)
			breakObjs = script_respawn.GetBreakObjs();

		moveManager.UpdateExclude(CharacterContainer.Instance.GetAllies(_baseCha), CharacterContainer.Instance.GetBattleEnemies(_baseCha), breakObjs);
	}

	/// <summary>
	/// A null endCha falls back to curTurnCha, and with both null nothing happens. Pending skill
	/// contexts are cleared instead of calling MoveManager.TurnEnd. The cooldown is refreshed
	/// either way.
	/// </summary>
	public void OnEndTurn(Character endCha)
	{
		Debug.Log("######## End turn ############" + (endCha != null ? endCha.name : string.Empty));
		if (endCha == null)
		{
			if (curTurnCha == null)
			{
				return;
			}
			
			endCha = curTurnCha;
		}

		endCha.isAnimDone = true;
		
		if (this.skillContextStack.Count == 0)
		{
			MoveManager.TurnEnd(endCha);
		}
		else
		{
			this.skillContextStack.Clear();
		}

		RefreshSkillCooltime(endCha);
	}

	public void SetChangeAnimation(Character _cha, Animation _anim)
	{
		if (_cha != null && _anim != null)
		{
			_cha.SetChangeAnimation(_anim);
		}
	}
	
	/// <summary>
	/// Returns 0 for a null character.
	/// </summary>
	public int GetAnimState(Character _cha)
	{
		if (_cha != null)
		{
			return _cha.CurrentAnimationStateHash();
		}

		return 0;
	}

	/// <summary>
	/// The caster of the active skill context takes priority over the current turn character.
	/// </summary>
	public Character GetSkillCha()
	{
		if (activeSkillContext != null)
        {
			return activeSkillContext.caster;
        }

		return this.curTurnCha;
	}
	
	/// <summary>
	/// Reads skillCha, a separate field from GetSkillCha's result, and falls back to this object's
	/// own transform.
	/// </summary>
	public Transform GetSkillChaTrans()
	{
		if (this.skillCha != null)
        {
			return this.skillCha._trans;
        }

		return this.myTransform;
	}

	/// <summary>
	/// 무기회전이 있으면 무기회전을 리턴함.
	/// </summary>
	public Transform GetSkillWeaponTrans()
	{
		// Falls back to the character's first child transform when there is no weapon array or its
		// first slot is null; returns null when no skillCha exists.
		if (skillCha != null)
		{
			if (skillCha._weaponTrans == null)
			{
				return skillCha._trans.GetChild(0);
			}
			
			if (skillCha._weaponTrans[0] != null)
			{
				return skillCha._weaponTrans[0];
			}
			else
			{
				return skillCha._trans.GetChild(0);
			}
		}

		return null;
	}

	/// <summary>
	/// Returns the first ally's transform, or null when there are no allies.
	/// </summary>
	public Transform GetMainChaTrans()
	{
		if (CharacterContainer.Instance.GetAlliesCount() > 0)
		{
			return CharacterContainer.Instance.GetAlly(0)._trans;
		}

		return null;
	}

	/// <summary>
	/// Resets skipCount and the skill context stack, counts the battle, and closes all UI unless
	/// chat is open.
	/// </summary>
	private void OnBattleStart()
	{
		skipCount = 0;
		skillContextStack.Clear();
		battleCount++;
		PawnHandler.Instance.AllyReset();

		moveManager.Reset();

		if (UI_Control.Instance.IsOpenUI(eGUISetID.Chatting) == false)
		{
			UI_Control.Instance.CloseAllUI();
		}

		script_ui.SetBattleMode(true);

		line_path.positionCount = 0;

		ef_select.gameObject.SetActive(false);

		CharacterContainer.Instance.LoopAllies(iter =>
		{
			// Saves each ally's cooldown from before the battle. HP gauges are created once and
			// reactivated after that. Each ally's starting tile is appended to posHistory for
			// EndRound's stuck check.
			iter.BattleBeforeCoolTime = iter.ActiveSkillCoolTime;
			this.RefreshSkillCooltime(iter);

			iter.SetAnimBool(Hash.animKey_battleMode, battleMode);

			if (iter._hpGauge == null)
			{
				iter._hpGauge = script_ui.GetHpGauge(iter._trans, true);	// 캐릭터 머리위 체력 바
			}
			else
			{
				iter._hpGauge.gameObject.SetActive(true);
			}

			UIRefreshManager.Instance.RefreshBattleHpGauge(iter);
			posHistory.Add(iter._tileIndex);

			iter.OnBattleMode(true);
		});	// 아군 전투모드 온

		battleEnemyID = new List<long>();

		bool happenEnemyFirst = false;
		// The sudden attack roll happens once and only when lightOnMode is off, so either every
		// enemy gets a SuddenAttackTurn injected or none does.
		if (this.lightOnMode == false)
		{
			happenEnemyFirst = RandomUtils.IsHit(AssetManager.Instance.field_Common.Find(m => m._str_ID == "SUDDEN_ATTACK_RATE")._value);
		}

		for (int i = 0; i < CharacterContainer.Instance.GetBattleEnemiesCount(); i++)
		{
			var enemyCha = CharacterContainer.Instance.GetBattleEnemy(i);
			battleEnemyID.Add(enemyCha._uniqID);

			// Each enemy is registered with its GetINT value and its observer events are hooked up
			// before any turn is injected.
			PawnHandler.Instance.RegistEnemy(enemyCha, enemyCha.GetINT());
			SetPawnObserverEvent(enemyCha);

			// 불꽃 LightOn으로 게이지 바르기 전에 선공 가능하도록 수정.
			if (happenEnemyFirst)
			{
				PawnHandler.Instance.InjectTurn(enemyCha.Observer, PawnObserver.TurnType.SuddenAttackTurn);
			}

			if (enemyCha._hpGauge == null)
			{
				enemyCha._hpGauge = script_ui.GetHpGauge(enemyCha._trans, false);
			}
			else
			{
				enemyCha._hpGauge.gameObject.SetActive(true);
			}
		}

		script_respawn.SetBattleMode(true, battleEnemyID);

		// The event chat coroutine starts only in explore mode and only when OnEventActive(false)
		// returns true.
		if (eventChatMgr != null && eventChatMgr.OnEventActive(false) && VUserManager.Instance.GameMode == VUserManager.GAME_MODE.EXPLORE)
		{
			StartCoroutine(eventChatMgr.GetPlayCoroutine());
		}

		if (reaper != null)
		{
			reaper.gameObject.SetActive(false);
		}
	}
}
