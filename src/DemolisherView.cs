/*
 * Collects the buildings and roads the player taps while demolishing, tinting each marked view and
 * applying all of them when the process finishes. StartDemolishing clears both lists and sets the
 * marking flag. OnIslandPointerClick toggles marks. FinishProcess demolishes eligible buildings
 * and removes roads, while CancelProcess only clears tints and lists. Init must run before any
 * click, because clicks read the island and the grid-object layer it resolves.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace PELNEZA
{
    public class DemolisherView : MonoBehaviour
    {
        #region Public Properties

        /// <summary>
        /// Set by StartDemolishing and cleared by FinishProcess or CancelProcess;
        /// OnIslandPointerClick does not read it, so the caller decides when clicks are routed
        /// here.
        /// </summary>
        public bool MarkingForDemolish { get; private set; } = false;

        #endregion Public Properties

		#region Private Fields

		/// <summary>
		/// Resolved to a layer index in Init and used to restrict the click raycast to grid
		/// objects.
		/// </summary>
		private const string GridObjectsLayerName = "GridObjects";

        [SerializeField]
		private GridView _gridView = null;

		[SerializeField]
		private Physics2DRaycaster _gridRaycaster = null;

        private List<BuildingView> _demolishingBuildingList = new List<BuildingView>();

        private List<RoadView> _demolishingRoadList = new List<RoadView>();

        private Island _island = null;

        private NotificationScheduler _notificationScheduler = null;

        private VideoAds _videoAds = null;

		private int _gridObjectsLayerID = 0;

        #endregion Private Fields

        #region Public Methods

        public void Init(Game game)
        {
            _island = game.Island;

			_gridObjectsLayerID = LayerMask.NameToLayer(GridObjectsLayerName);
		}

        /// <summary>
        /// Cancel the demolishing process undoing all the marked grid objects.
        /// </summary>
        public void CancelProcess()
        {
            // Tints are removed before the lists are cleared, because once cleared the marked
            // views can no longer be reached.
            UnmarkAllGridObjects();
            _demolishingBuildingList.Clear();
            _demolishingRoadList.Clear();
            MarkingForDemolish = false;
		}

        /// <summary>
        /// Initialize the demolishing process.
        /// </summary>
        public void StartDemolishing()
        {
            //Initialize the list and the state of demolition
            _demolishingBuildingList.Clear();
            _demolishingRoadList.Clear();
            MarkingForDemolish = true;
        }

        /// <summary>
        /// Finalize the marking process, starting the demolition of the marked buildings.
        /// </summary>
        public bool FinishProcess()
        {
            // Returns true when at least one building started demolition or one road was removed.
            // For example, 2 marked buildings, one of them now upgrading, plus 1 road gives count
            // 2 and true.
            MarkingForDemolish = false;
            UnmarkAllGridObjects();

            int count = 0;
            int listCount = _demolishingBuildingList.Count;
            for (int i = 0; i < listCount; i++)
            {
                var building = _demolishingBuildingList[i];
                // Eligibility is checked again here, so a building that stopped being Completed
                // after it was marked is skipped and not counted.
                if (CanDemolishBuildingView(building))
                {
                    building.Building.Construction.StartDemolishingBuilding();
                    count++;
                }
            }
            _demolishingBuildingList.Clear();

            listCount = _demolishingRoadList.Count;
            for (int i = 0; i < listCount; i++)
            {
                var road = _demolishingRoadList[i];
                if (road != null)
                {
                    // Roads are removed from the island directly, unlike buildings, which go
                    // through their construction's demolish step.
                    _island.RemoveRoad(road.Road);
                    count++;
                }
            }
            _demolishingRoadList.Clear();
            return count > 0;
        }

        public void OnIslandPointerClick(PointerEventData eventData, GridPoint eventGridPoint)
        {
            // check if the clicked object has a building on it
            BuildingView eventBuilding = null;
            // While building sprites are hidden no raycast is made, so only roads can be marked.
            if (!_island.HideBuildingSprites)
            {
                var raycastResults = new List<RaycastResult>();
                // The raycaster's mask is narrowed to the grid-objects layer for this one raycast
                // and restored right after, so other raycasts keep their original mask.
                int oldEventMask = _gridRaycaster.eventMask;
                _gridRaycaster.eventMask = 1 << _gridObjectsLayerID;
                _gridRaycaster.Raycast(eventData, raycastResults);
                _gridRaycaster.eventMask = oldEventMask;

                int resultCount = raycastResults.Count;
                // The first hit carrying a BuildingView wins, in the order the raycaster returned
                // the results.
                for (int i = 0; i < resultCount; i++)
                {
                    eventBuilding = raycastResults[i].gameObject.GetComponent<BuildingView>();
                    if (eventBuilding != null)
                    {
                        break;
                    }
                }
            }

            // check if the clicked object has a road on it
            RoadView eventRoad = null;
            // Roads are found from the grid cell under the pointer, not by raycast, so they can be
            // marked even while building sprites are hidden.
            var eventGridObject = _island.Grid.FindGridObject(eventGridPoint);
            if (eventGridObject is Road)
            {
                var roadView = _gridView.GetGridObjectView(eventGridObject);
                eventRoad = roadView.GetComponent<RoadView>();
                if (eventRoad != null)
                {
                    // check if the clicked road is already on the demolish list
                    if (_demolishingRoadList.Remove(eventRoad))
                    {
                        // remove tint from object
                        eventRoad.MarkForDemolishing(false);
                    }
                    else
                    {
                        // Roads are not checked for eligibility; a second click on the same road
                        // removes it again.
                        _demolishingRoadList.Add(eventRoad);
                        // tint object
                        eventRoad.MarkForDemolishing(true);
                    }
                }
            }

            // if do not click a building.
            if (eventBuilding == null)
            {
                // The road was already handled, so a single click can toggle both a road and a
                // building.
                return;
            }

            // check if the clicked object is already on the demolish list
            if (_demolishingBuildingList.Remove(eventBuilding))
            {
                // remove tint from object
                eventBuilding.MarkForDemolishing(false);
            }
            else
            {
                // Ineligible buildings are ignored silently, but a building already on the list
                // can always be unmarked.
                if (CanDemolishBuildingView(eventBuilding))
                {
                    _demolishingBuildingList.Add(eventBuilding);
                    // tint object
                    eventBuilding.MarkForDemolishing(true);
                }
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Requires both the construction and the upgrade to be Completed; null yields false.
        /// </summary>
        private bool CanDemolishBuildingView(BuildingView building)
        {
            return building != null && building.Building.Construction.State == ConstructionState.Completed && building.Building.UpgradeLevel.State == UpgradeState.Completed;
        }

		/// <summary>
		/// Null entries are skipped; Unity compares destroyed components equal to null.
		/// </summary>
		private void UnmarkAllGridObjects()
        {
			int listCount = _demolishingBuildingList.Count;
            for (int i = 0; i < listCount; i++)
            {
				var building = _demolishingBuildingList[i];
				if (building != null)
                {
					building.MarkForDemolishing(false);
				}
			}

            listCount = _demolishingRoadList.Count;
            for (int i = 0; i < listCount; i++)
            {
                var road = _demolishingRoadList[i];
                if (road != null)
                {
                    road.MarkForDemolishing(false);
                }
            }
        }

        #endregion Private Methods
    }
}
