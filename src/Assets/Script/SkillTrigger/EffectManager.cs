using System.Collections.Generic;
using UnityEngine;

// The battle effects: the effect objects put on tiles and units, the unit whose skill is playing,
// the tile positions the skill effects fly to. The scene wires the prefabs and the tile parent.
public class EffectManager : MonoBehaviour
{
    public enum CASTTYPE { NONE = 0, MAGIC, HEAL, BUFF }
    public enum FXTYPE { NearAttack = 0, Hit, GroudSplash }

    public static EffectManager Instance { get; private set; }

    public Transform[] fxPrefabs;       // by FXTYPE
    public Transform[] castPrefabs;     // by CASTTYPE
    public Transform tileParent;        // children named "x_y"
    public bool previewMode;

    private Character skillCha;
    private readonly Dictionary<string, Transform> statusEffects = new Dictionary<string, Transform>();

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

    public void SkillDamage(FXTYPE _type, Vector3 _hitPos, IntVector2 _tile, AudioClip _sfx, int _countPerTile, int _curCount)
    {
        EffectOn(_type, ExistTileTrans(_tile) ? GetTileTransPos(_tile) : _hitPos);
    }

    public void SkillDamage(FXTYPE _type, Vector3 _hitPos, List<IntVector2> _tiles, AudioClip _sfx, int _countPerTile, int _curCount)
    {
        for (int i = 0; i < _tiles.Count; i++)
            SkillDamage(_type, _hitPos, _tiles[i], _sfx, _countPerTile, _curCount);
    }

    // The unit whose skill plays now.
    public void SkillStart(AudioClip _sfx)
    {
    }

    public void SetSkillCha(Character _cha)
    {
        skillCha = _cha;
    }

    public Character GetSkillCha() { return skillCha; }
    public Transform GetSkillChaTrans() { return skillCha != null ? skillCha._trans : null; }

    public Transform GetSkillWeaponTrans()
    {
        if (skillCha == null || skillCha._weaponTrans == null || skillCha._weaponTrans.Length == 0)
            return null;
        return skillCha._weaponTrans[0];
    }

    public void SetChangeAnimation(Character _cha, Animation _anim)
    {
        _cha.SetChangeAnimation(_anim);
    }

    public void SetPreviewMode(bool OnOff)
    {
        previewMode = OnOff;
    }

    public void UnhideaCha()
    {
        if (skillCha != null && skillCha._trans != null)
            skillCha._trans.gameObject.SetActive(true);
    }

    public void SkillFinish(GameObject _effect)
    {
        Destroy(_effect);
    }

    public void SkillFinishDelay(GameObject _effect, float _delay)
    {
        Destroy(_effect, _delay);
    }

    private Transform TileTrans(IntVector2 _tile)
    {
        return tileParent != null ? tileParent.Find(_tile.x + "_" + _tile.y) : null;
    }

    public bool ExistTileTrans(IntVector2 _tile) { return TileTrans(_tile) != null; }

    public Vector3 GetTileTransPos(IntVector2 _tile)
    {
        Transform t = TileTrans(_tile);
        return t != null ? t.position : Vector3.zero;
    }

    // A lasting effect of a status (_status_type) on a unit, one per unit and status.
    public void ShowSkillEffect(string _statusType, Transform _target, string _uID)
    {
        if (string.IsNullOrEmpty(_statusType) || _target == null || statusEffects.ContainsKey(_statusType + _uID))
            return;
        GameObject prefab = Resources.Load("Effect/" + _statusType) as GameObject;
        if (prefab == null)
            return;
        Transform t = Instantiate(prefab, _target.position, Quaternion.identity).transform;
        t.SetParent(_target);
        statusEffects.Add(_statusType + _uID, t);
    }

    public void ClearSkillEffect(string _statusType, string _uID)
    {
        Transform t;
        if (statusEffects.TryGetValue(_statusType + _uID, out t))
        {
            statusEffects.Remove(_statusType + _uID);
            if (t != null)
                Destroy(t.gameObject);
        }
    }
}
