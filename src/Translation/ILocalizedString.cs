namespace PELNEZA.Translation
{
	/// <summary>
	/// A text shown to the player. It is kept as what it is made of (a key, a number, a pattern and
	/// its arguments ...), so Translate gives it in the language current at that call.
	/// </summary>
	public interface ILocalizedString
	{
		string Translate();
	}
}
