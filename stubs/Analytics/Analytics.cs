// Stand-in for the analytics service (not on this machine): each event is written to the log with its
// values.
using System.Text;
using UnityEngine;

namespace PELNEZA.Analytics
{
    /// <summary>
    /// In namespace PELNEZA the name Analytics alone is this namespace, so callers there write
    /// Analytics.Analytics.
    /// </summary>
    public static class Analytics
    {
        public static void LevelStats(long level, PELNEZA.LevelStats levelStats, long totalCash, long totalDiamonds,
            long coinsExc, long diamondsExc, int buildingsAvailable, long buildingsExpenses, long islandCoveredArea,
            long islandFreeArea)
        {
            Send("LevelStats", "level", level, "iapCurrencies", levelStats.IAPCurrencies,
                "unlockedExpansions", levelStats.UnlockedExpansions, "totalCash", totalCash,
                "totalDiamonds", totalDiamonds, "coinsExc", coinsExc, "diamondsExc", diamondsExc,
                "buildingsAvailable", buildingsAvailable, "buildingsExpenses", buildingsExpenses,
                "islandCoveredArea", islandCoveredArea, "islandFreeArea", islandFreeArea);
        }

        public static void SpendVirtualCurrency(Currency cost, string itemId, TransactionTracking tracking)
        {
            Send("SpendVirtualCurrency", "currency", cost.Name, "amount", cost.Amount, "item", itemId,
                "transaction", tracking.Type, "drain", tracking.Drain);
        }

        private static void Send(string eventName, params object[] namesAndValues)
        {
            StringBuilder line = new StringBuilder("Analytics ").Append(eventName);
            for (int i = 0; i + 1 < namesAndValues.Length; i += 2)
            {
                line.Append(i == 0 ? ": " : ", ").Append(namesAndValues[i]).Append('=').Append(namesAndValues[i + 1]);
            }
            Debug.Log(line.ToString());
        }
    }
}
