/*
 * Fades CanvasGroups by setting each group's alpha to its Awake-time alpha times the fade factor,
 * e.g. 0.8 × 0.5 = 0.4.
 */
using UnityEngine;

namespace PELNEZA
{
    public class LODCanvasGroupView : LODFadableComponentView<CanvasGroup>
    {
        protected override float GetInitialValue(CanvasGroup component)
        {
            return component.alpha;
        }

        protected override void UpdateAlpha(CanvasGroup component, float initialValue, float alpha)
        {
            component.alpha = initialValue * alpha;
        }
    }
}
