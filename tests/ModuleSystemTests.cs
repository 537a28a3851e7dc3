/*
 * Tests for the tower module system. Each test builds ScriptableObject assets in memory, usually
 * puts them on a Prototype with the fixed basis below, and checks the resulting stats,
 * descriptions, serialized data, element lookups or editor-derived values. Every test starts with
 * EngineHost.Reset(). Tests that use Element's static cache also clear it through reflection, so
 * lookups only see the elements that test creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ModuleSystemTests
{
    /// <summary>
    /// Creates the asset with CreateInstance and then runs the optional setter on it. A null setter
    /// is skipped, so New&lt;T&gt;() alone gives default field values.
    /// </summary>
    static T New<T>(Action<T> set = null) where T : ScriptableObject
    {
        var o = ScriptableObject.CreateInstance<T>();
        set?.Invoke(o);
        return o;
    }

    static T Mod<T>(int level, Action<T> set = null) where T : ModulePrototype
    {
        // Sets the level first and then runs the caller's setter, so a setter that also assigns
        // level wins.
        return New<T>(m => { m.level = level; set?.Invoke(m); });
    }

    static void ResetElements()
    {
        // Sets the private static _allElements field back to null so an Element cache filled by an
        // earlier test is not reused.
        typeof(Element).GetField("_allElements", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    // Basis: damage 10, attack speed 2, range 5, AOE 1; level i costs 100 * (i + 1) and scales by 1 + i / 10.
    static Prototype Proto(Element e, params ModulePrototype[] mods)
    {
        var p = new GameObject("tower").AddComponent<Prototype>();
        p.MyBasis = New<Basis>(b =>
        {
            b.BaseDamage = 10; b.BaseAttackSpeed = 2; b.BaseRange = 5; b.BaseAOE = 1;
            // Range(1, 11) yields 100 through 1100, one cost for each level index from 0 to 10.
            b.BaseLevelUpCost = Enumerable.Range(1, 11).Select(i => i * 100).ToArray();
            // The chained assignment makes all three tables the same array. Index 6 is 1.6 and
            // index 10 is 2.
            b.BaseDmgInc = b.BaseASInc = b.BaseRangeInc = Enumerable.Range(0, 11).Select(i => 1 + i / 10f).ToArray();
        });
        // A null element is replaced by a default Element, so the prototype always has one.
        p.MyElement = e ?? New<Element>();
        // Null entries stand for empty module slots.
        p.MyModes = mods;
        return p;
    }

    [Fact]
    public void GetLevelJoinsBasisUpgradesSlotsLevelUpMirrorAndElement()
    {
        EngineHost.Reset();
        var fire = New<Element>(e => { e.EType = ElementType.Fire; e.DamageBonus = 0.1f; e.RangeBonus = 0.2f; e.AOEBonus = 0.5f; e.CostBonus = 0.155f; });
        var dmg1 = Mod<DamageUp>(1, m => { m.DamageIncrease = 0.2f; m.TowerRangeBonus = 0.1f; m.AddOnCost = 0.1f; });
        var dmg2 = Mod<DamageUp>(2, m => { m.DamageIncrease = 0.4f; m.SelfStackPercent = 0.5f; m.TowerRangeBonus = 0.1f; });
        var lvl = Mod<LevelUp>(1, m => { m.TowerDamageBonus = 0.1f; m.AddOnCost = 0.05f; });
        var p = Proto(fire, dmg1, Mod<Mirror>(1), lvl, Mod<EmptyModule>(1, m => m.TowerAtkSpeedBonus = 1), null);
        p.MyUpgrades.Add(New<Upgrade>(u => { u.DamageBonus = 0.1f; u.AtkSpeedBonus = 0.5f; }));
        p.MyUpgrades.Add(New<Upgrade>(u => u.DamageBonus = 0.2f));

        // Level 2: one slot (DamageUp_1): 10*1.1*1.2 * 1.2 * 1.2 * 1.1; cost (300 + 30) * 1.155.
        TowerStats s = p.GetLevel(2);
        Assert.Equal(20.9088f, s.Damage, 3);
        // 330 × 1.155 = 381.15, and the stat stores 381.
        Assert.Equal(381, s.Cost);

        // Level 6: three slots; LevelUp swaps in DamageUp_2, the Mirror stacks it at 0.5,
        // LevelUp's own +10% damage; cost paid for the unlevelled slots: 700 * (1 + 0.1 + 0.1 + 0.05).
        s = p.GetLevel(6);
        // Both 1.6 factors are checked here: one from basis index 6, and one from DamageUp_2 at 1
        // + 0.4 + 0.4 × 0.5 with the Mirror copy.
        Assert.Equal(13.2f * 1.6f * 1.1f * 1.6f * 1.1f, s.Damage, 3);
        // The 1.2 factor equals 1 plus Fire's RangeBonus of 0.2.
        Assert.Equal(5 * 1.6f * 1.1f * 1.2f, s.Range, 3);
        // EmptyModule sits in the fourth slot, which level 6 does not open, so its
        // TowerAtkSpeedBonus adds no doubling.
        Assert.Equal(2 * 1.5f * 1.6f, s.AtkSpeed, 3);
        // 1 + Fire's AOEBonus of 0.5.
        Assert.Equal(1.5f, s.AOE, 3);
        // 700 × 1.25 = 875, and 875 × 1.155 = 1010.6, which truncates to 1010.
        Assert.Equal(1010, s.Cost);
        Assert.Equal(700, s.BaseCost);
        Assert.Equal(ElementType.Fire, s.MyElementType);
        // Slot 0 now holds the level-2 DamageUp asset rather than dmg1.
        Assert.Same(dmg2, s.modules[0]);
        Assert.Equal(115, p.GetBaseCost()); // 115.5 truncated
    }

    [Fact]
    public void StaticBonusModulesTakeTheirCrossBonuses()
    {
        EngineHost.Reset();
        // Mirror with nothing before it; AttackSpeedUp + AttackSpeedHeatUp level 2; CostDecrease stacked by a Mirror.
        var cost = Mod<CostDecrease>(1, m => { m.CostDecreasePercentage = 0.2f; m.AddOnCost = 0.1f; });
        TowerStats s = Proto(null, Mod<Mirror>(1, m => m.AddOnCost = 5),
            Mod<AttackSpeedUp>(1, m => { m.AttackSpeedIncrease = 0.2f; m.AttackSpeedHeatUpBonus = new[] { 0.1f, 0.3f }; }),
            Mod<AttackSpeedHeatUp>(2), cost, Mod<Mirror>(1)).GetLevel(10);
        // The AttackSpeedUp factor is 1.5, that is 1 + 0.2 plus AttackSpeedHeatUpBonus[1] = 0.3,
        // chosen by the level-2 heat-up. The leading Mirror has nothing to copy and adds no
        // factor.
        Assert.Equal(2 * 2 * 1.5f, s.AtkSpeed, 3);
        // 0.64 is 0.8 × 0.8, one 20% cut from CostDecrease and one from its Mirror copy. 1320 ×
        // 0.64 = 844.8, which truncates to 844.
        Assert.Equal(844, s.Cost); // (1100 + 220) * (1 - 0.36)

        // CriticalStrike: +DamageHeatUp, +DamageUp twice (one through a Mirror), chance 0.2 with a 0.2 copy.
        s = Proto(null,
            Mod<CriticalStrike>(1, m => { m.CritChance = 0.2f; m.DamageMultiplier = 2; m.SelfStackPercent = 1; m.DamageHeatUpBonus = new[] { 0.5f }; m.DamageUpBonus = new[] { 0.25f }; }),
            Mod<DamageHeatUp>(1, m => m.DamageUpBonus = new[] { 0f }),
            Mod<DamageUp>(1, m => { m.DamageIncrease = 0.5f; m.SelfStackPercent = 1; m.DamageHeatUpBonus = new[] { 0.1f }; }),
            Mod<Mirror>(1), Mod<CriticalStrike>(1, m => m.CritChance = 0.2f)).GetLevel(10);
        // 1 − 0.8 × 0.8 combines the two 0.2 chances.
        Assert.Equal(0.36f, s.CriticalChance, 3);
        // 2 + 0.5 for DamageHeatUp + 0.25 × 2 for the DamageUp and its Mirror copy.
        Assert.Equal(3f, s.CriticalMultiler, 3);
        // The 2.1 factor is 1 + 0.5 + 0.1 for DamageUp with its DamageHeatUp bonus, plus 0.5 from
        // the Mirror at SelfStackPercent 1.
        Assert.Equal(10 * 2 * 2.1f, s.Damage, 3);

        // RangeUp: +AOEUp (raised to level 2 by LevelUp), +RangeHeatUp's own table, +a RangeUp copy at 0.5.
        var aoe2 = Mod<AOEUp>(2, m => m.TowerAOEBonus = 0.5f);
        s = Proto(null,
            Mod<RangeUp>(1, m => { m.RangeIncrease = 0.1f; m.SelfStackPercent = 0.5f; m.AOEUpBonus = new[] { 0.1f, 0.2f }; }),
            Mod<AOEUp>(1), Mod<RangeHeatUp>(1, m => m.RangeUpBonus = new[] { 0.3f, 0.5f }),
            Mod<RangeUp>(1, m => m.RangeIncrease = 0.4f), Mod<LevelUp>(1)).GetLevel(10);
        // LevelUp replaced the level-1 AOEUp with the separately created level-2 asset.
        Assert.Same(aoe2, s.modules[1]);
        // 1.8 = 1 + 0.1 + AOEUpBonus[1] 0.2 + RangeHeatUp's 0.3 + half of the second RangeUp's
        // 0.4.
        Assert.Equal(5 * 2 * 1.8f, s.Range, 3);
        // aoe2's TowerAOEBonus of 0.5 applied to base AOE 1.
        Assert.Equal(1.5f, s.AOE, 3);
    }

    [Fact]
    public void DescriptionListsStackingMirrorLevelUpAndCost()
    {
        EngineHost.Reset();
        var self = Mod<DamageUp>(1, m => { m.DamageIncrease = 0.2f; m.SelfStackPercent = 0.5f; m.TowerDamageBonus = 0.1f; m.AddOnCost = 0.1f; m.DamageHeatUpBonus = new[] { 0.3f }; });
        var mods = new ModulePrototype[] { self, Mod<DamageHeatUp>(1),
            Mod<DamageUp>(1, m => { m.DamageIncrease = 0.4f; m.TowerDamageBonus = 0.1f; m.AddOnCost = 0.2f; }),
            Mod<Mirror>(1), Mod<Mirror>(1), Mod<LevelUp>(1), Mod<LevelUp>(1) };
        // The second Mirror passes over the first to the DamageUp copy.
        Action<TowerStats> effect = self.CalculateEffects(mods, out List<string> desc, out var rel);
        Assert.Equal("DamageUp\nTowerDamageBonus:0.2\nDamageIncrease:0.2:0.3|DamageHeatUp:0.2|DamageUp:0.2|Mirror:0.2|Mirror\nLevelUp:x2\n\nAddOnCost:0.7", Assert.Single(desc));
        var r = Assert.Single(rel);
        // The one relation pairs DamageHeatUp with itself, with the flag set.
        Assert.Equal((typeof(DamageHeatUp), typeof(DamageHeatUp), true), (r.First, r.Second, r.Third));
        var ts = new TowerStats { Damage = 10 };
        effect(ts);
        Assert.Equal(21f, ts.Damage, 3);
        // Empty slots are passed over.
        var withEmpty = new ModulePrototype[] { self, null };
        // The null slot contributes nothing, so the strings hold only this module's own values.
        Assert.Equal("TowerDamageBonus:0.1\nAddOnCost:0.1", self.GetBasicStatsString(withEmpty) + self.GetCostString(withEmpty));
    }

    [Fact]
    public void DataRoundTripsModulesThroughTheDatabase()
    {
        EngineHost.Reset();
        ResetElements();
        var none = New<Element>();
        // A level-1 DamageUp also exists, so restoring "DamageUp_2" has to match by level as well
        // as by type.
        Mod<DamageUp>(1);
        var dmg2 = Mod<DamageUp>(2);
        var mirror = Mod<Mirror>(1);
        var p = Proto(none, dmg2, null, mirror, null, null);
        p.PrototypeId = "p1";
        p.StartRange = 7;
        PrototypeData data = p.Data;
        // Modules serialize as type name, underscore and level, and empty slots serialize as "".
        Assert.Equal(new[] { "DamageUp_2", "", "Mirror_1", "", "" }, data.MyModes);

        var q = Proto(none);
        q.Data = data;
        Assert.Equal(new ModulePrototype[] { dmg2, null, mirror, null, null }, q.MyModes);
        // The basis is restored as the same instance, not a copy.
        Assert.Same(p.MyBasis, q.MyBasis);
        Assert.Equal("p1", q.PrototypeId);
        Assert.Equal(7, q.StartRange);

        var fresh = new PrototypeData("p2", p.MyBasis);
        Assert.Equal(new[] { "", "", "", "", "" }, fresh.MyModes);
        // With five empty slots and no element given, the data falls back to the default Element
        // created after the cache reset.
        Assert.Same(none, fresh.MyElement);
    }

    [Fact]
    public void ElementLookupDamageAndOpposites()
    {
        EngineHost.Reset();
        ResetElements();
        var air = New<Element>(e => { e.EType = ElementType.Air; e.DamageK = new[] { 1f, 0.5f, 1f, 1f, 2f }; });
        // This second Air asset and the default Element are also in the cache, but the lookup
        // below still returns the first Air.
        New<Element>(e => e.EType = ElementType.Air);
        New<Element>();
        Assert.Same(air, Element.GetElement(ElementType.Air));
        // 100 × 2 and 100 × 0.5 come from the only 2 and 0.5 entries in DamageK.
        Assert.Equal(200f, air.CalculateIncomingDamage(100, ElementType.Earth), 3);
        Assert.Equal(50f, air.CalculateIncomingDamage(100, ElementType.Air), 3);
        // The cache is built once: a type with no asset throws, even after one is loaded.
        Assert.Throws<KeyNotFoundException>(() => Element.GetElement(ElementType.Water));
        New<Element>(e => e.EType = ElementType.Water);
        Assert.Throws<KeyNotFoundException>(() => Element.GetElement(ElementType.Water));

        // Air pairs with Earth and Fire pairs with Water in both directions. None maps to itself.
        Assert.Equal(ElementType.Earth, Element.GetOppositeElement(ElementType.Air));
        Assert.Equal(ElementType.Air, Element.GetOppositeElement(ElementType.Earth));
        Assert.Equal(ElementType.Water, Element.GetOppositeElement(ElementType.Fire));
        Assert.Equal(ElementType.Fire, Element.GetOppositeElement(ElementType.Water));
        Assert.Equal(ElementType.None, Element.GetOppositeElement(ElementType.None));
    }

    [Fact]
    public void OnValidateFillsEditorValues()
    {
        EngineHost.Reset();
        var charge = Mod<Charge>(1, m => { m.MaxDamage = 0.5f; m.MaxStacks = 5; });
        var crit = Mod<CriticalStrike>(1, m => { m.CritChance = 0.25f; m.DamageMultiplier = 3; });
        var energy = Mod<EnergyOnHit>(1, m => m.AddOnCost = 0.4f);
        var income = Mod<Income>(1, m => m.IncomeTime = 50);
        var self = Mod<SelfDestruct>(1, m => { m.TowerDamageBonus = 0.2f; m.DisableDurationK = 0.4f; });
        foreach (object o in new object[] { charge, crit, energy, income, self })
        {
            // Runs each asset's OnValidate by name, as the editor would.
            EngineHost.Send(o, "OnValidate");
        }
        // 0.5 max damage spread over 5 stacks.
        Assert.Equal(0.1f, charge.DamagePercentBonusPerStack, 5);
        // 0.25 × (3 − 1).
        Assert.Equal(0.5f, crit.RecomendedAddCost, 5);
        Assert.Equal(0.000225f, energy.EnergyPerDmgRef, 7);
        // 1 / 50.
        Assert.Equal(0.02f, income.IncomeVal, 5);
        // TowerDamageBonus 0.2 divided by DisableDurationK 0.4.
        Assert.Equal(0.5f, self.RecomendedChance, 5);
        // A zero duration leaves the recommended chance as it was.
        self.DisableDurationK = 0;
        EngineHost.Send(self, "OnValidate");
        Assert.Equal(0.5f, self.RecomendedChance, 5);
    }
}
