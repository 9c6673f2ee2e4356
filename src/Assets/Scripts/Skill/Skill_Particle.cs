/*
 * Plays a skill's visual sequence toward a list of tiles and reports its damage to EffectManager.
 * SkillStart gets the character transform from EffectManager and starts Move_Coroutine. That
 * coroutine plays the start and fire particles and can hide the character's first child. It then
 * waits delay_impact and calls SkillDamage once, or countPerTile times spaced by fireRate.
 * Afterwards it shows the character again, waits delay_destroy and calls SkillFinish. The tiles
 * field set by SkillStart is shared by SkillDamage and Action_arrowRain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Skill_Particle : MonoBehaviour {
    #region Properties
    private Transform myTransform;
    private WaitForSeconds wait_fire;
    private WaitForSeconds wait_destroy;
    private WaitForSeconds wait_impact;
    public float fireRate = 0.12f;
    public int countPerTile = 1;
    public float delay_destroy = 1f;
    public float delay_impact;
    private List<IntVector2> tiles = new List<IntVector2>();
    public Transform extraEf_start;
    public Transform extraEf_impact;
    public Transform extraObj_start;
    public Transform fireEf;
    public bool isChildEf;
    public bool hideCha;
    public bool spreadDamage;
    public int spreadCount;
    private Vector3 startEfPos;
    private SkillStat script_skillStat;
    private Transform skillCha;
    private int max = 1;
    #endregion

    #region UnityFunction
    /// <summary>
    /// Detaches the start and impact effects so they can be positioned in world space on their own;
    /// startEfPos keeps the start effect's authored local offset. The waits are built once from the
    /// public delays, so later changes to fireRate or the delays do not affect them.
    /// </summary>
    void Awake() {
        myTransform = transform;
        script_skillStat = GetComponent<SkillStat>();

        if(extraEf_start != null) {
            startEfPos = extraEf_start.localPosition;
            extraEf_start.parent = null;
            extraEf_start.gameObject.SetActive(false);
        }
        if(extraEf_impact != null) {
            extraEf_impact.parent = null;
            extraEf_impact.gameObject.SetActive(false);
        }
        if(extraObj_start != null) {
            extraObj_start.gameObject.SetActive(false);
        }
        wait_fire = new WaitForSeconds(fireRate);
        wait_destroy = new WaitForSeconds(delay_destroy);
        wait_impact = new WaitForSeconds(delay_impact);

        if(countPerTile < 1) {
            countPerTile = 1;
        }
    }

    /// <summary>
    /// Without a character transform the skill is finished at once. An empty tile list returns
    /// before anything plays and without calling SkillFinish. Only the first tile and this object's
    /// current position are handed to Move_Coroutine.
    /// </summary>
    public void SkillStart(List<IntVector2> _tiles) {
        skillCha = EffectManager.Instance.GetSkillChaTrans();
        if(skillCha == null) {
            EffectManager.Instance.SkillFinish(gameObject);
            return;
        }

        max = _tiles.Count;
        if(max == 0) {
            return;
        }
        tiles = _tiles;

        // Extra Effect 활성시키기
        if(isChildEf) {
            // isChildEf needs extraEf_start to be assigned, or this line throws.
            extraEf_start.parent = skillCha;
            extraEf_start.localPosition = startEfPos;
        }
        StartCoroutine(Move_Coroutine(_tiles[0], myTransform.position));
    }

    /// <summary>
    /// Moves the attractor's target out of its parent onto the first child of _target, facing the
    /// same way, and then starts the attraction, so _target needs at least one child.
    /// </summary>
    void JudgeAttract(particleAttractorMove _script, Transform _target) {
        Transform target = _script.target;
        target.parent = null;
        target.position = _target.GetChild(0).position;
        target.forward = _target.forward;
        _script.StartAttract();
    }

    IEnumerator Move_Coroutine(IntVector2 _tiles, Vector3 _pos) {
        // 샷 시작 사운드
        EffectManager.Instance.SkillStart(script_skillStat.sfx_start);

        // Extra Effect 활성시키기
        if(extraEf_start != null) {
            extraEf_start.position = myTransform.position + startEfPos;
            extraEf_start.gameObject.SetActive(true);

            for(int i = 0; i < extraEf_start.childCount; i++) {
                ParticleSystem tempPs = extraEf_start.GetChild(i).GetComponent<ParticleSystem>();
                if(tempPs != null) {
                    tempPs.Play();
                }
            }

            // 빨려들어가는 이펙트의 경우 예외처리
            particleAttractorMove tempAttractScript = extraEf_start.GetComponentInChildren<particleAttractorMove>();
            if(tempAttractScript != null) {
                // JudgeAttract takes the first child of this argument again, so the character
                // needs two levels of children here.
                JudgeAttract(tempAttractScript, skillCha.GetChild(0));
            }
        }

        // Fire Effect 활성시키기
        if(fireEf != null) {
            // The fire effect starts at the character's grandchild and points along the first
            // child's forward direction.
            Transform tempSkillCha = skillCha.GetChild(0);
            fireEf.position = tempSkillCha.GetChild(0).position;
            fireEf.forward = tempSkillCha.forward;

            for(int i = 0; i < fireEf.childCount; i++) {
                ParticleSystem tempPs = fireEf.GetChild(i).GetComponent<ParticleSystem>();
                if(tempPs != null) {
                    tempPs.Play();
                }
            }
        }

        if(hideCha) {
            Transform characterChaser = skillCha.GetChild(0);
            characterChaser.gameObject.SetActive(false);
        }

        // Extra Object 활성시키기
        if(extraObj_start != null) {
            extraObj_start.gameObject.SetActive(true);
        }

        if(delay_impact > 0) {
            yield return wait_impact;
        }

        // 한번의 샷에 여러 효과 연출할 경우 처리
        if(countPerTile > 1) {
            // Each shot waits before it fires, including the first. For example, countPerTile 3
            // and fireRate 0.12 give SkillDamage calls about 0.12, 0.24 and 0.36 s after the
            // impact delay, with _count 0, 1 and 2.
            int curCount = 0;
            while(curCount < countPerTile) {
                curCount++;
                yield return wait_fire;
                SkillDamage(_tiles, _pos, curCount - 1);
            }
        } else {
            SkillDamage(_tiles, _pos);
        }

        // The character is shown again after every damage call but before the destroy delay.
        if(hideCha) {
            Transform characterChaser = skillCha.GetChild(0);
            characterChaser.gameObject.SetActive(true);
            EffectManager.Instance.UnhideaCha();
        }


        if(delay_destroy > 0) {
            yield return wait_destroy;
        }

        // Extra Object 비활성시키기
        if(extraObj_start != null) {
            extraObj_start.gameObject.SetActive(false);
        }

        EffectManager.Instance.SkillFinish(gameObject);
    }

    /// <summary>
    /// EffectManager.SkillDamage receives the whole tiles list together with countPerTile and the
    /// shot index _count, not just _tile.
    /// </summary>
    void SkillDamage(IntVector2 _tile, Vector3 _hitPos, int _count = 0) {
        if(extraEf_impact != null) {
            extraEf_impact.gameObject.SetActive(true);
            
            if(!spreadDamage) {
                extraEf_impact.position = _hitPos;
                for(int j = 0; j < extraEf_impact.childCount; j++) {
                    ParticleSystem tempPs = extraEf_impact.GetChild(j).GetComponent<ParticleSystem>();
                    if(tempPs != null) {
                        tempPs.Play();
                    }
                }
            } else {
                // A new coroutine starts on each call, so with several shots per tile the
                // arrow-rain passes can overlap.
                StartCoroutine(Action_arrowRain(tiles));
            }

            // 빨려들어가는 이펙트의 경우 예외처리
            particleAttractorMove tempAttractScript = extraEf_impact.GetComponentInChildren<particleAttractorMove>();
            if(tempAttractScript != null) {
                JudgeAttract(tempAttractScript, skillCha.GetChild(0));
            }
        }

        EffectManager.Instance.SkillDamage(script_skillStat.effectType, _hitPos, tiles, script_skillStat.sfx_impact, countPerTile, _count);
    }
    #endregion

    /// <summary>
    /// Moves the single impact effect to one tile per frame and plays its first child's
    /// ParticleSystem. With spreadCount 0 every tile is visited in order. Otherwise spreadCount
    /// random tiles are picked and repeats are possible; for example, 5 tiles and spreadCount 3
    /// give three frames with indices 0 to 4.
    /// </summary>
    IEnumerator Action_arrowRain(List<IntVector2> _tile) {
        if(spreadCount == 0) {
            for(int i = 0; i < _tile.Count; i++) {
                Vector3 pos = EffectManager.Instance.GetTileTransPos(_tile[i]);
                extraEf_impact.position = pos;
                extraEf_impact.GetChild(0).GetComponent<ParticleSystem>().Play();
                yield return null;
            }
        } else {
            for(int i = 0; i < spreadCount; i++) {
                int ranTile = Random.Range(0, _tile.Count);
                Vector3 pos = EffectManager.Instance.GetTileTransPos(_tile[ranTile]);
                extraEf_impact.position = pos;
                extraEf_impact.GetChild(0).GetComponent<ParticleSystem>().Play();
                yield return null;
            }
        }
    }

    #region Destroy
    void HideAll() {
        gameObject.SetActive(false);
    }

    void DestroyAll() {
        if(extraEf_start != null) {
            // The effects were detached in Awake, so they are not destroyed along with this object
            // and are removed separately after one second.
            Destroy(extraEf_start.gameObject, 1);
        }
        if(extraEf_impact != null) {
            Destroy(extraEf_impact.gameObject, 1);
        }
        Destroy(gameObject);
    }
    #endregion
}
