/*
 * Gives an extra action at the start of the hooked character's turn. CalcCounter shows the
 * precasting effect of skill ID on the caster. When that effect finishes, it plays a double attack
 * for the character whose turn started, but only if that character's turn type is Next. The caster
 * and player come only from the constructor, because the JSON keeps just the value, flags and
 * target UID; ResetEvent re-registers the turn-start event on the saved target.
 */
using UnityEngine;
using System.Collections.Generic;
using HFramework;
using System;

/// <summary>
/// one more act
/// </summary>
public class OneMoreActComp : BuffComp {
    public Character caster;
    BasicInternalInfo info = new BasicInternalInfo();
    /// <summary>
    /// The skill ID is stored as the buff ID, which CalcCounter later passes to
    /// ShowPrecastingEffect.
    /// </summary>
    public OneMoreActComp(Character _caster, Player _player, int _skillAID) {
        this.caster = _caster;
        this.script_player = _player;
        this.ID = _skillAID;
	}
	
	public override string ToString () {
        if (IsDebuff)
            return string.Empty;
        else
            return string.Empty;
	}

    public void CalcCounter(Character _attackCha)
    {
        var targetList = new List<Character>();
        targetList.Add(this.caster);
        // The turn type is read inside the callback, so it is checked when the effect completes,
        // not when the turn starts.
        script_player.ShowPrecastingEffect(caster, targetList, ID, caster._activeSkillIndex, () => {
            if (_attackCha.turnType == TurnType.Next)
                script_player.PlayDoubleAttack(_attackCha);
        });
    }
	
	public override void SetEvent (Character targetCha) {
        info.targetUID = targetCha._uniqID;
        // The completion callback returned by SetTurnStartEvent is kept only in this local;
        // CalcCounter does not call it.
        Action done;
        targetCha.SetTurnStartEvent(CalcCounter, out done);
	}

	public override void RemoveEvent (Character targetCha) {
        targetCha.RemoveTurnStartEvent(CalcCounter);
	}

    public override string GetJsonInfo()
    {
        info.val = v;
        info.isDebuff = IsDebuff;
        info.isInstance = isInstance;
        info.actCount = actCount;
        return MathUtils.ToJson(info);
    }
    public override void LoadJsonInfo(string injectStr)
    {
        info = MathUtils.ParseJson<BasicInternalInfo>(injectStr);
        this.v = info.val;
        this.IsDebuff = info.isDebuff;
        this.actCount = info.actCount;
        this.isInstance = info.isInstance;
    }
    public override void ResetEvent()
    {
        Character t = CharacterContainer.Instance.GetLiveCha(info.targetUID);
        if (t == null)
        {
            Debug.LogWarning("Not found buff target: " + ID + "// ");
            return;
        }
        Action done;
        t.SetTurnStartEvent(CalcCounter, out done);
    }
}
