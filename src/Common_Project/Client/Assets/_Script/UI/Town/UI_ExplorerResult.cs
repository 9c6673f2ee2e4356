/*
 * Shows the outcome panel after a run. A clear reveals reward cubes, and a defeat animates a
 * four-row gold breakdown. Both paths end by showing the return button, whose click removes the
 * blur and runs the callback stored by ShowStageClearPopup. ShowStageClearPopup must be called
 * first, because it stores the gold amount and the callback that the later steps read.
 */
using UnityEngine;
using System.Collections;
using HFramework;
using VGameData;
using System.Collections.Generic;
using System;

public class UI_ExplorerResult : MonoBehaviour
{
    Action afterAction;

    Transform set_clear;
    Transform set_fail;
    Transform bt_camp;
    int beforeGold;

    public AudioClip sfx_victory;
    public AudioClip sfx_defeat;

	void Awake()
    {
        Transform myTrans = transform;
        set_clear = myTrans.Find("set_clear");
        set_fail = myTrans.Find("set_fail");
        bt_camp = myTrans.Find("set_bts");
    }

    /// <summary>
    /// Any _isClear above 0 counts as a clear. ShowRewardCube then tells 1 apart from 2. The return
    /// button stays hidden until the reward or gold reveal has finished.
    /// </summary>
    public void ShowStageClearPopup(int _isClear, int _beforeGold, Action _afterAction, int _addCubeCount)
    {
        GameManager.Instance.BlurOn(true);
        UIRefreshManager.Instance.RefreshAutoAcitve(false);
        gameObject.SetActive(true);
        bt_camp.gameObject.SetActive(false);
        beforeGold = _beforeGold;
        afterAction = _afterAction;

        if(_isClear > 0)
        {
            //clear
            set_clear.gameObject.SetActive(true);
            set_fail.gameObject.SetActive(false);
            UI_Control.Instance.GetSoundObj().TempSoundInterrupt(sfx_victory);
            StartCoroutine(ShowRewardCube(_isClear, _addCubeCount));
            UIRefreshManager.Instance.SetReadyReview();
        }
        else
        {
            //defeat
            set_clear.gameObject.SetActive(false);
            set_fail.gameObject.SetActive(true);
            UI_Control.Instance.GetSoundObj().TempSoundInterrupt(sfx_defeat);
            StartCoroutine(ShowGold());
        }
    }

    IEnumerator ShowRewardCube(int _isClear, int _addCubeCount)
    {
        WaitForSeconds wait = new WaitForSeconds(0.2f);
        Transform set_reward = set_clear.GetChild(1);

        // In SEASON mode, result 1 shows the first _addCubeCount reward icons at positions from
        // SetIconArrayPosX, so 3 cubes use children 0 to 2. Result 2, and every other mode, hides
        // the reward row.
        if(VUserManager.Instance.GameMode == (int)CBossData.Type.SEASON)
        {
            if(_isClear == 1)
            {
                for(int i = 0; i < set_reward.childCount; ++i)
                {
                    if(i < _addCubeCount)
                    {
                        Transform item = set_reward.GetChild(i);
                        item.gameObject.SetActive(true);
                        item.localPosition = GameManager.Instance.SetIconArrayPosX(_addCubeCount, i);
                    }
                    else
                    {
                        set_reward.GetChild(i).gameObject.SetActive(false);
                    }
                }
            }
            else if(_isClear == 2)
            {
                set_reward.gameObject.SetActive(false);
            }
        }
        else
        {
            set_reward.gameObject.SetActive(false);
        }        

        yield return wait;

        bt_camp.gameObject.SetActive(true);
    }

    IEnumerator ShowGold()
    {
        Transform set_gold = set_fail.GetChild(1);

        for(int i = 0; i < 4; ++i)
        {
            set_gold.GetChild(i).gameObject.SetActive(false);
        }

        // RAID defeats show no gold breakdown, only the return button after 0.3 s.
        if (VUserManager.Instance.GameMode == (int)CBossData.Type.RAID)
        {
            yield return new WaitForSeconds(0.3f);
            bt_camp.gameObject.SetActive(true);
        }
        else
        {
            int[] values = new int[4];

            // Example: beforeGold 1000, INIT_GOLD_SAVE 30 and a skill value of 10 give a lost
            // amount of 700 and a skill save of 100. That makes saveGoldVal 600 and the last row
            // 1000 - 600 = 400.
            float defaultSaveRatio = VGConfig.Instance.Get("INIT_GOLD_SAVE").ToFloat();
            int defaultLostGold = (int)(beforeGold * (1f - (defaultSaveRatio / 100f)));
            int skillSaveGoldVal = (int)(beforeGold * (VMPartySkill.Instance.GetSaveGold() / 100f));
            int saveGoldVal = defaultLostGold - skillSaveGoldVal;

            values[0] = beforeGold;
            values[1] = defaultLostGold;
            values[2] = skillSaveGoldVal;
            values[3] = beforeGold - saveGoldVal;

            WaitForSeconds wait = new WaitForSeconds(0.3f);

            for(int i = 0; i < 4; ++i)
            {
                set_gold.GetChild(i).gameObject.SetActive(true);
                
                UILabel label = set_gold.GetChild(i).GetChild(0).GetComponent<UILabel>();

                // Each row counts up from 0 to its value over 0.3 s, and the rows appear 0.3 s
                // apart.
                GameManager.Instance.PointAnimation(label, 0, 0.3f, 0, values[i]);

                yield return wait;
            }

            yield return wait;
            bt_camp.gameObject.SetActive(true);
        }
    }

    public void OnClick_GoCamp()
    {
        // With no stored callback, the click does nothing and the blur stays on.
        if(afterAction != null)
        {
            GameManager.Instance.BlurOn(false);
            afterAction();
        }
    }
}
