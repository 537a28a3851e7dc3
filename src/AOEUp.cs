using UnityEngine;

/// <summary>
/// Module with no effect of its own beyond the fields of ModulePrototype; other modules read its
/// level for their AOEUp bonuses.
/// </summary>
[CreateAssetMenu(fileName = "AOEUp_1", menuName = "Mode/AOEUp", order = 1)]
public class AOEUp : ModulePrototype
{
}
