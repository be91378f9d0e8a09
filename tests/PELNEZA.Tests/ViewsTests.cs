/*
 * Covers overlay icons above a building and sprite views that follow the camera's level of detail.
 * For the icons it checks which one shows by priority, how taps are gated by OverlayManager
 * interaction requests, and how the overlay is removed. For the sprite views it checks that they
 * fade in and out as the camera zooms. The camera view comes from a scene loaded through
 * TestCity.Show, and time moves forward through PlayerLoop.
 */
using PELNEZA;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static TestCity;

public class ViewsTests
{
    [Fact]
    public void OverlayIconsShowOverTheirObjectByPriority()
    {
        GameObject building = new GameObject("Building");
        OverlayIconManager icons = building.AddComponent<OverlayIconManager>();
        int taps = 0;

        OverlayIcon profit = icons.SetIcon(OverlayIconType.Profit, () => taps++);
        OverlayIcon noEmployees = icons.SetIcon(OverlayIconType.NoEmployees, null);
        // Profit outranks NoEmployees, so only the profit icon is active.
        Assert.True(profit.gameObject.activeSelf);
        Assert.False(noEmployees.gameObject.activeSelf);
        Assert.IsType<OverlaySleepIcon>(noEmployees);

        OverlayIcon upgrading = icons.SetIcon(OverlayIconType.Upgrading, null);
        OverlayIcon level = icons.SetIcon(OverlayIconType.Level3, null, 1);
        // Upgrading takes over from profit, while the level icon stays visible alongside it.
        Assert.True(upgrading.gameObject.activeSelf);
        Assert.False(profit.gameObject.activeSelf);
        Assert.True(level.gameObject.activeSelf);
        Assert.IsType<OverlayLevelIcon>(level);

        icons.RemoveIcon(OverlayIconType.Upgrading);
        // Once Upgrading is removed, the profit icon shows again.
        Assert.True(profit.gameObject.activeSelf);
        profit.OnPointerClick(new PointerEventData());
        // While this test holds a disable request, the tap is ignored. That is why three clicks
        // count only two taps.
        OverlayManager.Instance.DisableInteractionRequest(this);
        profit.OnPointerClick(new PointerEventData());
        OverlayManager.Instance.EnableInteractionRequest(this);
        profit.OnPointerClick(new PointerEventData());
        Assert.Equal(2, taps);

        OverlayManager.Instance.RemoveOverlay(building);
        PlayerLoop.RunFrame(0.1f);
        // After the overlay is removed and one frame has run, the object that held the building's
        // icons is gone.
        Assert.Null(GameObject.Find("BuildingOverlays"));
        Object.Destroy(building);
    }

    [Fact]
    public void LevelOfDetailViewsFadeWithTheCameraZoom()
    {
        CameraOperator2DView cameraView = TestCity.Show<CameraOperator2DView>();
        // Three zoom-outs bring the level of detail down to 0.
        for (int i = 0; i < 3; i++)
            cameraView.ZoomOut();
        Assert.Equal(0f, cameraView.LevelOfDetail);

        GameObject tree = new GameObject("Tree");
        // The object is kept inactive so that the view's Awake runs only after its private fields
        // are set.
        tree.SetActive(false);
        SpriteRenderer sprite = tree.AddComponent<SpriteRenderer>();
        sprite.color = new Color(1, 1, 1, 0.5f);
        LODSpriteRendererView view = tree.AddComponent<LODSpriteRendererView>();
        Set(view, "_components", new[] { sprite });
        Set(view, "_minLevelOfDetail", 0f);
        tree.SetActive(true);

        // At level 0 the view starts hidden, with its alpha at 0 at once, even though the sprite
        // was set to 0.5.
        view.Init(cameraView);
        Assert.False(view.Visible);
        Assert.Equal(0f, sprite.color.a);

        cameraView.ZoomIn();
        Assert.Equal(1f, cameraView.LevelOfDetail);
        Assert.True(view.Visible);
        // Within 1.2 seconds the sprite fades back up to its own alpha of 0.5.
        PlayerLoop.RunFor(1.2f);
        Assert.Equal(0.5f, sprite.color.a);

        cameraView.ZoomOut();
        Assert.False(view.Visible);
        // Zooming out hides the view, but the object stays active until the fade to 0 ends. After
        // that it is deactivated.
        Assert.True(tree.activeSelf);
        PlayerLoop.RunFor(1.2f);
        Assert.Equal(0f, sprite.color.a);
        Assert.False(tree.activeSelf);
        Object.Destroy(tree);
    }
}
