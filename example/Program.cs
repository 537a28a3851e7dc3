/*
 * Sets up one playable level in memory: an energy pool, an effects manager, a core with its soul,
 * a spawner and one cannon tower with three modules. It then spawns three units two seconds apart
 * and steps the engine one frame at a time. After each frame it logs three things: hits, found by
 * comparing each unit's HP with the value last recorded; units that have been destroyed; and
 * changes in the soul's state. The fields core, spawner and element are shared by the builder
 * methods, so each must be set before the method that reads it is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// The Unity host's part for one level: builds the scene a level file would hold (core with its
// soul, spawner, energy pool, effects, one tower, units), sets serialized fields as the scene file
// does, runs frames and prints what happens.
public static class Program
{
    /// <summary>
    /// Soul reads core and Unit reads spawner, so Main assigns core before calling Soul and spawner
    /// before the first Unit.
    /// </summary>
    static Transform core, spawner;
    /// <summary>
    /// Read by Tower and by both unit stats; Main sets it first.
    /// </summary>
    static Element element;

    static void Log(string text)
    {
        // Prefixes the engine time, two decimals padded to six characters: 2.5 s prints as "
        // 2.50s  ".
        Console.WriteLine(Time.time.ToString("0.00").PadLeft(6) + "s  " + text);
    }

    static T Asset<T>(Action<T> set) where T : ScriptableObject
    {
        // Creates an in-memory asset, and set fills its fields before anything else sees it.
        var asset = ScriptableObject.CreateInstance<T>();
        set(asset);
        return asset;
    }

    static GameObject Child(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        // A zero local position puts the child exactly at its parent's position.
        go.transform.localPosition = Vector3.zero;
        return go;
    }

    // The core's soul: trigger box, Watcher, animator and its Bulb / Portal / Explosion parts.
    static SoulAI Soul()
    {
        GameObject go = Child("soul", core);
        // The object stays inactive while components are added and fields set, so Unity calls
        // their Awake and OnEnable only at activation, when everything is filled.
        go.SetActive(false);
        var box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(3, 4, 3);
        var soul = go.AddComponent<SoulAI>();
        EngineHost.SetField(soul, "animator", go.AddComponent<Animator>());
        EngineHost.SetField(soul, "BoxCollider", box);
        EngineHost.SetField(soul, "watcher", go.AddComponent<Watcher>());
        EngineHost.SetField(soul, "dropTime", 1f);
        soul.FollowHeight = new Vector3(0, 1, 0);
        soul.Bulb = Child("Bulb", go.transform);
        soul.Portal = Child("Portal", go.transform);
        soul.Explosion = Child("Explosion", go.transform);
        soul.Portal.SetActive(false);
        // Portal and Explosion start hidden; SoulState tells the soul's phase from whether they
        // are active.
        soul.Explosion.SetActive(false);
        go.SetActive(true);
        return soul;
    }

    static TowerBase Tower(Vector3 at, params ModulePrototype[] modules)
    {
        var go = new GameObject("tower");
        go.transform.position = at;
        var prototype = go.AddComponent<Prototype>();
        prototype.MyBasis = Asset<Basis>(b =>
        {
            b.Name = "Cannon";
            b.BaseDamage = 20; b.BaseAttackSpeed = 1; b.BaseRange = 5;
            // Eight level-up costs: 50, 100, … 400.
            b.BaseLevelUpCost = Enumerable.Range(1, 8).Select(i => 50 * i).ToArray();
            b.BaseDmgInc = b.BaseASInc = b.BaseRangeInc = Enumerable.Repeat(1f, 8).ToArray();
        });
        prototype.MyElement = element;
        // Pads with nulls and cuts to exactly five slots: three modules give [DamageUp, SlowOnHit,
        // EnergyOnKill, null, null].
        prototype.MyModes = modules.Concat(new ModulePrototype[5]).Take(5).ToArray();
        go.AddComponent<FSMAI>();
        var tower = go.AddComponent<TowerBase>();
        // The second argument is twice the module count, 6 here.
        tower.Init(prototype, modules.Length * 2);
        return tower;
    }

    static UnitBase Unit(string name, UnitStats stats)
    {
        var go = new GameObject(name);
        // Layer 9 is the bit that mask 512 (1 << 9) selects in the tower's and AOE's overlap
        // queries.
        go.layer = 9;
        go.transform.position = spawner.position;
        // A non-trigger collider, because those queries ignore triggers.
        go.AddComponent<SphereCollider>().radius = 0.5f;
        go.AddComponent<UnitTarget>().AttackPoint = Child("attackPoint", go.transform).transform;
        // The attack point sits one unit above the unit's origin.
        go.GetComponent<UnitTarget>().AttackPoint.localPosition = new Vector3(0, 1, 0);
        var movement = go.AddComponent<UnitMovement>();
        movement.Core = core;
        movement.Spawner = spawner;
        var unit = go.AddComponent<UnitBase>();
        unit.Init(stats);
        Log(name + " leaves the spawner (HP " + stats.MaxHp + ", speed " + stats.MoveSpeed + ")");
        return unit;
    }

    static string SoulState(SoulAI soul, IEnumerable<UnitBase> units)
    {
        // Unity's == also treats a destroyed soul as null.
        if (soul == null) return "the soul is gone";
        // Explosion is checked before Portal, so if both are active the explosion is reported.
        if (soul.Explosion.activeSelf) return "the soul explodes";
        if (soul.Portal.activeSelf) return "the soul drops and rises (portal open)";
        // The first unit that is still alive and has HaveSoul set is named as the carrier.
        UnitBase carrier = units.FirstOrDefault(u => u != null && u.HaveSoul);
        return carrier != null ? carrier.name + " takes the soul and heads for the exit" : "the soul waits at the core";
    }

    public static void Main()
    {
        EngineHost.Reset();
        element = Asset<Element>(e => { e.EType = ElementType.None; e.DamageK = new float[] { 1, 1, 1, 1, 1 }; });
        var energy = new GameObject("EnergyGenerator").AddComponent<EnergyGenerator>();
        new GameObject("EffectsVisualManager").AddComponent<EffectsVisualManager>();

        core = new GameObject("core").transform;
        core.position = new Vector3(-10, 0, 0);
        SoulAI soul = Soul();

        var spawnerObject = new GameObject("spawner");
        spawnerObject.transform.position = new Vector3(10, 0, 0);
        var spawnerBox = spawnerObject.AddComponent<BoxCollider>();
        spawnerBox.isTrigger = true;
        spawnerBox.size = new Vector3(2, 2, 2);
        spawnerObject.AddComponent<SpawnerUnitActivator>();
        spawner = spawnerObject.transform;

        TowerBase tower = Tower(new Vector3(0, 0, 2),
            Asset<DamageUp>(m => { m.level = 1; m.DamageIncrease = 0.5f; }),
            Asset<SlowOnHit>(m => { m.level = 1; m.Duration = 0.5f; m.SlowPercentage = 0.5f; }),
            Asset<EnergyOnKill>(m => m.level = 1));
        Console.WriteLine("Tower: damage " + tower.MyAttackers[0].Damage + ", every " + tower.MyAttackers[0].AttackDelay
            + " s, range " + tower.MyAttackers[0].MaxRange + "; modules DamageUp, SlowOnHit, EnergyOnKill");
        // Logs every soul_die broadcast as it happens.
        Messenger.AddListener("soul_die", () => Log("broadcast soul_die"));

        UnitStats imp = Asset<UnitStats>(s => s.SetStats(2, 60, 10, default(ModelEnum), element, ArmorType.NORMAL, 0));
        UnitStats brute = Asset<UnitStats>(s => s.SetStats(2, 300, 50, default(ModelEnum), element, ArmorType.NORMAL, 0));
        string[] spawns = { "imp1", "imp2", "brute" };
        int spawned = 0;
        // Maps each live unit to the HP last logged; its keys also tell SoulState which units
        // exist.
        var hp = new Dictionary<UnitBase, float>();
        string soulState = SoulState(soul, hp.Keys);
        Log(soulState);

        // Runs until 2 s after the last unit has gone (at most 40 s).
        float end = 40f;
        while (Time.time < end)
        {
            if (spawned == spawns.Length && hp.Count == 0)
            {
                // Min keeps the deadline from moving later on the following empty frames: if the
                // last unit goes at 9.3 s, end stays 11.3 s.
                end = Mathf.Min(end, Time.time + 2f);
            }
            // One unit every 2 s.
            if (spawned < spawns.Length && Time.time >= spawned * 2f)
            {
                string name = spawns[spawned++];
                UnitBase unit = Unit(name, name == "brute" ? brute : imp);
                // Recording the starting HP means only real damage shows up as a change.
                hp[unit] = unit.myTarget.HP;
            }
            EngineHost.Step();
            // The dictionary is copied first because entries are removed during the loop.
            foreach (UnitBase unit in hp.Keys.ToList())
            {
                // Unity's == reports a destroyed unit as null while its dictionary key still
                // matches.
                if (unit == null)
                {
                    Log(unit.name + " killed; energy " + energy.Energy);
                    hp.Remove(unit);
                    continue;
                }
                // Several hits within one frame show up as one combined change.
                if (unit.myTarget.HP != hp[unit])
                {
                    // The tower's hit and the SlowOnHit buff it leaves (the buff ends by itself after its Duration).
                    Log(unit.name + " hit at x=" + unit.transform.position.x.ToString("0.0") + ": HP " + hp[unit] + " -> " + unit.myTarget.HP
                        + ", slow buffs " + unit.GetComponents<Buff>().Length + ", speed " + unit.GetComponent<UnitMovement>().MoveSpeed);
                    hp[unit] = unit.myTarget.HP;
                }
            }
            string state = SoulState(soul, hp.Keys);
            // Logs the state only when its text differs from the last one.
            if (state != soulState)
            {
                Log(state);
                soulState = state;
            }
        }
        // Prints the pool's energy and the tower's own Energy separately, since on-kill modules
        // credit the tower.
        Console.WriteLine("End at " + Time.time.ToString("0.00") + " s: energy " + energy.Energy + ", tower earned " + tower.Energy
            + ", units left " + hp.Count + ", soul " + (soul == null ? "lost" : "kept"));
    }
}
