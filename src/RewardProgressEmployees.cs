/*
 * Copies the population's employee count into CurrentValue on every EmployeesChangedEvent, so the
 * value is replaced rather than added to.
 */
namespace PELNEZA
{
	public class RewardProgressEmployees : RewardProgress
	{
		private Population _population;

		public RewardProgressEmployees(RewardProperties props, Balance balance, Population population) : base(props, balance)
		{
			_population = population;
		}

		/// <summary>
		/// _population stays null until ResolveDependencies runs, which must happen before
		/// RegisterForGameEvents.
		/// </summary>
		public RewardProgressEmployees(StorageDictionary dict) : base(dict)
		{

		}

		public override void ResolveDependencies(Game game)
		{
			base.ResolveDependencies(game);

			_population = game.Island.Population;
		}

		public override void RegisterForGameEvents()
		{
			_population.EmployeesChangedEvent += OnEmployeesChanged;
		}

		public override void UnregisterForGameEvents()
		{
			_population.EmployeesChangedEvent -= OnEmployeesChanged;
		}

		private void OnEmployeesChanged(long oldvalue, long newvalue)
		{
			CurrentValue = newvalue;
		}
	}
}
