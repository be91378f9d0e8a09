/*
 * Raises reward progress by the cash amount passed to each profit-collected callback inherited
 * from the base class.
 */
namespace PELNEZA
{
	public class RewardProgressCollectProfitCash: RewardProgressCollectProfitBase
	{
		public RewardProgressCollectProfitCash(StorageDictionary dict) : base(dict) { }
		public RewardProgressCollectProfitCash(RewardProperties props, Balance balance, Island island) : base(props, balance, island) { }

		protected override void OnProfitCollected(CommercialBuilding building, Currencies profit) {
			// Only the cash currency counts, so a profit of 50 cash adds 50.
			CurrentValue += profit.GetValue(CurrencyType.Cash);
		}
	}
}
