using System.IO;
using System.Linq;
using PELNEZA;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class ScenesTests
{
    // The start as the host example runs it: the first scene, then the welcome scene.
    private static void LoadFirstScene()
    {
        SceneManager.Register("First", typeof(FirstSceneBootstrapper));
        SceneManager.Register("Welcome", typeof(WelcomeSceneBootstrapper));
        SceneManager.Register("Game", typeof(GameSceneBootstrapper));
        SceneManager.LoadScene("First");
        PlayerLoop.RunFor(1f);
    }

    // The typed line "WelcomeView OnPlayClicked", then some frames of the game scene.
    private static CityIsland Play()
    {
        GameObject.Find("WelcomeView").SendMessage("OnPlayClicked");
        PlayerLoop.RunFor(1f);
        return ((GameSceneRequest)Loader.LastSceneRequest).CityIsland;
    }

    // Errors and exceptions, but the notifier's: it has no Java VM here and logs its fallback.
    private static string[] Faults(CapturedLog log)
    {
        return log.Lines.Where(l => (l.StartsWith("Error") || l.StartsWith("Exception")) && !l.Contains("[AndroidNotifier]")).ToArray();
    }

    // A building bought from the shop: the build confirm popup's OK.
    private static Building BuyThroughTheBuilder(CityIsland city, string buildingName)
    {
        city.Game.PopupManager.RequestPopup(new BuildConfirmPopupRequest(city.Game.Props.GetProperties<BuildingProperties>(buildingName)));
        GridIndex at = Object.FindObjectOfType<BuilderView>().PreviewBuilding.Area.Index;
        GameObject.Find("BuildConfirmPopup").SendMessage("OnConfirmClicked");
        PlayerLoop.RunFrame(0.1f);
        return (Building)city.Game.Island.Grid.FindGridObject(at);
    }

    [Fact]
    public void StartShowsTheWelcomeScreenAndPlayWiresTheGameScene()
    {
        TestCity.FreshDataFolder();
        using (CapturedLog log = new CapturedLog())
        {
            LoadFirstScene();
            Assert.Equal("Welcome", SceneManager.GetActiveScene().name);
            string[] welcomeTexts = Object.FindObjectsOfType<Text>().Select(t => t.text).ToArray();

            CityIsland city = Play();

            Assert.Contains("Version 1.0.6(18727)", welcomeTexts);
            Assert.Contains("Your friend code: " + city.Forever.GameServer.EdwinServer.User.Key, welcomeTexts);
            Assert.Equal("Game", SceneManager.GetActiveScene().name);
            Assert.Null(GameObject.Find("WelcomeView"));
            // The island's views show the start buildings; the first tutorial's advisor asks for the shop.
            Assert.NotNull(GameObject.Find("smallHouse"));
            Assert.Contains("Time to earn some money! Open the shop.", Object.FindObjectsOfType<Text>().Select(t => t.text));
            // The services asked the server (which cannot be reached here).
            Assert.Contains(log.Lines, l => l.Contains("GameServer: sync failed"));
            Assert.Contains(log.Lines, l => l.Contains("GameServer: consume gifts failed"));
            // The popup manager's view opens what the HUD asks for.
            GameObject.Find("HUDView").SendMessage("OnShopButtonClicked");
            Assert.True(GameObject.Find("ShopPopup").GetComponent<ShopPopup>().IsOpen);
            Assert.Empty(Faults(log));
        }
    }

    // A save that cannot be read hides Play: the welcome screen shows the storage's warning instead.
    [Fact]
    public void AStorageWarningHidesPlayAndShowsTheMessage()
    {
        string folder = TestCity.FreshDataFolder();
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "Forever.json"), "{");
        LoadFirstScene();
        string[] texts = Object.FindObjectsOfType<Text>().Select(t => t.text).ToArray();

        GameObject.Find("WelcomeView").SendMessage("OnPlayClicked");
        PlayerLoop.RunFor(1f);

        Assert.Equal("Welcome", SceneManager.GetActiveScene().name);
        Assert.True(GameObject.Find("WelcomeMessageView").activeSelf);
        Assert.Contains("Your friend code could not be loaded. Please start the game again.", texts);
    }

    // The welcome screen follows the saved settings: with music off, no music plays.
    [Fact]
    public void WelcomeScreenPlaysNoMusicWhenTheSettingsTurnedItOff()
    {
        CityIsland city = TestCity.New();
        city.Forever.Settings.ToggleMusic(false);
        city.SaveAll();
        TestCity.Restart();
        using (CapturedLog log = new CapturedLog())
        {
            LoadFirstScene();
            Assert.Equal("Welcome", SceneManager.GetActiveScene().name);
            Assert.DoesNotContain(log.Lines, l => l.Contains("Music:"));
        }
    }

    // The game clock follows the frames: a construction runs to its end and its view follows.
    [Fact]
    public void TimePassesInTheGameSceneAndAConstructionFinishes()
    {
        TestCity.FreshDataFolder();
        LoadFirstScene();
        CityIsland city = Play();
        double start = city.Game.Time.GameTime;

        Building house = BuyThroughTheBuilder(city, "smallHouse");
        Assert.Equal(ConstructionState.Constructing, house.Construction.State);
        PlayerLoop.RunFor(11f);

        Assert.InRange(city.Game.Time.GameTime - start, 11d, 13d);
        Assert.NotEqual(ConstructionState.Constructing, house.Construction.State);
        Assert.True(Object.FindObjectOfType<GridView>().GetGridObjectView(house).activeSelf);
    }

    // AutoSaver saves on its own; a restart (the files read again) plays the same city, and the
    // time of the session that was saved is not counted again.
    [Fact]
    public void AutoSaverSavesAndARestartLoadsTheSameCity()
    {
        TestCity.FreshDataFolder();
        LoadFirstScene();
        CityIsland city = Play();
        Building house = BuyThroughTheBuilder(city, "smallHouse");
        PlayerLoop.RunFor(31f);
        double savedTime = city.Game.Time.GameTime;

        TestCity.Restart();
        LoadFirstScene();
        CityIsland restarted = Play();

        Assert.NotSame(city, restarted);
        Assert.Equal(city.Game.Island.BuildingCount, restarted.Game.Island.BuildingCount);
        Building loaded = (Building)restarted.Game.Island.Grid.FindGridObject(house.Area.Index);
        Assert.Equal("smallHouse", loaded.Props.BuildingName);
        Assert.Equal(city.Game.Balance.GetValue(CurrencyType.Cash), restarted.Game.Balance.GetValue(CurrencyType.Cash));
        Assert.InRange(restarted.Game.Time.GameTime, savedTime - 2d, savedTime + 5d);
    }

    // Going to the background saves and then schedules the notifications; the device is asked
    // once, and the save of that pause says so.
    [Fact]
    public void TheDeviceIsAskedForNotificationsOnceAcrossRestarts()
    {
        TestCity.FreshDataFolder();
        int[] asked = new int[2];
        for (int start = 0; start < 2; start++)
        {
            LoadFirstScene();
            Play();
            using (CapturedLog log = new CapturedLog())
            {
                GameObject.Find("GameSceneBootstrapper").SendMessage("OnApplicationPause", true);
                asked[start] = log.Lines.Count(l => l.Contains("register for notifications"));
            }
            TestCity.Restart();
        }
        Assert.Equal(new[] { 1, 0 }, asked);
    }

    // The settings' new game: the game scene loads again with a new game of the same island.
    [Fact]
    public void NewGameFromTheSettingsReloadsTheSceneWithANewGame()
    {
        TestCity.FreshDataFolder();
        LoadFirstScene();
        CityIsland city = Play();
        Game old = city.Game;
        BuyThroughTheBuilder(city, "smallHouse");

        using (CapturedLog log = new CapturedLog())
        {
            GameObject.Find("HUDView").SendMessage("OnSettingsButtonClicked");
            GameObject.Find("SettingsPopup").SendMessage("OnNewGameClicked");
            GameObject.Find("GenericPopup").SendMessage("OnOkClicked");
            PlayerLoop.RunFor(1f);

            Assert.NotSame(old, city.Game);
            Assert.Equal(2, city.Game.Island.BuildingCount);
            Assert.Same(city, ((GameSceneRequest)Loader.LastSceneRequest).CityIsland);
            Assert.Contains("Time to earn some money! Open the shop.", Object.FindObjectsOfType<Text>().Select(t => t.text));
            Assert.Empty(Faults(log));
        }
    }

    // The back button closes the top popup first.
    [Fact]
    public void BackButtonClosesTheTopPopup()
    {
        TestCity.FreshDataFolder();
        LoadFirstScene();
        CityIsland city = Play();
        GameObject.Find("HUDView").SendMessage("OnSettingsButtonClicked");

        GameObject.Find("GameQuitter").SendMessage("OnBackPressed");

        Assert.False(city.Game.PopupManager.IsShowingPopup);
        Assert.False(Application.HasQuit);
    }

    // The preview's tint: white where it can be placed, red where it cannot.
    private static Color PreviewTint()
    {
        return GameObject.Find("PreviewBuilding").GetComponent<SpriteRenderer>().color;
    }

    // A placed building moves to where its preview was dragged and confirmed, its own tiles
    // counting as free; over another building it cannot be placed.
    [Fact]
    public void BuilderViewMovesAPlacedBuilding()
    {
        Game game = TestCity.New().Game;
        BuilderView builder = TestCity.Show<BuilderView>();
        Object.FindObjectOfType<GridView>().Init(game.Island);
        builder.Init(game);
        Building house = (Building)game.Island.Grid.FindGridObject(new GridIndex(9, 9));
        GridIndex other = game.Island.GetFirstBuilding(b => b != house).Area.Index;
        long cash = game.Balance.GetValue(CurrencyType.Cash);

        builder.StartPreview(house.Props, house);
        TestCity.DragPreviewTo(other.U, other.V);
        Assert.Equal(new Color(1, 0, 0), PreviewTint());
        Assert.False(builder.Confirm());
        TestCity.DragPreviewTo(house.Area.Index.U, house.Area.Index.V - 1);
        Assert.Equal(Color.white, PreviewTint());
        TestCity.DragPreviewTo(16, 8);
        builder.FlipPreview();
        Assert.True(builder.Confirm());

        Assert.Same(house, game.Island.Grid.FindGridObject(new GridIndex(16, 8)));
        Assert.True(house.IsFlipped);
        Assert.Null(game.Island.Grid.FindGridObject(new GridIndex(9, 9)));
        Assert.Equal(cash, game.Balance.GetValue(CurrencyType.Cash));
    }
}
