/*
 * Fires one preplaced bullet in a straight line from the caster's weapon, or a body offset, to the
 * first target tile, then plays the impact effect, deals damage and reports the skill finished.
 * SkillStart resolves positions and plays the start effect immediately. Move_Coroutine then waits
 * delay_shoot, moves the bullet, waits delay_impact, applies countPerTile damage ticks fireRate
 * apart, hides the bullet after delay_bulletHide and finishes after delay_destroy. Tiles after the
 * first are ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Skill_BulletSingle : MonoBehaviour
{
    public Transform bullet;
    public int moveSpeed = 10;
    public int countPerTile = 1;
    public float fireRate = 0.12f;
    public float delay_shoot;
    public float delay_impact;
    public float delay_bulletHide;
    public float delay_destroy = 1f;

    public bool weaponFire = true;

    public Transform extraEf_start;
    public Transform extraEf_impact;
    public bool forwardImpact;

    WaitForSeconds wait_shoot;
    WaitForSeconds wait_bulletHide;
    WaitForSeconds wait_destroy;
    WaitForSeconds wait_impact;
    WaitForSeconds wait_fire;

    SkillStat script_skillStat;

    Transform skillCha;

    void Awake()
    {
        script_skillStat = GetComponent<SkillStat>();

        // Effects start hidden and detached so they can be positioned in world space. Because of
        // this, DestroyAll destroys them on their own.
        if (extraEf_start != null)
        {
            extraEf_start.gameObject.SetActive(false);
            extraEf_start.parent = null;
        }
        if (extraEf_impact != null)
        {
            extraEf_impact.gameObject.SetActive(false);
            extraEf_impact.parent = null;
        }

        bullet.gameObject.SetActive(false);

        wait_fire = new WaitForSeconds(fireRate);
        wait_shoot = new WaitForSeconds(delay_shoot);
        wait_impact = new WaitForSeconds(delay_impact);
        wait_bulletHide = new WaitForSeconds(delay_bulletHide);
        wait_destroy = new WaitForSeconds(delay_destroy);
    }

    void SkillStart(List<IntVector2> _tiles)
    {
        skillCha = EffectManager.Instance.GetSkillChaTrans();

        // With no caster, the skill reports finished at once and nothing is fired.
        if (skillCha == null)
        {
            EffectManager.Instance.SkillFinish(this.gameObject);
            return;
        }

        Transform body = skillCha.GetChild(0);

        Vector3 skillPosition = skillCha.position;
        if (weaponFire)
        {
            Transform weapon = EffectManager.Instance.GetSkillWeaponTrans();
            skillPosition = weapon.position;
        }
        else
        {
            // Without a weapon, the launch point is 0.2 in front of the body and 0.6 above it.
            skillPosition = body.position + body.forward * 0.2f + Vector3.up * 0.6f;
        }
        Vector3 targetPos = EffectManager.Instance.GetTileTransPos(_tiles[0]);

        if(extraEf_start != null)
        {
            // The start effect appears at the launch point facing the body's direction, before
            // delay_shoot elapses.
            extraEf_start.position = skillPosition;
            extraEf_start.gameObject.SetActive(true);
            extraEf_start.forward = body.forward;
            for (int i = 0; i < extraEf_start.childCount; i++)
            {
                extraEf_start.GetChild(i).GetComponent<ParticleSystem>().Play();
            }

            particleAttractorMove script_attract = extraEf_start.GetComponentInChildren<particleAttractorMove>();
            if (script_attract != null)
            {
                JudgeAttract(script_attract, body);
            }
        }
       
        StartCoroutine(Move_Coroutine(skillPosition, targetPos, _tiles[0]));
    }

    void JudgeAttract(particleAttractorMove _script, Transform _target)
    {
        Transform _t = _script.target;
        _t.parent = null;
        _t.position = _target.GetChild(0).position;
        _t.forward = _target.forward;
        _script.StartAttract();
    }

    IEnumerator Move_Coroutine(Vector3 _skillPosition, Vector3 _targetPos, IntVector2 _tile)
    {
        yield return wait_shoot;
        EffectManager.Instance.SkillStart(script_skillStat.sfx_start);
        bullet.gameObject.SetActive(true);

        bullet.position = _skillPosition;
        Vector3 tempTargetPos = _targetPos + Vector3.up * 0.5f;

        Vector3 dir = tempTargetPos - _skillPosition;
        bullet.forward = dir;

        // MoveTowards lands exactly on the target once within one step, so this equality check
        // ends the loop. Speed is moveSpeed units per second.
        while (bullet.position != tempTargetPos)
        {
            bullet.position = Vector3.MoveTowards(bullet.position, tempTargetPos, Time.deltaTime * moveSpeed);
            yield return null;
        }

        if (delay_impact > 0f)
        {
            yield return wait_impact;
        }

        if (extraEf_impact != null)
        {

            extraEf_impact.gameObject.SetActive(true);
            extraEf_impact.position = _targetPos;
            if (forwardImpact)
            {
                // forwardImpact turns the impact effect to follow the bullet's flight direction.
                extraEf_impact.forward = dir;
            }
            for (int i = 0; i < extraEf_impact.childCount; i++)
            {
                var c = extraEf_impact.GetChild(i).GetComponent<ParticleSystem>();
                if (c != null)
                {
                    c.Play();
                }
            }

            particleAttractorMove script_attract = extraEf_impact.GetComponentInChildren<particleAttractorMove>();
            if (script_attract != null)
            {
                JudgeAttract(script_attract, skillCha.GetChild(0));
            }
        }

        // Damage is applied countPerTile times, with _curCount running from 0 to countPerTile - 1.
        // For example, 3 ticks at 0.12 s apart take 0.36 s before the bullet-hide delay begins.
        for (int i = 0; i < countPerTile; i++)
        {
            SkillDamage(_tile, _targetPos, i);

            yield return wait_fire;
        }
        yield return wait_bulletHide;
        bullet.gameObject.SetActive(false);

        yield return wait_destroy;
        EffectManager.Instance.SkillFinish(this.gameObject);
    }

    void SkillDamage(IntVector2 _tile, Vector3 _hitPos, int _curCount)
    {
        EffectManager.Instance.SkillDamage(script_skillStat.effectType, _hitPos, _tile, script_skillStat.sfx_impact, countPerTile, _curCount);
    }

    void HideAll()
    {
        this.gameObject.SetActive(false);
    }
    void DestroyAll()
    {
        if (extraEf_start != null)
        {
            Destroy(extraEf_start.gameObject, 1f);
        }
        if (extraEf_impact != null)
        {

            Destroy(extraEf_impact.gameObject, 1f);
        }

        Destroy(this.gameObject);
    }
}
