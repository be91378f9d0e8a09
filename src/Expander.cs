namespace PELNEZA
{
	using UnityEngine;

	using System;
	using System.Collections.Generic;


	/// <summary>
	/// Tracks open expansions and the locked ones bordering them. Expansion cells are blocks of
	/// Expansion.Size gameplay cells, and the instance is owned and saved through ICanSerialize.
	/// </summary>
	public class Expander : ICanSerialize
	{
	// types:
		/// <summary>
		/// Signature for a <see cref="ExpansionAddedEvent"/> event handler.
		/// </summary>
		public delegate void ExpansionAddedEventHandler(Expansion expansion);
		
		/// <summary>
		/// Signature for a <see cref="ExpansionUnlockedEvent"/> event handler.
		/// </summary>
		public delegate void ExpansionUnlockedEventHandler(Expansion expansion);
	

	// constants:
		public const string ExpansionNamePrefix = "expansion";


	// variables:
		private IsometricGrid	_grid;

		private Properties			_globalProperties;
		private List<Expansion>		_lockedExpansions	= new List<Expansion>();
		private LevelStats			_levelStats;

		private Expansion[,]		_expansionGrid;
		private bool[,]				_expandable;
		private List<Expansion>		_expansions;
		private GridArea			_area;

		private int		_expansionsBought;
		private int		_cashExpansionsBought;
		
		private const string ExpansionsBoughtKey		= "ExpansionsBought";
		private const string CashExpansionsBoughtKey	= "CashExpansionsBought";
		
		private const string ExpansionsKey = "Expansions";

		private static readonly Currency BuyWithGoldCostIncrement = new Currency(CurrencyType.Gold, 5);

		private const string AdditionalGoldCostKey	= "AdditionalGoldCost";
		private Currency _additionalGoldCost	= Currency.Empty( BuyWithGoldCostIncrement.Name );

		private StorageDictionary _storage;


	// events:
		/// <summary>
		/// Event raised when a <see cref="Expansion"/> is added to the <see cref="Expander"/>.
		/// </summary>
		public event ExpansionAddedEventHandler ExpansionAddedEvent;
		
		/// <summary>
		/// Raises the <see cref="ExpansionAddedEvent"/> event.
		/// </summary>
		private void FireExpansionAddedEvent(Expansion expansion)
		{
			if(ExpansionAddedEvent != null) {
				ExpansionAddedEvent(expansion);
			}
		}



		/// <summary>
		/// Event raised when an <see cref="Expansion"/> is unlocked.
		/// </summary>
		public event ExpansionUnlockedEventHandler ExpansionUnlockedEvent;
		
		/// <summary>
		/// Raises the <see cref="ExpansionUnlockedEvent"/> event.
		/// </summary>
		private void FireExpansionUnlockedEvent(Expansion expansion)
		{
			if(ExpansionUnlockedEvent != null) {
				ExpansionUnlockedEvent(expansion);
			}
		}


	// properties:
		public Balance Balance { 
			get; 
			private set; 
		}

		public PopupManager PopupManager { 
			get; 
			private set; 
		}

		public ExpansionProperties NextExpansionProperties { 
			get; 
			private set; 
		}
		
		/// <summary>
		/// Both conditions are needed: configured properties for the next purchase and at least one
		/// locked expansion on offer.
		/// </summary>
		public bool HasNextExpansion	{ get { return NextExpansionProperties != null && LockedExpansionCount > 0; } }
		public int ExpansionCount		{ get { return _expansions.Count; } }
		public int LockedExpansionCount	{ get { return _lockedExpansions.Count; } }
		public int BoughtExpansions	{ get { return _expansionsBought; } }
		public int BoughtCashExpansions	{ get { return _cashExpansionsBought; } }
		/// <summary>
		/// Counts only configured purchasable names, so start expansions are not included.
		/// </summary>
		public int RemainingExpansionsCount	{ get { return _globalProperties.ExpansionNames.Count - _expansionsBought; } }
		public Currency AdditionalGoldCost	{ get { return _additionalGoldCost; } }


		/// <summary>
		/// The coordinates to use for an expansion grid base on a specific position a gameplay grid.
		/// </summary>
		public struct ExpansionCoordinates {
			public readonly int U;
			public readonly int V;

			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="u">The starting U.</param>
			/// <param name="v">The starting V.</param>
			public ExpansionCoordinates(int u, int v)
			{
				// Snaps a gameplay index to the start of its expansion block. If Size.U were 4, u
				// = 9 would give U = 8.
				this.U = Mathf.FloorToInt(u/Expansion.Size.U)*Expansion.Size.U;
				this.V = Mathf.FloorToInt(v/Expansion.Size.V)*Expansion.Size.V;
			}
		}

		//constructor
		public Expander(IsometricGrid grid, Balance balance, Properties globalProperties, LevelStats levelStats, PopupManager popupManager)
		{
			_grid				= grid;
			this.Balance		= balance;
			this.PopupManager	= popupManager;
			_globalProperties	= globalProperties;
			_levelStats			= levelStats;

			_expansions = new List<Expansion>();

			// Start expansions begin unlocked and are never counted as bought.
			var expansions = _globalProperties.StartExpansions;
			for(int i = 0, n = expansions.Count; i < n; i++) {
				StartExpansionProperties exp	= expansions[i];
				Expansion expansion	= new Expansion(exp.Index, ExpansionState.Unlocked, this, _grid, this.Balance, _levelStats, this.PopupManager);
				_expansions.Add( expansion );
			}

			Setup();
		}

		//constructor
		public Expander(StorageDictionary storage)
		{
			// This restores only counters, bought expansions and the gold surcharge. Grid,
			// properties and locked expansions stay unset until ResolveDependencies runs Setup, so
			// nothing else may be called before that.
			_storage	= storage;
			_expansionsBought	= storage.Get<int>(ExpansionsBoughtKey, 0);
			_cashExpansionsBought	= storage.Get<int>(CashExpansionsBoughtKey, 0);
			_expansions		= storage.GetModels<Expansion>( ExpansionsKey, sd => new Expansion(sd) );
			_additionalGoldCost	= new Currency( storage.GetStorageDict(AdditionalGoldCostKey) );
		}


		/// <summary>
		/// Determines whether the specified <see cref="GridIndex"/> is an open expansion.
		/// </summary>
		public bool IsOpenIndex(GridIndex index)
		{
			Expansion expansion	= GetExpansionAt(index.U, index.V);
			return (expansion != null && expansion.State == ExpansionState.Unlocked);
		}

		/// <summary>
		/// Determines whether the specified <see cref="GridArea"/> is open.
		/// </summary>
		/// 
		public bool IsOpenArea(GridArea gridArea)
		{
			return this.IsOpenArea(gridArea.Index.U, gridArea.Index.V, gridArea.Size);
		}

		public bool IsOpenArea(GridIndex index, GridSize size)
		{
			return this.IsOpenArea(index.U, index.V, size);
		}

		public Expansion GetExpansionAt(GridIndex index)
		{
			return GetExpansionAt(index.U, index.V);
		}

		public Expansion GetExpansionAt(int u, int v)
		{
			//--- user the gameplay grid indexes to get the grid position in the expansion grid
			int expansionGridU;
			int expansionGridV;
			Expansion.GridIndexToExpansionIndex(u, v, out expansionGridU, out expansionGridV);

			// Gameplay indexes are first converted to expansion-grid cells. Indexes outside that
			// grid give null rather than an exception.
			if( this.IsWithinBounds(expansionGridU, expansionGridV) ) {
				return _expansionGrid[expansionGridU, expansionGridV];
			}
			else {
				return null;
			}
		}

		public NearestExpansion CreateInvalidNearestExpansion()
		{
			// int.MaxValue distances let any open spot found later count as nearer.
			return new NearestExpansion(int.MaxValue, int.MaxValue, int.MaxValue, int.MaxValue);
		}

		public NearestExpansion GetNearestExpansion(int startU, int startV, GridSize size, GridIndex focusPoint, NearestExpansion currentNearestExpansion)
		{
			//Spiral search around coordinate.
			int targetU = startU;
			int targetV = startV;

			Direction direction	= Direction.SE;

			//x = width of the starting area
			int	spiral = 1;
			int	count = 0;

			int max = (_expansionGrid.GetLength(0)) * 2;

			int searchFocusDistToPoint = currentNearestExpansion.DistanceToFocus;
			int searchStartDistToPoint = currentNearestExpansion.DistanceToNearestOpenExpansion;

			// The search is bounded to twice the expansion grid's width in spiral steps, so it
			// ends even when nothing is open.
			while(spiral <= max) {

				int newStartDistToPoint = Mathf.Abs(startU-targetU) + Mathf.Abs(startV-targetV);
				int newFocusDistToPoint = Mathf.Abs(focusPoint.U-targetU) + Mathf.Abs(focusPoint.V-targetV);
				//check if this is a more suitable candidate for an expansion
				if( newStartDistToPoint < searchStartDistToPoint ||
					(newStartDistToPoint == searchStartDistToPoint && newFocusDistToPoint < searchFocusDistToPoint) ) {
					if( this.IsOpenArea(targetU, targetV, size) ) {
						//found new starting point, return it and start the tile finding process from there
						return new NearestExpansion(targetU, targetV, newFocusDistToPoint, newStartDistToPoint);
					}
				}

				//calculate next direction in spiral
				direction = EnumExtensions.CalculateNext(direction, ref targetU, ref targetV, ref count, ref spiral, Expansion.Size.U, Expansion.Size.V);
			}

			// Nothing better was found, so the caller's previous result is kept.
			return currentNearestExpansion;
		}

		public bool IsOpenArea(int u, int v, GridSize size)
		{
			//check all areas that the tile may be in
			for(int i = u + size.U-1; i >= u; i--) {
				for(int j = v + size.V-1; j >= v; j--) {
					Expansion expansion = this.GetExpansionAt(i, j);
			
					if(expansion == null || expansion.State != ExpansionState.Unlocked) {
						return false;
					}
				}
			}

			return true;
		}

		private void Setup()
		{
			//--- determine grid input size
			GridSize expansionInputSize	= new GridSize(Mathf.CeilToInt(_grid.Area.Size.U / (float)Expansion.Size.U), Mathf.CeilToInt(_grid.Area.Size.V / (float)Expansion.Size.V));

			//--- determine allowed areas
			_expandable	= new bool[expansionInputSize.U, expansionInputSize.V];
			_area		= new GridArea(new GridIndex(0,0), expansionInputSize);

			for (int fieldU = 0; fieldU < expansionInputSize.U; fieldU++)
			{
				for (int fieldV = 0; fieldV < expansionInputSize.V; fieldV++)
				{
					//--- loop over element of the grid to determine if at that geld there there are elements on the grid
					bool hasElements	= false;
					for (int i = 0; i < Expansion.Size.U; i++)
					{
						for (int j = 0; j < Expansion.Size.V; j++)
						{
							ElementType elementType = _grid.GetElementType(fieldU * Expansion.Size.U + i, fieldV * Expansion.Size.V + j);
							if (elementType != ElementType.None)
							{
								hasElements	= true;
								break;
							}
						}

						if (hasElements)
							break;
					}

					// A block with no grid elements at all never becomes expandable, so no locked
					// expansion is ever offered there.
					_expandable[fieldU, fieldV]	= hasElements;
				}
			}
			
			//--- fill expansions grid with already bought expansions
			_expansionGrid				= new Expansion[expansionInputSize.U, expansionInputSize.V];
			// Owned expansions must be in the grid before neighbours are created. CreateExpansion
			// treats any filled cell as taken.
			for (int i = 0; i < _expansions.Count; i++)
			{
				//--- get grid index based on gameplay grid
				Expansion currentExpansion	= _expansions[i];
				_expansionGrid[currentExpansion.Index.U, currentExpansion.Index.V]	= currentExpansion;
			}

			//--- determine next expensions (both locked, expansions that can be expanded from this one)
			UpdateNextExpansion();
			AddNeighbouringLockedExpansions();
		}

		private void UpdateNextExpansion()
		{
			// With 2 expansions bought, this looks up "expansion3". If no such name is configured,
			// NextExpansionProperties becomes null and HasNextExpansion is false.
			string	nextExpansionName	= ExpansionNamePrefix+(_expansionsBought + 1).ToString();
			if( _globalProperties.ExpansionNames.Contains( nextExpansionName ) ) {
				NextExpansionProperties	= _globalProperties.GetProperties<ExpansionProperties>( nextExpansionName, 1 );	
			}
			else {
				//all expansions bought
				NextExpansionProperties	= null;
			}
		}

		private void AddNeighbouringLockedExpansions()
		{
			//locked expansions (near unlocked expansions) are dynamically created at runtime
			for(int i = 0, n = _expansions.Count; i < n; i++) {
				Expansion newExpansion = _expansions[i];
				_expansionGrid[newExpansion.Index.U, newExpansion.Index.V] = newExpansion;
				this.AddNeighbouringLockedExpansions( _expansions[i] );
			}
		}

		//these will be the 'locked expansions'
		private void AddNeighbouringLockedExpansions(Expansion expansion)
		{
			this.CreateExpansion( expansion.Index.GetNeighbor(Direction.NE) );
			this.CreateExpansion( expansion.Index.GetNeighbor(Direction.SE) );
			this.CreateExpansion( expansion.Index.GetNeighbor(Direction.SW) );
			this.CreateExpansion( expansion.Index.GetNeighbor(Direction.NW) );
		}

		private void CreateExpansion(GridIndex index)
		{
			//check if the expansion is within bounds
			if (index.U < 0 || index.U >= _expansionGrid.GetLength(0) || 
				index.V < 0 || index.V >= _expansionGrid.GetLength(1)) {
				return;
			}

			//check if the potential expansion has already been purchased or if it results in a disconnected/invalid state
			if (_expansionGrid[index.U, index.V] != null || !_expandable[index.U, index.V]) {
				return;
			}

			//add new locked Expansion
			Expansion	expansion	= new Expansion(index, ExpansionState.Locked, this, _grid, this.Balance, _levelStats, this.PopupManager);
			_lockedExpansions.Add( expansion );
			_expansionGrid[index.U, index.V] = expansion;

			// Both handlers remove themselves after their first call, so each fires at most once
			// per expansion.
			expansion.BoughtEvent		+= OnExpansionBought;
			expansion.UnlockedEvent		+= OnExpansionUnlocked;

			FireExpansionAddedEvent(expansion);
		}

		public bool CanPurchaseExpansion(Expansion expansion)
		{
			// Only locked expansions made by this expander can be bought. Start or restored
			// expansions are never in _lockedExpansions.
			if( expansion.State != ExpansionState.Locked ) {
				Debug.LogWarning("Cannot purchase expansion. It isn't in the locked state.");
				return false;
			}
			if( _lockedExpansions.Contains(expansion) == false ) {
				Debug.LogWarning("Cannot purchase expansion. It was not created by the Expander.");
				return false;
			}
			return true;
		}

		public Expansion GetExpansion(int index)
		{
			return _expansions[index];
		}
		
		public Expansion GetLockedExpansion(int index)
		{
			return _lockedExpansions[index];
		}

		private bool IsWithinBounds(int u, int v)
		{
			return IsWithinBounds(u, v, 1, 1);
		}

		private bool IsWithinBounds(int u, int v, GridSize size)
		{
			return IsWithinBounds(u, v, size.U, size.V);
		}

		private bool IsWithinBounds(int u, int v, int w, int h)
		{
			return _area.IsWithinBounds(u, v, w, h);
		}

		/// <summary>
		/// Raises the expansion unlocked event.
		/// </summary>
		/// <param name="expansion">The expansion.</param>
		private void OnExpansionUnlocked(Expansion expansion)
		{
			expansion.UnlockedEvent -= OnExpansionUnlocked;

			FireExpansionUnlockedEvent(expansion);
		}

		/// <summary>
		/// Raises the expansion bought event.
		/// </summary>
		/// <param name="expansion">The expansion.</param>
		private void OnExpansionBought(Expansion expansion, CurrencyType withCurrencyType)
		{
			expansion.BoughtEvent -= OnExpansionBought;

			// Leaving the locked list makes CanPurchaseExpansion reject a second purchase of the
			// same expansion.
			_lockedExpansions.Remove(expansion);
			_expansions.Add(expansion);

			// Counts every purchase, whatever the currency. Only non-gold purchases also count
			// toward _cashExpansionsBought.
			_expansionsBought++;

			if(withCurrencyType == CurrencyType.Gold) {
				// A gold purchase raises every later gold price by 5 gold; any other currency
				// lowers it by 5, never below empty. For example, gold, gold, then cash leaves 5 +
				// 5 - 5 = 5 extra gold.
				_additionalGoldCost	+= BuyWithGoldCostIncrement;
			}
			else {
				_additionalGoldCost	-= BuyWithGoldCostIncrement;
				if( _additionalGoldCost.Amount < 0 ) {
					_additionalGoldCost = Currency.Empty( BuyWithGoldCostIncrement.Name );
				}
				_cashExpansionsBought++;
			}

			UpdateNextExpansion();
			// The bought expansion already sits in _expansionGrid from when it was locked, so
			// CreateExpansion skips its cell and only fills empty neighbours.
			AddNeighbouringLockedExpansions(expansion);
		}

		public void ResolveDependencies(IsometricGrid grid, Population population, Balance balance, Properties globalProperties, LevelStats levelStats, PopupManager popupManager) 
		{
			_grid				= grid;
			this.Balance		= balance;
			this.PopupManager	= popupManager;
			_globalProperties	= globalProperties;
			_levelStats			= levelStats;

			for(int i = 0, n = _expansions.Count; i < n; i++) {
				_expansions[i].ResolveDependencies(this, _grid, this.Balance, _globalProperties, _levelStats, this.PopupManager);
				if( _expansions[i].State != ExpansionState.Unlocked ) {
					// Stored expansions that are not yet unlocked still need their unlock reported
					// once they finish.
					_expansions[i].UnlockedEvent += OnExpansionUnlocked;
				}
			}

			// Locked expansions are never saved. Setup rebuilds them around the restored open
			// ones.
			Setup();
		}
	
	
		//ICanSerialize
		public StorageDictionary Serialize()
		{
			// A dictionary loaded from storage is reused, so keys not written here are kept.
			if( _storage == null ) {
				_storage = new StorageDictionary();
			}

			_storage.Set(ExpansionsBoughtKey, _expansionsBought);
			_storage.Set(CashExpansionsBoughtKey, _cashExpansionsBought);
			_storage.Set<Expansion>(ExpansionsKey, _expansions );
			_storage.SetOrRemove<Currency>(AdditionalGoldCostKey, _additionalGoldCost);

			return _storage;
		}

		/// <summary>
		/// The result of a search for the nearest open expansion area.
		/// </summary>
		public struct NearestExpansion {

		//variables:
			private readonly int u;
			private readonly int v;

			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="u">The starting U.</param>
			/// <param name="v">The starting V.</param>
			public NearestExpansion(int u, int v, int distanceFromFocus, int distanceFromNearestUnlockedExpansion) {
				this.u = u;
				this.v = v;
				this.DistanceToFocus = distanceFromFocus;
				this.DistanceToNearestOpenExpansion = distanceFromNearestUnlockedExpansion;
			}


		// properties:
			public int	DistanceToFocus { get; private set; }
			public int	DistanceToNearestOpenExpansion { get; private set; }
			/// <summary>
			/// Only the coordinates decide validity; the distances are not checked.
			/// </summary>
			public bool	IsValid	{ get { return u != int.MaxValue && v != int.MaxValue; } }	//int MaxValue is used as an invalid state
			public GridPoint	Center	{ get { return new GridPoint(u+Expansion.Size.U*0.5f, v+Expansion.Size.V*0.5f); } }

		}
	}
}
