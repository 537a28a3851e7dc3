/*
 * Builds an on-hit slow whose strength and length grow with related modules. CalculateEffects
 * resolves Mirror entries while scanning. It adds AOESlowOnKill bonuses, read by level, to the
 * slow fraction, and adds further SlowOnHit durations scaled by SelfStackPercent. It assembles the
 * description in the order duration, slow, level-up, other, cost. The returned action multiplies
 * the target's move speed when the buff starts and divides it back when the buff ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Замедляет Врага на заданное количество процентов
/// </summary>
[CreateAssetMenu(fileName = "SlowOnHit_1", menuName = "Mode/OnHitBuff/SlowOnHit", order = 2)]
public class SlowOnHit : OnHitBuffModule
{
    /// <summary>
    /// Процент замедления
    /// </summary>
    [Tooltip("Процент замедления")]
    public float SlowPercentage;

    /// <summary>
    /// Бонус к замедлению от AOESlowOnKill в процентах
    /// </summary>
    [Tooltip("Бонус к замедлению от AOESlowOnKill в процентах")]
    public float[] AOESlowOnKillBonus;

    bool skipedMyself;
    float actualSlow;
    float actualDuration;

    int levelsToLevelUp;

    ModulePrototype mode;

    string durationDesc = string.Empty;
    string slowPercentageDesc = string.Empty;
    /// <summary>
    /// Nothing in this class reassigns otherDesc, so its slot in the description stays empty.
    /// </summary>
    string otherDesc = string.Empty;
    string levelUpDesc = string.Empty;

    public override Action<TowerBase, ITarget, float> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        modRelationships = new List<MTrine<Type, Type, bool>>();

        // Reset each call so that only the first exact SlowOnHit, taken as this module, is
        // skipped.
        skipedMyself = false;

        desc = new List<string>(); desc.Add("SlowOnHit\n");
        desc[0] += GetBasicStatsString(modules);

        durationDesc = "Duration:" + Duration;
        slowPercentageDesc = "SlowPercentage:" + SlowPercentage;

        actualSlow = SlowPercentage;
        actualDuration = Duration;
        levelUpDesc = string.Empty;
        levelsToLevelUp = 0;
        mode = null;

        for (int i = 0; i < modules.Length; i++)
        {
            #region setting "mode"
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
            #endregion

            #region AOESlowOnKill Bonus Porcent Mods
            if (mode.GetType() == typeof(AOESlowOnKill))
            {
                // Example: SlowPercentage 0.2 plus a level-1 AOESlowOnKill whose
                // AOESlowOnKillBonus[0] is 0.1 gives actualSlow 0.3.
                slowPercentageDesc += ":" + AOESlowOnKillBonus[mode.level - 1] + "|" + modules[i].GetType();
                actualSlow += AOESlowOnKillBonus[mode.level - 1];
                modRelationships.Add(new MTrine<Type, Type, bool>(mode.GetType(), typeof(AOESlowOnKill), true));
            }

            #endregion

            #region SlowOnHit Bonus Duration Bonus

            // Extra SlowOnHit copies lengthen the slow but leave its strength unchanged. Only
            // AOESlowOnKill raises the fraction.
            if (mode.GetType() == typeof(SlowOnHit))
            {
                durationDesc += ":" + (mode as SlowOnHit).Duration * SelfStackPercent + "|" + modules[i].GetType();
                actualDuration += (mode as SlowOnHit).Duration * SelfStackPercent;
            }

            #endregion

            LevelUp.MakeDescStringForMe(mode, ref levelsToLevelUp, ref levelUpDesc);

        }
        #region OtherStuff

        if (levelsToLevelUp > 1)
            levelUpDesc += ":x" + levelsToLevelUp;

        #endregion

        desc[0] += durationDesc + "\n" + slowPercentageDesc + "\n" + levelUpDesc + "\n" + otherDesc + "\n" + GetCostString(modules);
        // Both values are copied to locals so the returned closure keeps them if the fields are
        // recomputed by a later call.
        float slow = actualSlow, duration = actualDuration;
        return (tB, t, modifier) =>
        {
            // Buff length scales with the caller's modifier. The speed change runs only when
            // AddBuff returns a buff, so that same buff's OnEnd reverts exactly what was applied.
            Buff mBuff = Buff.AddBuff(t, tB, GetType(), duration * modifier, 1);
            if (mBuff != null)
            {
                // Speed is scaled by 1 - slow. Example: 0.3 leaves 70% speed. The division in
                // OnEnd undoes it, which requires slow to stay below 1.
                mBuff.MyMovement.MoveSpeed *= (1 - slow);
                mBuff.OnEnd += () =>
                {
                    mBuff.MyMovement.MoveSpeed /= (1 - slow);
                };
            }
        };
    }
}
