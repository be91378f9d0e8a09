/*
 * Spawns reward balloons onto road agents on a random timer once the player's XP level reaches the
 * configured start level, and stops scheduling at the configured cap. A single pending timed
 * action fires SpawnBalloonAction, which attaches a balloon to a random free road agent. Each
 * balloon's collected, expired and dismissed events take it out of the shared list and restart the
 * timer. An expiry first tries to spawn a replacement at once. Listeners learn of new balloons
 * through BalloonCreatedEvent.
 */
using System;
using System.Collections.Generic;
using PELNEZA.Extensions;
using UnityEngine;

namespace PELNEZA {
    public class BalloonGenerator {
        public delegate void BalloonCreatedEventHandler(Balloon balloon);

        public event BalloonCreatedEventHandler BalloonCreatedEvent;

        private void FireBalloonCreatedEvent(Balloon balloon) {
            if (BalloonCreatedEvent != null) {
                BalloonCreatedEvent(balloon);
            }
        }
        private enum BalloonRewardType { XP, Cash, Gold }
        
        public const long REWARD_BUILDINGMATERIAL_AMOUNT = 1;
        
        private Balance _balance;
        private TimeKeeper _time;
        private RoadAgentSpawner _roadAgentSpawner;
        private Properties _props;

        /// <summary>
        /// Live balloons in spawn order; each stays here until its collected, expired or dismissed
        /// handler removes it.
        /// </summary>
        private List<Balloon> _balloons = new List<Balloon>();

        public int BalloonCount {
            get { return _balloons.Count; }
        }

        /// <summary>
        /// Returns null rather than throwing for an index outside 0..BalloonCount-1.
        /// </summary>
        public Balloon GetBalloon(int index) {
            if (index < 0 || index >= _balloons.Count) {
                return null;
            }
            return _balloons[index];
        }

        public BalloonGenerator(Balance balance, TimeKeeper time, RoadAgentSpawner roadAgentSpawner, Properties props) {
            _balance = balance;
            _time = time;
            _roadAgentSpawner = roadAgentSpawner;
            _props = props;

            // Subscribed before the first start so that a later level-up past StartLevel begins
            // spawning; below StartLevel the call below does nothing.
            _balance.XPLevel.LevelChangedEvent += OnLevelChangedEvent;

            StartSpawnRoutine();
        }
        
        private TimedAction _spawnAction;
        
        private void StartSpawnRoutine() {
            if (_balance.XPLevel.Level < _props.BalloonGeneratorProperties.StartLevel) {
                return;
            }
            
            // Restarting throws away any remaining wait, so a collect or dismiss in mid-countdown
            // begins a fresh random interval instead of adding a second timer.
            if (_spawnAction != null) {
                _spawnAction.Cancel();
            }
            _spawnAction = _time.GameAction(SpawnBalloonAction, GetWaitTimeForNextBalloon());
        }
        
        private void SpawnBalloonAction() {
            SpawnBalloon();
            // The cap is checked here and on a level change. When it is reached, the collect,
            // expire and dismiss handlers start the next timer.
            if (_balloons.Count < _props.BalloonGeneratorProperties.MaxNumberOfBalloons) {
                StartSpawnRoutine();
            }
        }

        /// <summary>
        /// The handlers detach first so the balloon can raise nothing further here. Removing it
        /// frees a slot below the cap, so the timer restarts.
        /// </summary>
        private void OnBalloonCollectedEvent(Balloon balloon) {
            balloon.BalloonDismissedEvent -= OnBalloonDismissedEvent;
            balloon.BalloonExpiredEvent -= OnBalloonExpiredEvent;
            balloon.BalloonCollectedEvent -= OnBalloonCollectedEvent;
            _balloons.Remove(balloon);
            StartSpawnRoutine();
        }

        private void OnBalloonExpiredEvent(Balloon balloon) {
            balloon.BalloonDismissedEvent -= OnBalloonDismissedEvent;
            balloon.BalloonExpiredEvent -= OnBalloonExpiredEvent;
            balloon.BalloonCollectedEvent -= OnBalloonCollectedEvent;
            // Tries a replacement while the expired balloon is still in the list, so its road
            // agent counts as taken and the new balloon goes elsewhere. After the removal below,
            // the count is unchanged. The timer restarts only when no free agent exists.
            bool balloonSpawned = SpawnBalloon();
            if (!balloonSpawned) {
                StartSpawnRoutine();
            }
            _balloons.Remove(balloon);
        }

        private void OnBalloonDismissedEvent(Balloon balloon) {
            balloon.BalloonDismissedEvent -= OnBalloonDismissedEvent;
            balloon.BalloonExpiredEvent -= OnBalloonExpiredEvent;
            balloon.BalloonCollectedEvent -= OnBalloonCollectedEvent;
            _balloons.Remove(balloon);
            StartSpawnRoutine();
        }

        /// <summary>
        /// A level change may cross StartLevel and start the first timer. A pending wait is
        /// restarted with the new level's intervals. At the cap no timer is pending, and none
        /// starts.
        /// </summary>
        private void OnLevelChangedEvent(long oldLevel, long newLevel) {
            if (_balloons.Count < _props.BalloonGeneratorProperties.MaxNumberOfBalloons) {
                StartSpawnRoutine();
            }
        }

        /// <summary>
        /// Collects road agents that are not removed and carry no balloon, then picks one at
        /// random. Returns false without spawning when none qualify, as with 4 agents where 1 is
        /// removed and 3 already hold balloons.
        /// </summary>
        private bool SpawnBalloon() {
            List<RoadAgent> availableRoadAgents = new List<RoadAgent>();
            int roadAgentCount = _roadAgentSpawner.RoadAgentCount;
            for (int i = 0; i < roadAgentCount; ++i) {
                RoadAgent roadAgent = _roadAgentSpawner.GetRoadAgent(i);
                if (!roadAgent.Removed) {
                    Balloon balloon = FindBalloonWithRoadAgent(roadAgent);
                    // spawn a balloon if there isn't one
                    if (balloon == null) {
                        availableRoadAgents.Add(roadAgent);
                    }
                }
            }
            
            roadAgentCount = availableRoadAgents.Count;
            if (roadAgentCount <= 0) {
                return false;
            }
            
            // get a random road agent from the list
            RoadAgent targetRoadAgent = availableRoadAgents.PickRandom();
            // create reward
            Currency reward = CalculateReward();
            // create balloon
            Balloon newBalloon = new Balloon(reward, _balance, _props, targetRoadAgent);
            
            // suscribe to balloon events
            newBalloon.BalloonCollectedEvent += OnBalloonCollectedEvent;
            newBalloon.BalloonExpiredEvent += OnBalloonExpiredEvent;
            newBalloon.BalloonDismissedEvent += OnBalloonDismissedEvent;
            
            // Added before the event fires so that listeners reading BalloonCount or GetBalloon
            // already see the new balloon.
            _balloons.Add(newBalloon);
            FireBalloonCreatedEvent(newBalloon);
            return true;
        }

        private Currency CalculateReward() {
            XPLevelProperties levelProperties = _props.GameProperties.CurrentLevelProperties;
            WeightedList<BalloonRewardType> weightedList = new WeightedList<BalloonRewardType>();
            weightedList.Add(BalloonRewardType.XP, levelProperties.BalloonRewardXpChance);
            weightedList.Add(BalloonRewardType.Cash, levelProperties.BalloonRewardCashChance);
            weightedList.Add(BalloonRewardType.Gold, levelProperties.BalloonRewardGoldChance);
            BalloonRewardType rewardType = weightedList.PickRandom();
            switch (rewardType) {
                case BalloonRewardType.XP:
                    // Unity's integer Random.Range excludes its upper bound, so +1 makes the max
                    // reachable for integer bounds: min 5, max 10 gives Range(5, 11), which yields
                    // 5 to 10.
                    return new Currency(CurrencyType.XP, UnityEngine.Random.Range(levelProperties.BalloonRewardXpMin, levelProperties.BalloonRewardXpMax + 1));
                case BalloonRewardType.Cash:
                    return new Currency(CurrencyType.Cash, UnityEngine.Random.Range(levelProperties.BalloonRewardCashMin, levelProperties.BalloonRewardCashMax + 1));
                case BalloonRewardType.Gold:
                    return new Currency(CurrencyType.Gold, UnityEngine.Random.Range(levelProperties.BalloonRewardGoldMin, levelProperties.BalloonRewardGoldMax + 1));
            
            }
            // Reached only if the pick falls outside the three cases; the reward is then an empty
            // XP amount.
            UnityEngine.Debug.LogWarningFormat("[BalloonGenerator] Weighted Random picked a non-existing case '{0}'", rewardType);
            return Currency.Empty(CurrencyType.XP);
        }

        private float GetWaitTimeForNextBalloon() {
            XPLevelProperties levelProperties = _props.GameProperties.CurrentLevelProperties;
            // The casts select Unity's float overload, whose bounds are inclusive: min 30, max 90
            // gives any wait from 30.0 to 90.0.
            return UnityEngine.Random.Range((float)levelProperties.BalloonRewardSecondsIntervalMin, (float)levelProperties.BalloonRewardSecondsIntervalMax);
        }

        /// <summary>
        /// Compares by reference; returns null when no live balloon sits on the agent.
        /// </summary>
        private Balloon FindBalloonWithRoadAgent(RoadAgent roadAgent) {
            return _balloons.Find(b => b.RoadAgent == roadAgent);
        }
    }
}
