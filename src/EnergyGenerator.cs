using UnityEngine;

/// <summary>
/// The player's energy pool; towers earn into it and modules pay from it.
/// </summary>
public class EnergyGenerator : MonoBehaviour
{
    public static EnergyGenerator Link;

    public float Energy;

    void Awake()
    {
        Link = this;
    }

    public bool CanBuy(float cost)
    {
        return Energy >= cost;
    }

    public void SpendEnergy(float cost)
    {
        Energy -= cost;
    }
}
