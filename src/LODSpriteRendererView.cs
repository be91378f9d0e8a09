/*
 * Fades SpriteRenderers by scaling each colour's Awake-time alpha with the fade factor; the struct
 * colour is copied, changed and assigned back.
 */
using UnityEngine;

namespace PELNEZA
{
    public class LODSpriteRendererView : LODFadableComponentView<SpriteRenderer>
    {
        protected override float GetInitialValue(SpriteRenderer component)
        {
            return component.color.a;
        }

        protected override void UpdateAlpha(SpriteRenderer component, float initialValue, float alpha)
        {
            var color = component.color;
            color.a = initialValue * alpha;
            component.color = color;
        }
    }
}
