/*
 * Each time the object is enabled, a coroutine shrinks the UISprite from startScaleRatio times the
 * target size down to that size, waits delay seconds, then blinks it blickTime times.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TweenSprite : MonoBehaviour {

	public float speed = 20f;
	//從多少倍大小開始縮小
	public float startScaleRatio = 5;

	public float delay;

	Vector2 targetSize;
	Vector2 curSize;

	UISprite mySprite;

	public int blickTime;



	void Awake(){
		mySprite = GetComponent<UISprite>();
		// The target defaults to the sprite's size at Awake unless SetTargetSize replaces it.
		targetSize = new Vector2(mySprite.width, mySprite.height);

	}
	

    public void SetTargetSize(float _x, float _y)
    {
        targetSize = new Vector2(_x, _y);
    }

	void OnEnable(){
        StartShow ();
	}
    
	public void StartShow(){
		StartCoroutine (Show());
	}
	
	IEnumerator Show(){
        mySprite.alpha = 1f;
        curSize = targetSize * startScaleRatio;

		while(targetSize != curSize){
			// MoveTowards ends exactly on the target, so the loop terminates.
			curSize = Vector2.MoveTowards(curSize, targetSize, Time.deltaTime*speed);
			mySprite.SetDimensions((int)curSize.x, (int)curSize.y);
            yield return null;
		}

		if(delay > 0){
			yield return new WaitForSeconds(delay);
		}

		//閃滅
		if(blickTime > 0){
			// Each blink hides the sprite for 0.2s and shows it for 0.4s, so three blinks take
			// 1.8s.
			for(int i = 0; i < blickTime; i++){
				mySprite.alpha = 0;
				yield return new WaitForSeconds(0.2f);
				mySprite.alpha = 1;
				yield return new WaitForSeconds(0.4f);
			}
		}

		yield break;
	}



}
