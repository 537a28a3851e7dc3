/*
 * Builds an on-hit stun that nearly halts a target for a time set by its own Duration plus related
 * bonuses. CalculateEffects scans the modules and resolves Mirror entries. It lengthens the stun
 * by AOEStunOnKill bonuses read by level and by further StunOnHit copies scaled by
 * SelfStackPercent. The returned action adds a Control-tagged buff and scales movement speed by a
 * tiny factor, with a visual. When the buff ends, it restores both and adds a follow-up buff of
 * the same type.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Оглушить Врага на заданное количество процентов
/// </summary>
[CreateAssetMenuAttribute(fileName = "StunOnHit_1", menuName = "Mode/OnHitBuff/StunOnHit", order = 3)]
public class StunOnHit : OnHitBuffModule
{
    /// <summary>
    /// A multiplier, not a subtraction: a speed of 5 becomes 0.0005, and dividing by the same value
    /// when the buff ends brings it back to 5.
    /// </summary>
    public const float SlowPercentage = 0.0001f;

    /// <summary>
    /// Бонус к продолжительности от AOEStunOnKill в процентах
    /// </summary>
    [Tooltip("Бонус к продолжительности от AOEStunOnKill в процентах")]
    public float[] AOEStunOnKillBonus;

    float actualDuration;

    bool skipedMyself;
    int levelsToLevelUp;

    ModulePrototype mode;

    StringBuilder durationDesc = new StringBuilder(string.Empty);
    string otherDesc = string.Empty;
    string levelUpDesc = string.Empty;
    public override Action<TowerBase, ITarget, float> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        modRelationships = new List<MTrine<Type, Type, bool>>();

        // Reset each call so only the first exact StunOnHit, taken as this module, is skipped.
        skipedMyself = false;

        desc = new List<string>(); desc.Add("StunOnHit\n");
        desc[0] += GetBasicStatsString(modules);

        durationDesc = new StringBuilder("Duration:" + Duration);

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

            #region AOEStunOnKill Bonus Duration Mod
            // The bonus is added straight to the duration. A level-3 AOEStunOnKill reads
            // AOEStunOnKillBonus[2], so the array needs an entry for each level.
            if (mode.GetType() == typeof(AOEStunOnKill))
            {
                durationDesc.Append(":" + AOEStunOnKillBonus[mode.level - 1] + "|" + modules[i].GetType());
                actualDuration += AOEStunOnKillBonus[mode.level - 1];
                modRelationships.Add(new MTrine<Type, Type, bool>(mode.GetType(), typeof(AOEStunOnKill), true));
            }

            #endregion

            #region StunOnHit Duration Bonus
            // Example: Duration 1, one extra StunOnHit of Duration 1 and a SelfStackPercent of 0.5
            // give actualDuration 1.5.
            if (mode.GetType() == typeof(StunOnHit))
            {
                durationDesc.Append(":" + (mode as StunOnHit).Duration * SelfStackPercent + "|" + modules[i].GetType());
                actualDuration += (mode as StunOnHit).Duration * SelfStackPercent;
            }
            #endregion

            LevelUp.MakeDescStringForMe(mode, ref levelsToLevelUp, ref levelUpDesc);
        }
        #region OtherStuff

        if (levelsToLevelUp > 1)
        {
            levelUpDesc += ":x" + levelsToLevelUp;
        }

        #endregion

        desc[0] += durationDesc + "\n" + levelUpDesc + "\n" + otherDesc + "\n" + GetCostString(modules);
        // A local copy keeps the returned action's duration fixed if CalculateEffects runs again
        // and overwrites actualDuration.
        float duration = actualDuration;
        return (tB, t, modifier) =>
        {
            Buff mBuff = Buff.AddBuff(t, tB, GetType(), duration * modifier, 0, BuffTag.Control);
            if (mBuff != null)
            {
                mBuff.MyMovement.MoveSpeed *= SlowPercentage;
                EffectsVisualManager.Link.AddStunVisual(t);
                mBuff.OnEnd += () =>
                {
                    EffectsVisualManager.Link.RemoveStunVisual(t);
                    mBuff.MyMovement.MoveSpeed /= SlowPercentage;
                    // The follow-up buff lasts as long as the scaled stun and is tagged Control
                    // with the final flag set. Fear doubles its duration at the same step.
                    Buff.AddBuff(t, tB, GetType(), duration * modifier, 0, BuffTag.Control, true);
                };
            }
        };
    }
}
