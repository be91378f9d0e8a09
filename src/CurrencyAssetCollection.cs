using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// The currencies' icons under the currencies' names; the small icons under the name with
    /// "_small" appended.
    /// </summary>
    public class CurrencyAssetCollection : ListAssetCollection<Sprite, CurrencyAssetCollection>
    {
        public Sprite GetAsset(Currency currency)
        {
            return GetAsset(currency.Name);
        }

        public Sprite GetAsset(CurrencyType currencyType)
        {
            return GetAsset(currencyType.GetName());
        }
    }
}
