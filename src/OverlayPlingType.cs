namespace PELNEZA
{
	/// <summary>
	/// The plings that pop up over a grid object when something is collected there; the
	/// OverlayPlingAssetCollection holds a prefab under each name.
	/// </summary>
	public enum OverlayPlingType
	{
		CashPling,
		GoldPling,
		XpPling,
	}
}
