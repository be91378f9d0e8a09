/*
 * Abstract progress toward a reward with several levels. Subclasses feed CurrentValue from game
 * events, and each level's target and currencies come from RewardProperties. An instance is built
 * either fresh from props and balance or from saved data; saved instances need
 * ResolveDependencies, which looks up props by the saved name, before anything can be claimed.
 * Setting CurrentValue raises a value-changed event, plus a can-be-claimed event when the value
 * becomes claimable. ClaimReward pays the level's currencies through Balance and moves to the next
 * level.
 */
namespace PELNEZA
{
	public abstract class RewardProgress : ICanSerialize
	{
		public const string RewardNameKey = "rewardName";
		public const string RewardLevelKey = "rewardLevel";
		public const string CurrentValueKey = "currentValue";

		/// <summary>
		/// Kept from loading so that Serialize writes back into the same dictionary and keeps any
		/// other keys it holds.
		/// </summary>
		private StorageDictionary _storageDict;

		private long _currentValue;

		public RewardProgress(RewardProperties props, Balance balance)
		{
			Props = props;
			Balance = balance;

			RewardName = props.BaseKey;
			RewardLevel = 0;
			// RewardTargetValues needs one entry for each level below MaxLevel, because later
			// levels are read by index.
			CurrentTarget = Props.RewardTargetValues[RewardLevel];
		}

		// initialize the RewardProgress by serialized data
		public RewardProgress(StorageDictionary dict)
		{
			// will be resolved later on
			_storageDict = dict;
			// A target of 0 keeps loaded progress unclaimable, and Props and Balance stay null,
			// until ResolveDependencies runs.
			CurrentTarget = 0;
			RewardName = _storageDict.Get<string>(RewardNameKey, string.Empty);
			RewardLevel = _storageDict.Get<int>(RewardLevelKey, 0);
			_currentValue = _storageDict.Get<long>(CurrentValueKey, 0);
		}

		public string RewardName { get; private set; }

		public RewardProperties Props { get; private set; }

		public Balance Balance { get; private set; }

		public int RewardLevel { get; private set; }

		public long CurrentValue
		{
			get { return _currentValue; }
			protected set
			{
				// Claimability is read before the change so the event fires only on a transition.
				// With target 10, going from 9 to 12 fires once, and going from 12 to 15 does not.
				bool rewardCanBeClaimedBefore = CanClaimReward();

				long oldvalue = _currentValue;
				if (value != oldvalue)
				{
					_currentValue = value;
					FireRewardValueChangedEvent(oldvalue, _currentValue);
					if (!rewardCanBeClaimedBefore && CanClaimReward())
					{
						FireRewardCanBeClaimed();
					}
				}
			}
		}

		public long CurrentTarget { get; private set; }
		public float Percentage { get { return (float)CurrentValue / (float)CurrentTarget; } }

		public bool CanClaimReward()
		{
			// The target check comes first: it keeps unresolved progress, or progress whose props
			// are missing, from being claimable before their missing props are read.
			return CurrentTarget > 0 && RewardLevel < Props.MaxLevel && CurrentValue >= CurrentTarget;
		}

		public void ClaimReward()
		{
			if (CanClaimReward())
			{
				// claim earned currencies
				var earnCurrencies = Props.RewardCurrencies[RewardLevel];

				if (!earnCurrencies.IsEmpty())
				{
					Balance.EarnCurrencies(earnCurrencies, null);
				}

				++RewardLevel;

				// At MaxLevel the target keeps the last level's value, and CanClaimReward is false
				// from then on.
				if (RewardLevel < Props.MaxLevel)
				{
					CurrentTarget = Props.RewardTargetValues[RewardLevel];
				}

				FireRewardClaimed();

				// A value that already covers the next target makes that level claimable at once.
				// For example, 25 against targets 10 then 20 fires again after the first claim.
				if (CanClaimReward())
				{
					FireRewardCanBeClaimed();
				}
			}
		}

		// reward progress is reloaded after loading the game, need to reinitialize all dependencies manually
		public virtual void ResolveDependencies(Game game)
		{
			// A null lookup leaves the target at 0, so nothing becomes claimable.
			Props = game.Props.GetProperties<RewardProperties>(RewardName);

			Balance = game.Balance;

			CurrentTarget = 0;

			if (Props != null)
			{
				if (RewardLevel < Props.MaxLevel)
				{
					CurrentTarget = Props.RewardTargetValues[RewardLevel];
				}
				else
				{
					// A level saved at or past MaxLevel uses the last target; for MaxLevel 3 that
					// is index 2.
					CurrentTarget = Props.RewardTargetValues[Props.MaxLevel - 1];
				}
			}

			// Saved progress that is already claimable raises the event here, so listeners must be
			// attached before this call to hear it.
			if (CanClaimReward())
			{
				FireRewardCanBeClaimed();
			}
		}

		public virtual StorageDictionary Serialize()
		{
			// A fresh instance creates its storage on its first save.
			if (_storageDict == null)
			{
				_storageDict = new StorageDictionary();
			}

			_storageDict.Set(RewardNameKey, RewardName);
			_storageDict.Set(RewardLevelKey, RewardLevel);
			_storageDict.Set(CurrentValueKey, CurrentValue);

			return _storageDict;
		}

		// events
		public delegate void RewardCanBeClaimedEventHandler(RewardProgress reward);

		public event RewardCanBeClaimedEventHandler RewardCanBeClaimedEvent;

		private void FireRewardCanBeClaimed()
		{
			if (RewardCanBeClaimedEvent != null)
			{
				RewardCanBeClaimedEvent(this);
			}
		}

		public delegate void RewardClaimedEventHandler(RewardProgress reward);

		public event RewardClaimedEventHandler RewardClaimedEvent;

		private void FireRewardClaimed()
		{
			if (RewardClaimedEvent != null)
			{
				RewardClaimedEvent(this);
			}
		}

		public delegate void RewardValueChangedEventHandler(RewardProgress reward, long oldvalue, long newvalue);

		public event RewardValueChangedEventHandler RewardValueChangedEvent;

		private void FireRewardValueChangedEvent(long oldvalue, long newvalue)
		{
			if (RewardValueChangedEvent != null)
			{
				RewardValueChangedEvent(this, oldvalue, newvalue);
			}
		}

		/// <summary>
		/// Subclass handlers read fields set by a constructor or by ResolveDependencies, so
		/// registration has to come after one of them.
		/// </summary>
		public abstract void RegisterForGameEvents();

		public abstract void UnregisterForGameEvents();
	}
}
