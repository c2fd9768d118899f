using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Evolution.EvGameState.EvGameScreens.EvMenuItem
{
    /// <summary>
    /// A text entry that carries an int value and is drawn in its own colour when not selected.
    /// </summary>
    class EvNumberedMenuEntry : EvMenuEntry
    {
        private int m_value;
        private Color m_color;

        public int Value
        {
            get { return m_value; }
        }

        public EvNumberedMenuEntry(string a_text, int a_value, Color a_color)
            : base(a_text, null)
        {
            m_value = a_value;
            m_color = a_color;
        }

        protected override Color GetColor()
        {
            return m_color;
        }
    }
}
