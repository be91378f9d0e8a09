namespace PELNEZA
{
    /// <summary>
    /// A building that BuilderView shows on the grid before it is placed: a new one chosen in the
    /// shop, or one already placed that is being moved (Building). It is not on the island's grid,
    /// so it blocks nothing; moving and flipping it only tell its view.
    /// </summary>
    public class PreviewBuilding : IGridObject
    {
        public event IsometricGrid.MovedEventHandler MovedEvent;
        public event IsometricGrid.FlippedEventHandler FlippedEvent;

        private void FireMovedEvent()
        {
            if (MovedEvent != null)
                MovedEvent(this);
        }

        private void FireFlippedEvent()
        {
            if (FlippedEvent != null)
                FlippedEvent(this);
        }

        private bool _isFlipped;

        public PreviewBuilding(BuildingProperties props, GridIndex index, bool isFlipped, Building building)
        {
            Props = props;
            Area = new GridArea(index, props.BuildingSize);
            _isFlipped = isFlipped;
            Building = building;
        }

        public BuildingProperties Props { get; private set; }

        /// <summary>
        /// The placed building that is being moved; null for a new one.
        /// </summary>
        public Building Building { get; private set; }

        public ElementType ElementType
        {
            get { return Props.SurfaceType; }
        }

        public GridArea Area { get; private set; }

        public bool IsFlipped
        {
            get { return _isFlipped; }
            set
            {
                _isFlipped = value;
                FireFlippedEvent();
            }
        }

        public void MoveTo(GridIndex index)
        {
            if (index == Area.Index)
                return;

            Area = new GridArea(index, Props.BuildingSize);
            FireMovedEvent();
        }
    }
}
