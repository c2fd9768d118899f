/*
 * A background screen that also plays the menu music. LoadContent selects the music wave bank and
 * arms a flag, the next Update starts the cue, and UnloadContent stops the cue at once. The flag
 * and the cue are static, so every instance of this screen shares them.
 */
using Microsoft.Xna.Framework.Graphics;
using Evolution.EvHelpers;
using Microsoft.Xna.Framework.Audio;

namespace Evolution.EvGameState.EvGameScreens
{
    class EvMusicalBackgroundScreen : EvBackgroundScreen
    {
        /// <summary>
        /// Static: any instance's LoadContent re-arms the flag, and any instance's UnloadContent
        /// stops the shared cue.
        /// </summary>
        static bool m_music_started;
        static Cue m_music_cue;

        /// <summary>
        /// Create a new instance of background screen
        /// </summary>
        /// <param name="a_texture_name">Name of texture to use (without extension)</param>
        public EvMusicalBackgroundScreen(string a_texture_name) : base(a_texture_name)
        {
        }

        /// <summary>
        /// Load graphics content for the screen.
        /// </summary>
        public override void LoadContent()
        {
            base.LoadContent();
            if (Evolution.SoundManager != null)
            {
                Evolution.SoundManager.SetStreamedWaveBank("musicMenu.xwb");
                m_music_started = false;
            }
            else
            {
                // Without a sound manager the flag is set here, so Update never tries to play.
                m_music_started = true;
            }
        }

        public override void Update(Microsoft.Xna.Framework.GameTime a_game_time, bool an_other_screen_has_focus, bool a_covered_by_another_screen)
        {
            base.Update(a_game_time, an_other_screen_has_focus, false);

            if (!m_music_started)
            {
                if (Evolution.SoundManager != null)
                {
                    m_music_cue = Evolution.SoundManager.PlayGameMusic("musicMenu");
                }
                // Set even when there is no sound manager at this point, so each load makes at
                // most one play attempt.
                m_music_started = true;
            }
        }

        /// <summary>
        /// Unloads graphics content for this screen.
        /// </summary>
        public override void UnloadContent()
        {
            // Stops the cue only if one was played and it is neither disposed nor uncreated, then
            // clears it so a second unload does nothing.
            if ((m_music_cue != null) && (!m_music_cue.IsDisposed) && (m_music_cue.IsCreated))
            {
                m_music_cue.Stop(AudioStopOptions.Immediate);
                m_music_cue = null;
            }
            base.UnloadContent();
        }
    }
}
