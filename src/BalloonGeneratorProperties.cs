/*
 * Reads the balloon generator's tuning values from a combined properties dictionary under a base
 * key. Missing values fall back to defaults: start level 10, at most 3 balloons, and expiry after
 * 60 seconds.
 */
using UnityEngine;

namespace PELNEZA {
    [BalancePropertyClass("balloonGenerator", true)]
	public class BalloonGeneratorProperties : BaseProperties 
	{
        /// <summary>
        /// Each key is shared by its GetProperty read and its BalanceProperty attribute, so both
        /// refer to the same name.
        /// </summary>
        private const string StartLevelKey = "startLevel";
        private const string MaxNumberOfBalloonsKey = "maxNumberOfBalloons";
        private const string BalloonExpirationSecondsKey = "balloonExpirationSeconds";

        public BalloonGeneratorProperties(CombinedPropertiesDictionary propsDict, string baseKey) : base(propsDict, baseKey) {
            StartLevel = GetProperty(StartLevelKey, 10);
            MaxNumberOfBalloons = GetProperty(MaxNumberOfBalloonsKey, 3);
            BalloonExpirationSeconds = GetProperty(BalloonExpirationSecondsKey, 60);
        }

        [BalanceProperty(StartLevelKey)]
        public int StartLevel { get; private set; }

        [BalanceProperty(MaxNumberOfBalloonsKey)]
        public int MaxNumberOfBalloons { get; private set; }

        [BalanceProperty(BalloonExpirationSecondsKey)]
        public int BalloonExpirationSeconds { get; private set; }
    }
}
