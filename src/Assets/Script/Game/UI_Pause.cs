/*
 * Handles the pause menu. OnStartUI shows the retreat description, with its lost-gold ratio, only
 * in adventure mode. Resume closes the top UI, and Retry restarts the application. Comeback uses a
 * return item if the player has one, or offers the item shop. Defeat asks for confirmation before
 * leaving the battle. In adventure mode it heals the party by a configured percentage, saves each
 * unit, shows the result screen and then retreats to camp. Outside adventure mode it ends the PvP
 * match as a loss.
 */
using UnityEngine;
using HFramework;
using VGameData;

public class UI_Pause : MonoBehaviour {

    public void OnStartUI() {
        UILabel descLabel = transform.Find("bt_retreat").GetChild(2).GetComponent<UILabel>();
        if(Singleton<VUserManager>.Instance.GameMode == (int)eMode.ADVENTURE) {
            descLabel.gameObject.SetActive(true);

            string retreatDesc = string.Empty;
            if(Singleton<VUserManager>.Instance.GameMode == (int)eMode.ADVENTURE) {
                retreatDesc = string.Format(Localization.Get("retreat_adventure_desc"), Singleton<VUserManager>.Instance.GetLostGoldRatio);
            } else {
                retreatDesc = Localization.Get("retreat_pvp_desc");
            }

            descLabel.text = retreatDesc;
        } else {
            descLabel.gameObject.SetActive(false);
        }
    }

    public void OnClick_Resume() {
        Singleton<UI_Control>.Instance.CloseLastUI();
    }

    public void OnClick_Retry() {
        GameManager.Instance.ApplicationRestart();
    }

    public void OnClick_Comeback() {
       // Only the first matching return item is used, one at a time. With none, the popup's yes
       // button opens the shop on its item tab.
       System.Collections.Generic.List<VGItemInfo> itemList = Singleton<VItemManager>.Instance.FindEffectType((int)eItemEffect.RETURN, "REWARD_RETURN");
        if(itemList.Count > 0) {
            Singleton<VItemManager>.Instance.SetUseItem(itemList[0], 1, 0);
        } else {
            CommonPopupManager.Instance.StartPopup(
                CommonPopupManager.ePopupType.YESNO,
                Localization.Get("error_notEnoughFeather"),
                () => Singleton<UI_Control>.Instance.UIOn_Shop((int)eShopTab.ITEM),
                null, string.Empty);
        }
    }

    public void OnClick_Defeat() {
        if(Singleton<VUserManager>.Instance.GameMode == (int)eMode.ADVENTURE) {
            string desc = string.Format(Localization.Get("confirm_backCamp"), Singleton<VUserManager>.Instance.GetLostGoldRatio);
            CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.YESNO, desc, () => {
                for(int i = 0; i < Singleton<VPlayerManager>.Instance.m_partyList.Count; i++) {
                    if(Singleton<VPlayerManager>.Instance.m_partyList[i] != null) {
                        VPlayerUnit _unit = Singleton<VPlayerManager>.Instance.m_partyList[i];
                        // A member with no HP whose m_humanType is 0 gets m_humanType -1 before
                        // healing.
                        if(_unit.GetHP() <= 0 && _unit.m_Data.m_humanType == 0) {
                            _unit.m_Data.m_humanType = -1;
                        }
                        // CAMP_HP_MP_RECOVERY is a percent of max HP and MP and defaults to 0. For
                        // example, 30 with max HP 200 restores 60 HP; fractions are cut off.
                        int campRecovery = Singleton<VGConfig>.Instance.Get("CAMP_HP_MP_RECOVERY", 0).ToInt();
                        float rhp = campRecovery * 0.01f * _unit.GetMaxHP();
                        float rmp = campRecovery * 0.01f * _unit.GetMaxMP();
                        _unit.ChangeHp((int)rhp);
                        _unit.ChangeMp((int)rmp);
                        // Only the Hp and Mp fields of each healed member are saved.
                        Singleton<VPlayerManager>.Instance.NetSaveUnit(Singleton<VPlayerManager>.Instance.m_partyList[i].GetUniqID(), 0, new string[] { "Hp", "Mp" });
                    }
                }

                // RetreatCamp runs from the result screen's callback, so the party is healed and
                // saved before the retreat happens.
                Singleton<UI_Control>.Instance.UIOn_ExplorerResult(0,Singleton<VUserManager>.Instance.GetGold(), () => {
                    GameManager.Instance.RetreatCamp();
                });
            }, null, string.Empty);
        } else {
            string desc = Localization.Get("confirm_backCampFromPVP");
            CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.YESNO, desc, () => {
                Singleton<VPvPManager>.Instance.EndPvP(false);
            }, null, string.Empty);
        }
	}
}
