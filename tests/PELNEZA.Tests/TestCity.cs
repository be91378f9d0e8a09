using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using IXBERO.Storage;
using PELNEZA;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

// What the tests start from: a new game's city, and a scene built as the game's scenes are; and
// what they do there as a player or the engine would.
static class TestCity
{
    // A new game's city over a fresh, empty data folder, as on a first start; the server's
    // overridden game properties, if given, come into its balance.
    public static CityIsland New(Dictionary<string, string> overriddenProperties = null)
    {
        FreshDataFolder();
        CityIsland city = new CityIsland();
        if (overriddenProperties != null)
            foreach (var entry in overriddenProperties)
                city.Forever.GameServer.OverridenGameProperties[entry.Key] = entry.Value;
        city.LoadGame();
        return city;
    }

    // A new, empty data folder for the game's files, read on the next start.
    public static string FreshDataFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "PELNEZA-test-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("PELNEZA_DATA_PATH", folder);
        Restart();
        return folder;
    }

    // A new start of the program: the storage reads its files again, with no warning yet.
    public static void Restart()
    {
        ((IDictionary)typeof(Storage).GetField("Sections", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        typeof(Storage).GetProperty("Warning").SetValue(null, StorageWarning.None);
    }

    // The scene whose root is T, its fields filled as a saved scene fills them.
    public static T Show<T>() where T : Component
    {
        SceneManager.Register(typeof(T).Name, typeof(T));
        SceneManager.LoadScene(typeof(T).Name);
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    // The popup of the type that shows now.
    public static T Shown<T>() where T : Popup => UnityEngine.Object.FindObjectOfType<T>();

    // A finger at a world point, as the event system hands it to what it touches.
    public static PointerEventData TapAt(Vector3 world) => new PointerEventData { pointerCurrentRaycast = new RaycastResult { worldPosition = world } };

    public static Vector3 Tile(int u, int v) => UnityEngine.Object.FindObjectOfType<GridView>().GridPointToWorldVector(new GridPoint(u + 0.5f, v + 0.5f));

    public static PointerEventData TapOnTile(int u, int v) => TapAt(Tile(u, v));

    // A finger dragged from the building being placed to the tile (u, v), through the event system.
    public static void DragPreviewTo(int u, int v)
    {
        GridIndex at = UnityEngine.Object.FindObjectOfType<BuilderView>().PreviewBuilding.Area.Index;
        GameObject finger = new GameObject();
        // A scene without the game's raycaster gets one that, as while the build popup is open,
        // leaves out the grid objects.
        if (UnityEngine.Object.FindObjectOfType<Physics2DRaycaster>() == null)
            finger.AddComponent<Physics2DRaycaster>().eventMask = ~(1 << LayerMask.NameToLayer("GridObjects"));
        finger.AddComponent<EventSystem>().Drag(Tile(at.U, at.V), Tile(u, v), null);
    }

    // A private field of the object's class or of one it derives from, as a saved scene sets it.
    public static object Get(object target, string field)
    {
        return Field(target, field).GetValue(target);
    }

    public static void Set(object target, string field, object value)
    {
        Field(target, field).SetValue(target, value);
    }

    private static FieldInfo Field(object target, string field)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (f != null) return f;
        }
        throw new MissingFieldException(field);
    }
}

/// <summary>The engine's log lines ("Type: message") while it is in use.</summary>
public sealed class CapturedLog : IDisposable
{
    public readonly List<string> Lines = new List<string>();
    public CapturedLog() { Application.logMessageReceived += OnLog; }
    private void OnLog(string condition, string stackTrace, LogType type) { Lines.Add(type + ": " + condition); }
    public void Dispose() { Application.logMessageReceived -= OnLog; }
}
