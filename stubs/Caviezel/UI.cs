// Replacement for the Caviezel framework's UI helpers: swipes, rects in the root's space, and RectTransform shorthands.
using UnityEngine;

namespace Caviezel.UI
{
    public class SwipeEventData
    {
        // The drag's movement since the last call.
        public Vector2 delta;
    }

    public static class RectExtensions
    {
        public static Rect RectAgainstRoot(this RectTransform rect)
        {
            var position = new Vector2(0, 0);
            for (Transform t = rect; t != null; t = t.parent)
            {
                position += ((RectTransform)t).anchoredPosition;
            }
            return new Rect(position.x - rect.pivot.x * rect.sizeDelta.x, position.y - rect.pivot.y * rect.sizeDelta.y, rect.sizeDelta.x, rect.sizeDelta.y);
        }

        public static bool Intersects(this Rect a, Rect b)
        {
            return a.x < b.x + b.width && b.x < a.x + a.width && a.y < b.y + b.height && b.y < a.y + a.height;
        }
    }
}

namespace Caviezel
{
    public class ConditionalHideAttribute : System.Attribute
    {
        // Inspector only: hides the field while the named bool is off.
        public ConditionalHideAttribute(string conditionalSourceField, bool hideInInspector)
        {
        }
    }

    public static class RectTransformExtensions
    {
        public static float Width(this RectTransform rect)
        {
            return rect.sizeDelta.x;
        }

        public static float Height(this RectTransform rect)
        {
            return rect.sizeDelta.y;
        }

        public static float Y(this RectTransform rect)
        {
            return rect.anchoredPosition.y;
        }

        public static void SetSize(this RectTransform rect, Vector2 size)
        {
            rect.sizeDelta = size;
        }

        public static void SetPos(this RectTransform rect, Vector2 position)
        {
            rect.anchoredPosition = position;
        }

        public static void AddPosX(this RectTransform rect, float x)
        {
            rect.anchoredPosition.x += x;
        }

        public static void SetScale(this RectTransform rect, Vector3 scale)
        {
            rect.localScale = scale;
        }
    }
}
