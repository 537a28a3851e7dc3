/*
 * Scales a tower's damage by a fraction summed from this module and the modules installed with it,
 * and builds a text breakdown. Mirrors are resolved to the module they copy. DamageHeatUp adds a
 * per-level bonus from this asset's table, and further DamageUp copies add their value at
 * SelfStackPercent.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "DamageUp_1", menuName = "Mode/StaticBonus/DamageUp", order = 4)]
public class DamageUp : StaticBonusModule
{
  [Tooltip("Увеличение урона в процентах")]
  public float DamageIncrease;
  [Tooltip("бонус к DamageIncrease от DamageHeatUp")]
  public float[] DamageHeatUpBonus;

  /// <summary>
  /// An instance field that the returned delegate reads when it runs, so the delegate uses the
  /// value from the latest call on this asset.
  /// </summary>
  private float actualDamageIncrease;

  private StringBuilder damageIncreaseDesc = new StringBuilder(string.Empty);

  internal override Action<TowerStats> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
  {
    modRelationships = new List<MTrine<Type, Type, bool>>();
    skipedMyself = false;
    desc = new List<string>();
    desc.Add("DamageUp\n");
    desc[0] += GetBasicStatsString(modules);
    damageIncreaseDesc = new StringBuilder("DamageIncrease:" + DamageIncrease);
    levelUpDesc = string.Empty;
    levelsToLevelUp = 0;
    actualDamageIncrease = DamageIncrease;

    mode = null;

    // Example: DamageIncrease 0.3, a DamageHeatUp at level 1 with DamageHeatUpBonus[0] = 0.1, and
    // one more DamageUp of 0.3 at SelfStackPercent 0.5 give 0.3 + 0.1 + 0.15 = 0.55, so Damage 10
    // becomes 15.5.
    for (int i = 0; i < modules.Length; i++)
    {
      if (!skipedMyself && modules[i].GetType() == GetType())
      {
        skipedMyself = true;
        continue;
      }
      mode = modules[i];

      if (modules[i] is Mirror)
      {
        int val = (modules[i] as Mirror).GetMirrorValue(modules, i);
        if (val != -1) { mode = modules[val]; }
      }

      if (mode is DamageHeatUp)
      {
        // Level 1 reads index 0, so the table must cover the highest DamageHeatUp level.
        damageIncreaseDesc.Append(":" + DamageHeatUpBonus[mode.level - 1] + "|" + modules[i].GetType());
        actualDamageIncrease += DamageHeatUpBonus[mode.level - 1];
        modRelationships.Add(new MTrine<Type, Type, bool>(mode.GetType(), typeof(DamageHeatUp), true));
      }

      // The is check also matches subclasses; the first exact DamageUp was already skipped above.
      if (mode is DamageUp)
      {
        damageIncreaseDesc.Append(":" + (mode as DamageUp).DamageIncrease * SelfStackPercent + "|" + modules[i].GetType());
        actualDamageIncrease += (mode as DamageUp).DamageIncrease * SelfStackPercent;
      }

      LevelUp.MakeDescStringForMe(mode, ref levelsToLevelUp, ref levelUpDesc);
    }
    if (levelsToLevelUp > 1)
    {
      levelUpDesc = levelUpDesc + ":x" + levelsToLevelUp;
    }
    desc[0] += damageIncreaseDesc + "\n" + levelUpDesc + "\n" + otherDesc + "\n" + GetCostString(modules);
    return (TowerStats ts) =>
    {
      ts.Damage *= 1 + actualDamageIncrease;
    };
  }
}
