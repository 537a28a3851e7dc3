/*
 * Acts as a trigger zone for unit targets. On entry a unit's target becomes attackable. On exit,
 * units flagged IsExitMove (set by SoulAI on the soul carrier) get an Immortality buff and become
 * unattackable, while other units are made attackable. Units without myTarget are ignored.
 */
using UnityEngine;

public class SpawnerUnitActivator : MonoBehaviour
{
    public void OnTriggerEnter(Collider other)
    {
        Activate(other, false);
    }

    public void OnTriggerExit(Collider other)
    {
        Activate(other, true);
    }

    private void Activate(Collider other, bool isExit)
    {
        if (other != null)
        {
            var control = other.GetComponent<IBaseControl>();

            if (control != null)
            {
                UnitBase unitBase = control as UnitBase;
                if (unitBase != null)
                {
                    if (control.myTarget == null)
                    {
                        return;
                    }

                    // The else branch also covers exits of units without IsExitMove, which get
                    // EnabledToAttack set to true like entries.
                    if (isExit && unitBase.IsExitMove)
                    {
                        AddShield(unitBase);
                    }
                    else
                    {
                        control.myTarget.EnabledToAttack = true;
                    }
                }
            }
        }
        else
        {
            Debug.LogError("(other == null)");
        }
    }

    private void AddShield(UnitBase unit)
    {
        var shield = Buff.AddBuff(unit.myTarget, null, GetType(), 100f, 1, BuffTag.Immortality, false, false);
        if (shield != null)
        {
            // Attack is switched off only if AddBuff actually returned a buff.
            unit.myTarget.EnabledToAttack = false;
        }
    }
}
