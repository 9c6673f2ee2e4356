/*
 * Places a summoned object, plays start and impact effects around one damage call, and separately
 * drives a summon attack on request. SkillStart places the summon either under the skill character
 * transform or at the first tile, then Move_Coroutine plays the effects, deals damage at this
 * object's position and reports finish after delay_destroy. SummonObjAttack moves the summon next
 * to the first target, plays attack animations while turning toward it, then runs the caller's
 * callback. The pending callback is kept in act so FinishSkill can still run it if the skill ends
 * before the attack completes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Skill_Summon : MonoBehaviour, iSkillFinish, iSkillSummonAttack {
    #region Properties
    private Transform myTransform;
    public float delay_destroy = 1f;
    public float delay_impact;
    public Transform extraEf_start;
    public Transform extraEf_impact;
    public Transform summon_obj;
    public bool isChildEf;

    private List<IntVector2> tiles = new List<IntVector2>();
    private Vector3 startEfPos;
    private SkillStat script_skillStat;
    private WaitForSeconds wait_impact;
    private WaitForSeconds wait_destroy;
    /// <summary>
    /// Callback of an attack in progress; set at its start and cleared once it has run in the
    /// coroutine.
    /// </summary>
    private System.Action act;
    public int aID { get; set; }
    #endregion

    #region UnityFunction
    void Awake() {
        myTransform = transform;
        script_skillStat = GetComponent<SkillStat>();

        if(summon_obj != null) {
            Animation tempAnim = summon_obj.GetComponent<Animation>();
            if(tempAnim != null) {
                // Clip speeds are set by name, so the summon's Animation is expected to hold
                // Idle1, Idle2 and Attack.
                tempAnim["Idle1"].speed = 0.3f;
                tempAnim["Idle2"].speed = 0.3f;
                tempAnim["Attack"].speed = 0.5f;
            }

            summon_obj.gameObject.SetActive(false);
        }

        if(extraEf_start != null) {
            startEfPos = extraEf_start.localPosition;
            extraEf_start.parent = null;
            extraEf_start.gameObject.SetActive(false);
        }
        if(extraEf_impact != null) {
            extraEf_impact.parent = null;
            extraEf_impact.gameObject.SetActive(false);
        }

        wait_impact = new WaitForSeconds(delay_impact);
        wait_destroy = new WaitForSeconds(delay_destroy);
    }

    void SkillStart(List<IntVector2> _tiles) {
        tiles = _tiles;
        int max = _tiles.Count;
        // Only the first tile is used; when it has no transform the method returns before starting
        // any coroutine.
        if(!EffectManager.Instance.ExistTileTrans(_tiles[0])) {
            return;
        }
        Vector3 targetPos = EffectManager.Instance.GetTileTransPos(_tiles[0]);

        if(summon_obj != null) {
            // As a child effect the summon follows the character at its origin; otherwise it is
            // detached and placed on the target tile.
            if(isChildEf) {
                summon_obj.parent = EffectManager.Instance.GetSkillChaTrans();
                summon_obj.localPosition = Vector3.zero;
            } else {
                summon_obj.parent = null;
                summon_obj.position = targetPos;
            }
        }

        StartCoroutine(Move_Coroutine(_tiles[0]));
    }

    public void SummonObjAttack(Character _caster, List<Character> _target, System.Action _action) {
        Debug.Log("SummonObjAttack");
        if(summon_obj == null) {
            _action();
            return;
        }

        gameObject.SetActive(true);
        StartCoroutine(SummonObj_Coroutine(_caster, _target, _action));
    }

    IEnumerator SummonObj_Coroutine(Character _caster, List<Character> _target, System.Action _action) {
        // Each early exit clears act before calling the callback, so FinishSkill does not call it
        // a second time.
        act = _action;
        if(_target.Count == 0) {
            act = null;
            _action();
            yield break;
        }
        summon_obj.gameObject.SetActive(true);

        if(_target[0].GetHP() <= 0) {
            act = null;
            _action();
            yield break;
        }

        // The stop point is one unit short of the target along the flat direction. Example: summon
        // at (0,0,0), target at (4,0,3) gives direction (0.8,0,0.6) and stop point (3.2,0,2.4).
        Vector3 dir = _target[0]._trans.position - summon_obj.position;
        dir.y = 0;
        Vector3 targetPos = _target[0]._trans.position - Vector3.Normalize(dir);

        dir = targetPos - summon_obj.position;
        dir.y = 0;
        
        // Only a detached summon walks, at 5 units per second, turning toward the flattened
        // direction; a child summon attacks in place.
        if(!isChildEf) {
            while(summon_obj.position != targetPos) {
                summon_obj.position = Vector3.MoveTowards(summon_obj.position, targetPos, Time.deltaTime * 5);
                summon_obj.rotation = Quaternion.Lerp(summon_obj.rotation, Quaternion.LookRotation(dir), Time.deltaTime * 5);
                yield return null;
            }
        }

        Animation anim = summon_obj.GetComponent<Animation>();
        if(anim != null) {
            anim.Play("Attack");
            // The queued clips follow Attack, with their speeds set to 0.5 and 0.3.
            AnimationState tempS = anim.PlayQueued("Attack_i");
            tempS.speed = 0.5f;
            tempS = anim.PlayQueued("Idle1");
            tempS.speed = 0.3f;

            // A target whose _life is false is faced through its tile position instead of its
            // transform.
            if(_target[0]._life) {
                dir = _target[0]._trans.position - summon_obj.position;
                dir.y = 0;
            } else {
                Vector3 tilePos = EffectManager.Instance.GetTileTransPos(_target[0]._tileIndex);
                dir = tilePos - summon_obj.position;
                dir.y = 0;
            }

            while(anim.IsPlaying("Attack")) {
                summon_obj.rotation = Quaternion.Lerp(summon_obj.rotation, Quaternion.LookRotation(dir), Time.deltaTime * 5);
                yield return null;
            }
        } else {
            // Without an Animation component a short fixed wait stands in for the attack.
            yield return new WaitForSeconds(0.15f);
        }

        // The callback runs only after the attack animation or the short wait.
        act();
        act = null;
    }

    public void FinishSkill() {
        // Runs a still pending attack callback before hiding the summon and this object.
        if(act != null) {
            act();
        }
        if(summon_obj != null) {
            summon_obj.gameObject.SetActive(false);
        }

        gameObject.SetActive(false);
    }

    IEnumerator Move_Coroutine(IntVector2 _tile) {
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
        }

        // Fire Effect 활성시키기
        if(summon_obj != null) {
            summon_obj.gameObject.SetActive(true);
        }

        if(delay_impact > 0) {
            yield return wait_impact;
        }

        // A single damage call at this object's position, with count 1 and index 1.
        EffectManager.Instance.SkillDamage(script_skillStat.effectType, myTransform.position, _tile, script_skillStat.sfx_impact, 1, 1);

        if(extraEf_impact != null) {
            extraEf_impact.gameObject.SetActive(true);

            extraEf_impact.position = myTransform.position;
            for(int j = 0; j < extraEf_impact.childCount; j++) {
                ParticleSystem tempPs = extraEf_impact.GetChild(j).GetComponent<ParticleSystem>();
                if(tempPs != null) {
                    tempPs.Play();
                }
            }
        }

        yield return wait_destroy;

        EffectManager.Instance.SkillFinish(gameObject);
    }
    #endregion

    #region Destroy
    void HideAll() {
        gameObject.SetActive(false);
    }

    void DestroyAll() {
        if(summon_obj != null) {
            // The summon may have been detached in SkillStart, so it is destroyed on its own.
            Destroy(summon_obj.gameObject);
        }
        if(extraEf_start != null) {
            Destroy(extraEf_start.gameObject, 1);
        }
        if(extraEf_impact != null) {
            Destroy(extraEf_impact.gameObject, 1);
        }
        Destroy(gameObject);
    }
    #endregion

    public void SetSkillinfo(int _aID) {
        aID = _aID;
    }
}
