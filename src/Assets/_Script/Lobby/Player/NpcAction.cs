/*
 * Drives a shop NPC. Awake finds the objects tagged "Player" and "ui", which must exist. SetNpc
 * stores the speech key prefix and, when an action is given, adds a floating button that follows
 * the NPC and a matching shortcut on the stage UI. It also finds the tile in front of the NPC and
 * removes nearby tiles. Pressing either the button or the shortcut sends the player to that tile,
 * and on arrival the shop action runs and the NPC speaks. Speech lines are picked at random from
 * numbered localization keys built on the stored prefix.
 */
using UnityEngine;
using System.Collections.Generic;

/*
 * @class NpcAction
 * @Version 1.0.0
 * @desc 상점 NPC 에 사용한다
 * */
public class NpcAction : MonoBehaviour {
	/// <summary>
	/// Only NPCs with this set react to EnterInside.
	/// </summary>
	public bool standInside;
	private UI_Stage script_ui = null;
	private Player script_player = null;
	private Transform myTransform = null;
	/// <summary>
	/// Set by the first line spoken, after which entering gives the reload greeting instead of the
	/// first greeting.
	/// </summary>
	private bool welcomeOn = false;
	private string speechKey = string.Empty;
	private Transform bt_follow = null;
	private System.Action npcAction = null;
	private Transform npcTileTrans = null;
	/**
	 * @brief Awake()
	 * @param none
	 * @retval none
	 * @desc 컴포넌트 호출 GameObject, UiStage Script
	 * */
	void Awake() {
		myTransform = transform;
		script_player = GameObject.FindWithTag ("Player").GetComponent<Player> ();
		script_ui = GameObject.FindWithTag ("ui").GetComponent<UI_Stage> ();
	}

	void Start() {
	}

	/**
	 * @brief Instantiate UI Button 생성
	 * @param { description: NPC 클릭 시 인벤토리 화면을 불러온다, strType:NPC 이름}
	 * @retval none
	 * @desc baseUI 안에 버튼을 생성하고, Event를 달아준다. follow target uptate
	 * */
	public void SetNpc(System.Action _action, string _strType, GameObject _bt) {
		speechKey = _strType;
		// With a null action, only the speech key is stored; no button, shortcut or tile setup
		// happens.
		if (_action != null) {
			npcAction = _action;

			Transform uiRoot = UIRefreshManager.Instance.GetRootUI();
			Transform baseUI = uiRoot.Find("baseUI");
			if (baseUI != null) {
				bt_follow = NGUITools.AddChild (baseUI.gameObject, _bt).transform;
			} else {
				bt_follow = NGUITools.AddChild (_bt).transform;
			}
			// The button prefab is expected to hold its UIButton on its first child and a sprite
			// on that child's first child; the sprite is set to the NPC's name.
			bt_follow.GetChild (0).GetChild (0).GetComponent<UISprite> ().spriteName = myTransform.name;
			EventDelegate.Add(bt_follow.GetChild(0).GetComponent<UIButton>().onClick, ButtonAction);

			// The shortcut is keyed by the NPC's name and runs the same ButtonAction as the
			// button.
			script_ui.SetMoveShortCut (myTransform.name, ButtonAction);

			bt_follow.GetComponent<UIFollowTarget> ().target = myTransform;
			bt_follow.gameObject.SetActive (true);


			//해당 영역을 제외한 바닥들 체크
			IntVector2 tileIndex = GameManager.Instance.GetTileIndexByVector3(myTransform.position + myTransform.forward, script_player.tileLayer.value);
			npcTileTrans = GameManager.Instance.GetTileTrans(tileIndex);
			if (npcTileTrans == null) {
				npcTileTrans = GameManager.Instance.GetTileTransByVector3 (myTransform.position + myTransform.forward, script_player.tileLayer.value);
			}

			//타일영역 체크 후 제거
			if (GetComponent<BoxCollider> () != null) {
				LayerMask mask = LayerMask.GetMask("map_obj");
				List<Vector3> list_check_tile = new List<Vector3>();
				list_check_tile.Add (myTransform.position);
				list_check_tile.Add (myTransform.position + Vector3.forward);
				list_check_tile.Add (myTransform.position - Vector3.forward);
				list_check_tile.Add (myTransform.position + Vector3.right);
				list_check_tile.Add (myTransform.position - Vector3.right);
				list_check_tile.Add (myTransform.position + Vector3.forward * 2);
				list_check_tile.Add (myTransform.position - Vector3.forward * 2);
				list_check_tile.Add (myTransform.position + Vector3.right * 2);
				list_check_tile.Add (myTransform.position - Vector3.right * 2);
				list_check_tile.Add (myTransform.position + Vector3.right + Vector3.forward);
				list_check_tile.Add (myTransform.position + Vector3.right - Vector3.forward);
				list_check_tile.Add (myTransform.position - Vector3.right + Vector3.forward);
				list_check_tile.Add (myTransform.position - Vector3.right - Vector3.forward);
				for (int i = 0; i < list_check_tile.Count; i++) {
					Vector3 rayOriginalPos = list_check_tile [i] + Vector3.up * 20f;
					Ray ray = new Ray (rayOriginalPos, -Vector3.up);
					RaycastHit hit;
					if (!Physics.Raycast (ray, out hit, 40f, mask)) {
						continue;
					}
					IntVector2 tileIndex_close = GameManager.Instance.GetTileIndexByVector3 (list_check_tile [i], script_player.tileLayer.value);
					// The tile in front is kept because ButtonAction walks the player to it.
					if (tileIndex_close != tileIndex) {
						GameManager.Instance.RemoveTile (tileIndex_close);
					}
				}
			}
		}
	}
	
	/**
	 * @brief Button Action
	 * @param none
	 * @retval none
	 * @desc 인벤토리 UI OnShow 한다.
	 * */
	void ButtonAction () {
		Debug.Log (npcTileTrans.name + "   " + npcTileTrans.position);
		if (npcAction != null) {
			// The offset from the tile to the NPC, flattened to the ground plane, goes to GotoTile
			// together with OpenUIAction as the arrival callback.
			Vector3 endPos = myTransform.position - npcTileTrans.position;
			endPos.y = 0;
			script_player.GotoTile (npcTileTrans, endPos, OpenUIAction);
		}
	}

	//결재창 돌아가는 곳
	void PurchaseAction() {
		NpcChat ("_EVENT_PURCHASE_");
	}

	/// <summary>
	/// The shop action runs first, then the player is given the purchase callback, then the NPC
	/// says its opening line.
	/// </summary>
	void OpenUIAction() {
		npcAction.Invoke ();
		script_player.SetNpcPurchaseAction (PurchaseAction);
		NpcChat ("_EVENT_OPEN_");
	}
	
	/// <summary>
	/// The button lives under the UI root rather than the NPC, so it has to be destroyed here.
	/// </summary>
	void OnDestroy () {
		if (bt_follow != null) {
			Destroy (bt_follow.gameObject);
		}
	}

	public void EnterInside(bool _on) {
		if (!standInside) {
			return;
		}
		if (_on) {
			if (!welcomeOn) {
				NpcChat ("_EVENT_ENTER_");
			} else {
				NpcChat ("_EVENT_RELOAD_");
			}
		} else {
			// Leaving the area hides the speech bubble.
			UI_Control.Instance.UIOff_SpeechSimple ();
		}
	}

	/// <summary>
	/// Passed to the speech bubble as its button callback.
	/// </summary>
	void ActionButtonOn() {
		bt_follow.gameObject.SetActive (true);
	}

	void NpcChat(string _key) {
		string key = speechKey + _key;
		int maxIndex = 1;
		// Probes key1 up to key11 and stops at the first missing one. For example, if key1 to key3
		// exist, maxIndex is 4 and Random.Range(1, 4) picks 1, 2 or 3. If key1 is missing,
		// Range(1, 1) returns 1. If all eleven exist, maxIndex stays 1, so key1 is always chosen.
		for (int i = 0; i < 11; i++) {
			int index = 1 + i;
			string keyValue = key + index;
			if (!Localization.Exists (keyValue)) {
				maxIndex = index;
				break;
			}
		}
		welcomeOn = true;
		string text = Localization.Get(key + Random.Range(1, maxIndex), true);
		UI_Control.Instance.UIOn_SpeechSimple(myTransform, myTransform.name, text, string.Empty, ActionButtonOn);
	}
}
