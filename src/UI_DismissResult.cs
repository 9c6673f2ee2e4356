/*
 * Plays the result of a character dismissal. Each result gets an icon from a reused pool, placed
 * in a grid. A coroutine reveals each icon 0.2 seconds after the one before, raises a shader value
 * to 1, hides the icon and shows the reward for that grade. The coroutine for the last index
 * closes the UI.
 */
using UnityEngine;
using System.Collections;
using VGameData;
using GameAsset;

public class UI_DismissResult : MonoBehaviour
{
	public GameObject		bt_chaDismiss;
	private Transform		set_list;
	public AudioClip		sfx_result;

	private void Awake()
	{
		set_list = transform.GetChild(0);
	}
	public void ShowDismissResult( System.Collections.Generic.List<VPacketResult_Dismiss> _result )
	{
		// All old icons are hidden first, so icons left over from a longer earlier result stay
		// hidden. New icons are created only when this list is longer than the pool.
		GameManager.Instance.HideAllChild( set_list );

		int tmpLen = _result.Count;

		for( int i=0;i<tmpLen;++i )
		{
			Transform tr = null;

			if( i >= set_list.childCount )
				tr = NGUITools.AddChild( set_list.gameObject, bt_chaDismiss ).transform;
			else
				tr = set_list.GetChild( i );

			// Each icon stays hidden until its coroutine turns it on.
			tr.gameObject.SetActive( false );

			Texture tex = VPlayerManager.Instance.GetPortrait( _result[i].assetID );

			tr.GetChild( 0 ).GetComponent<MeshRenderer>().material.mainTexture = tex;

			tr.localPosition = GameManager.Instance.SetIconArrayPosXY( tmpLen, 5, i, 140f, 200f );

			StartCoroutine( ShowDismissResult_Coroutine( tr, _result[i].assetID, _result[i].grade, i, tmpLen ) );
		}
	}

	void CloseUI()
	{
		UI_Control.Instance.CloseUI( eGUISetID.DismissResult, false );
	}

	IEnumerator ShowDismissResult_Coroutine( Transform _trans, int _assetID, int _grade, int _index, int _max )
	{
		// The wait grows with the index: index 3 waits 0.6 seconds.
		yield return new WaitForSeconds( _index * 0.2f );

		UI_Control.Instance.GetSoundObj().TempSoundInterrupt( sfx_result, false, false );

		_trans.gameObject.SetActive( true );
		Material mat = _trans.GetChild(0).GetComponent<MeshRenderer>().material;

		float value = 0f;
		// The value rises by 0.5 per second, so it takes about 2 seconds to reach 1.
		while( value < 1f )
		{
			value += Time.deltaTime * 0.5f;
			mat.SetFloat( Hash.shader_effectAmount, value );
			yield return null;
		}

		_trans.gameObject.SetActive( false );

		T_Character_Dismissal_Reward dismissalReward = AssetManager.Instance.character_Dismissal.Find( m => m._character_grade == _grade );

		if( dismissalReward != null )
		{
			UIRefreshManager.Instance.ShowGetItem( defRewardType.GetType( dismissalReward._reward_type ), dismissalReward._reward_strID, dismissalReward._reward_value );
		}

		// 마지막 연출추가 이펙트카드 보내기
		if( _index == ( _max-1 ) )
			CloseUI();
	}
}
