/*
 * Editable asset holding three flat bonus values for damage, attack speed and range.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "DropAreaBonus", menuName = "DropAreaBonus")]
public class DropAreaBonus : ScriptableObject
{
    public float DamageBonus;
    public float AtkSpeedBonus;
    public float RangeBonus;
}
