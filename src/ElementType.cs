/// <summary>
/// The five element kinds towers and units can carry.
/// </summary>
public enum ElementType
{
    None,
    Air,
    Fire,
    Water,
    Earth
}
