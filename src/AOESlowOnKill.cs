/// <summary>
/// Kill module using AOEOnKillModule's blast unchanged; it adds no members.
/// </summary>
public class AOESlowOnKill : AOEOnKillModule
{
}
