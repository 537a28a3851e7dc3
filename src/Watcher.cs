using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Trigger zone that keeps the units inside it and tells listeners whenever that set changes.
/// </summary>
public class Watcher : MonoBehaviour
{
    public List<IBaseControl> units = new List<IBaseControl>();

    public event Action<Watcher> UnitsUpdated;

    public void OnTriggerEnter(Collider other)
    {
        var control = other.GetComponent<IBaseControl>();
        if (control != null)
        {
            units.Add(control);
            if (UnitsUpdated != null)
            {
                UnitsUpdated(this);
            }
        }
    }

    public void OnTriggerExit(Collider other)
    {
        var control = other.GetComponent<IBaseControl>();
        if (control != null && units.Remove(control) && UnitsUpdated != null)
        {
            UnitsUpdated(this);
        }
    }
}
