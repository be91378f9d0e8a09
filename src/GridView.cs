/*
 * Keeps a scene-side mirror of an island's grid. Init subscribes to the island's building, road,
 * camera and display-flag events and builds a view for every existing building and road. From then
 * on it keeps a dictionary from grid objects to their GameObjects in step as objects are added,
 * moved or removed. Coordinate helpers convert between grid points or indices and this transform's
 * local or world space through a private 2x2 isometric matrix. Display-flag changes from the
 * island are re-raised as this view's own events. Init must run before any lookup or conversion,
 * because the grid, matrix and island are only set there.
 */
using PELNEZA.Extensions;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PELNEZA {
	public class GridView : MonoBehaviour {
		public delegate void BuildingAddedEventHandler(BuildingView buildingView);
		public delegate void IslandViewFlagChangedHandler(GridView gridview, bool flag);

		[SerializeField] private CameraOperator2DView _camera2d;
		[SerializeField] private Vector2 _elementSize = new Vector2(100.0f, 50.0f);
		[SerializeField] private RoadView _roadPrefab;
		[SerializeField] private GridOverlayView _gridOverlay;
		[SerializeField] private GridColorManager _gridColorManager;

		private GridMatrix _gridMatrix;
		private Island _island;
		private IsometricGrid _grid;
		/// <summary>
		/// Maps each building or road to the GameObject created for it. Entries are added in
		/// BuildingAdded and RoadAdded and removed in RemoveGridObject, which also destroys the
		/// GameObject. Adding the same object twice throws, since Dictionary.Add rejects duplicate
		/// keys.
		/// </summary>
		private Dictionary<IGridObject, GameObject> _gridObjectViews = new Dictionary<IGridObject, GameObject>();
		
		public event BuildingAddedEventHandler BuildingAddedEvent;
		/// <summary>
		/// The null checks in the Fire methods are needed because an event with no subscribers is
		/// null, and invoking it would throw.
		/// </summary>
		private void FireBuildingAddedEvent(BuildingView buildingView) {
			if(BuildingAddedEvent != null) {
				BuildingAddedEvent(buildingView);
			}
		}

		public event IslandViewFlagChangedHandler ShowUpgradeLevelBalloonsEvent;
		private void FireUpgradeLevelBalloonsEvent(bool show) {
			if(ShowUpgradeLevelBalloonsEvent != null) {
				ShowUpgradeLevelBalloonsEvent(this, show);
			}
		}

		public event IslandViewFlagChangedHandler HideBuildingSpritesEvent;
		private void FireHideBuildingSpritesEvent(bool hide) {
			if(HideBuildingSpritesEvent != null) {
				HideBuildingSpritesEvent(this, hide);
			}
		}

		/// <summary>
		/// Detaches every handler attached in Init, so the island no longer calls back into a
		/// destroyed view. Nothing is detached when Init never ran.
		/// </summary>
		void OnDestroy() {
			if(_island != null) {
				_island.BuildingAddedEvent -= OnBuildingAdded;
				_island.BuildingRemovedEvent -= OnBuildingRemoved;
				_island.BuildingMovedEvent -= OnBuildingMoved;
				_island.RoadAddedEvent -= OnRoadAdded;
				_island.RoadRemovedEvent -= OnRoadRemoved;
				_island.CameraOperator.ScrollToEvent -= OnScrollTo;
				_island.ShowUpgradeLevelBalloonsEvent -= OnShowUpgradeLevelBalloons;
				_island.HideBuildingSpritesEvent -= OnHideBuildingSprites;
			}
		}

		/// <summary>
		/// Existing buildings and roads are replayed through BuildingAdded and RoadAdded, the same
		/// paths the add events use, but without the build sound that OnBuildingAdded plays. The
		/// overlay and colour manager are initialised before those loops.
		/// </summary>
		public void Init(Island island) {
			_island = island;
			_grid = island.Grid;

			_island.BuildingAddedEvent += OnBuildingAdded;
			_island.BuildingRemovedEvent += OnBuildingRemoved;
			_island.BuildingMovedEvent += OnBuildingMoved;
			_island.RoadAddedEvent += OnRoadAdded;
			_island.RoadRemovedEvent += OnRoadRemoved;
			_island.CameraOperator.ScrollToEvent += OnScrollTo;
			_island.ShowUpgradeLevelBalloonsEvent += OnShowUpgradeLevelBalloons;
			_island.HideBuildingSpritesEvent += OnHideBuildingSprites;

			// The matrix is built from the serialized element size at this point, so changing
			// _elementSize after Init does not change conversions, though ElementSize reports the
			// new value.
			_gridMatrix = new GridMatrix(_elementSize);
			
			_gridOverlay.Init (this);
			_gridOverlay.SetVisible (true);

			_gridColorManager.Init (_island, _grid, _island.Expander);

			for(int i = 0, count = _island.BuildingCount; i < count; ++i) {
				BuildingAdded(_island.GetBuilding(i));
			}

			for(int i = 0, count = _island.RoadCount; i < count; ++i) {
				RoadAdded(_island.GetRoad(i));
			}
		}

		public IGridObject FindGridObject(GridPoint gridPoint) {
			return _grid.FindGridObject(gridPoint);
		}

		/// <summary>
		/// Returns null rather than throwing when the object has no view.
		/// </summary>
		public GameObject GetGridObjectView(IGridObject gridObject) {
			GameObject gridObjectView;
			return _gridObjectViews.TryGetValue(gridObject, out gridObjectView) ? gridObjectView : null;
		}

		/// <summary>
		/// Hide and Show only toggle the GameObject's active state, and the view stays in the
		/// dictionary. A missing view is logged as an error and the call returns without throwing.
		/// </summary>
		public void HideGridObject(IGridObject gridObject) {
			if(!_gridObjectViews.ContainsKey(gridObject)) {
				Debug.LogErrorFormat("GridObject {0} has no View!", gridObject);
				return;
			}

			_gridObjectViews[gridObject].SetActive(false);
		}

		public void ShowGridObject(IGridObject gridObject) {
			if(!_gridObjectViews.ContainsKey(gridObject)) {
				Debug.LogErrorFormat("GridObject {0} has no View!", gridObject);
				return;
			}
			
			_gridObjectViews[gridObject].SetActive(true);
		}

		public Vector2 GridPointToLocalVector(GridPoint point) {
			return _gridMatrix.Transform(point);
		}

		public Vector2 GridIndexToLocalVector(GridIndex index) {
			return _gridMatrix.Transform(index);
		}

		/// <summary>
		/// World conversions apply this transform's position, rotation and scale to the local grid
		/// vector. The z of the transformed point is dropped by the Vector2 conversion.
		/// </summary>
		public Vector2 GridPointToWorldVector(GridPoint point) {
			return transform.TransformPoint(GridPointToLocalVector(point));
		}

		public Vector2 GridIndexToWorldVector(GridIndex index) {
			return transform.TransformPoint(GridIndexToLocalVector(index));
		}

		public GridPoint WorldVectorToGridPoint(Vector3 worldPosition) {
			var localVector = transform.InverseTransformPoint(worldPosition);
			return _gridMatrix.Invert(localVector);
		}

		public GridIndex WorldVectorToGridIndex(Vector3 worldPosition) {
			return new GridIndex(WorldVectorToGridPoint(worldPosition));
		}

		public Vector2 ElementSize { get { return _elementSize; } }
		public GridArea Area { get { return _grid.Area; } }
		public bool ShowUpgradeLevelBalloons { get { return _island.ShowUpgradeLevelBalloons; } }
		public bool HideBuildingSprites { get { return _island.HideBuildingSprites; } }

		/// <summary>
		/// Only objects added after Init play the build sound.
		/// </summary>
		private void OnBuildingAdded(Building building) {
			BuildingAdded(building);
			SingletonMonobehaviour<AudioPlayer>.Instance.Play (Clip.Build);
		}

		private void OnBuildingRemoved(Building building) {
			UpdateGridOverlayArea(building.Area, false);
			RemoveGridObject(building);
		}

		private void OnRoadAdded(Road road) {
			RoadAdded(road);
		}

		private void OnRoadRemoved(Road road) {
			RemoveGridObject(road);
		}

		/// <summary>
		/// The overlay is removed while the GameObject still exists. After that the entry is
		/// dropped and the GameObject destroyed.
		/// </summary>
		private void RemoveGridObject(IGridObject gridObject) {
			if(!_gridObjectViews.ContainsKey(gridObject)) {
				Debug.LogErrorFormat("GridObject {0} has no View!", gridObject);
				return;
			}

			var view = _gridObjectViews[gridObject];
			SingletonMonobehaviour<OverlayManager>.Instance.RemoveOverlay(view);
			_gridObjectViews.Remove(gridObject);
			Destroy(view);
		}

		/// <summary>
		/// Re-activates the view, which HideGridObject may have deactivated, then clears the old
		/// footprint and marks the new one. The old area is rebuilt from the previous index with
		/// the building's current size.
		/// </summary>
		private void OnBuildingMoved(Building building, GridIndex oldIndex) {
			ShowGridObject(building);

			UpdateGridOverlayArea(new GridArea(oldIndex, building.Area.Size), false);
			UpdateGridOverlayArea(building.Area, true);
		}

		private void BuildingAdded(Building building) {
			var view = CreateBuildingView(building);
			_gridObjectViews.Add(building, view.gameObject);
			FireBuildingAddedEvent(view);

			UpdateGridOverlayArea(building.Area, true);
		}

		private void RoadAdded(Road road) {
			var view = _roadPrefab.InstantiatePrefab<RoadView>(this);
			view.Init(this, road);
			_gridObjectViews.Add(road, view.gameObject);
		}

		private void OnShowUpgradeLevelBalloons(bool show) {
			FireUpgradeLevelBalloonsEvent(show);
		}

		private void OnHideBuildingSprites(bool hide) {
			_camera2d.HideGridObjects(hide);
			FireHideBuildingSpritesEvent(hide);
		}

		private void UpdateGridOverlayArea(GridArea area, bool occupied) {
		}

		private void OnScrollTo(GridPoint gridPoint, bool animated) {
			_camera2d.ScrollTo(GridPointToWorldVector(gridPoint), animated);
		}

		private BuildingView CreateBuildingView(Building building) {
			var buildingView = SingletonMonobehaviour<BuildingPrefabAssetCollection>.Instance.GetAsset(building.Props.BuildingName).InstantiatePrefab<BuildingView>(this);
			var go = buildingView.gameObject;
			// Removes the "(Clone)" suffix from the instance name, leaving the prefab's name.
			go.name = go.name.Replace("(Clone)", string.Empty);
			buildingView.Init(this, _camera2d, building);
			
			return buildingView;
		}

		/// <summary>
		/// A 2x2 matrix mapping grid (u, v) to local (x, y), with its inverse computed once. With
		/// the default 100x50 element size the elements are -50, 50, 25, 25. Grid (1,0) then maps
		/// to (-50,25), (0,1) to (50,25), and (1,1) to (0,50), one full tile along the y axis.
		/// </summary>
		private class GridMatrix {
			private float[] _elements = new float[4];
			private float[] _inverse = new float[4];

			public GridMatrix(Vector2 elementSize) {
				const float f = 0.5f;
				_elements[0] = -f * elementSize.x;
				_elements[1] = f * elementSize.x;
				_elements[2] = f * elementSize.y;
				_elements[3] = f * elementSize.y;

				// det holds the reciprocal of the determinant. For 100x50 that is 1/(-50*25 -
				// 50*25) = -1/2500, which gives inverse entries of -0.01, 0.02, 0.01 and 0.02. A
				// zero width or height makes the determinant zero.
				float det = 1.0f / (_elements[0] * _elements[3] - _elements[1] * _elements[2]);
				_inverse[0] = det * _elements[3];
				_inverse[1] = -det * _elements[1];
				_inverse[2] = -det * _elements[2];
				_inverse[3] = det * _elements[0];
			}

			public Vector2 Transform(GridPoint point) {
				return Transform(point.U, point.V);
			}

			public Vector2 Transform(GridIndex index) {
				return Transform(index.U, index.V);
			}

			/// <summary>
			/// Applies the inverse, so results are fractional grid coordinates. Tracing (0,50): u =
			/// -0.01*0 + 0.02*50 = 1 and v = 0.01*0 + 0.02*50 = 1, which recovers grid (1,1).
			/// </summary>
			public GridPoint Invert(Vector2 vector) {
				return new GridPoint(_inverse[0] * vector.x + _inverse[1] * vector.y, _inverse[2] * vector.x + _inverse[3] * vector.y);
			}
			
			private Vector2 Transform(float u, float v) {
				return new Vector2(_elements[0] * u + _elements[1] * v, _elements[2] * u + _elements[3] * v);
			}
		}
	}
}
