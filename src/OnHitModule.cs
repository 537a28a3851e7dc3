/*
 * On-hit modules each compute a per-hit callback from a tower's full module array. SumEffects
 * joins these callbacks into one multicast delegate. The protected fields are scratch state that a
 * subclass resets and fills during its own CalculateEffects call. Because that state lives on the
 * shared asset, it is overwritten by each call.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public abstract class OnHitModule : ModulePrototype
{
    protected bool skipedMyself;
    protected int levelsToLevelUp;
    protected ModulePrototype mode;
    internal abstract System.Action<TowerBase, ITarget, float, float> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<System.Type, System.Type, bool>> modRelationships);
    protected StringBuilder otherDesc = new StringBuilder();
    protected string levelUpDesc = string.Empty;

    /// <summary>
    /// Only the first module of each on-hit type is asked to compute effects, since that call
    /// already accounts for every other slot of the same type. The descriptions are discarded. The
    /// result is null when no on-hit module is present. Otherwise, invoking it runs the callbacks
    /// in array order.
    /// </summary>
    public static Action<TowerBase, ITarget, float, float> SumEffects(ModulePrototype[] modules)
    {
        Action<TowerBase, ITarget, float, float> res = null;
        List<System.Type> onHitEffectTypes = new List<System.Type>();
        List<string> desc;
        List<MTrine<System.Type, System.Type, bool>> modRelationships;
        foreach (ModulePrototype mode in modules)
        {
            if (mode is OnHitModule)
            {
                if (onHitEffectTypes.Contains(mode.GetType()))
                {
                    continue;
                };
                res += (mode as OnHitModule).CalculateEffects(modules, out desc, out modRelationships);
                onHitEffectTypes.Add(mode.GetType());
            }
        }
        return res;
    }
}
