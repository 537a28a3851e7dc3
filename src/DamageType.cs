/// <summary>
/// The single damage kind passed to TakeDamage.
/// </summary>
public enum DamageType
{
    NORMAL
}
