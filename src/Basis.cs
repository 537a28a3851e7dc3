/*
 * Editable asset holding a tower basis's starting damage, attack speed, range and splash, plus
 * per-level arrays for upgrade cost and stat increases.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewBasis", menuName = "Create Basis", order = 2)]
public class Basis : ScriptableObject
{
    public string Name;
    public float BaseDamage;
    public float BaseAttackSpeed;
    public float BaseRange;
    public float BaseAOE;
    public int[] BaseLevelUpCost;
    public float[] BaseDmgInc;
    public float[] BaseASInc;
    public float[] BaseRangeInc;
}
