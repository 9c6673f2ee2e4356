/*
 * Loads a tile map in two stages. MapLoader reads a JSON list of tiles from Resources. It places
 * one instance per entry, caching the prefabs for the current folder, and sorts the instances
 * under group nodes by layer, yielding a frame every few dozen tiles so the loading gauge can
 * update. It then passes the ground group and, if it has children, the grass group to
 * MapCombine_Devide. That class buckets their mesh objects into a 4 by 4 grid on world x and z,
 * merges each cell into one mesh, registers it with GameManager, copies box colliders for the
 * ground, and destroys the source group. The caller's callback then receives the new map root.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using HFramework;

//--------------------------------------------------------------------------------------------
public class MapCombine_Devide : MonoBehaviour {
	
	/// <summary>
	/// Needs at least one active MeshRenderer under map_og, because the single material used for
	/// every merged cell is taken from the first one found.
	/// </summary>
	public void CombineTiles(Transform parentNode, Transform map_og, bool _existCol) {
		List<GameObject> new_map = new List<GameObject>();
		List<Transform> old_map = new List<Transform>();
		// Passing false collects only active transforms; the list includes map_og itself.
		map_og.GetComponentsInChildren<Transform>(false,old_map);

		foreach (Transform object_meshRender in old_map) {
			if(object_meshRender.GetComponent<MeshRenderer>()){
				new_map.Add(object_meshRender.gameObject);
			}
		}
		
		Material material = new_map [0].GetComponent<MeshRenderer> ().sharedMaterial;
		
		List<CombineInstance>combine = new List<CombineInstance>();
		
		// Loop through the original objects, get the meshes and populate the combine list
		
		
		CombineInstance co;
		// CombineInstance is a struct, so each Add below stores a copy and reusing this one
		// variable is harmless.
		co = new CombineInstance ();
		// The boundaries give four bands per axis: [-200,-15), [-15,0), [0,15) and [15,200). For
		// example, a tile at x=20, z=-5 lands in cell i=3, j=1. Tiles outside -200 to 200 fall in
		// no cell and vanish when map_og is destroyed.
		int[] bar_xIndex = new int[5]{-200,-15,00,15,200};
		int[] bar_zIndex = new int[5]{-200,-15,00,15,200};
		// Four cells per axis, one fewer than the number of boundaries.
		List<GameObject>[ , ] list_object_node = new List<GameObject>[4, 4];
		for (int i = 0; i < bar_xIndex.Length - 1; i++) {
			for (int j = 0; j < bar_zIndex.Length-1; j++){
				list_object_node[i, j] = new List<GameObject>();
				// Every mesh object is tested against every cell, so bucketing costs 16 passes
				// over the list.
				foreach(GameObject object_mesh in new_map){
					if(object_mesh.transform.position.x >= bar_xIndex[i]){
						if(object_mesh.transform.position.x < bar_xIndex[i + 1]){
							if(object_mesh.transform.position.z >= bar_zIndex[j]){
								if(object_mesh.transform.position.z < bar_zIndex[j + 1]){
									list_object_node[i, j].Add(object_mesh);	
								}	
							}
						}
					}
				}
			}
		}
		
		for (int i = 0; i < bar_xIndex.Length - 1; i++) {
			for (int j = 0; j < bar_zIndex.Length-1; j++){
				foreach(GameObject object_mesh in list_object_node[i, j]){
					// Objects whose filter has no mesh are left out of the merge.
					if(object_mesh.GetComponent<MeshFilter>().sharedMesh == null)
						continue;
					
					co.mesh = object_mesh.GetComponent<MeshFilter>().sharedMesh;
					// The world matrix bakes each tile's placement into the merged vertices, and
					// the new holder sits at the world origin, so the merged cell renders where
					// the tiles stood.
					co.transform = object_mesh.GetComponent<MeshFilter>().transform.localToWorldMatrix;
					combine.Add(co);		// Add completed combine item to list
				}
				
				// A cell object is created and registered even when its list is empty, so all 16
				// indices receive an entry.
				GameObject object_combined = newSubMesh(parentNode, combine, material);
				// A fresh list per cell keeps meshes from one cell out of the next.
				combine = new List<CombineInstance> ();
				
				// The flag decides whether the merged cell counts as ground or as grass.
				if (_existCol) {
					GameManager.Instance.SetGroundMesh (i, j, object_combined);
				} else {
					GameManager.Instance.SetGrassMesh (i, j, object_combined);
				}
			}
		}

		// Only the ground pass gets colliders, since merging removed the per-tile objects that
		// carried them.
		if (_existCol) {
			SetColider(parentNode, map_og);
		}

		// Destroy takes effect at the end of the frame, removing the original tiles and any
		// out-of-range ones.
		Destroy(map_og.gameObject);
	}

	private GameObject newSubMesh(Transform parentNode, List<CombineInstance> combine, Material mat) {
		// Create a new, combined mesh to contain the original meshes
		GameObject combinedMesh = new GameObject();
		
		combinedMesh.transform.parent = parentNode;
		MeshFilter filter = combinedMesh.AddComponent<MeshFilter>();
		filter.sharedMesh = new Mesh();
		// With Unity's default arguments, CombineMeshes merges everything into one submesh and
		// applies each instance's matrix, which is why one material is enough.
		filter.sharedMesh.CombineMeshes (combine.ToArray ());
		MeshRenderer renderer = combinedMesh.AddComponent<MeshRenderer>();
		renderer.sharedMaterial = mat;
		
		combinedMesh.SetActive (true);

		return combinedMesh;
	}

	/// <summary>
	/// Iterating a Transform visits only its direct children, so only top-level tiles with a
	/// BoxCollider are copied. Each copy keeps its collider but loses its renderer and mesh filter,
	/// which leaves invisible collision under a "colliders" node.
	/// </summary>
	private void SetColider(Transform parentNode, Transform map_og) {
		GameObject empty = new GameObject ("colliders");
		Transform colliderTrans = empty.transform;
		colliderTrans.parent = parentNode;
		//Collider captures trans
		foreach (Transform trans in map_og) {
			if(trans.GetComponent<BoxCollider>()){
				Transform newTilecollider =  Transform.Instantiate(trans, trans.position, trans.rotation);
				if(newTilecollider.GetComponent<MeshRenderer>()){
					// DestroyImmediate removes the components at once instead of at frame end.
					Object.DestroyImmediate(newTilecollider.GetComponent<MeshRenderer>()); 
				}
				if(newTilecollider.GetComponent<MeshFilter>()){
					Object.DestroyImmediate(newTilecollider.GetComponent<MeshFilter>()); 
				}
				newTilecollider.parent = colliderTrans;
				newTilecollider.gameObject.layer = trans.gameObject.layer;
			}
		}
	}
}
//--------------------------------------------------------------------------------------------
public class MapTileInfo
{
	/// <summary>
	/// One tile entry: slot 0 is the resource name, 1 to 3 the position, 4 the y rotation, 5 turns
	/// the collider on when non-empty, and 6 to 8 give an optional scale used only when slot 6 is
	/// non-empty.
	/// </summary>
	public string[] m = new string[9];
}
//--------------------------------------------------------------------------------------------
public class MapLoader: MonoBehaviour
{
	///--------------------------------------------------------------------------------------------
	private System.Action<Transform> callbackAction = null;
	///--------------------------------------------------------------------------------------------
	private Dictionary<string, GameObject> dicResources = new Dictionary<string, GameObject> (); 
	///--------------------------------------------------------------------------------------------
	private string folderName = string.Empty;

	//--------------------------------------------------------------------------------------------
	public void LoadMap(string _folderName, string _mapName, int _zone, System.Action<Transform> _action)
	{
		// Cached prefabs are keyed by resource name alone, so the cache is cleared when the folder
		// changes to avoid reusing prefabs from another folder.
		if (folderName != _folderName) {
			folderName = _folderName;
			dicResources.Clear();
		}

		// The callback is stored after the coroutine starts; this works because the coroutine
		// reads it only after several yields. A second call before the first load ends replaces
		// it.
		StartCoroutine(LoadMap_Coroutine(_folderName, _mapName, _zone));
		callbackAction = _action;
	}
	//--------------------------------------------------------------------------------------------
	IEnumerator LoadMap_Coroutine(string _folderName, string _mapName, int _zone)
	{
		Debug.Log (_folderName);
		Debug.Log (_mapName);
		
		// A missing map asset ends the load quietly, with no callback and no LoadSceneFinish.
		TextAsset textAsset = Resources.Load("Map/"+_mapName) as TextAsset;
		if(textAsset == null)
		{
			yield break;
		}
		
		// Json.NET maps each array element's "m" field onto MapTileInfo.
		List<MapTileInfo> mapTileInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<List<MapTileInfo>>(textAsset.text);
		
		Transform parentNode = new GameObject ("map").transform;
		Transform grassNode = new GameObject ("grass").transform;
		Transform dummyNode = new GameObject ("d").transform;
		Transform startNode = new GameObject ("start").transform;
		Transform breakableNode = new GameObject ("breakable").transform;
		Transform etcNode = new GameObject ("etc").transform;
		
		// Waits one frame before placing tiles.
		yield return null;
		
		int maxCount = mapTileInfo.Count;
		GameManager.Instance.SetLoadingGauge (0f, string.Empty);

		int count = 0;
		// An empty folder name stops the load here, after the group nodes were created and without
		// a callback.
		if (string.IsNullOrEmpty (_folderName)) {
			Debug.LogError ("Tile Folder Name is Null");
			yield break;
		}
		string finalFolderName = "Tile/"+_folderName + "/";
		Debug.Log (finalFolderName);
		for(int i = 0; i<maxCount; i++)
		{
			string resourceName = mapTileInfo[i].m[0];				//리소스 다운받을 이름
			float posX			= mapTileInfo[i].m[1].ToFloat();	//x
			float posY			= mapTileInfo[i].m[2].ToFloat();	//y
			float posZ			= mapTileInfo[i].m[3].ToFloat();	//z
			// A scale of zero means the prefab's own scale is kept (see the scaleX check further
			// down).
			float scaleX = 0f;
			float scaleY = 0f;
			float scaleZ = 0f;
			if(!string.IsNullOrEmpty(mapTileInfo[i].m[6])){
				scaleX = mapTileInfo[i].m[6].ToFloat ();
				scaleY = mapTileInfo[i].m[7].ToFloat ();
				scaleZ = mapTileInfo[i].m[8].ToFloat ();
			}
			// Any non-empty text in slot 5 enables the tile's BoxCollider; an empty slot disables
			// it.
			bool isColliderEnable = !string.IsNullOrEmpty(mapTileInfo[i].m[5]);//확인해서 colider 비활성화
			
			float rotY			= mapTileInfo[i].m[4].ToFloat();	//rotate y
			
			Transform trans = null;
			
			if(dicResources.ContainsKey(resourceName))
			{
				trans = (Transform)Object.Instantiate(dicResources[resourceName].transform);
			}
			else
			{
				GameObject go = Resources.Load(finalFolderName+resourceName) as GameObject;
				// Names that fail to load are not cached, so every later tile with that name tries
				// Resources.Load again.
				if(go != null)
				{
					dicResources.Add(resourceName,go);
					trans = (Transform)Object.Instantiate(go.transform);
				}
			}
			
			// With no prefab, an empty marker object named after the resource is made instead;
			// "d_start" goes under the start node and every other marker goes under "d".
			if(trans == null)
			{
				trans = new GameObject (resourceName).transform;
				if (resourceName == "d_start")
				{
					trans.parent = startNode;
				}
				else
				{
					trans.parent = dummyNode;
				}
			}
			else if (trans.gameObject.layer == 16) {
				trans.parent = breakableNode;
			}
			else if (trans.gameObject.layer == 17) {
				trans.parent = etcNode;
				// Renaming replaces the "(Clone)" suffix Instantiate adds, so these objects can be
				// found by their resource name.
				trans.name = resourceName;
			}
			else if (trans.gameObject.layer == 18) {
				trans.parent = grassNode;
			}
			else
			{
				// Tiles on any other layer form the ground group that is merged into meshes and
				// given copied colliders.
				trans.parent = parentNode;
			}
			
			BoxCollider col = trans.GetComponent<BoxCollider>();
			if(col != null)
			{
				col.enabled = isColliderEnable;
			}
			
			// World position is set after parenting, so the group nodes' own transforms do not
			// shift the tile.
			trans.position = new Vector3(posX, posY, posZ);
			trans.rotation = Quaternion.Euler(0,rotY,0);
			if (scaleX > 0) {
				trans.localScale = new Vector3 (scaleX, scaleY, scaleZ);	
			}
			
			// The counter reaches 51 after 51 tiles, so the load yields on every 52nd tile. The
			// gauge then shows i/maxCount; for example, tile 51 of 520 gives about 0.098.
			if (count > 50) {
				yield return null;
				count = 0;
				GameManager.Instance.SetLoadingGauge((float)i / (float)maxCount, string.Empty);
			}
			else
				count++;
		}
		//맵 전체 Combine Mesh 영역 
		Transform newMapTrans = new GameObject ("newMap").transform;
		// Only these groups move under the new root. The ground and grass groups are destroyed by
		// CombineTiles once merged, and their merged cells are placed under this root.
		dummyNode.parent = newMapTrans;
		startNode.parent = newMapTrans;
		breakableNode.parent = newMapTrans;
		etcNode.parent = newMapTrans;


		//맵 지면!
		MapCombine_Devide mapCombine = GetComponent<MapCombine_Devide>() as MapCombine_Devide;
		// Requires a MapCombine_Devide on the same object; GetComponent returns null otherwise.
		mapCombine.CombineTiles (newMapTrans, parentNode, true);
		//맵 길!
		if (grassNode.childCount > 0) {
			mapCombine = GetComponent<MapCombine_Devide>() as MapCombine_Devide;
			mapCombine.CombineTiles (newMapTrans, grassNode, false);
		}

		yield return null;
		// The map name is recorded before the callback runs, so the callback can read it.
		VGameData.VPlayerManager.Instance.SetMapName (_mapName);
		//end map

		if (callbackAction != null) {
			callbackAction (newMapTrans);
		}
		yield return null;
		GameManager.Instance.SetLoadingGauge (1, string.Empty);

		// Loading is reported finished only after the gauge is set to full.
		GameManager.Instance.LoadSceneFinish ();
	}
}
