/*
 * Keeps the list of objects placed on the current field and persists it in two parts. The
 * server-side part (each object's m_Data) goes into the field's ObjectInfo JSON through
 * VFieldManager.SetObjectInfo. The device-side part (each object's m_Local) goes to a Crypto prefs
 * key. LoadData rebuilds the list from ObjectInfo and then overlays saved local entries by unique
 * ID; when ObjectInfo is empty it generates a new random set from the field asset's object boxes
 * instead. isLoaded gates OnMoveScene, so scene changes before any load or creation do nothing.
 */
namespace VGameData {
	using UnityEngine;
	using HFramework;
	using GameAsset;

	using System;
	using System.IO;
	using System.Collections.Generic;

	#region [VFObjectManager]

	public class VFObjectManager : Singleton<VFObjectManager>
	{
		public const string SaveValue_DataVersion = "170727a";
		public const string SaveKey_Version = "fobject_version";

		public const string SaveKey_NetData  = "fobject_netdata";
		public const string SaveKey_LocalData = "fobject_localdata";

		public bool isLoaded = false;
		public List<VFieldObject> m_ObjList = null;

		//-----------------------------------------------------
		public VFObjectManager()
		{
			isLoaded  = false;
			m_ObjList = new List<VFieldObject>();
		}
		
		public void ClearData()
		{
			isLoaded = false;
			m_ObjList.Clear();
		}

		// new Field Object 
		public VFieldObject NewObject(long _uniqID, int _idType, int _assetID)
		{	
			VFieldObject pObject = VFieldObject.Create( _uniqID, _idType, _assetID );
			if( pObject == null )
			{
				return null;
			}
			m_ObjList.Add( pObject );

			return pObject;
		}

		// Add Field Object 
		public bool AddObject( VDataFieldObject _data, VLocalFieldObject _local )
		{	
			VFieldObject pObject = new VFieldObject( _data, _local );
			if( pObject == null )
			{
				return false;
			}
			m_ObjList.Add( pObject ); 

			return true;
		}

		// Remove Field Object
		public bool RemoveData(long _uniqID, bool _isSave=true)
		{
			VFieldObject pFind = FindUniqID( _uniqID );
			if( pFind == null )
			{
				return false;
			}
			return RemoveData( pFind, _isSave );
		}

		/// <summary>
		/// Removes by reference. It saves only when the object was actually in the list and _isSave
		/// is true, so a failed removal never rewrites the saved data.
		/// </summary>
		public bool RemoveData(VFieldObject _pData, bool _isSave=true)
		{
			bool bResult = m_ObjList.Remove( _pData );
			if( bResult == true && _isSave == true )
			{
				SaveData();
			}
			return bResult;
		}

		/// <summary>
		/// Linear search returning the first object with this asset ID; null when none matches.
		/// </summary>
		public VFieldObject FindID(int _assetID)
		{
			return m_ObjList.Find( (VFieldObject m) => { return (m.m_Data.m_assetID == _assetID); } );
		}

		public VFieldObject FindUniqID(long _uniqID)
		{
			return m_ObjList.Find( (VFieldObject m) => { return (m.m_Data.m_uniqID == _uniqID); } );
		}

		//-------------------------------------------------------------
		// Load Data 
		public static List<T_Field_Map_Object> CreateObjectList(T_Field_Info pFieldInfo)
		{
			// Rolls how many objects to place and which asset each one uses. The count is drawn
			// from _map_object_min to _map_object_max inclusive; the +1 is needed because the int
			// Random.Range excludes its upper bound, so min 2 and max 4 yield 2, 3 or 4. An empty
			// box list or a missing object asset logs an error and returns whatever was collected
			// so far, possibly an empty list.
			List<T_Field_Map_Object> retList = new List<T_Field_Map_Object>();

			string strObjectBoxID = pFieldInfo._map_object_box_ID;
			List<T_Field_Map_Object_Box> objectBoxList = AssetManager.Instance.map_ObjectBox.FindAll( (T_Field_Map_Object_Box m) => { return m._str_ID.CompareTo(strObjectBoxID) == 0 ; } );
			if( objectBoxList.Count == 0 )
			{
				Debug.LogError("CreateObjectList !!! objectBoxList.Count == 0 | _map_object_box_ID: " + strObjectBoxID);
				return retList;
			}

			// randList holds each box's _pdf in the same order as objectBoxList, so the index
			// returned by GetRandBoxIndex maps straight back to a box.
			List<int> randList = new List<int>();
			for (int h = 0; h < objectBoxList.Count; h++)
			{
				randList.Add( objectBoxList[h]._pdf );
			}

			int nObjectCount = UnityEngine.Random.Range( pFieldInfo._map_object_min, pFieldInfo._map_object_max + 1 );
			for (int i = 0; i < nObjectCount; i++)
			{
				int index = VDataUtil.GetRandBoxIndex( randList );
				int tmpID = objectBoxList[index]._map_object_ID;

				T_Field_Map_Object pObjectAsset = AssetManager.Instance.map_Object.FindID( tmpID );
				if( pObjectAsset == null )
				{
					Debug.LogError("CreateObjectList !!! pObjectAsset == null | _map_object_ID: " + tmpID );
					return retList;
				}

				retList.Add( pObjectAsset );
			}

			return retList;
		}

		//-------------------------------------------------------------
		public bool CreateFieldObject(VGFieldInfo _fieldInfo)
		{
			// Starts from an empty list and writes the version key before validating, so both
			// happen even when the method then fails on a null field asset.
			ClearData();
			Crypto.SetPrefsString(SaveKey_Version, SaveValue_DataVersion);

			if( _fieldInfo.m_AssetField == null ) 
			{
				Debug.LogError("CreateFieldObject Error!!! m_AssetField is null.");
				return false;
			}

			// Only fields whose asset type is FIELD_INFO get generated objects; any other type
			// saves an empty object list and is still marked loaded.
			if( _fieldInfo.m_strAssetType == "FIELD_INFO" )
			{
				List<T_Field_Map_Object> obList = CreateObjectList( _fieldInfo.m_AssetField );
				foreach( T_Field_Map_Object asset in obList )
				{
					NewObject(0, 5, asset.ID);
				}
			}

			SaveData();
			isLoaded = true;
			return true;
		}

		public void LoadData(VGFieldInfo _fieldInfo)
		{
			Debug.Log ("LoadData - field object data.");
			ClearData();

			// An empty ObjectInfo means no objects were ever saved for this field, so a fresh set
			// is generated and saved instead of parsed.
			string obJson = _fieldInfo.m_Data.ObjectInfo;
			if ( obJson.Length <= 0 )
			{
				CreateFieldObject( _fieldInfo );
				return;
			}
			
			List<VDataFieldObject> object_List = MathUtils.ParseJson<List<VDataFieldObject>>( obJson );
			// Each parsed object starts with a blank local part; saved local entries then fill in
			// only the objects whose m_uniqID matches, and entries with no match are dropped.
			foreach( VDataFieldObject data in object_List )
			{
				AddObject( data, new VLocalFieldObject() );
			}
			
			// load local data.
			string localjson = Crypto.GetPrefsString( SaveKey_LocalData,  string.Empty); 
			if( localjson.Length > 0 )
			{
				List<VLocalFieldObject> localList = MathUtils.ParseJson<List<VLocalFieldObject>>( localjson );
				foreach( VLocalFieldObject local in localList )
				{
					long tempUniqID = local.m_uniqID;
					VFieldObject pFind = FindUniqID( tempUniqID );
					if( pFind != null )
					{
						pFind.SetLocalData( local );
					}
				}
			}
			isLoaded = true;
		}

		public void SaveData()
		{
			// save net data
			List<VDataFieldObject> dataList = new List<VDataFieldObject>();
			// The net list and the local list are built in the same m_ObjList order. Passing true
			// makes VFieldManager write the whole field record to prefs as well.
			foreach( VFieldObject obj in m_ObjList )
			{
				dataList.Add( obj.m_Data );
			}
			
			string json1 = MathUtils.ToJson( dataList );
			VFieldManager.Instance.SetObjectInfo( json1, true );
			
			// save local data 
			List<VLocalFieldObject> localList = new List<VLocalFieldObject>();
			foreach( VFieldObject tempObj in m_ObjList )
			{
				localList.Add( tempObj.m_Local );	
			}

			string json2 = MathUtils.ToJson( localList );
			Crypto.SetPrefsString( SaveKey_LocalData, json2 );
		}

		public bool SaveObj( long _uniqID )
		{
			// The ID only confirms the object exists; the whole list is saved, not just this
			// object.
			VFieldObject pFind = FindUniqID( _uniqID );
			if( pFind == null )
			{
				return false;
			}

			SaveData();
			return true;
		}

		public void OnMoveScene( eSceneType _scene )
		{
			if( isLoaded == false )
				return ;

			// Entering the Camp scene empties the list and then saves, which writes empty object
			// lists to both the field data and the local prefs key.
			if( _scene == eSceneType.Camp)
			{
				ClearData ();
				SaveData();
			}
		}
	}
	#endregion

}
