/*
 * Computes a stacking, timed range buff gained on each attack, built the same way as the
 * DamageHeatUp bonus. CalculateEffects lets further RangeHeatUp copies raise the stack count,
 * while RangeUp adds its full level bonus and AOEUp adds half of it to the per-stack percent. The
 * returned delegate subscribes to attacks. Each buff that AddBuff returns widens the first
 * attacker's MaxRange, and the buff's end narrows it by the same stored amount.
 */
using MeshExtension;
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "RangeHeatUp_1", menuName = "Mode/BaseBonus/RangeHeatUp", order = 5)]
public class RangeHeatUp : BaseBonusModule
{
    [Tooltip("Время бафа")]
    public float Duration;
    [Tooltip("Максимальное количество стаков этого бафа")]
    public int MaxStacks;
    [Tooltip("Доп ренджа за каждый выстрел как процент от оригинальной ренджи ")]
    public float RangePercentBonusPerBuff;
    [Tooltip("Бонус к RangePercentBonusPerBuff от RangeUp в процентах")]
    public float[] RangeUpBonus;

    bool skipedMyself;
    int levelsToLevelUp;

    string durationDesc = string.Empty;
    string levelUpDesc = string.Empty;
    string maxStacksDesc = string.Empty;
    string rangePercentBonusPerBuffDesc = string.Empty;
    string otherDesc = string.Empty;

    float actualRangePercentBonusPerBuff;
    int actualMaxStacks;
    ModulePrototype mode;

    internal override Action<TowerBase> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        modRelationships = new List<MTrine<Type, Type, bool>>();

        skipedMyself = false;
        desc = new List<string>();
        desc.Add("RangeHeatUp\n");

        desc[0] += GetBasicStatsString(modules);

        durationDesc = "Duration:" + Duration;
        maxStacksDesc = "MaxStacks:" + MaxStacks;
        levelUpDesc = string.Empty;

        levelsToLevelUp = 0;
        rangePercentBonusPerBuffDesc = "RangePercentBonusPerBuff:" + RangePercentBonusPerBuff;

        actualRangePercentBonusPerBuff = RangePercentBonusPerBuff;
        actualMaxStacks = MaxStacks;

        otherDesc = string.Empty;
        mode = null;

        for (int i = 0; i < modules.Length; i++)
        {
            if (!skipedMyself)
            {
                if (modules[i].GetType() == this.GetType())
                {
                    skipedMyself = true;
                    continue;
                }
            }

            mode = modules[i];

            if (modules[i] is Mirror)
            {
                var value = (modules[i] as Mirror).GetMirrorValue(modules, i);
                if (value != -1)
                {
                    mode = modules[value];
                }
            }

            if (mode.GetType() == typeof(RangeHeatUp))
            {
                maxStacksDesc += ":" + (int)((mode as RangeHeatUp).MaxStacks * SelfStackPercent) + "|" + modules[i].GetType();
                actualMaxStacks += (int)((mode as RangeHeatUp).MaxStacks * SelfStackPercent);
            }

            // AOEUp contributes half the RangeUp bonus for its level. If RangeUpBonus[0] is 0.2, a
            // level 1 AOEUp adds 0.1.
            if (mode.GetType() == typeof(AOEUp))
            {
                rangePercentBonusPerBuffDesc += ":" + RangeUpBonus[mode.level - 1]/2 + "|" + modules[i].GetType();
                actualRangePercentBonusPerBuff += RangeUpBonus[mode.level - 1] / 2;
                modRelationships.Add(new MTrine<Type, Type,bool>(this.GetType(), typeof(AOEUp), true));
            }

            if (mode.GetType() == typeof(RangeUp))
            {
                rangePercentBonusPerBuffDesc += ":" + RangeUpBonus[mode.level - 1] + "|" + modules[i].GetType();
                actualRangePercentBonusPerBuff += RangeUpBonus[mode.level - 1];
                modRelationships.Add(new MTrine<Type, Type,bool>(this.GetType(), typeof(RangeUp),true));
            }

            LevelUp.MakeDescStringForMe(mode, ref levelsToLevelUp, ref levelUpDesc);
        }

        if (levelsToLevelUp > 1)
        {
            levelUpDesc += ":x" + levelsToLevelUp;
        }

        desc[0] +=
            durationDesc + "\n" +
            maxStacksDesc + "\n" +
            rangePercentBonusPerBuffDesc + "\n" +
            levelUpDesc + "\n" +
            otherDesc + "\n" +
            GetCostString(modules);



        // Copied into locals so the delegates keep these values even if CalculateEffects runs
        // again on this asset.
        int maxStacks = actualMaxStacks;
        float rangePercentBonusPerBuff = actualRangePercentBonusPerBuff;
        return delegate (TowerBase tB)
        {
            tB.OnAttackTower += delegate (TowerBase tB2, ITarget t2)
            {
                Buff buff = Buff.AddBuff(tB2, tB2, GetType(), Duration, maxStacks, BuffTag.None, false, false);
                if (buff != null)
                {
                    // The bonus is a share of the current MaxRange, which already includes active
                    // stacks, so stacks compound. MaxRange 10 at 0.1 gains 1 to reach 11, then the
                    // next stack gains 1.1.
                    var rangeBonus = tB2.MyAttackers[0].MaxRange * rangePercentBonusPerBuff;
                    tB2.MyAttackers[0].MaxRange += rangeBonus;

                    Action<TowerBase> upRange = delegate
                    {
                        tB2.MyAttackers[0].MaxRange += rangeBonus;
                    };

                    tB2.OnLevelUpEvent += upRange;

                    // Each buff subtracts its own stored rangeBonus, so range is taken back in the
                    // amounts it was added, whatever order the buffs end in.
                    buff.OnEnd += delegate
                    {
                        tB2.MyAttackers[0].MaxRange -= rangeBonus;
                        tB2.OnLevelUpEvent -= upRange;
                    };
                }

            };

        };
    }

}
