/*
 * On a kill, adds the killed unit's EnergyCollect times the modifier to the tower's own Energy,
 * not to the player's pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tower gains the killed unit's EnergyCollect times the modifier.
/// </summary>
[CreateAssetMenu(fileName = "EnergyOnKill_1", menuName = "Mode/OnKill/EnergyOnKill", order = 1)]
public class EnergyOnKill : OnKillModule
{
    public override Action<TowerBase, ITarget, float> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        modRelationships = new List<MTrine<Type, Type, bool>>();
        desc = new List<string>();
        desc.Add("EnergyOnKill\n" + GetBasicStatsString(modules) + GetCostString(modules));
        return (tB, t, modifier) =>
        {
            // With EnergyCollect 10 and modifier 1, the tower's Energy rises by 10.
            tB.Energy += (t as UnitTarget).GetComponent<UnitBase>().EnergyCollect * modifier;
        };
    }
}
