/*
 * Builds a charge bonus for a tower from a module list. CalculateEffects passes over the first
 * module of its own type, follows any Mirror to the module it points at, and adds DamageUp,
 * DamageHeatUp and further Charge shares to the maximum extra damage. Along the way it builds a
 * description and a list of module relationships. It returns a delegate that gives a tower a buff
 * lasting Mathf.Infinity; while the buff exists, the tower gains one damage stack per attack delay
 * up to MaxStacks, and each attack removes all gained damage and restarts the charge. Results live
 * in instance fields that each CalculateEffects call resets.
 */
using MeshExtension;
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Charge_1", menuName = "Mode/BaseBonus/Charge", order = 2)]
public class Charge : BaseBonusModule
{
    [Tooltip("Максимальный урон")]
    public float MaxDamage;
    [Tooltip("Максимальное количество стаков")]
    public int MaxStacks;
    [Tooltip("Доп урон за каждый выстрел как процент от урона вышки")]
    [ReadOnly]
    public float DamagePercentBonusPerStack;
    [Tooltip("Бонус к MaxDamage от DamageUp ")]
    public float[] DamageUpBonus;
    [Tooltip("Бонус к MaxDamage от DamageHeatUp ")]
    public float[] DamageHeatUpBonus;


    /// <summary>
    /// Set once the first module of this exact type has been passed over, so only that copy counts
    /// as the owner and any later copy is treated as a stack.
    /// </summary>
    bool skipedMyself;

    string maxStacksDesc = string.Empty;
    string maxDamageDesc = string.Empty;
    string otherDesc = string.Empty;
    string levelUpDesc = string.Empty;


    /// <summary>
    /// Holds MaxDamage plus the bonuses found in the module list. The returned delegate reads this
    /// field when it runs, not a copy, so a later CalculateEffects on the same asset changes the
    /// value that later applications use.
    /// </summary>
    float actualMaxDamage;
    int levelsToLevelUp;
    ModulePrototype mode;

    internal override Action<TowerBase> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        modRelationships = new List<MTrine<Type, Type, bool>>();
        skipedMyself = false;
        desc = new List<string>();
        desc.Add("Charge\n");
        desc[0] += GetBasicStatsString(modules);

        maxStacksDesc = "MaxStacks:" + MaxStacks;
        maxDamageDesc = "MaxDamage:" + MaxDamage;

        actualMaxDamage = MaxDamage;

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

            // A Mirror stands in for the module at the index GetMirrorValue returns. On -1 the
            // Mirror itself stays as mode and matches none of the exact type checks below.
            mode = modules[i];

            if(modules[i] is Mirror)
            {
                var value = (modules[i] as Mirror).GetMirrorValue(modules, i);
                if(value != -1)
                {
                    mode = modules[value];
                }

            }

            // Bonus arrays are indexed by level - 1, so a level 1 module reads element 0. The
            // description still names modules[i]'s type, which is Mirror when a Mirror was
            // followed.
            if (mode.GetType() == typeof(DamageHeatUp))
            {
                maxDamageDesc += ":" + DamageHeatUpBonus[mode.level - 1] + "|" + modules[i].GetType();
                actualMaxDamage += DamageHeatUpBonus[mode.level - 1];
                modRelationships.Add(new MTrine<Type, Type,bool>(this.GetType(), typeof(DamageHeatUp), true));
            }

            if (mode.GetType() == typeof(Charge))
            {
                // Another Charge adds only a SelfStackPercent share of its MaxDamage. For example,
                // [Charge, DamageUp level 2, Charge] skips the first Charge, adds
                // DamageUpBonus[1], then adds the second Charge's MaxDamage * SelfStackPercent.
                maxDamageDesc += ":" + (mode as Charge).MaxDamage * SelfStackPercent + "|" + modules[i].GetType();
                actualMaxDamage += (mode as Charge).MaxDamage * SelfStackPercent;
                modRelationships.Add(new MTrine<Type, Type,bool>(this.GetType(), typeof(Charge),false));
            }

            if (mode.GetType() == typeof(DamageUp))
            {
                maxDamageDesc += ":" + DamageUpBonus[mode.level - 1] + "|" + modules[i].GetType();
                actualMaxDamage += DamageUpBonus[mode.level - 1];
                modRelationships.Add(new MTrine<Type, Type,bool>(this.GetType(), typeof(DamageUp), true));
            }

            LevelUp.MakeDescStringForMe(mode, ref levelsToLevelUp, ref levelUpDesc);
        }

        if (levelsToLevelUp > 1)
        {
            levelUpDesc += ":x" + levelsToLevelUp;
        }

        desc[0] +=
            maxStacksDesc + "\n" +
            maxDamageDesc + "\n" +
            levelUpDesc + "\n" +
            otherDesc + "\n" +
            GetCostString(modules);

        return delegate (TowerBase tB)
        {
            Buff buff = Buff.AddBuff(tB, tB, GetType(), Mathf.Infinity, 0, BuffTag.None, true, true);

            if (buff != null)
            {
                EffectsVisualManager.Link.AddCharge(tB);
                // Each stack adds an equal share of the total. With Damage 10, actualMaxDamage 0.5
                // and MaxStacks 5, bonusDamage is 1, so a full charge adds 5.
                var bonusDamage = tB.MyAttackers[0].Damage * actualMaxDamage / MaxStacks;
                float summDamage = 0;

                var count = MaxStacks;

                var delay = tB.MyAttackers[0].AttackDelay;
                var stopTime = 0f;

                // Gains at most one stack per AttackDelay, because stopTime pushes the next gain
                // forward, and count stops gains at MaxStacks. The shown value is the percent
                // filled, so count 3 of 5 gives 40.
                buff.OnFixedTimeUpdate += delegate
                {
                    if(count > 0 && stopTime < Time.time)
                    {
                        summDamage += bonusDamage;
                        tB.MyAttackers[0].Damage += bonusDamage;
                        count--;
                        EffectsVisualManager.Link.SetChargeValue(tB, 100 - 100 * ((float)count / MaxStacks));
                        stopTime = Time.time + delay;
                    }
                };

                // An attack spends the whole charge: it takes back exactly the damage recorded in
                // summDamage and restarts the count.
                tB.OnAttackTower += delegate 
                {
                    tB.MyAttackers[0].Damage -= summDamage;
                    summDamage = 0;
                    count = MaxStacks;

                    EffectsVisualManager.Link.SetChargeValue(tB, 0);
                };

                buff.OnEnd += delegate
                {
                    EffectsVisualManager.Link.RemoveCharge(tB);
                };
            }

        };
    }

    void OnValidate()
    {
        // Inspector-only value giving MaxDamage split per stack, so 0.5 over 5 stacks shows 0.1.
        DamagePercentBonusPerStack = MaxDamage / MaxStacks;
    }

}
