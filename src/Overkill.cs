using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Energy for the damage past the killed unit's HP, at EnergyOnHit's rate: EnergyIncrease times
/// the unit's EnergyCollect over its MaxHP per point of damage.
/// </summary>
[CreateAssetMenu(fileName = "Overkill_1", menuName = "Mode/OnKill/Overkill", order = 2)]
public class Overkill : OnKillModule
{
    [Tooltip("Энергии за ед урона")]
    public float EnergyIncrease;

    public override Action<TowerBase, ITarget, float> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        modRelationships = new List<MTrine<Type, Type, bool>>();
        desc = new List<string>();
        desc.Add("Overkill\n" + GetBasicStatsString(modules) + "EnergyIncrease:" + EnergyIncrease + "\n" + GetCostString(modules));
        return (tB, t, modifier) =>
        {
            float ec = (t as UnitTarget).GetComponent<UnitBase>().EnergyCollect * EnergyIncrease / t.MaxHP;
            tB.Energy += -t.HP * ec * modifier;
        };
    }
}
