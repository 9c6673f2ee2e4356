/*
 * Shows the cost of awakening a character to its next grade and sends the awakening request.
 * SetPlayer and ReOpenUI both redraw through ShowUI. ShowUI looks up the awakening row matching
 * the unit's job type and current grade, then colours the gold and material costs against what the
 * player holds. ClickYes checks level requirements, repeats the same row lookup, and after a
 * confirm popup validates the costs and sends a reward request. Its response drives SoulAwaken on
 * the unit and opens the result screen.
 */
using UnityEngine;
using VGameData;
using System;


public class UI_SoulAwaken : MonoBehaviour {



    Transform myTransform;
    Transform set_info;
    Transform set_cost;

    VGameData.VPlayerUnit pPlayerUnit;

    Transform[] set_soul = new Transform[2];

    void Awake()
    {
        Transform trans = this.transform;

        // Relies on child order: child 0 holds the before/after portraits and child 1 holds the
        // cost labels.
        set_info = trans.GetChild(0);
        set_cost = trans.GetChild(1);
        
    }

    void OnStartUI()
    {


    }

    public void SetPlayer(VGameData.VPlayerUnit _player)
    {
        pPlayerUnit = _player;
        ShowUI();
        
    }

    /// <summary>
    /// Redraws from the stored unit, so reopening shows current gold and material counts.
    /// </summary>
    void ReOpenUI()
    {
        ShowUI();
    }

    void ShowUI()
    {
        // Before SetPlayer has run, the panel is left unchanged.
        if (pPlayerUnit == null) return;
        

        Transform trans_before = set_info.GetChild(0);
        Transform trans_after = set_info.GetChild(1);

        Texture tex_before = VGameData.VPlayerManager.Instance.GetPortrait(pPlayerUnit.GetResName());
        // Both portraits use the same texture; only the grade bars differ.
        Texture tex_after = tex_before;

        trans_before.GetChild(0).GetComponent<UITexture>().mainTexture = tex_before;
        trans_after.GetChild(0).GetComponent<UITexture>().mainTexture = tex_after;
        // Each grade is 80 pixels of bar, so grade 3 gives 240 before and 320 after.
        trans_before.GetChild(1).GetComponent<UISprite>().width = 80 * pPlayerUnit.GetGrade();
        trans_after.GetChild(1).GetComponent<UISprite>().width = 80 * (pPlayerUnit.GetGrade()+1);


        int grade = pPlayerUnit.m_Data.m_grade;
        string jobType = pPlayerUnit.m_AssetJob._job_type;



        // The row is keyed by job type and stored grade. With no matching row, the cost area keeps
        // its previous content.
        GameAsset.T_Character_Awakening itemInfo = GameAsset.AssetManager.Instance.character_Awakening.Find(m =>
        {

            return (m._character_job_type == jobType && m._character_grade == grade);
        });

        if (itemInfo == null) return;

        string need_strID = itemInfo._need_strID;
        int need_type = VGameData.defRewardType.GetType(itemInfo._need_type);
        int need_value = itemInfo._need_value;
        int need_gold = itemInfo._need_gold;
        
        



        string iconName = VGameData.VRewardManager.Instance.GetIconName(need_type, need_strID);
        //남은거
        int itemCount = VGameData.VMaterialManager.Instance.GetItemCount(1, need_strID);

        // Child 1 shows the gold cost and child 0 shows the material as owned / needed.
        UILabel txt_cost = set_cost.GetChild(1).GetComponent<UILabel>();
        UILabel needOrigin = set_cost.GetChild(0).GetComponent<UILabel>();


        set_cost.GetChild(0).GetChild(0).GetComponent<UISprite>().spriteName = VGameData.VRewardManager.Instance.GetIconName(need_type, need_strID);
        txt_cost.text = need_gold.ToString();

        // Gold is red when the cost exceeds current gold and green otherwise, so having exactly
        // enough counts as affordable.
        if (need_gold > VGameData.VUserManager.Instance.GetGold())
        {
            txt_cost.color = Color.red;
        }
        else
        {
            txt_cost.color = Color.green;
        }
        // For example, owning 2 of 5 needed gives a red "2 / 5", while equal counts are shown in
        // green.
        if (need_value > itemCount)
        {
            needOrigin.text = "[c][ff0000]" + itemCount + "[-][/c] / " + need_value;
        }
        else
        {
            needOrigin.text = "[c][00ff00]" + itemCount + "[-][/c] / " + need_value;
        }
    }
   

    public void ClickYes()
    {
        if (pPlayerUnit == null) return;


        // Two checks must pass before the confirm popup. The unit's level cap must reach the
        // grade's _end_LV_max, and its current level must reach that cap.
        int grade = pPlayerUnit.m_Data.m_grade;

        // 그레이드 레벨 검사

        GameAsset.T_Character_Grade_Info gradeInfo = GameAsset.AssetManager.Instance.character_Grade.FindIndex(grade);

        int needLevel = gradeInfo._end_LV_max;


        int maxLevel = pPlayerUnit.m_Data.m_maxLevel;

        // A cap below the requirement shows both values in an error popup. Its action opens the
        // soul upgrade screen for this unit.
        if (maxLevel < needLevel)
        {
            string txtError = string.Format(Localization.Get("error_maxSoulAwaken1"), needLevel, maxLevel);
            CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.ACTION, txtError, delegate { HFramework.Singleton<UI_Control>.Instance.UIOn_SoulUpgrade(pPlayerUnit); },
                                                                                                        null,
                                                                                                        string.Empty,
                                                                                                        Localization.Get("go_to_soulUpgrade"),
                                                                                                        string.Empty,
                                                                                                        string.Empty);
            return;
        }


        int currentLevel = pPlayerUnit.GetLevel();
        // The unit must already be at its level cap.
        if (currentLevel < maxLevel)
        {
            CommonPopupManager.Instance.SimpleError("error_maxSoulAwaken2");
            return;
        }



        string jobType = pPlayerUnit.m_AssetJob._job_type;

        // Same lookup as ShowUI, repeated so the costs come from the table at click time.
        GameAsset.T_Character_Awakening itemInfo = GameAsset.AssetManager.Instance.character_Awakening.Find(m =>
        {
            return (m._character_job_type == jobType && m._character_grade == grade);
        });

        if (itemInfo == null) return;

        string need_strID = itemInfo._need_strID;
        int need_type = VGameData.defRewardType.GetType(itemInfo._need_type);
        int need_value = itemInfo._need_value;
        int need_gold = itemInfo._need_gold;

        string iconName = VGameData.VRewardManager.Instance.GetIconName(need_type, need_strID);


        // The confirm popup shows the material icon and amount. The costs are checked only when
        // the player accepts.
        CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.YESNO, 
                                                Localization.Get("confirm_soulAwaken"),
                                                delegate
                                                {

                                                    // 골드 체크
                                                    if (VGameData.VRewardManager.Instance.IsValid(1, string.Empty, -(need_gold), 1) == false)
                                                        return;


                                                    // Costs are passed as negative amounts: first gold
                                                    // as type 1 with no ID, then the material. If either
                                                    // check fails, no packet is sent.
                                                    if (VGameData.VRewardManager.Instance.IsValid(need_type, need_strID, -(need_value), 1) == false)
                                                        return;

                                                    VNetwork.CUserRewardPacket sendPacket = new VNetwork.CUserRewardPacket();
                                                    sendPacket.reqType = (Int32)VNetwork.eRewardType.REWARD_TYPE_SOULAWAKEN;
                                                    // The server identifies the unit by its unique ID,
                                                    // sent as a string.
                                                    sendPacket.paramStr = pPlayerUnit.GetUniqID().ToString();

                                                    VGameData.VRewardManager.Instance.SendRequest(sendPacket, delegate(HFramework.Net.NetPackage netPackage)
                                                    {
                                                        HFramework.Net.ActionResult result = netPackage.GetResponseData();

                                                        int reqType = result.Get<int>("ReqType");
                                                        string rewardJson = result.Get<string>("RewardJson");
                                                        VNetwork.CUserRewardPacket rewardPacket = HFramework.MathUtils.ParseJson<VNetwork.CUserRewardPacket>(rewardJson);

                                                        // The response carries the unit ID, the new level
                                                        // cap and a point amount in resultStr1 to
                                                        // resultStr3.
                                                        int uniqID = HFramework.ObjectExtend.ToInt(rewardPacket.resultStr1);
                                                        int maxLevel = HFramework.ObjectExtend.ToInt(rewardPacket.resultStr2);
                                                        int strengthenPoint = HFramework.ObjectExtend.ToInt(rewardPacket.resultStr3);

                                                        // The point amount is registered and the result
                                                        // screen opened only when SoulAwaken returns true.
                                                        if (pPlayerUnit.SoulAwaken(uniqID, maxLevel, true) == true)
                                                        {
                                                            // 강화정수 등록
                                                            int oldFriendValue = VFriendshipManager.Instance.GetFriendshipValue(pPlayerUnit.m_AssetInfo.ID);
                                                            VFriendshipManager.Instance.RegitByAID(pPlayerUnit.m_AssetInfo.ID, strengthenPoint);
                                                            // The friendship value read before RegitByAID is
                                                            // passed here, so the result screen receives the
                                                            // amount from before the change.
                                                            HFramework.Singleton<UI_Control>.Instance.UIOn_GetCharacter(UI_GetCharacter.eGetType.AWAKEN, oldFriendValue, pPlayerUnit);
                                                        }

                                                    }, null, VNetwork.CUserRewardPacket.Type.USER_REWARD_REQ);

                                                }, 
                                                null, 
                                                iconName,
                                                need_value.ToString(),
                                                string.Empty,
                                                string.Empty);

    }

}
