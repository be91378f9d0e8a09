namespace PELNEZA
{
	/// <summary>
	/// A building's construction, in the order it runs (saved as the number). Building is the
	/// reward code's name for Constructing.
	/// </summary>
	public enum ConstructionState
	{
		Constructing = 0,
		Constructed = 1,
		Completed = 2,
		Demolishing = 3,
		Demolished = 4,
		Building = Constructing
	}
}
