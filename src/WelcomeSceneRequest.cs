/*
 * Asks the SceneRequest base for the scene named Welcome.
 */
namespace PELNEZA
{
    public class WelcomeSceneRequest : SceneRequest
    {
        public WelcomeSceneRequest() : base("Welcome")
        {
        }
    }
}
