/*
 * Moves the tutorial's Step through the build flow by listening to popup and island events. A
 * popup shown advances it, a popup closed steps it back, and a build-confirm request moves it to a
 * waiting step. A tutorial built from properties subscribes at once. One loaded from storage
 * subscribes only in ResolveDependencies, after its Props are set, so its handlers do not run
 * before Props exist. Every change goes through SetStep. EndTutorial removes the subscriptions
 * that Follow adds.
 */
namespace PELNEZA
{
    /// <summary>
    /// First tutorial: the player opens the shop, the commercial list, previews the tutorial's
    /// building and places it where the tutorial says; it ends when that building's construction
    /// is done. The steps follow the popups that the player opens and closes.
    /// </summary>
    public class CommercialBuildingTutorial : Tutorial
    {
        /// <summary>
        /// Saved as integers; renumbering changes the meaning of saved progress.
        /// </summary>
        public enum TutorialStep
        {
            /// <summary>
            /// The values 1 to 8 follow the flow in order: OnPopupShown moves forward through them
            /// and OnPopupClosed moves back.
            /// </summary>
            PointerShopMenu                     = 1,
            TextBuildCommercialBuilding         = 2,
            PointerShopCommercialCategoryButton = 3,
            PointerFirstShopItem                = 4,
            PreviewBuilding                     = 5,
            WaitForBuildConfirmPopup            = 6,
            PointerConfirmPlace                 = 7,
            BuildingPlaced                      = 8
        }

        public CommercialBuildingTutorial(TutorialDirector tutorialDirector, BuildingTutorialProperties props)
            : base(props, tutorialDirector)
        {
            // Set before Follow, so the first popup event already sees the first step.
            Step = TutorialStep.PointerShopMenu;
            Follow();
        }

        public CommercialBuildingTutorial(StorageDictionary storage)
            : base(storage)
        {
        }

        public override TutorialType Type
        {
            get { return TutorialType.CommercialBuildingTutorial; }
        }

        public override int StepAsInteger
        {
            get { return (int)Step; }
        }

        public TutorialStep Step { get; private set; }

        /// <summary>
        /// A step saved while a popup was open restarts at the shop button, as the popups are not
        /// saved; one saved after placing waits for the construction again.
        /// </summary>
        protected override int StorageStep
        {
            get { return (int)Step; }
            // Every saved value but 8 loads as 1. A save at 5 (PreviewBuilding) loads as
            // PointerShopMenu, while one at 8 stays BuildingPlaced, so OnConstructionStateChanged
            // can still finish the tutorial.
            set { Step = (TutorialStep)value == TutorialStep.BuildingPlaced ? TutorialStep.BuildingPlaced : TutorialStep.PointerShopMenu; }
        }

        public BuildingProperties BuildingProperties
        {
            get { return Game.Props.GetProperties<BuildingProperties>(Props.BuildingName); }
        }

        public CameraOperator CameraOperator
        {
            get { return Game.Island.CameraOperator; }
        }

        /// <summary>
        /// Where the tutorial's building goes: the tutorial's position while that area is free;
        /// otherwise null.
        /// </summary>
        public GridIndex GetBuildLocation()
        {
            // A negative U or V gives null without checking the island.
            if (Props.BuildingPosition.U < 0 || Props.BuildingPosition.V < 0)
                return null;

            GridIndex index = new GridIndex(Props.BuildingPosition);
            // The area must be open for the building's size and surface; an occupied spot gives
            // null rather than another place.
            if (!Game.Island.IsOpenArea(index, BuildingProperties.BuildingSize, BuildingProperties.SurfaceType))
                return null;
            return index;
        }

        public void TextShown()
        {
            // Advances only from the text step; a call at any other step does nothing.
            if (Step == TutorialStep.TextBuildCommercialBuilding)
                SetStep(TutorialStep.PointerShopCommercialCategoryButton);
        }

        public void BuildConfirmed()
        {
            // This must run before the confirm popup's close event: once the step is
            // BuildingPlaced, OnPopupClosed no longer resets it to PointerShopMenu.
            if (Step == TutorialStep.PointerConfirmPlace)
                SetStep(TutorialStep.BuildingPlaced);
        }

        public override bool ResolveDependencies(Game game, TutorialDirector tutorialDirector)
        {
            if (base.ResolveDependencies(game, tutorialDirector))
            {
                // Props come from the game's properties, not from storage, and are set before
                // Follow so that the handlers can use Props.BuildingName.
                Props = game.Props.CommercialTutorialProperties;
                Follow();
                return true;
            }
            return false;
        }

        public override void EndTutorial()
        {
            base.EndTutorial();

            // Each handler is removed from the event it was added to, and OnPopupShown is removed
            // from both the opened and the shown event.
            PopupManager.PopupRequestedEvent -= OnPopupRequested;
            PopupManager.PopupOpenedEvent -= OnPopupShown;
            PopupManager.PopupShownEvent -= OnPopupShown;
            PopupManager.PopupClosedEvent -= OnPopupClosed;
            Game.Island.ConstructionStateChangedEvent -= OnConstructionStateChanged;
            Game.Island.BuildingAddedEvent -= OnBuildingAdded;
        }

        private void Follow()
        {
            PopupManager.PopupRequestedEvent += OnPopupRequested;
            PopupManager.PopupOpenedEvent += OnPopupShown;
            PopupManager.PopupShownEvent += OnPopupShown;
            PopupManager.PopupClosedEvent += OnPopupClosed;
            Game.Island.ConstructionStateChangedEvent += OnConstructionStateChanged;
            Game.Island.BuildingAddedEvent += OnBuildingAdded;
        }

        private void SetStep(TutorialStep step)
        {
            // Listeners hear only of real changes: setting the step it already holds leaves Step
            // as it is and fires nothing.
            if (Step == step)
                return;

            Step = step;
            FireStepChangedEvent();
        }

        private bool IsTutorialBuilding(BuildingProperties props)
        {
            // Null properties never match, so a building or request without properties is ignored.
            return props != null && props.BuildingName == Props.BuildingName;
        }

        private void OnPopupRequested(PopupRequest request)
        {
            BuildConfirmPopupRequest buildConfirm = request as BuildConfirmPopupRequest;
            // The request comes before the popup opens, so WaitForBuildConfirmPopup covers the gap
            // until OnPopupShown sees the same popup.
            if (Step == TutorialStep.PreviewBuilding && buildConfirm != null && IsTutorialBuilding(buildConfirm.BuildingProps))
                SetStep(TutorialStep.WaitForBuildConfirmPopup);
        }

        private void OnPopupShown(PopupRequest request)
        {
            // Handles both PopupOpenedEvent and PopupShownEvent. Each case waits for a different
            // popup type, so the second event for a popup that just advanced the step matches
            // nothing.
            switch (Step)
            {
                case TutorialStep.PointerShopMenu:
                    if (request is ShopPopupRequest)
                        SetStep(TutorialStep.TextBuildCommercialBuilding);
                    break;
                case TutorialStep.PointerShopCommercialCategoryButton:
                    BuildingsShopPopupRequest list = request as BuildingsShopPopupRequest;
                    if (list != null && list.Category == ShopCategory.Commercial)
                        SetStep(TutorialStep.PointerFirstShopItem);
                    break;
                case TutorialStep.PointerFirstShopItem:
                    PreviewBuildingInfoPopupRequest preview = request as PreviewBuildingInfoPopupRequest;
                    if (preview != null && IsTutorialBuilding(preview.BuildingProps))
                        SetStep(TutorialStep.PreviewBuilding);
                    break;
                // From either step, the build-confirm popup of the tutorial's building goes
                // straight to PointerConfirmPlace, whether or not its request was seen first.
                case TutorialStep.PreviewBuilding:
                case TutorialStep.WaitForBuildConfirmPopup:
                    BuildConfirmPopupRequest buildConfirm = request as BuildConfirmPopupRequest;
                    if (buildConfirm != null && IsTutorialBuilding(buildConfirm.BuildingProps))
                        SetStep(TutorialStep.PointerConfirmPlace);
                    break;
            }
        }

        /// <summary>
        /// Closing the popup a step lives in goes back to the step before it.
        /// </summary>
        private void OnPopupClosed(PopupRequest request)
        {
            switch (Step)
            {
                case TutorialStep.TextBuildCommercialBuilding:
                case TutorialStep.PointerShopCommercialCategoryButton:
                    if (request is ShopPopupRequest)
                        SetStep(TutorialStep.PointerShopMenu);
                    break;
                case TutorialStep.PointerFirstShopItem:
                    // Closing the building list returns to the category pointer, and closing the
                    // whole shop at this step goes back to the shop button.
                    if (request is BuildingsShopPopupRequest)
                        SetStep(TutorialStep.PointerShopCommercialCategoryButton);
                    else if (request is ShopPopupRequest)
                        SetStep(TutorialStep.PointerShopMenu);
                    break;
                case TutorialStep.PreviewBuilding:
                    if (request is PreviewBuildingInfoPopupRequest)
                        SetStep(TutorialStep.PointerFirstShopItem);
                    break;
                case TutorialStep.PointerConfirmPlace:
                    // Closing the confirm popup before BuildConfirmed has run restarts the flow at
                    // the shop button.
                    if (request is BuildConfirmPopupRequest)
                        SetStep(TutorialStep.PointerShopMenu);
                    break;
            }
        }

        /// <summary>
        /// The tutorial's building, placed from its build popup, is built in the tutorial's time.
        /// </summary>
        private void OnBuildingAdded(Building building)
        {
            // Applies only at PointerConfirmPlace, before BuildConfirmed moves on, and only to a
            // building that is still under construction.
            if (Step == TutorialStep.PointerConfirmPlace && IsTutorialBuilding(building.Props)
                && building.Construction.State == ConstructionState.Constructing)
            {
                building.Construction.ConstructionProcess.SetRemainingTime(Props.ConstructionTimeSeconds);
            }
        }

        private void OnConstructionStateChanged(Building building)
        {
            // Any state other than Constructing finishes the tutorial through the director,
            // passing true, once BuildConfirmed has set BuildingPlaced.
            if (Step == TutorialStep.BuildingPlaced && IsTutorialBuilding(building.Props)
                && building.Construction.State != ConstructionState.Constructing)
            {
                _tutorialDirector.FinishTutorial(this, true);
            }
        }
    }
}
