/// <summary>
/// Where a gained resource comes from; Advertised is its sole value.
/// </summary>
public enum ResourceOrigin
{
    Advertised
}
