/*
 * On-hit module that turns damage dealt to a unit into tower energy. CalculateEffects runs once
 * over a tower's module array. It resolves Mirror slots to the module they copy and adds bonuses
 * from EnergyOnKill, Overkill and extra EnergyOnHit modules into one energy rate. While doing so,
 * it builds a description string and a list of module relationships. It then returns a closure
 * that captures that rate. The tower later calls this closure on each hit with the target and the
 * damage.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

[CreateAssetMenu(fileName = "EnergyOnHit_1", menuName = "Mode/OnHit/EnergyOnHit", order = 1)]
public class EnergyOnHit : OnHitModule
{
    [Tooltip("Энергии за ед урона")]
    public float EnergyIncrease;

    [Tooltip("референсное значение EnergyPerDmg")]
    [ReadOnly]
    public float EnergyPerDmgRef;
    [Tooltip("Бонус к BaseEnergyPerDmg от EnergyOnKill в процентах")]
    public float[] EnergyOnKillBonus;

    /// <summary>
    /// Working total for the current CalculateEffects call. It is reset at the start of each call.
    /// </summary>
    float actualEnergyIncrease;

    /// <summary>
    /// Constants used only by OnValidate to derive EnergyPerDmgRef.
    /// </summary>
    const float v = 2.25f;
    const float Ec = 1000f;
    const float n = 2f;

    StringBuilder energyIncreaseDesc = new StringBuilder();

    internal override System.Action<TowerBase, ITarget, float, float> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<System.Type, System.Type, bool>> modRelationships)
    {
        skipedMyself = false;
        desc = new List<string>();
        desc.Add("EnergyOnHit" + "\n");
        desc[0] += GetBasicStatsString(modules);
        energyIncreaseDesc = new StringBuilder("EnergyIncrease" + SEP + EnergyIncrease);
        levelUpDesc = string.Empty;
        levelsToLevelUp = 0;
        modRelationships = new List<MTrine<System.Type, System.Type, bool>>();
        actualEnergyIncrease = EnergyIncrease;
        otherDesc = new StringBuilder(string.Empty);
        mode = null;
        int i, j;
        // The first slot of this module's own type counts as the module itself and is skipped. Any
        // further EnergyOnHit slots stack at SelfStackPercent of their EnergyIncrease.
        for (i = 0; i < modules.Length; i++)
        {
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
            if (mode is EnergyOnKill)
            {
                // Bonus arrays are indexed by level - 1, so the stacked module's level must be
                // between 1 and the array length. The description shows the slot's own type, so a
                // mirrored module appears as Mirror.
                energyIncreaseDesc.Append(SEP + EnergyOnKillBonus[mode.level - 1] + MOD + modules[i].GetType());
                actualEnergyIncrease += EnergyOnKillBonus[mode.level - 1];
                modRelationships.Add(new MTrine<System.Type, System.Type, bool>(this.GetType(), typeof(EnergyOnKill), true));
            }
            if (mode is Overkill)
            {
                energyIncreaseDesc.Append(SEP + EnergyOnKillBonus[mode.level - 1] + MOD + modules[i].GetType());
                actualEnergyIncrease += EnergyOnKillBonus[mode.level - 1];
                modRelationships.Add(new MTrine<System.Type, System.Type, bool>(this.GetType(), typeof(Overkill), true));
            }  
			if (mode is EnergyOnHit)
			{
				energyIncreaseDesc.Append(SEP + (mode as EnergyOnHit).EnergyIncrease * SelfStackPercent + MOD + modules[i].GetType());
				actualEnergyIncrease += (mode as EnergyOnHit).EnergyIncrease * SelfStackPercent;
				modRelationships.Add(new MTrine<System.Type, System.Type, bool>(this.GetType(), typeof(EnergyOnHit), false));
			}
            // The level-up counter and text are built up by reference across every slot.
            LevelUp.MakeDescStringForMe(mode, ref levelsToLevelUp, ref levelUpDesc);
        }
        if (levelsToLevelUp > 1)
        {
            levelUpDesc += SEP + "x" + levelsToLevelUp;
        }
        desc[0] +=
            energyIncreaseDesc + NL +
            levelUpDesc + NL +
            otherDesc + NL +
            GetCostString(modules);
        // A local copy is captured, so a later CalculateEffects call on this asset leaves earlier
        // closures unchanged.
        float energyIncrease = actualEnergyIncrease;
        return (TowerBase tB, ITarget t, float dmg, float modifier) =>
        {
            // The target must be a UnitTarget whose GameObject carries a UnitBase.
            float ec = (t as UnitTarget).gameObject.GetComponent<UnitBase>().EnergyCollect;
            ec *= energyIncrease / t.MaxHP;
            // Damage is capped at the HP remaining and floored at 0. For example, EnergyCollect
            // 50, rate 0.5, MaxHP 200, dmg 30 and HP 20 give capped damage 20. The per-damage rate
            // is 50 × 0.5 / 200 = 0.125, so the tower gains 2.5 energy.
            dmg = (t.HP >= dmg) ? dmg : t.HP;
            dmg = (dmg < 0) ? 0 : dmg;
            tB.Energy += dmg * ec;
        };
    }
    private void OnValidate()
    {
        // Recomputed on every inspector edit: AddOnCost × 2.25 / (1000 × 4). For example,
        // AddOnCost 0.4 gives 0.000225.
        EnergyPerDmgRef = AddOnCost * v / (Ec * n * n);
    }
}
