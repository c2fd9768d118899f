// Stand-in for XNA 3.1: GameTime.
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// XNA's GameTime also has IsRunningSlowly and a parameterless constructor. This stub has
    /// neither.
    /// </summary>
    public class GameTime
    {
        private TimeSpan m_total_real_time;
        private TimeSpan m_elapsed_real_time;
        private TimeSpan m_total_game_time;
        private TimeSpan m_elapsed_game_time;

        public GameTime(TimeSpan totalRealTime, TimeSpan elapsedRealTime, TimeSpan totalGameTime, TimeSpan elapsedGameTime)
        {
            m_total_real_time = totalRealTime;
            m_elapsed_real_time = elapsedRealTime;
            m_total_game_time = totalGameTime;
            m_elapsed_game_time = elapsedGameTime;
        }

        public TimeSpan TotalRealTime
        {
            get { return m_total_real_time; }
        }

        public TimeSpan ElapsedRealTime
        {
            get { return m_elapsed_real_time; }
        }

        public TimeSpan TotalGameTime
        {
            get { return m_total_game_time; }
        }

        public TimeSpan ElapsedGameTime
        {
            get { return m_elapsed_game_time; }
        }
    }
}
