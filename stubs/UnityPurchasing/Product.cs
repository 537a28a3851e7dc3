// Stand-in for Unity IAP (UnityEngine.Purchasing), billing, a plain stand-in: only what the game's IAP class
// calls to get its products. It has no purchase call, so no purchase is ever paid.
// Product: a store product, its id and its localized price.
namespace UnityEngine.Purchasing
{
    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
    }
}
