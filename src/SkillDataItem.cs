using System;

/// <summary>
/// A skill's values at one level.
/// </summary>
[Serializable]
public class SkillDataItem
{
    public float Duration;
    public float Factor;
    public int Cost;
}
