/*
 * Keeps which visual each target shows in public lists and a dictionary, and delays
 * additional-attack callbacks. DrawAdditionalAttack queues a callback with its landing time, and
 * Update runs every callback that is due on each frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plain stand-in for the game's effects renderer (no drawing here): it keeps which visual each
/// target shows, and lands an additional attack's bolt, running its callback after the delay.
/// </summary>
public class EffectsVisualManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; if there are several instances, the last one awakened wins.
    /// </summary>
    public static EffectsVisualManager Link;

    /// <summary>
    /// Charge value per tower; AddCharge resets an existing entry to 0.
    /// </summary>
    public Dictionary<TowerBase, float> Charges = new Dictionary<TowerBase, float>();
    /// <summary>
    /// These lists allow duplicates, and Remove takes out only the first match, so two adds need
    /// two removes.
    /// </summary>
    public List<ITarget> Desols = new List<ITarget>();
    public List<ITarget> Fears = new List<ITarget>();
    public List<ITarget> Stuns = new List<ITarget>();
    public List<Vector3> ShortDisables = new List<Vector3>();

    /// <summary>
    /// Landing time and callback for each bolt still in flight.
    /// </summary>
    private List<KeyValuePair<float, Action>> bolts = new List<KeyValuePair<float, Action>>();

    void Awake()
    {
        Link = this;
    }

    public void AddCharge(TowerBase tower)
    {
        Charges[tower] = 0;
    }

    public void SetChargeValue(TowerBase tower, float value)
    {
        Charges[tower] = value;
    }

    public void RemoveCharge(TowerBase tower)
    {
        Charges.Remove(tower);
    }

    public void AddDesol(ITarget target)
    {
        Desols.Add(target);
    }

    public void RemoveDesol(ITarget target)
    {
        Desols.Remove(target);
    }

    public void AddFearVisual(ITarget target)
    {
        Fears.Add(target);
    }

    public void RemoveFearVisual(ITarget target)
    {
        Fears.Remove(target);
    }

    public void AddStunVisual(ITarget target)
    {
        Stuns.Add(target);
    }

    public void RemoveStunVisual(ITarget target)
    {
        Stuns.Remove(target);
    }

    public void ShowShortDisable(Vector3 from, Vector3 to)
    {
        // Only the destination is recorded; from is ignored.
        ShortDisables.Add(to);
    }

    public void DrawAdditionalAttack(ElementType element, Basis basis, Action onHit, ITarget from, float delay, ITarget to)
    {
        // Only delay and onHit affect behaviour; the other arguments are ignored.
        bolts.Add(new KeyValuePair<float, Action>(Time.time + delay, onHit));
    }

    void Update()
    {
        // Bolts drawn by these callbacks land on a later frame.
        foreach (KeyValuePair<float, Action> bolt in bolts.ToArray())
        {
            if (bolt.Key <= Time.time)
            {
                // Removed before invoking, so a callback that throws will not fire again.
                bolts.Remove(bolt);
                bolt.Value();
            }
        }
    }
}
