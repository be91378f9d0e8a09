/*
 * Raises reward progress by one on each profit-collected callback, whatever the building or
 * profit.
 */
namespace PELNEZA
{
	public class RewardProgressCollectProfitCount: RewardProgressCollectProfitBase
	{
		public RewardProgressCollectProfitCount(StorageDictionary dict) : base(dict) { }
		public RewardProgressCollectProfitCount(RewardProperties props, Balance balance, Island island) : base(props, balance, island) { }

		protected override void OnProfitCollected(CommercialBuilding building, Currencies profit) {
			// Counts collections, not amounts, so an empty profit still adds one.
			CurrentValue++;
		}
	}
}
