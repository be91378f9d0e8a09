/*
 * Adds played time to a SecondsPlayedCounter in batches. Init stores the counter and starts one
 * endless coroutine that adds 11 to it every 11 real-time seconds. Later Init calls swap the
 * counter but never start a second coroutine. OnDestroy stops the coroutine and drops the counter.
 */
using System.Collections;
using UnityEngine;

namespace PELNEZA {
    
    public class SecondsPlayedCounterView : MonoBehaviour {
        public const uint SecondsUntilUpdate = 11;

        /// <summary>
        /// This float copy feeds WaitForSecondsRealtime, so the wait length and the amount added
        /// always stay equal.
        /// </summary>
        private const float SecondsUntilUpdateFloat = SecondsUntilUpdate;
        
        private SecondsPlayedCounter _secondsPlayedCounter;
        private IEnumerator          _counterRoutine;
        protected void OnDestroy() {
            if (_counterRoutine != null) {
                StopCoroutine(_counterRoutine);
                _counterRoutine = null;
            }

            _secondsPlayedCounter = null;
        }
        public void Init(SecondsPlayedCounter secondsPlayedModel) {
            _secondsPlayedCounter = secondsPlayedModel;
            // Keeping the started routine in _counterRoutine lets OnDestroy stop it and blocks a
            // duplicate loop.
            if (_counterRoutine == null) {
                StartCoroutine(_counterRoutine = CountSecond());
            }
        }

        public ISecondsPlayedCounter SecondsPlayedCounter {
            get { return _secondsPlayedCounter; }
        }

        private IEnumerator CountSecond() {
            while (true) {
                // The real-time wait ignores Time.timeScale, so seconds keep counting even when
                // the time scale is zero.
                yield return new WaitForSecondsRealtime(SecondsUntilUpdateFloat);
                _secondsPlayedCounter.AddSecondsPlayed(SecondsUntilUpdate);
            }
        }
    }
}
