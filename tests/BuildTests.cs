using UnityEngine;
using Xunit;

public class BuildTests
{
    [Fact]
    public void ModuleAssetComputesThroughTheGameCode()
    {
        EngineHost.Reset();
        var damageUp = ScriptableObject.CreateInstance<DamageUp>();
        damageUp.DamageIncrease = 0.5f;
        var stats = new TowerStats { Damage = 10 };
        StaticBonusModule.SumEffects(new ModulePrototype[] { damageUp })(stats);
        Assert.Equal(15f, stats.Damage, 3);
    }
}
