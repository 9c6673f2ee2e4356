/*
 * Drives the PvP lobby page. Awake caches the six child panels by index and builds a six-row
 * recycled ranking list, whose rows SetRankData fills from VPvPManager ranker data; more rankers
 * load when the scroll view raises OnRestrictWithPannel. OnStartUI draws the player's rank,
 * points, coins and league, starts the ticket and league countdown coroutines, then shows the
 * ranking, reloading it first when VPvPManager is dirty or holds no rankers. Coroutine handles
 * live in fields so SetLayout starts each timer only while its field is null. Button handlers gate
 * battle entry on maintenance time and tickets, offer a gem ticket purchase, and request the
 * weekly reward.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using HFramework;
using HFramework.Net;
using VGameData;
using VNetwork;
using GameAsset;

public class UI_PvP : MonoBehaviour
{
	public GameObject bt_opponent;
	Transform myTransform;
	Transform set_point;
	Transform set_reward;
	Transform set_battle;
	Transform set_team;

	Transform set_ranking;

	Transform set_opponent;
	const int MAXOPPOENT = 3;

	public GameObject bt_ranking;
	UIWrapContent wrapContent;

	Coroutine refreshTimerCoroutine;

	Coroutine refreshLeagueTimerCoroutine;
	/// <summary>
	/// Parallel arrays indexed 0 to 99, filled once by FakeData from Awake.
	/// </summary>
	int[] fakeLevel = new int[100];
	int[] fakePoint = new int[100];
	string[] fakeNick = new string[100];
	int[] fakeLeague = new int[100];

	/// <summary>
	/// Shared waiters reused by both coroutines instead of creating a new WaitForSeconds on every
	/// pass.
	/// </summary>
	WaitForSeconds waitMinutes = new WaitForSeconds(1.0f * 60);
	WaitForSeconds waitSecond = new WaitForSeconds(1.0f);

	private void Awake()
	{
		myTransform = this.transform;
		// Child order is fixed: 0 point, 1 reward, 2 battle, 3 ranking, 4 team, 5 opponent;
		// reordering the prefab breaks every lookup in this class.
		set_point = myTransform.GetChild(0) as Transform;
		set_reward = myTransform.GetChild(1) as Transform;
		set_battle = myTransform.GetChild(2) as Transform;
		set_ranking = myTransform.GetChild(3) as Transform;
		set_team = myTransform.GetChild(4) as Transform;
		// The wrap content sits three levels under the ranking panel's first child.
		wrapContent = set_ranking.GetChild(0).GetChild(0).GetChild(0).GetComponent<UIWrapContent>();
		set_opponent = myTransform.GetChild(5) as Transform;

		UIScrollView _scrollView = wrapContent.GetComponentInParent<UIScrollView>();
		// Edge handler for the ranking list: either reloads everything or appends the next page of
		// rankers.
		_scrollView.OnRestrictWithPannel = delegate()
		{
			// Scrolling stays off until one of the load callbacks below turns it back on.
			_scrollView.enabled = false;
			if ( Singleton<VPvPManager>.Instance.IsDirty )
			{
				wrapContent.gameObject.SetActive(false);
				// Dirty data: the list is hidden and reloaded from scratch, and StartScroll shows
				// it again from index 0.
				Singleton<VPvPManager>.Instance.ReloadRankerInfo(delegate(NetPackage _package) {
					_scrollView.enabled = true;
					StartScroll(_package);
				});
			}
			else
			{
				// Appends rankers starting at the current count, then widens the wrap range and
				// redraws the visible rows. Child i gets index count minus i, so with 40 rankers
				// child 0 shows index 40 and child 5 shows index 35.
				Singleton<VPvPManager>.Instance.AddLoadRankerInfo(Singleton<VPvPManager>.Instance.GetRankerCount(), delegate(NetPackage _package) {
					_scrollView.enabled = true;
					wrapContent.SetMaxIndex(Singleton<VPvPManager>.Instance.GetRankerCount());
					for ( int i = wrapContent.transform.childCount - 1; i >= 0; -- i )
					{
						wrapContent.UpdateItem(wrapContent.transform.GetChild(i), Singleton<VPvPManager>.Instance.GetRankerCount() - i);
					}
					_scrollView.ResetPosition();
				});
			}
		};

		// add

		for ( int i = 0, count = 6; i < count; ++ i )
		{
			// Six row instances are cloned from bt_ranking and recycled; each name gets its index
			// 0 to 5 as a suffix.
			Transform _temp = NGUITools.AddChild(wrapContent.gameObject, bt_ranking).transform;
			_temp.name = _temp.name + i;
		}

		wrapContent.InitScroll();

		// Each recycled row is filled by SetRankData with the real data index it now shows.
		wrapContent.onInitializeItem = SetRankData;

		FakeData();
	}

	/// <summary>
	/// Generates a descending sequence: level starts at 200 and drops 0 to 4 per entry (floor 1),
	/// points start at 50000 and drop 0 to 99 (floor 1000), and each entry gets a random 3 to 7
	/// character name.
	/// </summary>
	void FakeData()
	{
		int lv = 200;
		int point = 50000;
		int league = 10;

		for ( int i = 0; i < 100; ++ i )
		{
			lv -= Random.Range(0, 5);
			if ( lv < 1 ) lv = 1;
			point -= Random.Range(0, 100);
			if ( point < 1000 ) point = 1000;
			// Integer Random.Range excludes the max, so deviation is -10 to 1 and the league drops
			// by one only on a roll of 1, one chance in twelve.
			int deviation = Random.Range(-10, 2);
			if ( deviation > 0 )
			{
				league -= deviation;
			}
			if ( league < 1 ) league = 1;
			fakeNick[i] = GameManager.Instance.GenerateName(Random.Range(3, 8));
			fakeLevel[i] = lv;
			fakePoint[i] = point;
			fakeLeague[i] = league;
		}
	}

	// Use this for initialization
	public void OnStartUI()
	{
		// Header and timers are set first, then the ranking list is shown or reloaded.
		SetLayout();

		ShowRanking();
	}

	public void OnCloseUI()
	{
		// SetLayout starts a timer only when its field is null, so clearing both here lets the
		// next OnStartUI start them again.
		refreshTimerCoroutine = null;
		refreshLeagueTimerCoroutine = null;
	}

	/// <summary>
	/// Reloads when the manager is dirty or has no rankers; otherwise the cached list is shown at
	/// once.
	/// </summary>
	void ShowRanking()
	{
		if ( Singleton<VPvPManager>.Instance.IsDirty )
		{
			wrapContent.gameObject.SetActive(false);
			Singleton<VPvPManager>.Instance.ReloadRankerInfo(StartScroll);
		}
		else
		{
			if ( Singleton<VPvPManager>.Instance.RankerCount <= 0 )
			{
				wrapContent.gameObject.SetActive(false);
				Singleton<VPvPManager>.Instance.ReloadRankerInfo(StartScroll);
			}
			else
			{
				StartScroll(null);
			}
		}
	}

	/// <summary>
	/// The package is not read, so this also serves as a reload callback and can be called with
	/// null.
	/// </summary>
	void StartScroll(NetPackage _package)
	{
		wrapContent.gameObject.SetActive(true);
		wrapContent.SetMaxIndex(Singleton<VPvPManager>.Instance.GetRankerCount());
		wrapContent.StartScroll(false, 0);
	}

	/// <summary>
	/// Fills one recycled row for realIndex, or hides it when that index has no data.
	/// </summary>
	void SetRankData(GameObject go, int wrapIndex, int realIndex)
	{
		// The list never shows more than 100 rows; index 100 and beyond are hidden.
		if ( realIndex >= 100 )
		{
			go.gameObject.SetActive(false);
			return;
		}
		Transform _my = go.transform;

		Transform _rank = _my.GetChild(0);

		_rank.GetComponent<UILabel>().text = (realIndex + 1).ToString();
		// Ranks are 1-based for display; only the top three (index 0 to 2) show the badge child.
		_rank.GetChild(0).gameObject.SetActive((realIndex < 3));

		UILabel _lv = _my.GetChild(2).GetComponent<UILabel>();
		UILabel _nick = _my.GetChild(1).GetComponent<UILabel>();

		UILabel _point = _my.GetChild(3).GetComponent<UILabel>();
		UILabel _rankName = _my.GetChild(4).GetComponent<UILabel>();
		UISprite _rankerSprite = _my.GetChild(5).GetComponent<UISprite>();

		// Rows past the loaded ranker count are hidden rather than filled.
		if ( realIndex >= Singleton<VPvPManager>.Instance.RankerCount )
		{
			go.gameObject.SetActive(false);
			return;
		}

		if ( Singleton<VPvPManager>.Instance.RankerCount - 1 <= realIndex )
		{
		}
		else
		{
			go.gameObject.SetActive(true);
		}

		// A null ranker also hides the row, so gaps in the data never show stale text from a
		// recycled row.
		VPacketPvpRankUser _ranker = Singleton<VPvPManager>.Instance.GetRankerInfo(realIndex);
		if ( _ranker == null )
		{
			go.gameObject.SetActive(false);
			return;
		}

		go.gameObject.SetActive(true);

		_nick.text = _ranker.Nickname;
		_lv.text = "LV." + _ranker.Level;

		_point.text = _ranker.Point.ToString();
		int _class = _ranker.League / 10 + 1;
		int _grade = _ranker.League % 10 + 1;

		_rankName.text = Singleton<VPvPManager>.Instance.GetLeagueName(_ranker.League);
		_rankerSprite.spriteName = Singleton<VPvPManager>.Instance.GetLeagueSpriteName(_ranker.League);

		Transform _myteam = _my.Find("set_cha");
		// Team units and skins arrive as JSON strings and are parsed for each row.
		List<VPacketPvpUnitData> _unitList = MathUtils.ParseJson<List<VPacketPvpUnitData>>(_ranker.UnitList);
		List<VPacketPvpUnitSkinData> _skinList = MathUtils.ParseJson<List<VPacketPvpUnitSkinData>>(_ranker.SkinList);
		{
			// The team shows four fixed slots; slots beyond the unit count are hidden, so a
			// two-unit team leaves slots 2 and 3 empty.
			for ( int i = 0; i < 4; ++ i )
			{
				UISprite _img_cha = _myteam.GetChild(i).GetChild(0).GetChild(0).GetComponent<UISprite>();
				UILabel _lv_cha = _myteam.GetChild(i).GetChild(1).GetComponent<UILabel>();
				UISprite _gr_cha = _myteam.GetChild(i).GetChild(2).GetComponent<UISprite>();
				if ( i >= _unitList.Count ) {
					_img_cha.gameObject.SetActive(false);
					_lv_cha.gameObject.SetActive(false);
					_gr_cha.gameObject.SetActive(false);
					continue;
				} else {
					_img_cha.gameObject.SetActive(true);
					_lv_cha.gameObject.SetActive(true);
					_gr_cha.gameObject.SetActive(true);
				}
				VPacketPvpUnitData _data = _unitList[i];
				string _imgName = string.Empty;
				// 스킨이있다면 스킨을 적용시킨다.
				VPacketPvpUnitSkinData _skinInfo = _skinList.Find(m => m.CharAID == _data.AssetID);
				if ( _skinInfo != null ) {
					T_Character_Skin_Info _resInfo = Singleton<AssetManager>.Instance.character_skin.FindID(_skinInfo.SkinAID);
					_imgName = _resInfo._res_name;
				} else {
					// Without a skin, the base character's resource name from character_Info is
					// used.
					T_Character_Info _assetInfo = Singleton<AssetManager>.Instance.character_Info.Find(m => m.ID == _data.AssetID);
					_imgName = _assetInfo._res_name;
				}
				_img_cha.spriteName = _imgName;
				// Grade sprites follow a naming pattern, e.g. grade 3 uses "grade_3".
				_gr_cha.spriteName = "grade_" + _data.Grade;
				_lv_cha.text = "LV." + _data.Level;
			}
		}
	}

	/// <summary>
	/// Fills the header from myInfo and the current league, then starts any timer that is not
	/// already running.
	/// </summary>
	void SetLayout()
	{
		UILabel _my_rank = set_point.GetChild(0).GetChild(0).GetComponent<UILabel>();
		UILabel _my_point = set_point.GetChild(0).GetChild(1).GetComponent<UILabel>();
		UILabel _my_gold = set_point.GetChild(0).GetChild(2).GetChild(0).GetComponent<UILabel>();

		UISprite _my_rankerSprite = set_point.GetChild(1).GetChild(0).GetComponent<UISprite>();
		UILabel _my_rankerName = set_point.GetChild(1).GetChild(1).GetComponent<UILabel>();

		_my_rank.text = Singleton<VPvPManager>.Instance.myInfo.Rank.ToString();
		_my_point.text = Singleton<VPvPManager>.Instance.myInfo.Point.ToString();
		_my_gold.text = Singleton<VPvPManager>.Instance.myInfo.Coin.ToString();
		_my_rankerSprite.spriteName = Singleton<VPvPManager>.Instance.GetCurrentLeagueSpriteName();
		_my_rankerName.text = Singleton<VPvPManager>.Instance.GetCurrentLeagueName();

		if ( refreshTimerCoroutine == null ) {
			UILabel _timerLabel = set_battle.GetChild(2).GetChild(0).GetComponent<UILabel>();
			UILabel _ticketLabel = set_battle.GetChild(2).GetChild(2).GetComponent<UILabel>();
			refreshTimerCoroutine = StartCoroutine(CoRefreshTimer(_timerLabel, _ticketLabel));
		}
		if ( refreshLeagueTimerCoroutine == null ) {
			UILabel _rewardTimerLabel = set_reward.GetChild(3).GetChild(0).GetComponent<UILabel>();
			Transform _btReward = set_reward.GetChild(0);
			refreshLeagueTimerCoroutine = StartCoroutine(CoRefreshLeagueTimer(_rewardTimerLabel, _btReward));
		}
	}

	/// <summary>
	/// Counts down to the next ticket and refreshes the ticket label until the ticket count is at
	/// its maximum.
	/// </summary>
	IEnumerator CoRefreshTimer(UILabel timerLabel, UILabel ticketLabel)
	{
		bool _loop = true;
		while ( _loop ) {
			System.TimeSpan _elapseTime = Singleton<VPvPManager>.Instance.GetTicketUpdateTimeSpan();
			WaitForSeconds _waiter = null;
			// Casting truncates, so 1h30m (TotalHours 1.5) takes the hours branch and redraws
			// every minute, while 59m59s takes the minutes branch and redraws every second.
			if ( (int)_elapseTime.TotalHours > 0 ) {
				timerLabel.text = string.Format(Localization.Get("timeCount3"), _elapseTime.Hours, _elapseTime.Minutes);
				_waiter = waitMinutes;
			} else if ( (int)_elapseTime.TotalMinutes > 0 ) {
				timerLabel.text = string.Format(Localization.Get("timeCount4"), _elapseTime.Minutes, _elapseTime.Seconds);
				_waiter = waitSecond;
			} else if ( _elapseTime.TotalSeconds > 0 ) {
				timerLabel.text = string.Format(Localization.Get("createTicketTime2"), _elapseTime.Seconds);
				_waiter = waitSecond;
			}

			// The ticket state is updated on every pass before the maximum check, so reaching the
			// maximum is caught on the same pass.
			Singleton<VPvPManager>.Instance.UpdateTicket();
			if ( Singleton<VPvPManager>.Instance.IsMaxTicket() ) {
				_loop = false;
				timerLabel.text = string.Empty;
				_waiter = null;
			}
			ticketLabel.text = string.Format("{0} / {1}", Singleton<VPvPManager>.Instance.myInfo.Ticket, Singleton<VPvPManager>.Instance.GetMaxTicket);

			// When the span is zero or negative no branch sets a waiter, and yielding null resumes
			// on the next frame.
			yield return _waiter;
		}
		// Clearing the field lets a later SetLayout start this timer again.
		refreshTimerCoroutine = null;
	}

	// 리그 타이머
	IEnumerator CoRefreshLeagueTimer(UILabel leagueTimer, Transform btReward)
	{
		// Reward button children: 0 reward marker, 1 label, 2 background.
		UISprite bg = btReward.GetChild(2).GetComponent<UISprite>();
		UILabel lb_button = btReward.GetChild(1).GetComponent<UILabel>();
		Transform set_existReward = btReward.GetChild(0);
		
		bool _loop = true;
		while ( _loop ) {
			WaitForSeconds _waiter = null;

			// Three states are checked in order: maintenance, reward ready, and league in progress
			// with a countdown.
			if ( Singleton<VPvPManager>.Instance.IsPvpMainternaceTime() ) {
				set_existReward.gameObject.SetActive(true);
				lb_button.text = Localization.Get("ReadyToLeague");
				lb_button.color = new Color(0, 0.80f, 1, 1);
				bg.color = new Color(1, 0, 0, 0.16f);
				leagueTimer.gameObject.SetActive(false);
				_waiter = waitSecond;
			}else if ( Singleton<VPvPManager>.Instance.IsRecvAbleReward ) {
				set_existReward.gameObject.SetActive(true);
				lb_button.text = Localization.Get("reward_pvp");
				leagueTimer.gameObject.SetActive(false);
				lb_button.color = new Color(0, 0.80f, 1, 1);
				bg.color = new Color(0.1f, 0.4f, 0.9f, 0.3f);
			} else {
				leagueTimer.gameObject.SetActive(true);
				set_existReward.gameObject.SetActive(false);
				lb_button.text = Localization.Get("processLeague");
				lb_button.color = new Color(1, 1, 1, 0.6f);
				bg.color = new Color(1, 0, 0, 0.16f);
				System.TimeSpan _elapseTime = Singleton<VPvPManager>.Instance.GetLeagueEndTimeSpan();
				// Example: 2 days 5 hours gives TotalDays about 2.2, so "timeCount" shows 2 and 5
				// and is rechecked once a minute.
				if ( (int)_elapseTime.TotalDays > 0 ) {
					leagueTimer.text = string.Format(Localization.Get("timeCount"), _elapseTime.Days, _elapseTime.Hours);
					_waiter = waitMinutes;
				} else if ( (int)_elapseTime.TotalHours > 0 ) {
					leagueTimer.text = string.Format(Localization.Get("timeCount3"), _elapseTime.Hours, _elapseTime.Minutes);
					_waiter = waitMinutes;
				} else if ( (int)_elapseTime.TotalMinutes > 0 ) {
					leagueTimer.text = string.Format(Localization.Get("timeCount4"), _elapseTime.Minutes, _elapseTime.Seconds);
					_waiter = waitSecond;
				} else if ( _elapseTime.TotalSeconds > 0 ) {
					leagueTimer.text = string.Format(Localization.Get("createTicketTime2"), _elapseTime.Seconds);
					_waiter = waitSecond;
				} else {
					_waiter = waitSecond;
				}
			}

			yield return _waiter;
		}
		refreshLeagueTimerCoroutine = null;
	}

	#region Button

	/// <summary>
	/// Called after the server starts a PvP game: it stores the returned ticket state and readies
	/// the party.
	/// </summary>
	void GoPvPBattle(NetPackage _package)
	{
		ActionResult _result = _package.GetResponseData();
		int _cmdType = _result.Get<int>("CmdType");
		string _packetname = _result.Get<string>("StrParam1");
		string _json = _result.Get<string>("StrParam2");
		
		// StrParam2 carries the ticket JSON.
		VPacketPvpTicket _info = JsonUtility.FromJson<VPacketPvpTicket>(_json);
		Singleton<VPvPManager>.Instance.UpdateTicketInfo(_info);

		// Each non-null party member has its passive skills reset and HP and MP restored to max,
		// and only the Hp and Mp fields are saved to the server.
		for ( int i = 0; i < Singleton<VPlayerManager>.Instance.m_partyList.Count; ++i )
		{
			if ( Singleton<VPlayerManager>.Instance.m_partyList[i] != null )
			{
				Singleton<VPlayerManager>.Instance.m_partyList[i].ResetCharPassiveSkill();
				Singleton<VPlayerManager>.Instance.m_partyList[i].SetHP(Singleton<VPlayerManager>.Instance.m_partyList[i].GetMaxHP());
				Singleton<VPlayerManager>.Instance.m_partyList[i].SetMP(Singleton<VPlayerManager>.Instance.m_partyList[i].GetMaxMP());
				
				Singleton<VPlayerManager>.Instance.NetSaveUnit(Singleton<VPlayerManager>.Instance.m_partyList[i].GetUniqID(), 0, new [] { "Hp", "Mp" });
			}
		}
	}

	/// <summary>
	/// Buys a ticket with gems through the reward request; the response carries the new purchase
	/// count.
	/// </summary>
	void BuyTicket()
	{
		CUserRewardPacket _packet = new CUserRewardPacket();
		_packet.reqType = (int)eRewardUpdate.PVP_TICKET_BUY;
		Singleton<VRewardManager>.Instance.SendRequest(_packet, delegate (NetPackage _package) {
			// 변경된 보상정보만 받는다고 가정.
			ActionResult _result = _package.GetResponseData();
			string _strjson = _result.Get<string>("RewardJson");

			CUserRewardPacket _recv = MathUtils.ParseJson<CUserRewardPacket>(_strjson);
			// resultStr1 holds the purchase count, which is kept both in local save data and in
			// the manager so GoBattleConfirm's limit check sees it.
			int _cnt = _recv.resultStr1.ToInt();
			// 변경.
			VGSaveData.Set("PvpTicketBuyCnt", _cnt);
			Singleton<VPvPManager>.Instance.buyCount = _cnt;
			
			// The ticket label is redrawn here because the countdown coroutine may already have
			// stopped at the maximum.
			UILabel _ticketLabel = set_battle.GetChild(2).GetChild(2).GetComponent<UILabel>();
			_ticketLabel.text = string.Format("{0} / {1}", Singleton<VPvPManager>.Instance.myInfo.Ticket, Singleton<VPvPManager>.Instance.GetMaxTicket);

		}, null, 1 /*재화관련*/);
	}

	/// <summary>
	/// Outside story mode on a valid field, the player must confirm the RemovePortal prompt before
	/// continuing.
	/// </summary>
	public void OnClick_GoBattle()
	{
		VGFieldInfo _info = Singleton<VFieldManager>.Instance.GetFieldInfo();
		if ( _info.IsValidData() && Singleton<VFieldManager>.Instance.IsStoryMode(_info.CurrentFieldAID) == false ) {
			string msg = Localization.Get("RemovePortal");
			CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.YESNO, msg,
			   () => {
					GoBattleConfirm();
				});
		} else {
			GoBattleConfirm();
		}

	}

	/// <summary>
	/// Blocks entry during maintenance; with no valid ticket it offers a purchase instead of
	/// starting the battle.
	/// </summary>
	void GoBattleConfirm ()
	{
		if ( Singleton<VPvPManager>.Instance.IsPvpMainternaceTime() ) {
			CommonPopupManager.Instance.SimpleError("error_league_ready");
			return;
		}
		if ( Singleton<VPvPManager>.Instance.IsValidPvPTicket(-1) == false ) {
			// Once buyCount reaches the configured PVP_TICKET_PURCHASE_MAX, only a toast is shown.
			if ( Singleton<VPvPManager>.Instance.buyCount >= Singleton<VGConfig>.Instance.Get("PVP_TICKET_PURCHASE_MAX").ToInt() ) {
				CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.TOAST, Localization.Get("error_OverPvPTciketBuy"));
				return;
			}

			int _need_gem = Singleton<VPvPManager>.Instance.GetRefreshTicketCost;
				// The offer appears only when the user has enough gems for the ticket cost.
				if ( Singleton<VUserManager>.Instance.IsValidGem(_need_gem) == false ) {
					return;
				}
				// Choosing yes calls BuyTicket; the battle is not started here, so the player taps
				// again after buying.
				CommonPopupManager.Instance.StartPopup(CommonPopupManager.ePopupType.YESNO, Localization.Get("error_pvpTicketEmpty"), BuyTicket, null, "icon_gem", _need_gem.ToString());
			return;
		}

		// The game mode is set before the start request, and GoPvPBattle handles the response.
		Singleton<VUserManager>.Instance.SetGameMode(GameDefine.ContentType_PVP);
		Singleton<VPvPManager>.Instance.NetStartGameMode(GameDefine.ContentType_PVP, GameDefine.PVP_BATTLE_DEFAULT, GoPvPBattle);
	}

	public void OnClick_GoDefenceSetting()
	{
		Singleton<UI_Control>.Instance.UIOn_PvPDefending();
	}

	/// <summary>
	/// Checks run in order: a reward must be receivable, then maintenance must not be active.
	/// </summary>
	public void OnClick_Reward()
	{
		if ( Singleton<VPvPManager>.Instance.IsRecvAbleReward == false ) {
			CommonPopupManager.Instance.SimpleError("error_league_ing");
			return;
		}
		if ( Singleton<VPvPManager>.Instance.IsPvpMainternaceTime() ) {
			CommonPopupManager.Instance.SimpleError("error_league_ready");
			return;
		}

		// After the reward request completes, a fresh league timer coroutine is started and its
		// handle stored.
		Singleton<VPvPManager>.Instance.ReqPvPWeeklyReward(() => {
			CommonPopupManager.Instance.SimpleError("error_league_ready");
			UILabel _rewardTimerLabel = set_reward.GetChild(3).GetChild(0).GetComponent<UILabel>();
			Transform _btReward = set_reward.GetChild(0);
			refreshLeagueTimerCoroutine = StartCoroutine(CoRefreshLeagueTimer(_rewardTimerLabel, _btReward));
		});
	}

	public void OnClick_RewardGuide()
	{
		Singleton<UI_Control>.Instance.UIOn_PvPReward();
	}

	public void OnClick_PvpShop()
	{
		Singleton<UI_Control>.Instance.UIOn_Shop(eShopTab.pvp);
	}

	#endregion
}
