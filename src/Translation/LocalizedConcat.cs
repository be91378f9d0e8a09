namespace PELNEZA.Translation
{
	/// <summary>
	/// Its parts one after the other, each translated when the whole is.
	/// </summary>
	public class LocalizedConcat : ILocalizedString
	{
		private ILocalizedString[] _parts;

		public LocalizedConcat(params ILocalizedString[] parts)
		{
			_parts = parts;
		}

		public string Translate()
		{
			string[] texts = new string[_parts.Length];
			for (int i = 0; i < _parts.Length; ++i)
			{
				texts[i] = _parts[i].Translate();
			}
			return string.Concat(texts);
		}

		public override string ToString()
		{
			return "[Concat=" + string.Join<ILocalizedString>(",", _parts) + "]";
		}
	}
}
