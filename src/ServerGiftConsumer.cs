using System;
using System.Collections.Generic;

namespace PELNEZA
{
    /// <summary>
    /// Pays the gifts that the server holds for the player into the balance: it asks when the game
    /// scene starts and after each successful server sync, and saves the island once a gift is
    /// paid, as the server has marked it consumed.
    /// </summary>
    public class ServerGiftConsumer : UnityEngine.MonoBehaviour
    {
        private CityIsland _cityIsland;
        private bool _asking;

        public void Init(CityIsland cityIsland)
        {
            _cityIsland = cityIsland;
            _cityIsland.Forever.GameServer.ServerSyncEvent += OnServerSync;
            ConsumeGifts();
        }

        private void OnDestroy()
        {
            if (_cityIsland != null)
            {
                _cityIsland.Forever.GameServer.ServerSyncEvent -= OnServerSync;
                _cityIsland = null;
            }
        }

        private void OnServerSync(bool success)
        {
            if (success)
                ConsumeGifts();
        }

        private void ConsumeGifts()
        {
            if (_asking)
                return;

            _asking = true;
            // The island is kept for the answer: gifts the server has marked consumed are paid even
            // when the scene has gone meanwhile.
            CityIsland cityIsland = _cityIsland;
            cityIsland.Forever.GameServer.EdwinServer.ConsumeGifts((gifts) =>
            {
                _asking = false;
                if (gifts == null || gifts.Count == 0)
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
