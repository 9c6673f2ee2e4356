/*
 * Shows the dark-chest key count and starts the darkness dungeon. To enter, the player needs a
 * REWARD_RETURN item, must confirm, and must have cleared enough areas. A server start request
 * follows, and its success callback checks the party's HP, restores the party, saves it and loads
 * the Stage scene. Field data is always looked up at zone 100, and zone data is the row whose
 * _mode is 5.
 */
using UnityEngine;
using HFramework;
using GameAsset;
using VGameData;
using HFramework.Net;

public class UI_Darkness : MonoBehaviour
{
	private UILabel keyCount;

	private Transform box;

	// Use this for initialization
	void Awake ()
	{
		Transform myTransform = transform;

		// The key count label is child 1 of the first child.
		keyCount = myTransform.GetChild( 0 ).GetChild( 1 ).GetComponent<UILabel>();
	}

	void OnStartUI()
	{
		// 열쇠 갯수를 표시한다.
		var find =  VMaterialManager.Instance.FindEffectType( 3, "OPEN_DARK_CHEST" );
		if( find != null && find.Count > 0 )
		{
			var mat = find[0];
			if( mat.GetCount() > 0 )
				keyCount.text = mat.GetCount().ToString();
			else
				keyCount.text = "0";
		}
		else
		{
			keyCount.text = "0";
		}
	}

	public void NetStageStart()
	{
		T_Field_Info fieldinfo = AssetManager.Instance.field_Info.Find( m => m._zone == 100 );
		T_Field_Zone_Info zoneInfo = AssetManager.Instance.zoneInfo.Find( m=> m._mode == 5 );

		if( fieldinfo == null )
		{
			Debug.LogError( "not found field info" );
			return;
		}

		// 클리어하지 않았으면 입장 불가
		if( VFieldRewardManager.Instance.clearAreas < zoneInfo._need_zone )
		{
			CommonPopupManager.Instance.SimpleError("error_not_clear_all_stage");
			return;
		}

		// Game mode 1 is set first, then read back for the request. If IsLoadCharacter returns
		// false, the method stops without a message.
		VUserManager.Instance.SetGameMode( 1, false );

		if( VAccountManager.Instance.IsLoadCharacter() == false )
			return;

		int gameMode = VUserManager.Instance.GetGameMode();
		// The last lambda runs when the start request fails.
		VFieldManager.Instance.NetStartGameMode( gameMode, 100, VPlayerManager.Instance.m_partyDeck.GetActiveIndex( 1 ), OnStageStart, (package) =>
		                                        {
													// 덱을 만들지 못했을때
													CommonPopupManager.Instance.SimpleError( "Darkness field make failed" );
		});
	}

	public void OnStageStart( NetPackage _package )
	{
		int zoneIndex = 0;
		int fieldIndex = 0;

		T_Field_Info fieldinfo = AssetManager.Instance.field_Info.Find( m => m._zone == 100 );
		if( fieldinfo != null )
		{
			zoneIndex = fieldinfo._zone;
			fieldIndex = fieldinfo.ID;

			VUserManager.Instance.OnNewField();

			VPlayerManager.Instance.SetSelectDeck( VUserManager.Instance.GetGameMode(), 0, true, false );

			// The first dead member stops the method with an error before the scene changes.
			// Members before it have already been reset and saved by then.
			for( int i = 0; i < VPlayerManager.Instance.m_partyList.Count; ++i )
			{
				if( VPlayerManager.Instance.m_partyList[i] != null )
				{
					if( VPlayerManager.Instance.m_partyList[i].GetHP() <= 0 )
					{
						CommonPopupManager.Instance.SimpleError( Localization.Get( "error_partyMemberDead" ) );
						return;
					}

					VPlayerManager.Instance.m_partyList[i].ResetCharPassiveSkill();
					VPlayerManager.Instance.m_partyList[i].SetRecovery();

					VPlayerManager.Instance.NetSaveUnit( VPlayerManager.Instance.m_partyList[i].GetUniqID(), 0, "Hp", "Mp" );
				}
			}

			VPlayerManager.Instance.SavePrefs();

			GameManager.Instance.MoveScene( "Stage", false, null );
		}
		else
		{
			Debug.LogError( "not found field info" );
		}
	}

	public void OnClick_JoinDungeon()
	{
		// 귀환석 체크
		var findMat = VItemManager.Instance.FindEffectType( 1, "REWARD_RETURN" );

		// Without a return stone, the player is offered shop tab 1 and entry stops.
		if( findMat == null || findMat.Count == 0 )
		{
			CommonPopupManager.Instance.StartPopup( CommonPopupManager.ePopupType.YESNO,
			                                       Localization.Get( "caution4" ),
			                                       delegate()
			                           {
				// 상점 귀환석으로 포커스 이동
				// 상점 오픈
				UI_Control.Instance.UIOn_Shop( 1 );
			},
			null,
			string.Empty, string.Empty, string.Empty, string.Empty
			);
			return;
		}

		// The level is fixed at 1 and filled into the confirm_enterStage text.
		int level = 1;

		string str = string.Format(Localization.Get( "confirm_enterStage" ),
		                           level);
		CommonPopupManager.Instance.StartPopup( CommonPopupManager.ePopupType.YESNO, str, NetStageStart );
	}
	public void OnClick_BoxOpen()
	{
		UI_Control.Instance.UIOn_DarkBox();
	}
}
