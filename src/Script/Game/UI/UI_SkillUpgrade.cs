/*
 * Fills a skill upgrade popup for one character and one of its four skill slots, and lets the
 * player switch slot or character and request a level-up. SetSkillIndex is the single redraw path.
 * It stores the character's unique ID and slot, looks the unit up again through VPlayerManager,
 * and rebuilds tabs, costs, unlock text and two level previews from asset tables. Tab clicks, the
 * previous/next buttons and the level-up callback all route back through it, so playerID and
 * skillIndex track what is on screen. When the skill-upgrade helper is active, a redraw also
 * restarts a two-step guide.
 */
using UnityEngine;
using System.Collections.Generic;
using System;




public class UI_SkillUpgrade : MonoBehaviour {

    /// <summary>
    /// Cached in Awake. The children found from it by name, such as "txt_cha" and "set_upgrade",
    /// are looked up again on every redraw.
    /// </summary>
    Transform myTransform;
    Transform tabs;

    public Transform ef_activeTab;



    long playerID = 0;
    int skillIndex;

    /// <summary>
    /// The first two children of this object: slot 0 previews the current skill level and slot 1
    /// the next one.
    /// </summary>
    Transform[] set_skill = new Transform[2];

    void Awake()
    {
        myTransform = transform;
        tabs = myTransform.Find("tabs");
        for (int i = 0; i < 2; i++)
        {
            // Depends on child order. If another child moved to position 0 or 1, the previews
            // would write into the wrong objects.
            set_skill[i] = myTransform.GetChild(i);        
        }
    }

    void OnStartUI()
    {
    }

    /// <summary>
    /// Redraws with the stored character and slot. It is passed to SetSkillLevelUp so the panel
    /// shows the new level after an upgrade.
    /// </summary>
    public void RefreshSkillIndex()
    {
        SetSkillIndex(playerID, skillIndex);
    }

    public void SetSkillIndex(long _playerID, int _skillIndex)
    {
        playerID = _playerID;
        skillIndex = _skillIndex;


        // The unit is fetched by ID on every redraw rather than kept, so level and skill point
        // changes made elsewhere are picked up.
        VGameData.VPlayerUnit pPlayerUnit = VGameData.VPlayerManager.Instance.FindUniqID(playerID);
        // Tab icons and the highlight are set before the null check below, so they update even
        // when the chosen slot has no skill asset.
        ShowTabIcons(pPlayerUnit);
      
        SetTabIndex(_skillIndex);

        GameAsset.T_Skill_Info pSkillInfo = pPlayerUnit.GetSkillAsset(skillIndex);


        // With no asset for this slot, the rest of the panel keeps whatever the previous redraw
        // left.
        if (pSkillInfo == null) return;


        Transform trans_player = myTransform.Find("txt_cha");
        trans_player.GetComponent<UILabel>().text = pPlayerUnit.GetChaNameString(); // 이름       


        // The upgrade row is picked by the current level alone, not by skill. The first row whose
        // _skill_LV equals that level is used for every skill.
        int nSkillLV = pPlayerUnit.GetSkillLevel(_skillIndex);
        

        // upgrade를 참조해서 스킬을 성장시킨다
        GameAsset.T_Skill_Upgrade pSkillUpgrade = GameAsset.AssetManager.Instance.skill_Upgrade.Find(m =>
        {
                return m._skill_LV == nSkillLV;
        });


        Transform set_upgrade = myTransform.Find("set_upgrade");
        Transform num_successRate = myTransform.Find("num_successRate");
        Transform set_skillUnlock  = myTransform.Find("set_skillUnlock");


        // An owned skill shows the cost and success rate of its next level. A locked one hides
        // them and shows what unlocks it instead.
        if (pPlayerUnit.IsExistSkill(skillIndex))
        {
            set_upgrade.gameObject.SetActive(true);
            num_successRate.gameObject.SetActive(true);
            set_skillUnlock.gameObject.SetActive(false);


            num_successRate.GetComponent<UILabel>().text = pSkillUpgrade._success_pct.ToString();

            set_upgrade.Find("num_cost").GetComponent<UILabel>().text = "icon_gold " + pSkillUpgrade._need_gold.ToString();


            string str_need_sp = string.Empty;
            // Current skill points are cyan when they cover the cost and red otherwise. For
            // example, 5 points against a need of 3 gives a cyan "5/3".
            if (pPlayerUnit.m_Data.m_skillPoint >= pSkillUpgrade._need_SP)
                str_need_sp = "[c][00ffff]" + pPlayerUnit.m_Data.m_skillPoint + "[-][/c]/" + pSkillUpgrade._need_SP;
            else
                str_need_sp = "[c][ff0000]" + pPlayerUnit.m_Data.m_skillPoint + "[-][/c]/" + pSkillUpgrade._need_SP;

            set_upgrade.Find("num_skillPoint").GetComponent<UILabel>().text = str_need_sp;
        }
        else
        {
            set_upgrade.gameObject.SetActive(false);
            num_successRate.gameObject.SetActive(false);
            set_skillUnlock.gameObject.SetActive(true);

            string str_openLevel = string.Empty;

            // Units with humanType 2 unlock skills by level and show "LV.n". All other units
            // unlock by grade and show a "grade_n" string.
            if (pPlayerUnit.m_Data.m_humanType == 2)
                str_openLevel = "LV." + HFramework.Singleton<VGameData.VPlayerManager>.Instance.GetSkillOpenLevel(skillIndex);
            else
                str_openLevel = "grade_" + HFramework.Singleton<VGameData.VPlayerManager>.Instance.GetSkillOpenGrade(skillIndex);
            
            set_skillUnlock.GetChild(0).GetComponent<UILabel>().text = str_openLevel;

        }



        // Texts are keyed by the skill asset ID plus a suffix. For example, ID 1001 reads the key
        // "1001_skill_name".
        Transform trans_title = myTransform.Find("txt_title");
        trans_title.GetComponent<UILabel>().text = Localization.Get(pSkillInfo.ID + "_skill_name"); // 스킬이름

        UILabel num_needMp = myTransform.Find("num_needMp").GetComponent<UILabel>();
        Transform set_coolTime = myTransform.Find("set_coolTime");


        UILabel txt_type = trans_title.GetChild(0).GetComponent<UILabel>();
        // Only active skills have an MP cost and cooldown to show; other skills hide both. Slot 0
        // without the active flag is labelled as the job skill, and any other slot as passive.
        if (pSkillInfo._is_active > 0)
        {
            txt_type.text = Localization.Get("active");
            num_needMp.gameObject.SetActive(true);
            num_needMp.text = Localization.Get("need MP") + pPlayerUnit.GetSkillNeedMP(_skillIndex);

            set_coolTime.gameObject.SetActive(true);
            set_coolTime.GetChild(0).GetComponent<UILabel>().text = pSkillInfo._cool_time.ToString();

        }
        else
        {
            if (_skillIndex == 0)
            {
                txt_type.text = Localization.Get("jobSkill");
            }
            else
            {
                txt_type.text = Localization.Get("passive");
            }
            num_needMp.gameObject.SetActive(false);
            set_coolTime.gameObject.SetActive(false);
        }

        // Fills the two preview panels. Panel i describes level nSkillLV + i, so at level 3 panel
        // 0 shows LV.3 and panel 1 shows LV.4. The two attack values from GetSkillATK_Float fill
        // the description's two placeholders. They are green when the skill is owned, and the
        // whole text is grey when it is locked.
        for (int i = 0; i < 2; i++)
        {

            string str_effect = string.Empty;
            string desc = Localization.Get(pSkillInfo.ID + "_skill_desc");

            if (pPlayerUnit.IsExistSkill(skillIndex))
            {
                str_effect = GameManager.Instance.StringFormat(desc,
                        "[c][00ff00]" + pPlayerUnit.GetSkillATK_Float(skillIndex, 1, nSkillLV + i).ToString("n1") + "[-][/c]",
                        "[c][00ff00]" + pPlayerUnit.GetSkillATK_Float(skillIndex, 2, nSkillLV + i).ToString("n1") + "[-][/c]"
                    );

                set_skill[i].GetChild(0).GetComponent<UILabel>().text = str_effect;                
            }
            else
            {
                str_effect = GameManager.Instance.StringFormat(desc,
                    pPlayerUnit.GetSkillATK_Float(skillIndex, 1, nSkillLV + i).ToString("n1"),
                    pPlayerUnit.GetSkillATK_Float(skillIndex, 2, nSkillLV + i).ToString("n1")                    
                    );

                set_skill[i].GetChild(0).GetComponent<UILabel>().text = "[c][888888]" + str_effect + "[-][/c]";
            }

            set_skill[i].Find("num_level").GetComponent<UILabel>().text = "LV." + (nSkillLV + i);
        }

        // The guide starts only when the helper is due to be shown and is also the current help
        // type.
        if (GameHelper.Instance.JudgeShowHelper(GameHelper.eHelpType.skillUpgrade) &&
                GameHelper.Instance.GetCurrentType() == GameHelper.eHelpType.skillUpgrade)
        {
            // Reset to 4 so the increment in GuideProcess lands on step 5.
            guideIndex = 4;
            GuideProcess();
        }

    }

	
	/// <summary>
	/// Step counter for the skill-upgrade guide. GuideProcess advances it before acting.
	/// </summary>
	int guideIndex = 4;
	
	/// <summary>
	/// Each call moves one step. Step 5 passes GuideProcess itself as the helper's callback, so
	/// closing that hint triggers step 6. Step 6 gives no callback, so the chain ends there.
	/// </summary>
	public void GuideProcess(){
	
		guideIndex++;
		
		switch(guideIndex){
		case 5:
		
		    Transform bg_total = myTransform.Find("bg_total");        		    
		    GameHelper.Instance.ShowHelper(GameHelper.eHelpType.skillUpgrade, guideIndex, bg_total, GuideProcess);
		
			break;
		case 6:
		
		    Transform bt_skillUpgrade = myTransform.Find("set_upgrade/bt_skillUpgrade");
		    GameHelper.Instance.ShowHelper(GameHelper.eHelpType.skillUpgrade, guideIndex, bt_skillUpgrade);
		
			break;
		
		}
	}
	
		


    /// <summary>
    /// Expects four tab children, one per skill slot, each with an icon sprite as its first child.
    /// </summary>
    private void ShowTabIcons(VGameData.VPlayerUnit _playerUnit)
    {
        for (int i = 0; i < 4; i++)
        {
            Transform tab = tabs.GetChild(i);
            GameAsset.T_Skill_Info pSkill = _playerUnit.GetSkillAsset(i);
            tab.GetChild(0).GetComponent<UISprite>().spriteName = pSkill._res_name;
        }
    }




    /// <summary>
    /// Bound to a tab button. The slot number comes from the ButtonHelper on the button that raised
    /// the click.
    /// </summary>
    public void SetTab()
    {
        skillIndex = UIButton.current.GetComponent<ButtonHelper>().index;

        SetTabIndex(skillIndex);

        SetSkillIndex(playerID, skillIndex); 
    }

    /// <summary>
    /// The selected tab gets a white icon, has child 1 hidden and child 2 shown, and receives
    /// ef_activeTab. Every other tab is grayed, with children 1 and 2 swapped.
    /// </summary>
    private void SetTabIndex(int _index)
    {
        for (int i = 0; i < 4; i++)
        {
            Transform tab = tabs.GetChild(i);
            if (_index == i)
            {
                tab.GetChild(0).GetComponent<UISprite>().color = Color.white;
                tab.GetChild(1).gameObject.SetActive(false);
                tab.GetChild(2).gameObject.SetActive(true);
                ef_activeTab.position = tab.position;
            }
            else
            {
                tab.GetChild(0).GetComponent<UISprite>().color = Color.gray;
                tab.GetChild(1).gameObject.SetActive(true);
                tab.GetChild(2).gameObject.SetActive(false);
            }
        }
    }



    public void ClickYes()
    {

       
        VGameData.VPlayerUnit pPlayerUnit = VGameData.VPlayerManager.Instance.FindUniqID(playerID);
        if (pPlayerUnit == null) return;

        // The level-up request takes RefreshSkillIndex as its completion callback, so the panel
        // redraws from updated data.
        pPlayerUnit.SetSkillLevelUp(skillIndex, RefreshSkillIndex);
    }


    public void CLickNo()
    {
        HFramework.Singleton<UI_Control>.Instance.CloseUI(eGUISetID.Popup_SkillUpgrade, false);
    }

    
 

    #region 스킬업그레이드-캐릭전환

    /// <summary>
    /// Only units with invenType 0 get a list: the party during a stage, otherwise the full roster.
    /// For any other type, or for an ID that is not found, the click does nothing.
    /// </summary>
    public void OnClickNext()
    {

        List<VGameData.VPlayerUnit> players = null;
        VGameData.VPlayerUnit pPlayerUnit = VGameData.VPlayerManager.Instance.FindUniqID(playerID);
        if (pPlayerUnit == null) return;
        if (pPlayerUnit.m_Data.m_invenType == 0)
        {
            // 캠프 또는 파티
            if (HFramework.Singleton<VGameData.VUserManager>.Instance.IsStage() == true)
                players = VGameData.VPlayerManager.Instance.GetPartyList();
            else
                players = VGameData.VPlayerManager.Instance.GetList();
        }

        if (players == null) return;

        // Wraps past the end. With three units and the current one last, index 3 becomes 0.
        int index = players.IndexOf(pPlayerUnit) + 1;
        if (index >= players.Count) index = 0;

        // 다음 캐릭터가 노바인 경우 하나 더 넘긴다
        VGameData.VPlayerUnit new_pPlayerUnit = players[index];

        // A humanType 2 unit is stepped over once. If the following unit is also type 2, it is
        // shown anyway.
        if (new_pPlayerUnit.m_Data.m_humanType == 2)
        {
            index++;
            if (index >= players.Count) index = 0;
        }

        // Switching character resets the view to skill slot 0.
        SetSkillIndex(players[index].GetUniqID(), 0);
    }

    public void OnClickPrev()
    {

        List<VGameData.VPlayerUnit> players = null;
        VGameData.VPlayerUnit pPlayerUnit = VGameData.VPlayerManager.Instance.FindUniqID(playerID);
        if (pPlayerUnit == null) return;

        if (pPlayerUnit.m_Data.m_invenType == 0)
        {
            // 캠프 또는 파티
            if (HFramework.Singleton<VGameData.VUserManager>.Instance.IsStage() == true)
                players = VGameData.VPlayerManager.Instance.GetPartyList();
            else
                players = VGameData.VPlayerManager.Instance.GetList();
        }

        if (players == null) return;

        // Mirror of OnClickNext: stepping back from index 0 wraps to the last unit, and one
        // humanType 2 unit is skipped the same way.
        int index = players.IndexOf(pPlayerUnit) - 1;
        if (index < 0) index = players.Count - 1;

                // 다음 캐릭터가 노바인 경우 하나 더 넘긴다

        VGameData.VPlayerUnit new_pPlayerUnit = players[index];

        if (new_pPlayerUnit.m_Data.m_humanType == 2)
        {
            index--;
            if (index < 0) index = players.Count - 1;
        }

        SetSkillIndex(players[index].GetUniqID(), 0);
    }
    #endregion
}
