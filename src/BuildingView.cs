using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace PELNEZA
{
    /// <summary>
    /// Shows one building on the grid and follows its model. The icons over it tell of a running
    /// construction or upgrade (a timer whose tap speeds it up), of a demolition, of ready profit
    /// (a tap collects it), of a missing road or missing employees, and of its level while the
    /// island shows upgrade levels; while the building sprites are hidden only the icons meant for
    /// that stay. A tap on the building completes a finished construction, collects ready profit or
    /// opens the building's info.
    /// </summary>
    public class BuildingView : MonoBehaviour, IPointerClickHandler
    {
        private const int LevelIconLayer = 1;

        private static readonly Color DemolishTintColor = new Color(1.0f, 0.0f, 0.0f);

        [SerializeField]
        private SpriteRenderer _spriteRenderer;

        [SerializeField]
        private GridObjectView _gridObjectView;

        [SerializeField]
        private OverlayIconManager _overlayIconManager;

        [SerializeField]
        private CurrencyAnimationSource _currencyAnimSource;

        private GridView _gridView;
        private int _shownLevel = -1;

        public Building Building { get; private set; }

        public SpriteRenderer SpriteRenderer
        {
            get
            {
                return _spriteRenderer;
            }
        }

        private void OnDestroy()
        {
            if (Building != null)
            {
                Building.MovedEvent -= OnMoved;
                Building.BuildingHasRoadEvent -= OnBuildingHasRoad;
                Building.Construction.ConstructionFinishedEvent -= OnConstructionChanged;
                Building.Construction.ConstructionCompletedEvent -= OnConstructionChanged;
                Building.Construction.DemolishStartedEvent -= OnConstructionChanged;
                Building.UpgradeLevel.UpgradeStartedEvent -= OnUpgradeChanged;
                Building.UpgradeLevel.UpgradeCompletedEvent -= OnUpgradeChanged;
                if (Building.Commercial != null)
                {
                    Building.Commercial.ProfitChangedEvent -= OnProfitChanged;
                    Building.Commercial.EmployeesChangedEvent -= OnEmployeesChanged;
                }
                _gridView.ShowUpgradeLevelBalloonsEvent -= OnGridViewFlagChanged;
                _gridView.HideBuildingSpritesEvent -= OnGridViewFlagChanged;
                Building = null;
            }
        }

        public void Init(GridView gridView, CameraOperator2DView cameraOperatorView, Building building)
        {
            _gridView = gridView;
            Building = building;

            _gridObjectView.Init(gridView, building);

            LODBaseView[] lodViews = GetComponentsInChildren<LODBaseView>(true);
            for (int i = 0; i < lodViews.Length; i++)
            {
                lodViews[i].Init(cameraOperatorView);
            }

            // Construction and upgrade XP and collected profit are earned with the building as
            // their source, so they fly from here.
            _currencyAnimSource.Init(building);

            Building.MovedEvent += OnMoved;
            Building.BuildingHasRoadEvent += OnBuildingHasRoad;
            Building.Construction.ConstructionFinishedEvent += OnConstructionChanged;
            Building.Construction.ConstructionCompletedEvent += OnConstructionChanged;
            Building.Construction.DemolishStartedEvent += OnConstructionChanged;
            Building.UpgradeLevel.UpgradeStartedEvent += OnUpgradeChanged;
            Building.UpgradeLevel.UpgradeCompletedEvent += OnUpgradeChanged;
            if (Building.Commercial != null)
            {
                Building.Commercial.ProfitChangedEvent += OnProfitChanged;
                Building.Commercial.EmployeesChangedEvent += OnEmployeesChanged;
            }
            _gridView.ShowUpgradeLevelBalloonsEvent += OnGridViewFlagChanged;
            _gridView.HideBuildingSpritesEvent += OnGridViewFlagChanged;

            UpdateIcons();
        }

        public void MarkForDemolishing(bool mark)
        {
            _spriteRenderer.color = mark ? DemolishTintColor : Color.white;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            switch (Building.Construction.State)
            {
                case ConstructionState.Constructed:
                    {
                        // Spends the building materials; while they are short their popup opens.
                        if (Building.Construction.CanSpendBuildingMaterials)
                            Building.Construction.CompleteBuilding(false);
                        else
                            Building.Construction.PopupManager.RequestPopup(new BuildingMaterialsPopupRequest(Building.Construction));
                        break;
                    }

                case ConstructionState.Demolishing:
                case ConstructionState.Demolished:
                    {
                        return;
                    }

                default:
                    {
                        if (Building.Commercial != null && Building.Commercial.CollectProfit(Building))
                        {
                            break;
                        }

                        Building.Construction.PopupManager.RequestPopup(new BuildingInfoPopupRequest(Building, _spriteRenderer.sprite));
                        break;
                    }
            }

            eventData.Use();
        }

        private void OnMoved(IGridObject gridObject)
        {
            SingletonMonobehaviour<OverlayManager>.Instance.UpdateOverlay(gameObject);
        }

        private void OnBuildingHasRoad(Building building, bool hasRoad)
        {
            UpdateIcons();
        }

        private void OnConstructionChanged(ConstructionSite constructionSite)
        {
            UpdateIcons();
        }

        private void OnUpgradeChanged(UpgradeLevel upgradeLevel)
        {
            UpdateIcons();
        }

        private void OnProfitChanged(CommercialBuilding commercial)
        {
            UpdateIcons();
        }

        private void OnEmployeesChanged(CommercialBuilding commercial, int oldEmployees, int newEmployees)
        {
            UpdateIcons();
        }

        private void OnGridViewFlagChanged(GridView gridView, bool flag)
        {
            UpdateIcons();
        }

        private void UpdateIcons()
        {
            ConstructionSite construction = Building.Construction;
            UpgradeLevel upgradeLevel = Building.UpgradeLevel;
            CommercialBuilding commercial = Building.Commercial;
            bool completed = construction.State == ConstructionState.Completed;
            bool upgrading = completed && upgradeLevel.State == UpgradeState.Upgrading;

            SetProcessIcon(OverlayIconType.TimerWithSpeedup, construction.State == ConstructionState.Constructing ? construction.ConstructionProcess : null,
                Building.Props.SpeedupXP[0]);
            SetProcessIcon(OverlayIconType.Upgrading, upgrading ? upgradeLevel.UpgradeProcess : null,
                upgrading ? Building.Props.SpeedupXP[upgradeLevel.Level + 1] : null);
            SetIcon(OverlayIconType.Demolish, construction.State == ConstructionState.Demolishing, null);
            SetIcon(OverlayIconType.Profit, completed && commercial != null && !commercial.CurrentProfit.IsEmpty(), OnProfitClicked);
            SetIcon(OverlayIconType.NoRoad, completed && Building.Props.CheckForRoad && !Building.HasRoad, null);
            SetIcon(OverlayIconType.NoEmployees, completed && !upgrading && commercial != null && commercial.Employees == 0, null);

            // One level badge at a time: a new level replaces the old badge.
            int level = _gridView.ShowUpgradeLevelBalloons && completed ? upgradeLevel.Level : -1;
            if (level != _shownLevel)
            {
                if (_shownLevel >= 0)
                {
                    _overlayIconManager.RemoveIcon(OverlayIconType.Level0 + _shownLevel);
                }
                _shownLevel = -1;
                OverlayLevelIcon levelIcon = level >= 0 ? SetIcon(OverlayIconType.Level0 + level, true, null, LevelIconLayer) as OverlayLevelIcon : null;
                if (levelIcon != null)
                {
                    levelIcon.UpdateLevelSprite(level);
                    _shownLevel = level;
                }
            }
        }

        /// <summary>
        /// The timer of a running process, showing its speed-up reward and cost; none when the
        /// process is null. A process's icon goes before the next process starts.
        /// </summary>
        private void SetProcessIcon(OverlayIconType type, UpspeedableProcess process, Currency reward)
        {
            bool isNew = _overlayIconManager.GetIcon(type) == null;
            var icon = SetIcon(type, process != null, () => OnSpeedupClicked(process)) as OverlayCurrencyWithSpeedupAmountIcon;
            if (icon != null && isNew)
            {
                icon.Init(process, reward);
            }
        }

        /// <summary>
        /// Shows or removes the icon of the type. While the building sprites are hidden, an icon
        /// not meant to stay then is removed. Returns the icon shown, else null.
        /// </summary>
        private OverlayIcon SetIcon(OverlayIconType type, bool show, UnityAction clickAction, int iconLayer = 0)
        {
            OverlayIcon icon = _overlayIconManager.GetIcon(type);
            if (show && icon == null)
            {
                icon = _overlayIconManager.SetIcon(type, clickAction, iconLayer);
            }

            if (icon != null && (!show || (_gridView.HideBuildingSprites && !icon.ShowWhileTilesHidden)))
            {
                _overlayIconManager.RemoveIcon(type);
                icon = null;
            }

            return icon;
        }

        private void OnSpeedupClicked(UpspeedableProcess process)
        {
            if (process.HasRemainingTime && !process.SpeedUp())
            {
                Building.Construction.PopupManager.RequestPopup(new NotEnoughCurrencyPopupRequest(process.SpeedupCosts));
            }
        }

        private void OnProfitClicked()
        {
            Building.Commercial.CollectProfit(Building);
        }
    }
}
