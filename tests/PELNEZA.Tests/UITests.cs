/*
 * Drives two UI components directly: a checkbox through its click handler, and two scale tweener
 * tracks on one object, advanced frame by frame through the test player loop. Private serialized
 * fields are read and set by reflection through TestCity's helpers, in the way a saved scene would
 * fill them.
 */
using System.Collections.Generic;
using PELNEZA;
using Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static TestCity;

public class UITests
{
    [Fact]
    public void CheckboxTogglesItsLookAndRaisesItsEventOnClick()
    {
        Checkbox checkbox = TestCity.Show<Checkbox>();
        Image image = (Image)Get(checkbox, "_targetImage");
        GameObject checkedText = (GameObject)Get(checkbox, "_checkedTextObject");
        Assert.Same(Get(checkbox, "_uncheckedSprite"), image.sprite);
        Assert.False(checkedText.activeSelf);
        List<bool> raised = new List<bool>();
        ((Checkbox.CheckboxEvent)Get(checkbox, "_checkboxEvent")).AddListener(raised.Add);

        checkbox.OnPointerClick(new PointerEventData());
        Assert.True(checkbox.IsChecked);
        Assert.Same(Get(checkbox, "_checkSprite"), image.sprite);
        Assert.True(checkedText.activeSelf);
        Assert.False(((GameObject)Get(checkbox, "_uncheckedTextObject")).activeSelf);

        // Setting IsChecked in code raises no event. The next click flips the box back to checked
        // and raises true again, so the list ends as true, true.
        checkbox.IsChecked = false;
        checkbox.OnPointerClick(new PointerEventData());
        Assert.Equal(new[] { true, true }, raised.ToArray());
    }

    [Fact]
    public void ScaleTweenerTracksScaleOnlyTheirOwnAxis()
    {
        GameObject go = new GameObject("Tweened");
        go.transform.localScale = new Vector3(1, 2, 3);
        TransformScaleXTweenerTrack x = go.AddComponent<TransformScaleXTweenerTrack>();
        Set(x, "_component", go.transform);
        // Takes the start from the current x scale, which is 1, instead of a fixed value.
        Set(x, "_dynamicFrom", true);
        Set(x, "_to", 3f);
        TransformScaleYTweenerTrack y = go.AddComponent<TransformScaleYTweenerTrack>();
        Set(y, "_component", go.transform);
        Set(y, "_from", 0.5f);
        Set(y, "_to", 1f);
        Tweener tweener = go.AddComponent<Tweener>();

        tweener.Play();
        // Play applies the start values at once: x stays 1, y jumps to 0.5, and z, which no track
        // drives, stays 3.
        Assert.Equal(new Vector3(1, 0.5f, 3), go.transform.localScale);
        PlayerLoop.RunFrame(0.5f);
        // After 0.5 seconds both tracks are halfway: x goes from 1 to 3 and is at 2, y goes from
        // 0.5 to 1 and is at 0.75. Another 0.5 seconds ends the tween.
        Assert.Equal(new Vector3(2, 0.75f, 3), go.transform.localScale);
        PlayerLoop.RunFrame(0.5f);
        Assert.Equal(new Vector3(3, 1, 3), go.transform.localScale);
        Assert.False(tweener.IsPlaying);
        Object.Destroy(go);
    }
}
