using System;
using UnityEngine;

/// <summary>
/// A unit's control, on the same GameObject as its UnitTarget and UnitMovement.
/// </summary>
public class UnitBase : MonoBehaviour, IBaseControl
{
    public float EnergyCollect;
    public bool HaveSoul;
    /// <summary>
    /// Set once the unit carries a soul: its path then leads to the exit (the spawner).
    /// </summary>
    public bool IsExitMove;
    public ObjectType MyObjectType = ObjectType.UNIT;

    public event Action<IBaseControl> DieStartEvent;

    public UnitTarget myTarget { get { return GetComponent<UnitTarget>(); } }

    public void Init(UnitStats stats)
    {
        EnergyCollect = stats.Energy;
        myTarget.MaxHP = stats.MaxHp;
        myTarget.HP = stats.MaxHp;
        myTarget.MyElement = stats.MyElement;
        GetComponent<UnitMovement>().MoveSpeed = stats.MoveSpeed;
    }

    public void Die()
    {
        DieStartEvent?.Invoke(this);
        Destroy(gameObject);
    }
}
