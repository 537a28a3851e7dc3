using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the player's saved prototypes, one per prototype slot.
/// </summary>
public class DataHolder : MonoBehaviour
{
    public static DataHolder Link;

    public List<PrototypeData> prototypes = new List<PrototypeData>();

    private void Awake()
    {
        Link = this;
    }
}
