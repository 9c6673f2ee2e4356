/*
 * Drives a dragon attack effect. Enabling plays Attack and then queues Attack_i, both slowed to
 * 0.4 speed. In the first frame Attack_i is seen playing, the bullet is fired once from the fire
 * point.
 */
using UnityEngine;

public class Dragon : MonoBehaviour {

    private new Animation animation;
    private bool impact;

    public Transform bullet;
    public Transform d_fire;

    void Awake() {
        animation = GetComponent<Animation>();
        animation["Attack"].speed = 0.4f;
    }

    void OnEnable() {
        bullet.gameObject.SetActive(false);
        impact = false;
        animation.Play("Attack");
        var state = animation.PlayQueued("Attack_i");
        state.speed = 0.4f;
    }

    void Shoot() {

        bullet.position = d_fire.position;
        bullet.gameObject.SetActive(true);

        for (int i = 0; i < bullet.childCount; ++i) {
            bullet.GetChild(i).GetComponent<ParticleSystem>().Play();
        }
    }


    void Update() {
        bullet.position = d_fire.position;
        // impact latches after the first shot, so Shoot runs once per enable while the bullet
        // keeps tracking d_fire every frame.
        if (impact) {
            return;
        } 

        if (animation.IsPlaying("Attack_i")) {
            impact = true;
            Shoot();
        }

    }
}
