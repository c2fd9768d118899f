/*
 * A memberless class whose only constructor is private, so no other class can create instances of
 * it.
 */
#region Using Statements
#endregion

namespace Evolution.EvHelpers
{
    class EvWindowsHelper
    {
        private EvWindowsHelper() { }
    }
}
