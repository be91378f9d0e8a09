/*
 * Forwards events from the persisted state to the current Game: server sync results go to its IAP
 * sales, and notification-setting changes go to its notification scheduler.
 */
using PELNEZA.Translation;
using System.Collections.Generic;

namespace PELNEZA
{  
  	public class GameIntermediary
	{
		private Forever _forever;

		public GameIntermediary(Game game, Forever forever)
		{
			Game = game;

			this._forever = forever;
			this._forever.GameServer.ServerSyncEvent += OnGameServerSync;
			this._forever.Settings.NotificationsOnChangedEvent += OnSettingsNotificationsOnChangedEvent;
		}

		public Dictionary<string, string> CollectGameStats()
		{
			return Game.CollectGameStats();
		}

		/// <summary>
		/// Settable, so the handlers reach whichever Game is assigned when an event fires.
		/// </summary>
		public Game Game {
			get;
			set;
		}

		private void OnGameServerSync(bool success)
		{
			Game.IAPSales.OnServerSync(success);
		}

		private void OnSettingsNotificationsOnChangedEvent()
		{
			Game.NotificationScheduler.OnNotificationsOnChanged();
		}
	}
}
