// Stand-in for the Unity engine (not on this machine): the frame loop and the clock. Nothing runs by
// itself: the host example and the tests call RunFrame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        /// <summary>Advances the clock by the given seconds and runs one frame: Start for components
        /// that have not started, then Update, the coroutines and LateUpdate.</summary>
        public static void RunFrame(float seconds)
        {
            Time.Advance(seconds);
            List<MonoBehaviour> live = new List<MonoBehaviour>(MonoBehaviour.Live);
            foreach (MonoBehaviour mb in live) if (mb.Runs && !mb.Started) mb.RunStart();
            foreach (MonoBehaviour mb in live) if (mb.Runs && mb.Started) mb.RunUpdate();
            foreach (MonoBehaviour mb in live) if (mb.Runs) mb.StepCoroutines();
            foreach (MonoBehaviour mb in live) if (mb.Runs && mb.Started) mb.RunLateUpdate();
            GameObject.DetachDestroyed();
        }

        /// <summary>Runs frames of the given length until the given game seconds have passed.</summary>
        public static void RunFor(float seconds, float frameSeconds = 0.1f)
        {
            for (float t = 0; t < seconds && !Application.HasQuit; t += frameSeconds) RunFrame(frameSeconds);
        }
    }

    /// <summary>The clock: the game's time is never scaled here, so scaled and real time agree.</summary>
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get { return deltaTime; } }

        internal static void Advance(float seconds)
        {
            deltaTime = seconds;
            time += seconds;
        }
    }
}
