// Stand-in for the Unity engine (not on this machine): the layers' names. Unity's own layers and the
// game's layers from its project settings.
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly string[] Names =
        {
            "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
            "GridObjects", "Expansions",
        };

        /// <summary>The layer's number; -1 for a name that is no layer.</summary>
        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(Names, layerName);
        }
    }
}
