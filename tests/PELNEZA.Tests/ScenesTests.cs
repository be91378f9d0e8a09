using System;
using System.IO;
using PELNEZA;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

public class ScenesTests
{
    private static string FreshDataFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "PELNEZA-scenes-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("PELNEZA_DATA_PATH", folder);
        return folder;
    }

    private static Game NewGame()
    {
        FreshDataFolder();
        return new Game(new Properties(null, 0), new GameServer(), new Settings());
    }

    // A scene whose root is the builder, on the grid's view of a new game.
    private static BuilderView ShowBuilder(Game game)
    {
        SceneManager.Register("BuilderTest", typeof(BuilderView));
        SceneManager.LoadScene("BuilderTest");
        Object.FindObjectOfType<GridView>().Init(game.Island);
        BuilderView builder = Object.FindObjectOfType<BuilderView>();
        builder.Init(game);
        return builder;
    }

    // The shop's choice is shown where FindFreeGridIndex puts it, can be moved, and is bought on confirm.
    [Fact]
    public void BuilderViewPlacesTheChosenBuildingWhereItWasMoved()
    {
        Game game = NewGame();
        BuilderView builder = ShowBuilder(game);
        BuildingProperties props = game.Props.GetProperties<BuildingProperties>("smallHouse", 1);
        int buildings = game.Island.BuildingCount;

        builder.StartPreview(props, null);
        Assert.True(builder.CanPlace);
        builder.MovePreview(new GridIndex(9, 9));
        Assert.False(builder.CanPlace);
        Assert.Equal(Color.red, GameObject.Find("PreviewBuilding").GetComponent<SpriteRenderer>().color);
        Assert.False(builder.Confirm());
        builder.MovePreview(new GridIndex(16, 8));
        Assert.True(builder.Confirm());
        PlayerLoop.RunFrame(0.1f);

        Assert.Null(builder.PreviewBuilding);
        Assert.Null(GameObject.Find("PreviewBuilding"));
        Assert.Equal(buildings + 1, game.Island.BuildingCount);
        Building bought = (Building)game.Island.Grid.FindGridObject(new GridIndex(16, 8));
        Assert.Equal("smallHouse", bought.Props.BuildingName);
        Assert.Equal(900, game.Balance.GetValue(CurrencyType.Cash));
    }

    // A placed building moves to where its preview was confirmed, its own tiles counting as free.
    [Fact]
    public void BuilderViewMovesAPlacedBuilding()
    {
        Game game = NewGame();
        BuilderView builder = ShowBuilder(game);
        Building house = (Building)game.Island.Grid.FindGridObject(new GridIndex(9, 9));
        long cash = game.Balance.GetValue(CurrencyType.Cash);

        builder.StartPreview(house.Props, house);
        builder.MovePreview(new GridIndex(house.Area.Index.U, house.Area.Index.V - 1));
        Assert.True(builder.CanPlace);
        builder.MovePreview(new GridIndex(16, 8));
        builder.FlipPreview();
        Assert.True(builder.Confirm());

        Assert.Same(house, game.Island.Grid.FindGridObject(new GridIndex(16, 8)));
        Assert.True(house.IsFlipped);
        Assert.Null(game.Island.Grid.FindGridObject(new GridIndex(9, 9)));
        Assert.Equal(cash, game.Balance.GetValue(CurrencyType.Cash));
    }
}
