/*
 * Wires the in-game heads-up display to one city island. Init hands each child view the game
 * models it shows, and the public click handlers play sounds, request popups or flip island
 * display flags. Init must run before the handlers, and only the shop and road handlers check for
 * that, doing nothing otherwise. The two toggle handlers keep their button icons in step with the
 * island flags they flip.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PELNEZA {
    
    public class HUDView : MonoBehaviour {
        
        [SerializeField] private XPLevelView          _xpLevelView;
        [SerializeField] private HappinessView        _happinessView;
		[SerializeField] private PopulationView       _populationview;
		[SerializeField] private EmployeesView        _employeesView;
		[SerializeField] private HUDCurrencyView[]    _currencyViews;
        [SerializeField] private VideoButtonView      _videoButtonView;
        [SerializeField] private ShopBadgeView        _shopBadgeView;
        [SerializeField] private RewardsView          _rewardsView;
		/// <summary>
		/// Each icon's sprite switches between the active and inactive toggle sprites to mirror the
		/// island's balloon and hidden-building flags.
		/// </summary>
		[SerializeField] private Image                _upgradeLevelsButtonActiveIcon;
		[SerializeField] private Image                _hideBuildingsButtonActiveIcon;
		[SerializeField] private Sprite               _toggleActiveSprite;
		[SerializeField] private Sprite               _toggleInactiveSprite;

        /// <summary>
        /// Stays null until Init runs, and the shop and road handlers use that to ignore clicks.
        /// </summary>
        private CityIsland _cityIsland;
		private Settings   _settings;

        public void Init(CityIsland cityIsland, GridView gridView, CameraOperator2DView cameraOperator) {
            _cityIsland = cityIsland;
			// Settings are read once here and passed as they are to the settings popup.
			_settings   = _cityIsland.Forever.Settings;
	
            _xpLevelView.Init(_cityIsland.Game.Balance, _cityIsland.Game.Props, _cityIsland.Game.PopupManager);
            _happinessView.Init(_cityIsland.Game.Island.Population);
            _populationview.Init(_cityIsland.Game.Island.Population);
            _employeesView.Init(_cityIsland.Game.Island.Population);
            _videoButtonView.Init(_cityIsland.Game.HUDVideoAds);
            _rewardsView.Init(_cityIsland.Game.PopupManager, _cityIsland.Game.RewardManager);

			// Every currency view gets the same balance and popup manager, and an empty array
			// skips this step.
			for (int i = 0; i < _currencyViews.Length; i++) {
				_currencyViews[i].Init(_cityIsland.Game.Balance, _cityIsland.Game.PopupManager);
			}

            // The cityIsland parameter is the same object just stored in _cityIsland.
            _shopBadgeView.Init(cityIsland.Game);
		}
        
        public void OnShopButtonClicked() {
            if (_cityIsland != null) {
                AudioPlayer.Instance.Play(Clip.Click);
                _cityIsland.Game.PopupManager.RequestPopup(new ShopPopupRequest());
            }
        }

        public void OnRoadButtonClicked() {
            if (_cityIsland != null) {
                AudioPlayer.Instance.Play(Clip.Click);
                _cityIsland.Game.PopupManager.RequestPopup(new RoadConfirmPopupRequest(_cityIsland.Game.RoadBuilder));
            }
        }

		/// <summary>
		/// Relies on Init having run, since _cityIsland is used here without a null check, as in
		/// the handlers below.
		/// </summary>
		public void OnSettingsButtonClicked() {
			_cityIsland.Game.PopupManager.RequestPopup(new SettingsPopupRequest(_cityIsland, _settings)); 
		}

		public void OnShowLevelBalloonsClicked() {
            // ^= true flips the flag, so false becomes true and true becomes false, and the icon
            // is then picked from the new value.
            _cityIsland.Game.Island.ShowUpgradeLevelBalloons  ^= true;
			_upgradeLevelsButtonActiveIcon.sprite               = _cityIsland.Game.Island.ShowUpgradeLevelBalloons ? _toggleActiveSprite : _toggleInactiveSprite;
		}

		public void OnHideBuildingSpritesClicked() {
            _cityIsland.Game.Island.HideBuildingSprites ^= true;
			_hideBuildingsButtonActiveIcon.sprite        = _cityIsland.Game.Island.HideBuildingSprites ? _toggleActiveSprite : _toggleInactiveSprite;

			// Hiding building sprites asks the OverlayManager to disable interaction, with this
			// view as the requester. Showing them again makes the matching enable request from the
			// same requester.
			if (_cityIsland.Game.Island.HideBuildingSprites) {
				OverlayManager.Instance.DisableInteractionRequest(this);
            } else {
	            OverlayManager.Instance.EnableInteractionRequest(this);
            }
		}

		public void OnDemolishButtonClicked() {
            _cityIsland.Game.PopupManager.RequestPopup(new DemolishConfirmPopupRequest());
        }

        public void OnRewardsButtonClicked() {
            _cityIsland.Game.PopupManager.RequestPopup(new RewardListPopupRequest());
        }

        public void OnTimewarpButtonClicked() {
            _cityIsland.Game.PopupManager.RequestPopup(new TimewarpPopupRequest());
        }

        public void OnSocialButtonClicked() {
            _cityIsland.Game.PopupManager.RequestPopup(new SocialPopupRequest());
        }

        public void OnAdvisorButtonClicked() {
            _cityIsland.Game.PopupManager.RequestPopup(new BigCityAdvisorPopupRequest(false));
        }
    }
}
