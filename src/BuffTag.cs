/// <summary>
/// Buff tags; Buff.Holds checks whether a target has a live buff with a given tag.
/// </summary>
public enum BuffTag
{
    None,
    Control,
    Immortality
}
