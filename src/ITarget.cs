using UnityEngine;

/// <summary>
/// Anything a tower's modules can hit or buff: a unit, or the tower itself.
/// </summary>
public interface ITarget
{
    float HP { get; }
    float MaxHP { get; }
    float Armor { get; set; }
    Vector3 GlobalPosition { get; }
}
