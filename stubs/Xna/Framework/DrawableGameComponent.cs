// Stand-in for XNA 3.1: DrawableGameComponent.
using System;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public class DrawableGameComponent : GameComponent, IDrawable
    {
        private bool m_visible = true;
        private int m_draw_order;
        private bool m_content_loaded;

        public DrawableGameComponent(Game game)
            : base(game)
        {
        }

        public GraphicsDevice GraphicsDevice
        {
            get { return Game.GraphicsDevice; }
        }

        public bool Visible
        {
            get { return m_visible; }
            set
            {
                if (m_visible != value)
                {
                    m_visible = value;
                    OnVisibleChanged(this, EventArgs.Empty);
                }
            }
        }

        public int DrawOrder
        {
            get { return m_draw_order; }
            // Only stores the value. XNA's setter also raises DrawOrderChanged when the value
            // changes.
            set { m_draw_order = value; }
        }

        /// <summary>Loads the content the first time the component is initialized.</summary>
        public override void Initialize()
        {
            base.Initialize();
            if (!m_content_loaded)
            {
                m_content_loaded = true;
                LoadContent();
            }
        }

        public virtual void Draw(GameTime gameTime)
        {
        }

        protected virtual void LoadContent()
        {
        }

        protected virtual void UnloadContent()
        {
        }

        /// <summary>
        /// Empty here. In XNA this raises the VisibleChanged event, which this stub does not have.
        /// </summary>
        protected virtual void OnVisibleChanged(object sender, EventArgs args)
        {
        }

        /// <summary>Unloads the content if it was loaded.</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && m_content_loaded)
            {
                m_content_loaded = false;
                UnloadContent();
            }
            base.Dispose(disposing);
        }
    }
}
