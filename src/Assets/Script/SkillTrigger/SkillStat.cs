using UnityEngine;
public class SkillStat : MonoBehaviour
{
    public long casterUID; //시전자 UID

    // === Motion 관련
    public string motionName = "Skill_Magic1";
    public int castEfIndex = 1;
    public bool jumpPosition;
	public bool damage_to_high;

    // === Effect 관련
    public EffectManager.CASTTYPE castType = EffectManager.CASTTYPE.NONE;
    public EffectManager.FXTYPE effectType = EffectManager.FXTYPE.NearAttack;

    // === Sound 관련
    public AudioClip sfx_start; // 시전자시 소리
    public AudioClip sfx_impact; // 준비중 소리
    public AudioClip voice; // 목소리
}
