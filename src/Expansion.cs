/*
 * Models one 8×8 block of the isometric grid that the player can buy, and moves it through the
 * Locked, Bought and Unlocked states. A new expansion gets its collaborators from the first
 * constructor. A loaded one is rebuilt from a StorageDictionary and must then receive them through
 * ResolveDependencies before any cost or purchase call. Purchase checks the state and the
 * Expander, spends the scaled cost from Balance, raises BoughtEvent and then calls Unlock at once.
 * Unlock pays the rewards, counts the expansion in LevelStats and raises UnlockedEvent. Serialize
 * writes the state, the index and, for a bought expansion, its properties name back into the same
 * storage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PELNEZA {
	public class Expansion : IGridObject, ICanSerialize {
		/// <summary>
		/// Width and height in grid tiles of every expansion; used to map between tile and
		/// expansion indices and as the tile total in GetCost.
		/// </summary>
		public static readonly GridSize Size = new GridSize(8, 8);

		public Expansion(GridIndex index, ExpansionState state, Expander expander, IsometricGrid grid,
						 Balance balance, LevelStats levelStats, PopupManager popupManager) {
			// A Bought expansion needs the properties captured in Purchase, which this constructor
			// cannot supply, so that state is refused.
			if (state == ExpansionState.Bought) {
				throw new ArgumentException(string.Format("State '{0}' not supported/implemented.", state));
			}

			_grid = grid;
			Balance = balance;
			Expander = expander;
			_levelStats = levelStats;
			PopupManager = popupManager;

			Index = index;
			_gridArea = new GridArea(ExpansionIndexToGridIndex(Index), Size);
			// -1 marks the buildable tile count as not yet computed; GetBuildableTileCount fills
			// it on first use.
			_buildableTileCount = -1;
			State = state;
		}

		/// <summary>
		/// Rebuilds the expansion from saved data, and a missing state defaults to Locked. Grid,
		/// balance and the other collaborators stay unset until ResolveDependencies runs.
		/// </summary>
		public Expansion(StorageDictionary storage) {
			_storage = storage;
			State = (ExpansionState)_storage.Get(StateKey, (int)ExpansionState.Locked);
			Index = new GridIndex(_storage.GetStorageDict(IndexKey));
			_gridArea = new GridArea(ExpansionIndexToGridIndex(Index), Size);
			switch (State) {
				case ExpansionState.Bought:
					// Only a Bought expansion keeps a properties name, which ResolveDependencies
					// later turns back into _props.
					_expansionName = storage.Get(ExpansionNameKey, "unknown");
					break;
			}
		}

		#region Events

		public event IsometricGrid.MovedEventHandler MovedEvent;

		public event IsometricGrid.FlippedEventHandler FlippedEvent;

		public delegate void BoughtEventHandler(Expansion expansion, CurrencyType withCurrencyType);

		public event BoughtEventHandler BoughtEvent;

		private void FireBoughtEvent(CurrencyType withCurrencyType) {
			if (BoughtEvent != null) {
				BoughtEvent(this, withCurrencyType);
			}
		}

		public delegate void UnlockedEventHandler(Expansion expansion);

		public event UnlockedEventHandler UnlockedEvent;

		private void FireUnlockedEvent() {
			if (UnlockedEvent != null) {
				UnlockedEvent(this);
			}
		}

		#endregion

		#region Functionality (Buy / Unlock)

		public static GridIndex GridIndexToExpansionIndex(GridIndex gridIndex) {
			return GridIndexToExpansionIndex(gridIndex.U, gridIndex.V);
		}

		public static GridIndex GridIndexToExpansionIndex(int u, int v) {
			// Tile coordinates are divided by the block size, e.g. tile (17, 5) lies in expansion
			// (2, 0).
			return new GridIndex(Mathf.FloorToInt(u / Size.U), Mathf.FloorToInt(v / Size.V));
		}

		public static void GridIndexToExpansionIndex(int u, int v, out int expansionU, out int expansionV) {
			expansionU = Mathf.FloorToInt(u / Size.U);
			expansionV = Mathf.FloorToInt(v / Size.V);
		}

		public static GridIndex ExpansionIndexToGridIndex(GridIndex gridIndex) {
			return ExpansionIndexToGridIndex(gridIndex.U, gridIndex.V);
		}

		public static GridIndex ExpansionIndexToGridIndex(int u, int v) {
			// Returns the block's corner tile, e.g. expansion (2, 0) starts at tile (16, 0); the
			// constructors use it to place the 8×8 area.
			return new GridIndex(u * Size.U, v * Size.V);
		}

		public bool Purchase(CurrencyType withCurrencyType) {
			if (State != ExpansionState.Locked) {
				Debug.LogWarning("Cannot purchase expansion. It isn't in the locked state.");
				return false;
			}

			if (!Expander.CanPurchaseExpansion(this)) {
				Debug.LogWarningFormat("The expander said you can't unlock this expansion Index {0}.", Index);
				return false;
			}

			// Props must be read while the state is still Locked: once State becomes Bought the
			// getter returns _props, which is only set below.
			ExpansionProperties props = Props;
			Currency cost = GetCost(withCurrencyType);
			if (Balance.SpendCurrencies(cost, false, new TransactionTracking(TransactionType.Purchase,
																			 GameStats.Drain.BuyExpansion))) {
				State = ExpansionState.Bought;
				_props = props;
				FireBoughtEvent(withCurrencyType);

				// Purchase passes straight through Bought to Unlocked, so a successful call grants
				// the rewards and fires both events.
				Unlock(false);
				return true;
			}

			return false;
		}

		public bool Unlock(bool purchaseMissingCurrencies) {
			if (State != ExpansionState.Bought) {
				Debug.LogWarning("Cannot unlock expansion. It isn't in the bought state.");
				return false;
			}

			State = ExpansionState.Unlocked;

			// Uses the _props captured at purchase or restored by ResolveDependencies.
			Balance.EarnCurrencies(_props.Rewards, this);
			_levelStats.CountUnlockedExpansion();

			FireUnlockedEvent();

			return true;
		}

		public Currency GetCost(CurrencyType type) {
			Currency cost = null;
			switch (type) {
				case CurrencyType.Cash:
					cost = Props.CashCost;
					break;
				case CurrencyType.Gold:
					cost = Props.GoldCost + Expander.AdditionalGoldCost;
					break;
			}

			int totalTileCount = Size.U * Size.V;
			// Scales the configured price by the share of buildable tiles, rounding half up, with
			// a floor of 1. With 64 tiles, a price of 1000 and 48 buildable tiles: (48000 + 32) /
			// 64 = 750.
			long amount = Math.Max((cost.Amount * GetBuildableTileCount() + totalTileCount / 2) / totalTileCount, 1);
			// The rounding step is 5 at the third significant digit: 750 gives a step of 5 and
			// stays 750, while 1234 gives a step of 50 and rounds up to 1250.
			double nice5 = 5.0 * Math.Pow(10.0, Math.Floor(Math.Log10(amount)) - 2.0);
			double roundNice = nice5 * Math.Ceiling(amount / nice5);
			return new Currency(cost.Name, (long)roundNice);
		}

		public Balance Balance { get; private set; }

		public PopupManager PopupManager { get; private set; }

		public Expander Expander { get; private set; }

		public ExpansionState State { get; private set; }

		public int GetBuildableTileCount() {
			// Counts once the tiles of this block whose grid element type is not None; the result
			// is kept until ResolveDependencies resets the cache.
			if (_buildableTileCount < 0) {
				// Count buildable tiles.
				int b = 0;
				foreach (GridIndex gridIndex in _gridArea) {
					if (_grid.GetElementType(gridIndex.U, gridIndex.V) != ElementType.None) {
						b++;
					}
				}

				_buildableTileCount = b;
			}

			return _buildableTileCount;
		}

		public GridIndex Index { get; private set; }

		public ExpansionProperties Props {
			get {
				switch (State) {
					case ExpansionState.Locked:
						// A Locked expansion shows whatever properties the Expander offers next;
						// any state other than Locked or Bought gets null.
						return Expander.NextExpansionProperties;
					case ExpansionState.Bought:
						return _props;
				}

				return null;
			}
		}

		#endregion

		#region IGridObject Implementation

		/// <summary>
		/// Takes part in the grid as an object with no element type, covering its 8×8 area and
		/// never flipped.
		/// </summary>
		public ElementType ElementType {
			get { return ElementType.None; }
		}

		public GridArea Area {
			get { return _gridArea; }
		}

		public bool IsFlipped {
			get { return false; }
		}

		#endregion

		#region Serialization

		public void ResolveDependencies(Expander expander, IsometricGrid grid, Balance balance, Properties props,
										LevelStats levelStats, PopupManager popupManager) {
			_grid = grid;
			Balance = balance;
			Expander = expander;
			_levelStats = levelStats;
			PopupManager = popupManager;

			// Clears the cache so the buildable count is taken from the newly given grid.
			_buildableTileCount = -1;

			switch (State) {
				case ExpansionState.Bought:
					_props = props.GetProperties<ExpansionProperties>(_expansionName, 1);
					break;
			}
		}

		private const string ExpansionNameKey = "Name";

		public StorageDictionary Serialize() {
			// Reuses the dictionary read at load, so keys this method does not write stay in it.
			if (_storage == null) {
				_storage = new StorageDictionary();
			}

			switch (State) {
				case ExpansionState.Bought:
					_storage.Set(ExpansionNameKey, _props.ExpansionName);
					break;
				default:
					// Drops a name left over from an earlier save when the expansion is no longer
					// Bought.
					_storage.Remove(ExpansionNameKey);
					break;
			}

			_storage.Set(StateKey, (int)State);
			_storage.Set(IndexKey, Index);
			return _storage;
		}

		#endregion

		private IsometricGrid _grid;

		private int _buildableTileCount;
		private string _expansionName;

		private LevelStats _levelStats;
		private ExpansionProperties _props;

		private GridArea _gridArea;

		private const string StateKey = "State";
		private const string IndexKey = "Index";
		private const string ExpandProcessKey = "ExpandProcess";

		private StorageDictionary _storage;
	}
}
