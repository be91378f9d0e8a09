namespace IXBERO.Storage
{
	/// <summary>
	/// What went wrong with the stored files: a save that found the disk full, or a section whose
	/// file could not be read.
	/// </summary>
	public enum StorageWarning
	{
		None,
		DiskFull,
		ReadFailed
	}
}
