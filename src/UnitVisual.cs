using UnityEngine;

/// <summary>
/// A unit's look: plays its animator's hit state when the unit takes damage.
/// </summary>
public class UnitVisual : MonoBehaviour
{
    private const string DAMAGE = "damage";

    [SerializeField]
    private Animator animator;

    public void OnTakeDamage(float damage, DamageType type)
    {
        animator.SetTrigger(DAMAGE);
    }
}
