/*
 * Drops a projectile onto a character and then calls the player's RangeAttackDamageCalc.
 * BulletStart picks the landing point, places and activates the object, and starts Fire_Coroutine,
 * which moves it to that point frame by frame. On arrival, DestroyObj hides and deactivates it.
 * Positive delay_disable adds particle playback and a delayed deactivation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemyAttack_Drop : MonoBehaviour
{
    private Transform myTransform;
    public float startPosY;
    public float delay_disable;
    public bool drop;
    private Player script_player;
    public int initSpeed = 10;

    void Awake()
    {
        myTransform = transform;
        // Throws if no active object tagged Player with a Player component exists.
        script_player = GameObject.FindWithTag("Player").GetComponent<Player>();
    }

    public void BulletStart(Character _enemy)
    {
        Vector3 targetPos = Vector3.zero;
        // False lands on the caster itself; true lands on its current target.
        if (drop == false)
        {
            targetPos = _enemy.position;
        }
        else
        {
            targetPos = _enemy._targetEnemy.position;
        }

        gameObject.SetActive(true);
        // For example, target (2,0,5) with startPosY 8 spawns at (2,8,5).
        myTransform.position = targetPos + Vector3.up * startPosY;

        StartCoroutine(Fire_Coroutine(targetPos));
    }

    IEnumerator Fire_Coroutine(Vector3 _targetPos)
    {

        if (delay_disable > 0)
        {
            // Undoes the zero scale DestroyObj left from an earlier use.
            myTransform.localScale = Vector3.one;
            for (int i = 0; i < myTransform.childCount; i++)
            {
                ParticleSystem ps = myTransform.GetChild(i).GetComponent<ParticleSystem>();
                if (ps != null)
                    ps.Play();
            }
        }

        if (startPosY > 0)
        {
            myTransform.forward = _targetPos - myTransform.position;
        }

        // MoveTowards never overshoots, so exact equality is reached.
        while (myTransform.position != _targetPos)
        {
            myTransform.position = Vector3.MoveTowards(myTransform.position, _targetPos, Time.deltaTime * initSpeed);
            yield return null;
        }

        StartCoroutine(DestroyObj());
        script_player.RangeAttackDamageCalc(null, null);
        yield break;
    }

    IEnumerator DestroyObj()
    {
        if (delay_disable > 0)
        {
            for (int i = 0; i < myTransform.childCount; i++)
            {
                ParticleSystem ps = myTransform.GetChild(i).GetComponent<ParticleSystem>();
                if (ps != null)
                    ps.Stop();
            }
            myTransform.localScale = Vector3.zero;

            // Hidden at zero scale while stopped particles fade out.
            yield return new WaitForSeconds(delay_disable);
        }
        gameObject.SetActive(false);
    }

}
