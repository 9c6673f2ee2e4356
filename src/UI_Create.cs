/*
 * Character creation screen with two layouts chosen by SetFake: a fake mode showing one fixed
 * portrait while the nickname panel fades in, and a normal mode where picking one of two portraits
 * reveals the nickname panel. CreatNick sends request 1101 with the nickname, the picked index as
 * SexType and a mode-dependent ReqType. The mode's success handler passes the result to Done or to
 * VUserManager and closes the screen. Failures show a nickname error and rerun Start; SkipTutorial
 * chains two 1101 requests and jumps to the Intro scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using HFramework;
using HFramework.Net;
using System.Security.Cryptography;
using VGameData;
using GameAsset;
public class UI_Create : MonoBehaviour
{
	/// <summary>
	/// Set only through SetFake, which must run before Start for it to choose the layout.
	/// </summary>
	private bool isFake;
	private Transform set_select;
	private Transform set_fake;
	private Transform set_nick;
	private Transform txt_title;
	private Transform skipBtn;
	/// <summary>
	/// ResCreateGameUser and ResFakeCreateGameUser hand the result to it when set; in normal mode a
	/// null Done makes ResCreateGameUser create game data itself. SkipTutorial clears it.
	/// </summary>
	public Action<string,int>		Done;  	// 닉넴을 매개변수로 보내면 액션이 실행됨.
	public UIInput input_nick;
	/// <summary>
	/// Taken from the pressed button's ButtonHelper and used to index coroutine_mat, so it is
	/// expected to be 0 or 1.
	/// </summary>
	private int selectChaIndex;
	private Coroutine[] coroutine_mat = new Coroutine[2];

	void Awake()
	{
		Transform des = transform;
		// Relies on child order: selection set, fake set, nickname set, title, plus a skip button
		// at set_nick/cheat_bts.
		set_select = des.GetChild(0);
		set_fake = des.GetChild(1);
		set_nick = des.GetChild (2);
		txt_title = des.GetChild (3);

		skipBtn = des.Find("set_nick/cheat_bts");
	}

	public void SetFake( bool _on )
	{
		isFake = _on;
	}


	/// <summary>
	/// Also rerun by ConnFailCreateUser to reset the screen after a failed request.
	/// </summary>
	private void Start()
	{
		if ( isFake )
		{
			// The skip button appears only in fake mode and only on a GM build.
			skipBtn.gameObject.SetActive( VNetManager.Instance.IsGMVersion() );
			set_select.gameObject.SetActive(false);
			set_fake.gameObject.SetActive(true);

			Texture fakeFace = Resources.Load( "Portrait/CHA_Musketeer2_W" ) as Texture;
			set_fake.Find("img").GetComponent<MeshRenderer>().material.mainTexture = fakeFace;
			set_fake.GetChild(0).GetComponent<MeshRenderer>().material.SetColor(Hash.shader_color, Color.white);

			txt_title.GetComponent<UILabel>().text = Localization.Get("MainCharacter");
			StartCoroutine( ShowNickNameUI() );
		}
		else
		{
			HFramework.Crypto.SetPrefsInt( "congratu_makeCha", 1 );

			skipBtn.gameObject.SetActive(false);
			set_select.gameObject.SetActive(true);
			set_fake.gameObject.SetActive(false);

			Texture man = Resources.Load( "Portrait/CHA_Vampire1" ) as Texture;
			Texture woman = Resources.Load( "Portrait/CHA_Vampire1_W" ) as Texture;
			Transform bt_man = set_select.Find("bt_man/img");
			Transform bt_woman = set_select.Find("bt_woman/img");

			Material manMat = bt_man.GetComponent<MeshRenderer>().material;
			Material womanMat = bt_woman.GetComponent<MeshRenderer>().material;
			Material manShadowMat = bt_man.GetChild(0).GetComponent<MeshRenderer>().material;
			Material womanShadowMat = bt_woman.GetChild(0).GetComponent<MeshRenderer>().material;

			manMat.mainTexture = man;
			womanMat.mainTexture = woman;
			manShadowMat.mainTexture = man;
			womanShadowMat.mainTexture = woman;

			// Each portrait gets a gray shadow copy; the front materials start at effect amount 1
			// with no gray, which FadeOutMaterial later lowers for the picked one.
			manShadowMat.color = Color.gray;
			womanShadowMat.color = Color.gray;

			manMat.SetFloat(Hash.shader_gray, 0);
			womanMat.SetFloat(Hash.shader_gray, 0);
			manMat.SetFloat(Hash.shader_effectAmount, 1);
			womanMat.SetFloat(Hash.shader_effectAmount, 1);
			manShadowMat.SetFloat(Hash.shader_gray, 1);
			womanShadowMat.SetFloat(Hash.shader_gray, 1);

			// Prefilled from the stored nickname, so in normal mode this overrides the clearing
			// done by ConnFailCreateUser before it calls Start.
			input_nick.value = VUserManager.Instance.GetNickName();

			txt_title.GetComponent<UILabel>().text = Localization.Get("Select_MainCharacter");

			for ( int i = 0; i < 2; i++ )
				set_select.GetChild(i).GetChild(0).GetComponent<MeshRenderer>().material.SetColor(Hash.shader_color, Color.white);

			// The nickname panel stays hidden at full alpha until SelectCha activates it, unlike
			// fake mode where it fades in.
			set_nick.gameObject.SetActive(false);
			set_nick.GetComponent<UIPanel>().alpha = 1;
		}
	}

	private IEnumerator ShowNickNameUI()
	{
		yield return new WaitForSeconds(1f);
		GameManager.Instance.PanelFadeIn( set_nick.GetComponent<UIPanel>(), 1, 0f );
	}

	public void SelectCha()
	{
		if ( isFake )
			return;

		Transform index  = UIButton.current.transform;
		selectChaIndex = index.GetComponent<ButtonHelper>().index;
		// The other button: index 0 gives j = 1, index 1 gives j = 0.
		int j = ((selectChaIndex+1) % 2);

		// Stopping both fades lets a quick reselection restart cleanly; the unpicked button's
		// effect amount is then reset to 1.
		if ( coroutine_mat[selectChaIndex] != null )
			StopCoroutine( coroutine_mat[selectChaIndex] );
		if ( coroutine_mat[j] != null )
			StopCoroutine( coroutine_mat[j] );

		coroutine_mat[selectChaIndex] = StartCoroutine( FadeOutMaterial( set_select.GetChild(selectChaIndex).GetChild(0).GetComponent<MeshRenderer>().material ) );
		set_select.GetChild(j).GetChild(0).GetComponent<MeshRenderer>().material.SetFloat(Hash.shader_effectAmount, 1);
		set_nick.gameObject.SetActive(true);
	}

	private IEnumerator FadeOutMaterial( Material _mat )
	{
		// Lowers effect amount from 1 to 0 at one unit per second, so about one second;
		// MoveTowards lands exactly on 0, which ends the loop.
		_mat.SetFloat(Hash.shader_edges, 0.05f);
		float _color = 1;
		while(_color != 0)
		{
			_color = Mathf.MoveTowards(_color, 0, Time.deltaTime * 1f);
			_mat.SetFloat(Hash.shader_effectAmount, _color);
			yield return null;
		}
	}

	public void CreatNick()
	{
		string nickname = input_nick.value;
		if (string.IsNullOrEmpty (nickname))
			return ;
		
		if( VNetManager.Instance.IsLoginComplete() )
		{		
			ActionParam actionParam = new ActionParam();
			actionParam [ "NickName" ] = nickname;
			actionParam [ "SexType" ] = selectChaIndex;
			// Fake mode sends ReqType 0 with replies going to ResFakeCreateGameUser; normal mode
			// sends 1 and uses ResCreateGameUser. Both route failures to ConnFailCreateUser.
			if ( isFake )
			{
				actionParam [ "ReqType" ] = 0;
				SendAction.SendTcp(1101, actionParam , true , ResFakeCreateGameUser , ConnFailCreateUser , null);
			}
			else
			{
				actionParam [ "ReqType" ] = 1;
				SendAction.SendTcp(1101, actionParam , true , ResCreateGameUser , ConnFailCreateUser , null);
			}
		}
	}
	public void SkipTutorial()
	{
		string nickname = input_nick.value;
		if (string.IsNullOrEmpty (nickname))
			return ;
		
		Done = null;
		if( VNetManager.Instance.IsLoginComplete() )
		{		
			ActionParam actionParam = new ActionParam();
			actionParam [ "NickName" ] = nickname;
			actionParam [ "SexType" ] = 0;
			actionParam [ "ReqType" ] = 0;
			// First of two requests; SkipFakeNickname sends the second with the returned nickname,
			// SexType 1 and ReqType 1.
			SendAction.SendTcp(1101, actionParam , true , SkipFakeNickname , ConnFailCreateUser , null);
		}
	}
	
	private void SkipFakeNickname( NetPackage _secondPackage )
	{
		ActionResult actionResult = _secondPackage.GetResponseData();
		if ( actionResult == null )
			return;
		
		string nickName = actionResult.Get<string>("NickName");
		int sexType = actionResult.Get<int>("SexType");
		
		ActionParam actionParam = new ActionParam();
		actionParam [ "NickName" ] = nickName;
		actionParam [ "SexType" ] = 1;
		actionParam [ "ReqType" ] = 1;
		
		SendAction.SendTcp(1101, actionParam , true , SkipMakeNicknameTutorial , ConnFailCreateUser , null);
	}

	private void SkipMakeNicknameTutorial( NetPackage _secondPackage )
	{
		ActionResult actionResult = _secondPackage.GetResponseData();
		if ( actionResult == null )
			return;
		
		string nickName = actionResult.Get<string>("NickName");
		int sexType = actionResult.Get<int>("SexType");
		
		VUserManager.Instance.NewGameData(nickName, sexType, false);
		
		VUserManager.Instance.m_tutorialSkip = true;										//스킵했는데 액션이 들어가면 안되니까
		VUserManager.Instance.m_userInfo.m_Data.m_scenarioID = 3;

		//tutorial 완료
		List<T_Story_Trigger_Table> list = AssetManager.Instance.story_trigger.FindAll( m => m._chapter_index == 2 );
		CutSceneReader.Instance.SetControlDisable (false);
		VUserManager.Instance.CurrentScenarioID = (list[list.Count-1].ID+1);
		GameManager.Instance.MoveScene( "Intro" );
	}

	
	private void ResCreateGameUser( NetPackage _package ) //이건 이제 패킷 매니저에서 넘어오는 추가 패키지
	{
		ActionResult actionResult = _package.GetResponseData();
		if ( actionResult == null )
			return;
		
		long userSerial = actionResult.Get<long>( "UserSerial" );
		string nickName = actionResult.Get<string>("NickName");
		int sexType = actionResult.Get<int>("SexType");

		// Either Done or NewGameData handles the result, not both; the screen then closes and
		// UIOn_GetCharacter is called with 0, 0 and null.
		if( Done != null)	
			Done ( nickName , sexType );
		else
			VUserManager.Instance.NewGameData(nickName, sexType, true);

		HFramework.Singleton<UI_Control>.Instance.CloseUI( eGUISetID.CreatNick, false );
		HFramework.Singleton<UI_Control>.Instance.UIOn_GetCharacter( 0, 0,null );
	}

	private void ResFakeCreateGameUser( NetPackage _package )
	{
		ActionResult actionResult = _package.GetResponseData();
		if ( actionResult == null )
			return;

		long userSerial = actionResult.Get<long>( "UserSerial" );
		string nickName = actionResult.Get<string>("NickName");
		int sexType = actionResult.Get<int>("SexType");

		// Calls Done with a fixed sex type of 1; without Done no game data is created here.
		if( Done != null)
			Done ( nickName , 1 );

		HFramework.Singleton<UI_Control>.Instance.CloseUI( eGUISetID.CreatNick, false );
	}
	
	
	private void ConnFailCreateUser( NetPackage _package )
	{
		// Only these four codes show a popup, each the localized text under "verror_" plus the
		// numeric code; other codes just reset the screen.
		switch ( _package.ErrorCode )
		{
		case eErrorCode.CantUser_NickName :
			CommonPopupManager.Instance.SimpleError( Localization.Get("verror_"+ (int)eErrorCode.CantUser_NickName) );
			break;
		case eErrorCode.Already_Use_NickName :
			CommonPopupManager.Instance.SimpleError( Localization.Get( "verror_" + (int)eErrorCode.Already_Use_NickName) );
			break;
		case eErrorCode.Overflow_NickName_Length :
			CommonPopupManager.Instance.SimpleError( Localization.Get("verror_"+ (int)eErrorCode.Overflow_NickName_Length) );
			break;
			
		case eErrorCode.Lack_NickName_Length :
			CommonPopupManager.Instance.SimpleError( Localization.Get("verror_"+ (int)eErrorCode.Lack_NickName_Length) );
			break;
		}

		// Reactivates this object, clears the input and reruns Start to rebuild the layout for
		// another attempt.
		gameObject.SetActive( true );

		input_nick.value = string.Empty;

		Start();
	}
	
	public void Cancel()
	{
		
	}
}
