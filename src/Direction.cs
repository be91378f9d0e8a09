namespace PELNEZA
{
	/// <summary>
	/// The four diagonal directions of the isometric grid, clockwise from NE. NE is +V, SE is -U,
	/// SW is -V and NW is +U.
	/// </summary>
	public enum Direction
	{
		None,
		NE,
		SE,
		SW,
		NW
	}
}
