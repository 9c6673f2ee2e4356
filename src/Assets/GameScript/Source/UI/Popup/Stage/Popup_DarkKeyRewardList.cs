/*
 * Fills three reward lists in Awake from the darkness chest reward table, once for the popup's
 * lifetime. The table order decides the list: the first five rows go to List_2, the next five to
 * List_1, and all others to List_0. Each entry is a clone of rewardItem. Its icon comes from the
 * material whose string ID matches the reward, and its label shows the amount.
 */
using System.Collections.Generic;
using UnityEngine;
using VGameData;
using HFramework;
using GameAsset;

public class Popup_DarkKeyRewardList : MonoBehaviour
{
    public GameObject rewardItem;

    void Awake()
    {
        List<T_Camp_Darkness_Chest_Reward> tableValues = AssetManager.Instance.darknessReward.GetList();
        Transform list0 = transform.GetChild(0).Find("List_0");
        Transform list1 = transform.GetChild(0).Find("List_1");
        Transform list2 = transform.GetChild(0).Find("List_2");
        for (int i = 0; i < tableValues.Count; i++)
        {
            // The material is matched by string ID, and a matching material must exist, since its
            // resource name is read without a check.
            T_Item_Material_Info matInfo = AssetManager.Instance.item_Material_Info.Find(m => { return m._str_ID == tableValues[i]._reward_strID; });

            // For example, row 3 goes to List_2, row 7 to List_1, and row 12 to List_0.
            if (i < 5)
            {
                Transform target = NGUITools.AddChild(list2.gameObject, rewardItem).transform;
                UISprite icon = target.GetChild(0).GetComponent<UISprite>();
                UILabel label = target.GetChild(1).GetComponent<UILabel>();

                icon.spriteName = matInfo._res_name;
                // The label is "x" followed by the amount, so a value of 3 shows "x3".
                label.text = "x" + tableValues[i]._reward_value.ToString();
            }

            else if(i < 10)
            {
                Transform target = NGUITools.AddChild(list1.gameObject, rewardItem).transform;
                UISprite icon = target.GetChild(0).GetComponent<UISprite>();
                UILabel label = target.GetChild(1).GetComponent<UILabel>();

                icon.spriteName = matInfo._res_name;
                label.text = "x" + tableValues[i]._reward_value.ToString();
            }

            else
            {
                Transform target = NGUITools.AddChild(list0.gameObject, rewardItem).transform;
                UISprite icon = target.GetChild(0).GetComponent<UISprite>();
                UILabel label = target.GetChild(1).GetComponent<UILabel>();

                icon.spriteName = matInfo._res_name;
                label.text = "x" + tableValues[i]._reward_value.ToString();
            }
        }
    }
    
}
