/*
 * Fills the guide popup from localization keys built from the open Main1 UI id and its submenu
 * index. The _1 key is the title, and keys _2 through _9 are joined as paragraphs, stopping at the
 * first key that does not exist.
 */
using UnityEngine;
using VGameData;

public class UI_Guide : MonoBehaviour
{
    public UILabel txt_title;
    public UILabel txt_context;

    void Awake ()
	{
	}
	
	public void OnStartUI ()
	{
        eGUISetID guiID = HFramework.Singleton<UI_Control>.Instance.GetOpenUIID(eGUILayer.Main1);
        int submenuID = HFramework.Singleton<UI_Control>.Instance.GetSubMenuIndex();
        string UIID = ((int)guiID).ToString() + "_" + submenuID + "_";
        txt_title.text = Localization.Get("UI_GUIDE_" + UIID + "1");

        string keyText = "UI_GUIDE_" + UIID;
        string text = string.Empty;
        for (int i = 2; i < 10; i++)
        {
            string key = keyText + i;
            if (Localization.Exists(key))
                text += Localization.Get(key) + "\n\n";
            else
                break;
        }
        txt_context.text = text;
    }
}
