using Microsoft.Xna.Framework;

namespace Evolution.EvNetwork
{
    /// <summary>
    /// The game service that shows short notification messages; EvMessageDisplay registers itself
    /// as this service.
    /// </summary>
    interface IEvMessageDisplay : IDrawable, IUpdateable
    {
        /// <summary>
        /// Queues a message, formatted with string.Format when parameters are given.
        /// </summary>
        void DisplayMessage(string message, params object[] parameters);
    }
}
