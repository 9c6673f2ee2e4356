/*
 * Opens a dark chest with either a key item or gems. OnStartUI shows how many keys the player owns
 * and what the next gem open costs. The gem price row is the one whose _index minus 1 equals the
 * saved counter "DarknessOpenCnt". A key open sends request parameter "1". A gem open sends
 * parameter "2" together with the counter, and after a successful reply it increments the counter
 * and shows the next price.
 */
using System.Collections.Generic;
using UnityEngine;
using HFramework.Net;
using VGameData;
using HFramework;
using GameAsset;
using System;

public class Popup_DarkBox : MonoBehaviour
{
    UILabel keyCount;
    UILabel gemCount;

    static System.Action<NetPackage> openCallback;

    void Awake()
    {
        // Both labels are found by their place in the prefab hierarchy.
        keyCount = transform.GetChild(0).GetChild(1).GetComponent<UILabel>();
        gemCount = transform.Find("set_openGem").GetChild(1).GetComponent<UILabel>();
    }

    void OnStartUI()
    {
        // Only the first material found for this effect and ID is counted. A missing material or a
        // count of zero both show "0".
        List<VGMaterialInfo> result = VMaterialManager.Instance.FindEffectType(eItemEffectType.CAMP_BOX_OPENKEY, "OPEN_DARK_CHEST");
        if (result != null && result.Count > 0)
        {
            if (result[0].GetCount() > 0)
            {
                keyCount.text = result[0].GetCount().ToString();
            }
            else
            {
                keyCount.text = "0";
            }
        }
        else
        {
            keyCount.text = "0";
        }

        int openCnt = VGSaveData.Get("DarknessOpenCnt", 0).ToInt();
        // For example, a counter of 0 selects the row with _index 1, and 2 selects _index 3. When
        // no row matches, the gem label keeps its earlier text.
        T_Camp_Darkness_Chest_Open openCost = AssetManager.Instance.darknessOpen.Find(m => { return m._index - 1 == openCnt; });
        if (openCost != null)
            gemCount.text = openCost._need_gem.ToString();
    }

    public void OnClick_OpenWithkey()
    {
        List<VGMaterialInfo> result = VMaterialManager.Instance.FindEffectType(eItemEffectType.CAMP_BOX_OPENKEY, "OPEN_DARK_CHEST");
        bool noKey = false;
        if(result == null || result.Count <= 0)
        {
            noKey = true;
        }
        else
        {
            if(result[0].GetCount() <= 0)
            {
                noKey = true;
            }
        }
        if(noKey == true)
        {
            CommonPopupManager.Instance.SimpleError("error_noEnoughDarkKey");
            return;
        }

        VNetwork.CUserRewardPacket packet = new VNetwork.CUserRewardPacket();
        packet.reqType = eUserRewardType.DARKNESS_BOX_OPEN;
        packet.paramStr = "1";
        // The key open has an empty success callback and no failure callback, and it blocks input
        // while loading.
        VGameData.VRewardManager.Instance.SendRequest(packet, (NetPackage netPackage) =>
        {
            
        }, null, (int)eNetLoading.Show_Block);
    }


    public void OnClick_OpenWithGem()
    {
        int openCnt = VGSaveData.Get("DarknessOpenCnt", 0).ToInt();
        T_Camp_Darkness_Chest_Open openCost = AssetManager.Instance.darknessOpen.Find(m => { return m._index - 1 == openCnt; });
        // No price row for the current counter means no gem opens are left, so the request is
        // never sent.
        if(openCost == null)
        {
            CommonPopupManager.Instance.SimpleError("error_notTodayRemainBoxOpen");
            return;
        }
        int usedGem = openCost._need_gem;
        if (VRewardManager.Instance.IsValid(defRewardType.GEM, string.Empty, -usedGem) == false)
        {
            return;
        }

        VNetwork.CUserRewardPacket packet = new VNetwork.CUserRewardPacket();
        packet.reqType = eUserRewardType.DARKNESS_BOX_OPEN;
        packet.paramStr = "2";

        // The counter is sent with the request, so the server receives the open number that the
        // price was based on.
        packet.resultStr1 = openCnt.ToString();
        VGameData.VRewardManager.Instance.SendRequest(packet, (NetPackage netPackage) =>
        {
            ActionResult result = netPackage.GetResponseData();
            
            // The counter is read again from the save, incremented and stored, and then the next
            // price is shown. For example, 2 becomes 3, and the row with _index 4 is displayed.
            openCnt = VGSaveData.Get("DarknessOpenCnt", 0).ToInt();
            ++openCnt;
            VGSaveData.Set("DarknessOpenCnt", openCnt);
            openCost = AssetManager.Instance.darknessOpen.Find(m => { return m._index - 1 == openCnt; });
            if (openCost != null)
                gemCount.text = openCost._need_gem.ToString();
        }, null, (int)eNetLoading.Show_Block);
    }

    public void OnClick_OpenRewardList()
    {
        Singleton<UI_Control>.Instance.UIOn_DarknessReward();
    }
}
