using System;
using System.IO;
using PELNEZA;
using UnityEngine;
using UnityEngine.SceneManagement;

// What the tests start from: a new game's city, and a scene built as the game's scenes are.
static class TestCity
{
    // A new game's city over a fresh, empty data folder, as on a first start.
    public static CityIsland New()
    {
        Environment.SetEnvironmentVariable("PELNEZA_DATA_PATH", Path.Combine(Path.GetTempPath(), "pelneza-test-" + Guid.NewGuid().ToString("N")));
        CityIsland city = new CityIsland();
        city.LoadGame();
        return city;
    }

    // The scene whose root is T, its fields filled as a saved scene fills them.
    public static T Show<T>() where T : Component
    {
        SceneManager.Register(typeof(T).Name, typeof(T));
        SceneManager.LoadScene(typeof(T).Name);
        return UnityEngine.Object.FindObjectOfType<T>();
    }
}
