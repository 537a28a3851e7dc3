/*
 * Builds one combined tower-effect delegate from a module array. Each bonus module subclass
 * computes its own effect from the whole array, and the results are chained in array order.
 */
using System;
using System.Collections.Generic;

public abstract class BaseBonusModule : ModulePrototype
{
    internal abstract Action<TowerBase> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships);

    public static Action<TowerBase> SumEffects(ModulePrototype[] modules)
    {
        Action<TowerBase> callback = null;
        List<Type> towerBaseEffects = new List<Type>();
        List<string> desc;
        List<MTrine<Type, Type, bool>> modRelationships;
        foreach(var module in modules)
        {
            if(module is BaseBonusModule)
            {
                // Only the first module of each concrete type contributes, so duplicate bonus
                // types are applied once.
                if (towerBaseEffects.Contains(module.GetType()))
                    continue;

                callback += (module as BaseBonusModule).CalculateEffects(modules, out desc, out modRelationships);

                towerBaseEffects.Add(module.GetType());
            }
        }
        // Null when the array holds no bonus modules.
        return callback;
    }
}
