// Stand-in for XNA 3.1: GameComponent.
using System;

namespace Microsoft.Xna.Framework
{
    public class GameComponent : IGameComponent, IUpdateable, IDisposable
    {
        private Game m_game;
        private bool m_enabled = true;
        private int m_update_order;

        public GameComponent(Game game)
        {
            m_game = game;
        }

        public Game Game
        {
            get { return m_game; }
        }

        public bool Enabled
        {
            get { return m_enabled; }
            // Only stores the value. XNA's setter raises EnabledChanged on a change, and
            // UpdateOrder likewise raises UpdateOrderChanged.
            set { m_enabled = value; }
        }

        public int UpdateOrder
        {
            get { return m_update_order; }
            set { m_update_order = value; }
        }

        public virtual void Initialize()
        {
        }

        public virtual void Update(GameTime gameTime)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
