namespace PELNEZA
{
    /// <summary>
    /// Asks the Loader for a scene by its name; subclasses carry what the scene needs to start.
    /// </summary>
    public abstract class SceneRequest
    {
        protected SceneRequest(string sceneName)
        {
            SceneName = sceneName;
        }

        public string SceneName { get; private set; }
    }
}
