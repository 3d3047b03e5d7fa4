// Stand-in for the game engine's RectTransform (UnityEngine): a Transform with a rect; anchors are
// taken at the parent's centre.
using System;

namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        private Vector2 Size = new Vector2(100, 100);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector2 sizeDelta
        {
            get { return Size; }
            set { Size = value; }
        }

        public Vector2 offsetMin
        {
            get { return (Vector2)localPosition - Vector2.Scale(pivot, Size); }
            set { Place(value, offsetMax); }
        }

        public Vector2 offsetMax
        {
            get { return offsetMin + Size; }
            set { Place(offsetMin, value); }
        }

        public Rect rect
        {
            get { return new Rect(-pivot.x * Size.x, -pivot.y * Size.y, Size.x, Size.y); }
        }

        /// <summary>
        /// Puts the rect between the two corners; the local position becomes the pivot's point.
        /// </summary>
        private void Place(Vector2 min, Vector2 max)
        {
            Size = max - min;
            Vector2 point = min + Vector2.Scale(pivot, Size);
            localPosition = new Vector3(point.x, point.y, localPosition.z);
        }
    }
}
