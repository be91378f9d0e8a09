using PELNEZA.Translation;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace PELNEZA
{
	/// <summary>
	/// A message on the welcome screen with an OK button. A text given as null stays empty and
	/// the OK button shows only with a label; it closes the message, then runs its action. The
	/// welcome screen's messages have no cancel button: cancelLabel and cancelAction are not used.
	/// </summary>
	public class WelcomeMessageView : MonoBehaviour
	{
		[SerializeField] private LocalizedText _titleLabel;

		[SerializeField] private LocalizedText _messageLabel;

		[SerializeField] private Image _icon;

		[SerializeField] private GameObject _okButton;

		[SerializeField] private LocalizedText _okButtonLabel;

		private UnityAction _okAction;

		public void Show(ILocalizedString title, ILocalizedString message, Sprite icon, ILocalizedString okLabel,
			ILocalizedString cancelLabel, UnityAction okAction, UnityAction cancelAction)
		{
			_okAction = okAction;

			SetLabel(_titleLabel, title);
			SetLabel(_messageLabel, message);
			_icon.sprite = icon;
			_okButton.SetActive(okLabel != null);
			SetLabel(_okButtonLabel, okLabel);

			gameObject.SetActive(true);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}

		public void OnOkClicked()
		{
			UnityAction action = _okAction;
			_okAction = null;
			Hide();

			if (action != null)
			{
				action();
			}
		}

		private static void SetLabel(LocalizedText label, ILocalizedString text)
		{
			label.LocalizedString = text ?? Localization.Literal(string.Empty);
		}
	}
}
