using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "New Upgrade Tree", menuName = "Create UpgradeTree", order = 3)]
public class UpgradeTree : ScriptableObject
{
  public List<LevelTreeItem> list = new List<LevelTreeItem>();

  /// <summary>
  /// Проверяет больше ли уровень элемента в дереве чем переданный уровень  
  /// </summary>
  /// <param name="level"> Какой уровень надо проверить</param>
  public bool isMaxLevel(int level)
  {
    // True once level is at or past the number of items, e.g. with three items level 3 is the
    // maximum.
    return this.list.Count <= level;
  }

  public int GetCostByLevel(int level)
  {
    // A level outside the list gives a cost of 0 instead of throwing.
    if (this.list.Count > level && level >=0)
    {
      return this.list[level].Cost;
    }
    return 0;
  }
}
