/// <summary>
/// Empty abstract subtype of OnHitBuffModule that adds no members of its own.
/// </summary>
public abstract class Infest : OnHitBuffModule
{
}
