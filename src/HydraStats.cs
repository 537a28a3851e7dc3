/*
 * Unit stats asset that also keeps a list of child unit stats alongside the inherited values.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "NewUnit Hydra", menuName = "HydraStats")]
public class HydraStats : UnitStats
{
    public List<UnitStats> childs = new List<UnitStats>();

    public void SetStats(float MoveSpeed, float MaxHp, int Energy, ModelEnum model, Element MyElement, ArmorType UnitArmorType, float MaxShield, List<UnitStats> childs)
    {
        SetStats(MoveSpeed, MaxHp, Energy, model, MyElement, UnitArmorType, MaxShield);

        // A new list is made, so later changes to the caller's list don't affect this asset. The
        // UnitStats entries themselves are shared.
        this.childs = new List<UnitStats>(childs);
    }
}
