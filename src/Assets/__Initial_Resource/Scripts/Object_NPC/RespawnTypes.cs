// The kinds the spawner (Respawn) names: which boss of the floor, the moving boss' movement index, the help
// range of an enemy, the kind of object near the party (a special object is the one the party breaks open).
public enum MONSTER_BOSS
{
    FLOOR = 0,
    MOVE = 1,
}

public enum RANGE_INDEX
{
    CIRCLE_0 = 0,
}

public class TargetRangeAbility
{
    public enum EnemyType
    {
        SPECIAL_OBJ = 2,
    }
}

// Area types of VSkillManager.GetAttackArea the spawner names: rush_2 = the tiles up to 2 steps up, down, left, right.
public enum eEffectType
{
    rush_2 = 13,
}
