using System;
using System.Collections.Generic;
using PELNEZA.TutorialSystem;

namespace PELNEZA
{
    /// <summary>
    /// Runs the tutorials one after the other in TutorialSequence's order and keeps which are
    /// done. Its events let the tutorial views follow the running tutorial.
    /// </summary>
    public class TutorialDirector : ICanSerialize
    {
        private const string CompletedTutorialsKey = "CompletedTutorials";
        private const string CurrentTutorialTypeKey = "CurrentTutorialType";
        private const string CurrentTutorialKey = "CurrentTutorial";

        private StorageDictionary _storage;
        private List<TutorialType> _completedTutorials = new List<TutorialType>();

        public delegate void TutorialEventHandler(Tutorial tutorial);

        /// <summary>Raised when a tutorial starts, and again by TryStartingATutorial for a tutorial restored running.</summary>
        public event TutorialEventHandler TutorialStartedEvent;

        public event TutorialEventHandler TutorialFinishedEvent;

        public delegate void CompletedAllTutorialsEventHandler();

        /// <summary>Raised once, when the last tutorial is done.</summary>
        public event CompletedAllTutorialsEventHandler CompletedAllTutorialsEvent;

        private void FireTutorialStartedEvent(Tutorial tutorial)
        {
            if (TutorialStartedEvent != null)
                TutorialStartedEvent(tutorial);
        }

        private void FireTutorialFinishedEvent(Tutorial tutorial)
        {
            if (TutorialFinishedEvent != null)
                TutorialFinishedEvent(tutorial);
        }

        private void FireCompletedAllTutorialsEvent()
        {
            if (CompletedAllTutorialsEvent != null)
                CompletedAllTutorialsEvent();
        }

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
                _completedTutorials.Add((TutorialType)Enum.Parse(typeof(TutorialType), (string)completed[i]));

            if (_storage.Contains(CurrentTutorialKey))
            {
                TutorialType currentType = (TutorialType)Enum.Parse(typeof(TutorialType), _storage.Get(CurrentTutorialTypeKey, string.Empty));
                CurrentTutorial = BuildTutorial(currentType, _storage.GetStorageDict(CurrentTutorialKey));
            }
        }

        public Game Game { get; private set; }

        /// <summary>The running tutorial, or null.</summary>
        private Tutorial CurrentTutorial { get; set; }

        public bool CompletedAllTutorials
        {
            get { return NextTutorialType() == null; }
        }

        public void ResolveDependencies(Game game)
        {
            Game = game;
            if (CurrentTutorial != null)
                CurrentTutorial.ResolveDependencies(game, this);
        }

        /// <summary>
        /// Starts the next tutorial that is not done, unless one is running: then its start is
        /// announced again, so that views made after it started follow it.
        /// </summary>
        public void TryStartingATutorial()
        {
            if (CurrentTutorial == null)
            {
                TutorialType? next = NextTutorialType();
                if (next == null)
                    return;
                CurrentTutorial = BuildTutorial(next.Value, null);
            }

            FireTutorialStartedEvent(CurrentTutorial);
        }

        /// <summary>
        /// Ends the running tutorial, counts it as done and starts the next one; after the last,
        /// CompletedAllTutorialsEvent is raised. completed is taken from the callers and not used.
        /// </summary>
        public void FinishTutorial(Tutorial tutorial, bool completed)
        {
            tutorial.EndTutorial();
            CurrentTutorial = null;
            _completedTutorials.Add(tutorial.Type);

            FireTutorialFinishedEvent(tutorial);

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

        /// <summary>
        /// A new tutorial of the type for the game in Game, or the saved one when storage is given.
        /// </summary>
        private Tutorial BuildTutorial(TutorialType type, StorageDictionary storage)
        {
            if (type == TutorialType.CommercialBuildingTutorial)
            {
                return storage == null
                    ? new CommercialBuildingTutorial(this, Game.Props.CommercialTutorialProperties)
                    : new CommercialBuildingTutorial(storage);
            }
            return storage == null ? new WrapUpTutorial(this, Game.Props) : new WrapUpTutorial(storage);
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
    }
}
