/*
 * Sets a tower's critical hit chance and critical damage multiplier from this module and the
 * modules installed with it, and builds a text breakdown. Mirrors are resolved first. DamageHeatUp
 * and DamageUp raise the multiplier by per-level bonuses held on this asset, and extra
 * CriticalStrike copies raise the chance multiplicatively. The checks use exact type equality, so
 * subclasses of those modules are not matched. The returned delegate assigns the two stats instead
 * of scaling them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

[CreateAssetMenu(fileName = "CriticalStrike_1", menuName = "Mode/StaticBonus/CriticalStrike", order = 6)]
public class CriticalStrike : StaticBonusModule
{
  [Tooltip("Шанс крита")]
  public float CritChance;
  [Tooltip("Мултипликатор урона")]
  public float DamageMultiplier;
  [Tooltip("Бонус от DamageHeatUp в процентах")]
  public float[] DamageHeatUpBonus;
  [Tooltip("Бонус от DamageUp в процентах")]
  public float[] DamageUpBonus;

  /// <summary>
  /// Filled in by OnValidate below, not set by hand.
  /// </summary>
  [Tooltip("Рекомендуемое увеличение стоимости для нулевой эффективности мода")]
  [ReadOnly]
  public float RecomendedAddCost;

  private StringBuilder critChanceDesc = new StringBuilder(string.Empty);
  private StringBuilder damageMultiplierDesc = new StringBuilder(string.Empty);

  /// <summary>
  /// These are instance fields, not locals, and the returned delegate reads them when it runs, so
  /// it applies whatever the latest CalculateEffects call on this asset stored.
  /// </summary>
  private float actualCritChance;
  private float actualDamageMultiplier;
  private float PercentageIncrease;

  internal override Action<TowerStats> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
  {
    modRelationships = new List<MTrine<Type, Type, bool>>();
    skipedMyself = false;
    desc = new List<string>();
    desc.Add("CriticalStrike\n");
    desc[0] += GetBasicStatsString(modules);
    critChanceDesc = new StringBuilder("CritChance:" + CritChance);
    damageMultiplierDesc = new StringBuilder("DamageMultiplier:" + DamageMultiplier);
    levelUpDesc = string.Empty;
    levelsToLevelUp = 0;
    actualCritChance = CritChance;
    actualDamageMultiplier = DamageMultiplier;
    PercentageIncrease = 1f;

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

      if (mode.GetType() == typeof(DamageHeatUp))
      {
        // N1 formats with one decimal place in the current culture; indexing with level - 1 needs
        // level 1 or higher and an array entry for that level.
        damageMultiplierDesc.Append(":" + DamageHeatUpBonus[mode.level - 1].ToString("N1") + "|" + modules[i].GetType());
        actualDamageMultiplier += DamageHeatUpBonus[mode.level - 1];
        modRelationships.Add(new MTrine<Type, Type, bool>(mode.GetType(), typeof(DamageHeatUp), true));
      }

      if (mode.GetType() == typeof(DamageUp))
      {
        damageMultiplierDesc.Append(":" + DamageUpBonus[mode.level - 1].ToString("N1") + "|" + modules[i].GetType());
        actualDamageMultiplier += DamageUpBonus[mode.level - 1];
        modRelationships.Add(new MTrine<Type, Type, bool>(mode.GetType(), typeof(DamageUp), true));
      }

      if (mode.GetType() == typeof(CriticalStrike))
      {
        // Chances combine as independent rolls, so the new chance is 1 - (1 - a)(1 -
        // c·SelfStackPercent): with a = 0.2, c = 0.2 and SelfStackPercent 0.5 this is 1 - 0.8·0.9
        // = 0.28, so diff is 0.08.
        float diff = 1- (1 - actualCritChance)*(1 - (mode as CriticalStrike).CritChance * SelfStackPercent) - actualCritChance;
        critChanceDesc.Append(":" + diff.ToString("N2") + "|" + modules[i].GetType());
        actualCritChance += diff;
        // Unlike the two damage relations above, this one is recorded with false.
        modRelationships.Add(new MTrine<Type, Type, bool>(mode.GetType(), typeof(CriticalStrike), false));
      }
      LevelUp.MakeDescStringForMe(mode, ref levelsToLevelUp, ref levelUpDesc);
    }

    if (levelsToLevelUp > 1)
    {
      levelUpDesc = levelUpDesc + ":x" + levelsToLevelUp;
    }
    desc[0] += critChanceDesc + "\n" + damageMultiplierDesc + "\n" + levelUpDesc + "\n" + otherDesc + "\n" + GetCostString(modules);
    actualDamageMultiplier *= PercentageIncrease;
    return (TowerStats ts) =>
    {
      ts.CriticalChance = actualCritChance;
      ts.CriticalMultiler = actualDamageMultiplier;
    };
  }

  /// <summary>
  /// Unity calls OnValidate in the editor when the asset loads or a field changes, which keeps the
  /// read-only field current. If a crit deals DamageMultiplier times normal damage,
  /// CritChance·(DamageMultiplier - 1) is the expected extra damage per hit: a 0.25 chance at ×2
  /// gives 0.25.
  /// </summary>
  private void OnValidate()
  {
    RecomendedAddCost = CritChance * (DamageMultiplier - 1);
  }
}
