using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The real-money shop: its lots and the store products behind them.
/// </summary>
public class IAP : MonoBehaviour, IStoreListener
{
    public static IAP Link;

    /// <summary>
    /// A/B test group A also sees the matrices tab of the shop.
    /// </summary>
    public bool TestA;

    /// <summary>
    /// Product id -> {gold units, crystals, gold sprite key, crystal sprite key}. Gold units are
    /// multiplied by the last mission's gold. The first six lots are the metamaterials tab, the
    /// next six the matrices tab.
    /// </summary>
    public Dictionary<string, int[]> resultPurchases = new Dictionary<string, int[]>
    {
        { "metamaterials_1", new int[] { 2, 0, 0, 0 } },
        { "metamaterials_2", new int[] { 5, 0, 1, 0 } },
        { "metamaterials_3", new int[] { 12, 0, 2, 0 } },
        { "metamaterials_4", new int[] { 30, 0, 3, 0 } },
        { "metamaterials_5", new int[] { 70, 0, 4, 0 } },
        { "metamaterials_6", new int[] { 150, 0, 5, 0 } },
        { "matrices_1", new int[] { 0, 10, 0, 0 } },
        { "matrices_2", new int[] { 0, 25, 0, 1 } },
        { "matrices_3", new int[] { 0, 60, 0, 2 } },
        { "matrices_4", new int[] { 0, 150, 0, 3 } },
        { "matrices_5", new int[] { 0, 350, 0, 4 } },
        { "matrices_6", new int[] { 100, 800, 5, 5 } }
    };

    private void Awake()
    {
        Link = this;
    }

    /// <summary>
    /// Asks the store for the products once every panel has subscribed in its Awake.
    /// </summary>
    private void Start()
    {
        var builder = ConfigurationBuilder.Instance();
        foreach (var id in resultPurchases.Keys)
        {
            builder.AddProduct(id);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitialized(IStoreController controller)
    {
        Messenger<Product[]>.Broadcast("products_updated", controller.products.all, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    /// <summary>
    /// Null for an unknown product id.
    /// </summary>
    public int[] GetPurchaseCounters(string id)
    {
        int[] counters;
        resultPurchases.TryGetValue(id, out counters);
        return counters;
    }
}
