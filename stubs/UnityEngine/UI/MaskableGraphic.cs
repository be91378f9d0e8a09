// Stand-in for the Unity engine (not on this machine): a Graphic that a mask may clip (nothing is clipped here).
namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic
    {
    }
}
