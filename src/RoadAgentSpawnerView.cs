/*
 * Keeps a view for each agent of a road agent spawner. Init creates views for the agents the
 * spawner already holds and then subscribes to later spawns. Each view comes from a random prefab
 * in the entry matching the agent's road type. An agent's removed event takes its view out of the
 * active list.
 */
using System.Collections.Generic;
using UnityEngine;
using PELNEZA;
using PELNEZA.Extensions;

namespace PELNEZA
{
	public class RoadAgentSpawnerView : MonoBehaviour
	{
		// ViewObjects
		[SerializeField]
		private GridView _gridView;

		// Prefabs
		[SerializeField]
		private List<RoadTypeRoadAgents> _roadAgents;

		// Logic
		private RoadAgentSpawner _roadAgentSpawner;

		/// <summary>
		/// Views kept in spawn order, which GetRoadAgent indexes into.
		/// </summary>
		private List<RoadAgentView> _activeRoadAgents = new List<RoadAgentView>();

		private void OnDestroy()
		{
			if (_roadAgentSpawner != null)
			{
				_roadAgentSpawner.RoadAgentSpawnedEvent -= OnRoadAgentSpawned;
				_roadAgentSpawner = null;
			}
		}

		public void Init(RoadAgentSpawner roadAgentSpawner)
		{
			_roadAgentSpawner = roadAgentSpawner;

			// Existing agents are replayed before subscribing; without this, agents spawned before
			// Init would get no view.
			var roadAgentCount = _roadAgentSpawner.RoadAgentCount;
			for (var i = 0; i < roadAgentCount; i++)
			{
				OnRoadAgentSpawned(_roadAgentSpawner.GetRoadAgent(i));
			}
			_roadAgentSpawner.RoadAgentSpawnedEvent += OnRoadAgentSpawned;
		}

		public int ActiveRoadAgentsCount
		{
			get
			{
				return _activeRoadAgents.Count;
			}
		}

		public RoadAgentView GetRoadAgent(int index)
		{
			// An out-of-range index returns null instead of throwing.
			if (index < 0 || index >= _activeRoadAgents.Count)
			{
				return null;
			}

			return _activeRoadAgents[index];
		}

		private void OnRoadAgentSpawned(RoadAgent roadAgent)
		{
			// Takes the first entry with a matching road type, so later duplicate entries for that
			// type are never used.
			var roadTypeRoadAgents = _roadAgents.Find((x) =>
			{
				return x.RoadType == roadAgent.RoadType;
			});

			if (roadTypeRoadAgents != null)
			{
				// The integer Random.Range excludes its upper bound, so with 3 prefabs the index
				// is 0, 1 or 2.
				var prefab = roadTypeRoadAgents.RoadAgentPrefabs[UnityEngine.Random.Range(0, roadTypeRoadAgents.RoadAgentPrefabs.Length)];
				if (prefab == null)
				{
					Debug.LogWarningFormat("An element in RoadAgentSpawner is null.");
					return;
				}

				var roadAgentView = prefab.InstantiatePrefab<RoadAgentView>(this);
				roadAgentView.Init(_gridView, roadAgent);
				_activeRoadAgents.Add(roadAgentView);

				// Only agents that got a view subscribe to removal.
				roadAgent.RemovedEvent += OnRoadAgentRemoved;
			}
			else
			{
				Debug.LogWarningFormat("Missing Road Type Road Agents list for RoadType '{0}'", roadAgent.RoadType);
			}
		}

		private void OnRoadAgentRemoved(RoadAgent roadAgent)
		{
			var roadAgentView = _activeRoadAgents.Find((RoadAgentView view) =>
			{
				return view.RoadAgent == roadAgent;
			});

			if (roadAgentView != null)
			{
				_activeRoadAgents.Remove(roadAgentView);
			}

			// Unsubscribes even when no matching view was found.
			roadAgent.RemovedEvent -= OnRoadAgentRemoved;
		}

		[System.Serializable]
		public class RoadTypeRoadAgents
		{
			// Properties
			[SerializeField]
			private RoadType _roadType;

			// Prefabs
			[SerializeField]
			private RoadAgentView[] _roadAgentPrefabs;

			public RoadType RoadType
			{
				get
				{
					return _roadType;
				}
			}

			public RoadAgentView[] RoadAgentPrefabs
			{
				get
				{
					return _roadAgentPrefabs;
				}
			}
		}
	}
}
