namespace PELNEZA
{
	/// <summary>
	/// A reward riding on a road agent. It ends collected (the reward is paid), expired, or
	/// dismissed when its road agent is removed.
	/// </summary>
	public class Balloon
	{
		public delegate void BalloonEventHandler(Balloon balloon);

		public event BalloonEventHandler BalloonCollectedEvent;
		public event BalloonEventHandler BalloonExpiredEvent;
		public event BalloonEventHandler BalloonDismissedEvent;

		private void FireEvent(BalloonEventHandler handler)
		{
			if (handler != null)
				handler(this);
		}

		private Balance _balance;

		public Balloon(Currency reward, Balance balance, Properties props, RoadAgent roadAgent)
		{
			Reward = reward;
			_balance = balance;
			BalloonExpirationSeconds = props.BalloonGeneratorProperties.BalloonExpirationSeconds;
			RoadAgent = roadAgent;
			RoadAgent.RemovedEvent += OnRoadAgentRemoved;
		}

		public Currency Reward { get; private set; }
		public RoadAgent RoadAgent { get; private set; }
		public int BalloonExpirationSeconds { get; private set; }

		public void Collect()
		{
			_balance.EarnCurrencies(Reward, this);
			FireEvent(BalloonCollectedEvent);
		}

		public void Expire()
		{
			FireEvent(BalloonExpiredEvent);
		}

		private void OnRoadAgentRemoved(RoadAgent roadAgent)
		{
			FireEvent(BalloonDismissedEvent);
		}
	}
}
