/*
 * Scales a tower's attack range by a fraction summed from this module and the modules installed
 * with it, and builds a text breakdown. Mirrors are resolved first. AOEUp adds a per-level bonus
 * from this asset's AOEUpBonus, further RangeUp copies add their share at SelfStackPercent, and
 * RangeHeatUp adds a per-level bonus taken from its own RangeUpBonus table. Matching uses exact
 * type equality.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "RangeUp_1", menuName = "Mode/StaticBonus/RangeUp", order = 5)]
public class RangeUp : StaticBonusModule
{
  [Tooltip("Увеличение радиуса атаки в процентах")]
  public float RangeIncrease;
  [Tooltip("бонус к RangeIncrease от AOEUp в процентах")]
  public float[] AOEUpBonus;

  /// <summary>
  /// The returned delegate reads this field when it runs, so it applies the value from the latest
  /// call on this asset.
  /// </summary>
  private float actualRangeIncrease;

  private string rangeIncreaseDesc = string.Empty;

  internal override System.Action<TowerStats> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
  {
    modRelationships = new List<MTrine<Type, Type, bool>>();
    skipedMyself = false;
    desc = new List<string>();
    desc.Add("RangeUp\n");
    desc[0] += GetBasicStatsString(modules);
    rangeIncreaseDesc = "RangeIncrease:" + RangeIncrease;

    actualRangeIncrease = RangeIncrease;
    levelUpDesc = string.Empty;
    levelsToLevelUp = 0;

    // Example: RangeIncrease 0.2 plus an AOEUp at level 1 with AOEUpBonus[0] = 0.1 gives 0.3, so
    // Range 5 becomes 6.5.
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


      if (mode.GetType() == typeof(AOEUp))
      {
          rangeIncreaseDesc += ":" + AOEUpBonus[mode.level - 1] + "|" + modules[i].GetType();
          actualRangeIncrease += AOEUpBonus[mode.level - 1];
          // This relation records this module's own type as its first element, not the matched
          // module's type.
          modRelationships.Add(new MTrine<Type, Type, bool>(GetType(), typeof(AOEUp), true));
      }
      if (mode.GetType() == typeof(RangeUp))
      {
        rangeIncreaseDesc += ":" + (mode as RangeUp).RangeIncrease * SelfStackPercent + "|" + modules[i].GetType();
        actualRangeIncrease += (mode as RangeUp).RangeIncrease * SelfStackPercent;
      }
      if (mode.GetType() == typeof(RangeHeatUp))
      {
        // The bonus table here belongs to the RangeHeatUp asset, so that asset's RangeUpBonus must
        // cover its own level.
        rangeIncreaseDesc += ":" + (mode as RangeHeatUp).RangeUpBonus[mode.level - 1] + "|" + modules[i].GetType();
        actualRangeIncrease += (mode as RangeHeatUp).RangeUpBonus[mode.level - 1];
        modRelationships.Add(new MTrine<Type, Type, bool>(GetType(), typeof(RangeHeatUp), true));
      }
      LevelUp.MakeDescStringForMe(mode, ref levelsToLevelUp, ref levelUpDesc);
    }
    // The count suffix is added only when more than one level-up was found.
    if (levelsToLevelUp > 1)
    {
      levelUpDesc = levelUpDesc + ":x" + levelsToLevelUp;
    }
    desc[0] += rangeIncreaseDesc + "\n" + levelUpDesc + "\n" + otherDesc + "\n" + GetCostString(modules);
    return (TowerStats ts) =>
    {
      ts.Range *= 1 + actualRangeIncrease;
    };
  }
}
