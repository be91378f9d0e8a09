using UnityEngine;

namespace PELNEZA
{
    /// <summary>
    /// Runs coroutines for parts of the game that are not MonoBehaviours, on an object that lives
    /// across scenes. Reset stops every coroutine it runs (CityIsland.Release).
    /// </summary>
    public class RoutineRunner : MonoBehaviour
    {
        private static RoutineRunner _instance;

        public static RoutineRunner Instance
        {
            get
            {
                if (!_instance)
                {
                    GameObject go = new GameObject("RoutineRunner");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<RoutineRunner>();
                }
                return _instance;
            }
        }

        public void Reset()
        {
            StopAllCoroutines();
        }
    }
}
