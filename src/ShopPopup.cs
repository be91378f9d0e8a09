using PELNEZA.Translation;
using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// The shop's categories, each with the count of its unlocked buildings the player has not
    /// seen yet. Choosing one opens the list of its buildings over the shop.
    /// </summary>
    public class ShopPopup : Popup
    {
        [SerializeField] LocalizedText _residentialBadgeText = null;
        [SerializeField] LocalizedText _commercialBadgeText = null;
        [SerializeField] LocalizedText _communityBadgeText = null;
        [SerializeField] LocalizedText _decorationBadgeText = null;

        public override void Open(PopupRequest request)
        {
            base.Open(request);
            UpdateBadges();
        }

        /// <summary>
        /// Shown again when the list over it closes, with the buildings seen there no longer new.
        /// </summary>
        public override void Show()
        {
            base.Show();
            UpdateBadges();
        }

        public void OnResidentialClicked()
        {
            OpenCategory(ShopCategory.Residential);
        }

        public void OnCommercialClicked()
        {
            OpenCategory(ShopCategory.Commercial);
        }

        public void OnCommunityClicked()
        {
            OpenCategory(ShopCategory.Community);
        }

        public void OnDecorationClicked()
        {
            OpenCategory(ShopCategory.Decoration);
        }

        void OpenCategory(ShopCategory category)
        {
            SingletonMonobehaviour<AudioPlayer>.Instance.Play(Clip.Click);
            _game.PopupManager.RequestPopup(new BuildingsShopPopupRequest(category));
        }

        void UpdateBadges()
        {
            UpdateBadge(_residentialBadgeText, ShopCategory.Residential);
            UpdateBadge(_commercialBadgeText, ShopCategory.Commercial);
            UpdateBadge(_communityBadgeText, ShopCategory.Community);
            UpdateBadge(_decorationBadgeText, ShopCategory.Decoration);
        }

        void UpdateBadge(LocalizedText badgeText, ShopCategory category)
        {
            int count = _game.UnseenBuildingsTracker.GetUnseenBuildingsCount(UnseenBuildingsTrackerUtils.ShopCategoryToViewType(category));
            badgeText.gameObject.SetActive(count > 0);
            badgeText.LocalizedString = Localization.Integer(count);
        }
    }
}
