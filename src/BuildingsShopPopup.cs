/*
 * Builds and runs the shop list for one category. Open reads the category from its request, turns
 * that category's name list into building properties in list order and makes one item view per
 * building. Each item is told whether the current XP level unlocks it, whether it is priced in
 * gold and whether it still counts as unseen. The item's tap comes back to OnBuildingClicked,
 * which asks for the preview info popup. ScrollTo and DisableScrolling work on the items made by
 * Open, and Close destroys them.
 */
using System.Collections.Generic;
using PELNEZA.Extensions;
using PELNEZA.Translation;
using UnityEngine;
using UnityEngine.UI;

namespace PELNEZA
{
    /// <summary>
    /// One building of the shop's list: its name, picture and price, or, while it is locked, the
    /// level that unlocks it. A building the player has not seen yet is marked new.
    /// </summary>
    public class BuildingsShopItemView : MonoBehaviour
    {
        [SerializeField] LocalizedText _nameText = null;
        [SerializeField] Image _buildingImage = null;
        [SerializeField] LocalizedText _costText = null;
        [SerializeField] GameObject _lockedSign = null;
        [SerializeField] LocalizedText _unlockLevelText = null;
        [SerializeField] GameObject _newBadge = null;

        BuildingsShopPopup _popup;

        public BuildingProperties BuildingProps { get; private set; }

        public void Init(BuildingsShopPopup popup, BuildingProperties buildingProps, bool unlocked, bool buyWithGold, bool unseen)
        {
            _popup = popup;
            BuildingProps = buildingProps;
            name = "shop_" + buildingProps.BuildingName;

            _nameText.LocalizedString = Localization.Key(buildingProps.StringReference);
            BuildingView buildingView = BuildingPrefabAssetCollection.Instance.GetAsset(buildingProps.BuildingName);
            // A building without a prefab gets an empty picture instead of failing on the missing
            // view.
            _buildingImage.sprite = buildingView != null ? buildingView.SpriteRenderer.sprite : null;
            // The price shown matches how the shop will charge: the gold cost when BuyWithGold
            // holds, else the normal construction cost.
            _costText.LocalizedString = Localization.Currency(buyWithGold ? buildingProps.ConstructionGoldCost : buildingProps.ConstructionCost);
            _costText.gameObject.SetActive(unlocked);
            _lockedSign.SetActive(!unlocked);
            _unlockLevelText.LocalizedString = Localization.Format(Localization.Key("shop_unlock_level"), Localization.Integer(buildingProps.UnlockLevel));
            _newBadge.SetActive(unseen);
        }

        public void OnClicked()
        {
            _popup.OnBuildingClicked(BuildingProps);
        }
    }

    /// <summary>
    /// The buildings of one shop category in the balance's order: the unlocked ones with their
    /// price, the others with their unlock level. Choosing an unlocked building previews it. Opening
    /// the list marks its buildings seen.
    /// </summary>
    public class BuildingsShopPopup : Popup
    {
        [SerializeField] BuildingsShopItemView _itemPrefab = null;
        [SerializeField] Transform _itemsParent = null;
        [SerializeField] ScrollRect _scrollRect = null;
        [SerializeField] LocalizedText _titleText = null;

        List<BuildingsShopItemView> _items = new List<BuildingsShopItemView>();

        public delegate void ScrollPositionChangedEventHandler(Vector2 position);

        /// <summary>
        /// The list was scrolled: 0 is its start, 1 its end.
        /// </summary>
        public event ScrollPositionChangedEventHandler ScrollPositionChangedEvent;

        void FireScrollPositionChangedEvent(Vector2 position)
        {
            if (ScrollPositionChangedEvent != null)
                ScrollPositionChangedEvent(position);
        }

        public ShopCategory Category { get; private set; }

        void Awake()
        {
            // Registered once in Awake rather than in Open, so reopening the popup adds no further
            // listener; subscribers get the scroll rect's normalized position.
            _scrollRect.onValueChanged.AddListener(FireScrollPositionChangedEvent);
        }

        public override void Open(PopupRequest request)
        {
            base.Open(request);

            Category = GetRequest<BuildingsShopPopupRequest>().Category;
            _titleText.LocalizedString = Localization.Key("shop_category_" + Category.ToString().ToLowerInvariant());

            var viewType = UnseenBuildingsTrackerUtils.ShopCategoryToViewType(Category);
            UnseenBuildingsTracker unseenBuildings = _game.UnseenBuildingsTracker;
            long level = _game.Balance.XPLevel.Level;

            List<BuildingProperties> buildings = GetBuildings(Category);
            for (int i = 0; i < buildings.Count; i++)
            {
                BuildingProperties props = buildings[i];
                // A building unlocks at its own level: at XP level 5, one with UnlockLevel 5 is
                // unlocked and one with 6 is not.
                bool unlocked = props.UnlockLevel <= level;

                BuildingsShopItemView item = _itemPrefab.InstantiatePrefab(_itemsParent);
                // The unseen flag is read before the removal below, so the new badge still shows
                // on this opening. Locked buildings get no badge and stay in the tracker until a
                // later opening finds them unlocked.
                item.Init(this, props, unlocked, BuyWithGold(props), unlocked && unseenBuildings.IsUnseenBuilding(viewType, props));
                _items.Add(item);

                if (unlocked)
                    unseenBuildings.RemoveUnseenBuilding(viewType, props);
            }

            // Undoes DisableScrolling from an earlier opening and starts the list at its left end.
            _scrollRect.enabled = true;
            _scrollRect.horizontalNormalizedPosition = 0f;
        }

        public override void Close()
        {
            DestroyItems(_items);
            base.Close();
        }

        /// <summary>
        /// Scrolls the list so that the building's item comes first into view.
        /// </summary>
        public void ScrollTo(BuildingProperties buildingProps)
        {
            // Items are matched by building name; when none matches, the list stays where it is.
            int index = _items.FindIndex(item => item.BuildingProps.BuildingName == buildingProps.BuildingName);
            if (index < 0)
                return;

            // With 5 items, index 2 gives 2 / 4 = 0.5. With a single item the position is 0, which
            // also avoids dividing by zero.
            _scrollRect.horizontalNormalizedPosition = _items.Count > 1 ? (float)index / (_items.Count - 1) : 0f;
        }

        /// <summary>
        /// The list stays where it is until the popup opens again.
        /// </summary>
        public void DisableScrolling()
        {
            _scrollRect.enabled = false;
        }

        public void OnBuildingClicked(BuildingProperties buildingProps)
        {
            // The level is checked again at tap time, so a locked item does nothing and plays no
            // click sound.
            if (buildingProps.UnlockLevel > _game.Balance.XPLevel.Level)
                return;

            SingletonMonobehaviour<AudioPlayer>.Instance.Play(Clip.Click);
            _game.PopupManager.RequestPopup(new PreviewBuildingInfoPopupRequest(buildingProps, BuyWithGold(buildingProps)));
        }

        /// <summary>
        /// As the island charges it: past its facility limit a building with a gold price is sold
        /// for gold.
        /// </summary>
        bool BuyWithGold(BuildingProperties buildingProps)
        {
            // A building with no gold price is always sold for its normal cost.
            if (buildingProps.ConstructionGoldCost.IsEmpty())
                return false;

            // Every building on the island with the same name counts. With MaxFacilities 3, two
            // built means the normal price and three built means gold.
            int alreadyBuilt = _game.Island.GetBuildingCount(b => b.Props.BuildingName == buildingProps.BuildingName);
            return alreadyBuilt >= buildingProps.MaxFacilities;
        }

        List<BuildingProperties> GetBuildings(ShopCategory category)
        {
            List<string> names;
            switch (category)
            {
                case ShopCategory.Residential:
                    names = _game.Props.ResidentialBuildingNames;
                    break;
                case ShopCategory.Commercial:
                    names = _game.Props.CommercialBuildingNames;
                    break;
                case ShopCategory.Community:
                    names = _game.Props.CommunityBuildingNames;
                    break;
                // Decoration and any other category not named above fall back to the decoration
                // list.
                default:
                    names = _game.Props.DecorationBuildingNames;
                    break;
            }

            var buildings = new List<BuildingProperties>();
            for (int i = 0; i < names.Count; i++)
            {
                // Properties are looked up by name, so the list keeps the order of the game's name
                // list.
                buildings.Add(_game.Props.GetProperties<BuildingProperties>(names[i]));
            }
            return buildings;
        }
    }
}
