/*
 * ShieldComp stores a shield amount in v, registers itself with the target through SetShieldBuff,
 * and absorbs damage in UseShield. ShieldRegenComp owns one ShieldComp built from the caster's
 * skill asset. At each turn start of the buffed character, it plays the precast effect and
 * detaches and re-attaches that same shield instance. Both classes save only the basic info
 * record, and ResetEvent re-registers on the character found by the stored UID.
 */
using UnityEngine;
using System.Collections.Generic;

using GameAsset;
using HFramework;
using VGameData;

public class ShieldComp : BuffComp
{
    private BasicInternalInfo info = new BasicInternalInfo();

    public ShieldComp(int _id, int value)
    {
        ID = _id;
        v = value;
    }

    /// <summary>
    /// Copies another shield's Value into this one's v; nothing else, such as ID, is copied.
    /// </summary>
    public void SetValue(ShieldComp orig)
    {
        v = orig.Value;
    }

    public override string ToString()
    {
        return "BTEXT_SHIELD_UP";
    }

    /// <summary>
    /// 現在のシールド値を減算し、減衰分のダメージを返します.
    /// </summary>
    public int UseShield(int damage)
    {
        // The arithmetic treats damage as a negative change. With v = 50 and damage = -80, the sum
        // is -30, so v becomes 0 and -30 is returned. With damage = -20, the sum is 30, so v
        // becomes 30 and 0 is returned.
        float damageSum = damage + v;
        if (damageSum <= 0)
        {
            v = 0;
        }
        else
        {
            damageSum = 0;
            v += damage;
        }
        // The cast to int drops any fractional part of the leftover.
        return (int)damageSum;
    }

    public override void SetEvent(Character targetCha)
    {
        info.targetUID = targetCha._uniqID;
        // Passing true attaches this shield and passing false detaches it; the same instance is
        // used for both.
        targetCha.SetShieldBuff(this, true);
    }

    public override void RemoveEvent(Character targetCha)
    {
        targetCha.SetShieldBuff(this, false);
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
        v = info.val;
        IsDebuff = info.isDebuff;
        actCount = info.actCount;
        isInstance = info.isInstance;
    }

    public override void ResetEvent()
    {
        Character cha = Singleton<CharacterContainer>.Instance.GetLiveCha(info.targetUID);
        if (cha == null)
        {
            Debug.LogWarning("Not found buff target: " + this.ID + "// ");
            return;
        }
        cha.SetShieldBuff(this, true);
    }
}

/// <summary>
/// Casts the shield again at the start of each turn.
/// </summary>
public class ShieldRegenComp : BuffComp
{
    private ShieldComp shield;
    private Character caster;
    private int skillIdx;
    private System.Action done;
    /// <summary>
    /// This holds one entry, the shield's text key, which is passed to ShowHitActiveEffect.
    /// </summary>
    private List<string> options = new List<string>();
    private BasicInternalInfo info = new BasicInternalInfo();

    public ShieldRegenComp(int _value, Player _player, Character _caster, int _skillIdx)
    {
        this.v = _value;
        this.script_player = _player;
        this.caster = _caster;
        this.skillIdx = _skillIdx;
        // The skill asset at _skillIdx supplies the ID used by both this component and its inner
        // shield.
        T_Skill_Info skillData = caster.GetUnitData().GetSkillAsset(_skillIdx);
        shield = new ShieldComp(skillData.ID, _value);
        this.ID = skillData.ID;
        options.Add(shield.ToString());
    }

    public override string ToString()
    {
        return "BTEXT_SHIELD_UP";
    }

    public void CastShield(Character c)
    {
        List<Character> buffingList = new List<Character>();
        buffingList.Add(c);

        script_player.ShowPrecastingEffect(caster, buffingList, ID, skillIdx, (() =>
        {
            // The hit effect and the completion signal both run only when done is set.
            if (done != null)
            {
                script_player.ShowHitActiveEffect(caster, ID, options, skillIdx, (int)v);
                done();
            }
        }), false);

        // This runs right after the effect is requested, without waiting for its callback. The
        // same ShieldComp instance is re-attached, carrying whatever v it currently holds.
        shield.RemoveEvent(c);
        shield.SetEvent(c);
    }

    public override void SetEvent(Character targetCha)
    {
        info.targetUID = targetCha._uniqID;
        targetCha.SetTurnStartEvent(new EventObj.Event_Char(CastShield), out done);
    }

    public override void RemoveEvent(Character targetCha)
    {
        // Only the turn-start hook is removed; the inner shield stays on the character and done is
        // not cleared.
        targetCha.RemoveTurnStartEvent(new EventObj.Event_Char(CastShield));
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
        v = info.val;
        IsDebuff = info.isDebuff;
        actCount = info.actCount;
        isInstance = info.isInstance;
    }

    public override void ResetEvent()
    {
        Character cha = Singleton<CharacterContainer>.Instance.GetLiveCha(info.targetUID);
        if (cha == null)
        {
            Debug.LogWarning("Not found buff target: " + this.ID + "// ");
            return;
        }
        // The inner shield is not re-attached here; it is re-attached at the next turn start, when
        // CastShield runs.
        cha.SetTurnStartEvent(new EventObj.Event_Char(CastShield), out done);
    }
}
