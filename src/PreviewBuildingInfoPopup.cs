/*
 * Shows a preview of one building before it is placed: its sprite, floor tile, name, a multi-line
 * stats text and a build action. Init creates the localized key objects once, and each Open builds
 * the stats text from them, so Init must run before Open. The request's BuyWithGold flag picks
 * either the gold or the regular construction cost, for both the text and the build action.
 * Clicking build checks the balance and then requests either the build confirmation popup or a
 * not-enough-currency popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using PELNEZA.Translation;

namespace PELNEZA
{
    public class PreviewBuildingInfoPopup : Popup
    {
        [SerializeField] LocalizedText _buildingNameText;
        [SerializeField] LocalizedText _buildingInfoText;
        [SerializeField] Image _buildingImage = null;
        [SerializeField] Image _tileFloorImage = null;

        PreviewBuildingInfoPopupRequest _req;
        BuildingProperties _buildingProps;
        System.Collections.IEnumerator _periodicUpdateRoutine;

        // Replaceable keys
        ILocalizedString _literalNewline;
        /// <summary>
        /// Each key is created once in InitLocalizedKeys and reused as a format pattern on every
        /// Open. They are all null until Init has run.
        /// </summary>
        ILocalizedString _keyConstructionCost;
        ILocalizedString _keyConstructionXP;
        ILocalizedString _keyConstructionTime;
        ILocalizedString _keyMaxBuildings;
        ILocalizedString _keySize;
        ILocalizedString _keyHappiness;
        ILocalizedString _keyPeople;
        ILocalizedString _keyJobs;
        ILocalizedString _keyProfit;

        public override void Init(PELNEZA.Game game)
        {
            base.Init(game);

            InitLocalizedKeys();
        }

        public override void Open(PopupRequest request)
        {
            base.Open(request);

            // This is a direct cast, so a request of any other type throws InvalidCastException
            // here. _req must be set before BuildInfoString runs, because that method reads its
            // BuyWithGold flag.
            _req = (PreviewBuildingInfoPopupRequest)request;
            _buildingProps = _req.BuildingProps;

            // The building image is the sprite of the building prefab's SpriteRenderer, looked up
            // by building name. The floor image is the UI tile sprite for the building's surface
            // type.
            _buildingImage.sprite = PELNEZA.SingletonMonobehaviour<BuildingPrefabAssetCollection>.Instance.GetAsset(_buildingProps.BuildingName).SpriteRenderer.sprite;
            _tileFloorImage.sprite = PELNEZA.SingletonMonobehaviour<ElementSpriteAssetCollection>.Instance.GetAsset(_buildingProps.SurfaceType).TileUISprite;
            _buildingNameText.LocalizedString = Localization.Key(_buildingProps.StringReference);
            _buildingInfoText.LocalizedString = BuildInfoString(_buildingProps);
        }

        public override void Close()
        {
            if (_periodicUpdateRoutine != null)
            {
                StopCoroutine(_periodicUpdateRoutine);
                _periodicUpdateRoutine = null;
            }

            base.Close();
        }

        public void OnBuildClicked()
        {
            PELNEZA.SingletonMonobehaviour<AudioPlayer>.Instance.Play(Clip.Click);

            Currency cost;

            // BuildInfoString uses the same flag to pick the cost it displays, so the price shown
            // matches the price checked here.
            if (_req.BuyWithGold)
            {
                cost = _buildingProps.ConstructionGoldCost;
            } else
            {
                cost = _buildingProps.ConstructionCost;
            }
            
            // If the cost can be paid, the confirmation popup is requested with the building
            // properties and every open popup is closed. If not, a popup is requested with the
            // unpaid cost, and this popup stays open.
            if (_game.Balance.CanSpendCurrencies(cost, false))
            {
                _game.PopupManager.RequestPopup(new BuildConfirmPopupRequest(_buildingProps));
                _game.PopupManager.CloseAllOpenPopups();
            }
            else
            {
                _game.PopupManager.RequestPopup(new NotEnoughCurrencyPopupRequest(cost));
            }
        }

        private void InitLocalizedKeys()
        {
            // A literal newline, added after each stats line so that the parts joined by
            // Localization.Concat read one per line.
            _literalNewline = Localization.Literal("\n");
            _keyConstructionCost = Localization.Key("shop_building_info_cost");
            _keyConstructionXP = Localization.Key("shop_building_info_xp");
            _keyConstructionTime = Localization.Key("shop_building_info_time");
            _keyMaxBuildings = Localization.Key("shop_building_info_max_buildings");
            _keySize = Localization.Key("shop_building_info_size");
            _keyHappiness = Localization.Key("shop_building_info_happiness");
            _keyPeople = Localization.Key("shop_building_info_people");
            _keyJobs = Localization.Key("shop_building_info_jobs");
            _keyProfit = Localization.Key("shop_building_info_profit");
        }

        /// <summary>
        /// Builds the stats as a list of localized parts that are joined at the end. The cost line
        /// always comes first and the size line is always present. The subtype sections use
        /// independent is checks, so properties that match more than one subtype get each section.
        /// The XP, construction time and max buildings lines appear only when their value is
        /// positive. Every line ends with a newline, so the text ends with one. Example:
        /// residential properties with XP 0, time 60 s and MaxFacilities 0 give the cost, people,
        /// size and construction time lines.
        /// </summary>
        private ILocalizedString BuildInfoString(BuildingProperties props)
        {
            var infoStringParts = new List<ILocalizedString>();

            if (_req.BuyWithGold)
            {
                infoStringParts.Add(Localization.Format(_keyConstructionCost,
                Localization.Currency(props.ConstructionGoldCost)));
            } else {
                infoStringParts.Add(Localization.Format(_keyConstructionCost,
                Localization.Currency(props.ConstructionCost)));
            }

            infoStringParts.Add(_literalNewline);

            if (props is HappinessBuildingProperties)
            {
                infoStringParts.Add(Localization.Format(_keyHappiness,
                Localization.Integer(((HappinessBuildingProperties)props).HappinessIncrease[0])));
                infoStringParts.Add(_literalNewline);
            }

            if (props is ResidentialBuildingProperties)
            {
                infoStringParts.Add(Localization.Format(_keyPeople,
                    Localization.Integer(((ResidentialBuildingProperties)props).PopulationIncrease[0])));
                infoStringParts.Add(_literalNewline);
            }

            if (props is CommercialBuildingProperties)
            {
                infoStringParts.Add(Localization.Format(_keyJobs,
                    Localization.Integer(((CommercialBuildingProperties)props).MaxEmployees[0])));
                infoStringParts.Add(_literalNewline);

                // Only the cash part of the first profit entry is shown, paired with
                // ProfitTimeSeconds converted to a TimeSpan.
                Currency profitCash = ((CommercialBuildingProperties)props).Profit[0].GetCurrency(CurrencyType.Cash);
                TimeSpan profitTimeSpan = TimeSpan.FromSeconds(((CommercialBuildingProperties)props).ProfitTimeSeconds);

                infoStringParts.Add(Localization.Format(_keyProfit,
                    Localization.Currency(profitCash),
                    Localization.TimeSpan(profitTimeSpan, false)
                ));
                infoStringParts.Add(_literalNewline);
            }

            infoStringParts.Add(Localization.Format(_keySize,
                Localization.Integer(props.BuildingSize.U),
                Localization.Integer(props.BuildingSize.V)
            ));
            infoStringParts.Add(_literalNewline);

            // Only the amount of the first ConstructionXP entry is used, and zero or a negative
            // value hides the line.
            long constructionXP = props.ConstructionXP[0].Amount;
            if (constructionXP > 0)
            {
                infoStringParts.Add(Localization.Format(_keyConstructionXP,
                    Localization.Integer(constructionXP)
                ));
                infoStringParts.Add(_literalNewline);
            }

            if (props.ConstructionTimeSeconds > 0)
            {
                TimeSpan constructionTime = TimeSpan.FromSeconds(props.ConstructionTimeSeconds);
                infoStringParts.Add(Localization.Format(_keyConstructionTime,
                    Localization.FullTimeSpan(constructionTime, true)
                ));
                infoStringParts.Add(_literalNewline);
            }

            if (props.MaxFacilities > 0)
            {
                infoStringParts.Add(Localization.Format(_keyMaxBuildings,
                    Localization.Integer(props.MaxFacilities)
                ));
                infoStringParts.Add(_literalNewline);
            }

            return Localization.Concat(infoStringParts.ToArray());
        }
    }
}
