// Stand-in for Unity IAP (UnityEngine.Purchasing), billing, a plain stand-in: only what the game's IAP class
// calls to get its products. It has no purchase call, so no purchase is ever paid.
// ProductDefinition: the product id the game registers.
namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        public string id;
    }
}
