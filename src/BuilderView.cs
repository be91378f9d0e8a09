using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// Places buildings. The BuildConfirmPopup shows its request's building through it, from Open
    /// (StartPreview) to Close (EndPreview), as a PreviewBuilding: a new one chosen in the shop
    /// where Island.FindFreeGridIndex puts it, or a placed one being moved where it stands. The
    /// preview can be moved and flipped; Confirm buys and places a new building through
    /// Island.BuyAndPlaceBuilding, or moves the placed one.
    /// </summary>
    public class BuilderView : MonoBehaviour
    {
        private Game _game;

        public void Init(Game game)
        {
            _game = game;
        }

        /// <summary>
        /// The building being placed; null while nothing is.
        /// </summary>
        public PreviewBuilding PreviewBuilding { get; private set; }

        public bool IsBuilding
        {
            get { return PreviewBuilding != null; }
        }

        /// <summary>
        /// True while the preview stands on open ground of its surface in an open expansion, the
        /// moved building's own tiles counting as free.
        /// </summary>
        public bool CanPlace
        {
            get
            {
                return IsBuilding && _game.Island.IsOpenArea(PreviewBuilding.Area, PreviewBuilding.Props.SurfaceType, PreviewBuilding.Building);
            }
        }

        /// <summary>
        /// Moves the preview to the index; an index that would put it off the grid is ignored.
        /// </summary>
        public void MovePreview(GridIndex index)
        {
            if (IsBuilding && _game.Island.IsWithinBounds(index, PreviewBuilding.Props.BuildingSize))
            {
                PreviewBuilding.MoveTo(index);
            }
        }

        public void FlipPreview()
        {
            if (IsBuilding)
            {
                PreviewBuilding.Flip();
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
                if (building.IsFlipped != preview.IsFlipped)
                    building.SetFlippedState(preview.IsFlipped);
            }

            SingletonMonobehaviour<AudioPlayer>.Instance.Play(Clip.Build);
            EndPreview();
            return true;
        }

        /// <summary>
        /// Shows the building of the BuildConfirmPopup's request: a new one of the properties where
        /// Island.FindFreeGridIndex puts it near the middle of the grid, or the placed building
        /// (not null) where it stands. The camera scrolls to it.
        /// </summary>
        public void StartPreview(BuildingProperties buildingProps, Building building)
        {
            Island island = _game.Island;
            if (building != null)
            {
                PreviewBuilding = new PreviewBuilding(buildingProps, building.Area.Index, building.IsFlipped, building);
            }
            else
            {
                GridSize size = buildingProps.BuildingSize;
                GridIndex index = island.FindFreeGridIndex(NearGridPoint(), size, buildingProps.SurfaceType);
                // Nothing fits anywhere: the preview stands in the middle and cannot be placed.
                if (index == null)
                    index = new GridIndex(NearGridPoint() - size.Half);
                PreviewBuilding = new PreviewBuilding(buildingProps, index, false, null);
            }

            GridArea area = PreviewBuilding.Area;
            island.CameraOperator.ScrollTo(new GridPoint(area.Index.U + area.Size.U * 0.5f, area.Index.V + area.Size.V * 0.5f));
        }

        /// <summary>
        /// Drops the preview without placing it (the popup closed).
        /// </summary>
        public void EndPreview()
        {
            PreviewBuilding = null;
        }

        /// <summary>
        /// Where a new building is looked for: the middle of the island's grid.
        /// </summary>
        private GridPoint NearGridPoint()
        {
            GridArea gridArea = _game.Island.Grid.Area;
            return new GridPoint(gridArea.Size.U * 0.5f, gridArea.Size.V * 0.5f);
        }
    }
}
