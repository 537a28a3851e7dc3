/*
 * Base-bonus module that gives a tower extra damage at the cost of sometimes disabling itself when
 * attacked. CalculateEffects resolves Mirror slots and scans the tower's modules. Extra
 * SelfDestruct copies raise the damage bonus and lengthen the disable time. EnergyOnKill adds an
 * energy refund, and each LivesUpOnKill adds one soul broadcast per trigger. It then returns a
 * setup action that hooks the tower's OnAttackTower event. On a successful roll, the hook grants
 * the extras and applies a control buff that keeps the tower's AI off until the buff ends.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "SelfDestruct_1", menuName = "Mode/BaseBonus/SelfDestruct", order = 5)]
public class SelfDestruct : BaseBonusModule
{
    [Tooltip("Время на которое отключается вышка как процент от времени перезарядки")]
    public float DisableDurationK;
    [Tooltip("Шанс, что вышка откючится при атаке")]
    public float DisableChance;

    [Tooltip("Рекомендуемый шанс для нулевой эффективности мода")]
    [ReadOnly] public float RecomendedChance;
    [Tooltip("Модификатор бонусного эффета от EnergyOnKill")]
    public float[] EnergyOnKillBonus;

    bool skipedMyself;
    int levelsToLevelUp;
    string damageIncreaseDesc = string.Empty;
    string disableDurationKDesc = string.Empty;
    string disableChanceDesc = string.Empty;
    string energyOnKillDesc = string.Empty;
    string otherDesc = string.Empty;
    string levelUpDesc = string.Empty;
    float actualDamageIncrease;
    float actualDisableDurationK;
    float ActualEnergyOnKillBonus;
    int LivesUpOnKillCount;
    ModulePrototype mode;

    /// <summary>
    /// All scratch fields are reset first, because they live on the shared asset and keep values
    /// from the previous call.
    /// </summary>
    internal override System.Action<TowerBase> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<System.Type, System.Type, bool>> modRelationships)
    {
        {
            modRelationships = new List<MTrine<System.Type, System.Type, bool>>();
            skipedMyself = false;
            desc = new List<string>();
            desc.Add("SelfDestruct\n");
            damageIncreaseDesc = "TowerDamageBonus:" + TowerDamageBonus;
            disableDurationKDesc = "DisableDurationK:" + DisableDurationK;
            disableChanceDesc = "DisableChance:" + DisableChance;
            energyOnKillDesc = string.Empty;
            otherDesc = null;
            levelUpDesc = string.Empty;
            levelsToLevelUp = 0;
            actualDamageIncrease = TowerDamageBonus;
            actualDisableDurationK = DisableDurationK;
            ActualEnergyOnKillBonus = 0;
            LivesUpOnKillCount = 0;
            mode = null;
            int i, j;
            for (i = 0; i < modules.Length; i++)
            {
                // The first slot of this type counts as the module itself. Only later copies
                // stack.
                if (!skipedMyself && modules[i].GetType() == this.GetType())
                {
                    skipedMyself = true;
                    continue;
                }

                mode = modules[i];
                if (modules[i] is Mirror)
                {
                    j = (modules[i] as Mirror).GetMirrorValue(modules, i);
                    if (j != -1)
                    {
                        mode = modules[j];
                    }
                }
                if (mode is SelfDestruct)
                {
                    damageIncreaseDesc += ":" + (mode as SelfDestruct).TowerDamageBonus + "|" + modules[i].GetType();
                    actualDamageIncrease += (mode as SelfDestruct).TowerDamageBonus;

                    // Sets actualDisableDurationK to (extra damage + DisableChance ×
                    // DisableDurationK × (1 + total damage)) / (DisableChance × (1 + own damage
                    // bonus)). It uses this asset's values. For example, with bonus 0.2, chance
                    // 0.1 and K 2, a second copy with bonus 0.2 gives total 0.4. Then (0.2 + 0.28)
                    // / 0.12 = 4, so k = 2 and K becomes 4.
                    float k = (actualDamageIncrease - TowerDamageBonus + DisableChance * DisableDurationK * (1 + actualDamageIncrease)) / (DisableChance * (1 + TowerDamageBonus)) - actualDisableDurationK;
                    actualDisableDurationK += k;
                    disableDurationKDesc += ":" + k + "|SelfDestruct";
                }
                if (mode is EnergyOnKill)
                {
                    // Indexed by the EnergyOnKill module's level - 1, which must lie within the
                    // array.
                    ActualEnergyOnKillBonus += EnergyOnKillBonus[mode.level - 1];
                    energyOnKillDesc += string.IsNullOrEmpty(energyOnKillDesc) ?
                        "EnergyOnKillBonus:" + EnergyOnKillBonus[mode.level - 1] + "|" + "EnergyOnKill"
                        :
                        ":" + EnergyOnKillBonus[mode.level - 1] + "|" + "EnergyOnKill";
                }
                if (mode is LivesUpOnKill)
                {
                    // Each LivesUpOnKill slot, counting mirrored ones, adds one soul broadcast per
                    // trigger.
                    LivesUpOnKillCount++;
                    otherDesc += (string.IsNullOrEmpty(otherDesc) ? string.Empty : "\n") + "|SelfDestruct" + "|" + "LivesUpOnKillCount";
                }

                LevelUp.MakeDescStringForMe(mode, ref levelsToLevelUp, ref levelUpDesc);
            }
            if (levelsToLevelUp > 1)
            {
                levelUpDesc += ":x" + levelsToLevelUp;
            }
            desc[0] +=
                damageIncreaseDesc + "\n" +
                disableDurationKDesc + "\n" +
                disableChanceDesc + "\n" +
                energyOnKillDesc + "\n" +
                levelUpDesc + "\n" +
                otherDesc + "\n" +
                GetCostString(modules);
            // Copied, so a later CalculateEffects call on this asset leaves towers set up earlier
            // as they were.
            float disableDurationK = actualDisableDurationK, energyOnKillBonus = ActualEnergyOnKillBonus;
            int livesUpOnKillCount = LivesUpOnKillCount;
            // One subscription is added per call of this action, so calling it twice on a tower
            // doubles the roll.
            return (TowerBase tB) =>
            {
                tB.OnAttackTower += (myTB, myT) =>
                {
                    // DisableChance is read from the asset on each attack, so editing it changes
                    // towers already set up.
                    if (UnityEngine.Random.value <= DisableChance)
                    {
                        if (energyOnKillBonus > 0)
                        {
                            // The energy refund is the tower's GetSpendEnergy scaled by the summed
                            // bonus.
                            myTB.Energy += myTB.GetSpendEnergy * energyOnKillBonus;
                        }
                        for (int i = 0; i < livesUpOnKillCount; i++)
                        {
                            Messenger.Broadcast("add_extra_soul", MessengerMode.DONT_REQUIRE_LISTENER);
                        }
                        // The disable time is K times the AttackDelay of the first attacker, so
                        // MyAttackers must not be empty. The tower is disabled only if AddBuff
                        // returns a buff.
                        Buff mBuff = Buff.AddBuff(tB,tB, GetType(), disableDurationK * myTB.MyAttackers[0].AttackDelay, 1, BuffTag.Control, true, false);
                        if (mBuff != null)
                        {
                            EffectsVisualManager.Link.ShowShortDisable(tB.GlobalPosition + tB.transform.up * 100, tB.GlobalPosition);
                            tB.MyAI.SetTurnedOn(false);
                            // The AI is turned off again on every fixed update, so other code
                            // can't switch it back on while the buff lasts.
                            mBuff.OnFixedTimeUpdate += () => { tB.MyAI.SetTurnedOn(false); };
                            // A level-up ends the disable early by destroying the buff. The
                            // handler is removed in OnEnd, so it doesn't outlive the buff.
                            System.Action<TowerBase> onLevelUp = _ => { GameObject.Destroy(mBuff); };
                            tB.OnLevelUpEvent += onLevelUp;
                            mBuff.OnEnd += () =>
                            {
                                tB.OnLevelUpEvent -= onLevelUp;
                                tB.MyAI.SetTurnedOn(true);
                            };
                        }
                    }
                };
            };
        }
    }

    /// <summary>
    /// Coroutine form of a timed disable: turns the AI off, waits t seconds, then turns it back on.
    /// </summary>
    IEnumerator<WaitForSeconds> DisableForTime(TowerBase tB, float t)
    {
        tB.MyAI.SetTurnedOn(false);
        yield return new WaitForSeconds(t);
        tB.MyAI.SetTurnedOn(true);
    }

    private void OnValidate()
    {
        // When DisableDurationK is 0, the division is skipped and RecomendedChance keeps its
        // previous value. For example, bonus 0.2 and K 2 give 0.1.
        if (DisableDurationK != 0)
        {
            RecomendedChance = TowerDamageBonus / DisableDurationK;
        }
    }
}
