/*
 * Builds the cube reward screen: a scrolling list of zones and a fixed grid of 15 reward slots for
 * the selected zone, kept in curZoneAID. Picking a zone stores its AID and refills the grid with
 * per-item remaining counts from VFieldRewardManager. showAll switches the list between every zone
 * and only zones holding cubes; ShowArea sets isEmptyMode when none hold cubes, which makes
 * RefreshRewardItemList hide every slot. Opening a cube or resetting a zone goes through the
 * manager, and its callbacks redraw the lists. Awake must run first, because every other method
 * uses the transforms it caches by fixed child index.
 */
using UnityEngine;
using VGameData;
using GameAsset;

public class UI_CubeReward : MonoBehaviour
{
	public GameObject		bt_areaReward;
	public GameObject		bt_rewardItem;

	private Transform 		myTransform;
	private Transform 		rewardList;
	private Transform 		areaList;
	private UIWrapContent 		wrapContent;

	private int				curZoneAID = 0;
	private bool			isEmptyMode = false;

	// slot item count for slot machine
	private int				slotMchineItemCount = 6;
	private float			speed = 30f;

	// 열린구역 / 열리지 않은 구역을 모두 보여준다.
	private bool showAll = true;

	public  void Awake()
	{
		myTransform = transform;
		// Children are found by position, so the prefab order must match: child 1 holds the zone
		// scroll and child 0 holds the reward grid.
		areaList = myTransform.GetChild( 1 ).GetChild( 0 );
		rewardList = myTransform.GetChild( 0 ).GetChild( 0 ).GetChild( 0 );
		wrapContent = areaList.GetChild( 0 ).GetComponent<UIWrapContent>();

		UIWrapContent script = wrapContent;
		int iMaxShowObjectCount = 8;
		// Only eight zone buttons are created, and the wrap content refills them as the list
		// scrolls. The total zone count is given later through SetMaxIndex in ShowArea, not here.
		for( int i = 0; i < iMaxShowObjectCount; ++i )
		{
			Transform trans = NGUITools.AddChild( script.gameObject, bt_areaReward ).transform;
			trans.name = i.ToString();
			EventDelegate.Add( trans.GetComponent<UIButton>().onClick, OnClick_SelectArea );
		}

		script.InitScroll();

		// SetItemData fills a pooled button each time the wrap content gives it a new real index.
		script.onInitializeItem = SetItemData;

		int iMax = 15;
		int iPosMax = 5;
		int iGapX = 116;
		int iGapY = -138;
		// Places 15 slots in rows of 5. Slot i goes to row i/5 and column i%5, so slot 7 is at row
		// 1, column 2, position (232, -138).
		for( int i = 0 ; i < iMax; ++i )
		{
			int iHorizontalFirstY = 0;
			int iVerticalFirstY = 0;
			int xIndex = (i / iPosMax) + iHorizontalFirstY;
			int yIndex = (i % iPosMax) + iVerticalFirstY;

			Transform tr = NGUITools.AddChild( rewardList.gameObject, bt_rewardItem ).transform;
			tr.name = i.ToString();

			tr.localPosition = new Vector3( iGapX * yIndex, xIndex * iGapY );
		}
	}

	private void OnStartUI()
	{
		// An AID of 0 means no zone has been chosen, so the first zone in the asset list is used.
		if( curZoneAID == 0 )
		{
			curZoneAID = AssetManager.Instance.zoneInfo.GetList()[0].ID;
		}

		// 구역 을 표시한다.
		ShowArea();

		// 지금 선택된 구역의 정보를 읽어 상자보상을 표시한다.
		RefreshRewardItemList();
	}

	private void OnCloseUI()
	{

	}

	/// <summary>
	/// _realIndex is the position in the list. In opened-only mode, a position at or past
	/// hasCubeAreas hides the button, and otherwise the zone comes from GetZoneAssetIDxByExitCube.
	/// In all-zones mode, FindIndex gets _realIndex + 1, so position 0 asks for index 1, and a null
	/// result hides the button.
	/// </summary>
	public void SetItemData( GameObject _go, int _wrapIndex, int _realIndex )
	{
		int aid = 0;
		T_Field_Zone_Info zone_info = null;

		if( !showAll )
		{
			// 오픈된 상자를 보여준다.
			if( VFieldRewardManager.Instance.hasCubeAreas <= _realIndex )
			{
				_go.SetActive( false );
				return;
			}

			_go.SetActive( true );

			aid = VFieldRewardManager.Instance.GetZoneAssetIDxByExitCube( _realIndex );
			Debug.Log("aid = " + aid);

			zone_info = AssetManager.Instance.zoneInfo.Find( m => m.ID == aid );
		}
		else
		{
			// 전체 상자 개수를 보여준다.
			T_Field_Zone_Info zone_info_temp = AssetManager.Instance.zoneInfo.FindIndex( _realIndex + 1 );

			if( zone_info_temp == null )
			{
				_go.SetActive( false );
				return;
			}

			_go.SetActive( true );
			aid = zone_info_temp.ID;
			zone_info = AssetManager.Instance.zoneInfo.Find( m => m.ID == aid );
		}

		// Button layout: child 0 is the zone label, child 1 the thumbnail, child 2 the selection
		// marker and child 4 the cube count.
		UILabel txtZone = _go.transform.GetChild( 0 ).GetComponent<UILabel>();
		UISprite imgThumb = _go.transform.GetChild( 1 ).GetComponent<UISprite>();
		ButtonHelper btHelper = _go.transform.GetComponent<ButtonHelper>();
		UILabel txtCubeCount = _go.transform.GetChild( 4 ).GetComponent<UILabel>();

		if( zone_info != null )
		{
			txtZone.text = string.Format("{0}({1}) {2}",
			                             VFieldRewardManager.Instance.GetZoneName( zone_info._tile_set ),
			                             Localization.Get( zone_info._difficulty_name ),
			                             Localization.Get( "cube_name" ) );

			txtCubeCount.text = VFieldRewardManager.Instance.GetCubeCountByAID( aid ).ToString();

			// Zones that have never been cleared are drawn in gray.
			if( VFieldRewardManager.Instance.GetClearCountByAID( aid ) > 0)
				txtZone.color = Color.white;
			else
				txtZone.color = Color.gray;

			// The button stores the zone AID, not its list position. OnClick_SelectArea reads this
			// value back to choose the zone.
			btHelper.index = aid;

			// The marker is set on every fill, because a reused button still shows the state of
			// the zone it held before.
			if( aid == curZoneAID )
			{
				_go.transform.GetChild( 2 ).gameObject.SetActive( true );
			}
			else
			{
				_go.transform.GetChild( 2 ).gameObject.SetActive( false );
			}
		}
		else
		{
			Debug.Log("zone_info is Null !!");
		}
	}

	// area list 를 읽어서 보상 리스트를 만든다.
	public void RefreshRewardItemList()
	{
		// Uses the same fallback as OnStartUI, so this method also works when it is called first.
		if( curZoneAID == 0 )
		{
			curZoneAID = AssetManager.Instance.zoneInfo.GetList()[0].ID;
		}

		// 개수 갱신
		UILabel txtCubeHold = myTransform.Find( "holdCount" ).GetChild( 0 ).GetComponent<UILabel>();
		txtCubeHold.text = VFieldRewardManager.Instance.GetCubeCountByAID( curZoneAID ).ToString();

		// All 15 slots are visited. Slots at or past the zone's item type count are hidden, so a
		// zone with 4 types shows only slots 0 to 3.
		for( int i=0;i<rewardList.childCount;++i )
		{
			Transform tr = rewardList.GetChild( i );

			if( isEmptyMode )
			{
				tr.gameObject.SetActive( false );
				continue;
			}
			else
			{
				int itemTypeCount = VFieldRewardManager.Instance.GetItemTypesCountByZone( curZoneAID );

				if( i >= itemTypeCount )
				{
					tr.gameObject.SetActive( false );
				}
				else
				{
					tr.gameObject.SetActive( true );

					UISprite spriteIcon = tr.GetChild( 0 ).GetComponent<UISprite>();
					UISprite spriteGrade = tr.GetChild( 1 ).GetComponent<UISprite>();
					UISprite spriteElement = tr.GetChild( 2 ).GetComponent<UISprite>();
					UILabel txtUpItemExpRate = tr.GetChild( 3 ).GetComponent<UILabel>();
					UILabel txtUpProb = tr.GetChild( 4 ).GetComponent<UILabel>();

					// 아이콘을 설정한다.
					VFieldRewardManager.Instance.SetItemIcon( curZoneAID, i, spriteIcon, spriteGrade, spriteElement, txtUpItemExpRate, null );

					//  0 12/15
					int maxCount = VFieldRewardManager.Instance.GetItemMaxCountByZone( curZoneAID, i );
					int receivedCount = VFieldRewardManager.Instance.GetItemReceivedCount( curZoneAID, i );

					Transform tr2 = tr.GetChild( 5 );

					Color col;

					// The label shows remaining over maximum. With max 15 and 3 received it reads
					// "12/15" in cyan. Once received reaches max, the child 5 marker shows and the
					// text turns red.
					if( receivedCount >= maxCount )
					{
						tr2.gameObject.SetActive( true );
						col = Color.red;
					}
					else
					{
						tr2.gameObject.SetActive( false );
						col = Color.cyan;
					}

					txtUpProb.text = string.Format("{0}/{1}", maxCount - receivedCount, maxCount );
					txtUpProb.color = col;
				}
			}
		}
	}

	/// <summary>
	/// The marker is cleared on every button whose stored index equals the old zone before
	/// curZoneAID is overwritten. If the order were reversed, the old marker would stay on.
	/// </summary>
	public void OnClick_SelectArea()
	{
		ButtonHelper bt =  UIButton.current.GetComponent<ButtonHelper>();
		Transform trans1 = UIButton.current.transform;

		for( int i=0;i<wrapContent.transform.childCount;++i )
		{
			ButtonHelper bthelper = wrapContent.transform.GetChild( i ).GetComponent<ButtonHelper>();
			int index = bthelper.index;

			if( index == curZoneAID )
			{
				bthelper.transform.GetChild( 2 ).gameObject.SetActive( false );
			}
		}
		
		// 선택된 아이템을 표시한다.
		trans1.GetChild( 2 ).gameObject.SetActive( true );
		
		curZoneAID = bt.index;

		RefreshRewardItemList();
	}

	public void OnToggle_CubeAll()
	{
		// Child 0 of the toggle button shows while all zones are listed.
		showAll = !showAll;

		UIButton.current.transform.GetChild( 0 ).gameObject.SetActive( showAll );

		ShowArea();
	}

	/// <summary>
	/// Sizes the list to MaxAreas or hasCubeAreas. When no zone holds cubes, the list is hidden and
	/// txt_empty is shown. isEmptyMode is set here, but the reward grid only hides its slots on its
	/// next refresh.
	/// </summary>
	public void ShowArea()
	{
		if( showAll )
		{
			wrapContent.gameObject.SetActive( true );
			areaList.Find( "txt_empty" ).gameObject.SetActive( false );

			// 전체 구역 개수를 구한다.
			int iInfoCount = VFieldRewardManager.Instance.MaxAreas;

			wrapContent.SetMaxIndex( iInfoCount );

			// 비우기 모드를 해제한다.
			isEmptyMode = false;
		}
		else
		{
			// 열린구역 개수를 구한다.
			int getCubeCount = VFieldRewardManager.Instance.hasCubeAreas;

			// 받을 상자가 없을 때
			if( getCubeCount <= 0 )
			{
				wrapContent.gameObject.SetActive( false );
				areaList.Find( "txt_empty" ).gameObject.SetActive( true );

				// 비우기 모드를 설정한다.
				isEmptyMode = true;
			}
			else
			{
				wrapContent.gameObject.SetActive( true );
				areaList.Find( "txt_empty" ).gameObject.SetActive( false );
				isEmptyMode = false;
			}

			wrapContent.SetMaxIndex( getCubeCount );
		}

		// 이동
		wrapContent.StartScroll( false, 0 );
	}

	// 슬롯머신 아이템을 보여준다.
	public void OnClick_BtnOpen()
	{
		// Inventory checks run in order and the first one that fails stops the open. A full player
		// inventory calls ExpendSlot instead of showing an error.
		if( VItemManager.Instance.IsMaxInventory(1) )
		{
			CommonPopupManager.Instance.SimpleError("error_invenFull");
			return;
		}

		if( VEquipManager.Instance.IsMaxInventory(1) )
		{
			CommonPopupManager.Instance.SimpleError("error_invenFull");
			return;
		}

		if( VPlayerManager.Instance.IsMaxInventory() )
		{
			VPlayerManager.Instance.ExpendSlot();
			return;
		}

		// 상자 개수 체크
		int getCubeCount = VFieldRewardManager.Instance.GetCubeCountByAID( curZoneAID );

		// 개수가 없으면
		if( getCubeCount <= 0 )
		{
			Debug.Log("Not enough cube count");
			CommonPopupManager.Instance.SimpleError( "emptyCube" );
			return;
		}

		// aid, index => 이펙트 처리
		VFieldRewardManager.Instance.ReceiveCubeReward( curZoneAID, delegate( int _aid, int _index ) 
				{
					RefreshRewardItemList();
					ShowArea();
				});
	}

	public void OnClick_BtnReset()
	{
		// A reset is offered only when the zone has a receive history. Answering yes sends
		// ResetCubeReward with ResetComplete as its callback.
		if( VFieldRewardManager.Instance.IsAvailItemReceiveHistory( curZoneAID ) )
		{
			// 주의문구
			CommonPopupManager.Instance.StartPopup( CommonPopupManager.ePopupType.YESNO, 
			                                       Localization.Get("CubeResetAlert"),
			                                       delegate(){
						VFieldRewardManager.Instance.ResetCubeReward( curZoneAID, ResetComplete );
				                },
				               null,
				               string.Empty, string.Empty, string.Empty, string.Empty
			                                       );
		}
		else
		{
			// 기록이 없습니다.
			CommonPopupManager.Instance.SimpleError( "error_noCubeRewardHistory" );
		}
	}

	/// <summary>
	/// Reports through the SimpleError popup and then refreshes only the reward grid.
	/// </summary>
	public void ResetComplete()
	{
		CommonPopupManager.Instance.SimpleError( "msg_resetCubeReward" );
		RefreshRewardItemList();
	}
}
