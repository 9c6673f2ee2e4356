/*
 * Marks a set of tiles as damage tiles for as long as the buff lasts. SetEvent and ResetEvent
 * register every tile in area with the player, passing the caster and the value v. RemoveEvent
 * unregisters the same tiles and detaches the player's CheckDamageTile turn-start handler from
 * each character in allChars. The JSON state holds only the value, flags, action count and target
 * UID, so area, caster and allChars must already be set on the instance when ResetEvent runs.
 */
using UnityEngine;
using System.Collections.Generic;
using VGameData;
using HFramework;

public class BlazingTileComp : BuffComp {

    public Character caster;

    int damageType;
    int defenceType;

    /// <summary>
    /// The same list is used to add and to remove tiles, so every tile added is also cleared on
    /// removal.
    /// </summary>
    List<IntVector2> area;
    /// <summary>
    /// Read only in RemoveEvent, to detach CheckDamageTile from each listed character.
    /// </summary>
    List<Character> allChars;

    private BasicInternalInfo info = new BasicInternalInfo();

    public BlazingTileComp(Player _player, Character _caster, float val,
        int _damageType, int _defenceType,
        List<IntVector2> _area, List<Character> _allChars) {
        script_player = _player;
        caster = _caster;
        damageType = _damageType;
        defenceType = _defenceType;
        v = val;
        area = _area;
        allChars = _allChars;
    }

    public override string ToString() {
        return string.Empty;
    }

    public override void SetEvent(Character targetCha) {
        // The UID is recorded so that ResetEvent can find the target again after LoadJsonInfo.
        info.targetUID = targetCha._uniqID;
        for (int i = 0; i < area.Count; i++) {
            script_player.AddDamageTile(area[i], caster, v);
        }
    }

    public override void RemoveEvent(Character targetCha) {
        for (int i = 0; i < area.Count; i++) {
            script_player.RemoveDamageTile(area[i]);
        }

        for (int i = 0; i < allChars.Count; i++) {
            allChars[i].RemoveTurnStartEvent(
                new EventObj.Event_Char(script_player.CheckDamageTile));
        }
    }

    public override string GetJsonInfo() {
        info.val = v;
        info.isDebuff = IsDebuff;
        info.isInstance = isInstance;
        info.actCount = actCount;
        return MathUtils.ToJson(info);
    }

    public override void LoadJsonInfo(string injectStr) {
        info = MathUtils.ParseJson<BasicInternalInfo>(injectStr);
        v = info.val;
        IsDebuff = info.isDebuff;
        actCount = info.actCount;
        isInstance = info.isInstance;
    }

    public override void ResetEvent() {
        // The live target only gates the re-registration; the tiles themselves come from area, not
        // from the character.
        Character cha = Singleton<CharacterContainer>.Instance.GetLiveCha(info.targetUID);
        if (cha == null) {
            Debug.LogWarning("Not found buff target: " + this.ID + "// ");
            return;
        }

        for (int i = 0; i < area.Count; i++) {
            script_player.AddDamageTile(area[i], caster, v);
        }
    }
}
