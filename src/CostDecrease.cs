/*
 * Computes the fraction by which a tower's cost is cut, combining this module with any further
 * CostDecrease modules, mirrors included. It returns a delegate that applies the cut, along with a
 * text breakdown. Copies combine multiplicatively rather than by plain addition, so the total
 * stays below 1 as long as each share does.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "CostDecrease_1", menuName = "Mode/StaticBonus/CostDecrease", order = 3)]
public class CostDecrease : StaticBonusModule
{
  public float CostDecreasePercentage;

  private StringBuilder costDecreasePercentageDesc = new StringBuilder(string.Empty);

  internal override Action<TowerStats> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
  {
    modRelationships = new List<MTrine<Type, Type, bool>>();
    skipedMyself = false;
    desc = new List<string>();
    desc.Add("CostDecrease\n");
    desc[0] += GetBasicStatsString(modules);
    costDecreasePercentageDesc = new StringBuilder("CostDecreasePercentage:" + CostDecreasePercentage);
    levelUpDesc = string.Empty;
    levelsToLevelUp = 0;
    float actualCostDecreasePercentage = CostDecreasePercentage;
    mode = null;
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

      if (mode is CostDecrease)
      {
        // diff is p(1 - total), so the new total is 1 - (1 - total)(1 - p): this 0.5 plus another
        // 0.5 gives diff 0.25 and a total of 0.75.
        float diff = (mode as CostDecrease).CostDecreasePercentage - actualCostDecreasePercentage * (mode as CostDecrease).CostDecreasePercentage;
        costDecreasePercentageDesc.Append(":" + diff + "|" + modules[i].GetType());
        actualCostDecreasePercentage += diff;
      }
      LevelUp.MakeDescStringForMe(mode, ref levelsToLevelUp, ref levelUpDesc);
    }
    if (levelsToLevelUp > 1)
    {
      levelUpDesc = levelUpDesc + ":x" + levelsToLevelUp;
    }
    desc[0] += costDecreasePercentageDesc + "\n" + levelUpDesc + "\n" + otherDesc + "\n" + GetCostString(modules);
    return (TowerStats tS) =>
    {
      // The int cast drops the fraction: with a 0.75 cut, cost 100 gives 25 and cost 99 gives 24.
      tS.Cost = (int)(tS.Cost * (1 - actualCostDecreasePercentage));
    };
  }
}
