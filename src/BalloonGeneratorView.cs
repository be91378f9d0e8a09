using UnityEngine;

namespace PELNEZA {
    public class BalloonGeneratorView : MonoBehaviour {
        [SerializeField] private RoadAgentSpawnerView _roadAgentSpawnerView;

        private BalloonGenerator _balloonGenerator;

        /// <summary>
        /// Unsubscribes so the generator no longer calls into a destroyed view.
        /// </summary>
        private void OnDestroy() {
            if (_balloonGenerator != null) {
                _balloonGenerator.BalloonCreatedEvent -= OnBalloonCreatedEvent;
                _balloonGenerator = null;
            }
        }

        public void Init(BalloonGenerator balloonGenerator) {
            _balloonGenerator = balloonGenerator;
            // Balloons created before Init are bound first, and the view subscribes only
            // afterwards, so no balloon is bound twice.
            int balloonCount = _balloonGenerator.BalloonCount;
            for (int i = 0; i < balloonCount; ++i) {
                OnBalloonCreatedEvent(_balloonGenerator.GetBalloon(i));
            }
            _balloonGenerator.BalloonCreatedEvent += OnBalloonCreatedEvent;
        }

        /// <summary>
        /// A balloon whose road agent has no active view gets no visual here, and this class never
        /// retries it.
        /// </summary>
        private void OnBalloonCreatedEvent(Balloon balloon) {
            // find the balloons road agent on screen (performance: because we know that there will be only a few active balloons, we iterate over all active road agent views instead of all balloons)
            int count = _roadAgentSpawnerView.ActiveRoadAgentsCount;
            for (int i = 0; i < count; ++i) {
                RoadAgentView roadAgentView = _roadAgentSpawnerView.GetRoadAgent(i);
                if (roadAgentView.RoadAgent == balloon.RoadAgent) {
                    // init balloon view
                    roadAgentView.BalloonView.Init(balloon);
                    break;
                }
            }
        }
    }
}
