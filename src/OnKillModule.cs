using System;
using System.Collections.Generic;

/// <summary>
/// Modules that act when the tower kills; the float argument is the effect's modifier.
/// </summary>
public abstract class OnKillModule : ModulePrototype
{
    public abstract Action<TowerBase, ITarget, float> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships);

    /// <summary>
    /// One effect per module type, computed once with the full list; null when there is none.
    /// </summary>
    public static Action<TowerBase, ITarget, float> SumEffects(ModulePrototype[] modules)
    {
        Action<TowerBase, ITarget, float> result = null;
        List<Type> skipList = new List<Type>();
        foreach (ModulePrototype mode in modules)
        {
            if (mode is OnKillModule)
            {
                if (skipList.Contains(mode.GetType())) continue;
                result += (mode as OnKillModule).CalculateEffects(modules, out List<string> str, out List<MTrine<Type, Type, bool>> modR);
                skipList.Add(mode.GetType());
            }
        }
        return result;
    }
}
