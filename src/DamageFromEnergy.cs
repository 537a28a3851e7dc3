/*
 * Computes a damage bonus that a tower holds only while the shared energy pool can pay for a shot.
 * CalculateEffects walks the module list like the other bonus modules, summing DamageHeatUp,
 * DamageUp and further DamageFromEnergy shares into the percentage. It returns a delegate that
 * adds a buff lasting Mathf.Infinity and hooks the tower's update and attack events. Updates add
 * or remove the bonus as energy becomes affordable or not, and attacks made with the bonus spend
 * energy. The buff's end unhooks both handlers.
 */
using MeshExtension;
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "DamageFromEnergy_1", menuName = "Mode/BaseBonusModule/DamageFromEnergy", order = 1)]
public class DamageFromEnergy : BaseBonusModule
{
    [Tooltip("Увеличение урона в процентах")]
    public float DamageFromEnergyPercentage;
    [Tooltip("стоимость одного урона за энергию")]
    public float DamageCost;
    [Tooltip("бонус к DPS от DamageHeatUp")]
    public float[] DamageHeatUpBonus;
    [Tooltip("бонус к DPS от DamageUp")]
    public float[] DamageUpBonus;


    bool skipedMyself;

    string damagePercentageDesc = string.Empty;
    string costDamageDesc = string.Empty;
    string otherDesc = string.Empty;
    string levelUpDesc = string.Empty;

    float actualDPSPercentage;
    float costDamage;
    int levelsToLevelUp;
    System.Action<TowerBase, ITarget, float> OnKillAction;

    ModulePrototype mode;

    internal override Action<TowerBase> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        modRelationships = new List<MTrine<Type, Type, bool>>();
        skipedMyself = false;
        desc = new List<string>();
        desc.Add("DamageFromEnergy\n");
        desc[0] += GetBasicStatsString(modules);

        damagePercentageDesc = "DamageFromEnergyPercentage:" + DamageFromEnergyPercentage;
        costDamageDesc = "DamageCost:" + DamageCost;

        // Null concatenates as an empty string, so this line of the final description comes out
        // blank.
        otherDesc = null;
        levelUpDesc = string.Empty;

        levelsToLevelUp = 0;

        actualDPSPercentage = DamageFromEnergyPercentage;
        costDamage = DamageCost;

        OnKillAction =  OnKillModule.SumEffects(modules);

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

            // Unlike the exact type checks in Charge, is also matches subclasses. The relationship
            // stores mode's own type as its first element, not this module's type.
            if (mode is DamageHeatUp)
            {
                damagePercentageDesc += ":" + DamageHeatUpBonus[mode.level - 1] + "|" + modules[i].GetType();
                actualDPSPercentage += DamageHeatUpBonus[mode.level - 1];
                modRelationships.Add(new MTrine<Type, Type, bool>(mode.GetType(), typeof(DamageHeatUp), true));
            }

            if (mode is DamageUp)
            {
                damagePercentageDesc += ":" + DamageUpBonus[mode.level - 1] + "|" + modules[i].GetType();
                actualDPSPercentage += DamageUpBonus[mode.level - 1];
                modRelationships.Add(new MTrine<Type, Type, bool>(mode.GetType(), typeof(DamageUp), true));
            }

            if (mode is DamageFromEnergy)
            {
                damagePercentageDesc += ":" + (mode as DamageFromEnergy).DamageFromEnergyPercentage * SelfStackPercent + "|" + modules[i].GetType();
                actualDPSPercentage += (mode as DamageFromEnergy).DamageFromEnergyPercentage * SelfStackPercent;
                modRelationships.Add(new MTrine<Type, Type, bool>(mode.GetType(), typeof(DamageFromEnergy), false));
            }

            LevelUp.MakeDescStringForMe(mode, ref levelsToLevelUp, ref levelUpDesc);
        }

        if (levelsToLevelUp > 1)
        {
            levelUpDesc += ":x" + levelsToLevelUp;
        }

        desc[0] +=
            damagePercentageDesc + "\n" +
            costDamageDesc + "\n" +
            levelUpDesc + "\n" +
            otherDesc + "\n" +
            GetCostString(modules);

        return delegate(TowerBase tB)
        {
            Buff buff = Buff.AddBuff(tB, tB, GetType(), Mathf.Infinity, 0, BuffTag.None, true, true);

            if (buff != null)
            {
                // costs and damageBonus are fixed when the delegate runs. With Damage 20,
                // actualDPSPercentage 0.5 and costDamage 0.2, the bonus is 10 and each shot costs
                // 2. A cost below 1 is raised to 1.
                var costs = tB.MyAttackers[0].Damage * actualDPSPercentage * costDamage;

                bool isTake = false;

                var damageBonus = tB.MyAttackers[0].Damage * actualDPSPercentage;

                if (costs < 1)
                    costs = 1;

                // Runs on each tower update and keeps isTake in step with whether the pool can
                // afford one shot. It adds the bonus when a shot becomes affordable and removes it
                // when it no longer is, so the bonus is never added twice.
                Action<TowerBase> up = delegate
                {
                    if (EnergyGenerator.Link.CanBuy(costs) && !isTake)
                    {
                        tB.MyAttackers[0].Damage += damageBonus;
                        isTake = true;
                    }
                    else if (!EnergyGenerator.Link.CanBuy(costs) && isTake)
                    {
                        tB.MyAttackers[0].Damage -= damageBonus;
                        isTake = false;
                    }
                };

                // Takes energy only for a shot made while the bonus was applied. The int cast
                // truncates, so a cost of 2.7 is reported to AddEnergy as -2 while SpendEnergy
                // gets 2.7. Removing the bonus and then calling up puts it back at once only if
                // the pool can still pay for another shot.
                Action<TowerBase, ITarget> attack = delegate
                {
                    if (EnergyGenerator.Link.CanBuy(costs) && isTake)
                    {
                        EnergyGenerator.Link.SpendEnergy(costs);
                        tB.AddEnergy?.Invoke(-1 * (int)costs);
                        tB.MyAttackers[0].Damage -= damageBonus;
                        isTake = false;
                        up(tB);
                    }
                };

                // Applies the bonus right away, so the first shot does not wait for an update
                // tick.
                if (EnergyGenerator.Link.CanBuy(costs))
                {
                    tB.MyAttackers[0].Damage += damageBonus;
                    isTake = true;
                }

                tB.OnUpdateTower += up;
                tB.OnAttackTower += attack;

                // Unsubscribes both handlers and takes back a bonus still applied.
                buff.OnEnd += delegate
                {
                    tB.OnUpdateTower -= up;
                    tB.OnAttackTower -= attack;
                    if (isTake)
                        tB.MyAttackers[0].Damage -= damageBonus;
                    isTake = false;
                };
            }

        };
    }
}
