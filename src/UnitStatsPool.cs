/*
 * Asset holding a Count and unit numbers per element, with no behavior.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewUnitPool", menuName = "UnitStatsPool")]
public class UnitStatsPool : ScriptableObject
{
  public int Count;

  public int AllUnit;
  public int WaterUnit;
  public int EarthUnit;
  public int FireUnit;
  public int AirUnit;
}
