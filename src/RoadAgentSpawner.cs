using System.Collections.Generic;

namespace PELNEZA
{
	/// <summary>
	/// Puts road agents on the island's roads as game time passes: every few seconds, for roads and
	/// for paths, one more agent while there are fewer than one per TilesPerAgent tiles of that type.
	/// Agents leave the list when they are removed.
	/// </summary>
	public class RoadAgentSpawner
	{
		public delegate void RoadAgentSpawnedEventHandler(RoadAgent roadAgent);

		public event RoadAgentSpawnedEventHandler RoadAgentSpawnedEvent;

		private void FireRoadAgentSpawnedEvent(RoadAgent roadAgent)
		{
			if (RoadAgentSpawnedEvent != null)
				RoadAgentSpawnedEvent(roadAgent);
		}

		private const double SpawnIntervalSeconds = 2.0;
		private const int TilesPerAgent = 4;

		// Speeds in tiles per second.
		private const float MinSpeed = 0.8f;
		private const float MaxSpeed = 1.2f;

		private static readonly RoadType[] SpawnedRoadTypes = { RoadType.Road, RoadType.Path };

		private Island _island;
		private TimeKeeper _time;
		private List<RoadAgent> _roadAgents = new List<RoadAgent>();

		public RoadAgentSpawner(Island island, TimeKeeper time)
		{
			_island = island;
			_time = time;
			_time.GameAction(Spawn, SpawnIntervalSeconds);
		}

		public int RoadAgentCount { get { return _roadAgents.Count; } }

		public RoadAgent GetRoadAgent(int index)
		{
			return _roadAgents[index];
		}

		private void Spawn()
		{
			for (int i = 0; i < SpawnedRoadTypes.Length; i++)
			{
				RoadType roadType = SpawnedRoadTypes[i];
				int tiles = _island.GetRoadCount(r => r.Type.Contains(roadType));
				int existing = _roadAgents.FindAll(a => a.RoadType == roadType).Count;

				if (existing < tiles / TilesPerAgent)
				{
					RoadAgent roadAgent = new Car(MinSpeed, MaxSpeed, roadType, _island, _time);

					if (roadAgent.Start())
					{
						_roadAgents.Add(roadAgent);
						roadAgent.RemovedEvent += OnRoadAgentRemoved;
						FireRoadAgentSpawnedEvent(roadAgent);
					}
				}
			}

			_time.GameAction(Spawn, SpawnIntervalSeconds);
		}

		private void OnRoadAgentRemoved(RoadAgent roadAgent)
		{
			roadAgent.RemovedEvent -= OnRoadAgentRemoved;
			_roadAgents.Remove(roadAgent);
		}
	}
}
