/*
 * Keeps one RewardProgress per reward name in RewardNames and routes their claim events. A new
 * game uses the Game constructor, which creates each progress from its reward properties and
 * subscribes at once. A loaded game uses the StorageDictionary constructor, which rebuilds only
 * the saved entries. It then needs ResolveDependencies to connect those entries, create any reward
 * missing from the save and subscribe. Serialize writes every progress back under its reward name.
 * Only rewards below their maximum level listen for game events, and OnRewardClaimed drops a
 * reward's listeners once it reaches that level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PELNEZA {
	public class RewardManager : ICanSerialize {
		public RewardManager(Game game, Balance balance) {
			// Create reward progress manager.
			_balance = balance;
			// Progress objects follow the order of RewardNames. A name for which GetProperties
			// returns null gets no entry, so indices into this list need not match positions in
			// RewardNames.
			_rewardProgressList = new List<RewardProgress>();
			int i = 0;
			int count = RewardNames.Count;
			while (i < count) {
				string name = RewardNames[i];
				RewardProperties props = game.Props.GetProperties<RewardProperties>(name, 1);
				if (props != null) {
					InstantiateRewardProgress(game, balance, props);
				}

				++i;
			}

			// Runs once per construction path; C# events keep duplicate handlers, so a second call
			// would subscribe OnRewardClaimed twice.
			RegisterAllRewardEvents();
		}

		public RewardManager(StorageDictionary dict) {
			// Initialize reward progress manager from saved data.
			_storageDict = dict;
			_rewardProgressList = new List<RewardProgress>();
			int i = 0;
			int count = RewardNames.Count;
			while (i < count) {
				string name = RewardNames[i];
				// Names missing from the save are skipped here and created from properties later
				// in ResolveDependencies.
				if (dict.Contains(name)) {
					StorageDictionary ownDict = dict.GetStorageDict(name);
					// The four building rewards and rewardFacilities all use
					// RewardProgressFacilities and differ only in the building predicate passed
					// in; plain facilities pass null.
					switch (name) {
						case "rewardPopulation":
							_rewardProgressList.Add(new RewardProgressPopulation(ownDict));
							break;
						case "rewardEmployees":
							_rewardProgressList.Add(new RewardProgressEmployees(ownDict));
							break;
						case "rewardFacilities":
							_rewardProgressList.Add(new RewardProgressFacilities(ownDict, null));
							break;
						case "rewardResidentialBuildings":
							_rewardProgressList.Add(new RewardProgressFacilities(ownDict,
																				 RewardProgressFacilities
																					 .BuildingPredicateResidential));
							break;
						case "rewardCommercialBuildings":
							_rewardProgressList.Add(new RewardProgressFacilities(ownDict,
																				 RewardProgressFacilities
																					 .BuildingPredicateCommercial));
							break;
						case "rewardCommunityBuildings":
							_rewardProgressList.Add(new RewardProgressFacilities(ownDict,
																				 RewardProgressFacilities
																					 .BuildingPredicateCommunity));
							break;
						case "rewardDecorationBuildings":
							_rewardProgressList.Add(new RewardProgressFacilities(ownDict,
																				 RewardProgressFacilities
																					 .BuildingPredicateDecoration));
							break;
						case "rewardRoads":
							_rewardProgressList.Add(new RewardProgressRoads(ownDict));
							break;
						case "rewardDemolishBuildings":
							_rewardProgressList.Add(new RewardProgressDemolishBuildings(ownDict));
							break;
						case "rewardCollectProfitCount":
							_rewardProgressList.Add(new RewardProgressCollectProfitCount(ownDict));
							break;
						case "rewardCollectProfitCash":
							_rewardProgressList.Add(new RewardProgressCollectProfitCash(ownDict));
							break;
						case "rewardUpgradeBuildings":
							_rewardProgressList.Add(new RewardProgressUpgradeBuildings(ownDict));
							break;
						case "rewardLevel10Upgrades":
							_rewardProgressList.Add(new RewardProgressLevel10Upgrades(ownDict));
							break;
						case "rewardSpeedupCount":
							_rewardProgressList.Add(new RewardProgressSpeedupCount(ownDict));
							break;
						default:
							// Reached only if RewardNames holds a name with no case above.
							Debug.LogWarningFormat("Unknown RewardProgress name during deserialization '{0}'",
												   name);
							break;
					}
				}

				++i;
			}
		}

		#region Serialization

		public StorageDictionary Serialize() {
			if (_storageDict == null) {
				_storageDict = new StorageDictionary();
			}

			// Walks the progress list, not RewardNames, so only rewards that have an object are
			// written. Keys for other names already in a reused dictionary stay as loaded.
			int i = 0;
			int count = RewardCount;
			while (i < count) {
				RewardProgress progress = GetRewardProgress(i);
				_storageDict.SetOrRemove(progress.RewardName, progress);
				++i;
			}

			return _storageDict;
		}

		#endregion

		#region External Dependency Resolving

		private void InstantiateRewardProgress(Game game, Balance balance, RewardProperties rewardProps) {
			Island island = game.Island;
			// Chooses the progress type by the properties' BaseKey and builds it against the live
			// game: the population and employee rewards take the island's Population, and the
			// others take the Island itself.
			switch (rewardProps.BaseKey) {
				case "rewardPopulation": {
					_rewardProgressList.Add(new RewardProgressPopulation(rewardProps, balance, island.Population));
					break;
				}
				case "rewardEmployees":
					_rewardProgressList.Add(new RewardProgressEmployees(rewardProps, balance, island.Population));
					break;
				case "rewardFacilities":
					_rewardProgressList.Add(new RewardProgressFacilities(rewardProps, balance, island, null));
					break;
				case "rewardResidentialBuildings":
					_rewardProgressList.Add(new RewardProgressFacilities(rewardProps, balance, island,
																		 RewardProgressFacilities
																			 .BuildingPredicateResidential));
					break;
				case "rewardCommercialBuildings":
					_rewardProgressList.Add(new RewardProgressFacilities(rewardProps, balance, island,
																		 RewardProgressFacilities
																			 .BuildingPredicateCommercial));
					break;
				case "rewardCommunityBuildings":
					_rewardProgressList.Add(new RewardProgressFacilities(rewardProps, balance, island,
																		 RewardProgressFacilities
																			 .BuildingPredicateCommunity));
					break;
				case "rewardDecorationBuildings":
					_rewardProgressList.Add(new RewardProgressFacilities(rewardProps, balance, island,
																		 RewardProgressFacilities
																			 .BuildingPredicateDecoration));
					break;
				case "rewardRoads": {
					_rewardProgressList.Add(new RewardProgressRoads(rewardProps, balance, island));
					break;
				}
				case "rewardDemolishBuildings":
					_rewardProgressList.Add(new RewardProgressDemolishBuildings(rewardProps, balance, island));
					break;
				case "rewardCollectProfitCount":
					_rewardProgressList.Add(new RewardProgressCollectProfitCount(rewardProps, balance, island));
					break;
				case "rewardCollectProfitCash":
					_rewardProgressList.Add(new RewardProgressCollectProfitCash(rewardProps, balance, island));
					break;
				case "rewardUpgradeBuildings":
					_rewardProgressList.Add(new RewardProgressUpgradeBuildings(rewardProps, balance, island));
					break;
				case "rewardLevel10Upgrades":
					_rewardProgressList.Add(new RewardProgressLevel10Upgrades(rewardProps, balance, island));
					break;
				case "rewardSpeedupCount":
					_rewardProgressList.Add(new RewardProgressSpeedupCount(rewardProps, balance, island));
					break;
				default: {
					Debug.LogWarningFormat(
						"Unknown RewardProgress name during instantiation '{0}'",
						rewardProps.BaseKey);
					break;
				}
			}
		}

		public void ResolveDependencies(Game game) {
			// Balance is taken from the game here because the storage constructor receives none.
			_balance = game.Balance;
			int i = 0;
			int count = RewardNames.Count;
			while (i < count) {
				string name = RewardNames[i];
				RewardProgress progress = GetRewardProgress(name);
				// With no saved progress, a fresh one is created from properties, or the name is
				// skipped when there are none.
				if (progress == null) {
					RewardProperties rewardProps = game.Props.GetProperties<RewardProperties>(name, 1);
					if (rewardProps == null) {
						// The counter is advanced before continue; without it the loop would retry
						// the same name forever.
						++i;
						continue;
					}

					InstantiateRewardProgress(game, _balance, rewardProps);
				} else {
					// Saved progress only needs its references to the running game.
					progress.ResolveDependencies(game);
				}

				++i;
			}

			RegisterAllRewardEvents();
		}

		#endregion

		#region Reward Management

		public int RewardCount {
			get { return _rewardProgressList.Count; }
		}

		public RewardProgress GetRewardProgress(int idx) {
			return _rewardProgressList[idx];
		}

		public RewardProgress GetRewardProgress(string name) {
			// Linear, case-sensitive search that returns null when no progress has that name,
			// which ResolveDependencies relies on.
			return _rewardProgressList.Find((RewardProgress rp) => { return rp.RewardName.Equals(name); });
		}

		private void RegisterAllRewardEvents() {
			int i = 0;
			int count = RewardCount;
			while (i < count) {
				RewardProgress rewardProgress = GetRewardProgress(i);
				// A reward already at Props.MaxLevel cannot progress, so it is left unsubscribed.
				if (rewardProgress.RewardLevel < rewardProgress.Props.MaxLevel) {
					// Only register if reward can be claimed.
					rewardProgress.RegisterForGameEvents();
					rewardProgress.RewardClaimedEvent += OnRewardClaimed;
				}

				++i;
			}
		}

		private void UnregisterAllRewardEvents() {
			int i = 0;
			int count = RewardCount;
			while (i < count) {
				RewardProgress rewardProgress = GetRewardProgress(i);
				rewardProgress.UnregisterForGameEvents();
				// Removing a handler that was never added leaves the event as it was, so this also
				// runs for rewards skipped at registration.
				rewardProgress.RewardClaimedEvent -= OnRewardClaimed;
				++i;
			}
		}

		private void OnRewardClaimed(RewardProgress reward) {
			// Checked after each claim; once the reward level reaches MaxLevel, the reward stops
			// listening to game events and to this manager.
			if (reward.RewardLevel >= reward.Props.MaxLevel) {
				// Unregister because no progress can be made anymore.
				reward.UnregisterForGameEvents();
				reward.RewardClaimedEvent -= OnRewardClaimed;
			}
		}

		#endregion

		private Balance _balance;
		private List<RewardProgress> _rewardProgressList;

		public const string RewardProgressListKey = "RewardProgressList";

		private StorageDictionary _storageDict;

		/// <summary>
		/// Every reward name the manager knows, in alphabetical order; both constructors and
		/// ResolveDependencies walk it in this order.
		/// </summary>
		private static readonly List<string> RewardNames = new List<string> {
			"rewardCollectProfitCash",
			"rewardCollectProfitCount",
			"rewardCommercialBuildings",
			"rewardCommunityBuildings",
			"rewardDecorationBuildings",
			"rewardDemolishBuildings",
			"rewardEmployees",
			"rewardFacilities",
			"rewardLevel10Upgrades",
			"rewardPopulation",
			"rewardResidentialBuildings",
			"rewardRoads",
			"rewardSpeedupCount",
			"rewardUpgradeBuildings"
		};
	}
}
