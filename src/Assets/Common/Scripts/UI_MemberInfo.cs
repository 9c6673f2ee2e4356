/*
 * Drives a character detail screen with three tabs: stats with a pending bonus-point allocation,
 * skills with a 3D preview drawn by a separate camera, and equipment with a bag list filtered by
 * slot. SetChaIndex is the entry point: it stores the unit in pPlayerUnit, may start tutorial
 * guide chains, then SetTabIndex rebuilds the base info panel and the chosen tab. Each accepted
 * stat click is counted in tempUsePoint, which CancelSetStatPoint hands to ResetIncreaseStat and
 * ConfirmSetStatPoint hands to SetIncreaseStat; tab changes, member changes and closing all cancel
 * first. The skill preview loads a model and a skill object near height 200, and the public
 * callbacks SkillImpact, HitCam and SkillCastFinish drive the effect and the camera coroutines
 * kept in co_extraCamShake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameAsset;
using HFramework;
using HFramework.Net;
using UnityEngine;
using VGameData;
using VNetwork;

public class UI_MemberInfo : MonoBehaviour
{
	/// <summary>
	/// Step counters for the stat, skill-upgrade and skill-learn guide chains. Each GuideProcess_*
	/// call increments its own counter, and nothing in this class resets them, so each chain runs
	/// at most once per component instance.
	/// </summary>
	private int guideIndex1;

	private int guideIndex2;

	private int guideIndex3;

	private Transform myTransform;

	/// <summary>
	/// Root of the preview character built by LoadBody. It is kept between tab visits, rebuilt only
	/// when reload is set, and destroyed explicitly in OnDestroy.
	/// </summary>
	private Transform chaMesh;

	private Animator chaAnim;

	/// <summary>
	/// Created once and reused for every model load. LoadBody swaps its base controller to the one
	/// for the weapon type, and PreviewSkill and UnhideaCha replace clips in it by state name.
	/// </summary>
	private AnimatorOverrideController overrideAnim;

	/// <summary>
	/// Camera that renders the preview model. InitExtraCam detaches it from its parent and sets its
	/// viewport rect, which is why OnDestroy destroys it separately instead of relying on the
	/// hierarchy.
	/// </summary>
	public Transform cam_extra;

	/// <summary>
	/// First transform returned by WeaponLoader for the current model; exposed through
	/// GetSkillWeaponTrans.
	/// </summary>
	private Transform weapon;

	/// <summary>
	/// Set when a different unit is chosen or the UI opens. It tells LoadBody to destroy and
	/// rebuild chaMesh instead of only reactivating it.
	/// </summary>
	private bool reload;

	public Transform pt_hit;

	private Transform set_stat;

	private Transform set_skill;

	private Transform tabs;

	private Transform set_info;

	private Transform set_baseInfo;

	private Transform set_equipSlot;

	private Transform set_itemList;

	private Transform bt_preview;

	private Transform bt_preview_no;

	private Transform set_ability;

	private Transform bts_common;

	private Transform bts_get;

	private Transform bts_dead;

	private Transform bts_confirm;

	public GameObject bt_skill_og;

	public GameObject bt_item;

	private VPlayerUnit pPlayerUnit;

	public GameObject pt_vampire;

	private Transform set_increasePoint;

	private Transform assessBroadcast;

	private Transform set_assess;

	private Transform bt_reset;

	/// <summary>
	/// Lock state read when SetChaIndex ran. Leaving a unit compares it with isLockMember, so the
	/// lock is saved only when it actually changed.
	/// </summary>
	private bool tempLock;

	private bool lockDirty;

	/// <summary>
	/// Handle of the running portrait fade, kept so a newer fade can stop the older one.
	/// </summary>
	private Coroutine co_gradPortrait;

	public GameObject bt_equipSlot;

	public GameObject bt_ability;

	/// <summary>
	/// Unique ID of the bag item picked in PopDetailOn. Zero means nothing is picked;
	/// OnPopDetailOff sets it back to zero.
	/// </summary>
	private long selectItemID;

	/// <summary>
	/// Equipment slot (0 to 4) whose items ShowBag lists and whose marker tab 2 highlights.
	/// </summary>
	private int selectEquipSlot;

	/// <summary>
	/// Current tab: 0 stats, 1 skills, 2 equipment bag. The camera coroutines stop once it leaves
	/// 1.
	/// </summary>
	private int tabIndex;

	public Transform set_efArea;

	public Transform tile_og;

	/// <summary>
	/// Skill effect object loaded by PreviewSkill. It receives DestroyAll before a new preview, on
	/// tab changes and on close.
	/// </summary>
	private Transform curSkillTrans;

	/// <summary>
	/// Shared handle for whichever camera coroutine is running (push, shake or reset), so starting
	/// one can stop the one before it.
	/// </summary>
	private Coroutine co_extraCamShake;

	/// <summary>
	/// Points added to STR, AGI and INT (indexes 0, 1 and 2) since the pending allocation began;
	/// FinishSetStatPoint zeroes them.
	/// </summary>
	private int[] tempUsePoint = new int[3];

	/// <summary>
	/// True while bonus points have been added but neither confirmed nor cancelled. It guards the
	/// confirm and cancel paths, and SetAnyStatPoint uses it to swap the buttons only once.
	/// </summary>
	private bool pointSet;

	/// <summary>
	/// Lock state as currently shown. OnClick_memberLock toggles it, and it is written back with
	/// saveData true when leaving the unit.
	/// </summary>
	private bool isLockMember;

	/// <summary>
	/// The first three children must be the stat, skill and item-list panels in that order. The
	/// rest are looked up by name, so renaming or reordering them in the prefab breaks these
	/// lookups.
	/// </summary>
	private void Awake()
	{
		myTransform = base.transform;
		set_stat = myTransform.GetChild(0);
		set_skill = myTransform.GetChild(1);
		set_itemList = myTransform.GetChild(2);
		tabs = myTransform.Find("tabs");
		set_info = myTransform.Find("info_cha");
		set_baseInfo = myTransform.Find("set_baseInfo");
		set_assess = set_baseInfo.Find("set_assess");
		assessBroadcast = set_assess.Find("assessBroadcast");
		set_equipSlot = myTransform.Find("set_equipSlot");
		bt_preview = set_skill.Find("bt_preview");
		bt_preview_no = set_skill.Find("bt_noSkill");
		set_ability = set_stat.Find("set_ability");
		bts_common = set_stat.Find("bts_common");
		bts_get = set_stat.Find("bts_get");
		bts_dead = set_stat.Find("bts_dead");
		bts_confirm = set_stat.Find("bts_confirm");
		set_increasePoint = set_stat.Find("bonusPoint");
		bt_reset = myTransform.Find("bt_reset");
	}

	/// <summary>
	/// Forces a model rebuild on the next LoadBody and reshows any existing model in battle pose.
	/// </summary>
	private void OnStartUI()
	{
		this.reload = true;
		if (chaMesh != null)
		{
			chaMesh.gameObject.SetActive(value: true);
		}
		if (chaAnim != null)
		{
			chaAnim.SetBool(Hash.animKey_battleMode, value: true);
		}
	}

	/// <summary>
	/// Advances the level-up guide one step per call and passes this same method to ShowHelper as
	/// its continuation. Step 2 points at the stat tab, but when tab 0 is already open it recurses
	/// straight to step 3. For example, counter 2 with tabIndex 0 increments to 3 and shows the
	/// plain step 3. Counters above 5 reach the default case and the chain ends.
	/// </summary>
	public void GuideProcess_Stat()
	{
		guideIndex1++;
		switch (guideIndex1)
		{
		case 1:
			GameHelper.Instance.ShowHelper(GameHelper.eHelpType.level_up, guideIndex1, null, GuideProcess_Stat);
			break;
		case 2:
			if (tabIndex == 0)
			{
				GuideProcess_Stat();
				break;
			}
			Transform disTrans8 = tabs.GetChild(0);
			GameHelper.Instance.ShowHelper(GameHelper.eHelpType.level_up, guideIndex1, disTrans8, GuideProcess_Stat);
			break;
		case 3:
			GameHelper.Instance.ShowHelper(GameHelper.eHelpType.level_up, guideIndex1, null, GuideProcess_Stat);
			break;
		case 4:
			Transform disTrans7 = set_increasePoint.GetChild(1);
			GameHelper.Instance.ShowHelper(GameHelper.eHelpType.level_up, guideIndex1, disTrans7, GuideProcess_Stat);
			break;
		case 5:
			Transform disTrans6 = bts_confirm.GetChild(0);
			GameHelper.Instance.ShowHelper(GameHelper.eHelpType.level_up, guideIndex1, disTrans6, GuideProcess_Stat);
			break;
		default:
			return;
		}
	}

	/// <summary>
	/// Skill-upgrade guide, built the same way as GuideProcess_Stat. Step 2 is skipped when the
	/// skill tab is open, step 3 points at the skill point panel, and step 4 points at an upgrade
	/// button.
	/// </summary>
	public void GuideProcess_Skill()
	{
		guideIndex2++;
		switch (guideIndex2)
		{
		case 1:
			GameHelper.Instance.ShowHelper(GameHelper.eHelpType.skillUpgrade, guideIndex2, null, GuideProcess_Skill);
			break;
		case 2:
			if (tabIndex == 1)
			{
				GuideProcess_Skill();
				break;
			}
			Transform disTrans12 = tabs.GetChild(1);
			GameHelper.Instance.ShowHelper(GameHelper.eHelpType.skillUpgrade, guideIndex2, disTrans12, GuideProcess_Skill);
			break;
		case 3:
			Transform disTrans11 = set_skill.Find("set_skillPoint");
			GameHelper.Instance.ShowHelper(GameHelper.eHelpType.skillUpgrade, guideIndex2, disTrans11, GuideProcess_Skill);
			break;
		case 4:
		{
			// Picks the first of the four slots whose upgrade row for its current level needs no
			// more than the unit's skill points. If no slot qualifies, step 4 shows nothing and
			// the chain stops.
			for (int i = 0; i < 4; i++)
			{
				int idx = pPlayerUnit.GetSkillLevel(i);
				T_Skill_Upgrade t_Skill_Upgrade = Singleton<AssetManager>.Instance.skill_Upgrade.Find((T_Skill_Upgrade m) => m._skill_LV == idx);
				if (pPlayerUnit.m_Data.m_skillPoint >= t_Skill_Upgrade._need_SP)
				{
					Transform disTrans = set_skill.GetChild(0).GetChild(i).Find("bt_upgrade");
					GameHelper.Instance.ShowHelper(GameHelper.eHelpType.skillUpgrade, guideIndex2, disTrans, GuideProcess_Skill);
					break;
				}
			}
			break;
		}
		default:
			return;
		}
	}

	/// <summary>
	/// Skill-learn guide: step 2 is skipped when the skill tab is open, and step 4 always points at
	/// the upgrade button of the second skill row.
	/// </summary>
	public void GuideProcess_Learn()
	{
		guideIndex3++;
		switch (guideIndex3)
		{
		case 1:
			GameHelper.Instance.ShowHelper(GameHelper.eHelpType.skillLearn, guideIndex3, null, GuideProcess_Learn);
			break;
		case 2:
			if (tabIndex == 1)
			{
				GuideProcess_Learn();
				break;
			}
			Transform disTrans3 = tabs.GetChild(1);
			GameHelper.Instance.ShowHelper(GameHelper.eHelpType.skillLearn, guideIndex3, disTrans3, GuideProcess_Learn);
			break;
		case 3:
			GameHelper.Instance.ShowHelper(GameHelper.eHelpType.skillLearn, guideIndex3, null, GuideProcess_Learn);
			break;
		case 4:
			Transform disTrans2 = set_skill.GetChild(0).GetChild(1).Find("bt_upgrade");
			GameHelper.Instance.ShowHelper(GameHelper.eHelpType.skillLearn, guideIndex3, disTrans2, GuideProcess_Learn);
			break;
		default:
			return;
		}
	}

	/// <summary>
	/// Shows the stat tab marker while unspent bonus points remain.
	/// </summary>
	private void RefreshNewIcon_stat()
	{
		bool active = this.pPlayerUnit.m_Data.m_increasePoint > 0;
		this.tabs.GetChild(0).Find("icon_new").gameObject.SetActive(active);
	}

	/// <summary>
	/// Shows the skill tab marker when any of the four slots holds an existing skill whose
	/// current-level upgrade cost fits the skill points. The loop stops at the first match.
	/// </summary>
	private void RefreshNewIcon_skill()
	{
		bool active = false;
		int skillPoint = this.pPlayerUnit.m_Data.m_skillPoint;
		for (int i = 0; i < 4; i++)
		{
			if (this.pPlayerUnit.IsExistSkill(i))
			{
				int idx = this.pPlayerUnit.GetSkillLevel(i);
				T_Skill_Upgrade t_Skill_Upgrade = Singleton<AssetManager>.Instance.skill_Upgrade.Find((T_Skill_Upgrade m) => m._skill_LV == idx);
				if (this.pPlayerUnit.m_Data.m_skillPoint >= t_Skill_Upgrade._need_SP)
				{
					active = true;
					break;
				}
			}
		}
		this.tabs.GetChild(1).Find("icon_new").gameObject.SetActive(active);
	}

	/// <summary>
	/// Saves a lock state that changed, rolls back uncommitted stat points, then hides the preview
	/// camera, skill effect and model and turns off effect preview mode.
	/// </summary>
	private void OnCloseUI()
	{
		if (this.tempLock != this.isLockMember)
		{
			this.pPlayerUnit.SetLockType((!this.isLockMember) ? 0 : 1, saveData: true);
		}
		this.CancelSetStatPoint();
		this.cam_extra.gameObject.SetActive(value: false);
		if (this.curSkillTrans != null)
		{
			this.curSkillTrans.SendMessage("DestroyAll", SendMessageOptions.DontRequireReceiver);
		}
		if (this.chaMesh != null)
		{
			this.chaMesh.gameObject.SetActive(value: false);
		}
		EffectManager.Instance.SetPreviewMode(OnOff: false);
	}

	/// <summary>
	/// The model and the detached camera are destroyed explicitly here, because cam_extra no longer
	/// sits under this object once InitExtraCam has run.
	/// </summary>
	private void OnDestroy()
	{
		if (this.chaMesh != null)
		{
			UnityEngine.Object.Destroy(this.chaMesh.gameObject);
		}
		if (this.cam_extra != null)
		{
			UnityEngine.Object.Destroy(this.cam_extra.gameObject);
		}
	}

	/// <summary>
	/// Reuses the cached model unless reload is set. Otherwise, and on the first call, it
	/// instantiates the model for the unit's resource name, adds the preview animation receiver,
	/// and binds the animator controller for the unit's weapon type through the shared override
	/// controller. The model is placed at height 200, the same height band where InitExtraCam and
	/// the camera coroutines put cam_extra.
	/// </summary>
	private void LoadBody()
	{
		if (this.chaMesh != null)
		{
			if (this.reload)
			{
				UnityEngine.Object.Destroy(this.chaMesh.gameObject);
				this.reload = false;
			}
			else
			{
				this.chaMesh.gameObject.SetActive(value: true);
				this.chaAnim.SetBool(Hash.animKey_battleMode, value: true);
				// Even when the model is reused, the weapon is loaded again and its first
				// transform is kept for GetSkillWeaponTrans.
				this.weapon = CharacterManager.Instance.WeaponLoader(this.pPlayerUnit, this.chaMesh)[0];
				return;
			}
		}
		this.chaMesh = GameManager.Instance.ResourcesLoadGameObject("Character/" + this.pPlayerUnit.GetResName());
		Transform child = this.chaMesh.GetChild(0);
		child.gameObject.AddComponent<AnimationReceiver_preview>();
		this.chaAnim = child.GetComponent<Animator>();
		string weapon_type_strID = this.pPlayerUnit.m_AssetJob._weapon_type_strID;
		RuntimeAnimatorController runtimeAnimatorController = Resources.Load("Animator/" + weapon_type_strID) as RuntimeAnimatorController;
		// The override controller is created once and then has its base controller swapped, so
		// clip overrides set later keep applying to the same object.
		if (this.overrideAnim == null)
		{
			this.overrideAnim = new AnimatorOverrideController(runtimeAnimatorController);
		}
		else
		{
			this.overrideAnim.runtimeAnimatorController = runtimeAnimatorController;
		}
		this.chaAnim.runtimeAnimatorController = this.overrideAnim;
		this.chaMesh.name = "sampleCha";
		this.chaMesh.position = new Vector3(0f, 200f, 0f);
		this.chaMesh.rotation = Quaternion.identity;
		child.localRotation = Quaternion.Euler(0f, 180f, 0f);
		this.chaAnim.SetBool(Hash.animKey_battleMode, value: true);
		this.weapon = CharacterManager.Instance.WeaponLoader(this.pPlayerUnit, this.chaMesh)[0];
		SkinnedMeshRenderer skinnedMeshRenderer = CharacterManager.Instance.ShadowLoader(this.chaMesh.GetChild(0).GetChild(1));
		// Puts the shadow plane 0.05 above the root height (200.05 here), so the shadow follows
		// the raised placement.
		skinnedMeshRenderer.material.SetFloat(Hash.shader_planeHeight, this.chaMesh.position.y + 0.05f);
	}

	/// <summary>
	/// The bonus point panel shows only while points remain and the unit is alive-type; for
	/// example, 3 points on a dead-type unit still hide it.
	/// </summary>
	private void RefreashIncreasePointUI()
	{
		int increasePoint = this.pPlayerUnit.m_Data.m_increasePoint;
		if (increasePoint > 0 && this.pPlayerUnit.IsAliveType())
		{
			this.set_increasePoint.gameObject.SetActive(value: true);
			this.set_increasePoint.GetChild(0).GetChild(0).GetComponent<UILabel>().text = increasePoint.ToString();
		}
		else
		{
			this.set_increasePoint.gameObject.SetActive(value: false);
		}
	}

	/// <summary>
	/// Chooses the action buttons by inventory type. Type 0 gets the full set, type 11 gets only
	/// the bts_get group with the persuade cost, and every other type hides all of them.
	/// </summary>
	private void SetButton()
	{
		switch (this.pPlayerUnit.m_Data.m_invenType)
		{
		case 0:
		{
			this.bts_get.gameObject.SetActive(value: false);
			this.bt_reset.gameObject.SetActive(value: true);
			this.myTransform.Find("bts_side").gameObject.SetActive(value: true);
			this.myTransform.Find("bt_lock").gameObject.SetActive(value: true);
			// humanType 0 shows upgrade and awaken; humanType 2 shows job and bite and hides
			// friendship; humanType 1 shows neither pair but keeps friendship.
			int humanType = this.pPlayerUnit.m_Data.m_humanType;
			bool active = humanType == 0;
			bool active2 = humanType == 2;
			if (this.pPlayerUnit.IsAliveType())
			{
				this.bts_dead.gameObject.SetActive(value: false);
				this.bts_common.gameObject.SetActive(value: true);
				this.bts_common.Find("bt_job").gameObject.SetActive(active2);
				this.bts_common.Find("bt_upgrade").gameObject.SetActive(active);
				this.bts_common.Find("bt_awaken").gameObject.SetActive(active);
				this.bts_common.Find("bt_element").gameObject.SetActive(value: true);
				this.bts_common.Find("bt_bite").gameObject.SetActive(active2);
				this.bts_common.Find("bt_friendship").gameObject.SetActive(!active2);
			}
			else
			{
				this.bts_dead.gameObject.SetActive(value: true);
				this.bts_common.gameObject.SetActive(value: false);
				// For a dead-type unit, the label and its child button depend on whether the
				// coffin manager reports the unit as resting.
				bool flag = Singleton<VCoffinManager>.Instance.IsRestUnit(this.pPlayerUnit);
				if (flag)
				{
					this.bts_dead.GetComponent<UILabel>().text = Localization.Get("Recovering");
					this.bts_dead.GetChild(0).gameObject.SetActive(value: false);
				}
				else
				{
					this.bts_dead.GetComponent<UILabel>().text = Localization.Get("tip_deadChaOption");
					this.bts_dead.GetChild(0).gameObject.SetActive(value: true);
				}
			}
			// Re-lays out the buttons still active in bts_common with 110 spacing, after the
			// toggles above.
			this.ArrayBts(this.bts_common, 110, 0);
			break;
		}
		case 11:
		{
			this.bts_get.gameObject.SetActive(value: true);
			this.bt_reset.gameObject.SetActive(value: false);
			this.bts_dead.gameObject.SetActive(value: false);
			this.bts_common.gameObject.SetActive(value: false);
			this.set_increasePoint.gameObject.SetActive(value: false);
			this.myTransform.Find("bts_side").gameObject.SetActive(value: false);
			this.myTransform.Find("bt_lock").gameObject.SetActive(value: false);
			Transform transform = this.bts_get.Find("bt_persuade");
			// Finds this unit's index in the mart slot list by serial. If it is not found, the
			// index stays 0, so the cost is computed for slot 0.
			int slotIndex = 0;
			VMart_Slot1 martSlot = Singleton<VFieldManager>.Instance.GetMartSlot1();
			for (int i = 0; i < martSlot.m_itemList.Count; i++)
			{
				if (martSlot.m_itemList[i].m_Data.m_uSerial == this.pPlayerUnit.GetUniqID())
				{
					slotIndex = i;
					break;
				}
			}
			int scoutCost = this.pPlayerUnit.GetScoutCost(slotIndex);
			transform.Find("num_cost").GetComponent<UILabel>().text = "icon_gold" + scoutCost;
			break;
		}
		default:
			this.bts_get.gameObject.SetActive(value: false);
			this.bt_reset.gameObject.SetActive(value: false);
			this.bts_dead.gameObject.SetActive(value: false);
			this.bts_common.gameObject.SetActive(value: false);
			this.set_increasePoint.gameObject.SetActive(value: false);
			this.myTransform.Find("bts_side").gameObject.SetActive(value: false);
			this.myTransform.Find("bt_lock").gameObject.SetActive(value: false);
			break;
		}
	}

	public Transform GetHitParticle()
	{
		return this.pt_hit;
	}

	public Transform GetSkillWeaponTrans()
	{
		return this.weapon;
	}

	public Transform GetSkillChaTrans()
	{
		return this.chaMesh;
	}

	/// <summary>
	/// Returns the short name hash of the base layer's current state, or 0 when no model is loaded
	/// yet.
	/// </summary>
	public int GetAnimState()
	{
		if (this.chaAnim != null)
		{
			return this.chaAnim.GetCurrentAnimatorStateInfo(0).shortNameHash;
		}
		return 0;
	}

	public void ReOpenUI()
	{
		this.SetChaIndex(this.pPlayerUnit);
	}

	/// <summary>
	/// Does nothing while the UI is inactive in the hierarchy. Looks the ID up in the player
	/// manager, falls back to the party list, and hands the result to the overload.
	/// </summary>
	public void SetChaIndex(long _uniqID)
	{
		if (!base.gameObject.activeInHierarchy)
		{
			return;
		}
		VPlayerUnit vPlayerUnit = Singleton<VPlayerManager>.Instance.FindUniqID(_uniqID);
		if (vPlayerUnit == null)
		{
			vPlayerUnit = Singleton<VPlayerManager>.Instance.GetPartyList().Find((VPlayerUnit m) => m.GetUniqID() == _uniqID);
		}
		this.SetChaIndex(vPlayerUnit);
	}

	/// <summary>
	/// Setup for a new unit (passive reset, model reload flag, cancelling pending points, tab
	/// layout, guides) runs only when the unit differs from the current one. The refresh steps at
	/// the end run on every call, so ReOpenUI redraws the same unit without restarting guides.
	/// </summary>
	public void SetChaIndex(VPlayerUnit _playerUnit)
	{
		this.tempLock = ((_playerUnit.GetLockType() == 1) ? true : false);
		if (this.pPlayerUnit != _playerUnit)
		{
			this.pPlayerUnit = _playerUnit;
			// Rebuilds the unit's passive skills unless they are already applied.
			if (!this.pPlayerUnit.ApplyPassiveSkill)
			{
				this.pPlayerUnit.ResetCharPassiveSkill();
			}
			this.reload = true;
			this.CancelSetStatPoint();
			// Type 0 units move the tabs and show the equipment tab. Other types hide it and fall
			// back to tab 0, since ShowBag returns early for them.
			if (this.pPlayerUnit.m_Data.m_invenType == 0)
			{
				this.tabs.localPosition = new Vector3(260f, 170f, 0f);
				this.tabs.GetChild(2).gameObject.SetActive(value: true);
				if (!this.pPlayerUnit.IsDeadType())
				{
					if (GameHelper.Instance.JudgeShowHelper(GameHelper.eHelpType.level_up) && this.pPlayerUnit.m_Data.m_increasePoint > 0)
					{
						this.GuideProcess_Stat();
					}
					// Units other than humanType 2 get the upgrade guide when any slot is
					// affordable. humanType 2 units get the learn guide when another unit with the
					// same job owns a skill in slots 1 to 3. That search uses the party list on a
					// stage and the full list otherwise.
					if (this.pPlayerUnit.m_Data.m_humanType != 2)
					{
						if (GameHelper.Instance.JudgeShowHelper(GameHelper.eHelpType.skillUpgrade))
						{
							for (int i = 0; i < 4; i++)
							{
								int idx = this.pPlayerUnit.GetSkillLevel(i);
								T_Skill_Upgrade t_Skill_Upgrade = Singleton<AssetManager>.Instance.skill_Upgrade.Find((T_Skill_Upgrade m) => m._skill_LV == idx);
								if (this.pPlayerUnit.m_Data.m_skillPoint >= t_Skill_Upgrade._need_SP)
								{
									this.GuideProcess_Skill();
									break;
								}
							}
						}
					}
					else if (GameHelper.Instance.JudgeShowHelper(GameHelper.eHelpType.skillLearn))
					{
						bool flag = false;
						List<VPlayerUnit> list = null;
						list = ((!Singleton<VUserManager>.Instance.IsStage()) ? Singleton<VPlayerManager>.Instance.GetList() : Singleton<VPlayerManager>.Instance.GetPartyList());
						int count = list.Count;
						// Slot range 1 up to 4 (exclusive) checks slots 1, 2 and 3; slot 0 is left
						// out.
						int num = 1;
						int num2 = 4;
						for (int j = 0; j < count; j++)
						{
							if (flag)
							{
								break;
							}
							if (list[j].GetUniqID() == this.pPlayerUnit.GetUniqID())
							{
								continue;
							}
							for (int k = num; k < num2; k++)
							{
								T_Skill_Info skillAsset = list[j].GetSkillAsset(k);
								if (skillAsset != null && list[j].IsExistSkill(k) && list[j].m_AssetJob.ID == this.pPlayerUnit.m_AssetJob.ID)
								{
									flag = true;
									break;
								}
							}
						}
						if (flag)
						{
							this.GuideProcess_Learn();
						}
					}
				}
			}
			else
			{
				this.tabs.localPosition = new Vector3(380f, 170f, 0f);
				this.tabs.GetChild(2).gameObject.SetActive(value: false);
				this.tabIndex = 0;
			}
		}
		_playerUnit.RefreshOptionList();
		// The lock state is taken from option list entry 0 being 1, after RefreshOptionList has
		// rebuilt that list.
		this.isLockMember = ((_playerUnit.m_Data.m_OptionList[0] != 1) ? false : true);
		// Redraws the tab that was already selected, except when the branch above reset it to 0.
		this.SetTabIndex(this.tabIndex);
		this.RefreashIncreasePointUI();
		this.bts_confirm.gameObject.SetActive(value: false);
		this.RefreshNewIcon_stat();
		this.RefreshNewIcon_skill();
		// Resets the preview camera each time, which also stops any camera coroutine left from the
		// previous unit.
		this.InitExtraCam();
	}

	/// <summary>
	/// Fills the header and base info: name, nickname, job, level out of max level, grade sprite,
	/// human type, experience, dismiss and assess visibility, portrait, attack range, lock icon and
	/// equipment slots.
	/// </summary>
	private void ShowBaseUI()
	{
		string text = string.Empty;
		this.myTransform.Find("txt_title").GetComponent<UILabel>().text = this.pPlayerUnit.GetChaNameString();
		this.set_baseInfo.Find("txt_nick").GetComponent<UILabel>().text = Localization.Get(this.pPlayerUnit.GetNickKeyString());
		this.set_baseInfo.Find("txt_job").GetComponent<UILabel>().text = Localization.Get(this.pPlayerUnit.GetJobKeyString());
		this.set_baseInfo.Find("img_job").GetComponent<UISprite>().spriteName = this.pPlayerUnit.m_AssetJob.ID.ToString();
		int level = this.pPlayerUnit.m_Data.m_level;
		int grade = this.pPlayerUnit.m_Data.m_grade;
		int humanType = this.pPlayerUnit.m_Data.m_humanType;
		float num = this.pPlayerUnit.GetExpRatio() * 100f;
		Transform transform = this.set_baseInfo.Find("num_level");
		UILabel component = this.set_baseInfo.Find("num_exp").GetComponent<UILabel>();
		int num2 = Singleton<VGConfig>.Instance.Get("Def_Vampire_Thirst", 1000).ToInt();
		// Experience text shows for humanType 0 and 2 and is blank for 1. For example, a ratio of
		// 0.456 becomes 45.6 and is shown with one decimal ("n1") followed by a percent sign.
		switch (humanType)
		{
		case 0:
			component.text = Localization.Get("Exp") + " " + num.ToString("n1") + "%";
			break;
		case 1:
			component.text = string.Empty;
			break;
		case 2:
			component.text = Localization.Get("Exp") + " " + num.ToString("n1") + "%";
			break;
		}
		transform.GetComponent<UILabel>().text = level.ToString();
		transform.GetChild(0).GetComponent<UILabel>().text = "/ " + this.pPlayerUnit.m_Data.m_maxLevel;
		this.set_baseInfo.Find("grade").GetComponent<UISprite>().spriteName = "gradeL_" + grade;
		this.set_baseInfo.Find("txt_humanType").GetComponent<UILabel>().text = Localization.Get("HumanType" + humanType);
		// The dismiss button shows only for type 0 units in the Camp scene that are not humanType
		// 2.
		if (this.pPlayerUnit.m_Data.m_invenType == 0)
		{
			if (Singleton<VUserManager>.Instance.GetSceneType() == eSceneType.Camp)
			{
				this.set_baseInfo.Find("bt_dismiss").gameObject.SetActive(humanType != 2);
			}
			else
			{
				this.set_baseInfo.Find("bt_dismiss").gameObject.SetActive(value: false);
			}
		}
		else
		{
			this.set_baseInfo.Find("bt_dismiss").gameObject.SetActive(value: false);
			this.set_baseInfo.Find("set_assess").gameObject.SetActive(value: false);
		}
		// The final visibility of the assess panel depends on humanType alone: hidden for 2, shown
		// otherwise.
		if (this.pPlayerUnit.m_Data.m_humanType != 2)
		{
			this.set_assess.gameObject.SetActive(value: true);
		}
		else
		{
			this.set_assess.gameObject.SetActive(value: false);
		}
		this.RefreshPortraitTex();
		UI_AttackRangeSprite component2 = this.set_info.Find("atkRange/grid/cell").GetComponent<UI_AttackRangeSprite>();
		string weaponType = this.pPlayerUnit.m_AssetJob._weapon_type_strID;
		int attackRange = Singleton<AssetManager>.Instance.item_Equip_Type.Find((T_Item_Equip_Type m) => m._equip_type == weaponType)._attack_range;
		component2.attackRange = attackRange;
		component2.Update();
		// The lock button sprite reflects isLockMember, the state shown on screen rather than the
		// saved one.
		UISprite uISprite = this.myTransform.Find("bt_lock").GetChild(0).GetComponent<UISprite>();
		if (uISprite != null)
		{
			if (this.isLockMember)
			{
				uISprite.spriteName = "icon_lock5";
			}
			else
			{
				uISprite.spriteName = "icon_lock5_un";
			}
		}
		UILabel uILabel = this.assessBroadcast.GetChild(0).GetComponent<UILabel>();
		uILabel.gameObject.SetActive(value: false);
		this.RefreshEquipSlot();
	}

	/// <summary>
	/// Restarts the fade only when the portrait texture changes, stopping any fade still running.
	/// It also grays the portrait for units that are not alive-type.
	/// </summary>
	private void RefreshPortraitTex()
	{
		Texture portrait = Singleton<VPlayerManager>.Instance.GetPortrait(this.pPlayerUnit.GetResName());
		Transform transform = this.set_info.Find("img");
		Material material = transform.GetComponent<MeshRenderer>().material;
		if (transform.GetComponent<MeshRenderer>().material.mainTexture != portrait)
		{
			if (this.co_gradPortrait != null)
			{
				StopCoroutine(this.co_gradPortrait);
			}
			this.co_gradPortrait = StartCoroutine(ShowGradPortrait(material, portrait));
		}
		if (!this.pPlayerUnit.IsAliveType())
		{
			material.SetFloat(Hash.shader_gray, 1f);
		}
		else
		{
			material.SetFloat(Hash.shader_gray, 0f);
		}
	}

	/// <summary>
	/// Stops and clears the vampire particles, then replays them only for type 0 units with
	/// humanType above 0.
	/// </summary>
	private void ShowEfUI()
	{
		int humanType = this.pPlayerUnit.m_Data.m_humanType;
		this.pt_vampire.GetComponent<ParticleSystem>().Stop();
		this.pt_vampire.GetComponent<ParticleSystem>().Clear();
		if (this.pPlayerUnit.m_Data.m_invenType == 0 && humanType > 0)
		{
			this.pt_vampire.GetComponent<ParticleSystem>().Play();
		}
	}

	/// <summary>
	/// Passing true shows the particles, attack range grid, skin button and job info and refreshes
	/// them; passing false hides them while an equipped item popup is open.
	/// </summary>
	private void HideBasicInfo(bool _active)
	{
		this.pt_vampire.gameObject.SetActive(_active);
		if (_active)
		{
			this.ShowEfUI();
		}
		this.set_info.Find("atkRange").gameObject.SetActive(_active);
		if (_active)
		{
			UI_AttackRangeSprite component = this.set_info.Find("atkRange/grid/cell").GetComponent<UI_AttackRangeSprite>();
			string weaponType = this.pPlayerUnit.m_AssetJob._weapon_type_strID;
			int attackRange = Singleton<AssetManager>.Instance.item_Equip_Type.Find((T_Item_Equip_Type m) => m._equip_type == weaponType)._attack_range;
			component.attackRange = attackRange;
			component.Update();
		}
		this.set_baseInfo.Find("bt_skin").gameObject.SetActive(_active);
		this.set_baseInfo.Find("img_job").gameObject.SetActive(_active);
		this.set_baseInfo.Find("txt_job").gameObject.SetActive(_active);
	}

	/// <summary>
	/// A null texture leaves the material unchanged. Otherwise it fades the tint from clear to
	/// white. MoveTowards with deltaTime times 2 reaches 1 in about half a second; at 60 fps each
	/// frame adds about 0.033. The exact equality test ends the loop because MoveTowards returns
	/// the target itself once it is within reach.
	/// </summary>
	private IEnumerator ShowGradPortrait(Material _mat, Texture _tex)
	{
		if (_tex == null)
		{
			yield break;
		}
		_mat.mainTexture = _tex;
		Color gradColor = Color.clear;
		bool isVampire = false;
		_mat.SetFloat(Hash.shader_effectAmount, 0f);
		_mat.SetFloat(Hash.shader_edges, 0f);
		float _time = 0f;
		while (_time != 1f)
		{
			_time = Mathf.MoveTowards(_time, 1f, Time.deltaTime * 2f);
			gradColor.a = _time;
			gradColor.r = _time;
			gradColor.g = _time;
			gradColor.b = _time;
			_mat.SetColor(Hash.shader_color, gradColor);
			yield return null;
		}
	}

	/// <summary>
	/// Builds the five slot buttons once, each carrying its slot index, and refreshes them on every
	/// call. Children are used by position: 0 icon, 1 grade frame, 3 selection marker (toggled in
	/// SetTabIndex), 4 unusable mark, 5 level label. An empty slot shows its base sprite; for
	/// example, slot 2 shows itembase2.
	/// </summary>
	private void RefreshEquipSlot()
	{
		if (this.set_equipSlot.childCount == 0)
		{
			for (int i = 0; i < 5; i++)
			{
				Transform transform = NGUITools.AddChild(this.set_equipSlot.gameObject, this.bt_equipSlot).transform;
				transform.localPosition = GameManager.Instance.SetIconArrayPosY(5, i, 74);
				transform.GetComponent<ButtonHelper>().index = i;
				EventDelegate.Add(transform.GetComponent<UIButton>().onClick, ClickEquipPart);
			}
		}
		for (int j = 0; j < 5; j++)
		{
			Transform child = this.set_equipSlot.GetChild(j);
			Transform child2 = child.GetChild(0);
			UISprite component = child2.GetComponent<UISprite>();
			UISprite component2 = child.GetChild(1).GetComponent<UISprite>();
			UILabel component3 = child.GetChild(5).GetComponent<UILabel>();
			Transform transform2 = child.GetChild(4);
			VGEquipInfo item = this.pPlayerUnit.m_Equip.GetItem(j);
			if (item.IsValid())
			{
				component.spriteName = item.m_Asset._res_name;
				component2.spriteName = "gradeEquip_" + item.m_Asset._equip_grade;
				component.Bright(item.m_Asset._is_unique == 1);
				// Items the unit's job cannot use get the unusable mark and a gray icon.
				if (item.IsUseable(this.pPlayerUnit.m_AssetJob))
				{
					transform2.gameObject.SetActive(value: false);
					component.GrayScale(gray: false);
				}
				else
				{
					transform2.gameObject.SetActive(value: true);
					component.GrayScale(gray: true);
				}
				component3.text = "LV." + item.NeedLevel;
			}
			else
			{
				component.spriteName = "itembase" + j;
				component2.spriteName = string.Empty;
				component3.text = string.Empty;
			}
		}
	}

	/// <summary>
	/// Builds the eight ability rows once in two columns, then writes their values. HP and MP are
	/// shown as current out of max, with current clamped to max; for example, 120 of 100 shows as
	/// 100/100. In camp, units with humanType 1 or above show full values. When _changeTxtColor is
	/// true, any value that changed turns cyan until ResetAbilityTextColor.
	/// </summary>
	private void ShowStatUI(bool _changeTxtColor, bool _pointAni)
	{
		this.bt_reset.GetChild(0).gameObject.SetActive(value: true);
		this.bt_reset.GetChild(0).GetComponent<UILabel>().text = Localization.Get("reset_stats");
		if (this.set_ability.childCount == 0)
		{
			string[] array = new string[8] { "HP", "MP", "Attack Point", "Defence Point", "Hit Rate", "Dodge Rate", "Critical Rate", "Magic Resistance" };
			string[] array2 = new string[8] { "ELEMENT_HP_UP", "ELEMENT_MP_UP", "ELEMENT_ATK_UP", "ELEMENT_DEF_UP", "ELEMENT_ACC_UP", "ELEMENT_EVA_UP", "ELEMENT_CRI_UP", "ELEMENT_MD_UP" };
			for (int i = 0; i < 8; i++)
			{
				Transform transform = NGUITools.AddChild(this.set_ability.gameObject, this.bt_ability).transform;
				transform.GetChild(1).GetComponent<UILabel>().text = Localization.Get(array[i]);
				transform.GetChild(3).GetComponent<UISprite>().spriteName = array2[i];
				transform.localPosition = GameManager.Instance.SetIconArrayPosXY(8, 2, i, 260f, 32f);
			}
		}
		string[] array3 = new string[8];
		int num = Mathf.Min(this.pPlayerUnit.GetMaxHP(), this.pPlayerUnit.GetHP());
		int num2 = Mathf.Min(this.pPlayerUnit.GetMaxMP(), this.pPlayerUnit.GetMP());
		if (GameManager.Instance.IsCamp() && this.pPlayerUnit.m_Data.m_humanType >= 1)
		{
			num = this.pPlayerUnit.GetMaxHP();
			num2 = this.pPlayerUnit.GetMaxMP();
		}
		array3[0] = num + "/" + this.pPlayerUnit.GetMaxHP();
		array3[1] = num2 + "/" + this.pPlayerUnit.GetMaxMP();
		array3[2] = this.pPlayerUnit.GetATK().ToString();
		array3[3] = this.pPlayerUnit.GetDefence().ToString();
		array3[4] = this.pPlayerUnit.GetAccuracy().ToString();
		array3[5] = this.pPlayerUnit.GetEvation().ToString();
		array3[6] = this.pPlayerUnit.GetCritical().ToString();
		array3[7] = this.pPlayerUnit.GetMagicDef().ToString();
		for (int j = 0; j < this.set_ability.childCount; j++)
		{
			UILabel component = this.set_ability.GetChild(j).GetChild(0).GetComponent<UILabel>();
			if (_changeTxtColor && string.Compare(component.text, array3[j]) != 0)
			{
				component.color = Color.cyan;
			}
			component.text = array3[j];
		}
		Transform transform2 = this.set_stat.Find("set_statPoint");
		// With _pointAni the STR, AGI and INT labels animate to their values. Otherwise they are
		// set directly, and the bonus point count is updated too.
		if (_pointAni)
		{
			GameManager.Instance.PointAnimation(transform2.GetChild(0).GetChild(0).GetComponent<UILabel>(), 0f, 0.3f, 0f, this.pPlayerUnit.GetSTR());
			GameManager.Instance.PointAnimation(transform2.GetChild(1).GetChild(0).GetComponent<UILabel>(), 0f, 0.3f, 0f, this.pPlayerUnit.GetAGI());
			GameManager.Instance.PointAnimation(transform2.GetChild(2).GetChild(0).GetComponent<UILabel>(), 0f, 0.3f, 0f, this.pPlayerUnit.GetINT());
		}
		else
		{
			transform2.GetChild(0).GetChild(0).GetComponent<UILabel>()
				.text = this.pPlayerUnit.GetSTR().ToString();
			transform2.GetChild(1).GetChild(0).GetComponent<UILabel>()
				.text = this.pPlayerUnit.GetAGI().ToString();
			transform2.GetChild(2).GetChild(0).GetComponent<UILabel>()
				.text = this.pPlayerUnit.GetINT().ToString();
			this.set_stat.Find("bonusPoint").GetChild(0).GetChild(0)
				.GetComponent<UILabel>()
				.text = this.pPlayerUnit.m_Data.m_increasePoint.ToString();
		}
	}

	/// <summary>
	/// Only skills typed PASSIVE are applied; other types and the idx argument are ignored.
	/// </summary>
	public void SetEquipSkill(T_Skill_Info info, int lv, int idx)
	{
		if (string.Compare(info._skill_type, "PASSIVE") == 0)
		{
			this.SetPassiveSkill(info, lv);
		}
	}

	/// <summary>
	/// Creates the passive skill trigger only when the unit's passives are not already applied.
	/// </summary>
	public void SetPassiveSkill(T_Skill_Info skillInfo, int lv)
	{
		if (!this.pPlayerUnit.ApplyPassiveSkill)
		{
			Singleton<SkillTriggerFactory>.Instance.CreateSkill(skillInfo, this.pPlayerUnit, lv);
		}
	}

	private void ArrayBts(Transform _bts, int _dx, int _posY)
	{
		GameManager.Instance.SetIconArrayActive(_bts, true, _dx, _posY);
	}

	/// <summary>
	/// Makes sure the preview model exists, then fills four skill rows, creating them on first use
	/// with their upgrade button bound to the slot index. Each slot is in one of three states: the
	/// skill asset exists and is owned, the asset exists but is not owned yet (a requirement is
	/// shown), or there is no asset (humanType 2 units see either a level lock or an empty
	/// learnable slot).
	/// </summary>
	private void ShowSkillUI()
	{
		this.bt_reset.GetChild(0).gameObject.SetActive(value: true);
		this.bt_reset.GetChild(0).GetComponent<UILabel>().text = Localization.Get("reset_skill");
		this.LoadBody();
		Transform child = this.set_skill.GetChild(0);
		for (int i = 0; i < 4; i++)
		{
			Transform transform = null;
			Transform transform2 = null;
			if (child.childCount <= i)
			{
				transform = NGUITools.AddChild(child.gameObject, this.bt_skill_og).transform;
				transform.name += i;
				transform.localPosition = GameManager.Instance.SetIconArrayPosY(4, i, 154);
				transform2 = transform.Find("bt_upgrade");
				transform2.GetComponent<ButtonHelper>().index = i;
				EventDelegate.Add(transform.Find("bt_upgrade").GetComponent<UIButton>().onClick, SkillUpgrade);
			}
			else
			{
				transform = child.GetChild(i);
				transform2 = transform.Find("bt_upgrade");
			}
			T_Skill_Info skillAsset = this.pPlayerUnit.GetSkillAsset(i);
			UISprite component = transform.GetChild(0).GetComponent<UISprite>();
			UILabel component2 = transform.Find("num_needMp").GetComponent<UILabel>();
			component2.gameObject.SetActive(value: false);
			Transform transform3 = transform.Find("set_coolTime");
			if (skillAsset != null)
			{
				component.spriteName = skillAsset._res_name;
				string text = skillAsset.ID + "_skill_name";
				string text2 = skillAsset.ID + "_skill_desc";
				// Active skills show MP cost and cooldown. Passive skills are labelled job skill
				// in slot 0 and passive elsewhere.
				if (skillAsset._is_active > 0)
				{
					component.transform.GetChild(0).GetComponent<UILabel>().text = Localization.Get("active");
					component2.gameObject.SetActive(value: true);
					component2.text = "MP " + this.pPlayerUnit.GetSkillNeedMP(i);
					transform3.gameObject.SetActive(value: true);
					transform3.GetChild(0).GetComponent<UILabel>().text = skillAsset._cool_time.ToString();
				}
				else
				{
					if (i == 0)
					{
						component.transform.GetChild(0).GetComponent<UILabel>().text = Localization.Get("jobSkill");
					}
					else
					{
						component.transform.GetChild(0).GetComponent<UILabel>().text = Localization.Get("passive");
					}
					transform3.gameObject.SetActive(value: false);
				}
				string text3 = string.Empty;
				string text4 = Localization.Get(text2);
				if (this.pPlayerUnit.IsExistSkill(i))
				{
					// Values use the format "#.#"; for example, 12.5 shows as 12.5 and 3.0 as 3.
					// The upgrade button shows only for alive-type type 0 units.
					text3 = GameManager.Instance.StringFormat(text4, "[c][00ff00]" + $"{this.pPlayerUnit.GetSkillATK_Float(i, 1):#.#}" + "[-][/c]", "[c][00ff00]" + $"{this.pPlayerUnit.GetSkillATK_Float(i, 2):#.#}" + "[-][/c]");
					transform.GetChild(1).GetComponent<UILabel>().text = Localization.Get(text);
					transform.GetChild(2).GetComponent<UILabel>().text = "LV. " + this.pPlayerUnit.GetSkillLevel(i);
					transform.GetChild(3).GetComponent<UILabel>().text = text3;
					if (this.pPlayerUnit.IsAliveType() && this.pPlayerUnit.m_Data.m_invenType == 0)
					{
						transform2.gameObject.SetActive(value: true);
					}
					else
					{
						transform2.gameObject.SetActive(value: false);
					}
					component.GrayScale(gray: false);
					transform.GetChild(1).GetChild(0).GetComponent<UILabel>()
						.text = string.Empty;
				}
				else
				{
					text3 = GameManager.Instance.StringFormat(text4, this.pPlayerUnit.GetSkillATK(i, 1).ToString(), this.pPlayerUnit.GetSkillATK(i, 2).ToString());
					transform.GetChild(1).GetComponent<UILabel>().text = "[c][ff0000]  " + Localization.Get("needCondition") + " :[-][/c]";
					transform.GetChild(2).GetComponent<UILabel>().text = string.Empty;
					// The requirement shown is an open level for humanType 2 and a grade sprite
					// name for other units.
					if (this.pPlayerUnit.m_Data.m_humanType == 2)
					{
						transform.GetChild(1).GetChild(0).GetComponent<UILabel>()
							.text = "LV." + Singleton<VPlayerManager>.Instance.GetSkillOpenLevel(i);
					}
					else
					{
						transform.GetChild(1).GetChild(0).GetComponent<UILabel>()
							.text = "gradeL_" + Singleton<VPlayerManager>.Instance.GetSkillOpenGrade(i);
					}
					transform.GetChild(3).GetComponent<UILabel>().text = "[c][888888]" + text3 + "[-][/c]";
					transform2.gameObject.SetActive(value: false);
					component.GrayScale(gray: true);
				}
			}
			else
			{
				component.spriteName = string.Empty;
				component.transform.GetChild(0).GetComponent<UILabel>().text = string.Empty;
				transform.GetChild(2).GetComponent<UILabel>().text = string.Empty;
				if (this.pPlayerUnit.m_Data.m_humanType == 2)
				{
					string text5 = "[c][ff0000]" + Localization.Get("needCondition") + " :[-][/c]";
					if (this.pPlayerUnit.m_Data.m_level < Singleton<VPlayerManager>.Instance.GetSkillOpenLevel(i))
					{
						transform.GetChild(1).GetComponent<UILabel>().text = "[c][888888]" + text5 + "[-][/c]";
						transform.GetChild(1).GetChild(0).GetComponent<UILabel>()
							.text = "LV." + Singleton<VPlayerManager>.Instance.GetSkillOpenLevel(i);
						transform2.gameObject.SetActive(value: false);
					}
					else
					{
						transform.GetChild(1).GetComponent<UILabel>().text = Localization.Get("EmptySkill");
						transform.GetChild(1).GetChild(0).GetComponent<UILabel>()
							.text = string.Empty;
						transform2.gameObject.SetActive(value: true);
					}
				}
				else
				{
					transform.GetChild(1).GetComponent<UILabel>().text = string.Empty;
					transform.GetChild(1).GetChild(0).GetComponent<UILabel>()
						.text = string.Empty;
					transform2.gameObject.SetActive(value: false);
				}
				transform.GetChild(3).GetComponent<UILabel>().text = string.Empty;
				transform3.gameObject.SetActive(value: false);
			}
		}
		child.GetComponent<UIScrollView>().ResetPosition();
		Transform transform4 = this.set_skill.Find("set_skillPoint");
		// The skill point panel is hidden for humanType 2 and for units that are not type 0.
		if (this.pPlayerUnit.m_Data.m_humanType == 2 || this.pPlayerUnit.m_Data.m_invenType != 0)
		{
			transform4.gameObject.SetActive(value: false);
			return;
		}
		transform4.gameObject.SetActive(value: true);
		transform4.GetChild(0).GetComponent<UILabel>().text = this.pPlayerUnit.m_Data.m_skillPoint.ToString();
	}

	/// <summary>
	/// An equipped item (inventory type 100) opens popup kind 1, dims the portrait and hides the
	/// slot bar and basic info; closing it calls OnPopDetailOff_Equiped. A bag item opens popup
	/// kind 0, dims the list and hides the tabs; closing it calls OnPopDetailOff. Both set this
	/// unit as the popup's target.
	/// </summary>
	private void PopDetailOnID(long _uniqID)
	{
		Debug.Log("PopDetailOnID");
		VGEquipInfo vGEquipInfo = Singleton<VEquipManager>.Instance.FindUniqID(_uniqID);
		if (vGEquipInfo != null)
		{
			if (vGEquipInfo.m_Data.m_invenType == 100)
			{
				Transform transform = this.set_info.Find("img");
				transform.GetComponent<MeshRenderer>().material.SetColor(Hash.shader_color, new Color(0f, 0f, 0f, 0.4f));
				this.set_equipSlot.gameObject.SetActive(value: false);
				ItemPopupManager.Instance.StartPopup(1, _uniqID, OnPopDetailOff_Equiped, this.pPlayerUnit.m_Data.m_uniqID, false);
				this.HideBasicInfo(_active: false);
			}
			else
			{
				this.set_itemList.GetChild(0).GetComponent<UIPanel>().alpha = 0.3f;
				this.tabs.gameObject.SetActive(value: false);
				ItemPopupManager.Instance.StartPopup(0, _uniqID, OnPopDetailOff, this.pPlayerUnit.m_Data.m_uniqID, false);
			}
			ItemPopupManager.Instance.SetTargetPlayerID(this.pPlayerUnit.m_Data.m_uniqID);
		}
	}

	/// <summary>
	/// Asks for confirmation when the selected item's slot is already occupied; otherwise equips at
	/// once.
	/// </summary>
	private void EquipModeOn()
	{
		VGEquipInfo vGEquipInfo = Singleton<VEquipManager>.Instance.FindUniqID(this.selectItemID);
		if (this.pPlayerUnit.m_Equip.IsExist(vGEquipInfo.m_partIndex))
		{
			string _msgKey = Localization.Get("confirm_equip_over");
			CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.YESNO, _msgKey, EquipConfirm);
		}
		else
		{
			EquipConfirm();
		}
	}

	/// <summary>
	/// Checks job first and level second, showing a different error for each. If the account
	/// manager's IsLoadCharacter is false, it equips locally at once. Otherwise it sends
	/// NetPlayerEquip and runs the same steps in the success callback; the failure callback does
	/// nothing.
	/// </summary>
	private void EquipConfirm()
	{
		VGEquipInfo equipInfo = Singleton<VEquipManager>.Instance.FindUniqID(this.selectItemID);
		bool num = this.pPlayerUnit.IsEquipPossibleType(equipInfo);
		if (!num)
		{
			CommonPopupManager.Instance.SimpleError("EquipImpassible_job");
			return;
		}
		num = this.pPlayerUnit.IsEquipPossibleLevel(equipInfo);
		if (!num)
		{
			CommonPopupManager.Instance.SimpleError("EquipImpassible_level");
		}
		else if (!Singleton<VAccountManager>.Instance.IsLoadCharacter())
		{
			Singleton<VEquipManager>.Instance.SetPlayerEquip(equipInfo, this.pPlayerUnit.GetUniqID(), true);
			CommonPopupManager.Instance.SimpleError("msg_successEquip");
			GameObject.FindWithTag("Player").SendMessage("OnUpdateChaStatus_ID", this.pPlayerUnit.GetUniqID(), SendMessageOptions.DontRequireReceiver);
			ItemPopupManager.Instance.CloseAllPopup();
			this.EquipFinish();
		}
		else
		{
			Singleton<VEquipManager>.Instance.NetPlayerEquip(equipInfo, this.pPlayerUnit.GetUniqID(), delegate
			{
				Singleton<VEquipManager>.Instance.SetPlayerEquip(equipInfo, this.pPlayerUnit.GetUniqID(), true);
				CommonPopupManager.Instance.SimpleError("msg_successEquip");
				GameObject.FindWithTag("Player").SendMessage("OnUpdateChaStatus_ID", this.pPlayerUnit.GetUniqID(), SendMessageOptions.DontRequireReceiver);
				ItemPopupManager.Instance.CloseAllPopup();
				this.EquipFinish();
			}, delegate
			{
			});
		}
	}

	private void EquipModeOff()
	{
	}

	/// <summary>
	/// After equipping, redraws the bag, the slots and the stats with changed values in cyan.
	/// </summary>
	private void EquipFinish()
	{
		this.ShowBag();
		this.RefreshEquipSlot();
		this.ShowStatUI(_changeTxtColor: true, _pointAni: true);
	}

	/// <summary>
	/// Handles a click on a bag item button. The item ID comes from the button's ButtonHelper_Long,
	/// and zero is ignored. Clicking clears the new marker and refuses items the job cannot use. If
	/// the same slot is already filled, the equipped item's popup opens first and then the chosen
	/// item's popup, so both are open at once.
	/// </summary>
	public void PopDetailOn()
	{
		Debug.Log("PopDetailOn");
		this.selectItemID = UIButton.current.GetComponent<ButtonHelper_Long>().index;
		if (this.selectItemID != 0L)
		{
			if (Singleton<VEquipManager>.Instance.IsNewItemID(this.selectItemID))
			{
				UIButton.current.transform.Find("txt_new").gameObject.SetActive(value: false);
			}
			VGEquipInfo vGEquipInfo = Singleton<VEquipManager>.Instance.FindUniqID(this.selectItemID);
			if (!vGEquipInfo.IsUseable(this.pPlayerUnit.m_AssetJob))
			{
				CommonPopupManager.Instance.SimpleError(Localization.Get("UI_nonwearable_job"));
				return;
			}
			VGEquipInfo item = this.pPlayerUnit.m_Equip.GetItem(vGEquipInfo.m_partIndex);
			if (item.IsValid())
			{
				this.PopDetailOnID(item.GetUniqID());
			}
			this.PopDetailOnID(this.selectItemID);
			this.set_itemList.gameObject.SetActive(value: false);
		}
	}

	/// <summary>
	/// Undoes the bag-item popup state: clears the selection, restores list opacity, and reshows
	/// the tabs and list.
	/// </summary>
	public void OnPopDetailOff()
	{
		this.selectItemID = 0L;
		this.set_itemList.GetChild(0).GetComponent<UIPanel>().alpha = 1f;
		this.tabs.gameObject.SetActive(value: true);
		this.set_itemList.gameObject.SetActive(value: true);
	}

	/// <summary>
	/// Restores the portrait tint and basic info. The slot bar comes back only on the equipment
	/// tab.
	/// </summary>
	public void OnPopDetailOff_Equiped()
	{
		Transform transform = this.set_info.Find("img");
		transform.GetComponent<MeshRenderer>().material.SetColor(Hash.shader_color, Color.white);
		if (this.tabIndex == 2)
		{
			this.set_equipSlot.gameObject.SetActive(value: true);
		}
		this.HideBasicInfo(_active: true);
	}

	/// <summary>
	/// Switches to the equipment tab for the clicked slot and syncs the tab widget without running
	/// its handler again. It then opens the equipped item's popup, or closes popup 0 when the slot
	/// is empty.
	/// </summary>
	public void ClickEquipPart()
	{
		this.selectEquipSlot = UIButton.current.GetComponent<ButtonHelper>().index;
		this.SetTabIndex(2);
		this.tabs.GetComponent<UI_Tabs>().SetIndex_NoExecute(2);
		VGEquipInfo item = this.pPlayerUnit.m_Equip.GetItem(this.selectEquipSlot);
		if (item.IsValid())
		{
			this.PopDetailOnID(item.GetUniqID());
		}
		else
		{
			ItemPopupManager.Instance.ClosePopupIndex(0);
		}
	}

	public void RefreshInven()
	{
		this.ShowBag();
	}

	/// <summary>
	/// Only type 0 units have a bag view. It filters bag items to the selected slot and fills a
	/// pool of maxSlot_Equip buttons. Items past that count are not shown; for example, 45 matches
	/// with 40 slots shows 40. Button positions are recomputed only when new buttons were created.
	/// </summary>
	private void ShowBag()
	{
		if (this.pPlayerUnit.m_Data.m_invenType != 0)
		{
			return;
		}
		this.bt_reset.GetChild(0).gameObject.SetActive(value: false);
		bool flag = false;
		Transform child = this.set_itemList.GetChild(0);
		int maxSlot_Equip = Singleton<VUserManager>.Instance.GetMaxSlot_Equip();
		List<VGEquipInfo> list = Singleton<VEquipManager>.Instance.m_inven_Bag.FindAll((VGEquipInfo m) => m.m_partIndex == this.selectEquipSlot);
		int count = list.Count;
		// Sort order: new items first, then higher grade, then higher required level, then lower
		// unique ID. For example, two old grade 3 items needing levels 10 and 20 list the level 20
		// one first.
		list.Sort(delegate(VGEquipInfo a, VGEquipInfo b)
		{
			bool flag2 = Singleton<VEquipManager>.Instance.IsNewItemID(a.GetUniqID());
			bool flag3 = Singleton<VEquipManager>.Instance.IsNewItemID(b.GetUniqID());
			if (flag2 && !flag3)
			{
				return -1;
			}
			if (!flag2 && flag3)
			{
				return 1;
			}
			// int.CompareTo returns -1, 0 or 1, so the exact checks below cover every grade
			// difference and reverse it to descending order.
			int num = a.m_Asset._equip_grade.CompareTo(b.m_Asset._equip_grade);
			if (num == 1)
			{
				return -1;
			}
			if (num == -1)
			{
				return 1;
			}
			num = b.AssetNeedLevel.CompareTo(a.AssetNeedLevel);
			if (num == 0)
			{
				num = a.GetUniqID().CompareTo(b.GetUniqID());
			}
			return num;
		});
		this.set_itemList.Find("txt_empty").gameObject.SetActive(count == 0);
		for (int i = 0; i < maxSlot_Equip; i++)
		{
			Transform transform = null;
			if (child.childCount <= i)
			{
				flag = true;
				transform = NGUITools.AddChild(child.gameObject, this.bt_item).transform;
				EventDelegate.Add(transform.GetComponent<UIButton>().onClick, PopDetailOn);
			}
			else
			{
				transform = child.GetChild(i);
			}
			if (i < count)
			{
				transform.gameObject.SetActive(value: true);
				long num2 = 0L;
				string text = string.Empty;
				num2 = list[i].GetUniqID();
				text = list[i].m_Asset._res_name;
				transform.GetComponent<ButtonHelper_Long>().index = num2;
				Transform child2 = transform.GetChild(0);
				UISprite component = child2.GetComponent<UISprite>();
				int equip_grade = list[i].m_Asset._equip_grade;
				component.spriteName = text;
				component.Bright(list[i].m_Asset._is_unique == 1);
				transform.GetChild(1).GetComponent<UISprite>().spriteName = "gradeEquip_" + equip_grade;
				transform.GetChild(2).GetComponent<UILabel>().text = "[c][888888]LV.[-][/c] " + list[i].AssetNeedLevel;
				child2.GetChild(0).GetComponent<UISprite>().color = GameManager.Instance.GetGradeColor(equip_grade);
				// Items the unit cannot equip by type or level get the x mark and a gray icon but
				// stay clickable.
				bool active = this.pPlayerUnit.IsEquipPossibleType(list[i]) && this.pPlayerUnit.IsEquipPossibleLevel(list[i]);
				transform.Find("x").gameObject.SetActive(!active);
				component.GrayScale(!active);
				bool active2 = Singleton<VEquipManager>.Instance.IsNewItemID(num2);
				transform.Find("txt_new").gameObject.SetActive(active2);
			}
			else
			{
				transform.gameObject.SetActive(value: false);
			}
		}
		if (flag)
		{
			for (int j = 0; j < child.childCount; j++)
			{
				Transform transform2 = child.GetChild(j);
				transform2.localPosition = GameManager.Instance.SetIconArrayPosXY(maxSlot_Equip, 5, j, 100f, 100f);
			}
		}
		this.set_itemList.GetChild(0).GetComponent<UIScrollView>().ResetPosition();
	}

	/// <summary>
	/// Sets the tab and rebuilds the base panel first, then switches panels. Tab 1 turns on the
	/// preview camera, resets it, lays the default tiles at height 200 and loads the model through
	/// ShowSkillUI. Tabs 0 and 2 hide the model and camera. Child 3 of each slot button, the
	/// selection marker, is shown only on tab 2 for selectEquipSlot.
	/// </summary>
	private void SetTabIndex(int _index)
	{
		this.tabIndex = _index;
		this.ShowBaseUI();
		switch (_index)
		{
		case 0:
			this.set_stat.gameObject.SetActive(value: true);
			this.set_skill.gameObject.SetActive(value: false);
			this.set_itemList.gameObject.SetActive(value: false);
			this.set_info.gameObject.SetActive(value: true);
			if (this.pPlayerUnit.m_Data.m_invenType == 0)
			{
				this.set_equipSlot.gameObject.SetActive(value: true);
			}
			else
			{
				this.set_equipSlot.gameObject.SetActive(value: false);
			}
			if (this.chaMesh != null)
			{
				this.chaMesh.gameObject.SetActive(value: false);
			}
			this.set_efArea.gameObject.SetActive(value: false);
			this.cam_extra.gameObject.SetActive(value: false);
			this.ShowStatUI(_changeTxtColor: false, _pointAni: true);
			for (int j = 0; j < this.set_equipSlot.childCount; j++)
			{
				Transform child5 = this.set_equipSlot.GetChild(j);
				child5.GetChild(3).gameObject.SetActive(value: false);
			}
			ItemPopupManager.Instance.CloseAllPopup();
			this.SetButton();
			break;
		case 1:
		{
			this.set_stat.gameObject.SetActive(value: false);
			this.set_skill.gameObject.SetActive(value: true);
			this.set_itemList.gameObject.SetActive(value: false);
			this.set_info.gameObject.SetActive(value: false);
			this.set_equipSlot.gameObject.SetActive(value: false);
			this.set_efArea.gameObject.SetActive(value: false);
			this.cam_extra.gameObject.SetActive(value: true);
			this.InitExtraCam();
			this.CreatTiles(Vector3.up * 200f, 1);
			this.ShowSkillUI();
			if (this.curSkillTrans != null)
			{
				this.curSkillTrans.SendMessage("DestroyAll", SendMessageOptions.DontRequireReceiver);
			}
			for (int i = 0; i < this.set_equipSlot.childCount; i++)
			{
				Transform child4 = this.set_equipSlot.GetChild(i);
				child4.GetChild(3).gameObject.SetActive(value: false);
			}
			ItemPopupManager.Instance.CloseAllPopup();
			break;
		}
		case 2:
		{
			this.set_stat.gameObject.SetActive(value: false);
			this.set_skill.gameObject.SetActive(value: false);
			this.set_itemList.gameObject.SetActive(value: true);
			if (this.pPlayerUnit.m_Data.m_invenType == 0)
			{
				this.set_equipSlot.gameObject.SetActive(value: true);
			}
			else
			{
				this.set_equipSlot.gameObject.SetActive(value: false);
			}
			this.set_info.gameObject.SetActive(value: true);
			if (this.chaMesh != null)
			{
				this.chaMesh.gameObject.SetActive(value: false);
			}
			this.set_efArea.gameObject.SetActive(value: false);
			this.cam_extra.gameObject.SetActive(value: false);
			this.ShowStatUI(_changeTxtColor: false, _pointAni: true);
			this.ShowBag();
			Color lineColor = new Color(0f, 0f, 0f, 0.5f);
			for (int k = 0; k < this.set_equipSlot.childCount; k++)
			{
				Transform child2 = this.set_equipSlot.GetChild(k);
				if (k == this.selectEquipSlot)
				{
					child2.GetChild(3).gameObject.SetActive(value: true);
					continue;
				}
				Transform child3 = child2.GetChild(3);
				child3.gameObject.SetActive(value: false);
			}
			break;
		}
		}
		this.ShowEfUI();
	}

	/// <summary>
	/// Tab button handler: drops pending stat points before switching to the index stored on the
	/// button.
	/// </summary>
	public void SetTab()
	{
		this.CancelSetStatPoint();
		int index = UIButton.current.GetComponent<ButtonHelper>().index;
		this.SetTabIndex(index);
	}

	/// <summary>
	/// humanType 2 units open the skill learn screen for the slot; others open the skill upgrade
	/// screen.
	/// </summary>
	public void SkillUpgrade()
	{
		int index = UIButton.current.GetComponent<ButtonHelper>().index;
		if (this.pPlayerUnit.m_Data.m_humanType == 2)
		{
			Singleton<UI_Control>.Instance.UIOn_SkillLearn(this.pPlayerUnit.GetUniqID(), index);
		}
		else
		{
			Singleton<UI_Control>.Instance.UIOn_SkillUpgrade(this.pPlayerUnit.GetUniqID(), index);
		}
	}

	public void Breed()
	{
		CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.YESNO, Localization.Get("confirm_breed"), BreedConfirm);
	}

	/// <summary>
	/// Closes all UI and then starts breeding with this unit alone.
	/// </summary>
	public void BreedConfirm()
	{
		Singleton<UI_Control>.Instance.CloseAllUI();
		List<long> list = new List<long>();
		list.Add(this.pPlayerUnit.GetUniqID());
		Singleton<VPlayerManager>.Instance.BreedOn(list);
	}

	/// <summary>
	/// Moves to the next unit and wraps at the end; for example, index 4 of 5 goes to 0. Only type
	/// 0 units can step, through the party list on a stage and the full list otherwise. A changed
	/// lock is saved first, and the next unit's new marker is cleared.
	/// </summary>
	public void NextMember()
	{
		this.CancelSetStatPoint();
		List<VPlayerUnit> list = null;
		if (this.pPlayerUnit == null)
		{
			return;
		}
		if (this.tempLock != this.isLockMember)
		{
			this.pPlayerUnit.SetLockType((!this.isLockMember) ? 0 : 1, saveData: true);
		}
		if (this.pPlayerUnit.m_Data.m_invenType == 0)
		{
			list = ((!Singleton<VUserManager>.Instance.IsStage()) ? Singleton<VPlayerManager>.Instance.GetList() : Singleton<VPlayerManager>.Instance.GetPartyList());
		}
		if (list == null)
		{
			return;
		}
		int index = list.IndexOf(this.pPlayerUnit);
		int num = index + 1;
		if (num >= list.Count)
		{
			num = 0;
		}
		if (Singleton<VPlayerManager>.Instance.IsNewItemID(list[num].GetUniqID()))
		{
			Singleton<VPlayerManager>.Instance.RemoveNewItemID(list[num].GetUniqID());
		}
		this.SetChaIndex(list[num]);
		ItemPopupManager.Instance.CloseAllPopup();
	}

	/// <summary>
	/// Mirror of NextMember going backwards; index 0 wraps to the last unit.
	/// </summary>
	public void PrevMember()
	{
		this.CancelSetStatPoint();
		List<VPlayerUnit> list = null;
		if (this.pPlayerUnit == null)
		{
			return;
		}
		if (this.tempLock != this.isLockMember)
		{
			this.pPlayerUnit.SetLockType((!this.isLockMember) ? 0 : 1, saveData: true);
		}
		if (this.pPlayerUnit.m_Data.m_invenType == 0)
		{
			list = ((!Singleton<VUserManager>.Instance.IsStage()) ? Singleton<VPlayerManager>.Instance.GetList() : Singleton<VPlayerManager>.Instance.GetPartyList());
		}
		if (list == null)
		{
			return;
		}
		int index = list.IndexOf(this.pPlayerUnit);
		int num = index - 1;
		if (num < 0)
		{
			num = list.Count - 1;
		}
		if (Singleton<VPlayerManager>.Instance.IsNewItemID(list[num].GetUniqID()))
		{
			Singleton<VPlayerManager>.Instance.RemoveNewItemID(list[num].GetUniqID());
		}
		this.SetChaIndex(list[num]);
		ItemPopupManager.Instance.CloseAllPopup();
	}

	/// <summary>
	/// Hides every pooled tile, then shows one tile per attack-area cell offset on the XZ plane
	/// from _startPos, instantiating more tiles when the pool is short. For example, cell (1, -2)
	/// from (0, 200, 0) lands at (1, 200, -2).
	/// </summary>
	private void CreatTiles(Vector3 _startPos, int _type)
	{
		this.set_efArea.gameObject.SetActive(value: true);
		for (int i = 0; i < this.set_efArea.childCount; i++)
		{
			this.set_efArea.GetChild(i).gameObject.SetActive(value: false);
		}
		List<IntVector2> attackArea = Singleton<VSkillManager>.Instance.GetAttackArea(_type, new IntVector2(0, 0), true);
		for (int j = 0; j < attackArea.Count; j++)
		{
			Transform transform = null;
			if (this.set_efArea.childCount <= j)
			{
				transform = UnityEngine.Object.Instantiate(this.tile_og, this.set_efArea);
			}
			else
			{
				transform = this.set_efArea.GetChild(j);
			}
			transform.gameObject.SetActive(value: true);
			transform.position = _startPos + new Vector3(attackArea[j].x, 0f, attackArea[j].y);
		}
	}

	/// <summary>
	/// Waits half a second before running PreviewSkill.
	/// </summary>
	private IEnumerator PreviewSkill_Delay()
	{
		yield return new WaitForSeconds(0.5f);
		this.PreviewSkill();
	}

	/// <summary>
	/// Previews the first active skill among the four slots and returns if there is none.
	/// Self-target skills lay tiles around the model; others lay them 3 units back along Z. It then
	/// loads the skill object named by the skin, overrides the 0_Basic clip with the skill's
	/// motion, plays the skill state, plays the voice except for humanType 2, casts the effect and
	/// starts the camera push.
	/// </summary>
	public void PreviewSkill()
	{
		this.bt_preview.gameObject.SetActive(value: false);
		T_Skill_Info t_Skill_Info = null;
		if (this.curSkillTrans != null)
		{
			this.curSkillTrans.SendMessage("DestroyAll", SendMessageOptions.DontRequireReceiver);
		}
		int num = 0;
		for (int i = 0; i < 4; i++)
		{
			T_Skill_Info t_Skill_Info2 = this.pPlayerUnit.m_AssetSkill[i];
			if (t_Skill_Info2 != null && t_Skill_Info2._is_active > 0)
			{
				t_Skill_Info = t_Skill_Info2;
				num = i;
				break;
			}
		}
		if (t_Skill_Info == null)
		{
			return;
		}
		if (t_Skill_Info._skill_target == "SELF")
		{
			this.CreatTiles(new Vector3(0f, 200f, 0f), t_Skill_Info._skill_range);
		}
		else
		{
			this.CreatTiles(new Vector3(0f, 200f, -3f), t_Skill_Info._skill_range);
		}
		string skinSkillRes = Singleton<VMSkin>.Instance.GetSkinSkillRes(this.pPlayerUnit, num);
		this.curSkillTrans = GameManager.Instance.ResourcesLoadGameObject("Skill/" + skinSkillRes);
		this.curSkillTrans.name = skinSkillRes;
		SkillStat component = this.curSkillTrans.GetComponent<SkillStat>();
		if (this.chaAnim != null)
		{
			if (this.overrideAnim != null)
			{
				this.overrideAnim["0_Basic"] = CharacterManager.Instance.FindAnimationClip(component.motionName);
			}
			this.chaAnim.Play(Hash.animKey_skill);
		}
		if (component.voice != null && this.pPlayerUnit.m_Data.m_humanType != 2)
		{
			Singleton<UI_Control>.Instance.GetSoundObj().TempSoundVoice(component.voice, false);
		}
		EffectManager.Instance.SkillCast(this.chaMesh.GetChild(0), component.castType);
		this.co_extraCamShake = StartCoroutine(ExtraCamMove(t_Skill_Info._skill_target));
	}

	/// <summary>
	/// Puts the unhide clip into the emotion slot of the override controller and plays the emotion
	/// state.
	/// </summary>
	public void UnhideaCha()
	{
		if (this.overrideAnim != null)
		{
			this.overrideAnim["0_Basic_emotion"] = CharacterManager.Instance.FindAnimationClip("unhide");
		}
		this.chaAnim.Play(Hash.animKey_emotion);
	}

	/// <summary>
	/// For up to 0.6 seconds, eases the camera toward a spot above and behind the model and widens
	/// the field of view from 35 toward 50 at rate deltaTime times 4. Non-self targets aim 3 units
	/// further back. It stops early once the skill tab is left.
	/// </summary>
	private IEnumerator ExtraCamMove(string _skillTarget)
	{
		float delay = 0.6f;
		Vector3 targetPos = new Vector3(-3.5f, 202.5f, -3.5f);
		if (_skillTarget != "SELF")
		{
			targetPos = new Vector3(-3.5f, 202.5f, -6.5f);
		}
		float fov = 35f;
		Camera camera = this.cam_extra.GetComponent<Camera>();
		while (delay > 0f && this.tabIndex == 1)
		{
			yield return null;
			delay -= Time.deltaTime;
			this.cam_extra.position = Vector3.Lerp(this.cam_extra.position, targetPos, Time.deltaTime * 4f);
			fov = Mathf.Lerp(fov, 50f, Time.deltaTime * 4f);
			camera.fieldOfView = fov;
		}
	}

	/// <summary>
	/// Reverses ExtraCamMove at the faster rate of 12, back to the rest position and 35 degrees.
	/// Tiles are hidden and the preview button comes back at the start.
	/// </summary>
	private IEnumerator ResetExtraCamMove()
	{
		float delay = 0f;
		Vector3 targetPos = new Vector3(-3.5f, 202f, -3.5f);
		float fov = 50f;
		Camera camera = this.cam_extra.GetComponent<Camera>();
		this.set_efArea.gameObject.SetActive(value: false);
		this.RefreshPreviewButton();
		while (delay < 0.6f && this.tabIndex == 1)
		{
			yield return null;
			delay += Time.deltaTime;
			this.cam_extra.position = Vector3.Lerp(this.cam_extra.position, targetPos, Time.deltaTime * 12f);
			fov = Mathf.Lerp(fov, 35f, Time.deltaTime * 12f);
			camera.fieldOfView = fov;
		}
	}

	/// <summary>
	/// Stops any camera coroutine and resets the camera to its rest pose. The viewport is fitted
	/// against a 1.6 reference aspect. At 1920 by 1080 (aspect 1.778) the else branch gives x 0.14,
	/// y 0.152, width 0.27, height 0.54. At 4:3 the first branch gives x 0.1, y 0.21, width 0.3,
	/// height 0.45.
	/// </summary>
	private void InitExtraCam()
	{
		if (this.co_extraCamShake != null)
		{
			StopCoroutine(this.co_extraCamShake);
		}
		Camera component = this.cam_extra.GetComponent<Camera>();
		component.fieldOfView = 35f;
		float num = (float)Screen.width / (float)Screen.height;
		float num2 = 1.6f;
		float num3 = num / num2;
		float num4 = num2 / num;
		this.cam_extra.parent = null;
		this.cam_extra.position = new Vector3(-3.5f, 202f, -3.5f);
		if (num <= num2)
		{
			float num5 = (num4 - 1f) * 0.5f;
			component.rect = new Rect(0.1f, (0.152f + num5) * num3, 0.3f, 0.54f * num3);
		}
		else
		{
			float num6 = (num3 - 1f) * 0.5f;
			component.rect = new Rect((0.1f + num6) * num4, 0.152f, 0.3f * num4, 0.54f);
		}
		component.depth = 0.9f;
		this.set_efArea.gameObject.SetActive(value: false);
		this.RefreshPreviewButton();
	}

	/// <summary>
	/// Labels the preview button with the active skill's name, or shows the no-skill button when
	/// GetActiveSkillIndex is negative.
	/// </summary>
	private void RefreshPreviewButton()
	{
		int activeSkillIndex = this.pPlayerUnit.GetActiveSkillIndex();
		if (activeSkillIndex >= 0)
		{
			this.bt_preview.gameObject.SetActive(value: true);
			this.bt_preview_no.gameObject.SetActive(value: false);
			string text = this.pPlayerUnit.m_AssetSkill[activeSkillIndex].ID + "_skill_name";
			this.bt_preview.GetChild(0).GetComponent<UILabel>().text = Localization.Get(text);
		}
		else
		{
			this.bt_preview.gameObject.SetActive(value: false);
			this.bt_preview_no.gameObject.SetActive(value: true);
			this.bt_preview.GetChild(0).GetComponent<UILabel>().text = Localization.Get("EmptyActiveSkill");
		}
	}

	/// <summary>
	/// Starts the skill effect over its area. For non-self skills the cells shift 3 back to match
	/// the object placed at z -3; for example, cell (0, 1) becomes (0, -2). An empty area gets the
	/// origin cell, so SkillStart always receives at least one cell.
	/// </summary>
	public void SkillImpact()
	{
		T_Skill_Info t_Skill_Info = null;
		for (int i = 0; i < 4; i++)
		{
			T_Skill_Info t_Skill_Info2 = this.pPlayerUnit.m_AssetSkill[i];
			if (t_Skill_Info2 != null && t_Skill_Info2._is_active > 0)
			{
				t_Skill_Info = t_Skill_Info2;
				break;
			}
		}
		if (this.curSkillTrans != null)
		{
			List<IntVector2> attackArea = Singleton<VSkillManager>.Instance.GetAttackArea(t_Skill_Info._skill_range, new IntVector2(0, 0), true);
			if (t_Skill_Info._skill_target != "SELF")
			{
				for (int num = attackArea.Count, j = 0; j < num; j++)
				{
					attackArea[j] = new IntVector2(attackArea[j].x, attackArea[j].y - 3);
				}
				this.curSkillTrans.position = new Vector3(0f, 200f, -3f);
			}
			else
			{
				this.curSkillTrans.position = new Vector3(0f, 200f, 0f);
			}
			this.curSkillTrans.forward = -Vector3.forward;
			this.curSkillTrans.gameObject.SetActive(value: true);
			if (attackArea.Count == 0)
			{
				attackArea.Add(new IntVector2(0, 0));
			}
			EffectManager.Instance.SetPreviewMode(OnOff: true);
			this.curSkillTrans.SendMessage("SkillStart", attackArea, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Stops the running camera move, snaps its height to 202.5, then starts a shake stored in the
	/// same handle.
	/// </summary>
	public void HitCam()
	{
		if (this.co_extraCamShake != null)
		{
			StopCoroutine(this.co_extraCamShake);
			Vector3 position = this.cam_extra.position;
			position.y = 202.5f;
			this.cam_extra.position = position;
		}
		this.co_extraCamShake = StartCoroutine(GameManager.Instance.ShakeTrans(this.cam_extra, Vector3.up * 0.2f, 30, 3, null, false, -0.5f));
	}

	/// <summary>
	/// The reset coroutine starts only while this object is active, since Unity cannot start
	/// coroutines on an inactive object.
	/// </summary>
	public void SkillCastFinish()
	{
		if (this.co_extraCamShake != null)
		{
			StopCoroutine(this.co_extraCamShake);
		}
		if (base.gameObject.activeInHierarchy)
		{
			this.co_extraCamShake = StartCoroutine(ResetExtraCamMove());
		}
	}

	/// <summary>
	/// humanType 2 units cannot be dismissed, and locked units get an error. Otherwise the reward
	/// for the unit's grade is shown in the confirm popup; with no reward row for that grade, no
	/// popup opens.
	/// </summary>
	public void ClickDismiss()
	{
		if (this.pPlayerUnit.m_Data.m_humanType != 2)
		{
			this.pPlayerUnit.RefreshOptionList();
			if (this.pPlayerUnit.GetLockType() == 1)
			{
				CommonPopupManager.Instance.SimpleError("error_Locked_character");
			}
			else
			{
				T_Character_Dismissal_Reward reward = Singleton<AssetManager>.Instance.character_Dismissal.Find((T_Character_Dismissal_Reward m) => m._character_grade == this.pPlayerUnit.m_Data.m_grade);
				if (reward != null)
				{
					int type = defRewardType.GetType(reward._reward_type);
					string iconName = Singleton<VRewardManager>.Instance.GetIconName(type, reward._reward_strID);
					string paramStr = reward._reward_value.ToString();
					CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.YESNO, Localization.Get("confirm_dismission"), DismissConfirm, null, iconName, paramStr);
				}
			}
		}
	}

	/// <summary>
	/// Closes this UI before the request. When the dismissal succeeds, the Player-tagged object is
	/// told to remove the character.
	/// </summary>
	private void DismissConfirm()
	{
		if (this.pPlayerUnit != null && this.pPlayerUnit.m_Data.m_humanType != 2)
		{
			List<long> list = new List<long>();
			list.Add(this.pPlayerUnit.GetUniqID());
			Singleton<UI_Control>.Instance.CloseUI(eGUISetID.MemberInfo);
			Singleton<VPlayerManager>.Instance.Dismiss(list, delegate
			{
				GameObject.FindWithTag("Player").SendMessage("DestroyCha", this.pPlayerUnit, SendMessageOptions.DontRequireReceiver);
			});
		}
	}

	public void ClickJobChange()
	{
		Singleton<UI_Control>.Instance.UIOn_JobChange(this.pPlayerUnit.GetUniqID());
	}

	/// <summary>
	/// Grade 5 or above gets an error; lower grades open the awaken screen.
	/// </summary>
	public void ClickSoulAwaken()
	{
		int grade = this.pPlayerUnit.m_Data.m_grade;
		if (grade >= 5)
		{
			CommonPopupManager.Instance.SimpleError("error_maxSoulAwaken3");
		}
		else
		{
			Singleton<UI_Control>.Instance.UIOn_SoulAwaken(this.pPlayerUnit);
		}
	}

	public void ClickSoulUpgrade()
	{
		Singleton<UI_Control>.Instance.UIOn_SoulUpgrade(this.pPlayerUnit);
	}

	/// <summary>
	/// Only type 0 units can take bonus points. On success it starts the pending session, counts
	/// the point in slot 0, and redraws with changed values in cyan. On failure it shows a toast.
	/// The AGI and INT handlers below use slots 1 and 2.
	/// </summary>
	public void ClickBonusStat_STR()
	{
		if (this.pPlayerUnit.m_Data.m_invenType != 0)
		{
			return;
		}
		if (this.pPlayerUnit.SetAddIncreaseSTR())
		{
			this.SetAnyStatPoint();
			this.tempUsePoint[0]++;
			this.ShowStatUI(_changeTxtColor: true, _pointAni: false);
			this.RefreashIncreasePointUI();
		}
		else
		{
			CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.TOAST, Localization.Get("error_shortStatPoint"));
		}
	}

	public void ClickBonusStat_AGI()
	{
		if (this.pPlayerUnit.m_Data.m_invenType != 0)
		{
			return;
		}
		if (this.pPlayerUnit.SetAddIncreaseAGI())
		{
			this.SetAnyStatPoint();
			this.tempUsePoint[1]++;
			this.ShowStatUI(_changeTxtColor: true, _pointAni: false);
			this.RefreashIncreasePointUI();
		}
		else
		{
			CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.TOAST, Localization.Get("error_shortStatPoint"));
		}
	}

	public void ClickBonusStat_INT()
	{
		if (this.pPlayerUnit.m_Data.m_invenType != 0)
		{
			return;
		}
		if (this.pPlayerUnit.SetAddIncreaseINT())
		{
			this.SetAnyStatPoint();
			this.tempUsePoint[2]++;
			this.ShowStatUI(_changeTxtColor: true, _pointAni: false);
			this.RefreashIncreasePointUI();
		}
		else
		{
			CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.TOAST, Localization.Get("error_shortStatPoint"));
		}
	}

	/// <summary>
	/// Runs once per pending session. It swaps the normal and dead buttons for the confirm group
	/// and hides reset, so other actions cannot run mid-allocation.
	/// </summary>
	private void SetAnyStatPoint()
	{
		if (this.pointSet)
		{
			return;
		}
		this.pointSet = true;
		this.bts_common.gameObject.SetActive(value: false);
		this.bts_get.gameObject.SetActive(value: false);
		this.bts_confirm.gameObject.SetActive(value: true);
		if (!this.pPlayerUnit.IsAliveType())
		{
			this.bts_dead.gameObject.SetActive(value: false);
		}
		this.bt_reset.gameObject.SetActive(value: false);
	}

	/// <summary>
	/// Only acts while pointSet is true. It returns the counted points through ResetIncreaseStat,
	/// redraws, ends the session and restores the buttons.
	/// </summary>
	public void CancelSetStatPoint()
	{
		if (this.pointSet)
		{
			this.pPlayerUnit.ResetIncreaseStat(this.tempUsePoint);
			this.ShowStatUI(_changeTxtColor: false, _pointAni: false);
			this.RefreashIncreasePointUI();
			this.FinishSetStatPoint();
			this.SetButton();
		}
	}

	/// <summary>
	/// Submits the counted points. Success calls SuccessSetStatPoint; failure calls
	/// CancelSetStatPoint, which still sees pointSet true and rolls back. The buttons are reset
	/// right away without waiting for the reply.
	/// </summary>
	public void ConfirmSetStatPoint()
	{
		if (this.pointSet)
		{
			this.pPlayerUnit.SetIncreaseStat(this.tempUsePoint, SuccessSetStatPoint, CancelSetStatPoint);
			this.SetButton();
		}
	}

	/// <summary>
	/// If a live character exists for this unit, its status, skills and bonus stat UI are
	/// refreshed; otherwise only the unit's passive skills are rebuilt.
	/// </summary>
	private void SuccessSetStatPoint()
	{
		Character allyByUniqID = Singleton<CharacterContainer>.Instance.GetAllyByUniqID(this.pPlayerUnit.GetUniqID());
		if (allyByUniqID != null)
		{
			allyByUniqID.OnUpdateChaStatus();
			allyByUniqID.ResetCharAllSkill();
			UIRefreshManager.Instance.RefreshBonusStatUI(allyByUniqID);
		}
		else
		{
			this.pPlayerUnit.ResetCharPassiveSkill();
		}
		this.ShowStatUI(_changeTxtColor: false, _pointAni: false);
		this.RefreshNewIcon_stat();
		this.FinishSetStatPoint();
	}

	/// <summary>
	/// Ends the pending session: clears the flag and counts, hides the confirm and get groups, and
	/// resets text colors.
	/// </summary>
	private void FinishSetStatPoint()
	{
		this.pointSet = false;
		for (int i = 0; i < 3; i++)
		{
			this.tempUsePoint[i] = 0;
		}
		this.bts_confirm.gameObject.SetActive(value: false);
		this.bts_get.gameObject.SetActive(value: false);
		this.ResetAbilityTextColor();
	}

	private void ResetAbilityTextColor()
	{
		for (int i = 0; i < this.set_ability.childCount; i++)
		{
			this.set_ability.GetChild(i).GetChild(0).GetComponent<UILabel>()
				.color = Color.white;
		}
	}

	public void UIOn_Element()
	{
		Singleton<UI_Control>.Instance.UIOn_Element(this.pPlayerUnit.GetUniqID(), this.pPlayerUnit.m_AssetInfo.ID);
	}

	public void UIOn_Breed()
	{
		Singleton<UI_Control>.Instance.UIOn_CharSelect(2);
	}

	public void UIOn_FriendShip()
	{
		Singleton<UI_Control>.Instance.UIOn_Friendship(this.pPlayerUnit.GetUniqID());
	}

	public void UIOn_Coffin()
	{
		if (Singleton<VUserManager>.Instance.IsCamp())
		{
			Singleton<UI_Control>.Instance.UIOn_CharSelect(1);
		}
		else
		{
			CommonPopupManager.Instance.SimpleError("onlyCampFunction");
		}
	}

	/// <summary>
	/// The cost comes from the unit's mart slot. After confirmation, the gold check passes the cost
	/// as a negative amount. A full inventory starts slot expansion instead of the request. On
	/// response the unit moves to inventory type 0, friendship data is registered when present, the
	/// slot count goes up and is saved, and the get screen opens. Then the Respawn-tagged object
	/// removes the mart character and this UI closes.
	/// </summary>
	public void Persuade()
	{
		int slotIndex = 0;
		long uniqID = this.pPlayerUnit.GetUniqID();
		VMart_Slot1 martSlot = Singleton<VFieldManager>.Instance.GetMartSlot1();
		for (int i = 0; i < martSlot.m_itemList.Count; i++)
		{
			if (martSlot.m_itemList[i].m_Data.m_uSerial == uniqID)
			{
				slotIndex = i;
				break;
			}
		}
		int cost = this.pPlayerUnit.GetScoutCost(slotIndex);
		CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.YESNO, Localization.Get("confirm_persuade"), delegate
		{
			if (Singleton<VRewardManager>.Instance.IsValid(1, string.Empty, cost * -1, 1))
			{
				if (Singleton<VPlayerManager>.Instance.IsMaxInventory())
				{
					Singleton<VPlayerManager>.Instance.ExpendSlot();
				}
				else
				{
					CUserRewardPacket cUserRewardPacket = new CUserRewardPacket();
					cUserRewardPacket.reqType = 23;
					cUserRewardPacket.paramStr = uniqID.ToString();
					Singleton<VRewardManager>.Instance.SendRequest(cUserRewardPacket, delegate(NetPackage netPackage)
					{
						Singleton<VPlayerManager>.Instance.SetInvenChanage(this.pPlayerUnit, 0, _updateDatabase: true);
						ActionResult responseData = netPackage.GetResponseData();
						int num = responseData.Get<int>("ReqType");
						string json = responseData.Get<string>("RewardJson");
						CUserRewardPacket cUserRewardPacket2 = MathUtils.ParseJson<CUserRewardPacket>(json);
						VReward_CharacterInfo vReward_CharacterInfo = MathUtils.ParseJson<VReward_CharacterInfo>(cUserRewardPacket2.resultStr1);
						int aid = this.pPlayerUnit.m_AssetInfo.ID;
						if (vReward_CharacterInfo != null)
						{
							Singleton<VFriendshipManager>.Instance.RegitByAID(aid, vReward_CharacterInfo.Intimacy);
							Singleton<VFriendshipManager>.Instance.RegitMedalAID(aid, vReward_CharacterInfo.MedalCnt);
						}
						martSlot.m_itemList[slotIndex].m_Data.m_count++;
						Singleton<VFieldManager>.Instance.SaveData_Slot1();
						Singleton<UI_Control>.Instance.UIOn_GetCharacter();
						GameObject.FindWithTag("Respawn").SendMessage("DestroyMartCharacter", uniqID.ToString(), SendMessageOptions.DontRequireReceiver);
						Singleton<UI_Control>.Instance.CloseUI(eGUISetID.MemberInfo);
					}, null, 1);
				}
			}
		}, null, "icon_gold", cost.ToString());
	}

	/// <summary>
	/// Toggles the lock without saving; the save happens when leaving the unit, if the state
	/// differs from tempLock.
	/// </summary>
	public void OnClick_memberLock()
	{
		this.isLockMember = !this.isLockMember;
		this.pPlayerUnit.SetLockType((!this.isLockMember) ? 0 : 1, saveData: false);
		this.ShowBaseUI();
	}

	public void OnClick_MemberAssess()
	{
		Singleton<UI_Control>.Instance.UIOn_Assess(this.pPlayerUnit.m_AssetInfo.ID);
	}

	/// <summary>
	/// Units at level 1 or below cannot reset. Tab 0 resets stats and tab 1 resets skills, each
	/// priced from a character_Common row and paid in gems; tab 2 does nothing. The stat reset
	/// takes the server's point count and zeroes the three increases. The skill reset sets skill
	/// points from the server, sets every skill level to 1 and reapplies party skills.
	/// </summary>
	public void OnClick_Reset()
	{
		int cost = 100;
		if (this.pPlayerUnit.GetLevel() <= 1)
		{
			CommonPopupManager.Instance.SimpleError("error_resetStat");
			return;
		}
		switch (this.tabIndex)
		{
		case 0:
		{
			T_Character_Common t_Character_Common = Singleton<AssetManager>.Instance.character_Common.Find((T_Character_Common m) => m._strID == "STAT_POINT_INIT_COST");
			if (t_Character_Common == null)
			{
				return;
			}
			cost = (int)t_Character_Common._value;
			CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.YESNO, Localization.Get("confirm_resetStats"), delegate
			{
				if (Singleton<VRewardManager>.Instance.IsValid(2, string.Empty, cost * -1, 1))
				{
					CUserRewardPacket cUserRewardPacket = new CUserRewardPacket();
					cUserRewardPacket.reqType = 62;
					cUserRewardPacket.paramStr = this.pPlayerUnit.GetUniqID().ToString();
					Singleton<VRewardManager>.Instance.SendRequest(cUserRewardPacket, delegate(NetPackage netPackage)
					{
						ActionResult responseData = netPackage.GetResponseData();
						int num = responseData.Get<int>("ReqType");
						string json = responseData.Get<string>("RewardJson");
						CUserRewardPacket cUserRewardPacket2 = MathUtils.ParseJson<CUserRewardPacket>(json);
						int num2 = cUserRewardPacket2.resultStr1.ToInt();
						this.pPlayerUnit.m_Data.m_increasePoint = num2;
						this.pPlayerUnit.m_Data.m_increaseSTR = 0;
						this.pPlayerUnit.m_Data.m_increaseAGI = 0;
						this.pPlayerUnit.m_Data.m_increaseINT = 0;
						this.SetTabIndex(0);
						this.RefreashIncreasePointUI();
						this.RefreshNewIcon_stat();
						this.pPlayerUnit.ResetCharPassiveSkill();
						this.ShowStatUI(_changeTxtColor: false, _pointAni: true);
						CommonPopupManager.Instance.SimpleError("msg_InitStat");
					}, null, 1);
				}
			}, null, "icon_gem", cost.ToString());
			break;
		}
		case 1:
		{
			T_Character_Common t_Character_Common2 = Singleton<AssetManager>.Instance.character_Common.Find((T_Character_Common m) => m._strID == "SKILL_POINT_INIT_COST");
			if (t_Character_Common2 == null)
			{
				return;
			}
			cost = (int)t_Character_Common2._value;
			CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.YESNO, Localization.Get("confirm_resetSkill"), delegate
			{
				if (Singleton<VRewardManager>.Instance.IsValid(2, string.Empty, cost * -1, 1))
				{
					CUserRewardPacket cUserRewardPacket = new CUserRewardPacket();
					cUserRewardPacket.reqType = 63;
					cUserRewardPacket.paramStr = this.pPlayerUnit.GetUniqID().ToString();
					Singleton<VRewardManager>.Instance.SendRequest(cUserRewardPacket, delegate(NetPackage netPackage)
					{
						ActionResult responseData = netPackage.GetResponseData();
						int num = responseData.Get<int>("ReqType");
						string json = responseData.Get<string>("RewardJson");
						CUserRewardPacket cUserRewardPacket2 = MathUtils.ParseJson<CUserRewardPacket>(json);
						int num2 = cUserRewardPacket2.resultStr1.ToInt();
						this.pPlayerUnit.m_Data.m_skillPoint = num2;
						int count = this.pPlayerUnit.m_Data.m_skillLevelList.Count;
						for (int i = 0; i < count; i++)
						{
							this.pPlayerUnit.m_Data.m_skillLevelList[i] = 1;
						}
						this.SetTabIndex(1);
						this.pPlayerUnit.ResetCharPassiveSkill();
						this.RefreshNewIcon_skill();
						this.ApplyPartySkill();
						CommonPopupManager.Instance.SimpleError("msg_InitSkill");
					}, null, 1);
				}
			}, null, "icon_gem", cost.ToString());
			break;
		}
		}
	}

	public void ChangeSkin()
	{
		if (this.pPlayerUnit.m_Data.m_invenType == 0)
		{
			Singleton<UI_Control>.Instance.UIOn_SkinSetup(this.pPlayerUnit.GetUniqID());
		}
	}

	/// <summary>
	/// Clears the shared buff pack, then reapplies party skills for every occupied deck slot.
	/// </summary>
	private void ApplyPartySkill()
	{
		Singleton<CharacterContainer>.Instance.ResetBuffPack();
		VPlayerDeck deck = Singleton<VPlayerManager>.Instance.GetDeck();
		for (int i = 0; i < deck.GetMaxSlotCount(); i++)
		{
			VPlayerUnit player = deck.GetPlayer(i);
			if (player != null)
			{
				player.InitPartySkillUpdate();
			}
		}
	}
}
