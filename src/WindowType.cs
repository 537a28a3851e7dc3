/// <summary>
/// Kinds of window; ELEMENT is the only one declared.
/// </summary>
public enum WindowType
{
    ELEMENT
}
