/*
 * Each frame, unless switched off or still reloading, scans layer 9 within the first attacker's
 * MaxRange. It shoots the closest unit that is alive and attackable, then waits AttackDelay.
 */
using UnityEngine;

/// <summary>
/// The tower's brain: while turned on it shoots the nearest live, attackable unit (layer 9)
/// within range, once every AttackDelay seconds.
/// </summary>
public class FSMAI : MonoBehaviour
{
    private bool turnedOn = true;
    /// <summary>
    /// Starts at 0, so the first shot happens as soon as a target is in range.
    /// </summary>
    private float nextAttack;

    public void SetTurnedOn(bool on)
    {
        turnedOn = on;
    }

    void Update()
    {
        TowerBase tower = GetComponent<TowerBase>();
        // When switched off it only skips; the reload timer keeps its value.
        if (!turnedOn || Time.time < nextAttack)
        {
            return;
        }
        UnitTarget best = null;
        float bestDistance = float.MaxValue;
        // Mask 512 selects layer 9, and trigger colliders are ignored.
        foreach (Collider col in Physics.OverlapSphere(transform.position, tower.MyAttackers[0].MaxRange, 512, QueryTriggerInteraction.Ignore))
        {
            UnitTarget t = col.GetComponent<UnitTarget>();
            if (t != null && t.HP > 0 && t.EnabledToAttack && Vector3.Distance(transform.position, t.GlobalPosition) < bestDistance)
            {
                bestDistance = Vector3.Distance(transform.position, t.GlobalPosition);
                best = t;
            }
        }
        if (best != null)
        {
            tower.Attack(best);
            // The reload is set only after a shot, so with no target the scan repeats every frame.
            nextAttack = Time.time + tower.MyAttackers[0].AttackDelay;
        }
    }
}
