using System;
using System.Collections.Generic;
using PELNEZA.TutorialSystem;
using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// Runs the tutorials one after the other in TutorialSequence's order and keeps which are
    /// done. Its events let the tutorial views follow the running tutorial.
    /// </summary>
    public partial class TutorialDirector : ICanSerialize
    {
        private const string CompletedTutorialsKey = "CompletedTutorials";
        private const string CurrentTutorialTypeKey = "CurrentTutorialType";
        private const string CurrentTutorialKey = "CurrentTutorial";

        private StorageDictionary _storage;
        private List<TutorialType> _completedTutorials = new List<TutorialType>();

        public delegate void TutorialEventHandler(Tutorial tutorial);

        /// <summary>Raised when a tutorial starts, and again by TryStartingATutorial for a tutorial restored running.</summary>
        public event TutorialEventHandler TutorialStartedEvent;

        /// <summary>Raised when the running tutorial moves to another step.</summary>
        public event TutorialEventHandler TutorialStepChangedEvent;

        public delegate void TutorialFinishedEventHandler(Tutorial tutorial, bool completed);

        public event TutorialFinishedEventHandler TutorialFinishedEvent;

        public delegate void CompletedAllTutorialsEventHandler();

        /// <summary>Raised once, when the last tutorial is done.</summary>
        public event CompletedAllTutorialsEventHandler CompletedAllTutorialsEvent;

        private void FireTutorialStartedEvent(Tutorial tutorial)
        {
            if (TutorialStartedEvent != null)
                TutorialStartedEvent(tutorial);
        }

        private void FireTutorialStepChangedEvent(Tutorial tutorial)
        {
            if (TutorialStepChangedEvent != null)
                TutorialStepChangedEvent(tutorial);
        }

        private void FireTutorialFinishedEvent(Tutorial tutorial, bool completed)
        {
            if (TutorialFinishedEvent != null)
                TutorialFinishedEvent(tutorial, completed);
        }

        private void FireCompletedAllTutorialsEvent()
        {
            if (CompletedAllTutorialsEvent != null)
                CompletedAllTutorialsEvent();
        }

        /// <summary>
        /// Builds a new tutorial of the type (for the game in Game), or a saved one when storage is
        /// given; leaves tutorial null for a type it does not know. Written in
        /// TutorialDirector.Tutorials.cs, which comes into the build with the tutorials (they follow
        /// the popups' types); without it every tutorial is skipped as done.
        /// </summary>
        partial void BuildTutorial(TutorialType type, StorageDictionary storage, ref Tutorial tutorial);

        public TutorialDirector(Game game)
        {
            Game = game;
        }

        /// <summary>
        /// Restores the tutorials done and the running one; ResolveDependencies must follow.
        /// </summary>
        public TutorialDirector(StorageDictionary storage)
        {
            _storage = storage;

            List<object> completed = _storage.Get(CompletedTutorialsKey, new List<object>());
            for (int i = 0; i < completed.Count; i++)
            {
                TutorialType type;
                if (Enum.TryParse((string)completed[i], out type) && !_completedTutorials.Contains(type))
                    _completedTutorials.Add(type);
            }

            TutorialType currentType;
            if (_storage.Contains(CurrentTutorialKey) && Enum.TryParse(_storage.Get(CurrentTutorialTypeKey, string.Empty), out currentType))
            {
                Tutorial tutorial = null;
                BuildTutorial(currentType, _storage.GetStorageDict(CurrentTutorialKey), ref tutorial);
                CurrentTutorial = tutorial;
            }
        }

        public Game Game { get; private set; }

        /// <summary>The running tutorial, or null.</summary>
        public Tutorial CurrentTutorial { get; private set; }

        public bool CompletedAllTutorials
        {
            get { return NextTutorialType() == null; }
        }

        public bool IsCompleted(TutorialType type)
        {
            return _completedTutorials.Contains(type);
        }

        public void ResolveDependencies(Game game)
        {
            Game = game;
            if (CurrentTutorial != null)
            {
                CurrentTutorial.ResolveDependencies(game, this);
                CurrentTutorial.StepChangedEvent += OnTutorialStepChanged;
            }
        }

        /// <summary>
        /// Starts the next tutorial that is not done, unless one is running: then its start is
        /// announced again, so that views made after it started follow it.
        /// </summary>
        public void TryStartingATutorial()
        {
            if (CurrentTutorial != null)
            {
                FireTutorialStartedEvent(CurrentTutorial);
                return;
            }

            TutorialType? next;
            while ((next = NextTutorialType()) != null)
            {
                Tutorial tutorial = null;
                BuildTutorial(next.Value, null, ref tutorial);
                if (tutorial == null)
                {
                    Debug.LogWarningFormat("TutorialDirector: no tutorial '{0}' to run; skipped", next.Value);
                    _completedTutorials.Add(next.Value);
                    if (CompletedAllTutorials)
                        FireCompletedAllTutorialsEvent();
                    continue;
                }

                CurrentTutorial = tutorial;
                CurrentTutorial.StepChangedEvent += OnTutorialStepChanged;
                FireTutorialStartedEvent(CurrentTutorial);
                return;
            }
        }

        /// <summary>
        /// Ends the running tutorial (completed false: left before its last step), counts it as done
        /// and starts the next one; after the last, CompletedAllTutorialsEvent is raised.
        /// </summary>
        public void FinishTutorial(Tutorial tutorial, bool completed)
        {
            if (tutorial == null || tutorial != CurrentTutorial)
                return;

            // Ended while still followed, so that a last step change reaches the views.
            tutorial.EndTutorial();
            tutorial.StepChangedEvent -= OnTutorialStepChanged;
            CurrentTutorial = null;
            if (!_completedTutorials.Contains(tutorial.Type))
                _completedTutorials.Add(tutorial.Type);

            FireTutorialFinishedEvent(tutorial, completed);

            if (CompletedAllTutorials)
                FireCompletedAllTutorialsEvent();
            else
                TryStartingATutorial();
        }

        public StorageDictionary Serialize()
        {
            if (_storage == null)
                _storage = new StorageDictionary();

            List<string> completed = _completedTutorials.ConvertAll(t => t.ToString());
            _storage.Set(CompletedTutorialsKey, completed);

            if (CurrentTutorial != null)
            {
                _storage.Set(CurrentTutorialTypeKey, CurrentTutorial.Type.ToString());
                _storage.Set<Tutorial>(CurrentTutorialKey, CurrentTutorial);
            }
            else
            {
                _storage.Remove(CurrentTutorialTypeKey);
                _storage.Remove(CurrentTutorialKey);
            }
            return _storage;
        }

        private TutorialType? NextTutorialType()
        {
            for (int i = 0; i < TutorialSequence.Types.Length; i++)
            {
                if (!_completedTutorials.Contains(TutorialSequence.Types[i]))
                    return TutorialSequence.Types[i];
            }
            return null;
        }

        private void OnTutorialStepChanged(Tutorial tutorial)
        {
            FireTutorialStepChangedEvent(tutorial);
        }
    }
}
