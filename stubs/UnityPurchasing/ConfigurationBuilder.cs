// Stand-in for Unity IAP (UnityEngine.Purchasing), billing, a plain stand-in: only what the game's IAP class
// calls to get its products. It has no purchase call, so no purchase is ever paid.
// ConfigurationBuilder: collects the product ids to ask the store for.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class ConfigurationBuilder
    {
        public readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance()
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id)
        {
            products.Add(new ProductDefinition { id = id });
            return this;
        }
    }
}
