/*
 * Pools effect prefabs loaded from Resources under "Skill_Passive/", keyed by resource name.
 * ShowSkillEffect reuses an inactive instance or clones a new one, points its FollowTarget at the
 * given parent, renames it to the caller's ID and activates it. ClearSkillEffect later finds
 * instances by that ID and deactivates them, which returns them to the pool for reuse.
 */
using System.Collections.Generic;
using UnityEngine;

public class PassiveEffectManager : MonoBehaviour {
	private static PassiveEffectManager s_instance = null;
	
	private string folderName = "Skill_Passive/";

	Dictionary<string, List<Transform>> dicResources;
	

	/// <summary>
	/// On first access this looks for an existing component in the scene, creates a GameObject
	/// holding one if none is found, and caches the result in s_instance.
	/// </summary>
	public static PassiveEffectManager Instance {
		get {
			if (null == s_instance) {
				s_instance = FindObjectOfType(typeof(PassiveEffectManager)) as PassiveEffectManager;
				if (null == s_instance) {
					GameObject obj = new GameObject("PassiveEffectManager");
					s_instance = obj.AddComponent(typeof(PassiveEffectManager)) as PassiveEffectManager;
				}
			}
			return s_instance;
		}
	}

	void Awake()
	{
		dicResources = new Dictionary<string, List<Transform>>();
		effectTrans = new List<Transform>();
	}

	/// <summary>
	/// 각종 Effect를 불러오는 함수
	/// </summary>
	/// <param name="_resName">Resources 경로</param>
	/// <param name="_parent">불러오는 곳 타겟</param>
	public Transform ShowSkillEffect(string _resName, Transform _parent, string _uniqID)
	{
		Debug.Log("LoadSkillEffect  -  " + _resName + "   target :  " + _parent.name);

		Transform trans = null;
		if (dicResources.ContainsKey(_resName) == true) {
			List<Transform> trLists = dicResources[_resName];
			if (trLists == null) return null;

			int iCnt = trLists.Count;
			if (iCnt == 0) return null;
			for (int i = 0; i < iCnt; ++i)
			{
				if (trLists[i].gameObject.activeSelf == false)
				{
					trans = trLists [i];
					break;
				}
			}
			// When every pooled instance is active, the first one is cloned. Instantiate copies
			// its FollowTarget component, so the GetComponent call below finds one on the clone
			// too.
			if (trans == null && trLists[0] != null) {
				trans = Instantiate(trLists[0]) as Transform;
				trLists.Add (trans);
			}

		} else {
			GameObject obj = Resources.Load( folderName + _resName ) as GameObject;
			if(obj != null) {
				List<Transform> trLists = new List<Transform> ();
				trans = Instantiate( obj.transform ) as Transform;
				trans.gameObject.AddComponent<FollowTarget>();
				trLists.Add (trans);
				dicResources.Add (_resName, trLists);
			}
			else { 
				// A prefab that failed to load is cached as null, so later calls return null
				// through the check above without loading again.
				dicResources.Add (_resName, null);
			}
		}

		if (trans == null)
			return null;

		trans.gameObject.GetComponent<FollowTarget>().SetTarget(_parent);

		trans.name = _uniqID;

		trans.gameObject.SetActive (true);

		return trans;
	}

	public void ClearSkillEffect(string _resName, string _uniqID)
	{
		if (dicResources.ContainsKey(_resName) == true) {
			if (dicResources [_resName] == null)
				return;

			// Instances are matched by GameObject name, which ShowSkillEffect set to the unique
			// ID, so every active instance sharing that ID is deactivated.
			List<Transform> trans = dicResources[_resName].FindAll (m => m.name.Equals (_uniqID));

			if (trans != null && trans.Count > 0) {
				for (int i = 0; i < trans.Count; ++i) 
					trans [i].gameObject.SetActive (false);
			}
		}
	}

	private List<Transform> effectTrans;
	public void ClearAllEffectTrans()
	{
		for (int i = 0; i < effectTrans.Count; ++i) {
			Destroy (effectTrans [i].gameObject);
		}
		effectTrans.Clear ();
	}
}
