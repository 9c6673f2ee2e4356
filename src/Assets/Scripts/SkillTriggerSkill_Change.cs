/*
 * Swaps a visible model for the transform in targetTrans, then applies one damage hit. In weapon
 * mode, targetTrans is placed beside the caster's weapon, which gets hidden. Otherwise it is
 * parented under the caster's first child, that child's "body" is hidden, and the character's
 * isChange flag is set. After delay_impact, the swap becomes visible and the replacement's
 * animation speeds are set and handed to EffectManager. Impact effects play, damage is applied,
 * and the skill reports finished after delay_destroy. FinishSkill reverses the swap, and
 * DestroyAll restores the hidden model and destroys the replacement.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Skill_Change : MonoBehaviour, iSkillFinish
{
    Transform myTransform;

    public float delay_impact;
    public float delay_destroy = 1f;

    public Transform extraEf_start;
    public Transform extraEf_impact;
    public Transform targetTrans;
    public bool weaponType;

    WaitForSeconds wait_impact;
    WaitForSeconds wait_destroy;

    Transform hideTrans;

    SkillStat script_skillStat;
    Animation anim;
    Character skillCha;

    bool previewMode;

    public int aID { get; set; }

    void Awake()
    {
        myTransform = this.transform;
        script_skillStat = GetComponent<SkillStat>();
        wait_impact = new WaitForSeconds(delay_impact);
        wait_destroy = new WaitForSeconds(delay_destroy);
    }
    public void SkillStartPreview(List<IntVector2> _tiles)
    {
        // Marks preview, then runs the same start path as a normal cast.
        previewMode = true;
        SkillStart(_tiles);
    }
    void SkillStart(List<IntVector2> _tiles)
    {
        if (weaponType)
        {
            Transform weapon = EffectManager.Instance.GetSkillWeaponTrans();
            if (weapon == null)
            {
                // Without a weapon there is nothing to swap, so the skill ends immediately.
                EffectManager.Instance.SkillFinish(this.gameObject);
                return;
            }
            if (targetTrans != null)
            {
                targetTrans.parent = weapon.parent;
                targetTrans.gameObject.SetActive(false);
            }
            hideTrans = weapon;
        }
        else
        {
            skillCha = EffectManager.Instance.GetSkillCha();
            if(skillCha != null)
            {
                skillCha.isChange = true;
            }

            Transform cha = EffectManager.Instance.GetSkillChaTrans();

            if(cha != null)
            {
                // The model to hide is the child named "body" under the character's first child.
                // If it is not found, the skill ends.
                hideTrans = cha.GetChild(0).Find("body");
            }

            if (hideTrans == null)
            {
                EffectManager.Instance.SkillFinish(this.gameObject);
                return;
            }
            if (targetTrans != null)
            {
                targetTrans.parent = cha.GetChild(0);
                // The replacement is kept hidden until delay_impact has passed in Move_Coroutine.
                targetTrans.gameObject.SetActive(false);
            }
        }
        if (targetTrans != null)
        {
            // Zeroing the local pose makes the replacement sit exactly at its new parent's origin.
            targetTrans.localPosition = Vector3.zero;
            targetTrans.localRotation = Quaternion.identity;
        }
        EffectManager.Instance.SkillStart(script_skillStat.sfx_start);

        StartCoroutine(Move_Coroutine(_tiles[0]));
    }

    IEnumerator Move_Coroutine(IntVector2 _tile)
    {
        if(extraEf_start != null)
        {
            for (int i = 0; i < extraEf_start.childCount; i++)
            {
                var c = extraEf_start.GetChild(i).GetComponent<ParticleSystem>();
                if (c != null)
                {
                    c.Play();
                }
            }
        }
        if (delay_impact > 0f)
        {
            yield return wait_impact;
        }
        if (targetTrans != null)
        {
            targetTrans.gameObject.SetActive(true);
            // hideTrans is set on every path that reaches this coroutine, so the original model is
            // hidden at the same moment the replacement appears.
            hideTrans.gameObject.SetActive(false);

            anim = targetTrans.GetComponent<Animation>();
            if (anim != null)
            {
                // Expects animation states named Attack, Move1, Idle1 and Idle2. Attack and move
                // play at 0.8 speed and idles at 0.4 before EffectManager takes over the
                // Animation.
                anim["Attack"].speed = 0.8f;
                anim["Move1"].speed = 0.8f;
                anim["Idle1"].speed = 0.4f;
                anim["Idle2"].speed = 0.4f;
                EffectManager.Instance.SetChangeAnimation(skillCha, anim);
            }
        }
        if (extraEf_impact != null)
        {
            extraEf_impact.gameObject.SetActive(true);
            for (int i = 0; i < extraEf_impact.childCount; i++)
            {
                var c = extraEf_impact.GetChild(i).GetComponent<ParticleSystem>();
                if (c != null)
                {
                    c.Play();
                }
            }
        }
        // The hit lands at this object's position with a count of 1 and an index of 1.
        EffectManager.Instance.SkillDamage(script_skillStat.effectType, myTransform.position, _tile, script_skillStat.sfx_impact, 1, 1);
        if (delay_destroy > 0f)
        {
            yield return wait_destroy;
        }
        EffectManager.Instance.SkillFinish(this.gameObject);
    }

    public void SummonObjAttack(Character _caster, List<Character> _target, System.Action _action)
    {
        Debug.Log("SummonObjAttack");
        // Without a replacement model, the callback is not invoked. Otherwise this object is
        // activated and the callback runs immediately.
        if(targetTrans == null)
        {
            return;
        }
        gameObject.SetActive(true);
       
        _action();
    }

    public void FinishSkill()
    {
        if (targetTrans != null)
        {
            targetTrans.gameObject.SetActive(false);
            hideTrans.gameObject.SetActive(true);
            // Only body mode sets the character's flag and animation, so only that mode clears
            // them here.
            if (!weaponType)
            {
                skillCha.isChange = false;
                EffectManager.Instance.SetChangeAnimation(skillCha, null);
            }
        }
    }

    void HideAll()
    {
        this.gameObject.SetActive(false);
    }
    void DestroyAll()
    {
        // Restores the hidden model before destroying the replacement. The start effect is
        // detached separately with a 1 s delay.
        hideTrans.gameObject.SetActive(true);
        if (targetTrans != null)
        {
            Destroy(targetTrans.gameObject);
        }
        if (extraEf_start != null)
        {
            Destroy(extraEf_start.gameObject, 1f);
        }
       
        Destroy(this.gameObject);
    }

    public void SetSkillinfo(int _aID)
    {
        this.aID = _aID;
    }

}
