using System;
using System.Collections.Generic;

namespace PELNEZA
{
    /// <summary>
    /// Pays the gifts that the server holds for the player into the balance: it asks when the game
    /// scene starts, and saves the island once the gifts are paid, as the server has marked them
    /// consumed.
    /// </summary>
    public class ServerGiftConsumer : UnityEngine.MonoBehaviour
    {
        public void Init(CityIsland cityIsland)
        {
            cityIsland.Forever.GameServer.EdwinServer.ConsumeGifts((gifts) =>
            {
                // A failed request answers null.
                if (gifts == null)
                    return;

                for (int i = 0; i < gifts.Count; i++)
                {
                    List<Currency> amounts = new List<Currency>();
                    foreach (KeyValuePair<string, object> entry in gifts[i])
                    {
                        amounts.Add(new Currency(entry.Key, Convert.ToInt64(entry.Value)));
                    }
                    cityIsland.Game.Balance.EarnCurrencies(new Currencies(amounts), this);
                }
                cityIsland.SaveAll();
            });
        }
    }
}
