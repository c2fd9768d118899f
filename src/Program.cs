/*
 * Creates the game object, runs its loop until the game exits, and the using block then disposes
 * it.
 */
#region Using Statements
using Evolution.EvGame;
#endregion

namespace Evolution
{
    internal static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            using (EvPetankParty game = new EvPetankParty())
            {
                game.Run();
            }
        }
    }
}
