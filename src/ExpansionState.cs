namespace PELNEZA
{
	/// <summary>
	/// An expansion is Locked until bought, Bought until unlocked, then Unlocked (saved as the
	/// number; Locked is the default).
	/// </summary>
	public enum ExpansionState
	{
		Locked = 0,
		Bought = 1,
		Unlocked = 2
	}
}
