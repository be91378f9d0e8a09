using System;
using UnityEngine;
using UnityEngine.UI;

namespace PELNEZA
{
    /// <summary>
    /// The IAP shop button's sale look: while an IAP sale runs, its badge shows with the sale's
    /// remaining time; it follows IAPSales.SaleChangedEvent and hides when the sale runs out.
    /// </summary>
    public class IAPButtonView : MonoBehaviour
    {
        [SerializeField] private GameObject _saleBadge;
        [SerializeField] private Text _saleRemainingLabel;

        private IAPSales _sales;

        public void Init(IAPSales sales)
        {
            _sales = sales;
            _sales.SaleChangedEvent += OnSaleChanged;
            OnSaleChanged(_sales);
        }

        private void OnDestroy()
        {
            if (_sales != null)
            {
                _sales.SaleChangedEvent -= OnSaleChanged;
                _sales = null;
            }
        }

        private void Update()
        {
            if (_sales != null && _saleBadge.activeSelf)
            {
                if (_sales.IsSaleActive)
                    ShowRemaining();
                else
                    _saleBadge.SetActive(false);
            }
        }

        private void OnSaleChanged(IAPSales sales)
        {
            _saleBadge.SetActive(sales.IsSaleActive);
            if (sales.IsSaleActive)
                ShowRemaining();
        }

        private void ShowRemaining()
        {
            TimeSpan remaining = TimeSpan.FromSeconds(Math.Ceiling(_sales.SaleRemainingSeconds));
            _saleRemainingLabel.text = string.Format("{0:00}:{1:00}:{2:00}", (int)remaining.TotalHours, remaining.Minutes, remaining.Seconds);
        }
    }
}
