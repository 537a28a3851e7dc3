/*
 * Base asset for tower modules. It holds a module's level, cost and percent bonuses. It also
 * provides static helpers that apply the bonuses of a tower's whole module array to TowerStats.
 * Subclasses use the separator constants and the two string builders to compose their
 * descriptions. Mirror slots are resolved to the module they copy through GetMirrorValue, where -1
 * means no target. GetCostString and ApplyCostChange resolve them, but ApplyDefaultBonus and
 * GetBasicStatsString use the Mirror's own fields.
 */
using System;
using UnityEngine;

public abstract class ModulePrototype : ScriptableObject
{
    [Tooltip("Уровень мода")]
    public int level;
    [Tooltip("Стоимость улучшения мода в золоте")]
    public int levelUpCost;
    [Tooltip("Добавочная стоимость вышки в процентах при использовании этого мода")]
    public float AddOnCost;
    [Tooltip("Бонус к урону вышки от этого модуля в процентах")]
    public float TowerDamageBonus;
    [Tooltip("Бонус к радиусу вышки от этого модуля в процентах")]
    public float TowerRangeBonus;
    [Tooltip("Бонус к скорости атаки вышки от этого модуля в процентах")]
    public float TowerAtkSpeedBonus;
    [Tooltip("Бонус к сплешу вышки от этого модуля в процентах")]
    public float TowerAOEBonus;
    [Tooltip("Процент стака с самим собой")]
    public float SelfStackPercent;

    /// <summary>
    /// Tokens that join description fragments: a key or value separator, a source-module marker and
    /// a line break.
    /// </summary>
    public const string STATS = "stats";
    public const string SEP = ":";
    public const string MOD = "|";
    public const string NL = "\n";

    /// <summary>
    /// All non-null modules' bonuses are summed first and applied once, so they stack additively
    /// and not multiplicatively. For example, damage bonuses of 0.1 and 0.2 multiply Damage by 1.3,
    /// not by 1.1 × 1.2.
    /// </summary>
    public static void ApplyDefaultBonus(ModulePrototype[] modules, TowerStats ts)
    {
        float dmgBonus = 0, rangeBonus = 0, atkSpeedBonus = 0, aoeBonus = 0;
        foreach (ModulePrototype mode in modules)
        {
            if (mode == null)
            {
                continue;
            }
            dmgBonus += mode.TowerDamageBonus;
            rangeBonus += mode.TowerRangeBonus;
            atkSpeedBonus += mode.TowerAtkSpeedBonus;
            aoeBonus += mode.TowerAOEBonus;
        }
        ts.Damage *= (1 + dmgBonus);
        ts.Range *= (1 + rangeBonus);
        ts.AtkSpeed *= (1 + atkSpeedBonus);
        ts.AOE *= (1 + aoeBonus);
    }
	
	public string SpriteName
    {
        get
        {
            // The runtime class name, so every module of one type shares a sprite name.
            return this.GetType().Name;
        }
    }
    /// <summary>
    /// Sums bonuses only over modules of exactly this module's type. If all four sums are equal, it
    /// returns one "stats:" line, or an empty string when they are all zero. For example, two
    /// copies each with 0.1 on every stat give "stats:0.2\n". Otherwise it lists each non-zero sum
    /// on its own line.
    /// </summary>
    public string GetBasicStatsString(ModulePrototype[] mods)
    {
        string desc = string.Empty;
        float dmgBonus = 0, rangeBonus = 0, atkSpeedBonus = 0, aoeBonus = 0;
        foreach (ModulePrototype mode in mods)
        {
            if (mode != null && mode.GetType() == this.GetType())
            {
                dmgBonus += mode.TowerDamageBonus;
                rangeBonus += mode.TowerRangeBonus;
                atkSpeedBonus += mode.TowerAtkSpeedBonus;
                aoeBonus += mode.TowerAOEBonus;
            }
        }
        if (dmgBonus == rangeBonus && rangeBonus == atkSpeedBonus && atkSpeedBonus == aoeBonus)
        {
            if (dmgBonus == 0)
            {
                return string.Empty;
            }
            return STATS + SEP + dmgBonus + NL;
        }
        if (dmgBonus != 0) desc += "TowerDamageBonus:" + dmgBonus + NL;
        if (rangeBonus != 0) desc += "TowerRangeBonus:" + rangeBonus + NL;
        if (atkSpeedBonus != 0) desc += "TowerAtkSpeedBonus:" + atkSpeedBonus + NL;
        if (aoeBonus != 0) desc += "TowerAOEBonus:" + aoeBonus + NL;
        return desc;
    }
    /// <summary>
    /// Sums AddOnCost over slots of this module's type, counting Mirror slots that copy such a
    /// module. It returns an empty string when the total is 0.
    /// </summary>
    public string GetCostString(ModulePrototype[] modules)
    {
        float sumWithCost = 0;
        for (int i = 0; i < modules.Length; i++)
        {
            ModulePrototype mode = modules[i];
            if (modules[i] is Mirror)
            {
                int mirrorVal = (modules[i] as Mirror).GetMirrorValue(modules, i);
                if (mirrorVal != -1)
                {
                    mode = modules[mirrorVal];
                }
            }
            if (mode != null && mode.GetType() == this.GetType())
            {
                sumWithCost += mode.AddOnCost;
            }
        }
        return (sumWithCost != 0) ? "AddOnCost" + SEP + sumWithCost : string.Empty;
    }

    /// <summary>
    /// Only the first (level + 1) / 2 slots count: one slot at levels 1 and 2, and two slots at
    /// levels 3 and 4. The total percent is applied to BaseCost and truncated. For example,
    /// BaseCost 150 and addOn 0.35 add 52.
    /// </summary>
    public static void ApplyCostChange(ModulePrototype[] myModes, int level, TowerStats ts)
    {
        float addOn = 0;
        for (int i = 0; i < (level + 1) / 2 && i < myModes.Length; i++)
        {
            if (myModes[i] == null) continue;
            // This is an exact type check, so subclasses of Mirror take the else branch. A Mirror
            // with no target (-1) adds 0.
            if (myModes[i].GetType() == typeof(Mirror))
            {
                int mirrorVal = (myModes[i] as Mirror).GetMirrorValue(myModes, i);
                addOn += (mirrorVal == -1) ? 0 : myModes[mirrorVal].AddOnCost;
            }
            else
            {
                addOn += myModes[i].AddOnCost;
            }
        }
        ts.Cost += (int)(ts.BaseCost * addOn);
    }
}
