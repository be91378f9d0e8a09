namespace PELNEZA
{
	/// <summary>
	/// Anything that stands on the grid: buildings, roads, expansions.
	/// </summary>
	public interface IGridObject
	{
		event IsometricGrid.MovedEventHandler MovedEvent;
		event IsometricGrid.FlippedEventHandler FlippedEvent;

		/// <summary>
		/// The ground the object stands on.
		/// </summary>
		ElementType ElementType { get; }
		GridArea Area { get; }
		bool IsFlipped { get; }
	}
}
