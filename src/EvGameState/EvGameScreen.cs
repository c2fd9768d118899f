/*
 * Base class for a screen layer: each Update moves TransitionPosition between 0 (fully on) and 1
 * (fully off) through UpdateTransition and sets ScreenState from where it lands. ExitScreen either
 * removes the screen at once or sets IsExiting so that later Update calls animate it off and then
 * remove it. ScreenManager must be assigned before Update or ExitScreen runs, since both may call
 * RemoveScreen on it.
 */
using System;
using Microsoft.Xna.Framework;

namespace Evolution.EvGameState
{
    public abstract class EvGameScreen
    {
        public TimeSpan TransitionOnTime 
        { 
            get { return m_transition_on_time; } 
            protected set { m_transition_on_time = value; } 
        }

        public TimeSpan TransitionOffTime 
        { 
            get { return m_transition_off_time; } 
            protected set { m_transition_off_time = value; } 
        }

        /// <summary>
        /// Position 0 gives 255 and position 1 gives 0; at 0.5 the value is 255 - 127.5 = 127.5,
        /// which the cast truncates to 127.
        /// </summary>
        public byte TransitionAlpha { get { return (byte)(255 - TransitionPosition * 255); } }

        public float TransitionPosition 
        { 
            get { return m_transition_position; }
            protected set { m_transition_position = value; } 
        }

        public EvScreenState ScreenState 
        { 
            get { return m_screen_state; } 
            set { m_screen_state = value; } 
        }

        public bool IsExiting
        {
            get { return m_is_exiting; }
            protected internal set { m_is_exiting = value; }
        }

        /// <summary>
        /// Hidden screens and screens transitioning off are never active, and no screen is active
        /// while another screen has focus.
        /// </summary>
        public bool IsActive { get { return (!m_other_screen_has_focus && (m_screen_state == EvScreenState.TransitionOn || m_screen_state == EvScreenState.Active)); } }

        public bool IsPopup
        {
            get { return m_is_a_popup_screen; }
            set { m_is_a_popup_screen = value; }
        }

        public EvScreenManager ScreenManager 
        { 
            get { return m_screen_manager; }
            internal set { m_screen_manager = value; }
        }

        protected bool HasFocus { get { return !m_other_screen_has_focus; } }

        public virtual void Initialize() { }

        public virtual void LoadContent() { }

        public virtual void UnloadContent() { }

        /// <summary>
        /// Exiting takes precedence over being covered, so a leaving screen keeps animating off
        /// until it is removed.
        /// </summary>
        public virtual void Update(GameTime a_game_time, bool an_other_screen_has_focus, bool a_covered_by_another_screen)
        {
            m_other_screen_has_focus = an_other_screen_has_focus;

            if (m_is_exiting)
            {
                // If the screen is going away to die, it should transition off.
                m_screen_state = EvScreenState.TransitionOff;
                
                // Direction 1 pushes the position toward 1; a false result means the position has
                // clamped there.
                if (!UpdateTransition(a_game_time, TransitionOffTime, 1))
                {
                    // When the transition finishes, remove the screen.
                    ScreenManager.RemoveScreen(this);
                }
            }
            else if (a_covered_by_another_screen)
            {
                // If the screen is covered by another, it should transition off.
                if (UpdateTransition(a_game_time, TransitionOffTime, 1))
                {
                    // Still busy transitioning.
                    m_screen_state = EvScreenState.TransitionOff;
                }
                else
                {
                    // Transition finished!
                    m_screen_state = EvScreenState.Hidden;
                }
            }
            else
            {
                // Otherwise the screen should transition on and become active.
                if (UpdateTransition(a_game_time, TransitionOnTime, -1))
                {
                    // Still busy transitioning.
                    m_screen_state = EvScreenState.TransitionOn;
                }
                else
                {
                    // Transition finished!
                    m_screen_state = EvScreenState.Active;
                }
            }
        }

        /// <summary>
        /// Adds the elapsed time divided by the transition length, signed by a_direction, and
        /// returns true while the position is still strictly inside 0..1. Example: a 16.7 ms frame
        /// over a 1 s transition adds 0.0167, so going end to end takes about 60 frames.
        /// </summary>
        private bool UpdateTransition(GameTime a_game_time, TimeSpan a_current_transition_time, int a_direction)
        {
            float l_transition_delta;

            // A zero length takes a full step of 1, which finishes the transition in one call and
            // avoids dividing by zero.
            if (a_current_transition_time == TimeSpan.Zero)
            {
                l_transition_delta = 1;
            }
            else
            {
                l_transition_delta = (float)(a_game_time.ElapsedGameTime.TotalMilliseconds / a_current_transition_time.TotalMilliseconds);
            }

            TransitionPosition += l_transition_delta * a_direction;

            // Overshoot is clamped so the position stays within 0..1.
            if ((TransitionPosition <= 0) || (TransitionPosition >= 1))
            {
                TransitionPosition = MathHelper.Clamp(TransitionPosition, 0, 1);
                return false;
            }
            return true;
        }

        public virtual void Draw(GameTime a_game_time) { }

        public virtual void UpdateInput(EvGameScreenInputState an_input_state) { }

        /// <summary>
        /// A zero off time removes the screen immediately; otherwise Update handles the animated
        /// removal.
        /// </summary>
        public void ExitScreen() 
        {
            if (TransitionOffTime == TimeSpan.Zero)
            {
                ScreenManager.RemoveScreen(this);
            }
            else
            {
                IsExiting = true;
            }
        }

        private TimeSpan m_transition_on_time = TimeSpan.Zero;
        private TimeSpan m_transition_off_time = TimeSpan.Zero;
        /// <summary>
        /// Starts fully off, so a new screen fades in from transparent.
        /// </summary>
        private float m_transition_position = 1;

        private bool m_is_exiting = false;
        /// <summary>
        /// False until the first Update, so a new screen counts as focused.
        /// </summary>
        private bool m_other_screen_has_focus;
        private bool m_is_a_popup_screen;

        private EvScreenManager m_screen_manager;
        private EvScreenState m_screen_state = EvScreenState.TransitionOn;
    }
}
