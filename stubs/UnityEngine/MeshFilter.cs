// Stand-in for the Unity engine (not on this machine): holds the mesh a renderer draws (no meshes
// here).
namespace UnityEngine
{
    public class MeshFilter : Component
    {
    }
}
