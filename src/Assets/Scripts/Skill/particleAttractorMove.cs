using UnityEngine;

// A skill effect's particles drawn to their target: once started, the effect flies to the target in duration seconds.
public class particleAttractorMove : MonoBehaviour {
    public Transform target;
    public float duration = 0.5f;

    private bool attracting;
    private float time;
    private Vector3 from;

    public void StartAttract() {
        attracting = true;
        time = 0f;
        from = transform.position;
    }

    void Update() {
        if (!attracting || target == null)
            return;
        time += Time.deltaTime;
        float t = duration > 0f ? Mathf.Clamp01(time / duration) : 1f;
        transform.position = Vector3.Lerp(from, target.position, t);
        if (t >= 1f)
            attracting = false;
    }
}
