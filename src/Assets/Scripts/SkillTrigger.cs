/*
 * Builds skill triggers that change tiles, as part of the SkillTriggerFactory class, and finds a
 * character's skill slot by skill ID. Both tile builders follow the same sequence. They create a
 * trigger and time it by turn start relative to the trigger owner. They put a condition on event 0
 * and hook that condition to the owner's battle-off event. Then they add a ChangeTile action, call
 * SetEvent, and record the trigger on the character.
 */
using UnityEngine;

public partial class SkillTriggerFactory : HFramework.Singleton<SkillTriggerFactory> {
    delegate void MakePassiveDelegate(VGameData.VIFieldUnit c, GameAsset.T_Skill_Info skill, int lv);
    delegate SkillTrigger MakeTriggerDelegate(
        GameAsset.T_Skill_Info skillInfo,
        Player script_player,
        Character charInfo,
        int skillLv,
        int idx,
        SkillTrigger.TargetGetter allyGetter,
        SkillTrigger.TargetGetter enemyGetter
    );

    static int TRIGGER_METHOD_MAX = 128;
    static int PASSIVEMATHOD_MAX = 64;
    static int PARTYPASSIVEMETHOD_MAX = 16;



    /// <summary>
    /// Event 0 is gated by a CounterCondition built from _count, and its ConditionReset runs on
    /// each OnBattleOffEvent of the trigger owner.
    /// </summary>
    SkillTrigger MakeTileTriggerAtTurnCount(
        SkillTriggerSys.Action tileOnAction,
        SkillTriggerSys.TriggerEvent specifyEvent,
        GameAsset.T_Skill_Info skillInfo,
        Player script_player,
        Character charInfo,
        int skillLv,
        int idx,
        int _count,
        SkillTriggerSys.ChangeTile.ChangeTileLogicAction _changeTileLogic)
    {
        SkillTrigger _tileMaker = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);

        SkillTriggerSys.CountTurnStartAt when = new SkillTriggerSys.CountTurnStartAt(_tileMaker.ActTriggerOwner);
        _tileMaker.when = when;

        SkillTriggerSys.CounterCondition condition = new SkillTriggerSys.CounterCondition(_count);
        _tileMaker.GetEvent(0).condition = condition;
        // The handler is added on every call, so building this trigger twice for the same owner
        // leaves two subscriptions.
        _tileMaker.triggerOwner.OnBattleOffEvent += condition.ConditionReset;

        SkillTriggerSys.ChangeTile atTileCreateAction = new SkillTriggerSys.ChangeTile(charInfo, script_player, tileOnAction, specifyEvent, _changeTileLogic);
        _tileMaker.AddAction(atTileCreateAction);//Addはその後に行うことを指定

        _tileMaker.SetEvent(null);//to set targets
        // This overwrites any tile trigger already stored on the character, so only the latest one
        // is kept there.
        charInfo.tileMakeTrigger = _tileMaker;
        return _tileMaker;
    }
    SkillTrigger MakeTileTriggerOnceAtBattle(
        SkillTriggerSys.Action tileOnAction,
        SkillTriggerSys.TriggerEvent specifyEvent,
        GameAsset.T_Skill_Info skillInfo,
        Player script_player,
        Character charInfo,
        int skillLv,
        int idx,
        SkillTriggerSys.ChangeTile.ChangeTileLogicAction _changeTileLogic)
    {
        SkillTrigger _tileMaker = NewTrigger(skillInfo, script_player, charInfo, skillLv, idx);

        SkillTriggerSys.CountTurnStartAt when = new SkillTriggerSys.CountTurnStartAt(_tileMaker.ActTriggerOwner);
        _tileMaker.when = when;

        // This matches the turn-count variant except that event 0 is gated by a FlagCondition, and
        // its OnFlag runs on each battle-off event.
        SkillTriggerSys.FlagCondition condition = new SkillTriggerSys.FlagCondition();
        _tileMaker.GetEvent(0).condition = condition;
        _tileMaker.triggerOwner.OnBattleOffEvent += condition.OnFlag;

        SkillTriggerSys.ChangeTile atTileCreateAction = new SkillTriggerSys.ChangeTile(charInfo, script_player, tileOnAction, specifyEvent, _changeTileLogic);
        _tileMaker.AddAction(atTileCreateAction);//Addはその後に行うことを指定

        _tileMaker.SetEvent(null);//to set targets
        charInfo.tileMakeTrigger = _tileMaker;
        return _tileMaker;
    }

    /// <summary>
    /// Returns the first slot among 0 to 3 whose skill asset ID equals skillID. A match in slot 0
    /// and no match at all both return 0.
    /// </summary>
    int GetSkillindex(Character _cha, int skillID)
    {
        int ret = 0;
        for (int i = 0; i < 4; i++)
        {
            // Empty slots are skipped so that the ID lookup below never reads a null asset.
            if (_cha.GetFieldUnitData().GetSkillAsset(i) == null)
            {
                continue;
            }
            if(_cha.GetFieldUnitData().GetSkillAsset(i).ID == skillID)
            {
                ret = i;
                break;
            }
        }
        return ret;
    }
}
