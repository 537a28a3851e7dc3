using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Modules that act around a killed unit: every other live unit (layer 9) within the tower's AOE
/// radius of it takes the tower's damage times factor times modifier.
/// </summary>
public abstract class AOEOnKillModule : ModulePrototype
{
    public Action<TowerBase, ITarget, float, float> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        modRelationships = new List<MTrine<Type, Type, bool>>();
        desc = new List<string>();
        desc.Add(GetType().Name + "\n" + GetBasicStatsString(modules) + GetCostString(modules));
        return (tB, t, factor, modifier) =>
        {
            foreach (Collider col in Physics.OverlapSphere(t.GlobalPosition, tB.Stats.AOE, 512, QueryTriggerInteraction.Ignore))
            {
                UnitTarget other = col.GetComponent<UnitTarget>();
                if (other != null && (ITarget)other != t && other.HP > 0)
                {
                    // No killer given: a unit killed by the blast runs no kill effects again.
                    other.TakeDamage(tB.MyAttackers[0].Damage * factor * modifier, DamageType.NORMAL, tB.MyElement);
                }
            }
        };
    }

    /// <summary>
    /// One effect per module type, computed once with the full list; null when there is none.
    /// </summary>
    public static Action<TowerBase, ITarget, float, float> SumEffects(ModulePrototype[] modules)
    {
        Action<TowerBase, ITarget, float, float> res = null;
        List<Type> types = new List<Type>();
        foreach (ModulePrototype mode in modules)
        {
            if (mode is AOEOnKillModule)
            {
                if (types.Contains(mode.GetType())) continue;
                res += (mode as AOEOnKillModule).CalculateEffects(modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRel);
                types.Add(mode.GetType());
            }
        }
        return res;
    }
}
