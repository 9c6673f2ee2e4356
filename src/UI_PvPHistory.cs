/*
 * Shows the arena defence history in a recycled scrolling list of eight rows, backed by history
 * data held in VPvPManager. OnStartUI either reloads the history from the manager or draws from
 * what the manager already holds. When the scroll view reaches its limit, its callback either
 * reloads everything, if the manager flags the history dirty, or fetches entries past the current
 * count. SetHistoryData fills each row and stores the row's list index in its ButtonHelper.
 * OnClick_Request reads that index to claim a reward, and RefreshInfo then redraws the matching
 * row and the daily limit label.
 */
using System.Collections.Generic;
using HFramework;
using HFramework.Net;
using UnityEngine;
using VGameData;
using GameAsset;

public class UI_PvPHistory : MonoBehaviour {
    private Transform myTransform;

    private UIWrapContent wrapContent;

    public GameObject bt_histroyObj;

    private UILabel countLabel;

    private void Awake() {
        myTransform = this.transform;

        wrapContent = myTransform.GetChild(0).GetChild(0).GetChild(0).GetComponent<UIWrapContent>();

        // Eight rows are created once and reused by wrapContent; each row's receive button calls
        // OnClick_Request.
        int max = 8;
        for (int i = 0; i < max; i++) {
            Transform trn = NGUITools.AddChild(wrapContent.gameObject, bt_histroyObj).transform;
            UIButton btn_get = trn.Find("bt_receive").GetComponent<UIButton>();
            EventDelegate.Add(btn_get.onClick, OnClick_Request);
        }

        var scrollView = wrapContent.GetComponentInParent<UIScrollView>();
        // Runs when the scroll view calls OnRestrictWithPannel, and keeps scrolling disabled until
        // the manager answers. A dirty history hides the list and reloads it from the start; the
        // second callback redraws the limit label.
        scrollView.OnRestrictWithPannel = delegate {
            scrollView.enabled = false;
            if (Singleton<VPvPManager>.Instance.IsHistoryDirty) {
                wrapContent.gameObject.SetActive(false);
                VPvPManager.Instance.ReloadHistoryInfo((reloadPackage) => {
                        scrollView.enabled = true;
                        StartScroll(reloadPackage);
                    },
                    (package) => {
                        ShowLimit(package);
                    });
            }
            else {
                // Asks for entries after the current count, then widens the list and rebinds every
                // row counting back from the newest index; with 12 entries, child 7 gets index 5
                // and child 0 gets 12.
                VPvPManager.Instance.AddLoadHistoryInfo(VPvPManager.Instance.GetHistoryCount,
                    (package) => {
                        scrollView.enabled = true;
                        wrapContent.SetMaxIndex(VPvPManager.Instance.GetHistoryCount);

                        for (int i = wrapContent.transform.childCount - 1; i >= 0; i--) {
                            wrapContent.UpdateItem(wrapContent.transform.GetChild(i),
                                VPvPManager.Instance.GetHistoryCount - i);
                        }

                        // The empty-history marker is shown only when the count is 0.
                        if (VPvPManager.Instance.GetHistoryCount > 0) {
                            myTransform.GetChild(0).GetChild(1).gameObject.SetActive(false);
                        }
                        else {
                            myTransform.GetChild(0).GetChild(1).gameObject.SetActive(true);
                        }

                        scrollView.ResetPosition();
                    });
            }

        };

        wrapContent.InitScroll();
        wrapContent.onInitializeItem = SetHistoryData;

        countLabel = myTransform.GetChild(1).GetComponent<UILabel>();
    }

    public void OnStartUI() {
        // With nothing held, hides the list and reloads; StartScroll runs on the first callback
        // and ShowLimit on the second. Otherwise draws at once from the held history.
        if (VPvPManager.Instance.GetHistoryCount <= 0) {
            wrapContent.gameObject.SetActive(false);
            myTransform.GetChild(0).GetChild(1).gameObject.SetActive(true);
            VPvPManager.Instance.ReloadHistoryInfo(StartScroll, (package) => {
                ShowLimit(package);
            });
        }
        else {
            myTransform.GetChild(0).GetChild(1).gameObject.SetActive(false);
            StartScroll(null);
            ShowLimit(null);
        }
    }


    /// <summary>
    /// Ignores the package and shows, e.g., "3/5" from the manager's count and the
    /// PVP_DEFENSE_DAILY_LIMIT config value.
    /// </summary>
    private void ShowLimit(NetPackage _package) {
        var rewardCount = VPvPManager.Instance.recvAbleDefenceCount;
        var maxCount = VGConfig.Instance.Get("PVP_DEFENSE_DAILY_LIMIT").ToInt();
        countLabel.text = string.Format("{0}/{1}", rewardCount, maxCount);
    }

    /// <summary>
    /// Starts the list at index 0, then asks the manager to update the history and redraws the
    /// limit label when it answers.
    /// </summary>
    private void StartScroll(NetPackage _package) {
        wrapContent.gameObject.SetActive(true);
        if (VPvPManager.Instance.GetHistoryCount > 0) {
            myTransform.GetChild(0).GetChild(1).gameObject.SetActive(false);
        }

        wrapContent.SetMaxIndex(VPvPManager.Instance.GetHistoryCount);
        wrapContent.StartScroll(false, 0);

        VPvPManager.Instance.UpdateHistroyInfo(package => {
            ShowLimit(package);
        });

    }

    //wrapIndex는 0~index 만큼 순차적으로 증가한다..
    //realIndex는 리스트에서의 실제 index. 
    private void SetHistoryData(GameObject go, int wrapIndex, int realIndex) {
        // Indexes of 100 or more are not drawn.
        if (realIndex >= 100) {
            return;
        }

        var trn = go.transform;
        var txt_lv = trn.GetChild(1).GetComponent<UILabel>();
        var txt_name = trn.GetChild(0).GetComponent<UILabel>();
        var txt_result = trn.Find("txt_result").GetComponent<UILabel>();
        var icon_result = trn.Find("icon_result").GetComponent<UISprite>();
        var set_league = trn.Find("set_league");
        var txt_point = set_league.GetChild(0).GetComponent<UILabel>();
        var icon_league = set_league.GetChild(1).GetComponent<UISprite>();
        var txt_league = set_league.GetChild(2).GetComponent<UILabel>();
        var txt_time = trn.Find("num_time").GetComponent<UILabel>();
        var bt_get = trn.Find("bt_receive").GetComponent<UIButton>();
        EventDelegate.Add(bt_get.onClick, OnClick_Request);

        ButtonHelper bh = go.transform.GetComponent<ButtonHelper>();
        // Stores the list index, so that OnClick_Request and RefreshInfo can tell which entry a
        // row shows; it is set before the hide checks, so hidden rows carry it too.
        bh.index = realIndex;

        // Rows past the history count, or rows with no data, are hidden.
        if (realIndex > VPvPManager.Instance.GetHistoryCount) {
            go.gameObject.SetActive(false);
            return;
        }

        if (VPvPManager.Instance.RankerCount - 1 <= realIndex) {
        }
        else {
            go.gameObject.SetActive(true);
        }

        VPacketPvpHistory data = VPvPManager.Instance.GetHistoryInfo(realIndex);
        if (data == null) {
            go.gameObject.SetActive(false);
            return;
        }

        go.gameObject.SetActive(true);

        // Only RewardType 1 shows the receive button.
        if (data.RewardType == 0) {
            bt_get.gameObject.SetActive(false);
        }
        else if (data.RewardType == 1) {
            bt_get.gameObject.SetActive(true);
        }
        else {
            bt_get.gameObject.SetActive(false);
        }

        txt_name.text = data.Nickname;
        txt_lv.text = "LV." + data.Level;
        txt_point.text = data.Point.ToString();

        int id = data.League / 10 + 1;
        int lv = data.League % 10 + 1;

        txt_league.text = VPvPManager.Instance.GetLeagueName(data.League);
        icon_league.spriteName = VPvPManager.Instance.GetLeagueSpriteName(data.League);

        // Elapsed time since the battle picks the format: 2 h 5 m gives timeCount3 with 2 and 5, 4
        // m 30 s gives timeCount4 with 4 and 30, 20 s gives timeCount8 with 20, and no elapsed
        // time leaves the text empty.
        System.DateTime startDate = NetTimeUtil.TimeFromTimestamp(data.PvpDate);

        System.TimeSpan m_diff = NetDateTime.Now - startDate;

        string time_str = string.Empty;

        if ((int)m_diff.TotalHours > 0)
            time_str = string.Format(Localization.Get("timeCount3"), (int)m_diff.TotalHours, m_diff.Minutes);
        else if ((int)m_diff.TotalMinutes > 0)
            time_str = string.Format(Localization.Get("timeCount4"), m_diff.Minutes, m_diff.Seconds);
        else if (m_diff.TotalSeconds > 0)
            time_str = string.Format(Localization.Get("timeCount8"), m_diff.Seconds);

        txt_time.text = time_str;

        Transform set_cha = trn.Find("set_cha");

        // UnitList and SkinList are JSON text; up to four units are shown, and unused slots are
        // hidden.
        List<VPacketPvpUnitData> dataList = HFramework.MathUtils.ParseJson<List<VPacketPvpUnitData>>(data.UnitList);
        List<VPacketPvpUnitSkinData> skinList = HFramework.MathUtils.ParseJson<List<VPacketPvpUnitSkinData>>(data.SkinList);

        for (int i = 0; i < 4; i++) {
            UISprite spr_img = set_cha.GetChild(i).GetChild(0).GetChild(0).GetComponent<UISprite>();
            UILabel txt_lvPos = set_cha.GetChild(i).GetChild(1).GetComponent<UILabel>();
            UISprite spr_grad = set_cha.GetChild(i).GetChild(2).GetComponent<UISprite>();

            if (i >= dataList.Count) {
                spr_img.gameObject.SetActive(false);
                txt_lvPos.gameObject.SetActive(false);
                spr_grad.gameObject.SetActive(false);
                continue;
            }

            spr_img.gameObject.SetActive(true);
            txt_lvPos.gameObject.SetActive(true);
            spr_grad.gameObject.SetActive(true);

            var iter = dataList[i];

            var characterInfo = Singleton<AssetManager>.Instance.character_Info.Find(m => m.ID == iter.AssetID);

            // A skin entry matching the character's asset id replaces the character's own sprite.
            VPacketPvpUnitSkinData skinInfo = skinList.Find(m => (m.CharAID == iter.AssetID));

            string res = string.Empty;
            if (skinInfo != null) {
                var skinData = Singleton<AssetManager>.Instance.character_skin.Find(m => m.ID == skinInfo.SkinAID);

                res = skinData._res_name;
            }
            else {
                res = characterInfo._res_name;
            }

            spr_img.spriteName = res;
            spr_grad.spriteName = "grade_" + iter.Grade;
            txt_lvPos.text = "LV." + iter.Level;
        }
    }

    public void OnClick_Request() {
        // Blocks the request once the count reaches the daily limit, e.g. 5 of 5.
        var recv = VPvPManager.Instance.recvAbleDefenceCount;
        var max = VGConfig.Instance.Get("PVP_DEFENSE_DAILY_LIMIT").ToInt();
        if (max <= recv) {
            CommonPopupManager.Instance.SimpleError("error_TodayDefenceRewardLimit");
            return;
        }


        // The list index comes from the clicked button's parent row; a false return from the
        // manager shows the already-received error.
        var id = UIButton.current.transform.parent.GetComponent<ButtonHelper>().index;

        if (!VPvPManager.Instance.ReqHistoryReward(id, RefreshInfo)) {
            CommonPopupManager.Instance.SimpleError("error_alreadyRecv_PvPDfenceReward");
            return;
        }

    }

    /// <summary>
    /// Rebinds only the rows showing the given index, then redraws the limit label.
    /// </summary>
    private void RefreshInfo(int index) {
        for (int i = 0; i < wrapContent.transform.childCount; i++) {
            Transform trn = wrapContent.transform.GetChild(i);
            var bh = trn.GetComponent<ButtonHelper>();
            var ind = bh.index;
            if (ind == index) {
                wrapContent.UpdateItem(trn, index);
            }
        }
        Debug.Log("Show Refresh info ==============");
        ShowLimit(null);
    }

    public void OnClick_Revenge() {

    }
}
