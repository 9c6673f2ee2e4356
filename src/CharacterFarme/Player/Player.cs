/*
 * Resolves combat hits for the player side and drives the party's walk along a tile path.
 * NormalDamage and SkillDamageTrigger work out a damage value through the target's _Damage helper
 * and DamageControl, then hand it to OnDamage. OnDamage applies shields and HP loss, picks the HUD
 * style, runs death, overkill and kill reports, and plays hit effects. SkillDamage sends tile hits
 * through activeSkillContext to the caster's skill component. For movement, SetMovePath fills
 * finalPath and pathLength, and each MoveStartAll call advances pathIndex one step, giving every
 * ally its next tile and checking for breakable objects and battle starts.
 */
using Defines;
using HFramework;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

using CharacterFarme.MoveSystem;
using GameAsset;
using Defines.ServerEnumData;
using VGameData;
using Assets.script.Turn;

public partial class Player : MonoBehaviour, iPlayerManager, iBuffPresenter
{
    /// <summary>
    /// attacker의 타입에 따른 대미지 적용
    /// </summary>
	public virtual void NormalDamage(Character _attackCha, Character _targetCha, bool _groundEffect, int idx = 1)
	{
		// Cooldowns refresh only once per attack, on the idx 1 hit of an ally-camp attacker, so a
		// follow-up idx 2 hit does not refresh them again.
		if ( _attackCha.campPosition == Character.defAllyCamp && idx == 1 )
		{ 
			RefreshSkillCooltime ( _attackCha ); 
		}

		// A null target falls back to the attacker's current _targetEnemy; if that is also null,
		// nothing happens.
		Character targetCha = _targetCha;

		if ( targetCha == null )
		{ 
			targetCha = _attackCha._targetEnemy; 
		}

		if ( targetCha == null ) 
		{ 
			return; 
		}

		if ( targetCha == null || targetCha._trans == null )
		{ 
			Debug.LogWarning( "Hit Character is not found transform: attacker(" + Localization.Get(_attackCha._name) + ")" );
			return;
		}

		// Cross distance between the two tiles feeds both the attack and the defence data, so
		// range-dependent modifiers see the same value.
		int distance = IntVector2.DistanceCross(_attackCha._tileIndex, targetCha._tileIndex);

		// An attacker whose _resName is "SKILL_MAGI_3" heals instead of dealing damage; the method
		// returns before any evade or damage step.
		if ( _attackCha._resName == "SKILL_MAGI_3" )
		{
			// When the chosen target is in the opposite camp, the heal goes to the closest
			// non-monster ally other than the caster. Because the test is <=, a later list entry
			// wins a tie. If no ally qualifies, the original target stays selected.
			if ( targetCha.IsEnemyCamp != _attackCha.IsEnemyCamp )
			{
				List<Character> teamList = CharacterContainer.Instance.GetAllies ( _attackCha );
				int dst = 999;

				for (int i = 0; i < teamList.Count; i++)
				{
					if ( teamList[i] == _attackCha ) 
					{ 
						continue; 
					}

					if ( teamList[i].IsMonster )
					{
						continue;
					}

					int dis = IntVector2.Distance(teamList[i]._tileIndex, _attackCha._tileIndex);

					if ( dis <= dst )
					{
						dst = dis;
						targetCha = teamList[i];
					}
				}
			}

			// The heal amount is the attack value, and distance was measured to the original
			// target, not to the ally picked above.
			VUnitAttackData data_Att1 = _attackCha.GetAttackData ( 1, distance, 0, 1 );
			SkillTriggerSys.HpRegen hpReg = new SkillTriggerSys.HpRegen ( _attackCha, data_Att1.m_atkValue, false );
			
			targetCha.Recovery_HpAction ( hpReg, false );

			pt_heal.position = targetCha._trans.position;
			pt_heal.GetComponent <ParticleSystem>().Play ();

			UIRefreshManager.Instance.RefreshStatus ( targetCha );

			return;
		}

		// The evade roll uses type 1 accuracy and evasion. A miss still goes on to OnDamage with
		// zero damage so the Miss HUD and sound run.
		bool isMiss = targetCha._Damage.CheckEvade( _attackCha.GetAccData( 1, 0 ), targetCha.GetEvaData( 1 ) );

		if ( isMiss ) 
		{ 
			targetCha.OnEvade ( _attackCha ); 
			
			// Being evaded breaks the attacker's hide buff, the same as landing damage does in
			// OnDamage.
			if ( _attackCha != null && _attackCha.bFlagHide )
			{
				var buff = _attackCha.GetBuff<HideBuffComp>();
				if ( buff != null )
				{
					_attackCha.RemoveBuff ( buff );
				}
			}
		}
		
		VDamageData dmgData = new VDamageData ();
		int _damage = 0;

		if ( isMiss )
		{ 
			dmgData.resultDamage = 0; 
		}
		else
		{
			// idx 2 and nonDamage reuse the attacker's cached tempDmg/tempCri instead of rolling a
			// new hit. Example: a first idx 1 hit caches 101 and deals 50. An idx 2 hit then
			// starts from 101 / 2 = 50, and the nonDamage path from the full 101.
			if ( idx == 2 || _attackCha.nonDamage )
			{
				int aa = 1;

				if ( idx == 2 ) 
				{ 
					aa = 2; 
				}


				_damage = _attackCha.tempDmg / aa;
				dmgData.isCritical = _attackCha.tempCri;
			}
			else
			{
				// Strike and hit hooks run before Create, and the Calc hooks run after it with the
				// computed value. Only the decrease hook can change _damage, through ref, and only
				// when Create reported a damage decrease.
				_attackCha.OnStrikeTarget ( _attackCha, targetCha );
				targetCha.OnHitTarget ( _attackCha, targetCha );
				
				dmgData = targetCha._Damage.Create (
					_attackCha.GetAttackData ( 1, distance, 0, 1 )
					, targetCha.GetDefenceData ( 1, distance )
				);

				_damage = dmgData.resultDamage;

				_attackCha.OnStrikeCalcTarget ( targetCha, _damage );
				targetCha.OnHitTargetCalc ( _attackCha, targetCha, _damage );

				if ( dmgData.decDmgValue > 0f ) 
				{ 
					targetCha.OnDamageDecCalc ( _attackCha, ref _damage ); 
				}
			}

			// The value after DamageControl is cached for later idx 2 or nonDamage hits, and the
			// idx 1 hit itself deals half of it.
			_damage = (int)targetCha.DamageControl ( _damage );
			_attackCha.tempDmg = _damage;
			_attackCha.tempCri = dmgData.isCritical;

			if ( idx == 1 ) 
			{ 
				_damage = _damage / 2; 
			}
		}

		if ( dmgData.isCritical ) 
		{ 
			_attackCha.OnCriticalStrike ( _attackCha, targetCha ); 
		}

		// The target's transform may have gone during the hooks above, so the hit stops before any
		// effects or HUD.
		if ( targetCha._trans == null )
		{ 
			return; 
		}

		Vector3 pos = targetCha.position;

		// A support attack turn ignores the computed value and uses supportAttackDmg, never shown
		// as critical. Its ChainAtkDmgRate scaling below still applies.
		if ( _attackCha.turnType == PawnObserver.TurnType.InstanceAttackTurn )
		{
			dmgData.isCritical = false;
			_damage = _attackCha.supportAttackDmg;
		}
		else if ( isMiss )
		{
			UI_Control.Instance.GetSoundObj().AttackMiss();
		}
		else if (_attackCha._sfx_impact != null)
		{
			UI_Control.Instance.GetSoundObj().TempSound (_attackCha._sfx_impact);			
		}

		// Chain scaling is applied last and truncated, for example 50 * 1.5 = 75.
		_damage = ( int )( _damage * _attackCha.ChainAtkDmgRate );
		
		// isContinue is true only for idx 1, so that hit shows a Continue HUD and OnDamage skips
		// death and kill handling for it.
		OnDamage ( 1, _damage, isMiss, _attackCha, targetCha, dmgData.isCritical, idx > 0 && idx < 2, idx );

		if ( VUserManager.Instance.GameMode == Defines.ServerEnumData.E_VPVP.VGAME_PVP )
		{
			VPvPManager.Instance.AddDamageMeter ( dmgData );
		}

		// A counterattack is only considered for targets that have field unit data, and
		// isActiveCounter decides it from the attacker's turn type.
		if(targetCha.GetFieldUnitData() != null)
		{
			if( targetCha.isActiveCounter( _attackCha.turnType ) )
				PlayCounterAttack( targetCha, _attackCha );
		}

		if (_groundEffect)
		{ 
			EffectManager.Instance.EffectOn (EffectManager.FXTYPE.GroudSplash, pos); 
		}

		// CameraShake
		if ( _attackCha != null && isMiss == false )
		{
			// Non-monster attackers without an _attackTrans get the impact coroutine and a 0.06
			// shake; all other hits that land get a weaker 0.03 shake.
			if ( _attackCha._attackTrans == null && _attackCha.IsMonster == false )
			{
				StartCoroutine( ImpactTime (_attackCha, pt_hit.position ) );
				StartCoroutine ( GameManager.Instance.ShakeTrans ( Camera.main.transform, new Vector3(0.06f, 0f, 0f), 40, 4, null, false, -0.8f ) );
			}
			else
			{
				StartCoroutine( GameManager.Instance.ShakeTrans ( Camera.main.transform, new Vector3(0.03f, 0f, 0f), 40, 4, null, false, -0.8f ) );
			}
		}
	}
	
	/// <summary>
	/// Starts an attack that turns to each listed target in order. The list is consumed and is
	/// empty when the coroutine ends.
	/// </summary>
	public void RotationAttack( Character _cha, List<Character> _targetList )
	{
		StartCoroutine ( RotationAttackSight ( _cha, _targetList ) );
	}

	IEnumerator RotationAttackSight( Character _cha, List<Character> _targetList )
	{
		// Turn handling and movement stay paused for the whole sequence and resume only after the
		// last target, so the loop must not exit early.
		PawnHandler.Instance.PauseTurn(null);
		moveManager.Pause();

		yield return null;

		var area = HFramework.Singleton<VSkillManager>.Instance.GetAttackArea(35, _cha._tileIndex);

		// While nonDamage is set, NormalDamage reuses the cached tempDmg instead of computing a
		// new hit for each target.
		_cha.nonDamage = true;

		while( _targetList.Count > 0 )
		{
			Vector3 trans = GameManager.Instance.GetTileTransPos(_targetList[0]._tileIndex);

			// Both waits keep a new swing from starting while the previous attack animation or
			// attackCoroutine is still running.
			while ( _cha.CurrentAnimationStateHash() == Hash.anim_attack ) 
			{ 
				yield return null; 
			}

			while ( attackCoroutine != null )
			{ 
				yield return null; 
			}

			_cha.RotationTarget( _targetList[0], 1000 );
			_cha._targetEnemy = _targetList[0] ;
			
			_cha.CrossFadeAnimation( Hash.anim_attack, 0.1f );

			float dt = 0f;

			// Each swing lasts at least 0.2 seconds and until the attack state ends, so the
			// crossfade has time to enter the state before it is checked.
			while( _cha.CurrentAnimationStateHash() == Hash.anim_attack || dt < 0.2f )
			{
				dt += Time.deltaTime;
				yield return null;
			}

			_targetList.RemoveAt( 0 );
		}

		_cha.nonDamage = false;

		moveManager.Resume();
		PawnHandler.Instance.ResumeTurn();
	}

	/// <summary>
	/// Applies one skill hit to every tile in order, with the same counts for each.
	/// </summary>
	public void SkillDamage(int _totCount, List<IntVector2> _tiles, int _curCount=0)
	{
		for ( int i=0;i<_tiles.Count;i++ )
		{ 
			SkillDamage ( _totCount, _tiles[i], _curCount ); 
		}
	}

	public void SkillDamage(int _totCount, IntVector2 _tile, int _curCount)
	{
		// Skill hits are ignored with no active skill context or outside battle mode.
		if(activeSkillContext == null)
			return;

		if ( battleMode == false )
		{
			return;
		}

		Character skillCha = activeSkillContext.caster;
		int skillIndex = activeSkillContext.skillIdx;

		if ( activeSkillContext.type == SkillDirectionContext.ContextType.ActiveType )
		{
			// A breakable object on the tile takes the whole hit and the method returns, so a
			// character on that tile is not damaged by this call. Cemetery objects also grant
			// gold.
			Transform breakTrans = script_respawn.RemoveBreakObj ( _tile );

			if(null != breakTrans)
			{ 
				Debug.Log("shatterTrans : " + breakTrans.name);
				GameManager.Instance.ShatterObj ( breakTrans ); 
				UI_Control.Instance.GetSoundObj().DestroyObj();

				if(breakTrans.name.Contains("cemetry")) 
				{ 
					GainGoldByCemetry ( breakTrans ); 
				}

				return;
			}

			Character p_chrvalue = null;

			// The target comes from the caster's skill component when it has one, otherwise from
			// the battle enemy on the tile. Without a skill component the hit ends either way.
			if ( skillCha.skillComponent != null )
			{
				p_chrvalue = skillCha.skillComponent.GetSkillTarget ( _tile );
			}
			else
			{ 
				p_chrvalue = HFramework.Singleton<CharacterContainer>.Instance.GetBattleEnemy ( _tile ); 
			}

			if ( p_chrvalue == null ) 
			{ 
				return; 
			}

			if ( skillCha.skillComponent != null )
			{
				if ( skillCha.skillComponent.IsActiveAvail ( p_chrvalue ) == false )
				{ 
					return; 
				}

				skillCha.skillComponent.SkillActive ( _totCount, _curCount, _tile, skillCha, p_chrvalue, script_ui, this, Dmg_1 );
			}
			else
			{
				return;
			}

		}
		else
		{
			// Non-active contexts ignore the tile and advance their own control steps.
			activeSkillContext.PlayControlOps ();
		}
	}

	/// <summary>
	/// Deals one skill-driven hit. A damageVal of 0 or less uses the skill's attack data by
	/// skillIndex, and a positive damageVal builds attack data from that fixed value. Both paths
	/// use realDamage. Targets at 0 HP or below are skipped.
	/// </summary>
	public void SkillDamageTrigger(Character caster, Character targetChar, int _dmgType, int skillIndex, float damageVal = 0)
	{
		if ( targetChar.GetHP() <= 0 )
		{ 	
			return;
		}

		bool isMiss = targetChar._Damage.CheckEvade ( caster.GetAccData( _dmgType, 0 ), targetChar.GetEvaData ( _dmgType ) );
		var aData = caster.GetAccData ( _dmgType, 0 );
		var eData = targetChar.GetEvaData ( _dmgType );

		int _damage = 0;
		VDamageData dmgData = null;

		if ( damageVal <= 0 )
		{
			int distance = IntVector2.DistanceCross(caster._tileIndex, targetChar._tileIndex);
			VUnitAttackData attackData = caster.GetAttackData( _dmgType, distance, skillIndex, 1 );
			VUnitDefenceData defenceData = targetChar.GetDefenceData( _dmgType, distance );
		
			dmgData = targetChar._Damage.Create( attackData, defenceData );
			_damage = (int)dmgData.realDamage;
		}
		else
		{
			int distance = IntVector2.DistanceCross(caster._tileIndex, targetChar._tileIndex);
			VUnitAttackData attackData = caster.GetAttackDataByValue( _dmgType, distance, damageVal );
			VUnitDefenceData defenceData = targetChar.GetDefenceData( _dmgType, distance );

			dmgData = targetChar._Damage.Create( attackData, defenceData );
			_damage = (int)dmgData.realDamage;
		}

		// Calc hooks run only for damage types 1 and 5, and not when skipHitMotion is set.
		if ( skipHitMotion == false )
		{
			if ( _dmgType == 1 || _dmgType == 5 )
			{ 
				caster.OnStrikeCalcTarget ( caster, _damage );
				targetChar.OnHitTargetCalc ( caster, targetChar, _damage ); 
			}
		}
		
		_damage = (int)targetChar.DamageControl ( _damage );
		
		// Dmg_1 forces every skill hit to 1, and any result of 0 or less is raised to 1, so a
		// skill hit always removes at least 1 HP before shields.
		if ( Dmg_1 ) 
		{ 
			_damage = 1; 
		}

		if ( _damage <= 0 ) 
		{ 
			_damage = 1; 
		}


		// Passed as damage index 0 and not continuing, so a lethal skill hit runs full death and
		// kill handling in OnDamage.
		OnDamage ( _dmgType, _damage, false, caster, targetChar, false, false, 0 );

		if ( VUserManager.Instance.GameMode == Defines.ServerEnumData.E_VPVP.VGAME_PVP )
		{ 
			VPvPManager.Instance.AddDamageMeter ( dmgData ); 
		}
	}

	/// <summary>
	/// Injects a summon supporter turn for the caster, then lets the summon component on the skill
	/// transform at skillIndex play its attack. The damage lands in the callback, after that
	/// attack. Without the component, no damage is applied.
	/// </summary>
	public void SkillTriggerSummon( Character caster, Character targetChar, int _dmgType, int skillIndex, int damageVal )
	{
		Debug.Log ( "Skill Trigger Summon############## @#" );

		PawnHandler.Instance.InjectTurn ( caster.Observer, PawnObserver.TurnType.InstanceSumonSupporterTurn );

		iSkillSummonAttack summonObj = caster._skillTrans[skillIndex].GetComponent<iSkillSummonAttack>();

		if ( summonObj != null )
		{
			List<Character> list = new List<Character> ();
			list.Add ( targetChar );

			summonObj.SummonObjAttack ( caster, list, () => 
			{ 
				if ( targetChar != null && targetChar.GetHP() >= 0 )
				{ 							
					SkillDamageTrigger ( caster, targetChar, _dmgType, skillIndex, damageVal ); 
				}
			});
		}
	}
	
	/// <summary>
	/// Shows a damage number at the character's position; needs a live _trans.
	/// </summary>
	public void OnDealHud(Character damageCha, int damage, bool isCritical, bool isMiss, bool isContinue, bool isAbsorb)
	{
		script_ui.HudOn_Damage (damageCha, damageCha._trans.position, damage, isCritical, isMiss, isContinue, isAbsorb);
	}

	public void OnDealHud(Character damageCha, int damage, dealHudType type)
	{	
		script_ui.HudOn_Damage (damageCha, damageCha._trans.position, damage, type);
	}

	/// <summary>
	/// Applies a resolved hit. attackType below 5 allows a hit reaction, and damageIndex together
	/// with isContinue decides whether a lethal hit counts as a kill.
	/// </summary>
	public void OnDamage(int attackType, int damage, bool isMiss, Character attacker, Character damageCha, bool isCritical, bool isContinue, int damageIndex)
	{
		Debug.Log ( "Continue:  " + isContinue + "/ DMG idx: " + damageIndex );

		if ( damageCha._trans == null ) 
		{ 
			return; 
		}

		Transform _chaTrans = damageCha._trans;

		// Shield presence is recorded before the shield absorbs anything, so a hit that breaks the
		// shield still shows as Absorb.
		bool _shield = false;
		if ( damageCha.GetShieldHP() > 0 ) 
		{ 
			_shield = true; 
		}
		// The sign is flipped both ways because ApplyShieldDmg works on a negative HP change. The
		// negated result is the damage that reaches HP below.
		damage = -damageCha.ApplyShieldDmg(-damage); 

		if ( damageCha.campPosition == Character.defAllyCamp )
		{
			damageCha.LifeStatChangeHudOn ( -damage, true );
			StartCoroutine ( ColorChange ( damageCha, 2 ) );
		}
		else
		{
			StartCoroutine ( MatLightChange(damageCha) );
		}

		if(attacker != null && damage > 0 && attacker.bFlagHide)
		{
			var buff = attacker.GetBuff<HideBuffComp>();
			if(buff!=null)
			{
				attacker.RemoveBuff ( buff );
			}
		}

		// HP before the hit is kept for OnDeadCha and for the hit-motion check, which needs a
		// target that was alive before this hit.
		int _HP = damageCha.GetHP();
		damageCha.ChangeHp( -damage );
		

		dealHudType _type = dealHudType.Deal;


		// Damage Type (Normal, Critical, Miss, Absorb)
		if ( isMiss )
		{
			// HUD priority is Miss, then Absorb, Continue, Critical, and plain Deal last.
			_type = dealHudType.Miss;
		}
		else if ( _shield )
		{
			_type = dealHudType.Absorb;
		}
		else if ( isContinue )
		{
			_type = dealHudType.Continue;
		}
		// except miss & absorb
		else if ( isCritical )
		{
			_type = dealHudType.Critical;
		}

		OnDealHud( damageCha, damage, _type );

		if ( attacker != null && damageCha != null && attacker._trans != null && damageCha._trans != null )
		{
			Vector3 newdir = attacker._trans.position - damageCha._trans.position;
			newdir.y = 0;

			// Child 0 turns to face the attacker on the horizontal plane only, since the y
			// difference is zeroed.
			damageCha._trans.GetChild(0).rotation = Quaternion.LookRotation ( newdir );
		}

		if ( damageCha.GetHP() <= 0 )
		{
			// Both branches need isContinue false, so OnDeadCha runs for any non-continuing lethal
			// hit, whatever the damage index.
			if ( damageIndex == 0 && isContinue == false )
			{ 
				damageCha.OnDeadCha ( _HP, damage ); 
			}
			else if ( isContinue == false )
			{ 
				damageCha.OnDeadCha ( _HP, damage ); 
			}
		}

		if ( damageCha.GetHP() <= 0 )
		{
			// 체력바 off
			if ( damageCha._hpGauge != null )
			{
				script_ui.DisableHpGauge ( damageCha._hpGauge );
				damageCha._hpGauge = null;
			}

			// 오버킬 체크
			bool is_overkill = false;

			if ( damageCha.IsMonster )
			{
				float _OverkillFactor = 0;

				if ( damageCha.IsBoss )
				{ 
					// The overkill factor is read from config as a fraction of max HP. Example:
					// max HP 1000 and factor 0.5 mark any killing hit of 500 or more as overkill.
					_OverkillFactor = HFramework.ObjectExtend.ToFloat(HFramework.Singleton<VGConfig>.Instance.Get("OVER_KILL_FACTOR_BOSS"));  
				}
				else
				{ 
					_OverkillFactor = HFramework.ObjectExtend.ToFloat(HFramework.Singleton<VGConfig>.Instance.Get("OVER_KILL_FACTOR_MONSTER"));  
				}

				// 오버킬 판독
				if ( damage >= ( float )damageCha._maxHp * _OverkillFactor )
				{
					damageCha.GetUnitData().SetOverKill ( true );
					script_ui.ShowOverKill();
					is_overkill = true;
				}
			}
			else
			{
				// When a non-monster dies, the stage fails once IsAllDead reports the whole side
				// down.
				if( IsAllDead() == true )
				{ 
					StageFail(); 
				}
			}

			// deal
			if ( damageIndex == 0 && isContinue == false )
			{
				// Kill credit, DeadCharacter and the PvP kill report all need a non-continuing
				// hit. A null attacker still removes the character, with no credit or report.
				if ( attacker != null )
				{
					if( attacker.turnType == PawnObserver.TurnType.ChainAttackTurn )
					{
						if( attacker != null ) 
						{ 
							attacker.OnKillTarget( damageCha ); 
						}
						
						DeadCharacter( attacker, damageCha,false, is_overkill );
						if ( VUserManager.Instance.GameMode == Defines.ServerEnumData.E_VPVP.VGAME_PVP ) 
						{
							if ( attacker != null )
							{ 
								VPvPManager.Instance.AddKillReport ( attacker._uniqID, damageCha._uniqID ); 
							}
						}
					}
					else
					{
						attacker.OnKillTarget( damageCha );
						DeadCharacter(attacker, damageCha, false, is_overkill);
						if ( VUserManager.Instance.GameMode == Defines.ServerEnumData.E_VPVP.VGAME_PVP ) 
						{
							if ( attacker != null )
							{ 
								VPvPManager.Instance.AddKillReport ( attacker._uniqID, damageCha._uniqID ); 
							}
						}
					}
				}
				else
				{ 
					DeadCharacter ( attacker, damageCha, false, is_overkill ); 
				}
			}
			else if ( isContinue == false )
			{
				if ( attacker != null ) 
				{ 
					attacker.OnKillTarget ( damageCha ); 
				}
				
				DeadCharacter(attacker, damageCha, false, is_overkill);
				if ( VUserManager.Instance.GameMode == Defines.ServerEnumData.E_VPVP.VGAME_PVP ) 
				{
					if ( attacker != null ) 
					{ 
						VPvPManager.Instance.AddKillReport ( attacker._uniqID, damageCha._uniqID ); 
					}
				}
			}
		}
		else if ( _HP > 0 && attackType < 5 && activeSkillContext == null )
		{
			// The hit reaction only plays for a target that survived, had HP before the hit, took
			// attackType below 5 and was not hit during an active skill. Random.Range(0,3) picks
			// clip 0, 1 or 2.
			damageCha.HitMotion( clip_hit[0], clip_hit[UnityEngine.Random.Range(0,3)], anim_hit, "Hit");
		}

		if ( damage > 0 || _shield )
		{
			// The hit particle sits slightly above the target and points from the attacker. When
			// the attacker or its transform is missing, it points against the target's facing.
			pt_hit.position = damageCha.position + Vector3.up * 0.3f;
		
			if ( attacker == null )
			{ 
				pt_hit.forward = -damageCha._trans.forward; 
			}
			else if ( attacker._trans == null )
			{ 
				pt_hit.forward = -damageCha._trans.forward; 
			}
			else
			{ 
				pt_hit.forward = attacker.position - damageCha.position;
			}

			pt_hit.GetComponent<ParticleSystem>().Play();

			// CameraShake
			script_cam.HitCam();

			if ( isContinue == false )
			{
				// Range(1,4) yields 1 to 3, so the voice plays on about one non-continuing hit in
				// three.
				int r = UnityEngine.Random.Range(1,4);
				if ( r == 2 ) 
				{ 
					UI_Control.Instance.GetSoundObj().TempSoundInterrupt( damageCha._voice_dead );  
				}
			}
		}
	}

	public Transform GetHitParticle() { return pt_hit; }
	
	public bool IsCurrentTurnCha(Character _cha) { return curTurnCha == _cha; }
	/// <summary>
	/// Moves the camera to the current turn character; with none set, nothing happens.
	/// </summary>
	public void ShowCurrentTurnCha()
	{
		if ( curTurnCha == null ) 
		{ 
			return; 
		}

		SetCamTarget ( curTurnCha._trans, 10f );
	}

	/// <summary>
	/// Returns false only after failing the stage when no allies are in battle and all are dead. If
	/// allies are alive but none are in battle, battle mode is switched off by restarting
	/// battleStart.
	/// </summary>
	public bool NextUnitCheck()
	{
		if ( IsNoneBattleAllies() ) 
		{
			if ( IsAllDead() )
			{ 
				StageFail();
				return false;
			}

			if ( battleStart != null ) 
			{ 
				StopCoroutine ( battleStart );
				battleStart = null;
			}

			battleStart = SetBattleMode ( false );
			StartCoroutine ( battleStart );
		}

		return true;
	}

	public void RefreshTorchLight( bool _add )
	{
		if( VUserManager.Instance.GameMode == E_VPVP.VGAME_PVP )
		{ 
			SetTorchLight ( true ); 
		}
		else
		{
			// Outside PvP the torch is on only while the field torch value is above the
			// TORCH_VALUE_MIN entry; at or below it, the light goes off. PvP always keeps it on.
			int _minvalue = AssetManager.Instance.field_Common.Find(m=>m._str_ID == "TORCH_VALUE_MIN")._value;
			int _torch = VFieldManager.Instance.GetTorchLight();

			if ( _torch <= _minvalue )
			{
				SetTorchLight ( false );
			}
			else
			{ 
				SetTorchLight ( true );
			}
		}
	}

	private void SetTorchLight(bool _mode)
	{
		// Lighting changes are ignored during battle, so the torch state stays fixed until battle
		// mode ends.
		if ( battleMode ) 
		{ 
			return;
		}
		
		lightOnMode = _mode;

		if ( lightOnMode == true )
		{
			torch.GetChild (1).gameObject.SetActive ( true );
			script_torchLight.TorchLightOn();
			// On and off set the environment to 0.7 or 0.2, and every ally's matcap texture to
			// toonTex[0] or toonTex[4], so both branches must be kept in step.
			script_respawn.SetEnvironmentColor ( 0.7f );	//Environment lighting linkage

			HFramework.Singleton <CharacterContainer>.Instance.LoopAllies(iter =>
			{
				Material m = iter._meshRenderer.material;
				m.SetTexture( Hash.shader_matcapColor, toonTex[0] );
			});
		}
		else
		{
			torch.GetChild (1).gameObject.SetActive (false);
			script_torchLight.TorchLightOff();
			script_respawn.SetEnvironmentColor(0.2f);

			HFramework.Singleton <CharacterContainer>.Instance.LoopAllies(iter =>
			{
				Material m = iter._meshRenderer.material;
				m.SetTexture( Hash.shader_matcapColor, toonTex[4] );
			});

			if( GameHelper.Instance.JudgeShowHelper(GameHelper.eHelpType.torchOff) )
			{
				Transform guideTrans = UIRefreshManager.Instance.GetTorchIconTrans();
				GameHelper.Instance.ShowHelper(GameHelper.eHelpType.torchOff, guideTrans); 
			}
		}

		SetLeaderMotion ( false );
		// The encounter check runs from the first ally's tile after the lighting change.
		script_respawn.IsEncountArea ( HFramework.Singleton<CharacterContainer>.Instance.GetAlly(0)._tileIndex );
	}

	public void SetEnablePet(bool _on)
	{
		// Pet light changes are ignored while enterInside is set.
		if (enterInside == true)
		{
			return;
		}

		if ( _on ) 
		{ 
			script_torchLight.LightOn();
		}
		else 
		{ 
			script_torchLight.LightOff(); 
		}
	}

	// draw target pos of all path
	private void DrawLine()
	{
		// Point 0 is the target tile and points 1 to pathLength follow finalPath, each 0.2 above
		// the tile collider's top. A missing tile stops drawing there.
		if ( pathLength <= 0 ) 
		{ 
			return; 
		}

		line_path.positionCount = pathLength + 1;

		Vector3 _vec0 = targetTileTrans.position;
		_vec0.y = targetTileTrans.GetComponent <BoxCollider>().bounds.max.y + 0.2f;
		line_path.SetPosition (0, _vec0);

		for (int i=0;i<pathLength;i++)
		{
			Transform tileTrans = GameManager.Instance.GetTileTrans(finalPath[i]);

			if ( tileTrans == null ) 
			{ 
				return; 
			}

			Vector3 _vec1 = tileTrans.position;
			_vec1.y = tileTrans.GetComponent <BoxCollider>().bounds.max.y + 0.2f;
			line_path.SetPosition (i+1, _vec1);
		}
	}

	private void SetBattleMovePath()
	{
	}

	private void SetMovePath()
	{
		// Adds one trail tile per follower to finalPath. From the tiles around ally i-1 it takes
		// the existing tile closest to ally i, and the first tile wins a tie. If none exist, entry
		// 0 of the area is used.
		if(targetTileTrans == null)
			return;

		List<Character> cList = CharacterContainer.Instance.GetAllies();

		for (int i=1;i<cList.Count;i++)
		{
			IntVector2 _backward = cList[i-1]._tileIndex;

			chaNearArea.Clear();

			chaNearArea = VSkillManager.Instance.GetAttackArea(3, _backward);

			int dis = 100;
			int idx = 0;

			for ( int j = 0; j < chaNearArea.Count; j ++ )
			{
				if ( GameManager.Instance.GetTileTrans( chaNearArea[j] ) == null )
				{ 
					continue; 
				}

				int curDis = IntVector2.Distance ( chaNearArea [j], cList[i]._tileIndex );
				if ( dis > curDis )
				{
					dis = curDis;
					idx = j;
				}
			}

			// Adding stops once finalPath is full, and the reverse and target steps are then
			// skipped.
			if ( pathLength >= finalPath.Length )
			{ 
				return; 
			}
			
			finalPath[pathLength] = chaNearArea[idx];
			pathLength ++;
		}

		// 타겟 위치까지.
		System.Array.Reverse ( finalPath, 0, pathLength );

		// The target tile is added only if it exists, after the reverse, so the path ends at the
		// target.
		IntVector2 _targetIdx = targetTileTrans.GetComponent<TileIndex>().GetIndex();

		if ( GameManager.Instance.GetTileTrans( _targetIdx ) != null )
		{
			finalPath[ pathLength ] = _targetIdx;
			pathLength ++;
		}

		// Set to -1 because MoveStartAll increments first, making the first step index 0.
		pathIndex = -1;

		// Movement starts only when the first ally is not already moving.
		if ( cList[0]._moveOn == false )
		{ 
			MoveStartAll();
		}
	}
			
	int pathLength
	{
		get{ return _pathLength; }
		set{ _pathLength = value; }
	}

	/// <summary>
	/// After standTime seconds, checked once per frame, the current turn character's cooldowns
	/// refresh. A time of zero or less refreshes with no wait.
	/// </summary>
	public void WaitingStand(float standTime = 0.2f )
	{
		StartCoroutine ( CoWaitingStand ( standTime ) );
	}

	IEnumerator CoWaitingStand( float standTime )
	{
		while ( standTime > 0f )
		{
			yield return null;
			standTime -= Time.deltaTime;
		}
		RefreshSkillCooltime ( curTurnCha );
	}

	/// <summary>
	/// Move animations are left unchanged while moving to the next field.
	/// </summary>
	private void SetMoveMotion( Character _cha, bool _on )
	{
		if ( moveNextField == false )
		{ 
			_cha.PlayingMoveAnim( _on, battleMode );
		}
	}

	private void SetMoveSpeed( Character _cha, float _factor )
	{ 
		_cha.SetAnimFloat( Hash.animKey_moveSpeed , _factor ); 
	}

	/// <summary>
	/// Moves the party one step. The first ally goes to finalPath[allCount + pathIndex], and ally i
	/// goes to the entry i places behind it. Example: with 3 allies and pathIndex 0, allies 0, 1
	/// and 2 take entries 3, 2 and 1.
	/// </summary>
	private void MoveStartAll()
	{
		int allCount = CharacterContainer.Instance.GetAlliesCount();

		pathIndex ++;

		// Once the first ally's index would reach pathLength, the walk ends and the path is
		// cleared. A special object on the target tile is then set as the near object with type 2
		// and broken.
		if ( allCount + pathIndex >= pathLength )
		{
			if ( targetTileTrans == null )
			{ 
				return; 
			}

			pathLength = 0;

			IntVector2 _tileIdx = targetTileTrans.GetComponent<TileIndex>().GetIndex();

			if ( script_respawn.CheckSpecialObj(_tileIdx) != null )
			{ 
				objStat_special _obj = script_respawn.CheckSpecialObj( _tileIdx );

				if ( _obj._trans != null )
				{
					SetNearObj( 2, _obj._id, _obj._uniqID, _obj._tileIndex, _obj._trans );
					StartCoroutine ( BreakObj ( leaderCha ) );
				}
			}

			return;
		}
			
		script_respawn.MoveBossTransform();

		IntVector2 _nextIdx = finalPath[allCount + pathIndex];
		Transform tileTrans = GameManager.Instance.GetTileTrans(_nextIdx);

		IntVector2 _prevIdx = finalPath[allCount + pathIndex - 1];
		Transform prevTileTrans = GameManager.Instance.GetTileTrans(_prevIdx);

		if ( tileTrans == null )
		{
			return;
		}

		JudgeGroundType ( tileTrans );
		GameManager.Instance.SetCullingGroundMesh ( _nextIdx );

		// 파괴하는 오브젝트 들어왔을때
		objStat breakStat = script_respawn.CheckBreakObj ( _nextIdx );

		// A breakable object on the next tile is set as the near object with type 1 and broken,
		// and the step still goes on.
		if ( null != breakStat._trans )
		{ 
			SetNearObj( 1, breakStat._id, 0, breakStat._tileIndex, breakStat._trans );
			StartCoroutine ( BreakObj( leaderCha ) ); 
		}

		#region 배틀 모드 활성화 체크
		// Entering attack range starts battle mode once, since battleStart is checked for null. If
		// an enemy stands on the next tile, the party stops before any ally is given a new tile.
		if ( CheckAttack( _nextIdx ) )
		{
			if ( battleStart == null )
			{
				battleStart = SetBattleMode ( true );
				StartCoroutine ( battleStart );
			}

			bool IsEnemy = false;

			HFramework.Singleton <CharacterContainer>.Instance.LoopBattleEnemies ( (iter) =>
			{
				if ( iter._tileIndex == _nextIdx )
				{ 
					IsEnemy = true;
				}
			});

			if ( IsEnemy )
			{ 
				return; 
			}
		}
		#endregion

		RefreshMiniMapPos ();

		// Shrinks the drawn path to the points that remain after this step.
		line_path.positionCount = pathLength - allCount - pathIndex;
		
		HFramework.Singleton <CharacterContainer>.Instance.LoopAllies((iter,i)=>
		{
			Transform trEach = null;
				int dt = allCount - i + pathIndex;
				IntVector2 selectTileIdx = finalPath[dt];

				// The second argument is true unless the respawn script is in map test mode.
				iter.SetTileIndex( selectTileIdx, 
					( script_respawn.mapTest == false ) ? true : false );

				trEach = GameManager.Instance.GetTileTrans ( selectTileIdx );

				if ( trEach == null )
				{ 
					return; 
				}

				Vector3 pos = trEach.position;
				pos.y = trEach.GetComponent<BoxCollider>().bounds.max.y;

				iter._targetPos = pos;
				curDistance = Vector3.Distance(iter._trans.position, iter._targetPos);
				// Speed returns to moveSpeed every step, overriding any earlier change.
				iter._movespeed = moveSpeed; // return Normal Speed

				if ( objImpact == false )
				{
					if ( iter.GetAnimBool( Hash.animKey_moveMode ) == false )
					{
						if ( iter.IsInTransition(0) )
						{ 
							iter.CrossFadeAnimation ( Hash.anim_move1, 0.1f );
						}
						else	// it have timeoffset So fade animation blend tree is deform
						{ 	
							iter.SetAnimFloat(Hash.animKey_offset, i*0.4f);
						}
						SetMoveMotion ( iter, true );
					}

					iter._moveOn = true;

					// With fewer than allCount + 2 entries left, followers get a random slowdown
					// of up to 1, and their speed never drops below 0.1.
					int _remain = pathLength - pathIndex;
					float dis = ( _remain < allCount + 2 ) ? UnityEngine.Random.Range( -1.0f, 0.0f ) : 0.0f;

					if ( i > 0 )
					{
						float checkDis = Vector3.Distance( iter._trans.position, iter._targetPos ) / curDistance;

						iter._movespeed = moveSpeed * checkDis + dis;
						iter._movespeed = Mathf.Max ( iter._movespeed, 0.1f );
					}

					// Check Dead Overlap
					int idUsed = CheckUsedPanel(i);

					// Two living allies on one tile are pushed 0.4 apart in opposite diagonal
					// directions; otherwise the side offset is cleared.
					if ( idUsed >= 0 )
					{
						iter._sidePos = new Vector3 ( 0.4f, 0f, 0.4f );
						CharacterContainer.Instance.GetAlly ( idUsed )._sidePos = new Vector3 ( -0.4f, 0f, -0.4f );
					}
					else
					{
						iter._sidePos = Vector3.zero;
					}
				}
		});

		// The event chat coroutine only starts in PvE when the manager exists and reports an
		// active event.
		if ( eventChatMgr != null 
			&& eventChatMgr.OnEventActive ( true ) 
			&& VUserManager.Instance.GameMode == E_VPVP.VGAME_PVE )
		{
			StartCoroutine (eventChatMgr.GetPlayCoroutine());
		}
	}

	/// <summary>
	/// Returns the first earlier ally that shares ally _index's tile, with both alive, or -1 if
	/// there is none. Only allies before _index are checked, so each overlapping pair is reported
	/// once.
	/// </summary>
	int CheckUsedPanel( int _index )
	{
		List<Character> chas = CharacterContainer.Instance.GetAllies();

		for ( int i=0; i<_index; i++ )
		{
			if ( chas[i]._life == false || chas[_index]._life == false ) 
			{ 
				continue; 
			}

			if ( chas[i]._tileIndex == chas[_index]._tileIndex )
			{ 
				return i; 
			}
		}

		return -1;	
	}
}
