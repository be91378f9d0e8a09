using System;
using System.IO;
using PELNEZA;
using PELNEZA.Translation;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PopupsATests
{
    // The game in a fresh data folder, and the popup view of a scene that holds it.
    static Game MakeGame(out PopupManagerView view)
    {
        Environment.SetEnvironmentVariable("PELNEZA_DATA_PATH", Path.Combine(Path.GetTempPath(), "pelneza-popups-" + Guid.NewGuid()));
        Game game = new Game(new Properties(null, 0), new GameServer(), new Settings());
        SceneManager.Register("PopupsATests", typeof(PopupManagerView));
        SceneManager.LoadScene("PopupsATests");
        view = UnityEngine.Object.FindObjectOfType<PopupManagerView>();
        view.Init(game);
        PlayerLoop.RunFrame(0.1f);
        return game;
    }

    [Fact]
    public void GenericPopupRunsItsChoiceAndKeepsANotCloseableOneOpen()
    {
        Game game = MakeGame(out PopupManagerView view);
        int ok = 0;
        var request = new GenericPopupRequest(() => ok++, null, null, Localization.Literal("T"), Localization.Literal("M"),
            null, Localization.Literal("OK"), null, true, false);
        game.PopupManager.RequestPopup(request);
        PlayerLoop.RunFrame(0.1f);
        GenericPopup popup = view.GetPopup<GenericPopup>();
        Assert.True(popup.gameObject.activeSelf);

        UnityEngine.Object.FindObjectOfType<ModalBackground>().OnBackgroundClicked();
        Assert.True(game.PopupManager.IsOpen(request));

        popup.OnOkClicked();
        Assert.Equal(1, ok);
        Assert.False(game.PopupManager.IsShowingPopup);
        Assert.False(popup.gameObject.activeSelf);
    }
}
