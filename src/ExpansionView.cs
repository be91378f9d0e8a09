/*
 * Shows one grid expansion and drives its buy-then-unlock flow from clicks. Init must run first:
 * it sets up the child views, subscribes to the expansion's bought and unlocked events, and runs
 * the handler that matches the current state. Clicking a locked expansion requests a buy popup,
 * and clicking a bought one requests an unlock popup. Unlocking removes the overlay and destroys
 * this object, and OnDestroy then detaches the event handlers.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using ObjectPool;
using Tweening;

namespace PELNEZA
{
    public class ExpansionView : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField]
        private GridObjectView _gridObjectView;

        [SerializeField]
        private OverlayIconManager _overlayIconManager;

        [SerializeField]
        private CurrencyAnimationSource _currencyAnimSource;

        [SerializeField]
        private LODSpriteRendererView _lodView;

        [SerializeField]
        private GameObject _buySign;

        // The balloon animations for unlockable expansions.
        [SerializeField]
        private Tweener _balloonAnim;

        private GridIndex _index;

        private void OnDestroy()
        {
            if (Expansion != null)
            {
                Expansion.BoughtEvent -= OnBought;
                Expansion.UnlockedEvent -= OnUnlocked;
                Expansion = null;
            }
        }

        public void Init(GridView gridView, CameraOperator2DView cameraOperatorView, Expansion expansion)
        {
            Expansion = expansion;
            name = "expansion" + Expansion.Index;

            _gridObjectView.Init(gridView, Expansion);

            _lodView.Init(cameraOperatorView);
            _currencyAnimSource.Init(expansion);

            if (_balloonAnim != null)
            {
                // Starting each balloon at a random point within one animation cycle keeps several
                // expansions from bobbing in sync.
                _balloonAnim.PlayWithOffset(UnityEngine.Random.Range(0f, _balloonAnim.AnimationTime));
            }

            Expansion.BoughtEvent += OnBought;
            Expansion.UnlockedEvent += OnUnlocked;

            // The events only report later changes, so an expansion that is already Bought or
            // Unlocked gets that look here. Cash is passed only because OnBought ignores the
            // currency.
            switch(expansion.State)
            {
                case ExpansionState.Bought:
                    OnBought(Expansion, CurrencyType.Cash);
                    break;
                case ExpansionState.Unlocked:
                    OnUnlocked(Expansion);
                    break;
                default:
                    break;
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            switch (Expansion.State)
            {
                case ExpansionState.Locked:
                    {
                        Expansion.PopupManager.RequestPopup(new BuyExpansionPopupRequest(Expansion));
                        break;
                    }

                case ExpansionState.Bought:
                    {
                        OnUnlockClicked();
                        break;
                    }

                default:
                    {
                        // Nothing to do here
                        break;
                    }
            }
        }

        public Expansion Expansion { get; private set; }

        private void OnBought(Expansion expansion, CurrencyType withCurrencyType)
        {
            // The locked icon also acts as an unlock button and opens the same popup as clicking
            // the expansion. The buy sign is hidden because buying is done.
            _overlayIconManager.SetIcon(OverlayIconType.Locked, OnUnlockClicked);
            _buySign.SetActive(false);
        }

        private void OnUnlockClicked()
        {
            Expansion.PopupManager.RequestPopup(new UnlockExpansionPopupRequest(Expansion, OnUnlockButtonClicked));
        }

        private void OnUnlockButtonClicked()
        {
            SingletonMonobehaviour<AudioPlayer>.Instance.Play(Clip.Click);

            Unlock();
        }


        private void Unlock(bool purchaseMissingCurrencies=false)
        {
            // The popup is closed only after Unlock returns; the click path here always passes
            // purchaseMissingCurrencies as false.
            Expansion.Unlock(purchaseMissingCurrencies);
            Expansion.PopupManager.CloseCurrentPopup();
        }

        private void OnUnlocked(Expansion expansion)
        {
            _overlayIconManager.RemoveIcon(OverlayIconType.Locked);

            // Destroying the object triggers OnDestroy, which unsubscribes from the expansion's
            // events.
            SingletonMonobehaviour<OverlayManager>.Instance.RemoveOverlay(gameObject);

            Destroy(gameObject);
        }
    }
}
