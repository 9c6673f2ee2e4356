/*
 * On enable, sets the material's _SliceVal to the negated height of the root object, using a
 * property ID cached in Awake.
 */
using UnityEngine;

public class DragonSnake : MonoBehaviour {
    private new Animation animation;
    private Transform myTransform;
    private int shader_sliceVal;
    // Use this for initialization
    void Awake() {
        myTransform = transform;
        shader_sliceVal = Shader.PropertyToID("_SliceVal");
    }

    void OnEnable() {
        Vector3 pos = myTransform.root.position;
        GetComponent<SkinnedMeshRenderer>().material.SetFloat(shader_sliceVal, -pos.y);
    }
    void Shoot() {

    }

    void Update() {

    }
}
