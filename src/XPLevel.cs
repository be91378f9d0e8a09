namespace PELNEZA
{
    /// <summary>
    /// The player's level, raised by XP. Level L+1 is reached once XP reaches that level's
    /// threshold from the XP level properties; levels run from 1 to GameProperties.MaxLevel. Each
    /// level gained fires LevelChangedEvent once, with GameProperties already set to the new
    /// level. The XP itself is kept by Balance.
    /// </summary>
    public class XPLevel
    {
        public delegate void LevelChangedEventHandler(long oldLevel, long newLevel);

        public event LevelChangedEventHandler LevelChangedEvent;

        private void FireLevelChangedEvent(long oldLevel, long newLevel)
        {
            if (LevelChangedEvent != null)
            {
                LevelChangedEvent(oldLevel, newLevel);
            }
        }

        private GameProperties _gameProps;

        /// <summary>
        /// A new player's level: the levels that the start XP reaches are taken without events.
        /// </summary>
        public XPLevel(GameProperties gameProps, long xp)
        {
            _gameProps = gameProps;
            XP = xp;
            Level = 1;
            while (CanLevelUp())
            {
                Level++;
            }
            _gameProps.Level = (int)Level;
        }

        /// <summary>
        /// A saved player's level. GameProperties is set when ResolveDependencies runs.
        /// </summary>
        public XPLevel(long xp, long level)
        {
            XP = xp;
            Level = level;
        }

        public long XP { get; private set; }

        public long Level { get; private set; }

        /// <summary>
        /// XP gained since the current level was reached.
        /// </summary>
        public long CurrentLevelXP
        {
            get { return XP - _gameProps.CurrentLevelProperties.XP; }
        }

        public void ResolveDependencies(GameProperties gameProps)
        {
            _gameProps = gameProps;
            _gameProps.Level = (int)Level;
        }

        /// <summary>
        /// Takes the new XP and gains every level whose threshold it reaches, one at a time.
        /// </summary>
        internal void SetXP(long xp)
        {
            XP = xp;
            while (CanLevelUp())
            {
                long oldLevel = Level;
                Level++;
                _gameProps.Level = (int)Level;
                FireLevelChangedEvent(oldLevel, Level);
            }
        }

        private bool CanLevelUp()
        {
            return Level < _gameProps.MaxLevel && XP >= _gameProps.GetLevelProperties(Level + 1).XP;
        }
    }
}
