using System;

/// <summary>
/// Holds the per-level difficulty data type that AppriserLevelData stores.
/// </summary>
public class WaveDiffcultyAppriser
{
    [Serializable]
    public class LevelDiffcultyData
    {
    }
}
