/*
 * Computes a stacking, timed damage buff gained on each attack. CalculateEffects skips the first
 * module of its own type and follows Mirror links. Further DamageHeatUp copies raise the stack
 * count, DamageUp raises the per-stack percent, and the method writes a description. The returned
 * delegate subscribes to the tower's attack event. Each attack asks for a buff, and when AddBuff
 * returns one, the delegate adds damage that the buff's end takes away.
 */
using MeshExtension;
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "DamageHeatUp_1", menuName = "Mode/BaseBonus/DamageHeatUp", order = 2)]
public class DamageHeatUp : BaseBonusModule
{
    [Tooltip("Время бафа")]
    public float Duration;
    [Tooltip("максимальное количество стаков этого бафа")]
    public int MaxStacks;
    [Tooltip("Доп урон за каждый выстрел как процент от урона вышки")]
    public float DamagePercentBonusPerBuff;
    [Tooltip("Бонус к DamagePercentBonusPerBuff от DamageUp  в процентах")]
    public float[] DamageUpBonus;

    bool skipedMyself;

    string durationDesc = string.Empty;
    string maxStacksDesc = string.Empty;
    string damagePercentBonusPerBuffDesc = string.Empty;
    string otherDesc = string.Empty;
    string levelUpDesc = string.Empty;

    float actualDamagePercentBonusPerBuff;
    int actualMaxStacks;
    int levelsToLevelUp;

    ModulePrototype mode;

    internal override Action<TowerBase> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        modRelationships = new List<MTrine<Type, Type, bool>>();
        skipedMyself = false;
        desc = new List<string>();
        desc.Add("DamageHeatUp\n");
        desc[0] += GetBasicStatsString(modules);

        durationDesc = "Duration:" + Duration;
        maxStacksDesc = "MaxStacks:" + MaxStacks;
        damagePercentBonusPerBuffDesc = "DamagePercentBonusPerBuff:" + DamagePercentBonusPerBuff;

        actualDamagePercentBonusPerBuff = DamagePercentBonusPerBuff;
        actualMaxStacks = MaxStacks;

        otherDesc = string.Empty;
        levelUpDesc = string.Empty; 

        levelsToLevelUp = 0;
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
            if (mode.GetType() == typeof(DamageHeatUp))
            {
                // Another DamageHeatUp raises the stack count by a truncated share of its
                // MaxStacks. For example, MaxStacks 5 with SelfStackPercent 0.5 adds (int)2.5 = 2.
                maxStacksDesc += ":" + (int)((mode as DamageHeatUp).MaxStacks * SelfStackPercent) + "|" + modules[i].GetType();
                actualMaxStacks += (int)((mode as DamageHeatUp).MaxStacks * SelfStackPercent);
            }

            if (mode.GetType() == typeof(DamageUp))
            {
                damagePercentBonusPerBuffDesc += ":" + DamageUpBonus[mode.level - 1] + "|" + modules[i].GetType();
                actualDamagePercentBonusPerBuff += DamageUpBonus[mode.level - 1];
                modRelationships.Add(new MTrine<Type, Type,bool>(this.GetType(), typeof(DamageUp),true));
            }

            LevelUp.MakeDescStringForMe(mode, ref levelsToLevelUp, ref levelUpDesc);
        }

        if (levelsToLevelUp > 1)
        {
            levelUpDesc += ":x" + levelsToLevelUp;
        }

        desc[0] +=
            maxStacksDesc + "\n" +
            durationDesc + "\n" +
            damagePercentBonusPerBuffDesc + "\n" +
            levelUpDesc + "\n" +
            otherDesc + "\n" +
            GetCostString(modules);

        // Copied into locals so the delegates below keep these values even if CalculateEffects
        // runs again on this asset. Duration, by contrast, is read from the field when an attack
        // happens.
        int maxStacks = actualMaxStacks;
        float damagePercentBonusPerBuff = actualDamagePercentBonusPerBuff;
        return delegate (TowerBase tB)
        {
            tB.OnAttackTower += delegate (TowerBase tB2, ITarget t2)
            {
                // A buff is requested on every attack with Duration and the computed stack count.
                // Damage is added only when AddBuff returns a buff.
                Buff buff = Buff.AddBuff(tB2, tB2, GetType(), Duration, maxStacks, BuffTag.None, false, false);
                if (buff != null)
                {
                    // The bonus comes from BaseDamage, not the current Damage. For example,
                    // BaseDamage 10 with 0.05 adds 0.5.
                    var damageBonus = tB2.BaseDamage * damagePercentBonusPerBuff;
                    tB2.MyAttackers[0].Damage += damageBonus;

                    Action<TowerBase> upDamage = delegate
                    {
                        tB2.MyAttackers[0].Damage += damageBonus;
                    };

                    // While the buff lasts, each level-up event adds damageBonus again. OnEnd
                    // unsubscribes this handler so later level-ups stop adding, then subtracts
                    // damageBonus.
                    tB2.OnLevelUpEvent += upDamage;

                    buff.OnEnd += delegate
                    {
                        tB2.OnLevelUpEvent -= upDamage;
                        tB2.MyAttackers[0].Damage -= damageBonus;
                    };
                }


            };

        };


    }

}
