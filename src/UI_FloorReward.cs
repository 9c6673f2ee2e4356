/*
 * Plays a floor-reward sequence. A box grows from zero to 14x scale and plays its open animation
 * at half speed. The reward and a particle burst are then shown, and after a pause the box shrinks
 * away and the player moves to the next stage. ShowFloorReward activates the object before
 * starting the coroutine, because a coroutine cannot start on an inactive object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_FloorReward : MonoBehaviour
{
    static System.Action bll;
    private Transform myTransform;

    void Awake()
    {
        myTransform = transform;
    }

    public void ShowFloorReward(bool _autoMode, int _rewardType, int _rewardID, int _rewardValue)
    {
		gameObject.SetActive (true);
        StartCoroutine(ShowFloorReward_Coroutine(_autoMode, _rewardType, _rewardID, _rewardValue));
    }

    IEnumerator ShowFloorReward_Coroutine(bool _autoMode, int _rewardType, int _rewardID, int _rewardValue)
    {
        Transform boxTrans = myTransform.GetChild(0).GetChild(0);
        boxTrans.localScale = Vector3.zero;
        Vector3 targetScale = Vector3.one * 14f;

        // At 400 units per second the 0-to-14 growth takes about 0.035 seconds. MoveTowards lands
        // exactly on the target, so the equality test does end the loop.
        while (boxTrans.localScale != targetScale)
        {
            boxTrans.localScale = Vector3.MoveTowards(boxTrans.localScale, targetScale, Time.deltaTime * 400f);
            yield return null;
        }
        
        Animation anim = boxTrans.GetComponent<Animation>();
        anim.Stop();
        anim.Play();
        // Halving the BoxOpen speed doubles the clip's play time; the following half-second wait
        // does not wait for the clip to finish.
        anim["BoxOpen"].speed = 0.5f;
        yield return new WaitForSeconds(0.5f);
        
        // The second child holds the reward display. It stays visible through the 1.5-second pause
        // and is hidden only after the box has shrunk.
        myTransform.GetChild(1).gameObject.SetActive(true);
        UIRefreshManager.Instance.ShowGetItem(_rewardType, _rewardID.ToString(), _rewardValue);
        myTransform.GetChild(0).GetChild(1).GetComponent<ParticleSystem>().Play();

        yield return new WaitForSeconds(1.5f);

        while (boxTrans.localScale != Vector3.zero)
        {
            boxTrans.localScale = Vector3.MoveTowards(boxTrans.localScale, Vector3.zero, Time.deltaTime * 400f);
            yield return null;
        }
        
        myTransform.GetChild(1).gameObject.SetActive(false);
        yield return new WaitForSeconds(0.5f);

        // NextStage needs an object tagged Player that carries a Player component.
        NextStage();
    }

    public void UseFeatherConfirm()
    {
        string txt = Localization.Get("confirm_useFeather");

        CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.YESNO,
            txt,
            delegate ()
            {
                // On Yes, the first normal-category item with effect REWARD_RETURN is used once.
                // If there is none, an error popup is shown instead.
                List<VGameData.VGItemInfo> itemList = HFramework.Singleton<VGameData.VItemManager>.Instance.FindEffectType((int)eItemCategory.Normal, "REWARD_RETURN");

                if (itemList.Count > 0)
                {
                    HFramework.Singleton<VGameData.VItemManager>.Instance.SetUseItem(itemList[0], 1, 0);
                }
                else
                {
                    CommonPopupManager.Instance.SimpleError("error_notEnoughFeather2");
                    return;
                }
            }
        );
    }

    public void OnClickRetreat()
    {
    }

    void OnClickRetreatConfirm()
    {
    }

    public void NextStage()
    {
        GameObject.FindWithTag("Player").GetComponent<Player>().NextStage();
    }
}
