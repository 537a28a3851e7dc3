// Stand-in for Unity IAP (UnityEngine.Purchasing), billing, a plain stand-in: only what the game's IAP class
// calls to get its products. It has no purchase call, so no purchase is ever paid.
// IStoreListener: told when the store has initialized, with the controller holding the products.
namespace UnityEngine.Purchasing
{
    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller);
    }
}
