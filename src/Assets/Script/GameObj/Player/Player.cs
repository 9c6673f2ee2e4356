/*
 * Player drives the party on a stage: it moves the allies, reorders them, handles the leader's
 * torch and shows area effects. Awake caches scene objects, creates the CharMoveManager and gives
 * PawnHandler its NextUnitCheck callback. RespawnLoadDone later puts the camera and torch on ally
 * 0 and starts the intro through FireBatOn, ShowBoss and StageResume. Reordering keeps each slot's
 * tile fixed and makes the allies walk to the tiles of their new slots. Combat reactions become
 * turns injected into PawnHandler. Knockback runs one coroutine at a time and then resumes
 * moveManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameAsset;
using VGameData;
using Assets.script.Turn;
using CharacterFarme.MoveSystem;

public partial class Player : MonoBehaviour, iPlayerManager, iBuffPresenter
{
	Transform myTransform;
	Transform targetTileTrans;

	protected Respawn script_respawn;
	protected Cam_Move script_cam;
	protected UI_Stage script_ui;

	public Camera cam_UI;

	/// <summary>
	/// Path buffer with a fixed capacity of 300 entries.
	/// </summary>
	IntVector2[] finalPath = new IntVector2[300];

	bool _disableControl;//true = not to touch control
	bool disableControl
	{
		get
		{
			return _disableControl;
		}
		set
		{
			_disableControl = value;
		}
	}
	/// <summary>
	/// Set only inside this class; it decides whether the torch is held or placed on the ground,
	/// and whether a reorder only raises ChangeOrderInBattle.
	/// </summary>
	public bool battleMode { get; private set; }


	public LayerMask tileLayer;
	public LayerMask guiLayer;
	public LayerMask defaultLayer;

	public Transform ef_select;
	Transform bat;
	public Transform pt_hit;

	int moveSpeed = 3;

	bool keyDown;
	int anim_hit;
	int anim_break1;
	int anim_get;

	IEnumerator attackCoroutine;
	/// <summary>
	/// Non-null while PlayKnockback is running; KnockbackPlay ignores new requests until the
	/// coroutine clears it.
	/// </summary>
	IEnumerator knockbackCoroutine;

	public ParticleSystem pt_dissolve;
	public ParticleSystem pt_deadFog;
	public ParticleSystem pt_deadRefraction;

	public Material mat_enemy_dead;
	public Material mat_ally_dead;

	Camera mainCam;

	CharMoveManager moveManager;

	public CharMoveManager MoveManager { get { return moveManager; } }

  
	public Texture tex_area;
    public Texture tex_area_disable;
    public Texture tex_area_active;

  

	int shader_dissolve;
	int shader_planeHeight;
	int shader_sliceVal;

	//Skill queue	
	public Queue<SkillDirectionContext> skillContextStack = new Queue<SkillDirectionContext>();
	List<SkillDirectionContext> playingSkillContext = new List<SkillDirectionContext>();

	/// <summary>
	/// Fetched again from CharacterContainer on every access, never cached.
	/// </summary>
	List<Character> deadAllies { get { return HFramework.Singleton<CharacterContainer>.Instance.GetDeadAllies(); } }

	objStat_base nearObj;

	SkillDirectionContext _activeSkillContext;
	public SkillDirectionContext activeSkillContext { get { return _activeSkillContext; } set
		{
			if(value == null)
			{
				Debug.Log("------- ActiveSkill Context release");
			}
			_activeSkillContext = value;
		}
	}

	/// <summary>
	/// Raised when the party is reordered during battle, in place of the camera and torch refresh
	/// done outside battle.
	/// </summary>
	bool ChangeOrderInBattle;

	public AnimationClip run_torch; 
	public AnimationClip walk_torch;
	public AnimationClip idle_torch;
	public AnimationClip drop_torch;
	public AnimationClip pick_torch;
	/// <summary>
	/// The leader's own clips, saved by SetLeaderMotion so they can be put back when another ally
	/// becomes leader.
	/// </summary>
	AnimationClip run_og;
	AnimationClip walk_og;
	AnimationClip idle_og;
	Character leaderCha;
	public Transform torch;

	EventChatManager eventChatMgr;

	Material mat_minimap;


	public bool torchImpact;

	bool isShop;
	bool lightOnMode = true;

	public TorchLight script_torchLight;
	public AreaGrid script_grid;

	Color color_attackArea = new Color(1.0f, 0.3f, 0.2f, 1.0f);
	Color color_allyArea = new Color(0.2f, 0.2f, 0.2f, 1.0f);
	Color color_enemyArea = Color.red;

	public LineRenderer line_path;
	Vector3 efPos;

	public Texture[] toonTex = new Texture[4];

	Ray ray;
	RaycastHit castHit;

	private bool pathChange;
	private Vector3 targetLookDir;

	bool existEnemy;
	bool clickUI;
	bool openExitOn;

	public Transform mon_destroy;
	List<Transform> ltMonDestroy = new List<Transform>();

	bool revive_ing;
	public Transform pt_revive;
	public Transform pt_bat_out;

	

	int beforeFailGold = 0;

	bool isStageOver;

	bool auto;
	bool autoPause;

	
	Coroutine coAutoExplore;
	int autoSkillIndex;
	int autoChainAttack;

	System.Action arrivalAction;

	IEnumerator battleStart;

	Transform cart;
	bool enterInside;

    bool moveNextField = true;
    float speedFactor = 1;

    Character _skillCha;
    int curSkillIndex = -1;
	protected bool nextTurnLog = true;
	public bool battleLog = true;

	public AnimationClip[] clip_hit = new AnimationClip[3];
	List<IntVector2> chaNearArea = new List<IntVector2>();
	float curDistance = 1f;

	public AnimationClip[] clip_break = new AnimationClip[2];
	List<IntVector2> posHistory = new List<IntVector2>();

	List<AnimObj> loadMannequinCha = new List<AnimObj>();

	Transform ef_moveTarget;

	public Transform pt_skillCast;
	IEnumerator atkRotationRoutine;

	public Transform pt_dash;

    System.Action precastSkillAction;
    bool existNextSkill;


    public Transform ef_swing;

    public Transform set_hit;

	public bool Dmg_1;
	public bool Dmg_10000_Enemy;
	public bool Dmg_10000_ally;
	public bool Dmg_20Per_Dec_Ally;
	public bool Dmg_1_Ally;
	public int abnormal_test_type;
	public bool skipHitMotion;

	Character curTurnCha;
	int pathIndex;
	int _pathLength;

	public Transform ef_footStep;
	int totGoldValue;
	bool objImpact;
	Transform shatterTrans;
	public AnimationClip clip_breakSpecial;
	IEnumerator coGoEnd;
	int battleCount;
	public List<long> battleEnemyID;
	Transform set_tileGuide;
	int skipCount;
	Transform reaper;
	public Transform ef_curTurn;
	public Transform ef_curTarget;
	int beforelifeParty;
	public Material mat_hide;
	System.Action npcPurchaseAction;

	List<DamageTileStat> damageTileList;
	public Transform damgeTileEf_og;
	public Transform set_damageTile;
	public System.Action damageCheckDone;

	public AudioClip bgm_battle;
	public AudioClip bgm_field;
	AudioClip bgm_map;

	public Transform pt_heal;
	bool heal_ing;
	Character curNearEnemy;

	Vector3 gizmoPos = Vector3.zero;
	Vector3 size = Vector3.one;

	/// <summary>
	/// Calls GameManager.SceneStart_Stage first. Needs objects tagged "Respawn" and "ui" with
	/// Respawn and UI_Stage components; if FindWithTag finds nothing, GetComponent throws a
	/// NullReferenceException.
	/// </summary>
	private void Awake()
    {
		GameManager.Instance.SceneStart_Stage();

		mainCam = Camera.main;
		myTransform = base.transform;
		script_respawn = GameObject.FindWithTag("Respawn").GetComponent<Respawn>();
		script_cam = mainCam.GetComponent<Cam_Move>();
		script_ui = GameObject.FindWithTag("ui").GetComponent<UI_Stage>();

		anim_hit = Hash.anim_hit;
		anim_break1 = Hash.anim_break;
		anim_get = Animator.StringToHash("Get1");

        Dmg_1 = false;

		// moveManager runs its coroutines on this MonoBehaviour, so they stop when this object is
		// destroyed or disabled.
		moveManager = new CharMoveManager(this);
		moveManager.coroutineParent = this;

		HFramework.Singleton<PawnHandler>.Instance.DebugLog = nextTurnLog;
		// PawnHandler calls NextUnitCheck to decide whether a unit is still playing.
		HFramework.Singleton<PawnHandler>.Instance.PlayingCheck = NextUnitCheck;
		
		damageTileList = new List<DamageTileStat>();

        shader_dissolve = Shader.PropertyToID("_SliceAmount");
        shader_planeHeight = Shader.PropertyToID("_PlaneHeight");

		nearObj = new objStat_base();
	}

    /// <summary>
    /// Registers the ally in PawnHandler, keyed by the value from GetINT, then binds the turn and
    /// buff callbacks.
    /// </summary>
    public void RegistAlly(Character _cha)
    {
        HFramework.Singleton<PawnHandler>.Instance.RegistAlly(_cha, _cha.GetINT());

        SetPawnObserverEvent(_cha);
    }

    public void SetPawnObserverEvent(Character _cha)
    {
        _cha.SetEvents(BeginFightTurn, RecoverHudOn, EndBuffEffect, ShowBuffRemainLifeTime);
    }

    /// <summary>
    /// Clears both shared singletons so a later scene does not start with this stage's allies or
    /// turns.
    /// </summary>
    void OnDestroy()
    {
        HFramework.Singleton<CharacterContainer>.Instance.ClearAllies();
        HFramework.Singleton<PawnHandler>.Instance.Clear();
    }

	/// <summary>
	/// Returns early if a skill transform already exists at the current active index. Otherwise it
	/// resets the index to -1, takes the first of slots 0 to 3 whose asset has _is_active above 0,
	/// and builds skillComponent only if IsExistSkill confirms it. For example, slots [null,
	/// passive, active, active] select index 2. The boss and non-boss branches run the same scan.
	/// </summary>
	public virtual void SetActiveSkill(Character _cha)
	{
		if (_cha._skillTrans[_cha._activeSkillIndex] != null)
			return;

		_cha._activeSkillIndex = -1;

		if (_cha.IsBoss)
		{
			for (int i = 0; i < 4; i++)
			{
				var unitSkill = _cha.GetUnitData().GetSkillAsset(i);
				if (unitSkill == null)
					continue;

				if (unitSkill._is_active > 0)
				{
					_cha._activeSkillIndex = i;
					break;
				}
			}

			if (_cha._activeSkillIndex >= 0 && _cha.IsExistSkill(_cha._activeSkillIndex))
			{
				var skillAsset = _cha.GetUnitData().GetSkillAsset(_cha._activeSkillIndex);
				_cha.skillComponent = HFramework.Singleton<SkillComponentFactory>.Instance.GetSkillComponet(skillAsset, _cha); 
			}
		}
		else
		{
			for (int i = 0; i < 4; i++)
			{
				var unitSkill = _cha.GetUnitData().GetSkillAsset(i);
				if (unitSkill == null)
					continue;

				if (unitSkill._is_active > 0)
				{
					_cha._activeSkillIndex = i;
					break;
				}
			}

			if (_cha._activeSkillIndex >= 0 && _cha.IsExistSkill(_cha._activeSkillIndex))
			{
				var skillAsset = _cha.GetUnitData().GetSkillAsset(_cha._activeSkillIndex);
				_cha.skillComponent = HFramework.Singleton<SkillComponentFactory>.Instance.GetSkillComponet(skillAsset, _cha);
			}
		}
	}

    /// <summary>
    /// Swaps the current turn's character with the ally in the next slot, wrapping at the end. With
    /// 4 allies and originOrder 3, betweenIndex is 0. With a single ally, both indices are 0 and
    /// the swap target is the character itself, so an error popup is shown instead.
    /// </summary>
    public void ChangeOrder_Direct()
    {
		if (curTurnCha == null)
			return;

        int originOrder = curTurnCha.Order;

        curTurnCha.isAnimDone = true;

        int allyCount = HFramework.Singleton<CharacterContainer>.Instance.GetAlliesCount();
        int betweenIndex = ((originOrder + 1) % allyCount);
        Character _cha = HFramework.Singleton<CharacterContainer>.Instance.GetAlly((betweenIndex));

		if (_cha == null)
			return;

		if (_cha == curTurnCha)
		{
			CommonPopupManager.Instance.SimpleError("error_battleOrder");
			return;
		}

        VPlayerDeck myDeck = HFramework.Singleton<VPlayerManager>.Instance.GetDeck();

		if (myDeck == null)
			return;

		// Clears the planned route and its drawn line, because the leader and the slot tiles are
		// about to change.
		pathLength = 0;
		line_path.positionCount = 0;

		// Records the tile of each slot before reordering. Any ally whose new slot has a different
		// recorded tile walks there, so the formation's positions stay where they were.
		var tiles = new List< IntVector2 >(); 

        for (int i = 0; i < allyCount; i++)
        {
            tiles.Add(HFramework.Singleton<CharacterContainer>.Instance.GetAlly(i)._tileIndex);
        }
        //exchange currnt and target

        HFramework.Singleton<CharacterContainer>.Instance.ChangeAllyOrder(curTurnCha, betweenIndex);
		HFramework.Singleton<CharacterContainer>.Instance.ChangeAllyOrder(_cha, originOrder);

		// Outside battle, the camera follows the new leader and SetLeaderMotion(false) moves the
		// torch to them without the pick-up animation.
		if (battleMode)
            ChangeOrderInBattle = true;
        else // overwrite actual order data.
        {
			if(HFramework.Singleton<CharacterContainer>.Instance.GetAlly(0) != null)
			{
				SetCamTarget(HFramework.Singleton<CharacterContainer>.Instance.GetAlly(0)._trans, 5f);
			}
			SetLeaderMotion(false);
		}
		
		// Refreshes PawnHandler's turn order before the tiles and Order fields are rewritten.
		HFramework.Singleton<PawnHandler>.Instance.RefreshOrder();

        HFramework.Singleton<CharacterContainer>.Instance.LoopAllies((Character iter, int i)=>
        {
            if (iter._tileIndex != tiles[i])
            {
                Debug.LogFormat("Tile index {0} And Target Tile {1}",iter._tileIndex, tiles[i]);
                // Passes true as the second argument unless the respawn is in map-test mode.
                iter.SetTileIndex( tiles[i], true && !script_respawn.mapTest);
                iter._targetPos = GameManager.Instance.GetTileTransPos(tiles[i]);
                Debug.Log("move Flag :" + iter.name + " true");
                iter._moveOn = true;
                SetMoveMotion(iter, true);
                iter._movespeed = 5f;
            }
        });


		// Writes each ally's slot index back to Order and to the deck, so the saved deck lists the
		// units in the new order.
		HFramework.Singleton<CharacterContainer>.Instance.LoopAllies((Character iter, int i) =>
		{
			iter.Order = i;
			iter.SetOrder(i);
			myDeck.SetPlayer(i, iter.GetPlayerUnit());	// for refreshing PlayerUnitList
		});

		HFramework.Singleton<VPlayerManager>.Instance.SaveLocal();

		UIRefreshManager.Instance.PortraitArrange();
	}


    /// <summary>
    /// Moves the ally with this unique ID to _order. Nothing happens if the ally is not found, is
    /// already at that index, or there is no deck. Unlike ChangeOrder_Direct it ends auto explore
    /// and uses a single ChangeAllyOrder call, so CharacterContainer decides how the other allies
    /// shift.
    /// </summary>
    public void ChangeOrder(long _uniqID, int _order)
    {
        Character temp = HFramework.Singleton<CharacterContainer>.Instance.GetAllyByUniqID(_uniqID);
		if (temp == null)
			return;

		if (HFramework.Singleton<CharacterContainer>.Instance.GetIndex(temp) == _order)
			return;


		VPlayerDeck myDeck = HFramework.Singleton<VPlayerManager>.Instance.GetDeck();

		if (myDeck == null)
			return;


		EndAutoExplore();

		pathLength = 0;
		line_path.positionCount = 0;

		var tiles = new List<IntVector2>();
		int allyCount = HFramework.Singleton<CharacterContainer>.Instance.GetAlliesCount();

		for (int i = 0; i < allyCount; i++)
		{
			tiles.Add(HFramework.Singleton<CharacterContainer>.Instance.GetAlly(i)._tileIndex);
		}
		//exchange currnt and target

		HFramework.Singleton<CharacterContainer>.Instance.ChangeAllyOrder(temp, _order);

		HFramework.Singleton<PawnHandler>.Instance.RefreshOrder();

		HFramework.Singleton<CharacterContainer>.Instance.LoopAllies((Character iter, int i) =>
		{
			if (iter._tileIndex != tiles[i])
			{
				Debug.LogFormat("Tile index {0} And Target Tile {1}", iter._tileIndex, tiles[i]);
				iter.SetTileIndex(tiles[i], true && !script_respawn.mapTest);
				iter._targetPos = GameManager.Instance.GetTileTransPos(tiles[i]);
				Debug.Log("move Flag :" + iter.name + " true");
				iter._moveOn = true;
				SetMoveMotion(iter, true);
				iter._movespeed = 5f;
			}
		});
		
		HFramework.Singleton<CharacterContainer>.Instance.LoopAllies((Character iter, int i) =>
		{
			iter.Order = i;
			iter.SetOrder(i);
			myDeck.SetPlayer(i, iter.GetPlayerUnit());  // for refreshing PlayerUnitList
		});

		if (battleMode)
			ChangeOrderInBattle = true;
		else
		{
			if (HFramework.Singleton<CharacterContainer>.Instance.GetAlly(0) != null)
			{
				SetCamTarget(HFramework.Singleton<CharacterContainer>.Instance.GetAlly(0)._trans, 5f);
			}
			SetLeaderMotion(false);
		}

		HFramework.Singleton<VPlayerManager>.Instance.SaveLocal();
	}

	/// <summary>
	/// Maps a weapon type to its animation clip prefix. For example, "LANCE" gives "2", so the run
	/// key becomes "2_Move1". Unlisted types give an empty prefix, which produces keys such as
	/// "_Move1".
	/// </summary>
	private string GetClipName (string _weaponStr)
	{
		string chaClipName = string.Empty;

		switch(_weaponStr)
		{
			case "SWORD" :
			case "GREATSWORD" :
			case "MACE" :
			case "MUSKET" :
			case "WAND" :
			case "STAFF" :
				chaClipName = "1";
				break;
			case "BOWGUN" :
			case "LANCE" :
				chaClipName = "2";
				break;
			case "KNUCKLE" :
			case "LONGBOW" :
				chaClipName = "3";
				break;
		}
		return chaClipName;
	}

	public bool IsLightOn() { return lightOnMode; }


	/// <summary>
	/// Does nothing without ally 0. Otherwise it places this transform on the leader and puts the
	/// camera 10 units above them before starting the intro. Only game modes 1 and 4 load event
	/// chat, the minimap and the optional cart.
	/// </summary>
	public void RespawnLoadDone()
	{
		openExitOn = false;
		isShop = HFramework.Singleton<VFieldManager>.Instance.IsMartField();

		Character cha = HFramework.Singleton<CharacterContainer>.Instance.GetAlly(0);

		if (cha == null)
			return;

		JudgeGroundType(GameManager.Instance.GetTileTrans(cha._tileIndex), true);
		myTransform.position = cha.position;
		script_cam.MoveInstance(cha._trans.position + Vector3.up * 10f);

		StartCoroutine(FireBatOn());
		script_ui.ShowStageTitle();

		moveNextField = false;

        SetLeaderMotion(false);
        UIRefreshManager.Instance.RefreshTorchLight(false);

        if (HFramework.Singleton<VUserManager>.Instance.GameMode == 1 || HFramework.Singleton<VUserManager>.Instance.GameMode == 4)
		{
			eventChatMgr = new EventChatManager();
			eventChatMgr.LoadData(script_respawn.ZoneNum);

			mat_minimap = UIRefreshManager.Instance.RefreshMiniMap(script_respawn.GetEnvironmentColor());
			RefreshMiniMapPos();
			if (HFramework.Singleton<VUserManager>.Instance.GetUseCart())
				cart = GameManager.Instance.ResourcesLoadGameObject("Summon/cart_Hoochiri");
		}
	}

	/// <summary>
	/// The PvP path only turns on the main UI and shows the opponent; there is no camera, torch or
	/// intro setup.
	/// </summary>
	public void RespawnLoadPvPDone()
	{
		moveNextField = false;
		script_ui.MainUIOn(true);
		StartCoroutine(script_ui.ShowOpponent());
	}

    /// <summary>
    /// Runs only in game modes 1, 2 and 4. It first gives the old leader its saved clips back, then
    /// saves ally 0's clips and swaps in the torch clips. Restoring before saving matters when the
    /// leader has not changed: otherwise the torch clips would be saved as the originals.
    /// </summary>
    public void SetLeaderMotion(bool _motion = true)
    {
		if (HFramework.Singleton<VUserManager>.Instance.GameMode != 1 && HFramework.Singleton<VUserManager>.Instance.GameMode != 4 && HFramework.Singleton<VUserManager>.Instance.GameMode != 2)
		{
			return;
		}

        string chaClipType = string.Empty;

        if (leaderCha != null)
        {
            chaClipType = GetClipName(leaderCha._weaponTypeStr);
            leaderCha._overrideAnim[chaClipType + "_Move1"] = run_og;
            leaderCha._overrideAnim["0_Walk1"] = walk_og;
            leaderCha._overrideAnim[chaClipType + "_Idle1"] = idle_og;
        }

        leaderCha = HFramework.Singleton<CharacterContainer>.Instance.GetAlly(0);
        chaClipType = GetClipName(leaderCha._weaponTypeStr);

        run_og = leaderCha._overrideAnim[chaClipType + "_Move1"];
        walk_og = leaderCha._overrideAnim["0_Walk1"];
        idle_og = leaderCha._overrideAnim[chaClipType + "_Idle1"];

        leaderCha._overrideAnim[chaClipType + "_Move1"] = run_torch;
        leaderCha._overrideAnim["0_Walk1"] = walk_torch;
        leaderCha._overrideAnim[chaClipType + "_Idle1"] = idle_torch;

		// true plays the pick-up through SetGrabTorch; false places the torch at once.
		if (_motion)
			SetGrabTorch();
		else
			TorchImpact();
	}

	/// <summary>
	/// Outside battle the torch is parented to the leader's left hand at a fixed local offset and
	/// its third child is hidden. In battle the torch is detached and set 0.3 above the leader's
	/// height, slightly to one side, with that child shown and turned upright. The torch needs at
	/// least three children.
	/// </summary>
	public void TorchImpact()
	{
        torch.gameObject.SetActive(true);

        if (!battleMode)
		{
			torchImpact = true;

			var leftHand = CharacterManager.Instance.GetLeftHand(leaderCha._trans);

			torch.parent = leftHand;
			torch.localPosition = new Vector3(-0.1f, 0.05f, 0f);
			torch.localRotation = Quaternion.Euler(90f, -90f, 90f);

			torch.GetChild(2).gameObject.SetActive(false);
		}
		else
		{
			torchImpact = true;

			torch.parent = null;

			Vector3 torchPos = torch.position + (leaderCha._trans.GetChild(0).right * -0.1f);
			torchPos.y = leaderCha.position.y + 0.3f;

			torch.position = torchPos;
			torch.GetChild(2).gameObject.SetActive(true);
			torch.GetChild(2).up = Vector3.up;
           
        }
    }

	/// <summary>
	/// The torch is activated before the null checks, so it becomes visible even when the method
	/// returns early. In battle the pick-up clip is placed in the emotion slot and played instead
	/// of attaching the torch at once.
	/// </summary>
	private void SetGrabTorch(bool _animation = true)
	{
        torch.gameObject.SetActive(true);

        if (leaderCha == null)
			return;

		if (leaderCha._overrideAnim == null)
			return;

		if (!battleMode)
			TorchImpact(); 
        else //in battle
		{
			leaderCha._overrideAnim["0_Basic_emotion"] = pick_torch;
			Debug.Log("Pick torch playing");
			leaderCha.PlayAnimation(Hash.animKey_emotion, true);
			
		}
	}

	/// <summary>
	/// Waits 0.5 s after loading, then shows the boss if there is one or resumes the stage
	/// directly. In story mode control stays disabled after the resume.
	/// </summary>
	IEnumerator FireBatOn()
	{
		yield return new WaitForSeconds(0.5f);
		targetTileTrans = null;


		Transform boss = script_respawn.GetBossTrans();

		if (boss != null)
		{
			StartCoroutine(ShowBoss(boss, 5f, 1.5f));
		}
		else
		{
			StageResume();

			if (HFramework.Singleton<VFieldManager>.Instance.IsStoryMode())
			{
				DisableControl(true);
			}
		}
	}

	/// <summary>
	/// Keeps control disabled while the camera and pet light focus on the boss for _duration
	/// seconds, then shows the first-boss helper and resumes.
	/// </summary>
	IEnumerator ShowBoss(Transform _trans, float _speed, float _duration)
	{
		GameManager.Instance.UncullingGroundMesh();

		DisableControl(true);
		SetCamTarget(_trans, _speed);
		script_torchLight.ShowPetOn(_trans);
		yield return new WaitForSeconds(_duration);

		GameHelper.Instance.ShowHelper(GameHelper.eHelpType.first_boss, null);

		StageResume();
	}
	
	/// <summary>
	/// Gives control back, restarts auto explore if AutoMode is on, and sends the camera to the
	/// leader. In game mode 3 the pet light is not returned to the player.
	/// </summary>
	void StageResume()
	{
		DisableControl(false);

		if (AutoMode)
			AutoExploreStart();

		if(HFramework.Singleton<CharacterContainer>.Instance.GetAlly(0) != null)
			SetCamTarget(HFramework.Singleton<CharacterContainer>.Instance.GetAlly(0)._trans, 5f);

		if (HFramework.Singleton<VUserManager>.Instance.GameMode != 3)
			script_torchLight.ShowPetOn(myTransform);
	}

	public void SetTorchLightColor(Color lightColor, int zoneType)
	{
		script_torchLight.SetOriginLightColor(lightColor);

		// Removes this transform's first child, which holds the effect loaded by an earlier call,
		// before loading a new one.
		if (myTransform.childCount > 0)
			Destroy(myTransform.GetChild(0).gameObject);

		// Dungeons and game mode 3 get no environment particle effect.
		if (script_respawn.IsDungeon() || HFramework.Singleton<VUserManager>.Instance.GameMode == 3)
			return;

		Transform efs = GameManager.Instance.ResourcesLoadGameObject(myTransform, "Ef/pt_envi_"+ zoneType);
	}

	public void SetLightType(bool _isDungeon)
	{
		script_torchLight.SetLightType(_isDungeon);
	}

    public void ShowAreaEf_Move(Character _cha)
    {
        if (_cha == null)
            return;

        // Draws the character's behaviourTile set as its move area.
        script_grid.Generate(_cha.behaviourTile);
	}

	public void ShowAreaEf(System.Collections.Generic.List<IntVector2> _tiles, ActionTile.TileType _colorType, bool _disable = false)
	{
		if (_tiles == null)
			return;

		// Outside battle the area is drawn only while the light is on.
		if (!battleMode && !lightOnMode)
			return;
      
        script_grid.Generate(_tiles, _colorType);
    }

	/// <summary>
	/// By default it draws the current turn character's move area again instead of clearing the
	/// grid; only false clears it.
	/// </summary>
	public void HideAreaEf(bool showMoveArea = true)
	{
		if (showMoveArea)
			ShowAreaEf_Move(curTurnCha);
		else
			script_grid.Disable();
	}

	public void PlayCounterAttack(Character counter, Character attacker)
	{
		// A counter happens only if the attacker's tile lies in the attack area built from the
		// counter unit's range around its own tile.
		var attackTileList = HFramework.Singleton<VSkillManager>.Instance.GetAttackArea(counter._attack_range, counter._tileIndex);

		if (attackTileList.Contains(attacker._tileIndex))
		{
			counter._counterTarget = attacker;
			HFramework.Singleton<PawnHandler>.Instance.InjectTurn(counter.Observer, PawnObserver.TurnType.CounterTurn);
		}
    }

    public void PlayDoubleTarget(Character counter, Character attacker)
    {		
        HFramework.Singleton<PawnHandler>.Instance.InjectTurn(counter.Observer, PawnObserver.TurnType.InstanceTurn);
    }

    public void PlayDoubleAttack(Character attacker)
    {
        HFramework.Singleton<PawnHandler>.Instance.InjectTurn(attacker.Observer, PawnObserver.TurnType.InstanceTurn);
    }

    public void PlayReservationAction(Character caster, SkillTriggerSys.Action reservAction)
    {
        // The action is stored on the caster before the turn is injected, so the reservation turn
        // can read it.
        caster.reservedAction = reservAction;
		HFramework.Singleton<PawnHandler>.Instance.InjectTurn(caster.Observer, PawnObserver.TurnType.ReservationTurn);
    }

    /// <summary>
    /// Requests made while a knockback is running are dropped, and OnKnockback runs only for an
    /// accepted request.
    /// </summary>
    public void KnockbackPlay(Character victim, Character attacker, int knockbackDist, bool movePos = true)
	{
        if (knockbackCoroutine == null)
        {
            victim.OnKnockback(attacker, victim);
            knockbackCoroutine = PlayKnockback(victim, attacker, knockbackDist, movePos);
            StartCoroutine(knockbackCoroutine);
        }
	}

	/// <summary>
	/// Waits one frame, then takes up to knockbackDist steps. Each step recomputes the
	/// attacker-to-victim direction, divides by the tile distance, and moves ±1 on each axis whose
	/// share is at least 0.5. For example, with dir (2,1) and a distance of 2, the shares are 1 and
	/// 0.5, so the victim moves one tile diagonally by (+1,+1).
	/// </summary>
	IEnumerator PlayKnockback(Character victim, Character attacker, int knockbackDist, bool movePos)
	{
		yield return null;


		for (int i = 0; i < knockbackDist; i++)
		{
			IntVector2 dir = new IntVector2(victim._tileIndex.x - attacker._tileIndex.x, victim._tileIndex.y - attacker._tileIndex.y);
			int length = IntVector2.Distance(attacker._tileIndex, victim._tileIndex);

			float normX = (float)dir.x / (float)length;
			float normY = (float)dir.y / (float)length;

			var next = new IntVector2(victim._tileIndex.x + (Mathf.Abs(normX) >= 0.5f ? (normX >= 0 ? 1 : -1) : 0), victim._tileIndex.y + (Mathf.Abs(normY) >= 0.5f ? (normY >= 0 ? 1 : -1) : 0));

			bool isEmpty = true;

			// With movePos, a tile held by any battle character ends the knockback early. Without
			// it, the victim slides but its tile index never changes.
			if (movePos)
			{
				HFramework.Singleton<CharacterContainer>.Instance.LoopAllBattleCharacter((Character iter) =>
				{
					if (iter._tileIndex == next)
					{
						isEmpty = false;
					}
				});

				if (!isEmpty)
					break;
			}

			var myPos = victim._trans.position;
			Transform destTrans = GameManager.Instance.GetTileTrans(next.x, next.y);

			// If there is no tile at the target, for example off the map, that step moves nothing.
			if (destTrans != null)
			{
				var destPos = destTrans.position;
				// Uses the top of the tile's BoxCollider so the victim lands on the tile's
				// surface.
				destPos.y = destTrans.GetComponent<BoxCollider>().bounds.max.y;

				// Exact equality ends the loop because MoveTowards returns the target once it is
				// within one frame's step, at 6 units per second.
				while (myPos != destPos)
				{
					yield return null;
					myPos = Vector3.MoveTowards(myPos, destPos, Time.deltaTime * 6f);
					victim.SetPosition(myPos, 0.01f);
				}

				if (movePos)
					victim.SetTileIndex(next);
			}
		}

		// Frees the coroutine slot so KnockbackPlay accepts new knockbacks. Movement resumes only
		// if tiles were actually changed.
		victim._targetEnemy = null;
		knockbackCoroutine = null;

		if (movePos)
			moveManager.Resume();
	}

	/// <summary>
	/// Stops auto explore and sends the party to the picked tile, facing _lookDir when it arrives.
	/// If pathLength is still 0 after Pick, the arrival action is dropped instead of run, and then
	/// the move path is set.
	/// </summary>
	public void GotoTile(Transform _targetTrans, Vector3 _lookDir, System.Action _arrivalAction)
	{
		EndAutoExplore();
		targetTileTrans = null;
		this.arrivalAction = _arrivalAction;

		Pick(_targetTrans);
        targetLookDir = _lookDir;

        AnyActionStart();

		script_respawn.VisionPathOff();

		pathChange = false;
		if (pathLength == 0 && this.arrivalAction != null)
		{
			this.arrivalAction = null;
		}

		SetMovePath();
	}
}
