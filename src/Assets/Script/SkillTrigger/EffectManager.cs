using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// The skill effects' side of the battle screen: the effect objects put on tiles and units, and what the effect
// scripts (Skill_Mat, Skill_Bullet...) ask of the battle screen (Player): the unit whose skill plays, the damage
// on a tile, the end of an effect. The scene wires the battle screen and the prefabs.
public class EffectManager : MonoBehaviour
{
    public enum CASTTYPE { NONE = 0 }
    public enum FXTYPE { NearAttack = 0, Hit, GroudSplash }

    public static EffectManager Instance { get; private set; }

    public Player script_player;
    public Transform[] fxPrefabs;       // by FXTYPE
    public Transform[] castPrefabs;     // by CASTTYPE
    public bool previewMode;

    void Awake()
    {
        Instance = this;
    }

    private Transform Spawn(Transform[] _prefabs, int _idx, Vector3 _pos, Transform _parent)
    {
        if (_prefabs == null || _idx < 0 || _idx >= _prefabs.Length || _prefabs[_idx] == null)
            return null;
        Transform t = Instantiate(_prefabs[_idx], _pos, Quaternion.identity);
        if (_parent != null)
            t.SetParent(_parent);
        return t;
    }

    public void EffectOn(FXTYPE _type, Vector3 _pos)
    {
        Spawn(fxPrefabs, (int)_type, _pos, null);
    }

    public void SkillCast(Transform _caster, CASTTYPE _type)
    {
        if (_type != CASTTYPE.NONE && _caster != null)
            Spawn(castPrefabs, (int)_type, _caster.position, _caster);
    }

    // The hit effect and sound on the tile, then the skill's damage there (none in the preview).
    public void SkillDamage(FXTYPE _type, Vector3 _hitPos, IntVector2 _tile, AudioClip _sfx, int _countPerTile, int _curCount)
    {
        UI_Control.Instance.GetSoundObj().TempSound(_sfx);
        EffectOn(_type, ExistTileTrans(_tile) ? GetTileTransPos(_tile) : _hitPos);
        if (!previewMode && script_player != null)
            script_player.SkillDamage(_countPerTile, _tile, _curCount);
    }

    public void SkillDamage(FXTYPE _type, Vector3 _hitPos, List<IntVector2> _tiles, AudioClip _sfx, int _countPerTile, int _curCount)
    {
        UI_Control.Instance.GetSoundObj().TempSound(_sfx);
        for (int i = 0; i < _tiles.Count; i++)
            EffectOn(_type, ExistTileTrans(_tiles[i]) ? GetTileTransPos(_tiles[i]) : _hitPos);
        if (!previewMode && script_player != null)
            script_player.SkillDamage(_countPerTile, _tiles, _curCount);
    }

    // A skill's effect starts with its start sound.
    public void SkillStart(AudioClip _sfx)
    {
        UI_Control.Instance.GetSoundObj().TempSound(_sfx);
    }

    public Character GetSkillCha() { return script_player.GetSkillCha(); }
    public Transform GetSkillChaTrans() { return script_player.GetSkillChaTrans(); }
    public Transform GetSkillWeaponTrans() { return script_player.GetSkillWeaponTrans(); }

    public void SetChangeAnimation(Character _cha, Animation _anim)
    {
        script_player.SetChangeAnimation(_cha, _anim);
    }

    public void SetPreviewMode(bool OnOff)
    {
        previewMode = OnOff;
    }

    public void UnhideaCha()
    {
        Transform cha = GetSkillChaTrans();
        if (cha != null)
            cha.gameObject.SetActive(true);
    }

    // The effect ends: the battle screen goes on (in the preview it is only taken away).
    public void SkillFinish(GameObject _effect)
    {
        if (!previewMode && script_player != null)
            script_player.SkillCastFinish(_effect);
        else
            Destroy(_effect);
    }

    public void SkillFinishDelay(GameObject _effect, float _delay)
    {
        StartCoroutine(FinishLater(_effect, _delay));
    }

    private IEnumerator FinishLater(GameObject _effect, float _delay)
    {
        yield return new WaitForSeconds(_delay);
        SkillFinish(_effect);
    }

    private Transform TileTrans(IntVector2 _tile)
    {
        return GameManager.Instance.GetTileTrans(_tile);   // the field's tile
    }

    public bool ExistTileTrans(IntVector2 _tile) { return TileTrans(_tile) != null; }

    public Vector3 GetTileTransPos(IntVector2 _tile)
    {
        Transform t = TileTrans(_tile);
        return t != null ? t.position : Vector3.zero;
    }
}
