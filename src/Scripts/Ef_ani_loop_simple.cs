using UnityEngine;

// An effect that plays for its duration and then hides, or plays on (loop); it can be held (Pause) a moment.
public class Ef_ani_loop_simple : MonoBehaviour
{
    public bool loop;
    public float duration = 1f;

    private float time;
    private bool paused;

    void OnEnable()
    {
        time = 0f;
        paused = false;
    }

    public void Pause()
    {
        paused = true;
    }

    public void Resume()
    {
        paused = false;
    }

    void Update()
    {
        if (paused)
            return;
        time += Time.deltaTime;
        if (time < duration)
            return;
        if (loop)
            time -= duration;
        else
            gameObject.SetActive(false);
    }
}
