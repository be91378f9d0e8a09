/*
 * Open builds one SpendBuildingMaterialView row for each material currency in the construction's
 * properties. Complete checks the whole bill against the balance before completing the building
 * and closing the popup.
 */
using System.Collections.Generic;
using PELNEZA.Extensions;
using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// A constructed building waits for its building materials: one row per material, and Complete,
    /// which completes the building with the missing materials bought with gold. Missing gold opens
    /// the not-enough-currency popup over this one.
    /// </summary>
    public class BuildingMaterialsPopup : Popup
    {
        [SerializeField] SpendBuildingMaterialView _materialRowPrefab = null;

        ConstructionSite _construction;
        /// <summary>
        /// Filled only in Open; Close deinits and destroys every row, so each opening starts again
        /// from none.
        /// </summary>
        List<SpendBuildingMaterialView> _rows = new List<SpendBuildingMaterialView>();

        public override void Open(PopupRequest request)
        {
            base.Open(request);

            _construction = GetRequest<BuildingMaterialsPopupRequest>().Construction;
            Currencies materials = _construction.Props.BuildingMaterials;
            for (int i = 0; i < materials.KeyCount; i++)
            {
                SpendBuildingMaterialView row = _materialRowPrefab.InstantiatePrefab(this);
                row.Init(materials.GetCurrency(i), true, _game, GameStats.Drain.MissingGoodsConstruction);
                _rows.Add(row);
            }
        }

        public override void Close()
        {
            foreach (SpendBuildingMaterialView row in _rows)
            {
                row.Deinit();
            }
            DestroyItems(_rows);

            base.Close();
        }

        public void OnCompleteClicked()
        {
            SingletonMonobehaviour<AudioPlayer>.Instance.Play(Clip.Click);

            Currencies materials = _construction.Props.BuildingMaterials;
            if (!_game.Balance.CanSpendCurrencies(materials, true))
            {
                // Only the gold part of the shortfall is passed on, so the player sees the missing
                // gold even when other materials are short.
                _game.PopupManager.RequestPopup(new NotEnoughCurrencyPopupRequest(_game.Balance.MissingCurrencies(materials, true).GetCurrency(CurrencyType.Gold)));
                return;
            }

            // The flag here is true, where a tap on a building whose materials suffice calls
            // CompleteBuilding(false).
            _construction.CompleteBuilding(true);
            OnCloseClicked();
        }
    }
}
