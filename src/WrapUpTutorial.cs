/*
 * Runs a three-step wrap-up tutorial: advisor text, a pointer to the city advisor, then hiding the
 * quit button, after which it reports completion to the tutorial director. While subscribed to
 * popup requests it swaps every big city advisor popup request for a plain city advisor one. The
 * view calls TextShown, CityAdvisorPopupOpened and QuitButtonHidden, and each acts only in its
 * matching step. Step is saved and restored as its integer value.
 */
using UnityEngine;
using PELNEZA.Translation;
using PELNEZA.Analytics;
using System;
using UnityEngine.Events;
using UnityEngine.UI;

namespace PELNEZA
{
    public class WrapUpTutorial : Tutorial
    {
        /// <summary>
        /// The integer values are what StorageStep saves, so changing them changes how stored
        /// progress is read back.
        /// </summary>
        public enum TutorialStep
        {
            TextWrapUp			= 1,
            PointCityAdvisor	= 3,
            HideQuitButton		= 4
        }

        private bool _endedEarly;
        
        /// <summary>
        /// Subscribes to popup requests at once and starts at TextWrapUp.
        /// </summary>
        public WrapUpTutorial(TutorialDirector tutorialDirector, Properties props)
            : base(null, tutorialDirector)
        {
            PopupManager.PopupRequestedEvent += new PopupManager.PopupRequestedEventHandler(OnPopupRequestedEvent);

            Step = TutorialStep.TextWrapUp;
        }
        
        /// <summary>
        /// The restored instance subscribes to nothing itself; ResolveDependencies adds the popup
        /// request handler.
        /// </summary>
        public WrapUpTutorial(StorageDictionary storage)
            : base(storage)
        {
        }


        public override void EndTutorial()
        {
            base.EndTutorial();
            
            // A new delegate for the same method and target removes the earlier subscription,
            // since delegate removal compares by target and method.
            PopupManager.PopupRequestedEvent -= new PopupManager.PopupRequestedEventHandler(OnPopupRequestedEvent);
            
            // If the tutorial ends early, it jumps to the last step. _endedEarly keeps
            // QuitButtonHidden from calling FinishTutorial a second time.
            if (Step != TutorialStep.HideQuitButton)
            {
                Step = TutorialStep.HideQuitButton;

                _endedEarly = true;
                FireStepChangedEvent();
            }
        }
        
        private void OnPopupRequestedEvent(PopupRequest request)
        {
            // Only big city advisor requests are replaced; every other request passes unchanged.
            if (request is BigCityAdvisorPopupRequest)
            {
                request.Override(new CityAdvisorPopupRequest());
            }
        }
        
        /// <summary>
        /// Moves TextWrapUp to PointCityAdvisor; in any other step the call does nothing.
        /// </summary>
        public void TextShown()
        {
            switch (Step)
            {
                case TutorialStep.TextWrapUp:
                    Step = TutorialStep.PointCityAdvisor;
                    FireStepChangedEvent();
                    break;
                default:
                    break;
            }
        }
        
        public void QuitButtonHidden()
        {
            switch (Step)
            {
                case TutorialStep.HideQuitButton:
                    // In the normal path this reports the tutorial finished with true; after an
                    // early end it does nothing.
                    if (!_endedEarly)
                    {
                        _tutorialDirector.FinishTutorial(this, true);
                    }
                    break;
                default:
                    break;
            }
        }
        
        /// <summary>
        /// Moves PointCityAdvisor to HideQuitButton once the advisor popup opens.
        /// </summary>
        public void CityAdvisorPopupOpened()
        {
            switch (Step)
            {
                case TutorialStep.PointCityAdvisor:
                    Step = TutorialStep.HideQuitButton;
                    FireStepChangedEvent();
                    break;
                default:
                    break;
            }
        }
        
        public override TutorialType Type
        {
            get { return TutorialType.WrapUpTutorial; }
        }
        
        public override int StepAsInteger
        {
            get { return (int)Step; }
        }
        
        public TutorialStep Step
        {
            get;
            private set;
        }

        protected override int StorageStep
        {
            get
            {
                return (int)Step;
            }
            set
            {
                // The stored integer is cast straight back to the enum; for example, a stored 3
                // restores PointCityAdvisor.
                Step = (TutorialStep)value;
            }
        }
        
        public override bool ResolveDependencies(Game game, TutorialDirector tutorialDirector)
        {
            // The popup request handler is attached only when base resolution succeeds.
            if (base.ResolveDependencies(game, tutorialDirector))
            {
                PopupManager.PopupRequestedEvent += new PopupManager.PopupRequestedEventHandler(OnPopupRequestedEvent);
                return true;
            }
            return false;
        }
    }
}
