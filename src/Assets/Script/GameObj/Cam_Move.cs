/*
 * Each LateUpdate eases the camera toward the followed point (a transform, else a fixed position)
 * plus a focus shift plus the active offset scaled by zoom. The SetTarget methods only change what
 * is followed, while MoveInstance jumps there at once.
 */
using UnityEngine;

// The main camera's script: it follows a target (a unit or a position) from its offset, looks at a focus
// point, leans in for the battle and shakes on a hit.
public class Cam_Move : MonoBehaviour
{
    public Vector3 offset = new Vector3(0f, 10f, -10f);
    public Vector3 battleOffset = new Vector3(0f, 7f, -7f);
    public float shakeTime = 0.2f;
    public float shakePower = 0.1f;

    private Transform target;
    private Vector3 targetPos;
    private float speed = 5f;
    private Vector3 focusPos;
    private bool battleMode;
    private bool bloom;
    private float shakeLeft;
    private float zoom = 1f;

    /// <summary>
    /// Example: in battle with zoom 0.9 this gives (0, 6.3, -6.3).
    /// </summary>
    private Vector3 Offset { get { return (battleMode ? battleOffset : offset) * zoom; } }

    public void SetTarget(Transform _target, float _speed)
    {
        target = _target;
        speed = _speed;
    }

    public void SetTargetDirect(Transform _target, float _speed)
    {
        SetTarget(_target, _speed);
        if (_target != null)
            MoveInstance(_target.position);
    }

    public void SetTargetPos(Vector3 _pos, float _speed)
    {
        target = null;
        targetPos = _pos;
        speed = _speed;
    }

    public void MoveInstance(Vector3 _pos)
    {
        targetPos = _pos;
        transform.position = _pos + focusPos + Offset;
    }

    public void SetFocusPos(Vector3 _pos) { focusPos = _pos; }
    public void ResetFocusPos() { focusPos = Vector3.zero; }
    public void SetBattleCamera(bool _on) { battleMode = _on; }
    /// <summary>
    /// Faces back along the current offset toward the followed point; LateUpdate never sets
    /// rotation, so call this again after the offset changes.
    /// </summary>
    public void SetUpCamAngle(bool _battle) { transform.rotation = Quaternion.LookRotation(-Offset); }
    public void BloomOn(bool _on) { bloom = _on; }
    public void HitCam() { shakeLeft = shakeTime; }
    public void SetZoomImpact() { zoom = 0.9f; }

    void LateUpdate()
    {
        if (target != null)
            targetPos = target.position;
        Vector3 dest = targetPos + focusPos + Offset;
        // The clamp lets a long frame land on dest, never past it; speed 5 at 0.02 s closes 10% of
        // the gap.
        transform.position = Vector3.Lerp(transform.position, dest, Mathf.Clamp01(Time.deltaTime * speed));
        // Zoom returns to 1 at one unit per second, so SetZoomImpact's 0.9 fades in 0.1 s.
        zoom = Mathf.MoveTowards(zoom, 1f, Time.deltaTime);
        if (shakeLeft > 0f)
        {
            shakeLeft -= Time.deltaTime;
            transform.position += Random.onUnitSphere * shakePower;
        }
    }
}
