namespace PELNEZA
{
	/// <summary>
	/// The sound effects that AudioPlayer plays.
	/// </summary>
	public enum Clip
	{
		Click,
		Build,
		Insert,
	}
}
