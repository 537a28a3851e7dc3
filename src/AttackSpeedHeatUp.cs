using UnityEngine;

/// <summary>
/// Module with no effect of its own beyond the fields of ModulePrototype; AttackSpeedUp reads its
/// level for its bonus.
/// </summary>
[CreateAssetMenu(fileName = "AttackSpeedHeatUp_1", menuName = "Mode/AttackSpeedHeatUp", order = 1)]
public class AttackSpeedHeatUp : ModulePrototype
{
}
