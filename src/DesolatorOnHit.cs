/*
 * Builds an armour-reducing hit effect and its description text from a tower's module list.
 * CalculateEffects walks the modules once and skips its own first occurrence. It resolves each
 * Mirror entry to the module it reflects. It then adds percentage bonuses from DamageHeatUp,
 * DamageUp and further DesolatorOnHit copies into actualDPSPercentage. The total becomes a flat
 * armour value captured by the returned action, which subtracts it on hit through a buff and adds
 * it back when that buff ends.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Снижает броню врага на заданный процент на время действия бафа.
/// Модули DamageUp, DamageHeatUp и другие DesolatorOnHit усиливают снижение.
/// </summary>
[CreateAssetMenu(fileName = "DesolatorOnHit_1", menuName = "Mode/OnHitBuff/DesolatorOnHit", order = 1)]
public class DesolatorOnHit : OnHitBuffModule
{
    /// <summary>
    /// Увеличение урона в процентах
    /// </summary>
    [Tooltip("Увеличение урона в процентах")]
    public float DamagePercentage;
    /// <summary>
    /// бонус к DPS от DamageHeatUp
    /// </summary>
    [Tooltip("бонус к DPS от DamageHeatUp")]
    public float[] DamageHeatUpBonus;
    /// <summary>
    /// бонус к DPS от DamageUp
    /// </summary>
    [Tooltip("бонус к DPS от DamageUp")]
    public float[] DamageUpBonus;

    /// <summary>
    /// Per-call scratch state: each of these fields is reassigned at the start of CalculateEffects,
    /// so nothing from an earlier call leaks into the next description or total.
    /// </summary>
    StringBuilder damagePercentageDesc = new StringBuilder(string.Empty);
    string durationS = string.Empty;
    string otherDesc = string.Empty;
    string levelUpDesc = string.Empty;

    bool skipedMyself;
    int levelsToLevelUp;
    float actualDPSPercentage;
    Action<TowerBase, ITarget, float> OnKillAction;

    ModulePrototype mode;

    public override Action<TowerBase, ITarget, float> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        modRelationships = new List<MTrine<Type, Type, bool>>();

        skipedMyself = false;

        desc = new List<string>(); desc.Add("DesolatorOnHit\n");
        desc[0] += GetBasicStatsString(modules);

        damagePercentageDesc = new StringBuilder("DesolatorOnHit:" + DamagePercentage);
        durationS = "Duration:" + Duration;
        // A null string concatenates as empty in C#, so this slot becomes a blank line in the
        // description.
        otherDesc = null;
        levelUpDesc = string.Empty;
        levelsToLevelUp = 0;

        actualDPSPercentage = DamagePercentage;
        OnKillAction = OnKillModule.SumEffects(modules);
        mode = null;

        for (int i = 0; i < modules.Length; i++)
        {
            // Only the first module of exactly this type is skipped, taken as this module itself.
            // Later copies fall through and count as stacked DesolatorOnHit bonuses.
            if (!skipedMyself && modules[i].GetType() == GetType())
            {
                skipedMyself = true;
                continue;
            }

            #region setting "mode"
            mode = modules[i];

            #region Mirror Check

            if (modules[i] is Mirror)
            {
                // GetMirrorValue yields an index into modules or -1. On a hit the mirror counts as
                // the module it points to, while the description still names the Mirror through
                // modules[i].
                int value = (modules[i] as Mirror).GetMirrorValue(modules, i);
                if (value != -1)
                {
                    mode = modules[value];
                }
            }

            #endregion
            #endregion

            #region DamageHeatUp Bonus Damage

            if (mode is DamageHeatUp)
            {
                // Bonus arrays are indexed by level - 1, so a level-1 module reads entry 0 and
                // each array needs one entry per possible level.
                damagePercentageDesc.Append(":" + DamageHeatUpBonus[mode.level - 1] + "|" + modules[i].GetType());
                actualDPSPercentage += DamageHeatUpBonus[mode.level - 1];
                modRelationships.Add(new MTrine<Type, Type, bool>(mode.GetType(), typeof(DamageHeatUp), true));
            }
            #endregion

            #region DamageUp Bonus Damage
            if (mode is DamageUp)
            {
                damagePercentageDesc.Append(":" + DamageUpBonus[mode.level - 1] + "|" + modules[i].GetType());
                // Example: DamagePercentage 0.1 plus a level-2 DamageUp with DamageUpBonus[1] =
                // 0.05 gives actualDPSPercentage 0.15, which becomes an armour value of 15 below.
                actualDPSPercentage += DamageUpBonus[mode.level - 1];
                modRelationships.Add(new MTrine<Type, Type, bool>(mode.GetType(), typeof(DamageUp), true));
            }
            #endregion

            #region DesolatorOnHit Bonus Damage
            if (mode is DesolatorOnHit)
            {
                // The is check also matches subclasses. An extra copy adds only its own
                // DamagePercentage times SelfStackPercent, and its relationship is flagged false,
                // unlike the two checks above.
                damagePercentageDesc.Append(":" + (mode as DesolatorOnHit).DamagePercentage * SelfStackPercent + "|" + modules[i].GetType());
                actualDPSPercentage += (mode as DesolatorOnHit).DamagePercentage * SelfStackPercent;
                modRelationships.Add(new MTrine<Type, Type, bool>(mode.GetType(), typeof(DesolatorOnHit), false));
            }
            #endregion


            // The counter and text are passed by ref so they accumulate across every module in the
            // loop.
            LevelUp.MakeDescStringForMe(mode, ref levelsToLevelUp, ref levelUpDesc);
        }

        #region OtherStuff

        // With three level-up modules counted, the suffix reads ":x3". A single one adds no
        // suffix.
        if (levelsToLevelUp > 1)
            levelUpDesc += ":x" + levelsToLevelUp;

        #endregion

        desc[0] += damagePercentageDesc + "\n" + durationS + "\n" + levelUpDesc + "\n" + otherDesc + "\n" + GetCostString(modules);
        // Computed into a local so the closure captures a fixed value. A later call that
        // overwrites the fields leaves previously returned actions unchanged.
        float armour = 100f * actualDPSPercentage;
        return (tB, t, modifier) =>
        {

            #region Active Check
            // Buff length scales with the caller's modifier. The armour change and visual run only
            // when AddBuff returns a buff, so OnEnd restores only what was actually applied.
            Buff buff = Buff.AddBuff(t, tB, GetType(), Duration * modifier, 0);
            if (buff != null)
            {
                // A percentage of 0.15 lowers armour by 15. OnEnd adds the same value back.
                t.Armor -= armour;
                EffectsVisualManager.Link.AddDesol(t);
                buff.OnEnd += () =>
                {
                    EffectsVisualManager.Link.RemoveDesol(t);
                    t.Armor += armour;
                };
            }
            #endregion

        };

    }
}
