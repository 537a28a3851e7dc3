using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class BattleTests
{
    EffectsVisualManager fx;
    Element element;
    Transform core, spawner;

    // Engine reset, then what every battle scene holds: energy pool, effects, core (-20) and spawner (+20).
    void Scene(float energy = 0)
    {
        EngineHost.Reset();
        typeof(Element).GetField("_allElements", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        element = ScriptableObject.CreateInstance<Element>();
        element.DamageK = new float[] { 1, 1, 2, 1, 1 };
        new GameObject("energy").AddComponent<EnergyGenerator>().Energy = energy;
        fx = new GameObject("fx").AddComponent<EffectsVisualManager>();
        core = new GameObject("core").transform;
        core.position = new Vector3(-20, 0, 0);
        spawner = new GameObject("spawner").transform;
        spawner.position = new Vector3(20, 0, 0);
    }

    static T Mod<T>(Action<T> set) where T : ModulePrototype
    {
        var m = ScriptableObject.CreateInstance<T>();
        m.level = 1;
        set(m);
        return m;
    }

    // A tower at x with FSMAI, from a Prototype (basis: damage, attack speed, range 10, AOE; flat over levels)
    // at the level that opens one slot per module.
    TowerBase Tower(float damage, float atkSpeed, params ModulePrototype[] modes) => TowerAt(0, damage, atkSpeed, 0, modes);

    TowerBase TowerAt(float x, float damage, float atkSpeed, float aoe, params ModulePrototype[] modes)
    {
        var go = new GameObject("tower");
        go.transform.position = new Vector3(x, 0, 0);
        var p = go.AddComponent<Prototype>();
        p.MyBasis = ScriptableObject.CreateInstance<Basis>();
        p.MyBasis.BaseDamage = damage; p.MyBasis.BaseAttackSpeed = atkSpeed; p.MyBasis.BaseRange = 10; p.MyBasis.BaseAOE = aoe;
        p.MyBasis.BaseLevelUpCost = Enumerable.Repeat(100, 12).ToArray();
        p.MyBasis.BaseDmgInc = p.MyBasis.BaseASInc = p.MyBasis.BaseRangeInc = Enumerable.Repeat(1f, 12).ToArray();
        p.MyElement = element;
        p.MyModes = modes.Concat(new ModulePrototype[5]).Take(5).ToArray();
        go.AddComponent<FSMAI>();
        var t = go.AddComponent<TowerBase>();
        t.Init(p, Math.Max(2, modes.Length * 2));
        return t;
    }

    UnitTarget Unit(float x, float hp, float speed = 0, int energy = 10, float z = 0)
    {
        var go = new GameObject("unit");
        go.layer = 9;
        go.transform.position = new Vector3(x, 0, z);
        go.AddComponent<SphereCollider>().radius = 0.5f;
        var t = go.AddComponent<UnitTarget>();
        t.EnabledToAttack = true;
        var m = go.AddComponent<UnitMovement>();
        m.Core = core; m.Spawner = spawner;
        var stats = ScriptableObject.CreateInstance<UnitStats>();
        stats.SetStats(speed, hp, energy, default(ModelEnum), element, ArmorType.NORMAL, 0);
        go.AddComponent<UnitBase>().Init(stats);
        return t;
    }

    [Fact]
    public void ChargeGrowsEveryAttackDelayAndIsSpentByTheShot()
    {
        Scene();
        var tower = Tower(10, 1, Mod<Charge>(m => { m.MaxDamage = 0.5f; m.MaxStacks = 5; m.SelfStackPercent = 0.5f; }), Mod<Mirror>(m => { }));
        EngineHost.Run(2.5f);
        // The Mirror adds 0.5 * 0.5 to MaxDamage: a stack of 10 * 0.75 / 5 at 0.02 s, 1.04 s, 2.06 s.
        Assert.Equal(14.5f, tower.MyAttackers[0].Damage, 3);
        Assert.Equal(60, fx.Charges[tower], 3);
        var unit = Unit(3, 100);
        EngineHost.Step();
        Assert.Equal(85.5f, unit.HP, 3);
        Assert.Equal(10, tower.MyAttackers[0].Damage, 3);
        Assert.Equal(0, fx.Charges[tower]);
    }

    [Fact]
    public void DamageFromEnergyAddsDamageWhileThePoolCanPay()
    {
        Scene(1.5f);
        var tower = Tower(10, 1, Mod<DamageFromEnergy>(m => { m.DamageFromEnergyPercentage = 0.5f; m.DamageCost = 0.2f; }));
        int reported = 0;
        tower.AddEnergy = e => reported += e;
        var unit = Unit(3, 100);
        EngineHost.Step();
        // 15 damage, then it pays 10 * 0.5 * 0.2 = 1 and the 0.5 left cannot pay again.
        Assert.Equal(85, unit.HP, 3);
        Assert.Equal(0.5f, EnergyGenerator.Link.Energy, 3);
        Assert.Equal(-1, reported);
        EngineHost.Run(1.1f);
        Assert.Equal(75, unit.HP, 3);
        EnergyGenerator.Link.Energy += 5;
        EngineHost.Step();
        Assert.Equal(15, tower.MyAttackers[0].Damage, 3);
        // The buff's end takes back the bonus it holds.
        UnityEngine.Object.Destroy(tower.GetComponent<Buff>());
        EngineHost.Step();
        Assert.Equal(10, tower.MyAttackers[0].Damage, 3);
    }

    [Fact]
    public void HeatUpsStackPerAttackUpToMaxStacksAndFadeAfterDuration()
    {
        Scene();
        var damageHeat = Mod<DamageHeatUp>(m => { m.Duration = 1; m.MaxStacks = 2; m.DamagePercentBonusPerBuff = 0.1f; m.SelfStackPercent = 1; });
        var rangeHeat = Mod<RangeHeatUp>(m => { m.Duration = 1; m.MaxStacks = 2; m.RangePercentBonusPerBuff = 0.1f; m.SelfStackPercent = 1; });
        var tower = Tower(10, 4, damageHeat, rangeHeat);
        // A tower sharing the assets, with more stacks, leaves this one's limit.
        TowerAt(100, 10, 4, 0, damageHeat, damageHeat, rangeHeat, rangeHeat);
        var unit = Unit(3, 1000);
        EngineHost.Run(0.6f);
        // Three attacks (10, 11, 12), two stacks: damage +1 +1; range +1 then +1.1 (from the raised range).
        Assert.Equal(967, unit.HP, 3);
        Assert.Equal(12, tower.MyAttackers[0].Damage, 3);
        Assert.Equal(12.1f, tower.MyAttackers[0].MaxRange, 3);
        unit.EnabledToAttack = false;
        EngineHost.Run(1.5f);
        Assert.Equal(10, tower.MyAttackers[0].Damage, 3);
        Assert.Equal(10, tower.MyAttackers[0].MaxRange, 3);
    }

    [Fact]
    public void IncomeFillsThePoolEverySecond()
    {
        Scene();
        var tower = Tower(10, 1, Mod<Income>(m => { m.IncomeVal = 0.02f; m.AddOnCost = 1; }));
        EngineHost.Run(1);
        // 100 (level cost) * 1 * 0.02 per second.
        Assert.Equal(2, EnergyGenerator.Link.Energy, 2);
        Assert.Equal(2, tower.Energy, 2);
    }

    [Fact]
    public void SelfDestructDisablesTheTowerUntilTheTimeOrALevelUp()
    {
        Scene();
        var self = Mod<SelfDestruct>(m => { m.DisableChance = 1; m.DisableDurationK = 2; });
        var tower = Tower(10, 1, self);
        var unit = Unit(3, 1000);
        EngineHost.Run(1.5f);
        Assert.Equal(990, unit.HP, 3);
        Assert.Single(fx.ShortDisables);
        tower.LevelUp();
        // A tower sharing the asset with a longer disable leaves this one's as it was.
        TowerAt(100, 10, 1, 0, self, Mod<SelfDestruct>(m => m.TowerDamageBonus = 0.5f));
        EngineHost.Run(0.1f);
        Assert.Equal(980, unit.HP, 3);
        // Disabled again for 2 * AttackDelay: one more shot in 2.5 s.
        EngineHost.Run(2.5f);
        Assert.Equal(970, unit.HP, 3);
    }

    [Fact]
    public void EnergyOnHitPaysForDamageUpToTheHpLeft()
    {
        Scene();
        var energyOnHit = Mod<EnergyOnHit>(m => { m.EnergyIncrease = 1; m.SelfStackPercent = 1; });
        Tower(30, 1, energyOnHit);
        // A tower sharing the asset, with a second copy, leaves this one's rate.
        TowerAt(100, 30, 1, 0, energyOnHit, energyOnHit);
        Unit(3, 40, energy: 50);
        EngineHost.Run(1.1f);
        // 50 / 40 energy per damage: 30, then the 10 HP left.
        Assert.Equal(50, EnergyGenerator.Link.Energy, 3);
    }

    [Fact]
    public void PercentDamageHitsOncePerTargetAndFromMaxHpWithASecondCopy()
    {
        Scene();
        var percent = Mod<PercentDamage>(m => m.BasePercent = 0.01f);
        Tower(10, 1, percent);
        // The second copy on a tower sharing the asset leaves the first on the HP left.
        TowerAt(100, 10, 1, 0, percent, Mod<PercentDamage>(m => m.BasePercent = 0.01f));
        var a = Unit(3, 200);
        var b = Unit(103, 200);
        a.HP = b.HP = 100;
        EngineHost.Run(1.1f);
        // 1% per point of the hit's 10 damage. a: 10% of 100 HP left, then 10 + 10; b: 10% of max HP, then 10 + 10.
        Assert.Equal(70, a.HP, 3);
        Assert.Equal(60, b.HP, 3);
    }

    [Fact]
    public void DesolatorLowersArmourForItsDuration()
    {
        Scene();
        var desolator = Mod<DesolatorOnHit>(m => { m.DamagePercentage = 0.2f; m.Duration = 1; m.SelfStackPercent = 0.5f; });
        Tower(10, 1, desolator);
        var unit = Unit(3, 100);
        EngineHost.Step();
        // A tower sharing the asset, with a second copy, leaves the armour given back as it was.
        TowerAt(100, 10, 1, 0, desolator, desolator);
        unit.EnabledToAttack = false;
        Assert.Equal(88, unit.HP, 3);
        Assert.Equal(-20, unit.Armor, 3);
        Assert.Contains(unit, fx.Desols);
        EngineHost.Run(1.1f);
        Assert.Equal(0, unit.Armor, 3);
        Assert.Empty(fx.Desols);
    }

    [Fact]
    public void FearTurnsTheUnitBackThenItsPathResumesWithImmunityAfter()
    {
        Scene();
        var fear = Mod<Fear>(m => { m.Duration = 1; m.SelfStackPercent = 1; });
        Tower(1, 1, fear);
        // A tower sharing the asset, with a second copy, leaves this one's duration.
        TowerAt(100, 1, 1, 0, fear, fear);
        var unit = Unit(5, 1000, speed: 1);
        Func<float> step = () => { float x = unit.transform.position.x; EngineHost.Step(); return unit.transform.position.x - x; };
        EngineHost.Step();
        unit.EnabledToAttack = false;
        Assert.True(step() > 0); // to the spawner
        Assert.Contains(unit, fx.Fears);
        EngineHost.Run(1.1f);
        Assert.True(step() < 0); // back to the core
        Assert.Empty(fx.Fears);
        unit.EnabledToAttack = true;
        EngineHost.Step();
        Assert.Empty(fx.Fears); // immune for twice the duration
        unit.EnabledToAttack = false;
        EngineHost.Run(2);
        unit.GetComponent<UnitBase>().IsExitMove = true;
        unit.EnabledToAttack = true;
        EngineHost.Step();
        Assert.True(step() < 0); // carrying a soul: feared to the core
        Assert.Contains(unit, fx.Fears);
    }

    [Fact]
    public void SlowOnHitScalesSpeedForItsDuration()
    {
        Scene();
        var slow = Mod<SlowOnHit>(m => { m.SlowPercentage = 0.4f; m.Duration = 1; m.AOESlowOnKillBonus = new[] { 0.4f }; });
        Tower(1, 1, slow);
        var move = Unit(3, 1000, speed: 5).GetComponent<UnitMovement>();
        EngineHost.Step();
        Assert.Equal(3, move.MoveSpeed, 3);
        // A tower sharing the asset with a stronger slow leaves this one's to be undone.
        TowerAt(100, 1, 1, 0, slow, Mod<AOESlowOnKill>(m => { }));
        move.GetComponent<UnitTarget>().EnabledToAttack = false;
        EngineHost.Run(1.1f);
        Assert.Equal(5, move.MoveSpeed, 3);
    }

    [Fact]
    public void StunOnHitStopsTheUnitThenGivesImmunity()
    {
        Scene();
        var stun = Mod<StunOnHit>(m => { m.Duration = 0.5f; m.SelfStackPercent = 1; });
        Tower(1, 1.25f, stun);
        // A tower sharing the asset, with a second copy, leaves this one's duration.
        TowerAt(100, 1, 1.25f, 0, stun, stun);
        var move = Unit(3, 1000, speed: 5).GetComponent<UnitMovement>();
        EngineHost.Step();
        Assert.Equal(0.0005f, move.MoveSpeed, 5);
        Assert.Single(fx.Stuns);
        // The stun ends at 0.52 s; the hit at 0.82 s finds it immune until 1.02 s.
        EngineHost.Run(0.9f);
        Assert.Equal(5, move.MoveSpeed, 3);
        Assert.Empty(fx.Stuns);
    }

    [Fact]
    public void ChainAttackJumpsThroughTheBoltCallbackWithShrinkingDamage()
    {
        Scene();
        var chain = Mod<ChainAttack>(m => { m.TargetsCount = 2; m.DamagePassed = 0.5f; m.DistanceMax = 6; m.SelfStackPercent = 1; });
        Tower(20, 1, chain);
        // A tower sharing the asset, passing more on, leaves this one's half.
        TowerAt(100, 20, 1, 0, chain, Mod<ChainAttack>(m => m.DamagePassed = 0.5f));
        // Tower range 10 reaches all; a is nearest; from a, b (3 away = half the jump) beats c2 (1 away).
        var a = Unit(3, 100);
        var b = Unit(6, 100);
        var c2 = Unit(3, 100, z: 1);
        var c = Unit(9, 100);
        EngineHost.Step();
        Assert.Equal(80, a.HP, 3);
        EngineHost.Run(0.1f);
        Assert.Equal(90, b.HP, 3);
        Assert.Equal(95, c.HP, 3);
        Assert.Equal(100, c2.HP, 3);
    }

    [Fact]
    public void AKillRunsOnKillAndAoeOnKill()
    {
        Scene();
        int souls = 0;
        Action soul = () => souls++;
        Messenger.AddListener("add_extra_soul", soul);
        TowerAt(0, 20, 1, 2, Mod<EnergyOnKill>(m => { }), Mod<Overkill>(m => m.EnergyIncrease = 2),
            Mod<LivesUpOnKill>(m => { }), Mod<AOESlowOnKill>(m => { }));
        var a = Unit(3, 10, energy: 7);
        var b = Unit(4.5f, 100);
        EngineHost.Step();
        Messenger.RemoveListener("add_extra_soul", soul);
        // EnergyOnKill 7; Overkill 10 past the HP * 7 * 2 / 10 max HP; b: 20 from the blast, 20 from the splash.
        Assert.Equal(21, EnergyGenerator.Link.Energy, 3);
        Assert.Equal(1, souls);
        Assert.Equal(60, b.HP, 3);
        Assert.True(a == null);
    }

    [Fact]
    public void TowerAttackCritsAndSplashes()
    {
        Scene();
        TowerAt(0, 10, 1, 2, Mod<CriticalStrike>(m => { m.CritChance = 1; m.DamageMultiplier = 3; }));
        var a = Unit(3, 100);
        var b = Unit(4.5f, 100);
        var c = Unit(7, 100);
        EngineHost.Step();
        Assert.Equal(70, a.HP, 3);
        Assert.Equal(70, b.HP, 3);
        Assert.Equal(100, c.HP, 3);
    }

    [Fact]
    public void BuffStackingBlockingAndEnding()
    {
        Scene();
        var unit = Unit(3, 100);
        int ends = 0;
        Buff first = Buff.AddBuff(unit, null, typeof(SlowOnHit), 1, 2);
        first.OnEnd += () => ends++;
        Assert.NotNull(Buff.AddBuff(unit, null, typeof(SlowOnHit), 1, 2));
        Assert.Null(Buff.AddBuff(unit, null, typeof(SlowOnHit), 1, 2));
        Assert.NotNull(Buff.AddBuff(unit, null, typeof(Fear), 1, 0));
        Assert.NotNull(Buff.AddBuff(unit, null, typeof(Fear), 1, 0, BuffTag.Control, true));
        Assert.Null(Buff.AddBuff(unit, null, typeof(Fear), 1, 0));
        EngineHost.Run(1.1f);
        Assert.Equal(1, ends);
        Assert.NotNull(Buff.AddBuff(unit, null, typeof(Fear), 1, 0));
        Buff killed = Buff.AddBuff(unit, null, typeof(SlowOnHit), 5, 2);
        killed.OnEnd += () => ends++;
        UnityEngine.Object.Destroy(killed);
        EngineHost.Step();
        Assert.Equal(2, ends);
        Assert.NotNull(Buff.AddBuff(unit, null, typeof(SlowOnHit), 1, 1));
    }

    [Fact]
    public void DamageGoesThroughElementArmourImmortalityAndDeath()
    {
        Scene();
        var unit = Unit(3, 100);
        int deaths = 0;
        unit.GetComponent<UnitBase>().DieStartEvent += c => deaths++;
        unit.Armor = 50;
        unit.TakeDamage(20, DamageType.NORMAL, ElementType.Fire);
        Assert.Equal(80, unit.HP, 3);
        Buff.AddBuff(unit, null, typeof(SpawnerUnitActivator), 1, 1, BuffTag.Immortality);
        unit.TakeDamage(1000, DamageType.NORMAL, ElementType.None);
        Assert.Equal(80, unit.HP, 3);
        EngineHost.Run(1.1f);
        unit.TakeDamage(160, DamageType.NORMAL, ElementType.None);
        unit.TakeDamage(160, DamageType.NORMAL, ElementType.None);
        Assert.Equal(1, deaths);
        EngineHost.Step();
        Assert.True(unit == null);
    }
}
