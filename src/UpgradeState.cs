namespace PELNEZA
{
	/// <summary>
	/// A building's upgrade level is Completed between upgrades (saved as 1, the default) and
	/// Upgrading while one runs.
	/// </summary>
	public enum UpgradeState
	{
		Upgrading = 0,
		Completed = 1
	}
}
