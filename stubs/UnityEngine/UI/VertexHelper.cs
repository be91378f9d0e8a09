// Stand-in for the Unity engine (not on this machine): the mesh a Graphic would fill. Nothing is drawn.
namespace UnityEngine.UI
{
    public class VertexHelper
    {
        public void Clear() { }
    }
}
