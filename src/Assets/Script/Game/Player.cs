/*
 * Handles pointer input and tile picking for this partial Player component, and runs its death,
 * dissolve, revive, feather-warp and stage-failure flows. ControlStart works as a press, hold and
 * release state machine. The first pressed frame decides through keyDown and clickUI whether the
 * gesture belongs to the UI. While the pointer is held, it raycasts tiles and calls Pick, which
 * rebuilds the path preview and the targeting. On release it commits either a field move through
 * SetMovePath or a battle action through moveManager.MoveStartBattle. Fields such as
 * targetTileTrans, finalPath, pathLength, pathChange and existEnemy carry Pick's result to the
 * release step.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using HFramework;
using HFramework.Net;

using VGameData;
using Assets.script.Turn;

public partial class Player : MonoBehaviour, iPlayerManager, iBuffPresenter
{
	#region Old Unity Functions

	/// <summary>
	/// Rebuilds the selection marker, path line and target highlighting for the tile under the
	/// pointer. It leaves finalPath, pathLength, pathChange and existEnemy set for ControlStart's
	/// release branch to consume.
	/// </summary>
	private void Pick(Transform hitTrans)
	{
		TileIndex tile = null;
		// Comparing against the cached transform makes repeated calls during a drag do nothing
		// until the pointer reaches a different tile. This also holds when both are null.
		if (hitTrans == targetTileTrans)
		{
			return;
		}
		targetTileTrans = hitTrans;
		if (hitTrans != null)
		{
			tile = hitTrans.GetComponent<TileIndex>();
		}
		// Reset before branching, so a null tile or an unreachable target never leaves a stale
		// length behind.
		pathLength = 0;
		ActionTile selectedTile = null;
		if (tile != null)
		{
			IntVector2 toIndex = tile.GetIndex();
			if (!battleMode)
			{
				// In the field, picking the leader's own tile runs the pending arrivalAction once
				// and clears it, instead of pathfinding.
				if (toIndex == leaderCha._tileIndex)
				{
					// Finish Interact event
					if (arrivalAction != null)
					{
						arrivalAction();
						arrivalAction = null;
					}
				}
				else
				{
					// PathFinder fills finalPath and returns the step count, or -1 when there is
					// no path (handled below).
					pathLength = GameManager.Instance.PathFinder(ref finalPath, leaderCha._tileIndex, toIndex, false, true, null, 100);
				}
			}
			else
			{
				if (curTurnCha == null)
				{
					return;
				}

				if (curTurnCha._trans == null)
				{
					return;
				}

				// In battle only tiles listed in the turn character's behaviourTile can be picked.
				// Any other tile clears the marker, line and skill message and exits, while
				// targetTileTrans stays cached.
				selectedTile = curTurnCha.behaviourTile.Find(delegate (ActionTile m) { return m.tileIndex == toIndex; });
				if (selectedTile == null)
				{
					ef_select.gameObject.SetActive(false);
					line_path.positionCount = 0;
					script_ui.HideSkillMsg();
					return;
				}

				pathLength = GameManager.Instance.PathFinder(ref finalPath, curTurnCha._tileIndex, toIndex, false, true, null, 100);
			}

			// A result of -1 means no path. The message is shown and the length is normalised to
			// 0, so the line is cleared below.
			if (pathLength == -1)
			{
				UIRefreshManager.Instance.ShowMsg("msg_unmovable", "icon_x");
				pathLength = 0;
			}

			if (pathLength > 0)
			{
				// Tells the release step in ControlStart that a new path exists and SetMovePath
				// should run.
				pathChange = true;
				DrawLine();
			}
			else
			{
				line_path.positionCount = 0;
			}

			if (!isShop)
			{
				script_ui.HideAllFollowIcon();
			}
			existEnemy = false;
			if (!battleMode)
			{
				if (lightOnMode)
				{
					// Walks finalPath from index pathLength-1 down to 0 and stops at the first
					// encounter tile. For example, pathLength 3 checks [2], [1] and [0]. The
					// destination is checked separately only if none of these matched.
					for (int index = 0; index < pathLength; ++index)
					{
						if (script_respawn.IsEncountArea_Simple(finalPath[pathLength - index - 1]))
						{
							existEnemy = true;
							break;
						}
					}

					if (!existEnemy)
					{
						existEnemy = script_respawn.IsEncountArea_Simple(toIndex);
					}
				}
			}
			else
			{
				if (curTurnCha != null)
				{
					// Clears the rim highlight on every battle enemy before the new target gets
					// 2.0, so at most the current target stays lit.
					CharacterContainer.Instance.LoopBattleEnemies((Character iter) =>
					{
						if (iter._meshRenderer == null)
						{
							Debug.Log("not found meshRenderere");
						}
						iter._meshRenderer.material.SetFloat(Hash.shader_rimPower, 0.0f);
					});

					// Only attack tiles or job-type tiles are treated as tiles with a target.
					ActionTile enemyTile = curTurnCha.behaviourTile.Find(delegate (ActionTile m) { return m.tileIndex == toIndex && (m.Type == ActionTile.TileType.Battle_Attack || ActionTile.IsJobTypeTile(m.Type)); });
					if (enemyTile != null)
					{
						if (enemyTile.Type == ActionTile.TileType.Battle_Attack)
						{
							// A target whose HP is already 0 or less turns the tile into a move
							// tile and redraws the move area. Otherwise it becomes
							// curTurnCha._targetEnemy, which the release step passes to
							// MoveStartBattle.
							if (enemyTile.Target[0] != null && enemyTile.Target[0].GetHP() <= 0)
							{
								enemyTile.ChangeTileType(ActionTile.TileType.Battle_Move, null);
								ShowAreaEf_Move(curTurnCha);
							}
							else
							{
								existEnemy = true;
								curTurnCha._targetEnemy = enemyTile.Target[0];
								ef_curTarget.position = enemyTile.Target[0].position;
								ef_curTarget.gameObject.SetActive(true);
								enemyTile.Target[0]._meshRenderer.material.SetFloat(Hash.shader_rimPower, 2.0f);
							}
						}
						else if (enemyTile.Target != null && enemyTile.Target.Count > 0)
						{
							if (enemyTile.Target[0] != null && enemyTile.Target[0].GetHP() <= 0)
							{
								enemyTile.ChangeTileType(ActionTile.TileType.Battle_Move, null);
								ShowAreaEf_Move(curTurnCha);
							}
							else
							{
								existEnemy = true;
								curTurnCha._targetEnemy = enemyTile.Target[0];
								ef_curTarget.position = enemyTile.Target[0].position;
								ef_curTarget.gameObject.SetActive(true);
								enemyTile.Target[0]._meshRenderer.material.SetFloat(Hash.shader_rimPower, 2.0f);
							}
						}
					}

					if (existEnemy == false)
					{
						script_ui.HideAllFollowIcon();
						ef_curTarget.gameObject.SetActive(false);
					}
					// selectedTile is non-null here because the battle branch above returns when
					// it is not found.
					ShowTileInfo(selectedTile);
				}
			}

			// The path line and marker turn red when existEnemy is set. In the field that means
			// the path crosses or ends in an encounter area; in battle it means a live target was
			// picked.
			if (!existEnemy)
			{
				line_path.GetComponent<LineRenderer>().material.SetColor(Hash.shader_color, Color.cyan);
				ef_select.GetComponent<MeshRenderer>().material.SetColor(Hash.shader_color, Color.cyan);
			}
			else
			{
				line_path.GetComponent<LineRenderer>().material.SetColor(Hash.shader_color, Color.red);
				ef_select.GetComponent<MeshRenderer>().material.SetColor(Hash.shader_color, Color.red);

			}
		}
		else
		{
			// No tile under the pointer: hide the path and marker, and in battle also drop every
			// rim highlight and the target marker.
			line_path.positionCount = 0;
			ef_select.gameObject.SetActive(false);
			if (battleMode)
			{
				CharacterContainer.Instance.LoopBattleEnemies((Character iter) =>
				{
					iter._meshRenderer.material.SetFloat(Hash.shader_rimPower, 0.0f);
				});
				ef_curTarget.gameObject.SetActive(false);
			}
			else
			{
			}
		}

		if (hitTrans != null)
		{
			// The marker sits on the top face of the tile's BoxCollider. A tile without one gets
			// no marker.
			efPos = hitTrans.position;
			if (hitTrans.GetComponent<BoxCollider>() != null)
			{
				efPos.y = hitTrans.GetComponent<BoxCollider>().bounds.max.y;
				ef_select.position = efPos;
				ef_select.gameObject.SetActive(true);
			}
		}
	}


	/// <summary>
	/// Chooses localized name and description keys from the tile type and sends them to the UI
	/// keyed by the turn character's id. The job branch relies on the enum ordering between
	/// Battle_Job and Battle_Wizard, and reads the unit's skill asset at index 0.
	/// </summary>
	void ShowTileInfo(ActionTile _tile)
	{
		string name = string.Empty;
		string desc = string.Empty;
		string left = string.Empty;
		if (_tile.Type == ActionTile.TileType.Battle_Move)
		{
			name = Localization.Get("Move");
			desc = string.Format(Localization.Get("MoveTileInfo"));
		}
		else if (_tile.Type == ActionTile.TileType.Battle_Attack)
		{
			name = Localization.Get("MoveAndAttack");
			// The attack value fills the format placeholder in the localized "AttackTileInfo"
			// text.
			desc = string.Format(Localization.Get("AttackTileInfo"), curTurnCha.GetAttackValue());
		}
		else if (_tile.Type == ActionTile.TileType.Regenerate)
		{
			name = Localization.Get("RestBattle");
			desc = Localization.Get("RestBattleInfo");
		}
		else if (_tile.Type >= ActionTile.TileType.Battle_Job && _tile.Type <= ActionTile.TileType.Battle_Wizard)
		{
			GameAsset.T_Skill_Info skillAsset = curTurnCha.GetFieldUnitData().GetSkillAsset(0);
			name = Localization.Get(skillAsset.ID + "_skill_name");
			desc = Localization.Get(skillAsset.ID + "_skill_simple_desc");
			left = skillAsset._res_name;
		}

		script_ui.ShowTileMsg(curTurnCha._uniqID, name, desc, string.Empty, curTurnCha._resName);
	}

	void HideTileInfo()
	{
		script_ui.HideTileInfoMsg();
	}

	/// <summary>
	/// Returns false when input is blocked or consumed this frame, and true otherwise. keyDown
	/// false with a key held is the first pressed frame, keyDown true with a key held is a drag,
	/// and no key with keyDown true is the release.
	/// </summary>
	private bool ControlStart()
	{
		if (AutoMode)
		{
			return false;
		}

		if (Input.anyKey)
		{
			if (keyDown == false)
			{
				// Escape closes the topmost UI, or quits the application when none was closed. The
				// press is marked as a UI gesture so its release does nothing.
				if (Input.GetKeyDown(KeyCode.Escape) && GameManager.Instance.IsDisableInput() == false)
				{
					if (UI_Control.Instance.CloseLastUI() == false)
					{
						GameManager.Instance.ApplicationQuit();
					}

					clickUI = true;
					keyDown = true;
					return false;
				}

				// Checked after Escape, so Escape still works while control is disabled.
				if (disableControl)
				{
					return false;
				}

				if (UI_Control.Instance.GetOpenUICount() > 0)
				{
					clickUI = true;
				}
				else
				{
					// Raycast from the UI camera against guiLayer, up to 30 units. A hit marks the
					// whole gesture as a UI gesture.
					ray = cam_UI.ScreenPointToRay(Input.mousePosition);
					if (Physics.Raycast(ray, out castHit, 30.0f, guiLayer))
					{
						clickUI = true;
					}
					else
					{
						if (battleMode)
						{
							if (curTurnCha == null)
							{
								return false;
							}

							if (curTurnCha.IsEnemyCamp)
							{
								// battle end
								return false;
							}
						}
						else
						{
							// A field press cancels any pending arrival action, shows the vision
							// path from the leader and resets the item use mode.
							arrivalAction = null;
							script_respawn.VisionPath(true, leaderCha._tileIndex);
							UIRefreshManager.Instance.ItemUseMode(0);
						}

					}
				}
				// Set only here. The battle early returns above skip it, so the press is evaluated
				// again on the next frame.
				keyDown = true;
			}
			else
			{
				if (clickUI)
				{
					// Pass, Drag
					return false;
				}
				Vector3 pos = Input.mousePosition;

				if (battleMode)
				{
					if (curTurnCha == null)
					{
						return false;
					}

					if (curTurnCha.IsEnemyCamp)
					{
						// battle end
						return false;
					}

					// While a living caster's skill direction is Playing, picking is blocked. A
					// context whose caster has died is released instead.
					if (activeSkillContext != null)
					{
						if (activeSkillContext.caster.IsLive && activeSkillContext.state == SkillDirectionContext.State.Playing)
						{
							return false;
						}

						if (activeSkillContext.caster.IsLive == false)
						{
							SkillCastRelease(activeSkillContext);
						}
					}
				}

				// Tile raycast from the main camera, up to 150 units. Pick's cache makes repeated
				// hits on the same tile cheap.
				ray = mainCam.ScreenPointToRay(pos);
				if (Physics.Raycast(ray, out castHit, 150.0f, tileLayer.value))
				{
					Transform hitTrans = castHit.transform;
					Pick(hitTrans);
				}
			}
		}
		else
		{
			if (keyDown)
			{
				keyDown = false;

				if (clickUI)
				{
					clickUI = false;
					return false;
				}

				// In the field, the release runs SetMovePath only when Pick produced a new path.
				// The flag is cleared first so the path is used once.
				if (battleMode == false)
				{
					// Field
					AnyActionStart();
					script_respawn.VisionPathOff();
					if (pathChange == true)
					{
						pathChange = false;
						SetMovePath();
					}
				}
				else
				{
					// No battle action is accepted while a move is still running.
					if (MoveManager.IsCurrentStateMove)
					{
						// Pass
						return false;
					}

					if (activeSkillContext != null)
					{
						if (activeSkillContext.caster.IsLive && activeSkillContext.state == SkillDirectionContext.State.Playing)
						{
							return false;
						}

						if (activeSkillContext.caster.IsLive == false)
						{
							SkillCastRelease(activeSkillContext);
						}
					}

					line_path.positionCount = 0;
					script_respawn.VisionPathOff();

					// The tile is resolved again from targetTileTrans. After the battle move
					// starts with the target set by Pick, every other behaviour tile is marked
					// used.
					if (targetTileTrans != null && curTurnCha != null)
					{
						IntVector2 findTile = targetTileTrans.GetComponent<TileIndex>().GetIndex();
						ActionTile selectedTile = curTurnCha.behaviourTile.Find(delegate (ActionTile m) { return m.tileIndex == findTile; });
						if (selectedTile == null)
						{
							ef_select.gameObject.SetActive(false);
							return false;
						}
						else
						{
							moveManager.MoveStartBattle(curTurnCha, curTurnCha._targetEnemy, selectedTile);
							for (int i = 0; i < curTurnCha.behaviourTile.Count; i++)
							{
								if (curTurnCha.behaviourTile[i] == selectedTile)
								{
									continue;
								}
								curTurnCha.behaviourTile[i].SetUsed();
							}
							HideTileInfo();
							AnyActionStart();
						}
					}
				}

				// Reached on every release that did not return earlier.
				UIRefreshManager.Instance.ShowSubMenu(false);
			}
			else
			{
			}
		}

		return true;
	}

	/// <summary>
	/// Outside battle this is always true. In battle it is true only when a turn character exists
	/// and it is not in the enemy camp.
	/// </summary>
	public bool IsAllyTurn()
	{
		if (battleMode)
		{
			if (curTurnCha == null)
			{
				return false;
			}

			if (curTurnCha.IsEnemyCamp)
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Hides the select, target and turn markers and the portrait highlight once an action is
	/// committed.
	/// </summary>
	public void AnyActionStart()
	{
		ef_select.gameObject.SetActive(false);
		ef_curTarget.gameObject.SetActive(false);
		ef_curTurn.gameObject.SetActive(false);
		script_ui.PortraitTurnOff();
	}

	#endregion

	#region Character Motion

	/// <summary>
	/// Index 0 becomes 4 when lightOnMode is off, which matches the default that ColorChange
	/// restores.
	/// </summary>
	void ColorChangeInstance(Character _cha, int _toonIndex)
	{
		if (_toonIndex == 0 && lightOnMode == false)
		{
			_toonIndex = 4;
		}
		_cha._meshRenderer.material.SetTexture(Hash.shader_matcapColor, toonTex[_toonIndex]);
	}

	/// <summary>
	/// Shows toonTex[index] for 0.2 s, then restores index 0 in light mode or 4 otherwise, so
	/// toonTex needs at least five entries.
	/// </summary>
	IEnumerator ColorChange(Character _cha, int _toonIdex)
	{
		Material mat = _cha._meshRenderer.material;
		mat.SetTexture(Hash.shader_matcapColor, toonTex[_toonIdex]);
		yield return new WaitForSeconds(0.2f);
		if (lightOnMode)
		{
			mat.SetTexture(Hash.shader_matcapColor, toonTex[0]);
		}
		else
		{
			mat.SetTexture(Hash.shader_matcapColor, toonTex[4]);
		}
	}

	/// <summary>
	/// A 0.14 s flash at matcap light 8 and rim 3, reset to 1 and 0. The rim reset also clears any
	/// target highlight set by Pick.
	/// </summary>
	IEnumerator MatLightChange(Character _cha)
	{
		Material mat = _cha._meshRenderer.material;
		mat.SetFloat(Hash.shader_mapcapLight, 8.0f);
		mat.SetFloat(Hash.shader_rimPower, 3.0f);
		yield return new WaitForSeconds(0.14f);
		mat.SetFloat(Hash.shader_mapcapLight, 1.0f);
		mat.SetFloat(Hash.shader_rimPower, 0.0f);
	}

	public void OpenExit()
	{
		openExitOn = true;
		StartCoroutine(script_respawn.OpenExit());
	}

	/// <summary>
	/// After releasing the character, a skill context whose caster just died is dropped. One queued
	/// context is then dequeued and played only if its caster still lives; otherwise it is
	/// discarded.
	/// </summary>
	void DeadCharacter(Character _attacker, Character _cha, bool _justErase = false, bool overKill = false)
	{
		_cha.DeadRelease();
		_cha._justDead = true;

		pt_deadRefraction.transform.position = _cha.position + Vector3.up*0.5f;
		pt_deadRefraction.Play();

		if (activeSkillContext != null && activeSkillContext.caster == _cha)
		{
			activeSkillContext = null;
		}

		if (skillContextStack.Count > 0)
		{
			SkillDirectionContext ctx = skillContextStack.Dequeue();
			if (ctx.caster.IsLive)
			{
				ctx.Play();
				activeSkillContext = ctx;
			}
		}

		if (_cha.IsMonster == false)
		{
			ManTypeDead(_cha);
		}
		else
		{
			MonsterDead(_attacker, _cha, _justErase, overKill);

			if(_cha._isSummon)
			{
				script_respawn.summonCharacters.Remove(_cha);
			}
		}
	}

	/// <summary>
	/// Dissolves with _destroy false, so the object is hidden rather than destroyed and Revive can
	/// reuse it. For allies, the survivors are renumbered 0, 1, 2… in container order.
	/// </summary>
	void ManTypeDead(Character _cha)
	{
		StartCoroutine(Dissolve_Coroutine(false, _cha._trans, _cha._meshRenderer, _cha.shadowRenderer.transform, false));

		if (_cha.campPosition == Character.defAllyCamp)
		{
			UIRefreshManager.Instance.Portrait_Dead(_cha);
			CharacterContainer.Instance.LoopAllies((Character iter, int i) =>
			{
				iter.Order = i;
				iter.SetOrder(i, false);
			});
			UIRefreshManager.Instance.PortraitArrange();

			// The leader motion is reassigned only while at least one ally remains.
			if (IsAllDead() == false)
			{
				SetLeaderMotion(false);
			}
		}
		else
		{
			script_ui.ResetSkillTxtCard(_cha._uniqID);
			script_ui.HideNameCard(_cha._nameCard);
		}

		Debug.Log(Localization.Get(_cha._name) + " is Dead....   hp = " + _cha.GetHP());
	}

	/// <summary>
	/// Ignores a null character or one without a transform. _justErase destroys the objects at once
	/// without effects; otherwise a knockback (non-boss with an attacker) and a destroying dissolve
	/// play.
	/// </summary>
	public void MonsterDead(Character _attacker, Character _enemy, bool _justErase = false, bool _isOverKill = false)
	{
		if (_enemy == null)
		{
			return;
		}
		if (_enemy._trans == null)
		{
			return;
		}

		script_ui.ResetSkillTxtCard(_enemy._uniqID);

		if (_justErase)
		{
			if (_enemy._trans.gameObject != null)
			{
				Destroy(_enemy._trans.gameObject);
			}
			if (_enemy.shadowRenderer.gameObject != null)
			{
				Destroy(_enemy.shadowRenderer.gameObject);
			}
		}
		else
		{
			// 죽는 모션
			if (_attacker != null && _enemy.IsBoss == false)
			{
				KnockbackPlay(_enemy, _attacker, 1);
			}

			if (_enemy._trans != null && _enemy._meshRenderer != null && _enemy.shadowRenderer)
			{
				StartCoroutine(Dissolve_Coroutine(true, _enemy._trans, _enemy._meshRenderer, _enemy.shadowRenderer.transform, true));
			}
		}

		if (_enemy._attackTrans != null)
		{
			Destroy(_enemy._attackTrans.gameObject);
		}

		script_ui.HideNameCard(_enemy._nameCard);

		// Which container list is cleared depends on IsEnemyCamp, not on IsMonster.
		if (_enemy.IsEnemyCamp == false)
		{
			CharacterContainer.Instance.TryRemoveAlly(_enemy); 
		}
		else
		{
			CharacterContainer.Instance.TryRemoveEnemy(_enemy);
		}
		
		if (_enemy.IsBoss)
		{
			script_ui.SetBossHp(_enemy._level, _enemy._name, 0, _enemy._maxHp);
		}
	}

	/// <summary>
	/// A positive _delay selects the dissolve path, otherwise the objects are destroyed at once.
	/// The shadow reference is nulled only after its transform was passed on.
	/// </summary>
	public void SummonObjDead(Character _summonObj, int _delay = 0)
	{
		_summonObj.DeadRelease();

		if(_delay > 0)
		{
			StartCoroutine(Dissolve_Coroutine(true, _summonObj._trans, _summonObj._meshRenderer, _summonObj.shadowRenderer.transform, true));
		}
		else
		{
			if (_summonObj._trans.gameObject != null)
			{
				Destroy(_summonObj._trans.gameObject);
			}
			if (_summonObj.shadowRenderer.gameObject != null)
			{
				Destroy(_summonObj.shadowRenderer.gameObject);
			}
		}

		if (_summonObj._attackTrans != null)
		{
			Destroy(_summonObj._attackTrans.gameObject);
		}

		_summonObj.shadowRenderer = null;
	}

	/// <summary>
	/// The position and rotation are captured first, so the fog and dissolve effects appear where
	/// the character died. Fog plays for 1 s, then the dead material replaces the original and the
	/// shadow is destroyed or hidden.
	/// </summary>
	IEnumerator Dissolve_Coroutine(bool _isMonster, Transform _trans, SkinnedMeshRenderer _renderer, Transform _shadowTrans, bool _destroy)
	{
		if (_trans == null)
		{
			yield break;
		}

		Vector3 pos = _trans.position;
		Quaternion rot = _trans.rotation;

		Transform pt_deadFogTrans = pt_deadFog.transform;
		pt_deadFogTrans.position = pos;
		pt_deadFogTrans.rotation = rot;
		pt_deadFog.Play();
		yield return new WaitForSeconds(1.0f);

		Transform pt_dissolveTrans = pt_dissolve.transform;
		pt_dissolveTrans.position = pos;
		pt_dissolveTrans.rotation = rot;
		pt_dissolve.Play();

		if (_isMonster)
		{
			_renderer.material = mat_enemy_dead;
		}
		else
		{
			_renderer.material = mat_ally_dead;
		}



		if (_shadowTrans != null)
		{
			if (_destroy)
			{
				Destroy(_shadowTrans.gameObject);
			}
			else
			{
				_shadowTrans.gameObject.SetActive(false);
			}
		}

		// st rises by deltaTime × 0.5, so the dissolve lasts about 2 s at any frame rate. At 60
		// fps that is about 0.0083 per frame, or roughly 120 frames.
		float st = 0.0f;
		while (st < 1.0f)
		{
			st += Time.deltaTime * 0.5f;
			if (_renderer != null)
			{
				_renderer.material.SetFloat(shader_dissolve, st);
				yield return null;
			}
			else
			{
				// If the renderer disappears mid-dissolve, the object is finished off at once.
				if (_trans != null)
				{
					if (_destroy)
					{
						Destroy(_trans.gameObject);
					}
					else
					{
						_trans.gameObject.SetActive(false);
					}
				}
				yield break;
			}
		}

		if (_trans != null)
		{
			if (_destroy)
			{
				Destroy(_trans.gameObject);
			}
			else
			{
				_trans.gameObject.SetActive(false);
			}
		}
	}

	#endregion

	#region Revive

	/// <summary>
	/// IsAllDead and IsNoneBattleAllies apply the same test on the living ally count.
	/// </summary>
	public bool IsAllDead()
	{
		return CharacterContainer.Instance.GetAlliesCount() <= 0;
	}

	public bool IsNoneBattleAllies()
	{
		return CharacterContainer.Instance.GetAlliesCount() <= 0;
	}

	public void PlayReviveEf(Character _cha)
	{
		pt_revive.transform.position = _cha.position + Vector3.up * 0.1f;
		pt_revive.GetComponent<ParticleSystem>().Play();
	}

	public void Revive(VPlayerUnit _player)
	{
		Character cha = CharacterContainer.Instance.GetDeadAllyByUniqID(_player.GetUniqID());
		if(cha != null)
		{
			Revive(cha);
		}
	}

	public void Revive(Character _cha)
	{
		StartCoroutine(Revive_Coroutine(_cha));
	}

	/// <summary>
	/// Waits for battle to end, then for revive_ing so that concurrent revives run one at a time,
	/// then for every UI to close. Control stays disabled until the end.
	/// </summary>
	IEnumerator Revive_Coroutine(Character _cha)
	{
		while (battleMode)
		{
			yield return null;
		}

		pathChange = true;
		SetMoveMotion(_cha, false);
		_cha._moveOn = false;

		yield return null;

		while (revive_ing)
		{
			yield return null;
		}
		revive_ing = true;

		while (UI_Control.Instance.GetOpenUICount() > 0)
		{
			yield return null;
		}

		DisableControl(true);

		List<IntVector2> chaTileIndex = new List<IntVector2>();
		CharacterContainer.Instance.LoopAllies((Character iter) =>
		{
			chaTileIndex.Add(iter._tileIndex);
		});

		// Fallback spot: the first ally's own tile, used when no free tile exists in the area
		// scanned below.
		IntVector2 targetTile = CharacterContainer.Instance.GetAlly(0)._tileIndex;

		List<IntVector2> arr = VSkillManager.Instance.GetAttackArea(3, CharacterContainer.Instance.GetAlly(0)._tileIndex);
		for (int n = 0; n < arr.Count; n++)
		{
			// Takes the first tile in area 3 around the first ally that exists on the map and
			// holds no ally.
			if (GameManager.Instance.GetTileTrans(arr[n]) != null && !chaTileIndex.Contains(arr[n]))
			{
				targetTile = arr[n];
				break;
			}
		}
		
		_cha.Revive(targetTile);

		CharacterContainer.Instance.ReviveAlly(_cha);
		_cha.ResetCharAllSkill();
		_cha.OnUpdateChaStatus();
		PawnHandler.Instance.RegistAlly(_cha.Observer);

		int allyCount = CharacterContainer.Instance.GetAlliesCount();
		// Orders are reassigned from container positions after ReviveAlly changed the ally list.
		for (int n = 0; n < allyCount; n++)
		{
			CharacterContainer.Instance.GetAlly(n).Order = n;
		}

		PlayReviveEf(_cha);

		if (_cha._overrideAnim != null)
		{
			_cha._overrideAnim["0_Basic_emotion"] = CharacterManager.Instance.FindAnimationClip("revive");
		}

		_cha.PlayAnimation(Hash.animKey_emotion, false);
		_cha.SetAnimSpeed(0.4f);

		CharacterManager.Instance.HideWeaponTrans(_cha, true);
		CharacterManager.Instance.HideWingTrans(_cha, true);
		_cha.shadowRenderer.gameObject.SetActive(false);

		_cha._meshRenderer.material = mat_ally_dead;
		// Reverses the dissolve from 1 to 0 at 0.8 per second, which takes about 1.25 s.
		float st = 1.0f;
		while (st > 0.0f)
		{
			st -= Time.deltaTime * 0.8f;
			if (_cha._meshRenderer != null)
			{
				_cha._meshRenderer.material.SetFloat(shader_dissolve, st);
				yield return null;
			}
		}

		_cha.SetAnimSpeed(1.0f);
		_cha.SetPartySkillEvent();

		CharacterManager.Instance.HideWeaponTrans(_cha, false);
		CharacterManager.Instance.HideWingTrans(_cha, false); 
		_cha.shadowRenderer.gameObject.SetActive(true);
		_cha._meshRenderer.material = _cha.defaultMat;

		pt_bat_out.position = _cha.position + Vector3.up * 0.4f;
		pt_bat_out.GetComponent<ParticleSystem>().Play();

		UIRefreshManager.Instance.Portrait_Alive(_cha);
		UIRefreshManager.Instance.PortraitArrange();

		SetLeaderMotion(true);
		SetCamTarget(CharacterContainer.Instance.GetAlly(0)._trans, 5.0f);

		// Clearing revive_ing lets the next waiting revive proceed.
		revive_ing = false;
		DisableControl(false);

		pathChange = false;
		EndAutoExplore();
	}

	/// <summary>
	/// Hides the character one frame later and parks it 1000 units above the origin along with its
	/// shadow.
	/// </summary>
	IEnumerator Disapear(Character _go, GameObject _shadow)
	{
		yield return null;
		_go.gameObject.SetActive(false);
		_go.position = Vector3.up * 1000.0f;
		_shadow.SetActive(false);
	}

	#endregion

	#region Feather

	public void UseFeather()
	{
		if (leaderCha == null)
		{
			return;
		}

		StartCoroutine(UseFeather_Coroutine());
	}

	/// <summary>
	/// The same effect object is moved and replayed for each ally, 0.2 s apart. Control is not
	/// re-enabled here; WarpCamp disables it again.
	/// </summary>
	IEnumerator UseFeather_Coroutine()
	{
		DisableControl(true);

		var ef = GameManager.Instance.ResourcesLoadGameObject("Ef/pt_feather").transform;
		var wait = new WaitForSeconds(0.2f);

		int max = CharacterContainer.Instance.GetAllies().Count;
		for (int i = 0; i < max; ++i)
		{
			yield return wait;
			Character cha = CharacterContainer.Instance.GetAlly(i);

			ef.position = cha.position;
			ef.GetComponent<ParticleSystem>().Play();
			UI_Control.Instance.GetSoundObj().Teleport();
			cha._trans.gameObject.SetActive(false);
		}

		yield return new WaitForSeconds(1.0f);

		// Recovery rate comes from the "CAMP_HP_MP_RECOVERY" config entry, defaulting to 0.
		int rate = VGConfig.Instance.Get("CAMP_HP_MP_RECOVERY", 0).ToInt();
		CharacterContainer.Instance.Recovery_HpMpRateAll(rate);
		WarpCamp();
	}

	#endregion

	#region LEAVE TOWN, LEAVE PARTY

	/// <summary>
	/// Identical to WarpCamp except that it passes true to GameManager.ComeBackCamp.
	/// </summary>
	public void ComebackCamp()
	{
		DisableControl(true);
		moveNextField = true;
		script_ui.MainUIOn(false);
		script_ui.HideAllNameCard();

		GameManager.Instance.BlurOn(true);

		PawnHandler.Instance.Clear();
		PawnHandler.Instance.EndTurnSystem();

		GameManager.Instance.ComeBackCamp(true);
	}

	public void WarpCamp()
	{
		DisableControl(true);
		moveNextField = true;
		script_ui.MainUIOn(false);
		script_ui.HideAllNameCard();

		GameManager.Instance.BlurOn(true);

		PawnHandler.Instance.Clear();
		PawnHandler.Instance.EndTurnSystem();

		GameManager.Instance.ComeBackCamp(false);
	}

	/// <summary>
	/// isStageOver makes repeated calls a no-op. Without a loaded character the failure is handled
	/// locally at once.
	/// </summary>
	public void StageFail()
	{
		if (isStageOver) { return; }
		isStageOver = true;

		if (VAccountManager.Instance.IsLoadCharacter() == false)
		{
			OnStageFail();
			return;
		}

		if (VUserManager.Instance.GameMode == (int)VUserManager.GAME_MODE.DUNGEON || VUserManager.Instance.GameMode == VUserManager.GAME_MODE.EXPLORE)
		{
			// Dead allies with human type 0 are set to -1 and saved to the server.
			CharacterContainer.Instance.LoopDeadAllies( iter => 
			{
				if ( iter._humanType == 0 )
				{
					iter.GetPlayerUnit().m_Data.m_humanType = -1;
					VPlayerManager.Instance.NetSaveUnit(iter._uniqID, 0, "HumanType", "Hp");	// the death kept on the server
				}
			});
			beforeFailGold = VUserManager.Instance.GetGold();

			// OnStageFail runs on both the success and the error callback, so a failed request
			// still ends the stage.
			VFieldManager.Instance.NetResultGameMode( (int)VFieldManager.DungeonState.Failed, netPackage =>
			{
				ActionResult resultData = netPackage.GetResponseData();
				int CmdType = resultData.Get<int>("CmdType");
				string StrParam1 = resultData.Get<string>("StrParam1");
				string StrParam2 = resultData.Get<string>("StrParam2");
				string StrParam3 = resultData.Get<string>("StrParam3"); // anticratPoint

				OnStageFail();
			}, 
			netPackage => 
			{
				OnStageFail();
			} );
		}
		else if (VUserManager.Instance.GameMode == (int)VUserManager.GAME_MODE.RAID)
		{
			VFieldManager.Instance.NetResultGameMode((int)VFieldManager.DungeonState.Failed,

				netPackage =>
				{
					ActionResult resultData = netPackage.GetResponseData();
					int CmdType = resultData.Get<int>("CmdType");
					string StrParam1 = resultData.Get<string>("StrParam1");
					string StrParam2 = resultData.Get<string>("StrParam2");
					string StrParam3 = resultData.Get<string>("StrParam3"); // anticratPoint

					OnStageFail();
				},

				netPackage =>
				{
					OnStageFail();
				}
			);
		}

		// 길드 PvP 호출은 죽으면 바로 끝
		else if (VUserManager.Instance.GameMode == (int)VUserManager.GAME_MODE.GUILD_PVP)
		{
			// 파티 상태 원상 복귀
			for (int i = 0; i < deadAllies.Count; ++i)
			{
				// Guild PvP restores the life flag of every dead ally before ending the match.
				deadAllies[i]._life = true;
			}

			PawnHandler.Instance.EndTurnSystem();
			VPvPManager.Instance.EndPvP(false);
		}

		// 대륙 던전 패배
		else if (VUserManager.Instance.GameMode == (int)VUserManager.GAME_MODE.PVP)
		{
			PawnHandler.Instance.EndTurnSystem();
			VPvPManager.Instance.EndPvP(false);
		}
	}

	#endregion
}
