namespace PELNEZA
{
    /// <summary>
    /// Asks the Loader for the game scene, carrying the CityIsland that the scene's
    /// GameSceneBootstrapper wires into its views. newGame (the settings' new game): the island's
    /// game is replaced by a new one before the scene loads; otherwise the loaded game is played.
    /// </summary>
    public class GameSceneRequest : SceneRequest
    {
        public GameSceneRequest(CityIsland cityIsland, bool newGame) : base("Game")
        {
            CityIsland = cityIsland;
            if (newGame)
            {
                // The coroutines run for the old game stop with it.
                cityIsland.Release();
                cityIsland.NewGame();
            }
        }

        public CityIsland CityIsland { get; private set; }
    }
}
