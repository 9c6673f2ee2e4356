/*
 * Backs the quit dialog: Quit asks the game manager to confirm the exit, and CloseUI closes the
 * Quit UI set.
 */
using UnityEngine;
using VGameData;

public class UI_Quit : MonoBehaviour
{
	void Start()
	{
	}

	public void OnStartUI()
	{
	}

	public void OnCloseUI()
	{
	}

	public void Quit()
	{
		GameManager.Instance.ApplicationQuit_Confirm();
	}

	public void CloseUI()
	{
		HFramework.Singleton<UI_Control>.Instance.CloseUI(eGUISetID.Quit);
	}
}
