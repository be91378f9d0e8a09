// Stand-in for the app store's product (the store is not on this machine): a product as the store
// describes it, built from the store's properties of it.
using System.Collections.Generic;

namespace PELNEZA
{
    public class SNOTStoreProduct
    {
        public SNOTStoreProduct(Dictionary<string, object> properties)
        {
            ProductId = Read(properties, "productId");
            Price = Read(properties, "price");
            Currencies currencies;
            Currencies = Currencies.TryParse(Read(properties, "currencies"), out currencies) ? currencies : new Currencies();
        }

        public string ProductId { get; private set; }

        /// <summary>The price as the store shows it, with its currency.</summary>
        public string Price { get; private set; }

        /// <summary>What buying the product gives.</summary>
        public Currencies Currencies { get; private set; }

        private static string Read(Dictionary<string, object> properties, string key)
        {
            object value;
            return properties.TryGetValue(key, out value) && value != null ? value.ToString() : string.Empty;
        }
    }
}
