using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Module that raises the level of the tower's other modules by one per LevelUp.
/// </summary>
[CreateAssetMenu(fileName = "LevelUp_1", menuName = "Mode/LevelUp", order = 1)]
public class LevelUp : ModulePrototype
{
    /// <summary>
    /// Counts mode when it is a LevelUp and names it once in desc; callers add ":xN".
    /// </summary>
    public static void MakeDescStringForMe(ModulePrototype mode, ref int count, ref string desc)
    {
        if (mode is LevelUp)
        {
            count++;
            if (count == 1)
            {
                desc += mode.SpriteName;
            }
        }
    }

    /// <summary>
    /// Replaces every module that is not a LevelUp or a Mirror by the asset of the same sprite
    /// name at its level plus the number of LevelUps, when that asset is loaded.
    /// </summary>
    public static void LevelUpModules(ref List<ModulePrototype> modes)
    {
        int levels = 0;
        foreach (ModulePrototype mode in modes)
        {
            if (mode is LevelUp)
            {
                levels++;
            }
        }
        if (levels == 0)
        {
            return;
        }
        for (int i = 0; i < modes.Count; i++)
        {
            if (modes[i] is LevelUp || modes[i] is Mirror)
            {
                continue;
            }
            ModulePrototype up = ScriptableObjectDatabase.GetModuleS(modes[i].SpriteName, modes[i].level + levels);
            if (up != null)
            {
                modes[i] = up;
            }
        }
    }
}
