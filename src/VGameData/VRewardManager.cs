/*
 * Turns reward data from the game server into changes on the local player state, and gives the UI
 * the names, icons and widget settings for each reward kind. A reward is keyed by an integer type
 * from defRewardType plus an asset id string; the string-typed overloads convert the type with
 * defRewardType.GetType and then call the integer versions. Receive picks an inventory group and
 * checks the reward with IsValid (inventory room, asset existence, then per-currency limits). Only
 * a reward that passes goes to OnReceive, which applies it through the owning manager singletons.
 * The shared showUI field, set by SendRequest or SetShowUI, decides whether OnReceive shows the
 * obtained-item popup at once, after a delay, or not at all, and isDirty is raised on every
 * OnReceive call.
 */
namespace VGameData
{
	using System.Collections.Generic;
	using UnityEngine;

	using GameAsset;
	using HFramework;
	using HFramework.Net;
	using VNetwork;

	/// <summary>
	/// Held as one shared instance through Singleton, so showUI and isDirty are seen by every
	/// caller; the static helpers need no instance at all.
	/// </summary>
	public class VRewardManager : Singleton<VRewardManager>
	{
		/// <summary>
		/// Read-only view of isDirty; OnReceive sets it to true on every call, and only SetDirty
		/// can clear it again.
		/// </summary>
		public bool IsDirty {
			get { return this.isDirty; }
		}
		/// <summary>
		/// Write-only property: assigning false is the only way to clear the flag from outside, and
		/// assigning true marks it dirty without any reward.
		/// </summary>
		public bool SetDirty {
			set {
				this.isDirty = value;
			}
		}

		int rewardUiIndex = 0;

		/// <summary>
		/// Starts true, so IsDirty reports a change before any reward has been received.
		/// </summary>
		bool isDirty = true;
		/// <summary>
		/// Popup mode read by OnReceive: 1 shows the obtained-item popup at once, 2 shows it
		/// delayed and then falls back to 1, and any other value shows nothing and stays until
		/// changed.
		/// </summary>
		int showUI = 1;
		
		/// <summary>
		/// Returns a list with at most one reward; when the type string maps to 0 the error is
		/// logged and an empty list is returned rather than null, so callers can test Count.
		/// </summary>
		public static List<VRewardItem> CreateItem(string _strType, string _strID, int _value)
		{
			List<VRewardItem> itemList = new List<VRewardItem>();

			int rewardType = defRewardType.GetType(_strType);
			if (rewardType == 0) {
				Debug.LogError("RewardItem is Zero!!! _strType=" + _strType + ", _strID=" + _strID + ", _value=" + _value.ToString());
				return itemList;
			}

			// The asset id is stored as the integer from ToInt, not as the original string.
			VRewardItem rewardItem = new VRewardItem(rewardType, _strID.ToInt(), _value);
			itemList.Add(rewardItem);
			return itemList;
		}

		/// <summary>
		/// Unwraps CreateItem; an unknown type yields a default-constructed VRewardItem instead of
		/// null, so the caller always gets an object and must check its contents.
		/// </summary>
		public static VRewardItem GetItem(string _strType, string _strID, int _value)
		{
			List<VRewardItem> itemList = CreateItem(_strType, _strID, _value);
			if (itemList.Count > 0)
				return itemList[0];

			return new VRewardItem();
		}
		
		/// <summary>
		/// Resolves the type string with defRewardType.GetType and defers to the integer version.
		/// </summary>
		public static bool IsValid_Asset(string _strType, string _assetID)
		{
			int rewardType = defRewardType.GetType(_strType);
			return VRewardManager.IsValid_Asset(rewardType, _assetID);
		}

		/// <summary>
		/// Checks that the asset a reward names exists in local data, returning false for types not
		/// listed. Currencies and plain character types pass without a lookup; string-id kinds must
		/// resolve to a non-zero id in their manager, the _INFO kinds must exist in the
		/// AssetManager table under the numeric id, and box kinds must list at least one entry with
		/// every member present.
		/// </summary>
		public static bool IsValid_Asset(int _rewardType, string _assetID)
		{
			bool bRet = true;
			
			switch (_rewardType) {
				case defRewardType.GOLD :
				case defRewardType.GOLD2 :
				case defRewardType.GEM :
				case defRewardType.SOUL_CRISTAL :
				case defRewardType.STAGE_CUBE :
				case defRewardType.VAMP_COIN :
				case defRewardType.PVP_TICKET : {
					bRet = true;
				} break;

				// No lookup here: bRet is still true from its initial value, so these character
				// types always pass.
				case defRewardType.ADD_CHARACTER : 
				case defRewardType.ADD_CHARACTER_EQUIP_1 :
				case defRewardType.ADD_CHARACTER_EQUIP_2 : 
				case defRewardType.ADD_CHARACTER_EQUIP_3 : 
				case defRewardType.ADD_CHARACTER_EQUIP_4 :
					break;

				case defRewardType.ADD_ITEM : {
					// A resolved id of 0 is treated as not found.
					bRet = VItemManager.Instance.FindAssetID(_assetID) != 0 ? true : false;
				} break;

				case defRewardType.ADD_ITEM_INFO : {
					bRet = Singleton<AssetManager>.Instance.item_Info.isExist(_assetID.ToInt());
				} break;

				case defRewardType.ADD_MATERIAL : {
					bRet = VMaterialManager.Instance.FindAssetID(_assetID) != 0 ? true : false;
				} break;

				case defRewardType.ADD_MATERIAL_INFO : {
					bRet = Singleton<AssetManager>.Instance.item_Material_Info.isExist(_assetID.ToInt());
				} break;

				case defRewardType.ADD_EQUIP : {
					bRet = VEquipManager.Instance.FindAssetID(_assetID) != 0 ? true : false;
				} break;

				case defRewardType.ADD_EQUIP_INFO : {
					bRet = Singleton<AssetManager>.Instance.item_Equip_Info.isExist(_assetID.ToInt());
				} break;

				// An empty box list fails at once; otherwise the loop keeps going after a miss so
				// every missing member is logged, and any single miss makes the result false.
				case defRewardType.ADD_CHARACTER_BOX :
				case defRewardType.ADD_CHARACTER_SOUL_BOX : {
					List<T_Character_Box> itemBoxList = VPlayerManager.Instance.FindBoxItemList(_assetID);
					if (itemBoxList.Count <= 0)
						return false;

					for (int i = 0; i < itemBoxList.Count; i++) {
						if (Singleton<AssetManager>.Instance.character_Info.isExist(itemBoxList[i]._Character_ID) == false) {
							bRet = false;
							Debug.LogError("Character asset find not data! boxID=" + itemBoxList[i].ID.ToString() + ", Character assetID=" + itemBoxList[i]._Character_ID.ToString());
						}
					}
				} break;

				// Same rule as the character boxes, checked against the item table.
				case defRewardType.ADD_ITEM_BOX : {
					List<T_Item_Box> itemBoxList = VItemManager.Instance.FindBoxItemList(_assetID);
					if (itemBoxList.Count <= 0)
						return false;

					for (int i = 0; i < itemBoxList.Count; i++) {
						if (Singleton<AssetManager>.Instance.item_Info.isExist(itemBoxList[i]._item_ID) == false) {
							bRet = false;
							Debug.LogError("Item asset find not data! boxID=" + itemBoxList[i].ID.ToString() + ", Item assetID=" + itemBoxList[i]._item_ID.ToString());
						}
					}
				} break;

				case defRewardType.ADD_EQUIP_BOX : {
					List<T_Item_Equip_Box> itemBoxList = VEquipManager.Instance.FindBoxItemList(_assetID);
					if (itemBoxList.Count <= 0)
						return false;

					for (int i = 0; i < itemBoxList.Count; i++) {
						if (Singleton<AssetManager>.Instance.item_Equip_Info.isExist(itemBoxList[i]._equip_ID) == false) {
							bRet = false;
							Debug.LogError("Equip asset find not data! boxID=" + itemBoxList[i].ID.ToString() + ", Equip assetID=" + itemBoxList[i]._equip_ID.ToString());
						}
					}
				} break;

				case defRewardType.ADD_MATERIAL_BOX : {
					List<T_Item_Material_Box> itemBoxList = VMaterialManager.Instance.FindBoxItemList(_assetID);
					if (itemBoxList.Count <= 0)
						return false;

					for (int i = 0; i < itemBoxList.Count; i++) {
						if (Singleton<AssetManager>.Instance.item_Material_Info.isExist(itemBoxList[i]._item_ID) == false) {
							bRet = false;
							Debug.LogError("Material asset find not data! boxID=" + itemBoxList[i].ID.ToString() + ", Equip assetID=" + itemBoxList[i]._item_ID.ToString());
						}
					}
				} break;

				// Bonus rewards name no asset, so they pass with bRet still true.
				case defRewardType.BONUS_HP :
				case defRewardType.BONUS_MP :
				case defRewardType.BONUS_Exp :
				case defRewardType.BONUS_TorchLight : {
					// 보상 리스트 변경 없음
				} break;

				case defRewardType.CHANGE_SKIN : {
					bRet = Singleton<VMSkin>.Instance.IsExistAsset(_assetID);
				} break;

				case defRewardType.CHANGE_SKIN_INFO_ID : {
					bRet = Singleton<AssetManager>.Instance.character_skin.isExist(_assetID.ToInt());
				} break;
				
				// Any type not matched above is rejected.
				default : return false;
			}

			return bRet;
		}

		/// <summary>
		/// Picks the inventory group passed on to the capacity checks: character types map to 0,
		/// item, material and equipment types map to 1, and a type matching none of the four checks
		/// also stays 0. For example, an item type yields 1, which Receive hands to IsValid and
		/// from there to IsMaxInventory.
		/// </summary>
		public static int GetDefaultInvenType(int _rewardType)
		{
			int invenType = 0;

			if (defRewardType.IsCharacterType(_rewardType)) {
				invenType = 0;
			} else if (defRewardType.IsItemType(_rewardType)) {
				invenType = 1;
			} else if (defRewardType.IsMaterialType(_rewardType)) {
				invenType = 1;
			} else if (defRewardType.IsEquipType(_rewardType)) {
				invenType = 1;
			}

			return invenType;
		}
		
		/// <summary>
		/// Capacity check for receiving one more of a reward. Currencies and materials always pass,
		/// a character needs a free unit slot, an item needs room in its group, a full equipment
		/// group fails, and any other type passes.
		/// </summary>
		public bool IsValid_Inven(int _rewardType, int _invenType)
		{
			switch (_rewardType) {
				case defRewardType.GOLD :
				case defRewardType.GOLD2 :
				case defRewardType.GEM :
				case defRewardType.SOUL_CRISTAL :
				case defRewardType.STAGE_CUBE :
				case defRewardType.VAMP_COIN :
				case defRewardType.PVP_TICKET : {
					return true;
				}
				
				default: {
					if (defRewardType.IsCharacterType(_rewardType)) {
						// Without a free slot the max-slot error is shown here, and Receive then
						// shows its own full-inventory popup as well.
						if (VPlayerManager.Instance.IsEmptyUnitSlot() == false) {
							CommonPopupManager.Instance.SimpleError("error_maxCharacterSlot2");
							return false;
						}
					} else if (defRewardType.IsItemType(_rewardType)) {
						if (VItemManager.Instance.IsMaxInventory(_invenType)) {
							CommonPopupManager.Instance.SimpleError("error_invenFull");
							return false;
						}
					} else {
						if (defRewardType.IsMaterialType(_rewardType))
							return true;

						// Equipment fails only when its inventory group is full, and shows no
						// popup of its own here.
						if (defRewardType.IsEquipType(_rewardType) && VEquipManager.Instance.IsMaxInventory(_invenType))
							return false;
					}
				} break;
			}

			return true;
		}

		/// <summary>
		/// 보상
		/// </summary>
		public bool SendRequest(CUserRewardPacket _rewardPacket, System.Action<NetPackage> _successCB = null, System.Action<NetPackage> _failCB = null, int _showUI = 1)
		{
			// Stores the popup mode before sending, so it applies to rewards applied after this
			// request until it is changed again.
			showUI = _showUI;

			ActionParam param = new ActionParam();
			// The request carries the request type and the whole reward packet serialized as JSON
			// under RewardJson.
			param["ReqType"] = _rewardPacket.reqType;

			string strJson = _rewardPacket.ToJson();
			param["RewardJson"] = strJson;
			// Sends over TCP with VRecvUser.RecvRequestReward as the response handler plus the
			// caller's callbacks; the method returns true whatever the send does.
			SendAction.SendTcp(1400, param, true, VRecvUser.RecvRequestReward, _successCB, _failCB);
			return true;
		}

		public int Receive(CRewardData rewardData)
		{
			// The second result string is passed as empty; only the skin branches of OnReceive
			// read it.
			return Receive(rewardData.rewardType, rewardData.assetID, rewardData.value, rewardData.itemId, rewardData.resultStr, string.Empty);
		}

		public int Receive(string _strType, string _assetID, int _value, long _uniqID, string _resultStr)
		{
			// String-typed entry point; converts the type and also passes an empty second result
			// string.
			int nType = defRewardType.GetType(_strType);
			return Receive(nType, _assetID, _value, _uniqID, _resultStr, string.Empty);
		}
		
		public int Receive(int _rewardType, string _assetID, int _value, long _uniqID, string _resultStr, string _resultStr1)
		{
			// Main receive path: a type of 0 returns 0 with nothing changed. Otherwise the default
			// inventory group is chosen, the reward is checked, and only a passing reward is
			// applied; the return value is the amount OnReceive reports.
			if (_rewardType == 0)
				return 0;

			int invenType = GetDefaultInvenType(_rewardType);
			// Any failed check, whether room, a missing asset or a currency limit, shows the same
			// full-inventory popup and returns 0, so OnReceive never runs and isDirty is left as
			// it was.
			if (IsValid(_rewardType, _assetID, _value, invenType) == false)
			{
				Debug.Log(string.Format("Receive Error! type={0}, _assetID={1}, _value={2}", defRewardType.GetStrType(_rewardType), _assetID, _value));
				CommonPopupManager.Instance.SimpleError("error_invenFull");
				return 0;
			}
			
			int ret = OnReceive(_rewardType, _assetID, _value, _uniqID, _resultStr, _resultStr1);
			return ret;

		}

		/// <summary>
		/// Runs three checks in order and stops at the first failure: inventory room, asset
		/// existence, then a per-type amount limit. The room check is skipped when _value is 0 or
		/// less, so a removal is never blocked by a full inventory. For example, ADD_ITEM with
		/// value 3 checks room in group _invenType, then that the string id resolves, then
		/// IsValidAddItem for 3 of that item.
		/// </summary>
		public bool IsValid(int _rewardType, string _assetID, int _value, int _invenType = 1)
		{
			if (_value > 0 && IsValid_Inven(_rewardType, _invenType) == false)
			{
				Debug.Log(string.Format("Receive Error! IsValid_Inven! type={0}, _assetID={1}, _value={2}", defRewardType.GetStrType(_rewardType), _assetID, _value));
				return false;
			}

			if (IsValid_Asset(_rewardType, _assetID) == false)
			{
				Debug.Log(string.Format("Receive Error! IsValid_Asset! type={0}, _assetID={1}, _value={2}", defRewardType.GetStrType(_rewardType), _assetID, _value));
				return false;
			}
			
			// Only currencies, items and materials have amount limits here; STAGE_CUBE, bonus,
			// character, equipment, box and skin types fall through to true.
			switch (_rewardType) {
				case defRewardType.GOLD:
				case defRewardType.GOLD2: {
					return VUserManager.Instance.IsValidGold(_value);
				}

				case defRewardType.GEM: {
					return VUserManager.Instance.IsValidGem(_value);
				}

				case defRewardType.STAGE_CUBE:
					break;

				case defRewardType.SOUL_CRISTAL: {
					return VUserManager.Instance.IsValidCrystal(_value);
				}
	
				case defRewardType.VAMP_COIN: {
					return VPvPManager.Instance.IsValidVampCoin(_value);
				}

				case defRewardType.PVP_TICKET: {
					return VPvPManager.Instance.IsValidPvPTicket(_value);
				}
					
				case defRewardType.ADD_ITEM : {
					int iItemID = VItemManager.Instance.FindAssetID(_assetID);
					return VItemManager.Instance.IsValidAddItem(_invenType, iItemID, _value);
				}

				case defRewardType.ADD_ITEM_INFO : {
					int itemId = _assetID.ToInt();
					return VItemManager.Instance.IsValidAddItem(_invenType, itemId, _value);
				}

				case defRewardType.ADD_MATERIAL : {
					int itemID = VMaterialManager.Instance.FindAssetID(_assetID);
					return VMaterialManager.Instance.IsValidAddItem(_invenType, itemID, _value);
				}

				case defRewardType.ADD_MATERIAL_INFO : {
					int itemId = _assetID.ToInt();
					return VMaterialManager.Instance.IsValidAddItem(_invenType, itemId, _value);
				}

				case defRewardType.BONUS_HP:
				case defRewardType.BONUS_MP:
				case defRewardType.BONUS_Exp:
				case defRewardType.BONUS_TorchLight:
					break;
			}

			return true;
		}

		/// <summary>
		/// Sets the popup mode without sending a request; mode 2 lasts until one popup is shown,
		/// any other value lasts until changed.
		/// </summary>
		public void SetShowUI(int _showUI)
		{
			showUI = _showUI;
		}

		/// <summary>
		/// Applies one validated reward through the owning manager and returns the amount to
		/// report: the value for currencies, items and materials, 1 for an added character or
		/// equipment piece, -1 for a deleted equipment piece, and 0 for removals, failures, bonuses
		/// and skins. Currency balances are set to the number parsed from _resultStr rather than
		/// increased by _value; _value only feeds the return value and popup.
		/// </summary>
		public int OnReceive(int _rewardType, string _assetID, int _value, long _uniqID, string _resultStr, string _resultStr1)
		{
			Debug.Log(string.Format("[OnReceive] rewardType : {0}   uniqID : {1}   _resultStr : {2}   _value : {3}", _rewardType, _uniqID, _resultStr, _value));
			int successValue = 0;

			// Raised on every call, before the type is matched, so even an unmatched type marks
			// the manager dirty.
			if (isDirty == false)
				isDirty = true;

			switch (_rewardType) {
				case defRewardType.GOLD:
				case defRewardType.GOLD2: {
					successValue = _value;
					Singleton<VUserManager>.Instance.SetGold(_resultStr.ToInt());
				} break;

				case defRewardType.GEM: {
					successValue = _value;
					Singleton<VUserManager>.Instance.SetGem(_resultStr.ToInt());
				} break;

				case defRewardType.SOUL_CRISTAL: {
					successValue = _value;
					// Crystal is the one currency whose result string is handed over unparsed.
					Singleton<VUserManager>.Instance.SetCrystal(_resultStr, true);
				} break;

				case defRewardType.STAGE_CUBE: {
					successValue = _value;
					// Cube counts are kept per asset id: the id picks which cube and the result
					// string gives its count.
					Singleton<VFieldRewardManager>.Instance.SetCubeCount(_assetID.ToInt(), _resultStr.ToInt());
				} break;

				case defRewardType.VAMP_COIN: {
					successValue = _value;
					Singleton<VPvPManager>.Instance.SetVampCoin(_resultStr.ToInt());
				} break;

				case defRewardType.PVP_TICKET: {
					successValue = _value;
					// The ticket result is JSON parsed into a VPacketPvpTicket rather than a plain
					// number.
					Singleton<VPvPManager>.Instance.UpdateTicketInfo(_resultStr.ParseJson<VPacketPvpTicket>());
				} break;

				// A positive value adds a unit built from _resultStr, and the last AddNewUnit
				// argument is the only thing that differs from the four ADD_CHARACTER_EQUIP cases
				// (1 here, 2 to 5 there). A value of 0 or less removes the unit with _uniqID,
				// refreshes the deck, and reports 0.
				case defRewardType.ADD_CHARACTER: {
					if (_value > 0) {
						VPlayerUnit playerUnit = Singleton<VPlayerManager>.Instance.AddNewUnit(_resultStr, _assetID.ToInt(), 0, 1);
						if (playerUnit != null)
							successValue = 1;
						else
							successValue = 0;
							
					} else {
						Singleton<VPlayerManager>.Instance.RemoveUnit(_uniqID, false);
						Singleton<VPlayerManager>.Instance.GetDeck().Refresh();
						successValue = 0;
					}
				} break;

				// Same as ADD_CHARACTER but with 2 as the last AddNewUnit argument.
				case defRewardType.ADD_CHARACTER_EQUIP_1: {
					if (_value > 0) {
						VPlayerUnit playerUnit = Singleton<VPlayerManager>.Instance.AddNewUnit(_resultStr, _assetID.ToInt(), 0, 2);
						if (playerUnit != null)
							successValue = 1;
						else
							successValue = 0;
							
					} else {
						Singleton<VPlayerManager>.Instance.RemoveUnit(_uniqID, false);
						Singleton<VPlayerManager>.Instance.GetDeck().Refresh();
						successValue = 0;
					}
				} break;

				case defRewardType.ADD_CHARACTER_EQUIP_2: {
					if (_value > 0) {
						VPlayerUnit playerUnit = Singleton<VPlayerManager>.Instance.AddNewUnit(_resultStr, _assetID.ToInt(), 0, 3);
						if (playerUnit != null)
							successValue = 1;
						else
							successValue = 0;
					} else {
						Singleton<VPlayerManager>.Instance.RemoveUnit(_uniqID, false);
						Singleton<VPlayerManager>.Instance.GetDeck().Refresh();
						successValue = 0;
					}
				} break;

				case defRewardType.ADD_CHARACTER_EQUIP_3: {
					if (_value > 0) {
						VPlayerUnit playerUnit = Singleton<VPlayerManager>.Instance.AddNewUnit(_resultStr, _assetID.ToInt(), 0, 4);
						if (playerUnit != null)
							successValue = 1;
						else
							successValue = 0;
							
					} else {
						Singleton<VPlayerManager>.Instance.RemoveUnit(_uniqID, false);
						Singleton<VPlayerManager>.Instance.GetDeck().Refresh();
						successValue = 0;
					}
				} break;

				case defRewardType.ADD_CHARACTER_EQUIP_4: {
					if (_value > 0) {
						VPlayerUnit playerUnit = Singleton<VPlayerManager>.Instance.AddNewUnit(_resultStr, _assetID.ToInt(), 0, 5);
						if (playerUnit != null)
							successValue = 1;
						else
							successValue = 0;
							
					} else {
						Singleton<VPlayerManager>.Instance.RemoveUnit(_uniqID, false);
						Singleton<VPlayerManager>.Instance.GetDeck().Refresh();
						successValue = 0;
					}
				} break;

				case defRewardType.ADD_ITEM : {
					successValue = _value;
					// The item count is set from the number in _resultStr; this string-id variant
					// passes _assetID as is, the _INFO variant below passes it as an integer.
					Singleton<VItemManager>.Instance.AddNewItem(_uniqID, _assetID, _resultStr.ToInt());
				} break;

				case defRewardType.ADD_ITEM_INFO : {
					successValue = _value;
					Singleton<VItemManager>.Instance.AddNewItem(_uniqID, _assetID.ToInt(), _resultStr.ToInt());
				} break;

				case defRewardType.ADD_MATERIAL : {
					successValue = _value;
					Singleton<VMaterialManager>.Instance.AddNewItem(_uniqID, _assetID, _resultStr.ToInt());
					// Tips 쪽에서 재료 갯수 업데이트
					if (_assetID == "BAT_SCROLL") {
						UIRefreshManager.Instance.RefreshItemCount_AutoBat();
					}
				} break;

				case defRewardType.ADD_MATERIAL_INFO : {
					successValue = _value;
					Singleton<VMaterialManager>.Instance.AddNewItem(_uniqID, _assetID.ToInt(), _resultStr.ToInt());
					// Tips 쪽에서 재료 갯수 업데이트
					if (_assetID == "220097") {
						UIRefreshManager.Instance.RefreshItemCount_AutoBat();
					}
				} break;

				case defRewardType.ADD_EQUIP : {
					// Equipment is resolved to its numeric id before the branch; a positive value
					// adds a piece, and a unique id of 0 from AddNewItem counts as failure, while
					// 0 or less deletes the piece with _uniqID and reports -1.
					int iEquipID = VEquipManager.Instance.FindAssetID(_assetID);
					if (_value > 0) {
						long addItemUniqID = Singleton<VEquipManager>.Instance.AddNewItem(_resultStr, 1, iEquipID, _value);
						if (addItemUniqID == 0) {
							// Returns straight away, skipping the popup step; isDirty has already
							// been raised.
							return successValue = 0;
						}
						successValue = 1;
					} else {
						if (Singleton<VEquipManager>.Instance.DelItem(_uniqID) == false) {
							return successValue = 0;
						}
						successValue = -1;
					}
				} break;

				case defRewardType.ADD_EQUIP_INFO : {
					if (_value > 0) {
						long addItemUniqID = Singleton<VEquipManager>.Instance.AddNewItem(_resultStr, 1, _assetID.ToInt(), _value);
						if (addItemUniqID == 0) {
							return successValue = 0;
						}
						successValue = 1;
					} else {
						if (Singleton<VEquipManager>.Instance.DelItem(_uniqID) == false) {
							return successValue = 0;
						}
						successValue = -1;
					}
				} break;

				// Bonuses leave successValue at 0, so no obtained-item popup is shown for them; HP
				// and MP pass _value to the recovery call.
				case defRewardType.BONUS_HP: {
					Singleton<CharacterContainer>.Instance.Recovery_hpRateAll(_value);
				} break;

				case defRewardType.BONUS_MP: {
					Singleton<CharacterContainer>.Instance.Recovery_mpRateAll(_value);
				} break;

				case defRewardType.BONUS_TorchLight: {
					// The torch light level comes from _resultStr, and its UI is refreshed at
					// once.
					Singleton<VFieldManager>.Instance.SetTorchLight(_resultStr.ToInt());
					UIRefreshManager.Instance.RefreshTorchLight(true);
				} break;

				case defRewardType.BONUS_Exp: {
					// A null or empty result string, or JSON that parses to null, changes nothing.
					// Each entry names a unit by uID; entries for units not found locally are
					// skipped, and the rest get level, exp, skill point and increase point written
					// as given, not added.
					if (string.IsNullOrEmpty(_resultStr) == false) {
						List<VPacketPlayerExp> expList = null;
						expList = _resultStr.ParseJson<List<VPacketPlayerExp>>();

						if (expList != null) {
							int expCount = expList.Count;
							for(int i = 0; i < expCount; ++i) {
								VPlayerUnit playerUnit = Singleton<VPlayerManager>.Instance.FindUniqID(expList[i].uID);
								if (playerUnit == null)
									continue;

								int level = expList[i].Level;
								int exp = expList[i].Exp;
								int skillPoint = expList[i].SkillPoint;
								int increasePoint = expList[i].IncreasePoint;
								playerUnit.SetExpStat(level, exp, skillPoint, increasePoint);
							}
						}
					}
				} break;

				case defRewardType.CHANGE_SKIN :
				case defRewardType.CHANGE_SKIN_INFO_ID : {
					// The skin is recorded first; then the skin row gives the linked character
					// string id, which gives the character row and from it the owned unit. Only
					// when the player owns that character is the mailbox marked dirty and closed
					// and the member info for that unit opened. The result stays 0, so no
					// obtained-item popup follows.
					Singleton<VMSkin>.Instance.AddSkin(_assetID, _uniqID, _resultStr, _resultStr1);
					
					T_Character_Skin_Info skinInfo = Singleton<AssetManager>.Instance.character_skin.Find(m => m.ID == _assetID.ToInt());
					T_Character_Info staticInfo = Singleton<AssetManager>.Instance.character_Info.Find(m => m._strID == skinInfo._link_character_strID);
					VPlayerUnit playerUnit = Singleton<VPlayerManager>.Instance.FindID(staticInfo.ID);
					if (playerUnit != null) {
						Singleton<UI_Control>.Instance.GetScriptObj(eGUISetID.MailBox).GetComponent<UI_MailBox>().SetDirty();
						Singleton<UI_Control>.Instance.CloseUI(eGUISetID.MailBox, false);
						Singleton<UI_Control>.Instance.UIOn_MemberInfo(playerUnit.GetUniqID());
					}
				}break;

				// Unknown types return 0 here, after isDirty was already raised and without a
				// popup.
				default : return 0;
			}

			// Only a positive result shows a popup. Example: with showUI 2, a first reward of 100
			// gold shows the delayed popup and resets showUI to 1, so a second reward right after
			// shows at once; with showUI 0 neither shows.
			if (successValue > 0) {
				if (showUI == 1) {
					UIRefreshManager.Instance.ShowGetItem(_rewardType, _assetID, successValue);
				} else if (showUI == 2) {
					UIRefreshManager.Instance.ShowGetItem_Delay(_rewardType, _assetID, successValue);
					showUI = 1;
				}
			}

			return successValue;
		}

		/// <summary>
		/// Does nothing on a scene change, so showUI and isDirty carry over into the next scene.
		/// </summary>
		public void OnMoveScene(eSceneType _sceneName)
		{
		}

		public string GetName(string _rewardType, string _assetStrID)
		{
			// Converts the type string and reuses the integer version.
			return GetName(defRewardType.GetType(_rewardType), _assetStrID);
		}

		/// <summary>
		/// Returns the localized display name, or an empty string for unmatched types and for ids
		/// not found. _INFO kinds look up the table row by numeric id, the plain kinds by its
		/// string id field; either way the key is the row's numeric ID plus "_name", so an item row
		/// with ID 1001 is looked up as "1001_name". Character kinds skip the table and build the
		/// key straight from _assetID.
		/// </summary>
		public string GetName(int _eType, string _assetID)
		{
			string strRes = string.Empty;

			switch (_eType) {
				case defRewardType.GOLD:
				case defRewardType.GOLD2: {
					strRes = Localization.Get("Gold");
				} break;

				case defRewardType.GEM:{
					strRes = Localization.Get("Gem");
				} break;

				case defRewardType.STAGE_CUBE: {
					strRes = Localization.Get("cube_name");
				} break;

				case defRewardType.SOUL_CRISTAL: {
					strRes = Localization.Get("soulCristal");
				} break;

				case defRewardType.ADD_ITEM_INFO: {
					T_Item_Info itemInfo  = Singleton<AssetManager>.Instance.item_Info.FindID(_assetID.ToInt());
					if (itemInfo != null) {
						string strID = itemInfo.ID + "_name";
						strRes = Localization.Get(strID);
					}
				} break;

				case defRewardType.ADD_ITEM: {
					T_Item_Info itemInfo  = Singleton<AssetManager>.Instance.item_Info.Find(m => m._str_ID == _assetID);
					if (itemInfo != null) {
						string strID = itemInfo.ID + "_name";
						strRes = Localization.Get(strID);
					}
				} break;

				case defRewardType.ADD_MATERIAL_INFO: {
					T_Item_Material_Info materialInfo  = Singleton<AssetManager>.Instance.item_Material_Info.FindID(_assetID.ToInt());
					if (materialInfo != null) {
						string strID = materialInfo.ID + "_name";
						strRes = Localization.Get(strID);
					}
				} break;

				case defRewardType.ADD_MATERIAL: {
					T_Item_Material_Info materialInfo  = Singleton<AssetManager>.Instance.item_Material_Info.Find(m => m._str_ID == _assetID);
					if (materialInfo != null) {
						string strID = materialInfo.ID + "_name";
						strRes = Localization.Get(strID);
					}
				} break;

				case defRewardType.ADD_EQUIP_INFO: {
					T_Item_Equip_Info equipInfo  = Singleton<AssetManager>.Instance.item_Equip_Info.FindID(_assetID.ToInt());
					if (equipInfo != null) {
						string strID = equipInfo.ID + "_name";
						strRes = Localization.Get(strID);
					}
				} break;

				case defRewardType.ADD_EQUIP: {
					T_Item_Equip_Info equipInfo  = Singleton<AssetManager>.Instance.item_Equip_Info.Find(m => m._strID == _assetID);
					if (equipInfo != null) {
						string strID = equipInfo.ID + "_name";
						strRes = Localization.Get(strID);
					}
				} break;

				case defRewardType.ADD_CHARACTER:
				case defRewardType.ADD_CHARACTER_EQUIP_1:
				case defRewardType.ADD_CHARACTER_EQUIP_2:
				case defRewardType.ADD_CHARACTER_EQUIP_3:
				case defRewardType.ADD_CHARACTER_EQUIP_4: {
					strRes = Localization.Get(_assetID + "_name");
				} break;
			}

			return strRes;
		}

		/// <summary>
		/// The default empty asset id is enough for currencies, whose icons are fixed names.
		/// </summary>
		public string GetIconName(string _rewardType, string _assetStrID = "")
		{
			return GetIconName(defRewardType.GetType(_rewardType), _assetStrID);
		}

		/// <summary>
		/// Returns the sprite name for a reward, or empty for unmatched types and for ids not
		/// found. Currencies map to fixed sprite names; table-backed kinds return the row's
		/// _res_name.
		/// </summary>
		public string GetIconName(int _eType, string _assetID)
		{
			string strRes = string.Empty;

			switch (_eType) {
				case defRewardType.GOLD:
				case defRewardType.GOLD2: {
					strRes = "icon_gold";
				} break;

				case defRewardType.GEM:{
					strRes = "icon_gem";
				} break;

				case defRewardType.STAGE_CUBE: {
					strRes = "icon_stagecube";
				} break;

				case defRewardType.VAMP_COIN: {
					strRes = "icon_battlecoin";
				} break;

				case 8: {
					strRes = "icon_watch";
				} break;

				case defRewardType.SOUL_CRISTAL: {
					strRes = "icon_crystal";
				} break;

				case defRewardType.ADD_CHARACTER:
				case defRewardType.ADD_CHARACTER_EQUIP_1:
				case defRewardType.ADD_CHARACTER_EQUIP_2:
				case defRewardType.ADD_CHARACTER_EQUIP_3:
				case defRewardType.ADD_CHARACTER_EQUIP_4: {
					// Characters prefer the sprite of their active skin when skins are enabled for
					// them; if skins are off or that gives an empty name, the base character
					// resource name is used.
					T_Character_Info staticInfo = Singleton<AssetManager>.Instance.character_Info.FindID(_assetID.ToInt());
					if (staticInfo != null) {
						strRes = string.Empty;
						if (Singleton<VMSkin>.Instance.IsEnableSkin(staticInfo.ID))
							strRes = Singleton<VMSkin>.Instance.GetUsedSkinRes(staticInfo._strID);

						if (strRes.IsEmpty())
							strRes = staticInfo._res_name;
					}
				} break;

				case defRewardType.ADD_ITEM_INFO: {
					T_Item_Info itemInfo  = Singleton<AssetManager>.Instance.item_Info.FindID(_assetID.ToInt());
					if (itemInfo != null) {
						strRes = itemInfo._res_name;
					}
				} break;

				case defRewardType.ADD_ITEM: {
					T_Item_Info itemInfo  = Singleton<AssetManager>.Instance.item_Info.Find(m => m._str_ID == _assetID);
					if (itemInfo != null) {
						strRes = itemInfo._res_name;
					}
				} break;

				case defRewardType.ADD_MATERIAL_INFO: {
					T_Item_Material_Info materialInfo  = Singleton<AssetManager>.Instance.item_Material_Info.FindID(_assetID.ToInt());
					if (materialInfo != null) {
						strRes = materialInfo._res_name;
					}
				} break;

				case defRewardType.ADD_MATERIAL: {
					T_Item_Material_Info materialInfo  = Singleton<AssetManager>.Instance.item_Material_Info.Find(m => m._str_ID == _assetID);
					if (materialInfo != null) {
						strRes = materialInfo._res_name;
					}
				} break;

				case defRewardType.ADD_EQUIP_INFO: {
					T_Item_Equip_Info equipInfo  = Singleton<AssetManager>.Instance.item_Equip_Info.FindID(_assetID.ToInt());
					if (equipInfo != null) {
						strRes = equipInfo._res_name;
					}
				} break;

				case defRewardType.ADD_EQUIP: {
					T_Item_Equip_Info equipInfo  = Singleton<AssetManager>.Instance.item_Equip_Info.Find(m => m._strID == _assetID);
					if (equipInfo != null) {
						strRes = equipInfo._res_name;
					}
				} break;
			}

			return strRes;
		}
		
		public void SetItemIcon(string _eType, string _assetID, int _count, 
			UISprite _img, UISprite _equipGrade, UISprite _grade, UILabel _level, UILabel _name = null)
		{
			// Same type-string conversion as the other string overloads, then the integer version
			// fills the widgets.
			SetItemIcon(defRewardType.GetType(_eType), _assetID, _count, _img, _equipGrade, _grade, _level, _name);
		}

		public void SetItemIcon(int _eType, string _assetID, int _count, 
			UISprite _img, UISprite _equipGrade, UISprite _grade, UILabel _level, UILabel _name = null)
		{
			// Fills a reward slot's widgets; every widget is optional and skipped when null.
			// Counts show as "x" plus the number for gold, gem and materials, and as the bare
			// number for cubes, crystals and coins; characters, items, equipment and skins show no
			// count. When a table lookup fails the method returns early, leaving the widgets as
			// they were.
			string strIconPath = string.Empty;
            // Only unique equipment sets this to true; it is applied to the main sprite at the
            // end, and every other reward type passes false.
            bool isUniq = false;
			switch (_eType) {
				case defRewardType.GOLD:
				case defRewardType.GOLD2: {
					if (_img != null)
						_img.spriteName = "icon_gold";

					if (_equipGrade != null)
						_equipGrade.spriteName = string.Empty;

					if (_grade != null)
						_grade.spriteName = string.Empty;

					if (_level != null)
						_level.text = "x" + _count.ToString();

					if (_name != null)
						_name.text = Localization.Get("Gold");
				} break;

				case defRewardType.GEM: {
					if (_img != null)
						_img.spriteName = "icon_gem";

					if (_equipGrade != null)
						_equipGrade.spriteName = string.Empty;
					
					if (_grade != null)
						_grade.spriteName = string.Empty;

					if (_level != null)
						_level.text = "x" + _count.ToString();

					if (_name != null)
						_name.text = Localization.Get("Gem");
				} break;

				case defRewardType.STAGE_CUBE: {
					if (_img != null)
						_img.spriteName = "icon_stagecube";

					if (_equipGrade != null)
						_equipGrade.spriteName = string.Empty;

					if (_grade != null)
						_grade.spriteName = string.Empty;

					if (_level != null)
						_level.text = _count.ToString();
	
					if (_name != null)
						_name.text = Localization.Get("cube_name");
				} break;

				case defRewardType.SOUL_CRISTAL: {
					if (_img != null)
						_img.spriteName = "icon_crystal";

					if (_equipGrade != null)
						_equipGrade.spriteName = string.Empty;

					if (_grade != null)
						_grade.spriteName = string.Empty;

					if (_level != null)
						_level.text = _count.ToString();
	
					if (_name != null)
						_name.text = Localization.Get("soulCristal");
				} break;

				case defRewardType.VAMP_COIN: {
					if (_img != null)
						_img.spriteName = "icon_battlecoin";

					if (_equipGrade != null)
						_equipGrade.spriteName = string.Empty;

					if (_grade != null)
						_grade.spriteName = string.Empty;

					if (_level != null)
						_level.text = _count.ToString();
	
					if (_name != null)
						_name.text = Localization.Get("Vampire Coin");
				} break;

				// Character kinds differ mainly in the grade sprite: ADD_CHARACTER shows grade_1,
				// and EQUIP_1 to EQUIP_4 show grade_2 to grade_5.
				case defRewardType.ADD_CHARACTER: {
					T_Character_Info staticInfo = Singleton<AssetManager>.Instance.character_Info.FindID(_assetID.ToInt());
					if (staticInfo == null)
						return;

					if (_img != null)
						_img.spriteName = VPlayerUnit.GetChaResName(staticInfo.GetAssetID());

					if (_equipGrade != null)
						_equipGrade.spriteName = string.Empty;

					if (_grade != null)
						_grade.spriteName = "grade_1";

					if (_level != null)
						_level.text = string.Empty;
						
					if (_name != null)
						_name.text = Localization.Get(staticInfo.ID + "_name");
				} break;

				case defRewardType.ADD_CHARACTER_EQUIP_1: {
					T_Character_Info staticInfo = Singleton<AssetManager>.Instance.character_Info.FindID(_assetID.ToInt());
					if (staticInfo == null)
						return;

					if (_img != null)
						_img.spriteName = VPlayerUnit.GetChaResName(staticInfo.GetAssetID());

					if (_equipGrade != null)
						_equipGrade.spriteName = string.Empty;

					if (_grade != null)
						_grade.spriteName = "grade_2";

					if (_level != null)
						_level.text = string.Empty;
						
					if (_name != null)
						_name.text = Localization.Get(staticInfo.ID + "_name");
				} break;

				case defRewardType.ADD_CHARACTER_EQUIP_2: {
					T_Character_Info staticInfo = Singleton<AssetManager>.Instance.character_Info.FindID(_assetID.ToInt());
					if (staticInfo == null)
						return;

					if (_img != null)
						_img.spriteName = VPlayerUnit.GetChaResName(staticInfo.GetAssetID());

					if (_equipGrade != null)
						_equipGrade.spriteName = string.Empty;

					if (_grade != null)
						_grade.spriteName = "grade_3";

					if (_level != null)
						_level.text = string.Empty;
						
					if (_name != null)
						_name.text = Localization.Get(staticInfo.ID + "_name");
				} break;

				case defRewardType.ADD_CHARACTER_EQUIP_3: {
					T_Character_Info staticInfo = Singleton<AssetManager>.Instance.character_Info.FindID(_assetID.ToInt());
					if (staticInfo == null)
						return;

					if (_img != null)
						_img.spriteName = VPlayerUnit.GetChaResName(staticInfo.GetAssetID());

					if (_equipGrade != null)
						_equipGrade.spriteName = string.Empty;

					if (_grade != null)
						_grade.spriteName = "grade_4";

					if (_level != null)
						_level.text = string.Empty;
						
					if (_name != null)
						_name.text = Localization.Get(staticInfo.ID + "_name");
				} break;

				case defRewardType.ADD_CHARACTER_EQUIP_4: {
					T_Character_Info staticInfo = Singleton<AssetManager>.Instance.character_Info.FindID(_assetID.ToInt());
					if (staticInfo == null)
						return;

					if (_img != null)
						_img.spriteName = VPlayerUnit.GetChaResName(staticInfo.ID);

					if (_equipGrade != null)
						_equipGrade.spriteName = string.Empty;

					if (_grade != null)
						_grade.spriteName = "grade_5";

					if (_level != null)
						_level.text = string.Empty;
						
					if (_name != null)
						_name.text = Localization.Get(staticInfo.ID + "_name");
				} break;

				case defRewardType.ADD_ITEM_INFO: {
					T_Item_Info itemInfo  = Singleton<AssetManager>.Instance.item_Info.FindID(_assetID.ToInt());
					if (itemInfo == null)
						return;

					if (_img != null)
						_img.spriteName = itemInfo._res_name;

					if (_equipGrade != null)
						_equipGrade.spriteName = string.Empty;

					if (_grade != null)
						_grade.spriteName = string.Empty;

					if (_level != null)
						_level.text = string.Empty;
						
					if (_name != null)
						_name.text = Localization.Get(itemInfo.ID + "_name");
				} break;

				case defRewardType.ADD_ITEM: {
					T_Item_Info itemInfo  = Singleton<AssetManager>.Instance.item_Info.Find(m => m._str_ID == _assetID);
					if (itemInfo == null)
						return;

					if (_img != null)
						_img.spriteName = itemInfo._res_name;

					if (_equipGrade != null)
						_equipGrade.spriteName = string.Empty;

					if (_grade != null)
						_grade.spriteName = string.Empty;

					if (_level != null)
						_level.text = string.Empty;
						
					if (_name != null)
						_name.text = Localization.Get(itemInfo.ID + "_name");
				} break;

				case defRewardType.ADD_MATERIAL_INFO: {
					T_Item_Material_Info itemInfo  = Singleton<AssetManager>.Instance.item_Material_Info.FindID(_assetID.ToInt());
					if (itemInfo == null)
						return;

					if (_img != null)
						_img.spriteName = itemInfo._res_name;

					if (_equipGrade != null)
						_equipGrade.spriteName = string.Empty;

					if (_grade != null)
						_grade.spriteName = string.Empty;

					if (_level != null)
						_level.text = "x" + _count.ToString();
						
					if (_name != null)
						_name.text = Localization.Get(itemInfo.ID + "_name");
				} break;

				case defRewardType.ADD_MATERIAL: {
					T_Item_Material_Info itemInfo  = Singleton<AssetManager>.Instance.item_Material_Info.Find(m => m._str_ID == _assetID);
					if (itemInfo == null)
						return;

					if (_img != null)
						_img.spriteName = itemInfo._res_name;

					if (_equipGrade != null)
						_equipGrade.spriteName = string.Empty;

					if (_grade != null)
						_grade.spriteName = string.Empty;

					if (_level != null)
						_level.text = "x" + _count.ToString();
						
					if (_name != null)
						_name.text = Localization.Get(itemInfo.ID + "_name");
				} break;

				case defRewardType.ADD_EQUIP_INFO: {
					T_Item_Equip_Info equipInfo  = Singleton<AssetManager>.Instance.item_Equip_Info.FindID(_assetID.ToInt());
					if (equipInfo == null)
						return;

					// Equipment shows a grade frame named from its grade and, in the level label,
					// either its required level or "Uniq" for a unique piece. Example: grade 3,
					// need level 20, not unique gives "gradeEquip_3" and "LV.20".
					isUniq = (equipInfo._is_unique == 1);
					if (_img != null)
						_img.spriteName = equipInfo._res_name;

					if (_equipGrade != null)
						_equipGrade.spriteName = "gradeEquip_" + equipInfo._equip_grade;

					if (_grade != null)
						_grade.spriteName = string.Empty;

					if (_level != null) {
						if (isUniq == false)
							_level.text = "LV." + equipInfo._need_level;
						else
							_level.text = "Uniq";
					}

					if (_name != null)
						_name.text = Localization.Get(equipInfo.ID + "_name");
				} break;

				case defRewardType.ADD_EQUIP: {
					T_Item_Equip_Info equipInfo  = Singleton<AssetManager>.Instance.item_Equip_Info.Find(m => m._strID == _assetID);
					if (equipInfo == null)
						return;

					isUniq = (equipInfo._is_unique == 1);
					if (_img != null)
						_img.spriteName = equipInfo._res_name;

					if (_equipGrade != null)
						_equipGrade.spriteName = "gradeEquip_" + equipInfo._equip_grade;

					if (_grade != null)
						_grade.spriteName = string.Empty;

					if (_level != null) {
						if (isUniq == false)
							_level.text = "LV." + equipInfo._need_level;
						else
							_level.text = "Uniq";
					}

					if (_name != null)
						_name.text = Localization.Get(equipInfo.ID + "_name");
				} break;

				// Skin slots show the skin's sprite and name and clear the other widgets.
				case defRewardType.CHANGE_SKIN : {
					T_Character_Skin_Info skinInfo = Singleton<AssetManager>.Instance.character_skin.Find(m => m.ID == _assetID.ToInt());
					if (_img != null)
						_img.spriteName = skinInfo._res_name;

					if (_equipGrade != null)
						_equipGrade.spriteName = string.Empty;

					if (_grade != null)
						_grade.spriteName = string.Empty;

					if (_level != null)
						_level.text = string.Empty;
						
					if (_name != null)
						_name.text = Localization.Get(skinInfo.ID + "_name");
				} break;

				case defRewardType.CHANGE_SKIN_INFO_ID : {
					T_Character_Skin_Info skinInfo = Singleton<AssetManager>.Instance.character_skin.Find(m => m.ID == _assetID.ToInt());
					if (_img != null)
						_img.spriteName = skinInfo._res_name;

					if (_equipGrade != null)
						_equipGrade.spriteName = string.Empty;

					if (_grade != null)
						_grade.spriteName = string.Empty;

					if (_level != null)
						_level.text = string.Empty;
						
					if (_name != null)
						_name.text = Localization.Get(skinInfo.ID + "_name");
				} break;
			}
            // Runs for every matched or unmatched type, but not after an early return from a
            // failed lookup, so such a slot keeps its previous brightness.
            _img.Bright(isUniq);
		}
	}
}
