// The damage call as the tile damage (Controller/Player.cs) and the reaper (Assembly-CSharp/Player.cs) make it:
// no hit index; an evaded hit shows as a miss, a peeling hit (damage over turns) as a continuing one.
public partial class Player
{
    public void OnDamage(int attackType, int damage, bool isMiss, Character caster, Character target, bool isEvade, bool isPeel)
    {
        OnDamage(attackType, damage, isMiss || isEvade, caster, target, false, isPeel, 0);
    }
}
