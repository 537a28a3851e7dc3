/*
 * Computes the attack speed multiplier for a tower from this module and the other modules
 * installed with it. It also builds a text breakdown of where each part of the total came from.
 * CalculateEffects walks the module array once and resolves each Mirror to the module it copies.
 * It adds per-level bonuses for AttackSpeedHeatUp and a reduced share for each extra AttackSpeedUp
 * copy. It returns a delegate that applies the summed fraction later.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "AttackSpeedUp_1", menuName = "Mode/StaticBonus/AttackSpeedUp", order = 2)]
public class AttackSpeedUp : StaticBonusModule
{
  [Tooltip("Увеличение скорости атаки в процентах")]
  public float AttackSpeedIncrease;
  [Tooltip("бонус к AttackSpeedIncrease от AttackSpeedHeatUp в процентах")]
  public float[] AttackSpeedHeatUpBonus;

  private StringBuilder attackSpeedIncreaseDesc = new StringBuilder(string.Empty);

  /// <summary>
  /// Example: AttackSpeedIncrease 0.2, an AttackSpeedHeatUp at level 2 with
  /// AttackSpeedHeatUpBonus[1] = 0.1, and a second AttackSpeedUp of 0.2 with SelfStackPercent 0.5
  /// give 0.2 + 0.1 + 0.1 = 0.4, so AtkSpeed 1.5 becomes 2.1.
  /// </summary>
  internal override Action<TowerStats> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
  {
    modRelationships = new List<MTrine<Type, Type, bool>>();
    skipedMyself = false;
    desc = new List<string>();
    desc.Add("AttackSpeedUp\n");
    desc[0] += GetBasicStatsString(modules);
    attackSpeedIncreaseDesc = new StringBuilder("AttackSpeedIncrease:" + AttackSpeedIncrease);
    levelUpDesc = string.Empty;
    levelsToLevelUp = 0;
    float actualAtkSpeedIncrease = AttackSpeedIncrease;
    mode = null;
    for (int i = 0; i < modules.Length; i++)
    {
      // Only the first module of exactly this type is passed over, so this module's own value is
      // not counted twice, while later copies stack at SelfStackPercent.
      if (!skipedMyself && modules[i].GetType() == GetType())
      {
        skipedMyself = true;
        continue;
      }
      mode = modules[i];

      // GetMirrorValue returns an index into modules or -1; on -1 the Mirror itself stays in mode.
      if (modules[i] is Mirror)
      {
        int val = (modules[i] as Mirror).GetMirrorValue(modules, i);
        if (val != -1) { mode = modules[val]; }
      }

      if (mode is AttackSpeedHeatUp)
      {
        // Level 1 reads index 0, so the bonus array needs an entry for every level used; the text
        // shows modules[i]'s type, which is Mirror when mirrored.
        attackSpeedIncreaseDesc.Append(":" + AttackSpeedHeatUpBonus[mode.level - 1] + "|" + modules[i].GetType());
        actualAtkSpeedIncrease += AttackSpeedHeatUpBonus[mode.level - 1];
        modRelationships.Add(new MTrine<Type, Type, bool>(mode.GetType(), typeof(AttackSpeedHeatUp), true));
      }

      if (mode is AttackSpeedUp)
      {
        attackSpeedIncreaseDesc.Append(":" + (mode as AttackSpeedUp).AttackSpeedIncrease * SelfStackPercent + "|" + modules[i].GetType());
        actualAtkSpeedIncrease += (mode as AttackSpeedUp).AttackSpeedIncrease * SelfStackPercent;
      }
      LevelUp.MakeDescStringForMe(mode, ref levelsToLevelUp, ref levelUpDesc);
    }
    if (levelsToLevelUp > 1)
    {
      levelUpDesc = levelUpDesc + ":x" + levelsToLevelUp;
    }
    desc[0] += attackSpeedIncreaseDesc + "\n" + levelUpDesc + "\n" + otherDesc + "\n" + GetCostString(modules);
    return (TowerStats ts) =>
    {
      // The total is a local captured by the lambda, so each delegate keeps the value from its own
      // call.
      ts.AtkSpeed *= 1 + actualAtkSpeedIncrease;
    };
  }
}
