using System;

/// <summary>
/// One attack of a tower: its damage, seconds between shots and reach.
/// </summary>
[Serializable]
public class ModuleAttacker
{
    public float Damage;
    public float AttackDelay;
    public float MaxRange;
}
