namespace PELNEZAMigrator
{
	/// <summary>
	/// Brings data stored by an earlier version of the game into the current form; it runs before
	/// storage is read.
	/// </summary>
	public static class Migrator
	{
		/// <summary>
		/// The storage has kept one form since its first version, so there is nothing to migrate
		/// at this version.
		/// </summary>
		public static void Migrate()
		{
		}
	}
}
