/*
 * Caches integer IDs for Animator parameters and states and for shader properties, computed once
 * when the static class is first used, so callers can pass ints to Animator and Material calls
 * instead of strings. Each ID comes from the quoted string, not from the field name:
 * shader_tileColor refers to _TintColor and shader_color2 to _RimColor.
 */
using UnityEngine;

public static class Hash
{
    //이동 애니매이션 해쉬코드
    public static int animKey_moveMode = Animator.StringToHash("moveMode");
    public static int animKey_battleMode = Animator.StringToHash("battleMode");
    public static int animKey_offset = Animator.StringToHash("offset");
    public static int animKey_walkMode = Animator.StringToHash("walkMode");

    //material
    public static int shader_tileColor = Shader.PropertyToID("_TintColor");
    public static int shader_color = Shader.PropertyToID("_Color");
    public static int shader_alpha = Shader.PropertyToID("_Alpha");
    public static int shader_matcapColor = Shader.PropertyToID("_MatCap");
    public static int shader_planeHeight = Shader.PropertyToID("_PlaneHeight");
    public static int shader_mapcapLight = Shader.PropertyToID("_LightPower");
    public static int shader_gray = Shader.PropertyToID("_Gray");
    public static int shader_effectAmount = Shader.PropertyToID("_EffectAmount");
    public static int shader_edges = Shader.PropertyToID("_Edges");
    public static int shader_posX = Shader.PropertyToID("_PosX");
    public static int shader_posY = Shader.PropertyToID("_PosY");
    public static int shader_rimPower = Shader.PropertyToID("_RimPower");
    public static int shader_slice = Shader.PropertyToID("_SliceAmount");
    public static int shader_color2 = Shader.PropertyToID("_RimColor");

    //애니매이션 해쉬코드
    public static int anim_move1 = Animator.StringToHash("Move1");
    public static int anim_move2 = Animator.StringToHash("Move2");
    public static int anim_attack = Animator.StringToHash("Attack");
    public static int anim_Skill = Animator.StringToHash("Skill");
    public static int anim_hit = Animator.StringToHash("Hit");
    /// <summary>
    /// anim_break hashes Break1, and animKey_idle and animKey_idle2 below hash Idle1 and Idle2, so
    /// the numbered names must match the names in the Animator controller exactly.
    /// </summary>
    public static int anim_break = Animator.StringToHash("Break1");

    /// <summary>
    /// Hashes the same string as anim_Skill, so both fields hold the same value and are
    /// interchangeable.
    /// </summary>
    public static int animKey_skill = Animator.StringToHash("Skill");
    public static int animKey_emotion = Animator.StringToHash("Emotion");
    public static int animKey_moveSpeed = Animator.StringToHash("moveSpeed");
    public static int animKey_idle = Animator.StringToHash("Idle1");
    public static int animKey_idle2 = Animator.StringToHash("Idle2");
}
