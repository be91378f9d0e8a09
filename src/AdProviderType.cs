namespace PELNEZA
{
	/// <summary>
	/// The ad networks that the balance's provider sequences name (matched case-insensitively).
	/// </summary>
	public enum AdProviderType
	{
		Vungle
	}
}
