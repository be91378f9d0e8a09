using PELNEZA.Translation;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace PELNEZA
{
	/// <summary>
	/// A message on the welcome screen with up to two buttons. A text given as null stays empty and
	/// a button without a label is not shown; a button closes the message, then runs its action.
	/// </summary>
	public class WelcomeMessageView : MonoBehaviour
	{
		[SerializeField] private LocalizedText _titleLabel;

		[SerializeField] private LocalizedText _messageLabel;

		[SerializeField] private Image _icon;

		[SerializeField] private GameObject _okButton;

		[SerializeField] private LocalizedText _okButtonLabel;

		[SerializeField] private GameObject _cancelButton;

		[SerializeField] private LocalizedText _cancelButtonLabel;

		private UnityAction _okAction;

		private UnityAction _cancelAction;

		public void Show(ILocalizedString title, ILocalizedString message, Sprite icon, ILocalizedString okLabel,
			ILocalizedString cancelLabel, UnityAction okAction, UnityAction cancelAction)
		{
			_okAction = okAction;
			_cancelAction = cancelAction;

			SetLabel(_titleLabel, title);
			SetLabel(_messageLabel, message);
			_icon.sprite = icon;
			_okButton.SetActive(okLabel != null);
			SetLabel(_okButtonLabel, okLabel);
			_cancelButton.SetActive(cancelLabel != null);
			SetLabel(_cancelButtonLabel, cancelLabel);

			gameObject.SetActive(true);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}

		public void OnOkClicked()
		{
			Close(_okAction);
		}

		public void OnCancelClicked()
		{
			Close(_cancelAction);
		}

		private void Close(UnityAction action)
		{
			_okAction = null;
			_cancelAction = null;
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
