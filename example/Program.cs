// The host example: does what the Unity player does. It registers the scenes' root components, loads
// the first scene and runs frames; each typed line "GameObjectName Method" is a tap on that object.
using System;
using PELNEZA;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main()
    {
        SceneManager.Register("First", typeof(FirstSceneBootstrapper));
        SceneManager.Register("Welcome", typeof(WelcomeSceneBootstrapper));
        SceneManager.Register("Game", typeof(GameSceneBootstrapper));
        SceneManager.LoadScene("First");
        PlayerLoop.RunFor(1f);

        string line;
        while (!Application.HasQuit && (line = Console.ReadLine()) != null)
        {
            string[] parts = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 2) continue;
            GameObject target = GameObject.Find(parts[0]);
            if (target == null) Debug.LogError("No GameObject named " + parts[0]);
            else target.SendMessage(parts[1]);
            PlayerLoop.RunFor(1f);
        }

        // The player closes the game: OnApplicationQuit reaches every object, as in Unity.
        Application.Quit();
    }
}
