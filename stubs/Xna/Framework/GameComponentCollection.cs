// Stand-in for XNA 3.1: GameComponentCollection and GameComponentCollectionEventArgs.
using System;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework
{
    public sealed class GameComponentCollection : Collection<IGameComponent>
    {
        public event EventHandler<GameComponentCollectionEventArgs> ComponentAdded;

        public event EventHandler<GameComponentCollectionEventArgs> ComponentRemoved;

        protected override void InsertItem(int index, IGameComponent item)
        {
            // A component already in the collection is inserted and announced again, whereas XNA
            // throws ArgumentException for a duplicate.
            base.InsertItem(index, item);
            if (ComponentAdded != null)
                ComponentAdded(this, new GameComponentCollectionEventArgs(item));
        }

        protected override void RemoveItem(int index)
        {
            IGameComponent l_item = this[index];
            base.RemoveItem(index);
            if (ComponentRemoved != null)
                ComponentRemoved(this, new GameComponentCollectionEventArgs(l_item));
        }
    }

    public class GameComponentCollectionEventArgs : EventArgs
    {
        private IGameComponent m_game_component;

        public GameComponentCollectionEventArgs(IGameComponent gameComponent)
        {
            m_game_component = gameComponent;
        }

        public IGameComponent GameComponent
        {
            get { return m_game_component; }
        }
    }
}
