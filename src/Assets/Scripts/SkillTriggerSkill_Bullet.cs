/*
 * Fires homing projectiles from the caster toward each target tile, then plays impact effects,
 * deals damage and returns each projectile to an inactive pool under this object. SkillStart
 * resets the counters and starts SkillStart_Coroutine, which starts one Move_Coroutine per
 * projectile; each Move_Coroutine steers its projectile until it passes the target and then chains
 * into TargetImpact. activeCount counts projectiles in flight, and shootFinish is set once
 * launching is done. Update waits for both conditions, then asks EffectManager to finish the skill
 * after a delay and deactivates this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Skill_Bullet : MonoBehaviour
{
    Transform myTransform;
    public int moveSpeed = 10;
    public int moveAddSpeed;
    public int rotInitSpeed = -1;
    public int rotAddSpeed = 10;
    public int countPerTile = 1;
    public float fireRate = 0.12f;
    public float delay_shoot;
    public float delay_destroy = 1f;

    public bool weaponFire = true;
    public bool singleFire;
    public int fireGroup = 1;
    public Vector3 startPos;

    public Transform extraEf_start;
    public Transform extraEf_impact;

    WaitForSeconds wait_shoot;
    WaitForSeconds wait_fire;
    WaitForSeconds wait_destroy;

    public Transform og_bullet;
    Vector3 startEfPos;
    SkillStat script_skillStat;

    int activeCount;
    bool shootFinish = false;

    List<IntVector2> tiles = new List<IntVector2>();
    Transform skillCha;
    public float dirY = 8f;
    /// <summary>
    /// Sideways launch factor. Move_Coroutine multiplies it by -0.8 after each projectile, giving
    /// 1, -0.8, 0.64 and so on, so successive projectiles curve out to alternating sides with
    /// shrinking spread.
    /// </summary>
    float dirX = 1f;
    public float h_factor = 5f;

    public float dir_back = -2f;

    void Awake()
    {
        myTransform = this.transform;

        script_skillStat = GetComponent<SkillStat>();

        if(fireGroup == 0)
        {
            fireGroup = 1;
        }

        if (extraEf_start != null)
        {
            startEfPos = extraEf_start.localPosition;
            // Both effects are detached so they stay where they are placed in the world instead of
            // following this object. Because of this, DestroyAll must destroy them separately.
            extraEf_start.parent = null;
        }

        if(extraEf_impact != null)
        {
            extraEf_impact.parent = null;
        }
        // The waits are built once here. Changing fireRate, delay_shoot or delay_destroy after
        // Awake has no effect on timing.
        wait_fire = new WaitForSeconds(fireRate);
        wait_shoot = new WaitForSeconds(delay_shoot);
        wait_destroy = new WaitForSeconds(delay_destroy);
    }

    void SkillStart(List<IntVector2> _tiles)
    {
        activeCount = 0;
        shootFinish = false;
        tiles = _tiles;

        StartCoroutine(SkillStart_Coroutine());
    }

    void JudgeAttract(particleAttractorMove _script, Transform _target)
    {       
        // Detaches the attractor's target, moves it to the first child of _target, aligns it with
        // _target's facing and then starts the attraction.
        Transform _t = _script.target;
        _t.parent = null;
        _t.position = _target.GetChild(0).position;
        _t.forward = _target.forward;
        _script.StartAttract();
    }

    IEnumerator SkillStart_Coroutine()
    {
        // With no caster transform, the skill reports finished at once and nothing is fired.
        skillCha = EffectManager.Instance.GetSkillChaTrans();
        if (skillCha == null)
        {
            EffectManager.Instance.SkillFinish(this.gameObject);
            yield break;
        }
            
        Transform body = skillCha.GetChild(0);

        Vector3 skillPosition = body.position;
        Vector3 skillForward = body.forward;
        Vector3 skillRight = body.right;

        if (weaponFire)
        {
            Transform weapon = EffectManager.Instance.GetSkillWeaponTrans();
            // The launch point sits 0.1 below the weapon. Otherwise it is offset from the body by
            // 0.2 + startPos.z forward and 0.6 + startPos.y up.
            skillPosition = weapon.position + Vector3.up * -0.1f;
        }
        else
        {
            skillPosition = body.position + skillForward * (0.2f + startPos.z) + Vector3.up * (0.6f + startPos.y);
        }

        int max = tiles.Count;
        if (singleFire)
        {
            // singleFire launches only toward the first tile. TargetImpact then applies damage to
            // the whole tile list.
            max = 1;
        }

        activeCount = 0;

        if(extraEf_start != null)
        {
            extraEf_start.position = skillCha.position + skillForward * startEfPos.z + Vector3.up * startEfPos.y;
            extraEf_start.gameObject.SetActive(true);
            extraEf_start.forward = skillForward;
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
        yield return wait_shoot;
        int oldIndex = -1;
        for (int i = 0; i < max; i++)
        {
            // A tile without a transform is skipped entirely, with no projectile, sound or wait.
            if (!EffectManager.Instance.ExistTileTrans(tiles[i]))
            {
                continue;
            }
            int curCount = 0;
            for (int j = 0; j < countPerTile; j++)
            {
                // Projectiles that share a curIndex launch one frame apart; a new index plays the
                // start sound and waits fireRate. Example with fireGroup 2 and countPerTile 1:
                // tiles 0, 1 and 2 give indices 0, 0 and 1. Tile 0 plays the sound and waits, tile
                // 1 follows one frame later, and tile 2 plays the sound again.
                int curIndex = ((i + 1) * (j + 1) - 1) /fireGroup;
                Vector3 targetPos = EffectManager.Instance.GetTileTransPos(tiles[i]) + Vector3.up * 0.3f;
                skillForward = targetPos - skillPosition;

                // Counted before the coroutine starts, so Update cannot see zero while this
                // projectile is still unresolved.
                activeCount++;

                StartCoroutine(Move_Coroutine(skillPosition, skillRight, skillForward, targetPos, tiles[i], curCount));

                curCount++;

                if (curIndex != oldIndex)
                {
                    EffectManager.Instance.SkillStart(script_skillStat.sfx_start);
                    yield return wait_fire;
                    oldIndex = curIndex;
                }
                else
                {
                    yield return null;
                }
            }
        }

        shootFinish = true;
    }

    IEnumerator Move_Coroutine(Vector3 _skillPosition, Vector3 _skillRight, Vector3 _skillForward, Vector3 _targetPos, IntVector2 _tile, int _curCount)
    {
        EffectManager.Instance.SkillStart(script_skillStat.sfx_start);

        // Reuses an inactive child returned by GameManager when one is available; otherwise a new
        // copy of og_bullet is created under this object.
        Transform bullet = GameManager.Instance.FindChild_InactiveTrans(myTransform);
        if (bullet == null)
        {
            bullet = Instantiate(og_bullet, myTransform) as Transform;
        }
        bullet.position = _skillPosition;

        if (dirY > 0f)
        {
            // With the defaults, the launch direction is 8 up plus 5 × dirX along the caster's
            // right plus -2 times the unnormalised target vector. This gives an upward arc before
            // homing.
            bullet.forward = Vector3.up * dirY + _skillRight * h_factor * dirX + _skillForward * dir_back;
        }
        else
        {
            bullet.forward = _skillForward + _skillRight * h_factor * dirX;
        }
        dirX *= -0.8f;

        bullet.gameObject.SetActive(true);
        bullet.localScale = Vector3.one;
        for (int i = 0; i < bullet.childCount; i++)
        {
            var c = bullet.GetChild(i).GetComponent<ParticleSystem>();
            if (c != null)
            {
                c.Play();
            }
        }

        // rotSpeed grows by rotAddSpeed per second and steering only applies while it is positive.
        // With the defaults of -1 and 10, the projectile flies straight along its launch direction
        // for about 0.1 s before turning.
        float rotSpeed = rotInitSpeed;

        Vector3 tempTargetPos = _targetPos + Vector3.up * 0.4f;
        Vector3 originDir = tempTargetPos - _skillPosition;
        Vector3 targetDir = originDir;
        float speed = moveSpeed;
        // The loop ends once the projectile has passed the aim point, 0.4 above the tile, measured
        // against the original start-to-target direction. The projectile never needs to hit the
        // point exactly.
        while (Vector3.Dot(originDir, targetDir) > 0f)
        {
            targetDir = tempTargetPos - bullet.position;
            rotSpeed += Time.deltaTime * rotAddSpeed;

            if (rotSpeed > 0f)
            {
                bullet.forward = Vector3.LerpUnclamped(bullet.forward, targetDir, Time.deltaTime * rotSpeed);
            }
            if (moveAddSpeed > 0)
            {
                speed += moveAddSpeed * Time.deltaTime;
            }

            // Mathf.Abs makes a negative moveSpeed still move the projectile along its facing.
            bullet.position += bullet.forward * Time.deltaTime * Mathf.Abs(speed);

            yield return null;
        }

        StartCoroutine(TargetImpact(_tile, bullet, _targetPos, _curCount));
    }

    IEnumerator TargetImpact(IntVector2 _tile, Transform _trans, Vector3 _hitPos, int _curCount)
    {
        if(extraEf_impact != null)
        {
            // The impact effect is placed at this object's position, not at the hit point.
            extraEf_impact.position = myTransform.position;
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

        if (singleFire)
        {
            // singleFire applies damage to every tile through one hit. Otherwise only this
            // projectile's tile is hit, and _curCount tells which of the countPerTile hits it is.
            EffectManager.Instance.SkillDamage(script_skillStat.effectType, _hitPos, tiles, script_skillStat.sfx_impact, countPerTile, _curCount);
        }
        else
        {
            EffectManager.Instance.SkillDamage(script_skillStat.effectType, _hitPos, _tile, script_skillStat.sfx_impact, countPerTile, _curCount);
        }
        if(delay_destroy > 0f)
        {
            yield return wait_destroy;
        }
        _trans.gameObject.SetActive(false);

        // Decremented only after the destroy delay, so the skill stays unfinished until every
        // projectile is hidden.
        activeCount--;
    }

    void HideAll()
    {
        this.gameObject.SetActive(false);
    }

    void DestroyAll()
    {
        if(extraEf_start != null)
        {
            Destroy(extraEf_start.gameObject, 1f);
        }
        if(extraEf_impact != null)
        {

            Destroy(extraEf_impact.gameObject, 1f);
        }

        Destroy(this.gameObject); 
    }

    void Update()
    {
        if (shootFinish && activeCount <= 0)
        {
            // Cleared so the finish is reported only once per SkillStart.
            shootFinish = false;
            EffectManager.Instance.SkillFinishDelay(this.gameObject, 0.5f);
            this.gameObject.SetActive(false);
        }
    }
}
