/*
 * Drops projectiles from above onto target tiles and reports back once every shot has landed.
 * SkillStart resets the counters and starts a firing coroutine, which walks the tiles and paces
 * shots in groups of fireGroup. Each shot is either a pooled bullet child that falls to the tile
 * with rising speed, or the single detached particle object moved onto the tile. Every shot ends
 * in TargetImpact, which calls SkillDamage once or more, then hides the bullet. activeCount and
 * shootFinish are shared by these coroutines; Update waits for both before handing the object back
 * to EffectManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Skill_Drop : MonoBehaviour {
    #region Properties
    private Transform myTransform;
    public Transform og_bullet;
    /// <summary>
    /// Seconds between shot groups, and also between the repeated damage calls on one tile in
    /// TargetImpact.
    /// </summary>
    public float fireRate = 0.12f;
    public int countPerTile = 1;
    public float delay_shoot;
    public float delay_impact;
    public float delay_destroy = 0.2f;
    public int initSpeed = 10;
    public int addSpeed = 5;
    /// <summary>
    /// Number of consecutive shots that share one fire sound and one fireRate wait; clamped to at
    /// least 1 in Awake.
    /// </summary>
    public int fireGroup = 1;
    /// <summary>
    /// Offset from the target tile where a falling bullet starts; with randomStartPos it is
    /// overwritten on each shot.
    /// </summary>
    public Vector3 startPos = new Vector3(0, 5, 0);
    public float speed_disappear = 10;
    public Vector3 disappearScale = new Vector3(0, 0, 0);
    public bool singleFire;
    public bool rotationFireDir;
    public bool hiddenCore;
    public bool randomStartPos;
    public bool isParticle;
    public Transform extraEf_start;
    public Transform extraEf_impact;

    private Vector3 startEfPos;
    private WaitForSeconds wait_shoot;
    private WaitForSeconds wait_fire;
    private WaitForSeconds wait_impact;
    private WaitForSeconds wait_destroy;

    private List<IntVector2> tiles = new List<IntVector2>();
    private SkillStat script_skillStat;
    /// <summary>
    /// Shots started but not yet through TargetImpact; Update only finishes the skill when this
    /// drops to 0 after shootFinish is set.
    /// </summary>
    private int activeCount = 0;
    private bool shootFinish = false;
    #endregion

    #region UnityFunction
    void Awake() {
        myTransform = transform;
        script_skillStat = GetComponent<SkillStat>();
        // The clamp keeps the i / fireGroup division in the firing loop away from zero.
        if(fireGroup < 1) {
            fireGroup = 1;
        }

        // Set extraEf
        if(extraEf_start != null) {
            // The local offset is saved before detaching, so the effect keeps its own world
            // position and can later be placed at this object's position plus that offset.
            startEfPos = extraEf_start.localPosition;
            extraEf_start.parent = null;
            extraEf_start.gameObject.SetActive(false);
        }
        if(extraEf_impact != null) {
            extraEf_impact.parent = null;
            extraEf_impact.gameObject.SetActive(false);
        }

        // The waits are built once here from the current delays, so changing the delay fields
        // after Awake has no effect on timing.
        wait_shoot = new WaitForSeconds(delay_shoot);
        wait_fire = new WaitForSeconds(fireRate);
        wait_impact = new WaitForSeconds(delay_impact);
        wait_destroy = new WaitForSeconds(delay_destroy);

        if(countPerTile < 1) {
            countPerTile = 1;
        }

        // In particle mode one detached og_bullet is reused for every tile and is never hidden by
        // TargetImpact.
        if(isParticle) {
            if(og_bullet != null) {
                og_bullet.parent = null;
            }
        }
    }

    void SkillStart(List<IntVector2> _tiles) {
        // Reset so a reused object does not carry counts from its previous run into the Update
        // check.
        activeCount = 0;
        shootFinish = false;
        tiles = _tiles;
        StartCoroutine(SkillStart_Coroutine());
    }

    IEnumerator SkillStart_Coroutine() {
        int max = tiles.Count;
        // With singleFire only tiles[0] gets a shot, and SkillDamage passes the whole tile list
        // for that one impact.
        if(singleFire) {
            max = 1;
        }

        // Extra Effect 활성시키기
        if(extraEf_start != null) {
            extraEf_start.position = myTransform.position + startEfPos;
            extraEf_start.gameObject.SetActive(true);
            extraEf_start.rotation = Quaternion.identity;

            for(int i = 0; i < extraEf_start.childCount; i++) {
                ParticleSystem tempPs = extraEf_start.GetChild(i).GetComponent<ParticleSystem>();
                if(tempPs != null) {
                    tempPs.Play();
                }
            }
        }

        if(delay_shoot > 0) {
            yield return wait_shoot;
        }

        int oldIndex = -1;
        for(int i = 0; i < max; i++) {
            // Check Exist Target Tile
            if(!EffectManager.Instance.ExistTileTrans(tiles[i])) {
                continue;
            }

            Vector3 targetPos = EffectManager.Instance.GetTileTransPos(tiles[i]);
            activeCount++;
            if(!isParticle) {
                StartCoroutine(Move_Coroutine(targetPos, tiles[i]));
            } else {
                Move_Particle(targetPos, tiles[i]);
            }

            // Example with fireGroup 2: i = 0,1,2,3 gives groups 0,0,1,1, so shots 0 and 2 play
            // the sound and wait fireRate, while shots 1 and 3 wait one frame.
            int curIndex = i / fireGroup;
            // fireGroup로 묶어서 처리
            if(curIndex != oldIndex) {
                EffectManager.Instance.SkillStart(script_skillStat.sfx_start);
                yield return wait_fire;
                oldIndex = curIndex;
            } else {
                yield return null;
            }
        }

        shootFinish = true;
    }

    void Move_Particle(Vector3 _targetPos, IntVector2 _tile) {
        og_bullet.gameObject.SetActive(true);
        og_bullet.position = _targetPos;
        for(int i = 0; i < og_bullet.childCount; i++) {
            ParticleSystem tempPs = og_bullet.GetChild(i).GetComponent<ParticleSystem>();
            if(tempPs != null) {
                tempPs.Play();
            }
        }

        StartCoroutine(TargetImpact(_tile, og_bullet));
    }

    IEnumerator Move_Coroutine(Vector3 _targetPos, IntVector2 _tile) {
        // Reuses a bullet GameManager finds under this object, or instantiates a new child from
        // og_bullet when none comes back.
        Transform bullet = GameManager.Instance.FindChild_InactiveTrans(myTransform);
        // 오브젝트 풀링
        if(bullet == null) {
            bullet = Instantiate(og_bullet, myTransform);
        }

        // The int overload of Random.Range excludes its upper bound, so x and z fall in -3..2.
        if(randomStartPos) {
            // 랜덤한 x, z 위치값 설정
            startPos = new Vector3(Random.Range(-3, 3), 7, Random.Range(-3, 3));
        }
        bullet.position = _targetPos + startPos;

        if(rotationFireDir) {
            // Pointing forward along -startPos faces the bullet from its start point toward the
            // target tile.
            bullet.forward = startPos * -1;
        } else {
            // Y축 중심으로 회전값을 랜덤하게 추가
            bullet.rotation = Quaternion.Euler(0, Random.Range(0, 360), 0);
        }
        bullet.localScale = Vector3.one;
        bullet.gameObject.SetActive(true);

        for(int i = 0; i < bullet.childCount; i++) {
            ParticleSystem tempPs = bullet.GetChild(i).GetComponent<ParticleSystem>();
            if(tempPs != null) {
                tempPs.Play();
            }
        }

        float speed = initSpeed;
        // Speed grows by addSpeed per second; with initSpeed 10 and addSpeed 5 it reaches 15 after
        // one second. MoveTowards lands exactly on the target, so the equality test ends the loop.
        while(bullet.position != _targetPos) {
            speed += Time.deltaTime * addSpeed;
            bullet.position = Vector3.MoveTowards(bullet.position, _targetPos, Time.deltaTime * speed);
            yield return null;
        }

        StartCoroutine(TargetImpact(_tile, bullet));
    }

    void SkillDamage(IntVector2 _tile, Vector3 _hitPos, int _curCount) {
        // Extra Effect 활성시키기
        if(extraEf_impact != null) {
            extraEf_impact.position = _hitPos;
            extraEf_impact.gameObject.SetActive(true);

            for(int j = 0; j < extraEf_impact.childCount; j++) {
                ParticleSystem tempPs = extraEf_impact.GetChild(j).GetComponent<ParticleSystem>();
                if(tempPs != null) {
                    tempPs.Play();
                }
            }
        }

        // 단일 Fire 일 경우 예외처리
        if(singleFire) {
            EffectManager.Instance.SkillDamage(script_skillStat.effectType, _hitPos, tiles, script_skillStat.sfx_impact, countPerTile, _curCount);
        } else {
            EffectManager.Instance.SkillDamage(script_skillStat.effectType, _hitPos, _tile, script_skillStat.sfx_impact, countPerTile, _curCount);
        }
    }

    IEnumerator TargetImpact(IntVector2 _tile, Transform _trans) {
        // The hit position is captured before the impact delay and used for every damage call of
        // this shot.
        Vector3 pos = _trans.position;
        if(delay_impact > 0) {
            yield return wait_impact;
        }

        // 한번의 샷에 여러 효과 연출할 경우 처리
        if(countPerTile > 1) {
            int curCount = 0;
            while(curCount < countPerTile) {
                SkillDamage(_tile, pos, curCount);
                curCount++;
                yield return wait_fire;
            }
        } else {
            SkillDamage(_tile, pos, 0);
        }

        // The first child is hidden only for the destroy delay and shown again, so a pooled bullet
        // looks whole when reused.
        if(hiddenCore) {
            _trans.GetChild(0).gameObject.SetActive(false);
        }

        yield return wait_destroy;

        if(hiddenCore) {
            _trans.GetChild(0).gameObject.SetActive(true);
        }

        if(!isParticle) {
            // 작아지면서 사라지는 연출
            if(speed_disappear > 0) {
                // Scale shrinks toward disappearScale at speed_disappear units per second; the
                // bullet is then deactivated so the pool can find it again.
                while(_trans.localScale != disappearScale) {
                    yield return null;
                    _trans.localScale = Vector3.MoveTowards(_trans.localScale, disappearScale, speed_disappear * Time.deltaTime);
                }
            }

            _trans.gameObject.SetActive(false);
        }

        // Runs in both modes, so every shot counted in the firing loop is released here.
        activeCount--;
    }
    #endregion

    #region Destory
    void HideAll() {
        gameObject.SetActive(false);
    }

    void DestroyAll() {
        if(extraEf_start != null) {
            // The effects were detached in Awake, so destroying this object would not take them
            // along; they get a one-second delay instead.
            Destroy(extraEf_start.gameObject, 1);
        }
        if(extraEf_impact != null) {
            Destroy(extraEf_impact.gameObject, 1);
        }
        Destroy(gameObject);
    }
    #endregion

    void Update() {
        // shootFinish is cleared first so the handoff to EffectManager runs only once per run.
        if(shootFinish && activeCount <= 0) {
            shootFinish = false;
            EffectManager.Instance.SkillFinishDelay(gameObject, 0.5f);
            gameObject.SetActive(false);
        }
    }
}
