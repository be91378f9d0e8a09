namespace IXBERO.Storage
{
	/// <summary>
	/// The storage sections: Forever outlives every game, Game is emptied when a new game starts.
	/// </summary>
	public enum StorageLifecycle
	{
		Forever,
		Game
	}
}
