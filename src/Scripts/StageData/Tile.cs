/*
 * Models a board tile that carries an effect for one owning character. Its TileType decides what
 * the tile does, and an optional SkillTriggerSys.Action holds the effect that ActiveTile applies
 * to the owner. MakeActiveTile builds a tile and, for chain-attack and position-change types,
 * looks up the ally at that tile and creates the matching action. ChangeTileType and
 * ChangeAttackTile guard transitions: chain-attack tiles are locked, and attack tiles with a
 * living target refuse non-trigger changes. Activation sets TriggerUsed, and a used tile ignores
 * further ActiveTile calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using HFramework;

public class ActionTile
{
    public IntVector2 tileIndex;
    protected TileType tileType;
    protected SkillTriggerSys.Action action;
    private Character owner;
    public int level;

    private List<Character> target = new List<Character>();
    public ActionTile(IntVector2 _tile, Character _owner)
    {
        tileIndex = _tile;
        owner = _owner;
    }

    public static bool IsJobTypeTile(TileType type)
    {
        // Inclusive range by declaration order. Trigger_J10_2 and Trigger_J10_3 fall inside it
        // because they sit between Trigger_J1 and Trigger_J18.
        if ((int)type >= (int)TileType.Trigger_J1 && (int)type <= (int)TileType.Trigger_J18)
            return true;
        return false;
    }

    public TileType Type
    {
        get
        { return tileType; }
    }

    public void SetUsed()
    {
        tileType = TileType.TriggerUsed;
    }

    public List<Character> Target
    {
        get { return target; }
    }

    /// <summary>
    /// The range checks depend on this order. Any value inserted between Trigger_J1 and Trigger_J18
    /// joins the job-trigger range, while TriggerUsed, placed right after Trigger_J18, stays
    /// outside it.
    /// </summary>
    public enum TileType 
    {
        None = 0, Disable = 1, Incount_Range = 2,
        Attack_Range, Skill_Range, Battle_Move, Battle_Attack, Regenerate , ChainAttack, ChangePosition,
        Trigger, Trigger_J1, Trigger_J2, Trigger_J3, Trigger_J4, Trigger_J5, Trigger_J6, Trigger_J7,
        Trigger_J8, Trigger_J9, Trigger_J10, Trigger_J10_2, Trigger_J10_3, Trigger_J11, Trigger_J12, Trigger_J13, Trigger_J14, 
        Trigger_J15, Trigger_J16, Trigger_J17, Trigger_J18, TriggerUsed, Amagi_MoveSelf, Amagi_Present, Battle_Job, Battle_Wizard
    }

    public static ActionTile MakeActiveTile(Player script_player, TileType type, IntVector2 _tile, Character tileOwner, int val1 = 0)
    {
        ActionTile _now = new ActionTile(_tile, tileOwner);
        _now.level = val1;
        // Types not handled in this chain, such as None or Trigger, leave the new tile at its
        // default type None with no action.
        if (type == TileType.Battle_Move)
        {
            _now.ChangeTileType(type, null);
        }
        else if (type == TileType.Battle_Attack)
        {
            _now.ChangeTileType(type, null);
        }
        else if (type == TileType.Regenerate)
        {
            _now.ChangeTileType(type, null);
        }
        else if(type == TileType.ChainAttack)
        {           
            Character ally = Singleton<CharacterContainer>.Instance.GetAlly(tileOwner, _tile);
            SkillTriggerSys.Action chainAction = new SkillTriggerSys.ChainAttackAction(script_player, tileOwner, ally, tileOwner._tileIndex);
            _now.ChangeTileType(type, chainAction);
        }
        else if (type == TileType.ChangePosition)
        {
            Character ally = Singleton<CharacterContainer>.Instance.GetAlly(tileOwner, _tile);
            SkillTriggerSys.Action chainAction = new SkillTriggerSys.ChangePositionAction(script_player, tileOwner, ally, tileOwner._tileIndex);
            _now.ChangeTileType(type, chainAction);
        }
        else if ((int)type >= (int)TileType.Trigger_J1 && (int)type <= (int)TileType.Trigger_J18)
        {
            _now.ChangeTileType(type, null);
        }
        return _now;
    }

    public void ChangeTileType(TileType type, SkillTriggerSys.Action _changeAction)
    {
        //체인어택 타일은 타입을 바꿀수 없도록 한다.
        if (tileType == TileType.ChainAttack)
            return;

        //일반 공격타일은 해당타일에 타겟이 없는 경우 바뀌도록.
        if (tileType == TileType.Battle_Attack)
        {
            // From an attack tile, any type outside Trigger..Trigger_J18 is accepted only when
            // there is no target, or the first target has 0 or less HP, in which case the targets
            // are cleared. Trigger types bypass this check.
            if (type < TileType.Trigger || type > TileType.Trigger_J18)
            {
                if (target.Count == 0 || (target[0] != null && target[0].GetHP() <= 0))
                {
                    target.Clear();
                }
                else return;
            }             
        }

        tileType = type;
        if (type == TileType.Regenerate)
        {
            // Heal amount is config factor 1, plus the camp's rest regen buff, plus the owner's
            // INT / 1000 times config factor 2, truncated. With values 10, 5, INT 2000 and factor
            // 2 of 3, the result is 10 + 5 + 6 = 21.
            int factor = ObjectExtend.ToInt(Singleton<VGameData.VGConfig>.Instance.Get("REST_HP_FACTOR_1"));
            float factor2 = ObjectExtend.ToFloat(Singleton<VGameData.VGConfig>.Instance.Get("REST_HP_FACTOR_2"));
            int anotherfactor = (int)Singleton<CharacterContainer>.Instance.GetCharacterBuffStatPackByCamp(owner).Rest_HpRegen;
            factor += anotherfactor;

            factor += (int)((owner.GetINT() / 1000f) * factor2);

            //클레오 고유패시브 추가 평타딜회복
            if (owner.AssetID == 422117)
                factor = 1;

            SkillTriggerSys.HpRegen _eff = new SkillTriggerSys.HpRegen(owner, factor, false);
            action = _eff;
        }
        else if((int)type >= (int)TileType.Trigger_J1 && (int)type <= (int)TileType.Trigger_J18)
        {
            action = _changeAction;
        }
        else if(type == TileType.ChainAttack)
        {
            action = _changeAction;
        }
        else if(type == TileType.ChangePosition)
        {
            action = _changeAction;
        }
    }

    public void ChangeAttackTile(Character _target)
    {
        if (tileType == TileType.ChainAttack)
            return;

        // Targets accumulate across calls, and any previous action is dropped.
        tileType = TileType.Battle_Attack;
        target.Add(_target);
        action = null;
    }


    public void ActiveTile()
    {
        if (tileType == TileType.TriggerUsed)
            return;

        // A tile without an action still ends up marked as used.
        if (action != null)
        {
            //회복타일일 때 돌가루 회복 비활성화.
            if(tileType == TileType.Regenerate ||
               tileType == TileType.Trigger_J17) 
            {
                owner.isRest = true;
            }
            action.Apply(owner);
        }
        
        tileType = TileType.TriggerUsed;
    }
}
