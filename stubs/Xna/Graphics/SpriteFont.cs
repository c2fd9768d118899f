// Stand-in for XNA 3.1: SpriteFont. Every character measures the same fixed size, so text
// layout and menu rectangles are computed for real without glyph data.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    public sealed class SpriteFont
    {
        /// <summary>The width of every character, in pixels, before Spacing.</summary>
        internal const int CharacterWidth = 16;

        /// <summary>The height of a line, in pixels.</summary>
        internal const int DefaultLineSpacing = 32;

        internal SpriteFont()
        {
        }

        public int LineSpacing
        {
            get { return DefaultLineSpacing; }
        }

        /// <summary>Added between two characters of a line.</summary>
        public float Spacing { get; set; }

        /// <summary>Width: the widest line, each character CharacterWidth plus Spacing between
        /// characters; height: LineSpacing per line ('\n' starts a line, '\r' is ignored).</summary>
        public Vector2 MeasureString(string text)
        {
            if (text.Length == 0)
                return Vector2.Zero;

            float l_width = 0f;
            string[] l_lines = text.Replace("\r", "").Split('\n');
            foreach (string l_line in l_lines)
            {
                float l_line_width = l_line.Length == 0 ? 0f : l_line.Length * CharacterWidth + (l_line.Length - 1) * Spacing;
                l_width = Math.Max(l_width, l_line_width);
            }
            return new Vector2(l_width, l_lines.Length * LineSpacing);
        }
    }
}
