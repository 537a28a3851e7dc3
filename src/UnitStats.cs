/*
 * Editor-created asset holding a unit's movement speed, health, energy, element, model, armor type
 * and shield; the armor type defaults to NORMAL and the shield to 0.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewUnit", menuName = "UnitStats")]
public class UnitStats : ScriptableObject
{
  public float MoveSpeed;
  public float MaxHp;
  public int Energy;
  public Element MyElement;
  public ModelEnum model;
  public ArmorType UnitArmorType = ArmorType.NORMAL;
  public float MaxShield = 0;

  /// <summary>
  /// Overwrites all seven fields in one call.
  /// </summary>
  public void SetStats(float MoveSpeed, float MaxHp, int Energy, ModelEnum model, Element MyElement, ArmorType UnitArmorType, float MaxShield)
  {
    this.model = model;
    this.MoveSpeed = MoveSpeed;
    this.MaxHp = MaxHp;
    this.Energy = Energy;
    this.MyElement = MyElement;
    this.UnitArmorType = UnitArmorType;
    this.MaxShield = MaxShield;
  }
}
