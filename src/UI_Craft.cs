using UnityEngine;
using HFramework;
using GameAsset;
using VGameData;



/// <summary>
/// Popup that turns several of one item or material into another, following one recipe row from
/// item_Craft. It stays tied to one source, chosen by SetCraftItemInfo or SetCraftMaterialInfo,
/// until the next of those calls.
/// </summary>
public class UI_Craft : MonoBehaviour
{
	Transform myTransform;									//객체 트랜스폼
	UISprite fromIcon;										//필요한 아이템 아이템 아이콘
	UILabel fromNeedAmount;									//만들기 전 아이템을 몇 삼식 만들지(만들재료)
	UILabel fromTitle;										//만들기 전 아이템 제목
	UILabel fromCount;										//카운트 정보 표시

	UISprite toIcon;										//만들어지는 아이템 아이콘
	UILabel toNeedAmount;									//만들어지는 아이템 개수
	UILabel toTitle;										//만들어지는 아이템 제목
	UILabel toCount;										//만들어지는 아이템 카운트

	UILabel costLabel;

	bool isMaterial = false;								//material 아이템 인지.
	int selectAID = -1;										//AID
	long selectUID = -1;									//UID
	int invenType = 0;										//현재인벤토리(1, 인벤, 2 창고)
	string selectStrID = string.Empty;
	int combineCount = 1; 									//제작하고자 하는 커몬아이템(소모성 아이템 갯수)


	void Awake()
	{
		myTransform = transform;
		// Awake depends on child order. Child 0 holds the source panel (0) and result panel (1),
		// each as icon, need amount, title, count. Child 2 is the cost label.
		Transform temp = myTransform.GetChild(0);				//UI관리를 위해 임시로 사용하는 트랜스폼
		Transform before = temp.GetChild(0);
		Transform after =  temp.GetChild(1);
		fromIcon = before.GetChild(0).GetComponent<UISprite>();
		fromNeedAmount = before.GetChild(1).GetComponent<UILabel>();
		fromTitle = before.GetChild(2).GetComponent<UILabel>();
		fromCount = before.GetChild(3).GetComponent<UILabel>();

		toIcon = after.GetChild(0).GetComponent<UISprite>();
		toNeedAmount = after.GetChild(1).GetComponent<UILabel>();
		toTitle = after.GetChild(2).GetComponent<UILabel>();
		toCount = after.GetChild(3).GetComponent<UILabel>();

		costLabel = temp.GetChild(2).GetComponent<UILabel>();
	}

	public void OnStartUI ()
	{
		// This resets the count only here. The Set methods keep whatever combineCount holds when
		// they price the craft.
		combineCount = 1;
	}

	/// <summary>
	/// With any invenType other than 1 or 2, closing reopens no inventory view.
	/// </summary>
	public void OnCloseUI()
	{
		//제작테이블 종료시에만
		if ( invenType == 1 )
			UI_Control.Instance.UIOn_Bag();
		else if ( invenType == 2 )
			UI_Control.Instance.UIOn_OutBox();
	}




	#region 재료 아이템(커몬 아이템) 정보를 셋팅해주는 로직
	public void SetCraftItemInfo( long uID )												//Input으로 uID(유니크 id)가 들어옴
	{
		////커몬 아이템
		isMaterial = false;																	//커몬 아이템이니까 isMaterial을 false로 반환
		selectUID = uID;																	//커몬 UID를 select로 받음.
		VGItemInfo itemInfo = VItemManager.Instance.FindUniqID( selectUID );				//아이템 매니저에 UID 서칭해서 그 커몬아이템 정보를 itemInfo변수에 반환.

		selectAID = itemInfo.GetAssetID();													//아이템의 AID를 selectAID로 반환
		selectStrID = itemInfo.m_Asset._str_ID;												//아이템의 STRID를 selectStrID로 반환.
		invenType = itemInfo.GetInvenType();												//아이템의 Type을 저장

		int itemCount = VItemManager.Instance.GetCountByStrID( invenType, selectStrID );	//아이템의 stringID + type타입으로 개수를 추출


		T_Camp_Craft_Item craftInfo = AssetManager.Instance.item_Craft.Find( m => m._strID == itemInfo.m_Asset._str_ID );		// craftInfo에 아이템의 StrID를 넣어둠.

		if ( craftInfo == null )															//craftInfo가 null값이면 UE 에러가 뜸(정보를 못 찾은 상황이면)
		{
			Debug.LogError( "Not found craft info" );
			CommonPopupManager.Instance.SimpleError( Localization.Get("error_NotFoundCraftInfo") );
			UI_Control.Instance.CloseUI( eGUISetID.CraftItem, false );
			return;
		}

		// A recipe needing nothing, or with result type "0", counts as maximum level, so the popup
		// closes before any label is filled.
		if ( craftInfo._need_value <= 0 || craftInfo._result_type == "0" )					// craftInfo의 need value가 0 이하이거나 craftInfo._result_type이 0 인경우 MAXLEVEL
		{
			Debug.LogError( "Not found craft info" );
			CommonPopupManager.Instance.SimpleError( Localization.Get("error_IsMaximumLevel") );
			UI_Control.Instance.CloseUI( eGUISetID.CraftItem, false );
			return;
		}

		/////////////////////////////////
		// 제작 전 iTEM
		fromIcon.spriteName = itemInfo.m_Asset._res_name;
		fromTitle.text = Localization.Get( selectAID + "_name" );

		/////////////////////////////////
		// 제작된 ITEM

		T_Item_Info tInfo = AssetManager.Instance.item_Info.Find( m => m._str_ID == craftInfo._result_strID );   // item_info 테이블에서 craftInfo의 result_strID를 찾아서 tInfo에 넣어줌.

		toIcon.spriteName = tInfo._res_name; 									//tInfo에서 그 tResName을 toIcon에 spite명으로 반환.
		toTitle.text = Localization.Get( tInfo.GetAssetID() + "_name" );  		//tInfo에서 그 tInfoAID에 itmeName을 toTitle에 text로 반환.
		// Only this path writes toCount here. The material path writes the result amount into
		// toNeedAmount instead.
		toCount.text = ( craftInfo._result_value ).ToString ();

		RefreshFromCountValue( itemCount, craftInfo._need_value, craftInfo._result_value );

		costLabel.text = "icon_gold " + (craftInfo._need_gold * combineCount);
	}
	#endregion




	#region 조합 재료 (item)를 셋팅해주는 로직
	public void SetCraftMaterialInfo( long uID )
	{
		//재료 아이템
		isMaterial = true;
		selectUID = uID;

		VGMaterialInfo matInfo = VMaterialManager.Instance.FindUniqID( 3, uID );
		selectAID = matInfo.GetAssetID();
		selectStrID = matInfo.m_Asset._str_ID;			
		invenType = matInfo.GetInvenType();

		int itemCount = VMaterialManager.Instance.GetItemCount( invenType, selectStrID );

		T_Camp_Craft_Item craftInfo = AssetManager.Instance.item_Craft.Find( m => m._strID == matInfo.m_Asset._str_ID );

		if ( craftInfo == null )
		{
			CommonPopupManager.Instance.SimpleError( Localization.Get("error_NotFoundCraftInfo") );
			UI_Control.Instance.CloseUI( eGUISetID.CraftItem, false );
			return;
		}
		if ( craftInfo._need_value <= 0 || craftInfo._result_type == "0"  )
		{
			CommonPopupManager.Instance.SimpleError( "error_IsMaximumLevel" );
			UI_Control.Instance.CloseUI( eGUISetID.CraftItem, false );
			return;
		}


		/////////////////////////////////
		// 제작 전 iTEM
		fromIcon.spriteName = matInfo.m_Asset._res_name;
		fromTitle.text = Localization.Get( selectAID + "_name" );


		/////////////////////////////////
		// 제작된 ITEM
		T_Item_Material_Info tMatInfo = AssetManager.Instance.item_Material_Info.Find( m => m._str_ID == craftInfo._result_strID );

		toIcon.spriteName = tMatInfo._res_name;
		toTitle.text = Localization.Get( tMatInfo.GetAssetID() + "_name" );

		toNeedAmount.text = (craftInfo._result_value).ToString();

		RefreshFromCountValue( itemCount, craftInfo._need_value, craftInfo._result_value );

		costLabel.text = "icon_gold " + (craftInfo._need_gold * combineCount);

	}
	#endregion




	#region 아이템 개수를 표시해주는 로직
	/// <summary>
	/// fromNeedAmount shows the need for one craft, while fromCount shows the total need over
	/// owned. Example: need 3, combineCount 4, owned 10 gives "12/10" in red.
	/// </summary>
	void RefreshFromCountValue( int _itemCount, int _needValue )
	{
		fromNeedAmount.text = _needValue.ToString();

		if ( _needValue * combineCount > _itemCount )												//개수가 모자랄 경우 개수표시가 빨간 글씨로 바꿈.
		{
			fromCount.text =  string.Format( "[c][ff0000]{0}/[sub]{1}[/sub][-][/c]", _needValue * combineCount, _itemCount );
		}
		else
			fromCount.text = string.Format( "{0}/[sub]{1}[/sub]", _needValue * combineCount, _itemCount );
	}
	#endregion




	#region 얼만큼 가공해야 할 지 refresh로 value 값을 갱신해주는 로직
	/// <summary>
	/// The caller passes the already multiplied result amount in toCurrentCount.
	/// </summary>
	void RefreshFromCountValue( int _itemCount, int _needValue, int toCurrentCount )
	{
		RefreshFromCountValue( _itemCount, _needValue );

		toCount.text = toCurrentCount.ToString ();
	}
	#endregion




	#region 아이템 제조 수량을 번호로 표시해주는 로직 (+버튼 -버튼 활성화)
	public void OnClick_IncCombineCount()										//아이템 제조 수량 (성장카운트 증가 라고 생각하면 됨)
	{
		// The local copy shadows the field, and the field is written back before the refresh.
		// There is no upper bound here; a count above what is owned only shows red until Compose
		// refuses it.
		int combineCount = this.combineCount + 1;

		int itemCount = 0;
		
		
		if ( isMaterial == true )												//타겟이 재료일 때  >> itemCount가 materialCount에 연관되게 함.
			itemCount = VMaterialManager.Instance.GetItemCount( invenType, selectStrID );
			
		else																	//타겟이 commonItem 일 때 >> itemCount가 itemCount에 연관됨.
			itemCount = VItemManager.Instance.GetItemCount( invenType, selectStrID );

		T_Camp_Craft_Item craftInfo = AssetManager.Instance.item_Craft.Find( m => m._strID == selectStrID );

		this.combineCount = combineCount;

		RefreshFromCountValue( itemCount, craftInfo._need_value, craftInfo._result_value * combineCount );

		costLabel.text = "icon_gold " + (craftInfo._need_gold * combineCount);
	}


	public void OnClick_DecCombineCount()													//아이템 제조 수량 (성장카운트 감소 라고 생각하면 됨)
	{
		combineCount -= 1;
		// The count never goes below 1.
		combineCount = Mathf.Max( 1, combineCount );

		int itemCount = 0;

		if ( isMaterial == true )
			itemCount = VMaterialManager.Instance.GetItemCount( invenType, selectStrID );
		else
			itemCount = VItemManager.Instance.GetItemCount( invenType, selectStrID );

		T_Camp_Craft_Item craftInfo = AssetManager.Instance.item_Craft.Find( m => m._strID == selectStrID );


		RefreshFromCountValue( itemCount, craftInfo._need_value, craftInfo._result_value * combineCount );

		costLabel.text = "icon_gold " + (craftInfo._need_gold * combineCount);
	}
	#endregion




	#region 조합 확정하는 로직 (제련, 가공 버튼)
	public void OnClick_Compose()
	{
		if ( isMaterial )
		{
			VGMaterialInfo mInfo = VMaterialManager.Instance.FindID( invenType, selectAID );
			if ( mInfo == null )
			{
				CommonPopupManager.Instance.SimpleError( Localization.Get("error_NotFoundCraftInfo") );
				return;
			}

			T_Camp_Craft_Item craftInfo = AssetManager.Instance.item_Craft.Find( m => m._strID == selectStrID );
			if ( mInfo.GetCount() < craftInfo._need_value * combineCount )
			{
				CommonPopupManager.Instance.SimpleError( Localization.Get("error_NotEnoughNeedItem") );
				return;
			}

			// The gold change is passed as a negative amount. Example: need_gold 50 and
			// combineCount 3 give -150. On false this returns with no popup of its own.
			if(VUserManager.Instance.IsValidGold (-craftInfo._need_gold * combineCount)==false){
				return;
			}

			VMaterialManager.Instance.ItemCombine( invenType, selectStrID, combineCount,
				() =>
			{
				int itemCount = VMaterialManager.Instance.GetItemCount( invenType, selectStrID );
				// The callback refreshes with the count in use at the time, and combineCount is
				// not reset after crafting.
				RefreshFromCountValue( itemCount, craftInfo._need_value, craftInfo._result_value * combineCount );
			} );
		}
		else
		{
			int commonCount = VItemManager.Instance.GetItemCount( invenType, selectAID );
			// An empty stack is rejected before the recipe lookup.
			if ( commonCount == 0 )
			{
				CommonPopupManager.Instance.SimpleError( Localization.Get("error_NotEnoughNeedItem") );
				return;
			}

			T_Camp_Craft_Item craftInfo = AssetManager.Instance.item_Craft.Find( m => m._strID == selectStrID );
			if ( commonCount < craftInfo._need_value * combineCount )
			{
				CommonPopupManager.Instance.SimpleError( Localization.Get("error_NotEnoughNeedItem") );
				return;
			}

			if(VUserManager.Instance.IsValidGold (-craftInfo._need_gold * combineCount)==false){
				return;
			}
			
			// For a stack in the warehouse, the bag (type 1) must not be full before combining.
			if ( invenType == 2 )												//아이템 정보가 창고에 있는 경우
			{
				bool result = VItemManager.Instance.IsMaxInventory(1);	//inven이 꽉찼으면
				if ( result )
				{
					CommonPopupManager.Instance.SimpleError( Localization.Get("error_invenFull") );
					return;
				}
			}

			VItemManager.Instance.ItemCombine( invenType, selectStrID, combineCount,
				() =>
				{
					int itemCount = VItemManager.Instance.GetItemCount( invenType, selectAID );
					RefreshFromCountValue( itemCount, craftInfo._need_value, craftInfo._result_value * combineCount );
				} );
		}
	}
	#endregion
}
