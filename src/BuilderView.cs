using PELNEZA.Extensions;
using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// Places buildings. The BuildConfirmPopup shows its request's building through it, from Open
    /// (StartPreview) to Close (EndPreview), as a PreviewBuilding: a new one chosen in the shop
    /// where Island.FindFreeGridIndex puts it near the middle of the screen, or a placed one being
    /// moved where it stands (its own view hides meanwhile). The preview shows on the grid as a copy
    /// of the building's view, tinted while it cannot be placed. It can be moved and flipped;
    /// Confirm buys and places a new building through Island.BuyAndPlaceBuilding, or moves the
    /// placed one.
    /// </summary>
    public class BuilderView : MonoBehaviour
    {
        private static readonly Color BlockedTintColor = new Color(1.0f, 0.0f, 0.0f);

        [SerializeField] private GridView _gridView;
        [SerializeField] private Camera _camera;

        private Game _game;
        private BuildingView _previewView;

        public void Init(Game game)
        {
            _game = game;
        }

        /// <summary>
        /// The building being placed; null while nothing is.
        /// </summary>
        public PreviewBuilding PreviewBuilding { get; private set; }

        private bool IsBuilding
        {
            get { return PreviewBuilding != null; }
        }

        /// <summary>
        /// True while the preview stands on open ground of its surface in an open expansion, the
        /// moved building's own tiles counting as free.
        /// </summary>
        private bool CanPlace
        {
            get
            {
                return IsBuilding && _game.Island.IsOpenArea(PreviewBuilding.Area, PreviewBuilding.Props.SurfaceType, PreviewBuilding.Building);
            }
        }

        /// <summary>
        /// Shows the building of the BuildConfirmPopup's request: a new one of the properties where
        /// Island.FindFreeGridIndex puts it, or the placed building (not null) where it stands. The
        /// camera scrolls to it.
        /// </summary>
        public void StartPreview(BuildingProperties buildingProps, Building building)
        {
            EndPreview();

            Island island = _game.Island;
            if (building != null)
            {
                PreviewBuilding = new PreviewBuilding(buildingProps, building.Area.Index, building.IsFlipped, building);
                _gridView.HideGridObject(building);
            }
            else
            {
                GridSize size = buildingProps.BuildingSize;
                GridPoint near = NearGridPoint();
                GridIndex index = island.FindFreeGridIndex(near, size, buildingProps.SurfaceType);
                // Nothing fits anywhere: the preview stands in the middle of the grid and cannot be
                // placed.
                if (index == null)
                    index = new GridIndex(island.Grid.Area.Center - size.Half);
                PreviewBuilding = new PreviewBuilding(buildingProps, index, false, null);
            }

            PreviewBuilding.MovedEvent += OnPreviewMoved;
            _previewView = SingletonMonobehaviour<BuildingPrefabAssetCollection>.Instance.GetAsset(buildingProps.BuildingName).InstantiatePrefab<BuildingView>(_gridView);
            _previewView.name = "PreviewBuilding";
            // Off the grid objects' layer, which takes no taps while its popup is open, so a drag moves
            // it; it is no building to tap.
            _previewView.gameObject.layer = 0;
            _previewView.enabled = false;
            _previewView.GetComponent<GridObjectView>().Init(_gridView, PreviewBuilding);
            UpdateTint();

            island.CameraOperator.ScrollTo(PreviewBuilding.Area.Center);
        }

        public void FlipPreview()
        {
            if (IsBuilding)
            {
                PreviewBuilding.IsFlipped = !PreviewBuilding.IsFlipped;
            }
        }

        /// <summary>
        /// Places the preview where it stands: a new building is bought and placed, a moved one
        /// moves there. Returns false, keeping the preview, when it cannot be placed there or the
        /// balance cannot pay.
        /// </summary>
        public bool Confirm()
        {
            if (!CanPlace)
                return false;

            PreviewBuilding preview = PreviewBuilding;
            Building building = preview.Building;
            if (building == null)
            {
                building = new Building(preview.Props, ConstructionState.Constructing, preview.Area.Index, preview.IsFlipped, true,
                    _game.Props, _game.Balance, _game.Time, _game.VideoAds, _game.Island, _game.PopupManager, _game.NotificationScheduler);
                if (!_game.Island.BuyAndPlaceBuilding(building))
                    return false;
            }
            else
            {
                _game.Island.MoveBuilding(building, preview.Area.Index);
                building.SetFlippedState(preview.IsFlipped);
            }

            EndPreview();
            return true;
        }

        /// <summary>
        /// Drops the preview without placing it (the popup closed); a moved building shows again
        /// where it stands.
        /// </summary>
        public void EndPreview()
        {
            if (!IsBuilding)
                return;

            PreviewBuilding.MovedEvent -= OnPreviewMoved;
            if (PreviewBuilding.Building != null)
                _gridView.ShowGridObject(PreviewBuilding.Building);
            Destroy(_previewView.gameObject);
            _previewView = null;
            PreviewBuilding = null;
        }

        private void OnPreviewMoved(IGridObject gridObject)
        {
            UpdateTint();
        }

        private void UpdateTint()
        {
            _previewView.SpriteRenderer.color = CanPlace ? Color.white : BlockedTintColor;
        }

        /// <summary>
        /// Where a new building is looked for: the grid point in the middle of the screen.
        /// </summary>
        private GridPoint NearGridPoint()
        {
            return _gridView.WorldVectorToGridPoint(_camera.transform.position);
        }
    }
}
