/*
 * Slides the object from its starting local position to targetPos at speed units per second, then
 * fires one ground-splash effect at its parent; re-enabling resets it.
 */
using UnityEngine;

public class SwordDrop : MonoBehaviour {
    public int speed = 100;
    public Vector3 targetPos;

    private Transform myTransform;
    private Vector3 pos_og;
    private bool impact = false;

    void Awake() {
        myTransform = transform;
        pos_og = myTransform.localPosition;
    }

    void OnEnable() {
        impact = false;
        myTransform.localPosition = pos_og;
    }

    void Update() {
        // MoveTowards returns targetPos once it is within reach, which ends the movement.
        if(myTransform.localPosition != targetPos) {
            myTransform.localPosition = Vector3.MoveTowards(myTransform.localPosition, targetPos, Time.deltaTime * speed);
        } else if(!impact) {
            // 소드 스킬 임팩트 이펙트
            EffectManager.Instance.EffectOn(EffectManager.FXTYPE.GroudSplash, myTransform.parent.position);
            impact = true;
        }
    }
}
