using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// The common popups: a message with a confirm button (CONFIRM), yes/no buttons (YESNO), a button that leads somewhere
// (ACTION), an offer to watch an ad (ADS), or a toast that goes by itself (TOAST). Popups stack: the last one shown is
// answered first. The manager stands on the root of its view, the prefab UI/popup_common: the last popup's texts on
// its labels, its buttons wired to OnClick_Yes / OnClick_No.
public class CommonPopupManager : MonoBehaviour
{
	public GameObject	set_popup;
	public UILabel		txt_title;
	public UILabel		txt_message;
	public UILabel		txt_yes;
	public UILabel		txt_no;
	public UISprite		icon;
	public GameObject	bt_yes;
	public GameObject	bt_no;

	public enum ePopupType
	{
		CONFIRM,
		YESNO,
		ACTION,
		ADS,
		TOAST,
	}

	public class PopupInfo
	{
		public ePopupType		type;
		public string			message;
		public string			title;
		public string			yesText;
		public string			noText;
		public string			iconName;
		public System.Action	yesAction;
		public System.Action	noAction;
	}

	public const float ToastTime = 2f;

	private List<PopupInfo> popupStack = new List<PopupInfo>();

	private static CommonPopupManager s_instance = null;

	public static CommonPopupManager Instance
	{
		get
		{
			if (s_instance == null)
				s_instance = FindObjectOfType<CommonPopupManager>();
			if (s_instance == null)
			{
				GameObject obj = (GameObject)Instantiate(Resources.Load("UI/popup_common"));
				obj.name = "CommonPopupManager";
				DontDestroyOnLoad(obj);
				s_instance = obj.GetComponent<CommonPopupManager>();
				s_instance.Refresh();
			}
			return s_instance;
		}
	}

	public PopupInfo CurrentPopup
	{
		get { return popupStack.Count > 0 ? popupStack[popupStack.Count - 1] : null; }
	}

	// _iconName and _yesText: the yes button's icon and text (a cost beside its icon, or where an ACTION leads).
	public void StartPopup(ePopupType _type, string _message, System.Action _yesAction = null, System.Action _noAction = null,
		string _iconName = "", string _yesText = "", string _title = "", string _noText = "")
	{
		PopupInfo info = new PopupInfo();
		info.type = _type;
		info.message = _message;
		info.title = _title;
		info.yesText = string.IsNullOrEmpty(_yesText) ? Localization.Get(_type == ePopupType.YESNO ? "yes" : "confirm") : _yesText;
		info.noText = string.IsNullOrEmpty(_noText) ? Localization.Get("no") : _noText;
		info.iconName = _iconName;
		info.yesAction = _yesAction;
		info.noAction = _noAction;

		Debug.Log("[Popup " + _type + "] " + (string.IsNullOrEmpty(_title) ? string.Empty : _title + " : ") + _message);

		if (_type == ePopupType.TOAST)
		{
			StartCoroutine(Toast_Coroutine(info));
			return;
		}
		popupStack.Add(info);
		Refresh();
	}

	private IEnumerator Toast_Coroutine(PopupInfo _info)
	{
		popupStack.Add(_info);
		Refresh();
		yield return new WaitForSeconds(ToastTime);
		popupStack.Remove(_info);
		Refresh();
	}

	// The view shows the last popup: a toast has no buttons, a confirm no "no".
	private void Refresh()
	{
		PopupInfo info = CurrentPopup;
		set_popup.SetActive(info != null);
		if (info == null)
			return;
		txt_title.text = info.title;
		txt_message.text = info.message;
		txt_yes.text = info.yesText;
		txt_no.text = info.noText;
		icon.spriteName = info.iconName;
		icon.gameObject.SetActive(!string.IsNullOrEmpty(info.iconName));
		bt_yes.SetActive(info.type != ePopupType.TOAST);
		bt_no.SetActive(info.type != ePopupType.TOAST && info.type != ePopupType.CONFIRM);
	}

	// An error: the key's text of the localization (the key itself where it has none), as a toast.
	public void SimpleError(string _key)
	{
		SimpleError_Direct(Localization.Get(_key));
	}

	public void SimpleError_Direct(string _text)
	{
		StartPopup(ePopupType.TOAST, _text);
	}

	public void ShortGold()
	{
		SimpleError("error_shortGold");
	}

	public void ShortGem()
	{
		SimpleError("error_shortGem");
	}

	public bool IsPopup()
	{
		return popupStack.Count > 0;
	}

	// The back key: closes the last popup as its "no" would; false when none is open.
	public bool IsClose()
	{
		if (popupStack.Count == 0)
			return false;
		OnClick_No();
		return true;
	}

	public void OnClick_Yes()
	{
		Close(true);
	}

	public void OnClick_No()
	{
		Close(false);
	}

	private void Close(bool _yes)
	{
		PopupInfo info = CurrentPopup;
		if (info == null)
			return;
		popupStack.RemoveAt(popupStack.Count - 1);
		Refresh();

		System.Action action = (_yes || info.type == ePopupType.CONFIRM) ? info.yesAction : info.noAction;
		if (action != null)
			action();
	}
}
