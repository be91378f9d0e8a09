using PELNEZA.Translation;
using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// Shows the WrapUpTutorial: the advisor's closing words, which a tap moves on, then a pointer
    /// at the HUD's advisor button until the advisor opens; then the tutorial is done.
    /// </summary>
    public class WrapUpTutorialView : TutorialView<WrapUpTutorial>
    {
        protected override void OnTutorialStepChanged()
        {
            base.OnTutorialStepChanged();

            switch (_tutorial.Step)
            {
                case WrapUpTutorial.TutorialStep.TextWrapUp:
                    _tutorialDirectorView.ScreenClickedEvent += OnScreenClickedEvent;
                    _tutorialDirectorView.ShowCityAdvisor(TutorialDirectorView.TextPositionType.AdvisorDefault,
                                                          Localization.Key("tutorial_wrap_up"), false, true);
                    break;
                case WrapUpTutorial.TutorialStep.PointCityAdvisor:
                    // The pointer waits until no popup covers the HUD.
                    if (!_tutorial.PopupManager.IsShowingPopup)
                    {
                        _tutorialDirectorView.ShowPointer(TutorialDirectorView.PointerType.AdvisorButton);
                    }
                    break;
                case WrapUpTutorial.TutorialStep.HideQuitButton:
                    // The guidance is hidden already (base); the tutorial finishes unless it ended
                    // early.
                    _tutorial.QuitButtonHidden();
                    break;
                default:
                    Debug.LogWarningFormat("Unknown Tutorial '{0}' Step '{1}'", _tutorial.Type, _tutorial.Step);
                    break;
            }
        }

        protected override void OnScreenClickedEvent()
        {
            SingletonMonobehaviour<AudioPlayer>.Instance.Play(Clip.Click);

            if (_tutorial.Step == WrapUpTutorial.TutorialStep.TextWrapUp)
            {
                _tutorialDirectorView.HideCityAdvisor();
                _tutorial.TextShown();
            }
        }

        protected override void OnPopupShown(Popup popup)
        {
            base.OnPopupShown(popup);

            if (popup is CityAdvisorPopup)
            {
                _tutorial.CityAdvisorPopupOpened();
            }
        }
    }
}
