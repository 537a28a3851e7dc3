/// <summary>
/// The only armor kind; the units in Program use it.
/// </summary>
public enum ArmorType
{
    NORMAL
}
