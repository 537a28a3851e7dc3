/// <summary>
/// Tells towers apart from units.
/// </summary>
public enum ObjectType
{
    TOWER,
    UNIT
}
