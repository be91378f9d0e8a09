/*
 * Copies the island's population into CurrentValue on every PopulationChangedEvent, replacing the
 * saved value rather than adding to it.
 */
namespace PELNEZA
{
	public class RewardProgressPopulation : RewardProgress
	{
		private Population _population;

		public RewardProgressPopulation(RewardProperties props, Balance balance, Population population) : base(props, balance)
		{
			_population = population;
		}

		/// <summary>
		/// _population is set only in ResolveDependencies for loaded data, so that call must come
		/// before RegisterForGameEvents.
		/// </summary>
		public RewardProgressPopulation(StorageDictionary dict) : base(dict)
		{

		}

		public override void ResolveDependencies(Game game)
		{
			base.ResolveDependencies(game);

			_population = game.Island.Population;
		}

		public override void RegisterForGameEvents()
		{
			_population.PopulationChangedEvent += OnPopulationChanged;
		}

		public override void UnregisterForGameEvents()
		{
			_population.PopulationChangedEvent -= OnPopulationChanged;
		}

		private void OnPopulationChanged(long oldvalue, long newvalue)
		{
			CurrentValue = newvalue;
		}
	}
}
