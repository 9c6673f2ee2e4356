/*
 * Holds the player's material inventory as VGMaterialInfo entries checked against the material
 * asset table, plus a list of recently gained materials stored as JSON through Crypto prefs.
 * Server data enters through NetLoadData (full replace, not marked new) and NetUpdateData (merge);
 * local gains and losses go through AddItem and DelItem, which share FindAddItem to pick the stack
 * to change and fall back to RemoveItem when a count reaches zero. AddNewItem instead sets
 * absolute counts and also records the unique ID in the base class's new-ID list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using HFramework;
using HFramework.Net;
using VGameData;
using VNetwork;
using GameAsset;


namespace VGameData
{
	public partial class VMaterialManager : VNewItemManager<VMaterialManager>
	{
		public const string SaveValue_DataVersion = "170519a";

		/// <summary>
		/// Prefs key for the JSON of m_newItemList; the base class ID list uses GetNewItemKey's key
		/// instead.
		/// </summary>
		public const string SaveKey_NewItemList = "material_newitemlist";
		public List<VGMaterialInfo> m_itemList;
		/// <summary>
		/// Holds copies of gained entries whose count is the amount gained, not the stack total.
		/// </summary>
		public List<VGMaterialInfo> m_newItemList;

		public VMaterialManager()
		{
			m_isLoaded = false;

			m_itemList = new List<VGMaterialInfo>();
			m_newItemList = new List<VGMaterialInfo>();
		}

		public bool m_isLoaded{get; protected set;}
		
		public void ClearData()
		{
			m_itemList.Clear();
			m_newItemList.Clear();
		}

		public void NewGameData()
		{
			ClearData();
			
			string szKey = "player_item_version";
			Crypto.SetPrefsString(szKey, SaveValue_DataVersion);
			
			SaveAllData();
			
			m_isLoaded = true;
		}

		public List<VGMaterialInfo> GetAll()
		{
			return m_itemList;
		}

		public bool NetLoadData(List<VDataMaterialInfo> _dataList)
		{
			// An empty reply returns false before ClearData, so the current inventory and
			// m_isLoaded stay as they were.
			if(_dataList.Count <= 0)
				return false;
		
			Debug.Log("NetLoadData - VMaterialManager.");
			ClearData();

			foreach(VDataMaterialInfo data in _dataList)
			{
				// Neither saved per item nor marked new, so a full load adds nothing to
				// m_newItemList; LoadNewItem then restores it from prefs.
				AddItem(data, false, false);
			}
			
			// 신규 재료 리스트를 로딩한다.
			LoadNewItem();
		
			m_isLoaded = true;
			
			return true;
		}
		
		public bool NetUpdateData(List<VDataMaterialInfo> _dataList)
		{
			if(_dataList.Count <= 0)
				return false;
			
			int iUpdateCount = 0;
			
			foreach(VDataMaterialInfo data in _dataList)
			{
				// Known unique IDs are updated in place through SetData; unknown ones go through
				// AddItem unsaved but marked new, and only counted changes trigger the single
				// SaveAllData below.
				VGMaterialInfo item = FindUniqID(data.m_uniqID);
				if(item == null)
				{
					if(AddItem(data, false) == false)
						continue;
				}
				else
				{
					if(item.SetData(data) == false)
						continue;
				}
					
				iUpdateCount++;
			}

			
			if(iUpdateCount > 0)
			{
				SaveAllData();
			}
			
			return true;
		}

		public void SaveAllData()
		{
			Debug.Log("SaveAll - VMaterialManager");
		}

		public void LoadNewItem()
		{
			Debug.Log("LoadNewItem - VMaterialManager.");
			m_newItemList.Clear();

			// An absent or empty stored string leaves m_newItemList empty and also skips
			// LoadNewItemData.
			string sNewItem = Crypto.GetPrefsString(SaveKey_NewItemList, string.Empty);
			if(sNewItem.Length <= 0)
				return;
			
			List<VDataMaterialInfo> itemInfoList = MathUtils.ParseJson<List<VDataMaterialInfo>>(sNewItem);
			
			foreach(VDataMaterialInfo dataInfo in itemInfoList)
			{
				Debug.Log("LoadNewItem - VMaterialManager. " + 
						  "uniqID:"+dataInfo.m_uniqID.ToString() + 
						  ", assetID:" + dataInfo.m_assetID.ToString());

				VGMaterialInfo itemData = new VGMaterialInfo(dataInfo);
				
				m_newItemList.Add(itemData);
			}
			
			LoadNewItemData();
		}
		
		public void SaveNewItem()
		{
			Debug.Log("SaveNewItem - VMaterialManager.");
			List<VDataMaterialInfo> itemInfoList = new List<VDataMaterialInfo>();
			
			foreach(VGMaterialInfo itemInfo in m_newItemList)
			{
				itemInfoList.Add(itemInfo.m_Data);
			}
			
			string sNewItem = MathUtils.ToJson(itemInfoList);
			Crypto.SetPrefsString(SaveKey_NewItemList, sNewItem);
		}

		public GameAsset.T_Item_Material_Info FindAsset(string _strID)
		{
			return AssetManager.Instance.item_Material_Info.Find(delegate(T_Item_Material_Info m)
				{return string.Compare(m._str_ID, _strID, false) == 0;});
		}

		public int FindAssetID(string _strID)
		{
			int iID = 0;
			T_Item_Material_Info info = FindAsset(_strID);
			if(info != null)
				iID = info.ID;

			return iID;
		}
		
		public VGMaterialInfo FindID(int _invenType, int _assetID)
		{
			return m_itemList.Find(m =>
				{return m.m_Asset.ID == _assetID;});
		}
		
		public VGMaterialInfo FindStrID(int _invenType, string _strID)
		{
			return m_itemList.Find(m =>
				{return m.m_Asset._str_ID == _strID;});
		}
		
		public List<VGMaterialInfo> FindEffectType(int _invenType, string _effectType)
		{
			return m_itemList.FindAll(m =>
				{return m.m_Asset._effect_type == _effectType;});
		}
		
		public VGMaterialInfo FindUniqID(int _invenType, long _uniqID)
		{
			return m_itemList.Find(m =>
				{return m.m_Data.m_uniqID == _uniqID;});
		}

		public VGMaterialInfo FindUniqID(long _uniqID)
		{
			return m_itemList.Find(m =>
				{return m.m_Data.m_uniqID == _uniqID;});
		}
		
		public int GetItemCount(int _invenType, int _assetID)
		{
			int count = 0;
			VGMaterialInfo data = FindID(_invenType, _assetID);
			if(data != null)
				count = data.GetCount();

			return count;
		}

		public int GetItemCount(int _invenType, string _strID)
		{
			int count = 0;
			VGMaterialInfo data = FindStrID(_invenType, _strID);
			if(data != null)
				count = data.GetCount();

			return count;
		}
		
		public int GetItemCount(int _invenType, long _uniqID)
		{
			int count = 0;
			VGMaterialInfo data = FindUniqID(_invenType, _uniqID);
			if(data != null)
				count = data.GetCount();
			
			return count;
		}
		
		public int GetItemCountByUniqID(long _uniqID)
		{
			int count = 0;
			VGMaterialInfo data = FindUniqID(_uniqID);
			if(data != null)
				count = data.GetCount();
			
			return count;
		}

		/// <summary>
		/// Sums counts over every stack whose asset _effect_type equals _effectType, e.g. stacks of
		/// 4 and 6 give 10.
		/// </summary>
		public int GetItemCount(int _invenType, string _effectType, bool all = true)
		{
			int count = 0;
			List<VGMaterialInfo> findDatas = FindEffectType(_invenType, _effectType);
			if(findDatas != null)
			{
				for(int i=0; i<findDatas.Count; i++)
				{
					count += findDatas[i].GetCount();
				}
			}

			return count;
		}

		public VGMaterialInfo FindAddItem(int _invenType, int _assetID, int _count)
		{
			// A zero change never selects a stack. Otherwise this returns the first entry of the
			// asset whose IsAddCount accepts _count; GetDelItem passes a negative count here to
			// find a stack to take from.
			if(_count == 0)
				return null;

			return m_itemList.Find(m =>
				{
					bool isMinus = true;
					return m.m_Data.m_assetID == _assetID &&
							 m.IsAddCount(_count) == isMinus;
				});
		}
		
		public bool IsValidAddItem(int _invenType, int _assetID, int _itemCount)
		{
			if(_itemCount == 0)
			{
				CommonPopupManager.Instance.SimpleError("error_notEnoughMaterial");
				return false;
			}
		
			T_Item_Material_Info assetData = AssetManager.Instance.item_Material_Info.FindID(_assetID);
			if(assetData == null)
			{
				Debug.LogErrorFormat("[{0}] IsValidAddItem Error!! Find not AssetID. AssetID={1}, ItemCount={2}", 
						this.GetType().Name, _assetID, _itemCount);
				return false;
			}

			// The resulting count is the chosen stack plus the change, or the change alone when no
			// stack fits: a stack of 5 with -3 gives 2 and passes, while -7 with no stack gives -7
			// and shows the not-enough popup.
			int iCount = 0;
			VGMaterialInfo itemInfo = FindAddItem(_invenType, _assetID, _itemCount);
			if(itemInfo != null)
			{
				iCount = itemInfo.m_Data.m_count + _itemCount;
			}
			else
			{
				iCount = _itemCount;
			}

			if(iCount < 0)
			{
				CommonPopupManager.Instance.SimpleError("error_notEnoughMaterial");
				return false;
			}
				
			return true;
		}
		
		public bool AddItem(VDataMaterialInfo pMaterialData, bool _isSave=true, bool _isNewItem=true)
		{
			T_Item_Material_Info assetData = AssetManager.Instance.item_Material_Info.FindID(pMaterialData.m_assetID);
			if(assetData == null)
			{
				Debug.LogErrorFormat("[{0}] AddItem(1) Error!! Find not AssetID. AssetID={1}, ItemCount={2}", 
						this.GetType().Name, pMaterialData.m_assetID, pMaterialData.m_count);
				return false;
			}

			return AddItem(pMaterialData.m_invenType, pMaterialData.m_uniqID, 
							pMaterialData.m_assetID, pMaterialData.m_count,_isSave, _isNewItem);
		}
		
		public bool AddItem(int _invenType, long _uniqID, int _assetID, int _itemCount, bool _isSave=true, bool _isNewItem=true)
		{
			T_Item_Material_Info assetData = AssetManager.Instance.item_Material_Info.FindID(_assetID);
			if(assetData == null)
			{
				Debug.LogErrorFormat("[{0}] AddItem(2) Error!! Find not AssetID. AssetID={1}, ItemCount={2}", 
						this.GetType().Name, _assetID, _itemCount);
				return false;
			}
			
			if(IsValidAddItem(_invenType, _assetID, _itemCount) == false)
				return false;
			
			// Merging is capped at the asset's _max_stack, e.g. 95 + 10 with a cap of 99 stores
			// 99; otherwise a new entry with the given unique ID is created and must pass IsValid.
			VGMaterialInfo itemInfo = FindAddItem(_invenType, _assetID, _itemCount);
			if(itemInfo != null)
			{
				int count = itemInfo.m_Data.m_count + _itemCount;
				if(count > itemInfo.m_Asset._max_stack)
					count = itemInfo.m_Asset._max_stack;
				itemInfo.m_Data.m_count = count;
			}
			else
			{
				VGMaterialInfo itemData = new VGMaterialInfo(_invenType, _uniqID, _assetID, _itemCount);
				if(itemData.IsValid() == false)
					return false;

				m_itemList.Add(itemData);

				itemInfo = itemData;
			}
			
			// A stack brought to exactly 0 is removed and that removal's result is returned, with
			// nothing marked new.
			if(itemInfo.m_Data.m_count == 0)
			{
				//삭제임.
				return RemoveItem(itemInfo, _isSave);
			}
			
			// The new-item copy carries the change, not the total: adding 10 to a stack of 95
			// records 10.
			if(_isNewItem)
			{
				VGMaterialInfo itemData = new VGMaterialInfo(itemInfo.m_Data);
				itemData.m_Data.m_count = _itemCount;

				m_newItemList.Add(itemData);
			}
				
			if(_isSave)
				itemInfo.SaveData();
			
			return true;
		}

		public void AddNewItem(long _uniqID, string _strID, int _itemCount)
		{
			T_Item_Material_Info itemData = AssetManager.Instance.item_Material_Info.Find(m => {return m._str_ID == _strID;});
			if(itemData == null)
				return;

			AddNewItem(_uniqID, itemData.ID, _itemCount);
		}
		
		public void AddNewItem(long _uniqID, int _assetID, int _itemCount)
		{
			T_Item_Material_Info assetData = AssetManager.Instance.item_Material_Info.FindID(_assetID);
			if(assetData == null)
			{
				// 잘못된 데이터는 업데이트중지.
				return;
			}
			
			// Unlike AddItem, this looks up by unique ID and stores _itemCount as the absolute
			// count, with 0 removing the entry unsaved.
			VGMaterialInfo itemInfo = FindUniqID(_uniqID);
			if(itemInfo != null)
			{
				if(_itemCount == 0)
				{
					//삭제임.
					RemoveItem(itemInfo, false);
				}
				else
				{
					itemInfo.m_Data.m_count = _itemCount;
				}
			}
			else
			{
				// A missing entry is created only for a nonzero count and nonzero unique ID, and
				// always in INVEN_TYPE_ITEM.
				if(_itemCount == 0)
					return;

				// 재료 인벤토리 임시고정
				int invenType = ItemDef.INVEN_TYPE_ITEM;
				if(_uniqID == 0)
					return;
				
				VGMaterialInfo itemData = new VGMaterialInfo(
				invenType, _uniqID, _assetID, _itemCount);
				if(itemData.IsValid() == false)
					return;
						
				m_itemList.Add(itemData);
					
				itemInfo = itemData;
			}


			// Records a copy holding _itemCount in m_newItemList and adds the unique ID to the
			// base list, which saves that ID list at once; m_newItemList itself is persisted only
			// by SaveNewItem.
			bool isAddNew = true;
			if(isAddNew)
			{
				VGMaterialInfo newItemData = new VGMaterialInfo(itemInfo.m_Data);
				newItemData.m_Data.m_count = _itemCount; //갯수를 갱신 처리해서 넣어줌.

				m_newItemList.Add(newItemData);
				AddNewItemID(_uniqID);
			}
		}
		
		public List<T_Item_Material_Box> FindBoxItemList(string _strID)
		{
			// Only box rows with a positive _pdf are candidates, so a box whose rows all have zero
			// weight counts as invalid.
			List<T_Item_Material_Box> infoList = AssetManager.Instance.item_Material_Box.FindAll(m =>
				{ return m._str_ID.CompareTo(_strID) == 0 && m._pdf > 0; });
			
			return infoList;
		}
		
		public bool IsValidItemBox(string _strID, int _invenType)
		{
			List<T_Item_Material_Box> infoList = FindBoxItemList(_strID);
			if(infoList.Count <= 0)
				return false;
			
			return true;
		}
		
		public int GetBoxRandomID(string _strID)
		{
			List<T_Item_Material_Box> itemList = FindBoxItemList(_strID);
			if(itemList.Count == 0)
				return 0;

			// 확률을 구함
			List<int> randList = new List<int>();
			for(int i=0; i<itemList.Count; i++)
			{
				randList.Add(itemList[i]._pdf);
			}

			// 박스 아이템을 하나를 뽑는다.
			int boxIndex = VDataUtil.GetRandBoxIndex(randList);
			if(boxIndex < 0 || boxIndex >= itemList.Count)
				return 0;

			int itemID = itemList[boxIndex]._item_ID;

			// A drawn ID missing from the material table is logged and returned as 0, so 0 is the
			// result of every failure case.
			T_Item_Material_Info itemAsset = AssetManager.Instance.item_Material_Info.FindID(itemID);
			if(itemAsset == null)
			{
				Debug.LogError("Find not VMaterialManager.GetBoxRandomID !!! assetID: " + itemID);
				itemID = 0;
			}

			return itemID;
		}
		
		public bool IsDelItem(int _invenType, int _assetID, int _delCount)
		{
			VGMaterialInfo itemInfo = GetDelItem(_invenType, _assetID, _delCount);
			if(itemInfo == null)
				return false;
				
			return true;
		}
		
		public VGMaterialInfo GetDelItem(int _invenType, int _assetID, int _delCount)
		{
			// Zero or negative amounts never match; otherwise the stack comes from FindAddItem
			// with the amount negated, e.g. deleting 3 asks for a change of -3.
			if(_delCount <= 0)
				return null;

			VGMaterialInfo itemInfo = FindAddItem(_invenType, _assetID, -_delCount);

			return itemInfo;
		}
		
		public bool DelItem(int _invenType, int _assetID, int _delCount, bool _isSave)
		{
			VGMaterialInfo itemInfo = GetDelItem(_invenType, _assetID, _delCount);
			if(itemInfo == null)
				return false;
	
			return DelItem(itemInfo, _delCount, _isSave);
		}
		
		public bool DelItem(VGMaterialInfo pMaterialInfo, int _delCount, bool _isSave)
		{
			// Taking 5 from a stack of 5, or more than it holds, removes the entry; otherwise
			// SetCount applies and SaveAllData runs only when it reports a change and _isSave is
			// set.
			int count = pMaterialInfo.m_Data.m_count - _delCount;
			if(count <= 0)
			{
				//삭제
				return RemoveItem(pMaterialInfo, _isSave);
			}
			else
			{
				bool isUpdate = pMaterialInfo.SetCount(count);
				if(isUpdate && _isSave)
					SaveAllData();
			}

			return true;
		}
		
		public bool RemoveItem(VGMaterialInfo _materialInfo, bool _isSave)
		{
			// Returns false when the list holds no equal entry, and saves only after an actual
			// removal.
			bool isDel = m_itemList.Remove(_materialInfo);
			if(isDel && _isSave)
				SaveAllData();

			return isDel;
		}
		
		public bool NetMoveInven(VGMaterialInfo _targetItem, int _moveInvenType, 
								System.Action<NetPackage> _successCall=null, System.Action<NetPackage> _failCall=null)
		{
			// Only sends the move request and leaves the local lists unchanged; an item already in
			// the target inventory returns false without sending.
			if(_targetItem.IsValid() == false)
				return false;

			if(_targetItem.GetInvenType() == _moveInvenType)
				return false;

			ActionParam param = new ActionParam();
			param[ActionKey.CmdType] = (int)EMoveType.Equip;
			param[ActionKey.StrParam1] = _targetItem.GetUniqID().ToString();
			param[ActionKey.StrParam2] = _moveInvenType.ToString();
			param[ActionKey.StrParam3] = string.Empty;

			return SendAction.SendTcp(PACKETID.CG_USER_INVENTORY_MOVE_REQ, param, true, _successCall, _failCall, null);
		}
		
		public bool SetMoveInven(VGMaterialInfo _targetItem, int _moveInvenType, bool _isSave)
		{
			if(_targetItem.IsValid() == false)
				return false;

			if(_targetItem.GetInvenType() == _moveInvenType)
				return false;
			
			// The entry is taken out and re-added through AddItem with the new inventory type, not
			// marked new. If FindAddItem finds another stack of the same asset, the count merges
			// into it instead of restoring this object.
			if(RemoveItem(_targetItem, false) == false)
				return false;
			
			// 재료 아이템은 신규로 aset은 없애고.. Add 로 처리하면 해결된다.
			_targetItem.m_Data.m_invenType = _moveInvenType;
			return AddItem(_targetItem.m_Data, _isSave, false);
		}
		
		//자동 스크롤을 사용한다
		public int GetAutoScrollCount()
		{
			return GetItemCount(ItemDef.INVEN_TYPE_ITEM, "BAT_SCROLL");
		}

		//----------[인터페이스 정의.]-----------------
		public bool OnMoveScene(eSceneType _scene)
		{
			return true;
		}

		public void OnNewField()
		{
			// Saving right after clearing writes an empty JSON list under SaveKey_NewItemList; the
			// base class ID list is left alone.
			m_newItemList.Clear();
			
			SaveNewItem();
		}
		
		protected override string GetNewItemKey()
		{
			return "newMaterial_idList";
		}


		public  void ItemCombine(int _invenType, string _strID, int _combineCount, System.Action _refresh)
		{
			// Checks run in order: a craft row for _strID, a stack of that material in _invenType
			// holding at least _need_value times _combineCount (e.g. 3 x 4 = 12), then a gold
			// check with the negated cost; any failure returns without sending.
			T_Camp_Craft_Item info = AssetManager.Instance.item_Craft.Find(m =>
				{ return m._strID == _strID; });
			if(info == null)
			{
				// 해당하는 재료를 사용하는 제작 정보가 존재하지 않습니다.
				CommonPopupManager.Instance.SimpleError(Localization.Get("error_NotFoundCraftInfo"));
				return;
			}

			// 사용하려는 재료를 해당하는 인벤에 가지고있는지 확인
			VGMaterialInfo srcMeterial = m_itemList.Find(m =>
				{return m.m_Asset._str_ID == _strID && m.m_Data.m_invenType == _invenType;});
				
			// 사용하려는 재료의 갯수가 충분하지 않습니다.
			if(srcMeterial == null || srcMeterial.GetCount() < info._need_value*_combineCount)
			{
				CommonPopupManager.Instance.SimpleError(Localization.Get("error_NotEnoughNeedItem"));
				return;
			}

			// 업그레이드하기 위한 골드가 부족합니다.
			if(VUserManager.Instance.IsValidGold(-info._need_gold*_combineCount) == false)
				return;


			// No local counts change here; _refresh runs only from the success callback of the
			// reward request.
			CUserRewardPacket sendPacket = new CUserRewardPacket();
			sendPacket.reqType = 72;
			sendPacket.paramStr = srcMeterial.GetUniqID().ToString();
			sendPacket.resultStr1 = _combineCount.ToString();

			VRewardManager.Instance.SendRequest(sendPacket, (_netPackage) =>
			{
				_refresh();

			}, null);

		}
	}
}
