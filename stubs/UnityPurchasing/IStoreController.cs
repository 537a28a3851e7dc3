// Stand-in for Unity IAP (UnityEngine.Purchasing), billing, a plain stand-in: only what the game's IAP class
// calls to get its products. It has no purchase call, so no purchase is ever paid.
// IStoreController: gives access to the initialized products.
namespace UnityEngine.Purchasing
{
    public interface IStoreController
    {
        ProductCollection products { get; }
    }
}
