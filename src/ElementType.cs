namespace PELNEZA
{
	/// <summary>
	/// The ground of one grid tile, as the island's tile file numbers it. None is off the island:
	/// nothing is built there.
	/// </summary>
	public enum ElementType
	{
		None = 0,
		Land = 1,
		Beach = 2,
		Water = 3,
		Shore = 4
	}
}
