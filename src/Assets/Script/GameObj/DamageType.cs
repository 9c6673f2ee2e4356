// The kinds of damage the battle screen deals (Player.OnDamage's attack type): pure damage no defence lowers.
public enum DamageType
{
    dtPure = 4,
}
