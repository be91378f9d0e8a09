using UnityEngine;
using UnityEngine.UI;

namespace PELNEZA.Translation
{
	/// <summary>
	/// Shows its LocalizedString in the Text beside it, and shows it again in the new language when
	/// the language changes while it is enabled (or when it is enabled again).
	/// </summary>
	[RequireComponent(typeof(Text))]
	public class LocalizedText : MonoBehaviour
	{
		private Text _text;
		private ILocalizedString _localizedString;

		public ILocalizedString LocalizedString
		{
			get { return _localizedString; }
			set
			{
				_localizedString = value;
				UpdateText();
			}
		}

		private void OnEnable()
		{
			Localization.LanguageChangedEvent += UpdateText;
			UpdateText();
		}

		private void OnDisable()
		{
			Localization.LanguageChangedEvent -= UpdateText;
		}

		private void UpdateText()
		{
			// Until a string is given, the Text keeps what it shows.
			if (_localizedString == null)
			{
				return;
			}
			if (_text == null)
			{
				_text = GetComponent<Text>();
			}
			_text.text = _localizedString.Translate();
		}
	}
}
