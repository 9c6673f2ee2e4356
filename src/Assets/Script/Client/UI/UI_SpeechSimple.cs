/*
 * Shows a speech bubble with optional target, portrait and name, and hides it after five seconds
 * or on ShowSpeechOff. The caller's callback runs once when the object is disabled, whatever the
 * cause.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_SpeechSimple : MonoBehaviour
{
	private Coroutine coroutine;
	private Transform context;
	private System.Action disableAction;

	private void Awake()
	{
		context = transform.GetChild(0);
	}

	public void ShowSpeechOn(Transform _target, string _sprName, string _speech, string _name, System.Action _disableAction)
	{
		gameObject.SetActive(true);
		if (_target != null)
		{
			GetComponent<UIFollowTarget>().target = _target;
		}

		if(string.IsNullOrEmpty(_sprName) == false)
		{
			context.Find("portrait").GetComponent<UISprite>().spriteName = _sprName;
		}

		if (string.IsNullOrEmpty(_name) == false)
		{
			context.Find("txt_name").GetComponent<UILabel>().text = _name;
		}

		Transform spe = context.Find("txt_speech");
		spe.GetComponent<UILabel>().text = _speech;

		disableAction = _disableAction;

		// Stopping the old timer makes a repeated call restart the full five seconds.
		if (coroutine != null)
		{
			StopCoroutine(coroutine);
		}
		coroutine = StartCoroutine(Disable_Coroutine());
	}

	private IEnumerator Disable_Coroutine()
	{
		yield return new WaitForSeconds(5.0f);
		gameObject.SetActive(false);
	}

	/// <summary>
	/// The callback is cleared after running so it fires once per ShowSpeechOn; a newer call
	/// replaces it without invoking the old one.
	/// </summary>
	private void OnDisable()
	{
		if (disableAction != null)
		{
			disableAction();
			disableAction = null;
		}
		StopAllCoroutines();
	}

	public void ShowSpeechOff()
	{
		if (coroutine != null)
		{
			StopCoroutine(coroutine);
		}
		gameObject.SetActive(false);
	}
}
