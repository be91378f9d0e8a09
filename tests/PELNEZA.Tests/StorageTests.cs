/*
 * Checks that the Forever and Game storage sections survive a save and a restart and that NewGame
 * empties only the Game section. It also checks that stored values come back with their types and
 * that Settings raises events only when a value really changes. Each test starts from a fresh data
 * folder, and a value persists only if SaveAll runs before TestCity.Restart.
 */
using System.Collections.Generic;
using IXBERO.Storage;
using PELNEZA;
using Xunit;

public class StorageTests
{
    [Fact]
    public void PersistentStateComesBackAfterARestart()
    {
        TestCity.FreshDataFolder();
        Forever forever = new Forever();
        forever.Settings.ToggleMusic(false);
        forever.Settings.ToggleNotifications(false);
        string friendCode = forever.GameServer.EdwinServer.User.Key;

        // The serialized Forever goes under "root1" of the Forever section, which is where it is
        // read back from after the restart.
        Storage.Get(StorageLifecycle.Forever).Root["root1"] = forever.Serialize().InternalDictionary;
        Storage.SaveAll();
        TestCity.Restart();

        Forever restored = new Forever(new StorageDictionary(Storage.Get(StorageLifecycle.Forever).GetDictionary("root1")));
        Assert.False(restored.Settings.MusicOn);
        // SFX was never toggled, so it keeps its default of on.
        Assert.True(restored.Settings.SFXOn);
        Assert.False(restored.Settings.NotificationsOn);
        Assert.Equal(friendCode, restored.GameServer.EdwinServer.User.Key);
        // A clean load of the saved files is expected to report no storage warning.
        Assert.Equal(StorageWarning.None, Storage.Warning);
    }

    [Fact]
    public void UnsavedSectionIsEmptyAndNewGameEmptiesOnlyTheGameSection()
    {
        TestCity.FreshDataFolder();
        Assert.Empty(Storage.Get(StorageLifecycle.Game).Root);
        Assert.Empty(Storage.Get(StorageLifecycle.Forever).Root);

        Storage.Get(StorageLifecycle.Forever).GetDictionary("root1")["kept"] = 1;
        Storage.Get(StorageLifecycle.Game).GetDictionary("root2")["dropped"] = 2;
        Storage.SaveAll();
        // The second SaveAll writes the emptied Game section; without it the restart would read
        // back the "dropped" value.
        Storage.NewGame();
        Storage.SaveAll();
        TestCity.Restart();

        Assert.Empty(Storage.Get(StorageLifecycle.Game).Root);
        Assert.Equal(1, Storage.Get(StorageLifecycle.Forever).GetDictionary("root1")["kept"]);
    }

    [Fact]
    public void ValuesReadBackWithTheTypeTheyWereStoredWith()
    {
        TestCity.FreshDataFolder();
        StorageDictionary dict = new StorageDictionary(Storage.Get(StorageLifecycle.Game).GetDictionary("root2"));
        dict.Set("int", 3);
        dict.Set("long", 3L);
        dict.Set("float", 0.1f);
        dict.Set("names", new List<string> { "a", "b" });
        Storage.SaveAll();
        TestCity.Restart();

        Dictionary<string, object> loaded = Storage.Get(StorageLifecycle.Game).GetDictionary("root2");
        // Each cast throws if the stored type changed, for example an int read back as a long.
        Assert.Equal(3, (int)loaded["int"]);
        Assert.Equal(3L, (long)loaded["long"]);
        Assert.Equal(0.1f, (float)loaded["float"]);
        // A list of strings comes back as a List<object>, so the default and the expected value
        // use object.
        Assert.Equal(new List<object> { "a", "b" }, new StorageDictionary(loaded).Get("names", new List<object>()));
    }

    [Fact]
    public void SettingsTellOnlyRealChanges()
    {
        Settings settings = new Settings();
        int changes = 0, notificationChanges = 0;
        settings.SettingChangedEvent += () => changes++;
        settings.NotificationsOnChangedEvent += () => notificationChanges++;

        // Turning SFX on when it is already on is expected to raise nothing. Turning notifications
        // off is a real change and raises both events once.
        settings.ToggleSFX(true);
        settings.ToggleNotifications(false);

        Assert.Equal(1, changes);
        Assert.Equal(1, notificationChanges);
        Assert.False(settings.NotificationsOn);
    }
}
