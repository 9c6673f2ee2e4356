using UnityEngine;

// The base of the popup managers that live once under the NGUI root (IndicatePopupManager...): Init makes the
// manager's object there; a tap on the popup's close calls OnClose, where the manager puts back what it showed.
public class SingletonePopupManager : MonoBehaviour
{
    /// <summary>
    /// Parents with worldPositionStays false, so the new object keeps its local position, rotation
    /// and scale under the UI root.
    /// </summary>
    protected static GameObject Init(string _name)
    {
        GameObject obj = new GameObject(_name);
        obj.transform.SetParent(UIRefreshManager.Instance.GetRootUI(), false);
        return obj;
    }

    /// <summary>
    /// Only hides the object. It stays under the root for the next show.
    /// </summary>
    protected virtual void OnClose()
    {
        gameObject.SetActive(false);
    }

    // The popup's close button.
    public void OnClick_Close()
    {
        OnClose();
    }
}
