/*
 * Runs the battle presentation for skills and attacks: skill direction contexts, melee, chain and
 * ranged attacks, each played out as coroutines. A skill moves through three stores: the active
 * context, a queue in skillContextStack, and the playingSkillContext list. SkillImpact places the
 * caster's skill FX and sends it the target tiles. When the FX reports back, SkillCastFinish
 * either plays the next queued context or ends the turn and calls SkillCastRelease. The
 * attackCoroutine field holds at most one AttackOn at a time. AttackFire then either deals melee
 * damage at once or flies a bullet through RangeAttackCoroutine, and the chain and position-change
 * coroutines call the given PawnObserver's NotifyTurnEnd when they finish.
 */
using CharacterFarme.MoveSystem;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using HFramework;

using System.Linq;



using Assets.script.Turn;
using VGameData;

public partial class Player : MonoBehaviour, iPlayerManager, iBuffPresenter
{
	/// <summary>
	/// Polls once per frame until the animator leaves the walk state. Then it puts the named
	/// emotion clip into the override slot and plays the emotion state; with no override
	/// controller, whatever clip is already in that slot plays.
	/// </summary>
	IEnumerator CoStartEmotionDelay(AnimObj animObj, string _name)
	{
		while (animObj.CurrentAnimationStateHash() == Hash.animKey_walkMode) {
			yield return null;
		}

		if (animObj._overrideAnim != null) {
			animObj._overrideAnim["0_Basic_emotion"] = CharacterManager.Instance.FindEmotionClip(_name);
		}

		animObj.PlayAnimation(Hash.animKey_emotion, false);
	}

	/// <summary>
	/// Acts only for a living character in the ally camp whose active skill index resolves to a
	/// skill asset. In every other case the portrait turn display is left untouched.
	/// </summary>
	public void RefreshSkillCooltime(Character _cha)
	{
		if (!_cha._life) return;
		if (_cha.campPosition != Character.defAllyCamp) return;
		if (_cha.GetFieldUnitData().GetSkillAsset(_cha._activeSkillIndex) == null) return;

		script_ui.RefreshPortraitTurn(_cha);

		int maxCoolTime = _cha.GetMaxCoolTime;
		if (maxCoolTime <= 0) maxCoolTime = 1;
	}

	/// <summary>
	/// Animation-event entry point. With no active context, outside battle it moves the camera to
	/// the first ally and in battle it only logs the animator. Otherwise it finds the caster's
	/// context in playingSkillContext and falls back to activeSkillContext.
	/// </summary>
	public void SkillImpact(Animator _anim, long _uID)
	{
		if (activeSkillContext == null) {
			if (!battleMode) {
				if (HFramework.Singleton<CharacterContainer>.Instance.GetAlliesCount() > 0) {
					SetCamTarget(HFramework.Singleton<CharacterContainer>.Instance.GetAlly(0)._trans, 5);
				}
			}
			else {
				Debug.LogError("Animator Name :" + _anim.gameObject.name);
			}
			return;
		}

		Character curCha = HFramework.Singleton<CharacterContainer>.Instance.GetLiveCha(_uID);

		SkillDirectionContext context = null;
		for(int i=0;i< playingSkillContext.Count; i++) {
			if (playingSkillContext[i].caster == curCha) {
				context = playingSkillContext[i];
				break;
			}
		}
		if (context == null) {
			context = activeSkillContext;
		}

		// The event is dropped when the animator is not the caster's, so only the caster's own
		// animation starts its skill.
		if (!curCha.EqualAnimator(_anim)) return;

		this.SkillImpact(context);
	}

	/// <summary>
	/// Presents a skill's impact. It aligns the FX transform with the caster's first child, places
	/// it on the target tile, builds the tile list, and hands the tiles and skill ID to the FX by
	/// message.
	/// </summary>
	public void SkillImpact(SkillDirectionContext _context)
	{
		// Passive contexts leave the area effect visible.
		if(_context.type != SkillDirectionContext.ContextType.PassiveType) {
			HideAreaEf(false);
		}
		
		if (skipHitMotion)
			skipHitMotion = false;

		Character curCha = _context.caster;

		int idx = _context.skillIdx;

		script_cam.BloomOn(true);

		var data = curCha.GetUnitData().GetSkillAsset(idx);
		List<IntVector2> skilledTiles = new List<IntVector2>();

		Transform skillFX = curCha._skillTrans[idx];
		if(curCha._trans.GetChild(0) == null || skillFX == null) {
			Debug.Log("not found child");
			return;
		}
		skillFX.forward = curCha._trans.GetChild(0).forward;

		var targetSkillTilePos = GameManager.Instance.GetTileTransPos(curCha._targetSkillTile);

		// An active skill (_is_active > 0) hits the skill component's area and moves the camera to
		// the target tile. Any other skill hits only the caster's own tile.
		if (data._is_active > 0) {
			skilledTiles = curCha.skillComponent.SkillArea;
			SetCamTargetPos(targetSkillTilePos, 5f);
		}
		else {
			skilledTiles.Add(curCha._tileIndex);
		}

		skillFX.position = targetSkillTilePos;
		skillFX.gameObject.SetActive(true);

		// Guarantees SkillStart gets at least one tile. For example, an active skill whose area is
		// empty falls back to the caster's own tile.
		if (skilledTiles.Count == 0) skilledTiles.Add(curCha._tileIndex);
		EffectManager.Instance.SetPreviewMode(false);

		// DontRequireReceiver lets FX objects without these handlers ignore the messages.
		// SkillStart is sent before SetSkillinfo.
		skillFX.SendMessage("SkillStart", skilledTiles, SendMessageOptions.DontRequireReceiver);
		skillFX.SendMessage("SetSkillinfo", data.ID, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Walks the list from the end because SkillCastRelease removes each context from it, and
	/// counting down keeps the remaining indexes valid. Queued contexts are dropped without being
	/// played.
	/// </summary>
	public void TurnEnd()
	{
		for(int i=playingSkillContext.Count-1;i>=0;i--) {
			SkillCastRelease(playingSkillContext[i]);
		}
		if (activeSkillContext != null) {
			SkillCastRelease(activeSkillContext);
		}
		skillContextStack.Clear();
	}

	/// <summary>
	/// Waits half a second, resumes the move manager, then hides the given skill transform if there
	/// is one.
	/// </summary>
	IEnumerator ResumeTurn(Transform _skillTrans)
	{
		yield return new WaitForSeconds(0.5f);
		moveManager.Resume();

		if (_skillTrans != null) {
			_skillTrans.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The getter has side effects. It prunes contexts whose caster has HP at or below zero, and
	/// the i-- keeps the element that slides into the freed index from being skipped. It returns
	/// true at the first context still in the Playing state.
	/// </summary>
	public bool isSkillCastDoing {
		get {
			for(int i=0;i< playingSkillContext.Count;i++) {
				if(playingSkillContext[i].caster.GetHP() <= 0) {
					playingSkillContext[i].caster = null;
					playingSkillContext.Remove(playingSkillContext[i]);
					i--;
					continue;
				}
				if (playingSkillContext[i].state == SkillDirectionContext.State.Playing) {
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// A null argument means the active context, and the field is cleared first. If both are null,
	/// only a warning is logged.
	/// </summary>
	void SkillCastRelease(SkillDirectionContext _context)
	{
		if (_context == null) {
			_context = activeSkillContext;
			activeSkillContext = null;
		}

		if (_context != null) {
			Debug.Log("Skill Cast release: " + _context.skillResName);
			if (_context.type == SkillDirectionContext.ContextType.ActiveType) {
				this.script_ui.HideSkillMsg();
				ResetActiveSkillReadyEf(_context.caster);
			}
			// A context released while still Playing gets PlayControlOps before it is removed from
			// the list.
			if (_context.state == SkillDirectionContext.State.Playing) {
				_context.PlayControlOps();
			}
			Debug.Log("SkillCast Release Removed " + _context.caster.name);
			playingSkillContext.Remove(_context);
			if (_context == activeSkillContext) {
				activeSkillContext = null;
			}
			// Marks the caster's auto skill as used (value 2) whatever the context type.
			_context.caster.isUsedAutoSkill = 2;
			_context = null;
		}
		else {
			Debug.LogWarning("Skill Cast Failed");
		}
	}

	/// <summary>
	/// Called when a skill FX ends. The SkillStat on the effect supplies the caster's unique ID,
	/// which is used together with fxObjName to pick the matching playing context, with the active
	/// context as fallback.
	/// </summary>
	public void SkillCastFinish(GameObject _effectGO) //FX finish.
	{
		Debug.Log("Skill Cast finish " + _effectGO.name);
		SkillStat skillStat = _effectGO.GetComponent<SkillStat>();
		long casterUID = skillStat.casterUID;
		SkillDirectionContext context = null;
		for(int i=0;i< this.playingSkillContext.Count; i++) {
			if(this.playingSkillContext[i].fxObjName == this.name 
				&& this.playingSkillContext[i].caster._uniqID == casterUID) {
				context = playingSkillContext[i];
				break;
			}
		}
		if(context == null) {
			context = activeSkillContext;
		}

		if(context == null) {
			Debug.LogError("not found context, but skill FX ended event: " + _effectGO.name);
			return;
		}

		Character attacker = context.caster;
		attacker.SetAnimSpeed(1f);
		// Resets the attacker's animation speed and hides it before any turn bookkeeping runs.
		attacker.isShow = false;

		if (context.type == SkillDirectionContext.ContextType.ActiveType) {
			if (this.AutoSkill) attacker.isUsedAutoSkill = 2;
		}
		else if(context.type == SkillDirectionContext.ContextType.PassiveType) {
			HFramework.Singleton<Assets.script.Turn.PawnHandler>.Instance.PopBattleStartEvent();
		}

        bool turnMove = false;

		// When the current-turn character has finished its skill in battle, the camera returns to
		// it and its move and attack lists are rebuilt. Non-passive skills also flag turnMove so
		// the move area is shown once the context has been handled.
		if (battleMode && attacker == curTurnCha) {
			SetCamTarget(attacker._trans, 1f);
			SetMoveAreaAndAttackAbleList(attacker, true);
			curTurnCha.OnCountTurnStart();
			turnMove = false;

            if (context.type != SkillDirectionContext.ContextType.PassiveType)
            {
                ShowEf_CurTurn();
				turnMove = true;
			}
		}

		// A queued context plays next and becomes the active one, so skills chain one after
		// another. The finished context is not released in this branch.
		if(skillContextStack.Count > 0) {
			Debug.Log("context dequeue");
			context = skillContextStack.Dequeue();
			context.Play();
			activeSkillContext = context;
		}
		else {
			// The turn ends here only when no battle enemies remain or the context uses that one
			// named skill resource. Otherwise the context is released and the turn continues.
			if(HFramework.Singleton<CharacterContainer>.Instance.GetBattleEnemiesCount() == 0 || context.skillResName == "SKILL_MR6_1") {
				OnEndTurn(attacker);
			}
			SkillCastRelease(context);
		}
		// Shown last, after the context has been dequeued or released.
		if (turnMove) {
			ShowAreaEf_Move(attacker);
		}
	}

	/// <summary>
	/// If the current-turn character is dead, the attacker's turn ends at once. A non-null
	/// attackCoroutine acts as a busy flag: the new attack waits in WaitForAtkCoroutine instead of
	/// running beside the old one.
	/// </summary>
	public void StartAttack(Character _attacker)
	{
		Debug.Log("========== Start ATTACK =========== : " + _attacker.name);

		if (!curTurnCha._life) {
			OnEndTurn(_attacker);
			return;
		}

		if (attackCoroutine == null) {
			attackCoroutine = AttackOn(_attacker, _attacker._targetEnemy);
			StartCoroutine(attackCoroutine);
		}
		else {
			Debug.Log("waiting for atk coroutine");
			StartCoroutine(WaitForAtkCoroutine(_attacker, _attacker._targetEnemy));
		}
	}

	public void SupportAttack(
		Character _attacker, 
		Character _target,
		int dmgVal
	) {
		// Does nothing when no character holds the turn. Otherwise it stores the target and damage
		// on the attacker, then injects an instant attack turn for it through PawnHandler.
		if (curTurnCha != null) {
			_attacker._targetEnemy = _target;
			_attacker.supportAttackDmg = dmgVal;
			HFramework.Singleton<PawnHandler>.Instance.InjectTrun(
				curTurnCha.Observer, 
				_attacker.Observer, 
				PawnObserver.TurnType.InstanceAttackTurn
			);
		}
	}

	public void StartChangeTile(
		Character _turnCha, 
		Character _changeCha, 
		Assets.script.Turn.PawnObserver pawn)
	{
		Debug.Log("========== Start Chain ATTACK =========== : " + _turnCha.name);
		// The arguments swap roles here: _changeCha is the one that moves and _turnCha is passed
		// as the target.
		StartCoroutine(ChangePositionOn(_changeCha, _turnCha, pawn));
	}

	public void StartChainAttack(
		Character _attacker, 
		Character _chainCha, 
		Character _target,
		PawnObserver pawn
	) {
		Debug.Log("========== Start Chain ATTACK =========== : " + _attacker.name);
		HFramework.Singleton<UI_Control>.Instance.GetSoundObj().SkillCast();

		// Both attackers run at once against the same target. Only the second gets the pawn, so
		// only it changes the torch light and reports the turn end.
		StartCoroutine(DelayedChainAttackOn(_attacker, _target, null));
		StartCoroutine(DelayedChainAttackOn(_chainCha, _target, pawn));
	}

	IEnumerator AttackOn(Character _atkCha, Character _target)
	{
		while (_atkCha.CurrentAnimationStateHash() == anim_hit) { //move to impact position after ended hit motion.
			yield return null;
		}
		_atkCha.CrossFadeAnimation(Hash.anim_attack, 0.1f);
		Debug.Log("Attack On Start : " + _atkCha.name);
		// The integer Random.Range excludes its maximum and returns 0 or 1, so the attack voice
		// plays about half the time.
		if (Random.Range(0, 2) == 1) {
			HFramework.Singleton<UI_Control>.Instance.GetSoundObj().TempSoundInterrupt(_atkCha._voice_atk, false, true);
		}

		yield return null;

		//Show Area effect
		List<IntVector2> attackArea = HFramework.Singleton<VSkillManager>.Instance.GetAttackArea(_atkCha._attack_range, _atkCha._tileIndex);
		if (_atkCha.IsEnemyCamp || _atkCha.IsMonster) {
			// Any tile that also lies in the range-2 area is removed, leaving only tiles outside
			// it.
			if (_atkCha.IsBoss) { //boss can attack 2range, so 1range except.
				var realizeArea = HFramework.Singleton<VSkillManager>.Instance.GetAttackArea(2, _atkCha._tileIndex);
				attackArea.RemoveAll(m => realizeArea.Contains(m));
			}
		}

		ShowAreaEf(attackArea, ActionTile.TileType.Attack_Range, false);

		if (_atkCha._sfx_swing != null) {
			HFramework.Singleton<UI_Control>.Instance.GetSoundObj().TempSound(_atkCha._sfx_swing, false, false, Sound_manager.eSoundPlayType.None);
		}
		// Every early exit clears attackCoroutine and sets isAnimDone, so a waiting StartAttack
		// can proceed.
		if (_atkCha == null || !_atkCha._life) {
			_atkCha.isAnimDone = true;
			Debug.Log("attack anim exit: " + Localization.Get(_atkCha._name));
			attackCoroutine = null;
			yield break;
		}

		float dt = 0;
		if (_target == null) {
			_atkCha.isAnimDone = true;
			attackCoroutine = null;
			yield break;
		}

		if(_target._trans == null || _target._meshRenderer == null) {
			_atkCha.isAnimDone = true;
			attackCoroutine = null;
			yield break;
		}

		Vector3 enemyCenter = _target._meshRenderer.bounds.center;
		// The loop lasts at least 0.3 s even if the attack state has already ended, and keeps the
		// attacker turned toward the target.
		while (_atkCha.CurrentAnimationStateHash() == Hash.anim_attack || dt < 0.3f)
		{//wait for attack animation.
			dt += Time.deltaTime;
			if (_target != null && _target._trans != null) {
				_atkCha.RotationTarget(_target, 10);
			}
			yield return null;
		}

		Debug.Log("3) Attack on Start attack fire");
		dt = 0;
		// Only characters with animation fire here. AttackFire then chooses melee or ranged
		// damage, and the loop again waits at least 0.3 s.
		if (_atkCha.HasAnimation) {
			Debug.Log("3-1) attack on animation : 11111");
			AttackFire(_atkCha.GetFieldUnitData().GetUniqID(), 0);
			while (_atkCha.IsPlayingAnimation("Attack_i") || dt < 0.3f) {
				dt += Time.deltaTime;

				yield return null;
			}
		}

		// For ranged attackers (_attackTrans set), isAnimDone is left for RangeAttackCoroutine to
		// set once the bullet lands.
		attackCoroutine = null;
		if (_atkCha._attackTrans == null) {
			_atkCha.isAnimDone = true;
		}
	}

	/// <summary>
	/// いけにえチェンジ後の攻撃
	/// </summary>
	IEnumerator DelayedChainAttackOn(
		Character _atkCha,
		Character _target, 
		Assets.script.Turn.PawnObserver pawn, 
		float delay = 0
	) {
		// With no target given, the move manager picks one from the attacker's battle enemies.
		if (_target == null) {
			_target = moveManager.GetAttackDestTarget(_atkCha, HFramework.Singleton<CharacterContainer>.Instance.GetBattleEnemies(_atkCha));
		}

		_atkCha._targetEnemy = _target;

		Vector3 myPos = _atkCha._trans.position;
		int speed = 6;
		bool specialMotion = false;

		// On the pawn path, a non-monster without HasAnimation that has an override controller
		// plays a clip for its weapon type at a raised speed. Such an attacker takes specialMotion
		// and a slower approach; the others simply run.
		if (pawn != null) { //いけにえの時にtorch light on
			script_torchLight.LightChangeOnColor(Color.blue);

			speed = 6; //tossing motion pawn 
			if (!_atkCha.IsMonster && !_atkCha.HasAnimation) {
				if (_atkCha._overrideAnim != null) {
					_atkCha.PlayingMoveAnim(false, true);
					AnimationClip clip = null;
					switch (_atkCha._weaponTypeStr) {
						case "SWORD":
							_atkCha.SetAnimSpeed(1.4f);
							clip = CharacterManager.Instance.FindEmotionClip("ExtraAttack_Sword");
							break;
						case "LANCE":
							_atkCha.SetAnimSpeed(1.2f);
							clip = CharacterManager.Instance.FindEmotionClip("ExtraAttack_Lance");
							break;
						case "MACE":
							_atkCha.SetAnimSpeed(1.4f);
							clip = CharacterManager.Instance.FindEmotionClip("ExtraAttack_Mace");
							break;
						case "LONGBOW":
							_atkCha.SetAnimSpeed(1.6f);
							clip = CharacterManager.Instance.FindEmotionClip("ExtraAttack_Longbow");
							break;
						case "MUSKET":
						case "BOWGUN":
							_atkCha.SetAnimSpeed(1.8f);
							clip = CharacterManager.Instance.FindEmotionClip("ExtraAttack_Musket");
							break;
						case "KNUCKLE":
							_atkCha.SetAnimSpeed(1.8f);
							clip = CharacterManager.Instance.FindEmotionClip("ExtraAttack_Knuckle");
							break;
						case "STAFF":
						case "WAND":
							_atkCha.SetAnimSpeed(1.2f);
							clip = CharacterManager.Instance.FindEmotionClip("ExtraAttack_Magic");
							break;
						default:
							break;
					}
					// Used as the Lerp factor in the special-motion approach.
					speed = 3;
					_atkCha._overrideAnim["0_Basic_emotion"] = clip;
					_atkCha.PlayAnimation(Hash.animKey_emotion, false);

					specialMotion = true;
				}
				else {
					_atkCha.PlayingMoveAnim(true, true);
				}
			}
			else {
				_atkCha.PlayingMoveAnim(true, true);
			}
		}
		else { //DelayedChainAttackOn in only used tilt for chaining attack.
			speed = 5;
			_atkCha.PlayingMoveAnim(true, true);
		}

		_atkCha._sidePos = Vector3.zero;
		_atkCha.ChildLocalPosition = Vector3.zero;

		// MoveTowards lands exactly on the target once the remaining distance is within one step,
		// which is what ends this equality loop. At speed 5 and 60 fps, each step is about 0.083
		// units.
		if (!specialMotion) {
			while (myPos != _atkCha._targetPos) {//タゲ方向に向かって
				_atkCha.SetPosition(myPos, 0.01f);
				_atkCha.RotationTarget(_atkCha._targetPos, 10);

				yield return null;

				myPos = Vector3.MoveTowards(myPos, _atkCha._targetPos, Time.deltaTime * speed);
			}
		}
		else {
			// Special motion: a hit effect plays at the attacker and it keeps facing the enemy.
			// Each frame Lerp covers deltaTime*3 of the remaining gap, about 5% at 60 fps, so it
			// stops wherever it is when the clip ends.
			EffectManager.Instance.EffectOn(EffectManager.FXTYPE.Hit, _atkCha.position);
			Vector3 targetEnemyPos = _atkCha._targetPos;
			if (_target != null) {
				targetEnemyPos = _target.position;
			}

			yield return null;
			float duration = 0;
			while (_atkCha.CurrentAnimationStateHash() == Hash.animKey_emotion || duration < 0.3f) {
				duration += Time.deltaTime;
				_atkCha.SetPosition(myPos, 0.01f);
				_atkCha.RotationTarget(targetEnemyPos, 10);

				yield return null;

				myPos = Vector3.Lerp(myPos, _atkCha._targetPos, Time.deltaTime * speed);
			}
		}
		_atkCha.PlayingMoveAnim(false, true);

		if (delay > 0) {
			yield return new WaitForSeconds(delay);
		}

		while (_atkCha.CurrentAnimationStateHash() == anim_hit) { //move to impact position after ended hit motion.
			yield return null;
		}

		// The emotion clip already showed the attack, so it is not crossfaded again; only the
		// animation speed is restored.
		if (!specialMotion) {
			_atkCha.CrossFadeAnimation(Hash.anim_attack, 0.1f);
		}
		else {
			_atkCha.SetAnimSpeed(1f);
		}
		Debug.Log("Start Chain Attack Animation: " + _atkCha.name);

		if (Random.Range(0, 2) == 1) {
			HFramework.Singleton<UI_Control>.Instance.GetSoundObj().TempSoundInterrupt(_atkCha._voice_atk, false, true);
		}
		yield return null;

		if (_atkCha._sfx_swing != null) {
			HFramework.Singleton<UI_Control>.Instance.GetSoundObj().TempSound(_atkCha._sfx_swing, false, false, Sound_manager.eSoundPlayType.None);
		}

		// Every early exit still notifies the pawn, so its observer always receives a turn end.
		if (_atkCha == null || !_atkCha._life) {
			_atkCha.isAnimDone = true;
			Debug.Log("attack anim exit: " + Localization.Get(_atkCha._name));
			if (pawn != null) pawn.NotifyTurnEnd();
			yield break;
		}

		float dt = 0;
		if (_target == null) {
			_atkCha.isAnimDone = true;
			attackCoroutine = null;
			if (pawn != null) pawn.NotifyTurnEnd();
			yield break;
		}

		if (_target._trans == null || _target._meshRenderer == null) {
			_atkCha.isAnimDone = true;
			attackCoroutine = null;
			if (pawn != null) pawn.NotifyTurnEnd();
			yield break;
		}

		Vector3 enemyCenter = _target._meshRenderer.bounds.center;
		while (_atkCha.CurrentAnimationStateHash() == Hash.anim_attack || dt < 0.3f) {//wait for attack animation.
			dt += Time.deltaTime;
			if (_target != null && _target._trans != null) {
				_atkCha.RotationTarget(_target, 10);
			}
			yield return null;
		}

		dt = 0;
		if (_atkCha.HasAnimation) {
			if (_atkCha.HasAnimation) {//Anim & bullet
				AttackFire(_atkCha.GetFieldUnitData().GetUniqID(), 0);
			}
			while (_atkCha.IsPlayingAnimation("Attack_i") || dt < 0.3f) {
				dt += Time.deltaTime;

				yield return null;
			}
		}

		if (_atkCha._attackTrans == null) {
			_atkCha.isAnimDone = true;
		}

		// The torch light is reset and the turn end is reported only on the pawn path.
		if (pawn != null) {
			script_torchLight.LightChangeOff();

			pawn.NotifyTurnEnd();
		}
	}

	IEnumerator ChangePositionOn(Character _atkCha, Character _target,
		Assets.script.Turn.PawnObserver pawn, float delay = 0)
	{
		// Each step starts from the transform's current position and moves at 5 units per second.
		// No attack follows the move.
		Vector3 myPos = Vector3.MoveTowards (_atkCha._trans.position, _atkCha._targetPos, Time.deltaTime * 5);

		_atkCha.PlayingMoveAnim(true, true); //モーションを走りに

		while (myPos != _atkCha._targetPos)
		{//タゲ方向に向かって
			_atkCha.SetPosition(myPos, 0.01f);
			_atkCha.RotationTarget(_atkCha._targetPos, 10);

			yield return null;

			myPos = Vector3.MoveTowards(_atkCha._trans.position, _atkCha._targetPos, Time.deltaTime * 5);
		}
		_atkCha.PlayingMoveAnim(false, true); //再び休憩モーションに！
		if (delay > 0) yield return new WaitForSeconds (delay);

		if (_atkCha._attackTrans == null) {
			_atkCha.isAnimDone = true;
		}
		if (pawn != null) {
			Debug.Log("Pawn notify");
			pawn.NotifyTurnEnd();
		}
	}

	/// <summary>
	/// Polls for up to 2 s. If the earlier attack is still running, it is stopped outright, then
	/// the new AttackOn starts and is stored. For example, if the old one ends at 0.8 s, the new
	/// one starts then.
	/// </summary>
	IEnumerator WaitForAtkCoroutine(Character _atkCha, Character _target)
	{
		float dt = 0;
		while(attackCoroutine != null && dt <= 2f) {
			dt += Time.deltaTime;
			yield return null;
		}
		if(attackCoroutine != null)  StopCoroutine(attackCoroutine);

		attackCoroutine = AttackOn(_atkCha, _target);
		StartCoroutine(attackCoroutine);
	}

	/// <summary>
	/// Monster skill variant of AttackOn. After the skill state ends, it finds the caster's playing
	/// context, waits out "Skill", then calls SkillImpact and waits out "Skill_i".
	/// </summary>
	IEnumerator MobSkillOn(Character _caster)
	{
		Character skillMonster = _caster;
		while (skillMonster.CurrentAnimationStateHash() == anim_hit) { //move to impact position after ended hit motion.
			yield return null;
		}
		Debug.Log("attack anim playing: " + Localization.Get(skillMonster._name));
		skillMonster.CrossFadeAnimation(Hash.anim_Skill, 0.1f);

		if (Random.Range(0, 2) == 1) {
			HFramework.Singleton<UI_Control>.Instance.GetSoundObj().TempSoundInterrupt(skillMonster._voice_atk, false, true);
		}

		yield return null;
		// Only logs the mismatch; the skill continues either way.
		if (skillMonster != curTurnCha) {
			Debug.LogWarning("not matched atk and curCha 11111");
		}

		if (skillMonster._sfx_swing != null) {
			HFramework.Singleton<UI_Control>.Instance.GetSoundObj().TempSound(skillMonster._sfx_swing, false, false, Sound_manager.eSoundPlayType.None);
		}

		if (skillMonster == null || !skillMonster._life) {
			attackCoroutine = null;
			Debug.Log("attack anim exit: " + Localization.Get(skillMonster._name));
			yield break;
		}

		float dt = 0;
		while (skillMonster.CurrentAnimationStateHash() == Hash.anim_Skill || dt < 0.3f) {//wait for attack animation.
			dt += Time.deltaTime;
			if (skillMonster._targetEnemy != null && skillMonster._targetEnemy._trans != null) {
				skillMonster.RotationTarget(skillMonster._targetEnemy, 10);
			}
			yield return null;
		}

		if (skillMonster.HasAnimation) {
			SkillDirectionContext context = null;
			for(int i=0;i< playingSkillContext.Count;i++) {
				if(playingSkillContext[i].caster == skillMonster) {
					context = playingSkillContext[i];
					break;
				}
			}
			while (skillMonster.IsPlayingAnimation("Skill")) {
				yield return null;
			}
			if (skillMonster.HasAnimation) {
				this.SkillImpact(context);
				while (skillMonster.IsPlayingAnimation("Skill_i")) {
					yield return null;
				}
			}
		}
	}

	//Anim
	public void AttackFire(long uID, int idx = 0)
	{
		// attackCount stores the index so RangeAttackDamageCalc can use it after the bullet lands.
		Character curCha = HFramework.Singleton<CharacterContainer>.Instance.GetLiveCha(uID);
		curCha.attackCount = idx;
		if (curCha._sfx_fire != null) {
			HFramework.Singleton<UI_Control>.Instance.GetSoundObj().TempSound(curCha._sfx_fire, false, false, Sound_manager.eSoundPlayType.None);
		}

		// With no bullet transform, damage is dealt immediately; otherwise a bullet flies first.
		if (curCha._attackTrans == null) {
			NormalDamage(curCha, curCha._targetEnemy, false, idx);
		}
		else {
			StartCoroutine(RangeAttackCoroutine(curCha, curCha._targetEnemy));
		}
	}
	
	/// <summary>
	/// Hit-stop: plays the hit particle facing the attacker's direction, then freezes the attacker
	/// and pauses the swing effect for 0.2 s before resuming and zooming the camera. Attackers
	/// without an animator are skipped.
	/// </summary>
	IEnumerator ImpactTime(Character _attacker, Vector3 _pos)
	{
		if (_attacker == null) {
			yield break;
		}

		if (!_attacker.HasAnimator) {
			yield break;
		}

		set_hit.position = _pos;
		set_hit.forward = _attacker._trans.GetChild (0).forward;
		set_hit.GetChild(0).GetComponent<ParticleSystem>().Play();

		_attacker.SetAnimSpeed(0f);

		var script_ef = ef_swing.GetChild (0).GetComponent<Ef_ani_loop_simple>();
		script_ef.Pause();
		yield return new WaitForSeconds (0.2f);

		_attacker.SetAnimSpeed(1f);
		script_ef.Resume();

		script_cam.SetZoomImpact ();
		_attacker.SetAnimSpeed(1f);
	}

	//AttackSwing
	public void AttackSwing(int _rotZ, Transform _trans)
	{
		// Puts the swing effect 0.3 units above the parent of the given transform, copies its
		// local rotation, and rolls the child by _rotZ degrees.
		ef_swing.position = _trans.parent.position + Vector3.up * 0.3f;
		ef_swing.rotation = _trans.localRotation;
		ef_swing.GetChild(0).localRotation = Quaternion.Euler(0, 0, _rotZ);
		ef_swing.GetChild(0).gameObject.SetActive(true);
	}

	IEnumerator RangeAttackCoroutine(Character _attackCha, Character _target)
	{
		Debug.Log ("Start Range Attack : " + Localization.Get(_attackCha.ObserverName));

		Transform bullet = _attackCha._attackTrans;
		Character targetEnemy = _target;
		if(_attackCha == null || 
			targetEnemy == null ||
			targetEnemy._trans == null) {
			yield break;
		}
		Vector3 targetPos = Vector3.zero;
		// The aim point is fixed at launch as the centre of the target's mesh bounds, so the
		// bullet flies to where the target was.
		targetPos = targetEnemy._meshRenderer.bounds.center;

		bullet.position = _attackCha._trans.position + Vector3.up * 0.6f;
		bullet.forward = targetPos - bullet.position;
		bullet.gameObject.SetActive(true);

		var bulletType = 0;
		var script_bullet = bullet.GetComponent<BulletHelper>();
		if(script_bullet != null) {
			bulletType = script_bullet.index;
		}

		float distance = 100;
		
		switch(bulletType) {
			case 1://straight
				// The distance is squared, so 0.5 means roughly 0.71 units. It is measured before
				// each move, so the loop runs one frame after arrival.
				while (distance > 0.5)
				{
					distance = Vector3.SqrMagnitude(bullet.position - targetPos);
					bullet.position = Vector3.MoveTowards(bullet.position, targetPos, Time.deltaTime * _attackCha._bulletSpeed);
					yield return null;
				}
			break;
			case 2://Parabola
				// The bullet's height is the target's y plus curPosy. Vertical speed starts at 10
				// and falls by 20 per second, so it rises about 2.5 units and lands once curPosy
				// drops below zero. Meanwhile Lerp closes 2*deltaTime of the horizontal gap each
				// frame.
				Vector3 pos_ = bullet.position;
				float curPosy = pos_.y + 0.3f;
				pos_.y = targetPos.y;
				float speedY = 10f;
				while (bullet.position.y > targetPos.y) {
					speedY -= Time.deltaTime * 20f;
					curPosy += speedY * Time.deltaTime;
					pos_ = Vector3.Lerp(pos_, targetPos, Time.deltaTime * 2f);
					bullet.position = pos_ + Vector3.up * curPosy;
					yield return null;
				}
				EffectManager.Instance.SetPreviewMode(false);
				EffectManager.Instance.EffectOn(EffectManager.FXTYPE.GroudSplash, targetPos);
			break;
			default:
				while (distance > 0.5)
				{
					distance = Vector3.SqrMagnitude(bullet.position - targetPos);
					bullet.position = Vector3.MoveTowards(bullet.position, targetPos, Time.deltaTime * _attackCha._bulletSpeed);
					yield return null;
				}
			break;
		}

		// Ranged attacks end here: the bullet is hidden, damage is dealt, and isAnimDone is set.
		bullet.gameObject.SetActive(false);
		RangeAttackDamageCalc(_attackCha, _target);
		_attackCha.isAnimDone = true;

		Debug.Log("End Range Attack : " + Localization.Get(_attackCha.ObserverName));
	}

	public void RangeAttackDamageCalc(Character attacker, Character target)
	{
		// A null attacker falls back to the current-turn character, and the attackCount stored by
		// AttackFire is passed on.
		if (attacker == null) {
			attacker = curTurnCha;
		}
		NormalDamage(attacker, target, false, attacker.attackCount);
	}
}
