namespace PELNEZA
{
	/// <summary>
	/// Flags: a crossing tile holds both Road and Path.
	/// </summary>
	[System.Flags]
	public enum RoadType
	{
		None = 0,
		Road = 1,
		Path = 2
	}
}
