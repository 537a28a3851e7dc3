/*
 * Builds an on-hit effect that deals extra damage in proportion to the target's health and to the
 * hit's base damage. CalculateEffects scans the modules, resolving Mirror entries, and adds
 * DamageUp bonuses to the percentage. It switches to maximum-health scaling when another
 * PercentDamage is present, and takes the first EnergyOnHit effect to chain after the damage. The
 * returned action, also kept in result, deals the damage behind a buff check. It then passes the
 * amount dealt on to the chained effect.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Процент от Хп каторый нанесется доп уроном за каждую единицу базового урона
/// Данный мод будет доп проверять мод DamageUp
/// </summary>
[CreateAssetMenu(fileName = "PercentDamage_1", menuName = "Mode/OnHit/PercentDamage", order = 2)]
public class PercentDamage : OnHitModule
{
    /// <summary>
    /// Процент от Хп каторый нанесется доп уроном за каждую единицу базового урона
    /// </summary>
    [Tooltip("Процент от Хп каторый нанесется доп уроном за каждую единицу базового урона")]
    public float BasePercent;
    /// <summary>
    /// Бонус к BasePercent от DamageUp в процентах
    /// </summary>
    [Tooltip("Бонус к BasePercent от DamageUp в процентах")]
    public float[] DamageUpBonus;
    /// <summary>
    /// модификатор эффекта EnergyOnHit
    /// </summary>
    [Tooltip("модификатор эффекта EnergyOnHit")]
    public float EnergyOnHitModifier;

    StringBuilder basePercentDesc = new StringBuilder();
    float actualPercent;
    bool FromMaxHp;
    Action<TowerBase, ITarget, float, float> EnAction;
    int duplicates;
    Action<TowerBase, ITarget, float, float> result;
    List<MTrine<Type, Type, bool>> energyOnHitRelationships = new List<MTrine<Type, Type, bool>>();
    internal override Action<TowerBase, ITarget, float, float> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        // Reset before scanning so the first exact PercentDamage in the list is skipped as this
        // module itself, and later copies count as duplicates.
        skipedMyself = false;

        desc = new List<string>(); desc.Add("PercentDamage\n");
        desc[0] += GetBasicStatsString(modules);

        basePercentDesc = new StringBuilder("BasePercent:" + BasePercent);
        otherDesc = new StringBuilder();
        levelUpDesc = string.Empty;
        levelsToLevelUp = 0;

        modRelationships = new List<MTrine<Type, Type, bool>>();
        energyOnHitRelationships.Clear();

        actualPercent = BasePercent;
        FromMaxHp = false;
        EnAction = null;
        duplicates = 0;
        #region Result Action
        result = null;
        #endregion
        mode = null;

        for (int i = 0; i < modules.Length; i++)
        {
            if (!skipedMyself && modules[i].GetType() == GetType())
            {
                skipedMyself = true;
                continue;
            }

            mode = modules[i];

            #region Mirror Check

            if (modules[i] is Mirror)
            {
                int value = (modules[i] as Mirror).GetMirrorValue(modules, i);
                if (value != -1)
                {
                    mode = modules[value];
                }
            }

            #endregion

            #region DamageUp Bonus Damage

            // Exact type match, so only DamageUp itself adds a bonus. A level-2 DamageUp reads
            // DamageUpBonus[1].
            if (mode.GetType() == typeof(DamageUp))
            {
                basePercentDesc.Append(":" + DamageUpBonus[mode.level - 1] + "|" + modules[i].GetType());
                actualPercent += DamageUpBonus[mode.level - 1];
                modRelationships.Add(new MTrine<Type, Type, bool>(GetType(), typeof(DamageUp), true));
            }
            #endregion

            #region FromMaxHP Effect
            // Only the first extra PercentDamage switches to max-health scaling and is flagged
            // true. Further copies are recorded as false and change nothing else.
            if (mode.GetType() == typeof(PercentDamage))
            {
                if (duplicates < 1)
                {
                    otherDesc.Append((otherDesc.Length != 0 ? "\n" : string.Empty) + "|PercentDamage|PercentDamage");
                    FromMaxHp = true;
                    modRelationships.Add(new MTrine<Type, Type, bool>(mode.GetType(), typeof(PercentDamage), true));
                }
                else
                    modRelationships.Add(new MTrine<Type, Type, bool>(mode.GetType(), typeof(PercentDamage), false));
                duplicates++;
            }
            #endregion

            #region EnergyOnHit Sum Effects
            if (mode.GetType() == typeof(EnergyOnHit))
            {
                // Only the first EnergyOnHit found is built. Its description is dropped, and its
                // relationships replace energyOnHitRelationships through the out parameter.
                if (EnAction == null)
                {
                    otherDesc.Append((otherDesc.Length != 0 ? "\n" : string.Empty) + "|PercentDamage|EnergyOnHit");
                    EnAction = (mode as EnergyOnHit).CalculateEffects(modules, out List<string> energyOnHitDesc, out energyOnHitRelationships);
                }
            }
            #endregion

            LevelUp.MakeDescStringForMe(mode, ref levelsToLevelUp, ref levelUpDesc);
        }

        #region OtherStuff

        if(levelsToLevelUp > 1)
            levelUpDesc += ":x" + levelsToLevelUp;

        #endregion

        desc[0] += basePercentDesc + "\n" + levelUpDesc + "\n" + otherDesc + "\n" + GetCostString(modules);
        // These locals snapshot the computed state. The returned closure is then unaffected when
        // CalculateEffects runs again and overwrites the fields.
        float percent = actualPercent;
        bool fromMaxHp = FromMaxHp;
        Action<TowerBase, ITarget, float, float> enAction = EnAction;
        result = ((TowerBase tB, ITarget t, float dmg, float modifier) =>
        {
            #region Active Check

            // The damage runs only when AddBuff returns a buff. The buff is requested with a
            // duration of float.MaxValue.
            Buff buff = Buff.AddBuff(t, tB, GetType(), float.MaxValue, 1);
            if (buff != null)
            {
                float actualDmg = 0;
                if (fromMaxHp)
                {
                    // Example: MaxHP 1000, percent 0.002, damage 10, modifier 1 gives 20 damage.
                    // Based on current HP instead, the amount shrinks as the target is worn down.
                    actualDmg = t.MaxHP * percent * dmg * modifier;
                }
                else
                {
                    // Example: HP 400 of MaxHP 1000, percent 0.002, damage 10 and modifier 1 give
                    // 8 damage.
                    actualDmg = t.HP * percent * dmg * modifier;
                }

                (t as UnitTarget).TakeDamage(actualDmg, DamageType.NORMAL, tB.MyElement);

                // The chained EnergyOnHit receives the damage just dealt and this module's
                // EnergyOnHitModifier in place of the hit modifier. With no EnergyOnHit present,
                // the call is skipped.
                enAction?.Invoke(tB, t, actualDmg, EnergyOnHitModifier);
            }

            #endregion
        });
        return result;
    }
}
