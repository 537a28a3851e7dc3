using System;

/// <summary>
/// One level of an UpgradeTree.
/// </summary>
[Serializable]
public class LevelTreeItem
{
    public int Cost;
}
