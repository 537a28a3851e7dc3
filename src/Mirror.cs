using UnityEngine;

/// <summary>
/// Module that stands for the nearest module before it that is not a Mirror.
/// </summary>
[CreateAssetMenu(fileName = "Mirror_1", menuName = "Mode/Mirror", order = 1)]
public class Mirror : ModulePrototype
{
    /// <summary>
    /// Index of the nearest slot before i holding a module that is not a Mirror (empty slots
    /// skipped); -1 when there is none.
    /// </summary>
    public int GetMirrorValue(ModulePrototype[] modules, int i)
    {
        for (int j = i - 1; j >= 0; j--)
        {
            if (modules[j] != null && !(modules[j] is Mirror))
            {
                return j;
            }
        }
        return -1;
    }
}
