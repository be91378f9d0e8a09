/*
 * Fades UI Images by setting each colour's alpha to its Awake-time alpha times the fade factor;
 * Color is a struct, so it is copied, changed and assigned back.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PELNEZA
{
    public class LODImageView : LODFadableComponentView<Image>
    {
        protected override float GetInitialValue(Image component)
        {
            return component.color.a;
        }

        protected override void UpdateAlpha(Image component, float initialValue, float alpha)
        {
            var color = component.color;
            color.a = initialValue * alpha;
            component.color = color;
        }
    }
}
