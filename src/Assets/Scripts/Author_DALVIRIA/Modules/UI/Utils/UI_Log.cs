using UnityEngine;

public class UI_Log : MonoBehaviour 
{
    #region INTERFACE DELEGATE
    #endregion INTERFACE DELEGATE

    #region INSPECTOR PUBLIC
    #endregion

    #region PRIVATE MEMBER
	
	#endregion			// End of PRIVATE MEMBER

    #region PROPERTIES

    #endregion			// End of PROPERTIES
	
	#region MONOBEHAVIOUR METHOD

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	
	#endregion
}
