// The host example: does what the Unity player does. It registers the scenes' root components, loads
// the first scene and runs frames; each typed line is what a player's finger or the device does
// (README.md, "The host example").
using System;
using System.Collections.Generic;
using System.Globalization;
using PELNEZA;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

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
            if (parts.Length > 0) PlayerLoop.RunFor(Do(parts, line));
        }

        // The player closes the game: OnApplicationQuit reaches every object, as in Unity.
        Application.Quit();
    }

    /// <summary>Does what the line says; returns the seconds of frames that follow it.</summary>
    private static float Do(string[] parts, string line)
    {
        float[] n = Array.ConvertAll(parts[1..], p => float.TryParse(p, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : float.NaN);
        bool numbers = !Array.Exists(n, float.IsNaN);
        switch (parts[0])
        {
            case "wait":
                if (parts.Length == 2 && numbers) return n[0];
                break;
            case "screen":
                if (parts.Length == 1) { PrintScreen(); return 1f; }
                break;
            case "tap":
            case "drag":
                if (!numbers || parts.Length != (parts[0] == "tap" ? 3 : 5)) break;
                GridView grid = Object.FindObjectOfType<GridView>();
                EventSystem events = Object.FindObjectOfType<EventSystem>();
                IslandView island = Object.FindObjectOfType<IslandView>();
                if (grid == null || events == null || island == null) { Debug.LogError("No island to touch: " + line); return 1f; }
                // The finger is on the middle of tile (U, V); decimals move it by parts of a tile.
                Vector3 from = grid.GridPointToWorldVector(new GridPoint(n[0] + 0.5f, n[1] + 0.5f));
                Vector3 to = grid.GridPointToWorldVector(new GridPoint(n[^2] + 0.5f, n[^1] + 0.5f));
                if (parts[0] == "tap") events.Tap(from, island.gameObject);
                else events.Drag(from, to, island.gameObject);
                return 1f;
            default:
                if (parts.Length > 3) break;
                GameObject target = GameObject.Find(parts[0]);
                if (target == null) Debug.LogError("No active GameObject named " + parts[0]);
                else if (parts.Length == 1) break;
                else target.SendMessage(parts[1], parts.Length == 3 ? parts[2] : null);
                return 1f;
        }
        Debug.LogError("Cannot read the line: " + line);
        return 1f;
    }

    /// <summary>What a player sees: the open popups, the top one (drawn last) first, then the text of
    /// each visible label under its object's path.</summary>
    private static void PrintScreen()
    {
        List<string> popups = new List<string>(), labels = new List<string>();
        foreach (Transform root in Object.FindObjectsOfType<Transform>())
            if (root.parent == null) Collect(root, root.name, popups, labels);
        popups.Reverse();
        Console.WriteLine("Popups: " + (popups.Count == 0 ? "none" : string.Join(", ", popups)));
        foreach (string label in labels) Console.WriteLine(label);
    }

    private static void Collect(Transform t, string path, List<string> popups, List<string> labels)
    {
        if (t.GetComponent<Popup>() != null) popups.Add(t.name);
        Text text = t.GetComponent<Text>();
        if (text != null && text.enabled && text.text != "") labels.Add(path + ": " + text.text);
        foreach (Transform child in t)
            if (child.gameObject.activeSelf) Collect(child, path + "/" + child.name, popups, labels);
    }
}
