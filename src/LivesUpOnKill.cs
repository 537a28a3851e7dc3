/*
 * On every kill, broadcasts add_extra_soul once, whatever the tower, target or modifier.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each kill gives the player an extra soul ("add_extra_soul").
/// </summary>
[CreateAssetMenu(fileName = "LivesUpOnKill_1", menuName = "Mode/OnKill/LivesUpOnKill", order = 3)]
public class LivesUpOnKill : OnKillModule
{
    public override Action<TowerBase, ITarget, float> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        modRelationships = new List<MTrine<Type, Type, bool>>();
        desc = new List<string>();
        desc.Add("LivesUpOnKill\n" + GetBasicStatsString(modules) + GetCostString(modules));
        return (tB, t, modifier) =>
        {
            // DONT_REQUIRE_LISTENER lets the broadcast go out even when no listener is subscribed.
            Messenger.Broadcast("add_extra_soul", MessengerMode.DONT_REQUIRE_LISTENER);
        };
    }
}
