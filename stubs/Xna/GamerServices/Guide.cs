// Stand-in for XNA 3.1: the system guide. It is never shown; the game is in trial mode unless test
// code says otherwise; the marketplace buys nothing; the storage selector completes at once.
using System;
using Microsoft.Xna.Framework.StandIn;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        static bool s_simulate_trial_mode = true;

        /// <summary>Not part of the XNA API: only test code sets it to false (the game is paid).</summary>
        public static bool SimulateTrialMode
        {
            get { return s_simulate_trial_mode; }
            set { s_simulate_trial_mode = value; }
        }

        public static bool IsTrialMode
        {
            get { return s_simulate_trial_mode; }
        }

        public static bool IsVisible
        {
            get { return false; }
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
        }

        public static IAsyncResult BeginShowStorageDeviceSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            StandInAsyncResult l_result = new StandInAsyncResult(callback, state);
            l_result.Complete(new StorageDevice(), null, true);
            return l_result;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return StandInAsyncResult.End<StorageDevice>(result);
        }
    }
}
