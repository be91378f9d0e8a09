/*
 * Extension methods that set one axis of a Transform's local scale and leave the other two as they
 * were.
 */
using UnityEngine;

namespace Tweening.Extensions
{
    public static class TransformExtensions
    {
        public static void UpdateLocalScaleX(this Transform transform, float x)
        {
            // localScale is a struct returned by value, so this copy is changed and then written
            // back whole.
            Vector3 scale = transform.localScale;
            scale.x = x;
            transform.localScale = scale;
        }

        public static void UpdateLocalScaleY(this Transform transform, float y)
        {
            Vector3 scale = transform.localScale;
            scale.y = y;
            transform.localScale = scale;
        }

        public static void UpdateLocalScaleZ(this Transform transform, float z)
        {
            Vector3 scale = transform.localScale;
            scale.z = z;
            transform.localScale = scale;
        }
    }
}
