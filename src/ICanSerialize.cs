namespace PELNEZA
{
	/// <summary>
	/// A part of the saved state: writes itself into a storage dictionary, which its owner keeps
	/// under the part's key.
	/// </summary>
	public interface ICanSerialize
	{
		StorageDictionary Serialize();
	}
}
