// Stand-in for Unity (UnityEngine.UI): Graphic, Text, Image, Button, InputField, ScrollRect, GridLayoutGroup, Outline; RectOffset.
using System;

namespace UnityEngine
{
    public class RectOffset
    {
        public int left;
        public int right;
        public int top;
        public int bottom;

        public RectOffset()
        {
        }

        public RectOffset(int left, int right, int top, int bottom)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    /// <summary>
    /// Empty here: unlike Unity's Button, there is no onClick event to subscribe to.
    /// </summary>
    public class Button : Selectable
    {
    }

    public class InputField : Selectable
    {
        public string text = string.Empty;
    }

    public class ScrollRect : MonoBehaviour
    {
    }

    public class GridLayoutGroup : MonoBehaviour
    {
        public Vector2 cellSize = new Vector2(100f, 100f);
        public Vector2 spacing;
        public RectOffset padding = new RectOffset();
    }

    public class Outline : MonoBehaviour
    {
        public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
    }
}
