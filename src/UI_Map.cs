/*
 * Puts the world-map texture on the minimap and places the player marker by mapping the player's
 * world x/z onto the map's local x/y at scale 8.4.
 */
using UnityEngine;

public class UI_Map : MonoBehaviour {

	public Transform img;
	public Transform point;
	public Transform icons;

	Transform target;

	void OnStartUI()
	{
		Texture worldMapTex = UIRefreshManager.Instance.GetMiniMapTex ();
		img.GetComponent<MeshRenderer> ().material.mainTexture = worldMapTex;

		if (target == null)
		{
			// The player transform is found by tag once, then cached for later openings.
			target = GameObject.FindWithTag ("Player").transform;
		}

		Vector3 playerPos = target.position;
		playerPos.y = playerPos.z;
		playerPos.z = 0;
		point.localPosition = playerPos*8.4f;
	}
}
