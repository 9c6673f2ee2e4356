using UnityEngine;

// Follows a target smoothly from a side and height offset (the leader's pet bat).
public class FollowTargetLerp : MonoBehaviour
{
    public float speed = 3f;

    private Transform target;
    private float side;
    private float height;

    public void SetOffset(float _side, float _height)
    {
        side = _side;
        height = _height;
    }

    public void SetTarget(Transform _target)
    {
        target = _target;
    }

    void LateUpdate()
    {
        if (target == null)
            return;
        Vector3 dest = target.position + target.right * side + Vector3.up * height;
        transform.position = Vector3.Lerp(transform.position, dest, Mathf.Clamp01(Time.deltaTime * speed));
    }
}
