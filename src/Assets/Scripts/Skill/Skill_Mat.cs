/*
 * Temporarily swaps the main texture of the caster's body mesh, plays a hit effect at the first
 * tile, then reports the skill as finished. SkillStart finds the body under the skill character
 * transform from EffectManager and stores its texture, Finish times the effect and the finish
 * call, and FinishSkill puts the stored texture back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Skill_Mat : MonoBehaviour, iSkillFinish {
    #region Properties
    private Transform myTransform;
    public float delay_destroy = 1f;
    public float delay_impact;
    public Transform extraEf_start;
    public Transform extraEf_impact;
    public Texture targetTex;

    private WaitForSeconds wait_impact;
    private WaitForSeconds wait_destroy;
    private Transform hideTrans;
    private SkillStat script_skillStat;
    private Animation anim;
    private Texture originTex;
    private Character skillCha;
    public int aID { get; set; }
    private bool previewMode = false;
    #endregion

    #region UnityFunctions
    void Awake() {
        myTransform = transform;
        script_skillStat = GetComponent<SkillStat>();
        wait_impact = new WaitForSeconds(delay_impact);
        wait_destroy = new WaitForSeconds(delay_destroy);
    }
    #endregion

    #region Common Methods
    public void SkillStartPreview(List<IntVector2> _tiles) {
        previewMode = true;
        SkillStart(_tiles);
    }

    void SkillStart(List<IntVector2> _tiles) {
        skillCha = EffectManager.Instance.GetSkillCha();
        Transform characterChaser = EffectManager.Instance.GetSkillChaTrans();
        if(characterChaser != null) {
            // The body is looked up under the first child of the character transform.
            hideTrans = characterChaser.GetChild(0).Find("body");
        }

        // Character Hide Trans
        if(hideTrans == null) {
            EffectManager.Instance.SkillFinish(gameObject);
            return;
        }

        // Character Texture Change
        if(targetTex != null) {
            SkinnedMeshRenderer tempSmr = hideTrans.GetComponent<SkinnedMeshRenderer>();
            if(tempSmr != null) {
                // The original texture is saved so FinishSkill can restore it.
                originTex = tempSmr.material.mainTexture;
                tempSmr.material.mainTexture = targetTex;
            }
        }

        EffectManager.Instance.SkillStart(script_skillStat.sfx_start);
        StartCoroutine(Finish(_tiles));
    }

    IEnumerator Finish(List<IntVector2> _tiles) {
        // Two half-second waits frame the hit effect, so the skill runs about one second; _tiles
        // must hold at least one tile.
        yield return new WaitForSeconds(0.5f);

        // Buff
        // 버프 이펙트
        EffectManager.Instance.SkillDamage(EffectManager.FXTYPE.Hit, myTransform.position, _tiles[0], (AudioClip)null, 1, 0);
        yield return new WaitForSeconds(0.5f);
        EffectManager.Instance.SkillFinish(gameObject);
    }

    public void FinishSkill() {
        // Uses the body found in SkillStart, so it expects SkillStart to have set hideTrans.
        SkinnedMeshRenderer tempSmr = hideTrans.GetComponent<SkinnedMeshRenderer>();
        if(tempSmr != null && targetTex != null) {
            tempSmr.material.mainTexture = originTex;
        }
    }
    #endregion

    #region Destory
    void HideAll() {
        gameObject.SetActive(false);
    }

    void DestroyAll() {
        if(extraEf_start != null) {
            Destroy(extraEf_start.gameObject, 1);
        }
        Destroy(gameObject);
    }
    #endregion

    public void SetSkillinfo(int _aID) {
        aID = _aID;
    }
}
