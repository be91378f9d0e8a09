/*
 * Routes pointer clicks on the island to whichever tool is active, after Init wires the island's
 * child views to their models. The world point of a click's raycast hit is converted to a grid
 * point, and the first matching case handles it. An active road builder places or removes a road.
 * Otherwise a demolisher in marking mode takes the click. Otherwise, when building sprites are
 * hidden, the click is forwarded to the clicked object's view. Init must run before any click,
 * because the island and road builder are only set there.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace PELNEZA
{
    public class IslandView : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField]
        private GridView _gridView;

        [SerializeField]
        private RoadAgentSpawnerView _roadAgentSpawnerView;

        [SerializeField]
        private BalloonGeneratorView _balloonGeneratorView;

        [SerializeField]
        private ExpanderView _expanderView;

        [SerializeField]
        private DemolisherView _demolisher;

        [SerializeField]
        private RoadBuilderView _roadBuilderView;

        private Island _island;
        private RoadBuilder _roadBuilder;

        public void Init(Island island, RoadBuilder roadBuilder, Expander expander)
        {
            _island = island;
            _roadBuilder = roadBuilder;

            _gridView.Init(island);
            _roadAgentSpawnerView.Init(island.RoadAgentSpawner);
            _balloonGeneratorView.Init(island.BalloonGenerator);
            _expanderView.Init(expander);
            _roadBuilderView.Init(roadBuilder);
        }
        
        public void OnPointerClick(PointerEventData eventData)
        {
            GridPoint gridPoint = _gridView.WorldVectorToGridPoint(eventData.pointerCurrentRaycast.worldPosition); 

            if (!_roadBuilder.IsIdle)
            {
                // The cast to int truncates toward zero, so a point at U 2.7, V 0.4 becomes index
                // (2, 0).
                _roadBuilder.PlaceRoad(new GridIndex((int)gridPoint.U, (int)gridPoint.V));
            } 
            else if (_demolisher.MarkingForDemolish)
            {
                _demolisher.OnIslandPointerClick(eventData, gridPoint);
            }
            else if (_island.HideBuildingSprites)
            {
                IGridObject gridObject = _gridView.FindGridObject(gridPoint);
                if (gridObject != null)
                {
                    GameObject objView = _gridView.GetGridObjectView(gridObject);
                    // Views that are inactive are skipped, so a hidden object does not receive the
                    // click.
                    if (objView != null && objView.activeSelf)
                    {
                        //forward pointerClick events; needed for accurate processing of click events
                        IPointerClickHandler[] clickHandlers = objView.GetComponents<IPointerClickHandler>();
                        for (int i = 0, imax = clickHandlers.Length; i < imax; i++)
                        {
                            clickHandlers[i].OnPointerClick(eventData);
                            // Stops at the first handler that marks the event used, so later
                            // handlers on the same object never see it.
                            if (eventData.used)
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }
    }
}
