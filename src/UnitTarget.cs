using UnityEngine;

/// <summary>
/// The part of a unit that towers hit. HP, MaxHP and MyElement are set by UnitBase.Init.
/// </summary>
public class UnitTarget : MonoBehaviour, ITarget
{
    public Transform AttackPoint;
    public bool EnabledToAttack;
    public Element MyElement;

    public float HP { get; set; }
    public float MaxHP { get; set; }
    public float Armor { get; set; }
    public Vector3 GlobalPosition { get { return transform.position; } }

    /// <summary>
    /// Element first, then armour: 100 damage with Armor 15 gives 85, with Armor -15 gives 115.
    /// When this damage kills and killer is given, the killer's OnKill and AOEOnKill run.
    /// </summary>
    public void TakeDamage(float damage, DamageType type, ElementType attacker, TowerBase killer = null)
    {
        // A dead unit takes no more damage, and none while it holds an immortality buff.
        if (HP <= 0 || Buff.Holds(this, BuffTag.Immortality))
        {
            return;
        }
        damage = MyElement.CalculateIncomingDamage(damage, attacker);
        HP -= damage * (1 - Armor / 100);
        if (HP <= 0)
        {
            GetComponent<UnitBase>().Die();
            if (killer != null)
            {
                killer.Stats.OnKill?.Invoke(killer, this, 1f);
                killer.Stats.AOEOnKill?.Invoke(killer, this, 1f, 1f);
            }
        }
    }
}
