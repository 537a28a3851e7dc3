/*
 * Turns a tower into a steady energy source. CalculateEffects starts from IncomeVal, adds shares
 * from further Income modules found directly or through a Mirror, and builds a description. The
 * returned delegate adds energy on every tower update, at a rate fixed from the tower's level-up
 * cost when the delegate runs. OnValidate keeps IncomeVal as the reciprocal of IncomeTime in the
 * inspector.
 */
using MeshExtension;
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Income_1", menuName = "Mode/BaseBonus/Income", order = 3)]
public class Income : BaseBonusModule
{
    [Tooltip("Коэффициент инкама = 1/IncomeTime")]
    [ReadOnly]
    public float IncomeVal;
    [Tooltip("Коэффициент инкама (приблизительно равен процентному увеличению стоимости вышки)")]
    public float IncomeTime;

    bool skipedMyself;

    string incomeValDesc = string.Empty;
    string otherDesc = string.Empty;
    string levelUpDesc = string.Empty;

    float actualIncome;
    int levelsToLevelUp;
    ModulePrototype mode;



    internal override Action<TowerBase> CalculateEffects(ModulePrototype[] modules, out List<string> desc, out List<MTrine<Type, Type, bool>> modRelationships)
    {
        modRelationships = new List<MTrine<Type, Type, bool>>();

        skipedMyself = false;
        desc = new List<string>();
        desc.Add("Income\n");
        desc[0] += GetBasicStatsString(modules);

        incomeValDesc = "IncomeVal:" + IncomeVal;

        actualIncome = IncomeVal;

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

            // Each further Income adds a SelfStackPercent share of its IncomeVal to the rate.
            if (mode is Income)
            {
                incomeValDesc += ":" + ((mode as Income).IncomeVal * SelfStackPercent)  + "|" + modules[i].GetType();
                actualIncome += (mode as Income).IncomeVal * SelfStackPercent;
            }

            LevelUp.MakeDescStringForMe(mode, ref levelsToLevelUp, ref levelUpDesc);
        }

        if (levelsToLevelUp > 1)
        {
            levelUpDesc += ":x" + levelsToLevelUp;
        }

        desc[0] +=
            incomeValDesc + "\n" + 
            levelUpDesc + "\n" +
            otherDesc + "\n" +
            GetCostString(modules);

        return delegate (TowerBase tB)
        {
            // The per-second amount is fixed when the delegate runs. BaseLevelUpCost 100,
            // AddOnCost 1 and actualIncome 0.02 give 2, and scaling by deltaTime each update
            // spreads that over one second.
            var income = tB.BaseLevelUpCost * AddOnCost * actualIncome;
            tB.OnUpdateTower += delegate (TowerBase tB2)
            {
                tB2.Energy += income  * Time.deltaTime;
            };
        };
    }

    void OnValidate()
    {
        // With IncomeTime 50, IncomeVal becomes 0.02.
        IncomeVal = 1/IncomeTime;
    }

    /// <summary>
    /// Scales TotalCost by a quartic polynomial in fL. At fL 0 only the constant e remains, giving
    /// TotalCost * 3.2157.
    /// </summary>
    public float Func(float TotalCost, float fL)
    {
        const float a = 0.0013f;
        const float b = -0.0394f;
        const float c = 0.4254f;
        const float d = -1.802f;
        const float e = 3.2157f;

        return TotalCost * (Mathf.Pow(fL, 4) * a + Mathf.Pow(fL, 3) * b + fL * fL * c + fL * d + e);
    }

    const short LT = 150;

}
