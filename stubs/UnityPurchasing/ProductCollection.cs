// Stand-in for Unity IAP (UnityEngine.Purchasing), billing, a plain stand-in: only what the game's IAP class
// calls to get its products. It has no purchase call, so no purchase is ever paid.
// ProductCollection: every product the store knows, in the order they were added.
namespace UnityEngine.Purchasing
{
    public class ProductCollection
    {
        public Product[] all;
    }
}
