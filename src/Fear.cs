/*
 * Builds a crowd-control effect that turns a hit target back along its route for a while and then
 * lets it resume its path. CalculateEffects scans the modules and resolves Mirror entries. It
 * lengthens the base Duration by each further Fear copy, scaled by SelfStackPercent, while
 * collecting description text. The returned action applies a Control-tagged buff and reverses the
 * target's direction. When the buff ends, it resumes movement for a living target, removes the
 * visual and adds a follow-up buff.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Прерывает путь врага и заставляет его бежать к спавнеру (или к ядру, если он шел к выходу) на заданное время.
/// По окончании эффекта враг продолжает путь.
/// </summary>
[CreateAssetMenu(fileName = "Fear_1", menuName = "Mode/OnHitBuff/Fear", order = 4)]
public class Fear : OnHitBuffModule
{

    int levelsToLevelUp;

    float actualDuration;

    ModulePrototype mode;

    StringBuilder durationDesc = new StringBuilder(string.Empty);
    string levelUpDesc = string.Empty;
    string otherDesc = string.Empty;
    public override Action<TowerBase, ITarget, float> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        modRelationships = new List<MTrine<Type, Type, bool>>();

        // Reset per call so that only the first exact Fear in the list is treated as this module
        // and skipped.
        bool skipedMyself = false;

        desc = new List<string>(); desc.Add("Fear\n");
        desc[0] += GetBasicStatsString(modules);

        durationDesc = new StringBuilder("Duration:" + Duration);
        levelUpDesc = string.Empty;
        levelsToLevelUp = 0;

        actualDuration = Duration;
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

            #region Fear Duration Bonus

            // Example: Duration 2, one extra Fear of Duration 2 and a SelfStackPercent of 0.5 give
            // actualDuration 3.
            if (mode is Fear)
            {
                durationDesc.Append(":" + (mode as Fear).Duration * SelfStackPercent + "|" + modules[i].GetType());
                actualDuration += (mode as Fear).Duration * SelfStackPercent;
            }
            #endregion

            LevelUp.MakeDescStringForMe(mode, ref levelsToLevelUp, ref levelUpDesc);
        }
        #region OtherStuff

        if (levelsToLevelUp > 1)
            levelUpDesc += ":x" + levelsToLevelUp;

        #endregion

        desc[0] += durationDesc + "\n" + levelUpDesc + "\n" + otherDesc + "\n" + GetCostString(modules);
        // Snapshot so the returned action keeps this duration even if CalculateEffects runs again
        // and overwrites actualDuration.
        float duration = actualDuration;
        return (tB, t, modifier) =>
        {
            Buff mBuff = Buff.AddBuff(t, tB, GetType(), duration * modifier, 0, BuffTag.Control);
            if (mBuff != null)
            {
                // Direction depends on where the target was heading. A target moving to the exit
                // is sent to the core, and any other is sent to the spawner.
                if (mBuff.MyMovement.MoveToExit)
                    mBuff.MyMovement.GoToCore();
                else
                    mBuff.MyMovement.GoToSpawner();

                EffectsVisualManager.Link.AddFearVisual(t);
                mBuff.OnEnd += () =>
                {
                    // Only a target with HP left resumes its path. The visual is removed either
                    // way.
                    if (mBuff.MyBase.HP > 0)
                    {
                        mBuff.MyMovement.ContinuePath();
                    }
                    EffectsVisualManager.Link.RemoveFearVisual(t);
                    // When the fear ends, a second Control buff of the same type is added for
                    // twice the fear's scaled duration, with the final flag set.
                    Buff.AddBuff(t, tB, GetType(), 2 * duration * modifier, 0, BuffTag.Control, true);
                };
            }
        };
    }
}
