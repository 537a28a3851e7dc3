using System;
using UnityEngine;

/// <summary>
/// A timed effect, a component on its target's GameObject. It ends once, at the end of its
/// duration or when destroyed (with the target or by a module), and then OnEnd runs.
/// </summary>
public class Buff : MonoBehaviour
{
    public event Action OnFixedTimeUpdate;
    public event Action OnEnd;

    public UnitMovement MyMovement;
    public ITarget MyBase;

    private Type buffType;
    private BuffTag tag;
    private bool blocking;
    private float endTime;
    private bool ended;

    /// <summary>
    /// Returns null, adding nothing, when the target holds maxStacks live buffs of this type
    /// (maxStacks 0 or less: no limit) or a live blocking one. The permanent flag (a module's own
    /// infinite buff on its tower) has no effect here.
    /// </summary>
    public static Buff AddBuff(ITarget target, TowerBase source, Type type, float duration, int maxStacks, BuffTag tag = BuffTag.None, bool blocking = false, bool permanent = false)
    {
        GameObject go = (target as Component).gameObject;
        int count = 0;
        foreach (Buff b in go.GetComponents<Buff>())
        {
            if (b.ended || b.buffType != type)
            {
                continue;
            }
            if (b.blocking)
            {
                return null;
            }
            count++;
        }
        if (maxStacks > 0 && count >= maxStacks)
        {
            return null;
        }
        Buff buff = go.AddComponent<Buff>();
        buff.buffType = type;
        buff.tag = tag;
        buff.blocking = blocking;
        buff.endTime = Time.time + duration;
        buff.MyBase = target;
        buff.MyMovement = go.GetComponent<UnitMovement>();
        return buff;
    }

    public static bool Holds(Component target, BuffTag tag)
    {
        foreach (Buff b in target.GetComponents<Buff>())
        {
            if (!b.ended && b.tag == tag)
            {
                return true;
            }
        }
        return false;
    }

    void FixedUpdate()
    {
        OnFixedTimeUpdate?.Invoke();
        if (Time.time >= endTime)
        {
            End();
        }
    }

    void OnDestroy()
    {
        End();
    }

    private void End()
    {
        if (ended)
        {
            return;
        }
        ended = true;
        OnEnd?.Invoke();
        Destroy(this);
    }
}
