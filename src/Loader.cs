using UnityEngine.SceneManagement;

namespace PELNEZA
{
    /// <summary>
    /// Loads scenes by request. The scene that starts reads what it needs from LastSceneRequest.
    /// </summary>
    public static class Loader
    {
        public static SceneRequest LastSceneRequest { get; private set; }

        public static bool IsLoading { get; private set; }

        public static void LoadScene(SceneRequest request)
        {
            LastSceneRequest = request;
            IsLoading = true;
            try
            {
                SceneManager.LoadScene(request.SceneName);
            }
            finally
            {
                IsLoading = false;
            }
        }
    }
}
