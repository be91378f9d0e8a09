/*
 * Keeps a row for one building material in step with the player's balance and XP level, and buys
 * any shortfall with gold. Init stores the material, the game and the tracking drain, looks up the
 * material's properties, subscribes to balance and level changes, sets up the currency view and
 * draws the first state. Deinit and OnDestroy remove those subscriptions. UpdateView runs again
 * when this material's amount changes, or when the level changes while the row is locked. A buy
 * click charges the cost of the missing amount in gold, or requests a not-enough-currency popup.
 */
using PELNEZA.Translation;
using UnityEngine;
using UnityEngine.EventSystems;

namespace PELNEZA
{
    /// <summary>
    /// Row for one building material. It shows a check when the balance covers the material,
    /// otherwise a buy button, or below the building's unlock level a locked state with that
    /// level. Pointer events are forwarded with this view as the sender.
    /// </summary>
    public class SpendBuildingMaterialView : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        /// <summary>
        /// Handlers receive the Unity pointer data together with the row, so one listener can serve
        /// several rows.
        /// </summary>
        public delegate void PointerDownEventHandler(PointerEventData pointerData, SpendBuildingMaterialView view);
        public event PointerDownEventHandler PointerDownEvent;

        
        public delegate void PointerUpEventHandler(PointerEventData pointerData, SpendBuildingMaterialView view);
        public event PointerUpEventHandler PointerUpEvent;
        
        
        private void FirePointerDownEvent(PointerEventData eventData)
        {
            // With no subscribers, the null-conditional call does nothing.
            PointerDownEvent?.Invoke(eventData, this);
        }
        
        private void FirePointerUpEvent(PointerEventData eventData)
        {
            PointerUpEvent?.Invoke(eventData, this);
        }


        #pragma warning disable 0649

        [SerializeField] private CurrencyView _currencyView;
        [SerializeField] private LocalizedText _gemsAmountLabel;
        [SerializeField] private GameObject _buyButton;
        [SerializeField] private GameObject _checkImage;
        [SerializeField] private GameObject _lockedButton;
        [SerializeField] private LocalizedText _requiredLevelLabel;

        #pragma warning restore 0649
        
        private Game _game;
        /// <summary>
        /// The drain is passed into purchase tracking when the shortfall is bought.
        /// </summary>
        private GameStats.Drain _trackingDrain;
        
        public void OnDestroy()
        {
            if (_game != null)
            {
                _game.Balance.BalanceChangedEvent -= OnBalanceChanged;
                _game.Balance.XPLevel.LevelChangedEvent -= OnLevelChanged;
            }
        }
        
        /// <summary>
        /// Init must run before any click or handler, because all of them use _game, Props and
        /// BuildingMaterial, which are set here.
        /// </summary>
        public void Init(Currency buildingMaterial, bool canBuyIndividualBuildingMaterials, Game game, GameStats.Drain trackingDrain)
        {
            BuildingMaterial = buildingMaterial;
            
            _game = game;
            _trackingDrain = trackingDrain;
            // Properties are looked up by the material's name. UpdateView later reads their
            // BuildingNames, and the balance handler reads their CurrencyName.
            Props = _game.Props.GetProperties<BaseCurrencyProperties>(BuildingMaterial.Name);
                
            _game.Balance.BalanceChangedEvent += OnBalanceChanged;
            _game.Balance.XPLevel.LevelChangedEvent += OnLevelChanged;
            
            _currencyView.Init(BuildingMaterial, _game.Balance, CurrencyView.TextStylePlainAndXOverY);
            _currencyView.AnimationSource.Init(this);

            UpdateView();
        }

        /// <summary>
        /// Deinit does not clear _game, so OnDestroy removes the handlers again. Removing a handler
        /// that is not attached has no effect on a C# event.
        /// </summary>
        public void Deinit()
        {
            _game.Balance.BalanceChangedEvent -= OnBalanceChanged;
            _game.Balance.XPLevel.LevelChangedEvent -= OnLevelChanged;
            
            _currencyView.AnimationSource.Deinit();
            _currencyView.Deinit();
        }

        #region Button-Handling

        public void OnBuyClicked()
        {
            PurchaseCurrency();
        }

        #endregion
        
        #region IPointerDownHandler Members

        public void OnPointerDown(PointerEventData eventData)
        {
            FirePointerDownEvent(eventData);
        }
        
        #endregion
        
        #region IPointerUpHandler Members

        public void OnPointerUp(PointerEventData eventData)
        {
            FirePointerUpEvent(eventData);
        }
        
        #endregion

        public BaseCurrencyProperties Props { get; private set; }
        public Currency BuildingMaterial { get; private set; }
        
        private void PurchaseCurrency()
        {
            // this should never not have missing currencies, because the buy button is only active then
            Currency missingCurrency = _game.Balance.MissingCurrency(BuildingMaterial);
            // If nothing is missing, the method logs an error and returns without spending
            // anything or showing a popup.
            if (missingCurrency.IsEmpty())
            {
                Debug.LogErrorFormat("There are no missing currencies when trying to purchase missing currencies for '{0}'.", BuildingMaterial);
                return;
            }

            // request popup only for missing items, not for whole cost of the item
            Currencies missingCost = _game.Balance.CalculatePurchaseCost(missingCurrency);

            // Affordability is checked only against the cost of the missing part. For example,
            // holding 3 of 5 units means only 2 units are priced.
            bool hasGold = _game.Balance.CanSpendCurrencies(missingCost);
            if (hasGold)
            {
                // The material is earned first, with this row as the earn source, and the cost is
                // charged only if earning reports success.
                bool success = _game.Balance.EarnCurrencies(missingCurrency, this);
                if (success)
                {
                    _game.Balance.SpendCurrencies(missingCost, false, new TransactionTracking(TransactionType.Purchase, _trackingDrain));
                }
            }
            else
            {
                // Only the gold part of the cost is passed to the popup.
                _game.PopupManager.RequestPopup(new NotEnoughCurrencyPopupRequest(missingCost.GetCurrency(CurrencyType.Gold)));
            }
        }

        private void UpdateView()
        {
            // Checking the material itself tells whether the full required amount is held. In that
            // case only the check image is shown.
            if (_game.Balance.CanSpendCurrencies(BuildingMaterial))
            {
                _checkImage.SetActive(true);
                _buyButton.SetActive(false);
                _lockedButton.SetActive(false);
            }
            else
            {
                _checkImage.SetActive(false);
                
                // The unlock level comes from the first entry, so Props.BuildingNames must not be
                // empty. Below it the row is locked; from it on the shortfall can be bought.
                var buildingProperties = _game.Props. GetProperties<BuildingProperties>(Props.BuildingNames[0]); 
                // For example, at level 4 with an unlock level of 5 the row shows the locked
                // state, and at level 5 it shows the buy button.
                bool locked = _game.Balance.XPLevel.Level < buildingProperties.UnlockLevel;
                _buyButton.SetActive(!locked);
                _lockedButton.SetActive(locked);
                
                // The required-level label is set whenever the material is short, whether or not
                // the row is locked.
                _requiredLevelLabel.LocalizedString = Translation.Localization.Integer(buildingProperties.UnlockLevel);
            }
        }

        #region Event-Handling

        private void OnBalanceChanged(Currencies oldBalance, Currencies newBalance, object earnSource)
        {
            // Changes to other currencies are ignored. Only a change to this material's amount
            // redraws the row.
            if (newBalance.HasChanged(oldBalance, Props.CurrencyName))
            {
                UpdateView();
            }
        }

        private void OnLevelChanged(long oldLevel, long newLevel)
        {
            // A level change redraws only while the locked state is showing, and is ignored in the
            // check or buy state.
            if (_lockedButton.activeSelf)
            {
                UpdateView();
            }
        }
        
        #endregion
    }
}
