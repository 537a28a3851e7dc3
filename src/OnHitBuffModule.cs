/*
 * Base for modules that apply a timed buff on hit, holding the shared Duration and the contract
 * for building an effect from a module list.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// хит+бафф
/// </summary>
public abstract class OnHitBuffModule : ModulePrototype
{
    /// <summary>
    /// Продолжительность бафа
    /// </summary>
    [Tooltip("Продолжительность бафа")]
    public float Duration;

    public abstract Action<TowerBase, ITarget, float> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships);
    /// <summary>
    /// Combines one effect per distinct concrete type into a multicast delegate. Later copies are
    /// skipped because the first copy's CalculateEffects already counts them as stacks. Example:
    /// Fear, Fear, SlowOnHit yields two delegates. Returns null if no such module is present.
    /// </summary>
    public static Action<TowerBase, ITarget, float> SumEffects(ModulePrototype[] modules)
    {
        Action<TowerBase, ITarget, float> result = null;

        List<Type> skipList = new List<Type>();

        foreach (ModulePrototype mode in modules)
        {
            if (mode is OnHitBuffModule)
            {
                if (skipList.Contains(mode.GetType())) continue;
                result += (mode as OnHitBuffModule).CalculateEffects(modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships);
                skipList.Add(mode.GetType());
            }
        }

        return result;
    }
}
