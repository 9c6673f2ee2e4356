/*
 * Coupon screen whose enter button only shows the "error_coupon1" error popup; open and close
 * hooks are empty.
 */
using UnityEngine;
using HFramework;
using HFramework.Net;
using GameAsset;
using VGameData;


public class UI_Coupon : MonoBehaviour
{
	void OnStartUI()
	{

	}


	void OnCloseUI()
	{

	}


	//쿠폰 입력
	public void OnClick_CouponEnter()
	{
		CommonPopupManager.Instance.SimpleError( "error_coupon1" );
	}
}
