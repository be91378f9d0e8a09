namespace PELNEZA
{
    /// <summary>
    /// One tutorial: a sequence of steps that its view shows and that the player's actions
    /// advance. The TutorialDirector starts it and finishes it; only the running tutorial is saved,
    /// as its step.
    /// </summary>
    public abstract class Tutorial : ICanSerialize
    {
        private const string StepKey = "Step";

        protected TutorialDirector _tutorialDirector;

        private StorageDictionary _storage;

        public delegate void StepChangedEventHandler(Tutorial tutorial);

        public event StepChangedEventHandler StepChangedEvent;

        protected void FireStepChangedEvent()
        {
            if (StepChangedEvent != null)
                StepChangedEvent(this);
        }

        /// <summary>
        /// A new tutorial; props is null for a tutorial that places no building.
        /// </summary>
        protected Tutorial(BuildingTutorialProperties props, TutorialDirector tutorialDirector)
        {
            Props = props;
            _tutorialDirector = tutorialDirector;
            Game = tutorialDirector.Game;
            PopupManager = Game.PopupManager;
        }

        /// <summary>
        /// A tutorial restored at its saved step; ResolveDependencies must follow.
        /// </summary>
        protected Tutorial(StorageDictionary storage)
        {
            _storage = storage;
            StorageStep = _storage.Get(StepKey, 0);
        }

        public BuildingTutorialProperties Props { get; protected set; }

        public Game Game { get; private set; }

        public PopupManager PopupManager { get; private set; }

        public abstract TutorialType Type { get; }

        public abstract int StepAsInteger { get; }

        protected abstract int StorageStep { get; set; }

        /// <summary>
        /// Gives a restored tutorial the game's parts. Returns false, and does nothing, when they
        /// are already there (a new tutorial, or a second call).
        /// </summary>
        public virtual bool ResolveDependencies(Game game, TutorialDirector tutorialDirector)
        {
            if (Game != null)
                return false;

            _tutorialDirector = tutorialDirector;
            Game = game;
            PopupManager = game.PopupManager;
            return true;
        }

        /// <summary>
        /// Called by the TutorialDirector when it finishes the tutorial.
        /// </summary>
        public virtual void EndTutorial()
        {
        }

        public StorageDictionary Serialize()
        {
            if (_storage == null)
                _storage = new StorageDictionary();

            _storage.Set(StepKey, StorageStep);
            return _storage;
        }
    }
}
