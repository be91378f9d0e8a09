/*
 * Drives the on-screen side of the commercial building tutorial: for each tutorial step it shows
 * advisor text, pointers or masks, and it reports clicks and build confirmation back to the
 * tutorial. It also follows the buildings shop popup and build confirm popup as they open and
 * close, holding each one while open and subscribing to its scroll or build-confirmed event.
 * Several popup handlers call OnTutorialStepChanged again so the current step's hints are redrawn
 * once the popup they depend on exists. Deinit drops any popup still held.
 */
using UnityEngine;
using System;
using PELNEZA.Translation;

namespace PELNEZA
{
    public class CommercialBuildingTutorialView : TutorialView<CommercialBuildingTutorial>
    {
        #region Unity
        
        public CommercialBuildingTutorialView()
        {
            
        }

        #endregion
        #region View

        /// <summary>
        /// Unsubscribes from whichever popups are still held, so their events no longer reach this
        /// view after teardown, then runs base teardown.
        /// </summary>
        public override void Deinit()
        {
            if (_buildingsShopPopup != null)
            {
                _buildingsShopPopup.ScrollPositionChangedEvent -= OnBuildingsShopMenuScrollPositionChanged;
                _buildingsShopPopup = null;
            }
            if (_buildConfirmPopup != null)
            {
                _buildConfirmPopup.BuildConfirmedEvent -= OnBuildConfirmed;
                _buildConfirmPopup = null;
            }

            base.Deinit();
        }
        
        /// <summary>
        /// Runs on each step change and again from the popup handlers; steps that expect a popup
        /// record its type in _currentStepPopup.
        /// </summary>
        protected override void OnTutorialStepChanged()
        {
            base.OnTutorialStepChanged();
            
            switch (_tutorial.Step)
            {
                case CommercialBuildingTutorial.TutorialStep.PointerShopMenu:
                    // Advisor text and pointer appear only when no popup is open.
                    if (!_tutorial.PopupManager.IsShowingPopup)
                    {
                        _tutorialDirectorView.ShowCityAdvisor(TutorialDirectorView.TextPositionType.AdvisorDefault,
                                                              Localization.Format(Localization.Key("tutorial_time_to_earn_money")), false, false);
                        _tutorialDirectorView.ShowPointer(TutorialDirectorView.PointerType.ShopMenu);
                    }
                    break;
                case CommercialBuildingTutorial.TutorialStep.TextBuildCommercialBuilding:
                    // The click subscription lets OnScreenClickedEvent advance this step; the
                    // building's string reference is passed as the format argument.
                    _tutorialDirectorView.ScreenClickedEvent += OnScreenClickedEvent;
                    _tutorialDirectorView.ShowCityAdvisor(TutorialDirectorView.TextPositionType.AdvisorDefault,
                                                          Localization.Format(Localization.Key("tutorial_commercial_tab"), Localization.Key(_tutorial.BuildingProperties.StringReference)), false, true);
				    break;
                case CommercialBuildingTutorial.TutorialStep.PointerShopCommercialCategoryButton:
                    _currentStepPopup = typeof(ShopPopup);
                    _tutorialDirectorView.ShowPointer(TutorialDirectorView.PointerType.ShopMenuCommercialCategory);
                    break;
                case CommercialBuildingTutorial.TutorialStep.PointerFirstShopItem:
                    _currentStepPopup = typeof(BuildingsShopPopup);
                    // The flag records that the pointer is visible, so the scroll handler can hide
                    // it once and re-run this step to show it again.
                    _showingFirstShopItemPointer = true;
                    _tutorialDirectorView.ShowPointer(TutorialDirectorView.PointerType.BuildingShopPopupFirstShopItem);
                    _tutorialDirectorView.ShowMask(TutorialDirectorView.MaskType.BuildingShopPopupFirstShopItem, false);
                    break;
                case CommercialBuildingTutorial.TutorialStep.PreviewBuilding:
                case CommercialBuildingTutorial.TutorialStep.WaitForBuildConfirmPopup:
                case CommercialBuildingTutorial.TutorialStep.BuildingPlaced:
                    // Do nothing
                    break;
                case CommercialBuildingTutorial.TutorialStep.PointerConfirmPlace:
                    _currentStepPopup = typeof(BuildConfirmPopup);
                    // Acts only once the confirm popup is held and open; until then OnPopupShown
                    // for BuildConfirmPopup calls this method again to finish the step.
                    if (_buildConfirmPopup != null && _buildConfirmPopup.IsOpen)
                    {
                        var previewBuilding = _buildConfirmPopup.BuilderView.PreviewBuilding;
                        var placeLocation = _tutorial.GetBuildLocation();
                        // With no build location the preview stays where it is, but the camera
                        // still scrolls to its area centre plus the offset.
                        if (placeLocation != null)
                        {
                            previewBuilding.MoveTo(placeLocation);
                            previewBuilding.IsFlipped = _tutorial.Props.IsBuildingFlipped;
                        }
                        _tutorial.CameraOperator.ScrollTo(previewBuilding.Area.Center + CityAdvisorBuildingScrollToOffset);

                        _tutorialDirectorView.ShowPointer(TutorialDirectorView.PointerType.BuildConfirmPopupOKButton);
                    }
                    break;
                default:
                    Debug.LogWarningFormat("Unknown Tutorial '{0}' Step '{1}'", _tutorial.Type, _tutorial.Step);
                    break;
            }
        }

        protected override void OnScreenClickedEvent()
        {
            // The click sound plays on every click, but only the commercial text step hides the
            // advisor and tells the tutorial the text was read.
            SingletonMonobehaviour<AudioPlayer>.Instance.Play(Clip.Click);
            
            switch (_tutorial.Step)
            {
                case CommercialBuildingTutorial.TutorialStep.TextBuildCommercialBuilding:
                    _tutorialDirectorView.HideCityAdvisor();
                    _tutorial.TextShown();
                    break;
                default:
                    break;
            }
        }
        
        protected override void OnPopupShown(Popup popup)
        {
            if (popup is BuildingsShopPopup)
            {
                // Any earlier shop popup's scroll subscription is removed first so replacing the
                // held popup leaves no handler on the old one.
                if (_buildingsShopPopup != null)
                {
                    _buildingsShopPopup.ScrollPositionChangedEvent -= OnBuildingsShopMenuScrollPositionChanged;
                }
                _buildingsShopPopup = (BuildingsShopPopup)popup;
                // In the commercial category the list is scrolled to the tutorial building and
                // then locked; any other category hides the pointer.
                if (_buildingsShopPopup.Category == ShopCategory.Commercial)
                {
                    _buildingsShopPopup.ScrollTo(_tutorial.BuildingProperties);
                    _buildingsShopPopup.ScrollPositionChangedEvent += OnBuildingsShopMenuScrollPositionChanged;
                    _buildingsShopPopup.DisableScrolling();
                }
                else
                {
                    _tutorialDirectorView.HidePointer();
    }
            } 
            else if (popup is IAPShopPopup)
            {
                _tutorialDirectorView.HidePointer();
            } 
            else if (popup is BuildConfirmPopup)
            {
                // Holding the popup and re-running the step lets PointerConfirmPlace move the
                // preview and show the OK pointer.
                _buildConfirmPopup = (BuildConfirmPopup)popup;
                _buildConfirmPopup.BuildConfirmedEvent += OnBuildConfirmed;
                OnTutorialStepChanged();
            }
            else if (!(popup is ShopPopup))
            {
                base.OnPopupShown(popup);
            }
        }
        
        protected override void OnPopupHidden(Popup popup)
        {
            // Closing a non-commercial buildings shop re-runs the step, restoring the pointer
            // hidden when that category opened.
            if (popup is BuildingsShopPopup && _buildingsShopPopup != null)
            {
                _buildingsShopPopup.ScrollPositionChangedEvent -= OnBuildingsShopMenuScrollPositionChanged;
                if (_buildingsShopPopup.Category != ShopCategory.Commercial)
                {
                    OnTutorialStepChanged();
                }
                _buildingsShopPopup = null;
            }
            else if (popup is BuildConfirmPopup && _buildConfirmPopup != null)
            {
                _buildConfirmPopup.BuildConfirmedEvent -= OnBuildConfirmed;
                _buildConfirmPopup = null;
            }
            // Base handling runs for every hidden popup, after the held references are cleared.
            base.OnPopupHidden(popup);
        }
        
        private void OnBuildingsShopMenuScrollPositionChanged(Vector2 position)
        {
            // Scroll changes matter only while pointing at the first shop item.
            switch (_tutorial.Step)
            {
                case CommercialBuildingTutorial.TutorialStep.PointerFirstShopItem:
                    // fuzzy compare 
                    if (position.x < 0.00221f)
                    {
                        // Back below the threshold with the pointer hidden, re-running the step
                        // sets the flag and shows the pointer and mask again.
                        if (!_showingFirstShopItemPointer)
                        {
                            OnTutorialStepChanged();
                        }
                    }
                    else if (_showingFirstShopItemPointer)
                    {
                        _showingFirstShopItemPointer = false;
                        _tutorialDirectorView.HidePointer();
                    }
                    break;
            }
        }
        
        private void OnBuildConfirmed(BuildConfirmPopup buildConfirmPopup)
        {
            // The subscription and reference are cleared before the tutorial is notified, so the
            // popup is no longer held when the tutorial advances.
            if (_buildConfirmPopup != null)
            {
                _buildConfirmPopup.BuildConfirmedEvent -= OnBuildConfirmed;
                _buildConfirmPopup = null;
            }
            _tutorial.BuildConfirmed();
        }

        #endregion
        #region Members
        
        /// <summary>
        /// True while the first shop item pointer is on screen.
        /// </summary>
        private bool _showingFirstShopItemPointer = false;
        /// <summary>
        /// Held only while a buildings shop popup is open; cleared on hide and in Deinit.
        /// </summary>
        private BuildingsShopPopup _buildingsShopPopup = null;
        /// <summary>
        /// Held from the confirm popup being shown until it hides, confirms or Deinit runs.
        /// </summary>
        private BuildConfirmPopup _buildConfirmPopup = null;
        
        #endregion
    }
}
