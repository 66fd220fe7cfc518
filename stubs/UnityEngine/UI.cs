// Stand-in for the Unity engine (UnityEngine.UI): plain, no rendering. Text sizes are estimates.
using System;

namespace UnityEngine.UI
{
    public abstract class Graphic : Behaviour
    {
        private static Material g_DefaultMaterial;
        private Material m_Material;

        public Color color { get; set; } = Color.white;

        public Material defaultMaterial
        {
            get
            {
                if (IsNull(g_DefaultMaterial))
                {
                    g_DefaultMaterial = new Material(Shader.Find("UI/Default"));
                    g_DefaultMaterial.name = "Default UI Material";
                }
                return g_DefaultMaterial;
            }
        }

        public Material material
        {
            get { return IsNull(m_Material) ? defaultMaterial : m_Material; }
            set { m_Material = value; }
        }

        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; } = 14;

        /// <summary>
        /// Each character counts as half the font size wide and each line as one font size tall,
        /// where Unity measures the font's glyphs.
        /// </summary>
        private float CharWidth { get { return fontSize * 0.5f; } }

        // Characters that fit on a line; 0 when lines do not wrap.
        private int LineChars
        {
            get
            {
                float width = rectTransform.sizeDelta.x;
                return width > 0 && CharWidth > 0 ? Math.Max(1, (int)(width / CharWidth)) : 0;
            }
        }

        public float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (string line in (text ?? "").Split('\n'))
                {
                    longest = Math.Max(longest, line.Length);
                }
                int wrap = LineChars;
                return (wrap > 0 ? Math.Min(longest, wrap) : longest) * CharWidth;
            }
        }

        public float preferredHeight
        {
            get
            {
                int lines = 0;
                int wrap = LineChars;
                foreach (string line in (text ?? "").Split('\n'))
                {
                    lines += wrap > 0 ? Math.Max(1, (line.Length + wrap - 1) / wrap) : 1;
                }
                return lines * fontSize;
            }
        }
    }

    public class Button : Behaviour
    {
        public Graphic targetGraphic { get; set; }
    }

    public class ScrollRect : Behaviour
    {
        /// <summary>
        /// A stored value that starts at (0, 1); Unity's ScrollRect derives it from its content and
        /// viewport.
        /// </summary>
        public Vector2 normalizedPosition { get; set; } = new Vector2(0, 1);
    }
}
