// Stand-in for the Unity engine (not on this machine): a Java class reached through Android's Java
// VM. There is no Java VM here: its calls throw (see AndroidJavaObject).
namespace UnityEngine
{
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
