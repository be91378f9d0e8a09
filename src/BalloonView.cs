/*
 * Shows one balloon as a clickable overlay icon on its object and removes it when the balloon is
 * collected, dismissed or expires. Init binds a balloon, subscribes to its three events, places a
 * RoadAgentBalloon icon through the icon manager and starts an expiry coroutine. A click calls
 * Collect, and each event handler ends in Deinit, which unsubscribes and removes the icon. Init,
 * Deinit and OnDestroy all reset the _balloon, _overlayIcon and _expireRoutine fields, so the same
 * view can be bound to a new balloon later.
 */
using System.Collections;
using UnityEngine;

namespace PELNEZA
{
    public class BalloonView : MonoBehaviour
    {
        [SerializeField] private OverlayIconManager _iconManager;
        [SerializeField] private OverlayPlingManager _plingManager;

        private Balloon _balloon;
        private OverlayRoadAgentIcon _overlayIcon;
        /// <summary>
        /// Kept so the timer can be stopped when the balloon ends early or the view is rebound or
        /// destroyed.
        /// </summary>
        private IEnumerator _expireRoutine;

        private void Update()
        {
            // OnOverlayRemoved clears this reference, so the per-frame overlay update runs only
            // while the icon exists.
            if (_overlayIcon != null)
            {
                SingletonMonobehaviour<OverlayManager>.Instance.UpdateOverlay(gameObject);
            }
        }

        private void OnDestroy()
        {
            if (_balloon != null)
            {
                _balloon.BalloonCollectedEvent -= HideBalloonCollect;
                _balloon.BalloonDismissedEvent -= HideBalloonDismiss;
                _balloon.BalloonExpiredEvent -= HideBalloonExpired;
                _balloon = null;
            }

            if (_expireRoutine != null)
            {
                StopCoroutine(_expireRoutine);
                _expireRoutine = null;
            }
        }

        public void Init(Balloon balloon)
        {
            // When rebinding, the old balloon's handlers and its icon are released first, so only
            // one balloon drives this view at a time.
            if (_balloon != null)
            {
                _balloon.BalloonCollectedEvent -= HideBalloonCollect;
                _balloon.BalloonDismissedEvent -= HideBalloonDismiss;
                _balloon.BalloonExpiredEvent -= HideBalloonExpired;
                _balloon = null;

                _overlayIcon.Deinit();
                _iconManager.RemoveIcon(OverlayIconType.RoadAgentBalloon);
            }
            if (_expireRoutine != null)
            {
                StopCoroutine(_expireRoutine);
                _expireRoutine = null;
            }
            _balloon = balloon;
            _balloon.BalloonCollectedEvent += HideBalloonCollect;
            _balloon.BalloonDismissedEvent += HideBalloonDismiss;
            _balloon.BalloonExpiredEvent += HideBalloonExpired;

            _overlayIcon = (OverlayRoadAgentIcon)_iconManager.SetIcon(OverlayIconType.RoadAgentBalloon, OnBalloonClicked);
            _overlayIcon.Init(_balloon.Reward, _balloon);
            _overlayIcon.RemovedEvent += OnOverlayRemoved;
            // The coroutine is stored before it starts so Deinit and OnDestroy can stop it.
            StartCoroutine(_expireRoutine = ExpireRoutine());
        }

        private void HideBalloonCollect(Balloon balloon)
        {
            OverlayPlingType plingType;

            // Cash, Gold and XP rewards each get a matching pling that shows the amount; any other
            // reward hides the balloon with no pling.
            if (balloon.Reward.IsMatchingName(CurrencyType.Cash))
            {
                plingType = OverlayPlingType.CashPling;
            }
            else if (balloon.Reward.IsMatchingName(CurrencyType.Gold))
            {
                plingType = OverlayPlingType.GoldPling;
            }
            else if (balloon.Reward.IsMatchingName(CurrencyType.XP))
            {
                plingType = OverlayPlingType.XpPling;
            }
            else
            {
                Deinit(balloon);
                return;
            }

            OverlayPling pling = _plingManager.SpawnPling(plingType);
            pling.Init(new LocalizedCurrency(balloon.Reward));
            Deinit(balloon);
        }

        private void HideBalloonDismiss(Balloon balloon)
        {
            Deinit(balloon);
        }

        private void HideBalloonExpired(Balloon balloon)
        {
            Deinit(balloon);
        }

        /// <summary>
        /// A click only asks the balloon to collect; the view hides itself when the collected event
        /// arrives.
        /// </summary>
        private void OnBalloonClicked()
        {
            if (_balloon != null)
            {
                _balloon.Collect();
            }
        }

        private void Deinit(Balloon balloon)
        {
            balloon.BalloonCollectedEvent -= HideBalloonCollect;
            balloon.BalloonDismissedEvent -= HideBalloonDismiss;
            balloon.BalloonExpiredEvent -= HideBalloonExpired;
            // Handlers are always removed from the balloon that raised the event, but the icon is
            // removed only if that balloon is still the bound one, so an event from an older
            // balloon leaves a newer balloon's icon in place.
            if (_balloon == balloon)
            {
                _iconManager.RemoveIcon(OverlayIconType.RoadAgentBalloon);
                _balloon = null;
            }

            if (_expireRoutine != null)
            {
                StopCoroutine(_expireRoutine);
                _expireRoutine = null;
            }
        }

        private void OnOverlayRemoved(Overlay overlay)
        {
            if (_overlayIcon == overlay)
            {
                _overlayIcon.RemovedEvent -= OnOverlayRemoved;
                _overlayIcon = null;
            }
        }

        private IEnumerator ExpireRoutine()
        {
            yield return new WaitForSeconds(_balloon.BalloonExpirationSeconds);
            // Cleared before Expire so any Deinit reached during that call finds no routine left
            // to stop.
            _expireRoutine = null;
            _balloon.Expire();
            yield break;
        }
    }
}
