// Stand-in for the Unity engine (not on this machine): a Java class reached through Android's Java
// VM. There is no Java VM here, so every call throws, and the game's own fallback runs.
using System;

namespace UnityEngine
{
    public class AndroidJavaClass : IDisposable
    {
        private readonly string _className;

        public AndroidJavaClass(string className) { _className = className; }

        public void CallStatic(string methodName, params object[] args) { throw NoJavaVM(methodName); }
        public T CallStatic<T>(string methodName, params object[] args) { throw NoJavaVM(methodName); }

        public void Dispose() { }

        private Exception NoJavaVM(string methodName)
        {
            return new NotSupportedException("There is no Java VM here: cannot call " + _className + "." + methodName);
        }
    }
}
