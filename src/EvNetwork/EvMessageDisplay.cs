/*
 * Shows a stack of red, shadowed notices near the top right that fade in, stay, fade out and are
 * removed. DisplayMessage formats the text and appends it. Update ages every message, eases its
 * row toward the first free slot and drops expired ones. Draw turns age into opacity and row into
 * a screen position. All three take the same lock, so messages may be added from another thread.
 * The constructor registers the component as the IEvMessageDisplay service, and Draw needs
 * LoadContent to have created the batch and font.
 */
#region Using Statements
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.IO;
using Evolution.EvHelpers;
#endregion

namespace Evolution.EvNetwork
{
    /// <summary>
    /// A drawable game component that display a list of notification messages that fade in and out with time.
    /// To display a message call DisplayMessage(string, params object[]) and pass any
    /// regular .NET string format. The EvMessageDisplay class registers itself with the game
    /// services as soon as you create a new instance.
    /// </summary>
    class EvMessageDisplay : DrawableGameComponent, IEvMessageDisplay
	{
		#region Fields

        const string FONT_NAME = "koot";

        private SpriteBatch m_sprite_batch;
        private SpriteFont m_sprite_font;

        /// <summary>
        /// Timeline of one message: from 0 to 1 s it fades in, from 1 to 8 s it is fully opaque,
        /// from 8 to 9 s it fades out, and Update removes it once its age reaches 9 s.
        /// </summary>
        static readonly TimeSpan FADE_IN_TIME = TimeSpan.FromSeconds(1);
        static readonly TimeSpan SHOW_TIME = TimeSpan.FromSeconds(8);
        static readonly TimeSpan FADE_OUT_TIME = TimeSpan.FromSeconds(1);

        /// <summary>
        /// Used twice: as the fraction of viewport height where the first row starts, and as the
        /// right margin, since text ends at 80% of the width.
        /// </summary>
        static float MESSAGE_POSITION = 0.2f;
        /// <summary>
        /// This is the scale at a 1280-pixel-wide viewport; Draw scales it by width, so a 640-pixel
        /// viewport gives 0.75.
        /// </summary>
        const float MESSAGE_SCALE = 1.5f;

        /// <summary>
        /// Oldest first; each message's m_position is its row, counted in scaled line heights.
        /// </summary>
        List<EvNotificationMessage> m_messages_list = new List<EvNotificationMessage>();

        private object m_synchronisation_object = new object();
        
		#endregion

		#region Constructor
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="a_game">Instance of the game that we are created by and are to run in.</param>
		public EvMessageDisplay(Game a_game)
            : base(a_game)
		{
			a_game.Services.AddService( typeof(IEvMessageDisplay), this );
		}
		#endregion

        #region Load / Unload / Dispose
        /// <summary>
        /// Load the core resources needed to display text using the SpriteBatch.
        /// </summary>
        protected override void LoadContent()
        {
            m_sprite_batch = new SpriteBatch(base.GraphicsDevice);

            m_sprite_font = Game.Content.Load<SpriteFont>(Path.Combine(EvDirectories.ContentFontDirectory, FONT_NAME));
            m_sprite_font.Spacing = -6.6f;
        }

        /// <summary>
        /// Clean up the allocated sprite batch when we unload (but don't dispose) of the 
        /// object.
        /// </summary>
        protected override void UnloadContent()
        {
            if (m_sprite_batch != null)
            {
                m_sprite_batch.Dispose();
                m_sprite_batch = null;
            }
        }

        /// <summary>
        /// Dispose the sprite batch when the component is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (m_sprite_batch != null)
            {
                m_sprite_batch.Dispose();
                m_sprite_batch = null;
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Notification Messages

        /// <summary>
        /// A new message starts at the row equal to the current count, just below every listed
        /// message, and Update then slides it toward its slot.
        /// </summary>
        public void DisplayMessage(string a_message, params object[] a_parameters_array)
        {
            string message = string.Format(a_message, a_parameters_array );

            lock (m_synchronisation_object)
            {
                float position = m_messages_list.Count;
                m_messages_list.Add(new EvNotificationMessage(message, position));
            }
        }

        class EvNotificationMessage
        {
            public string m_message;
            public float m_position;
            public TimeSpan m_age;

            public EvNotificationMessage( string a_text, float a_position)
            {
                m_message = a_text;
                m_position = a_position;
                m_age = TimeSpan.Zero;
            }
        }
        #endregion

        #region Draw
        public override void Draw(GameTime gameTime)
        {
            lock (m_synchronisation_object)
            {
                if (m_messages_list.Count == 0)
                    return;

                byte opacity;
                float scale = base.GraphicsDevice.Viewport.Width * MESSAGE_SCALE/ 1280;            

                Vector2 position = new Vector2( base.GraphicsDevice.Viewport.Width * (1-MESSAGE_POSITION),0);
                
                m_sprite_batch.Begin();

                foreach (EvNotificationMessage message in m_messages_list)
                {
                    opacity = 255;

                    // Age 0.5 s gives 255 × 0.5 / 1 = 127, since the cast truncates.
                    if (message.m_age < FADE_IN_TIME)
                    {
                        // the message just appeared, fade in
                        // the opacity 0.0 - 1.0 based on age
                        opacity = (byte)(255 * (message.m_age.TotalSeconds / FADE_IN_TIME.TotalSeconds));
                    }

                    else if (message.m_age > SHOW_TIME)
                    {
                        // message about to be removed (see Update for cleanup)
                        // fading out
                        TimeSpan timeFade = (SHOW_TIME + FADE_OUT_TIME) - message.m_age;
                        // Counts down the fade: at age 8.25 s, 0.75 s remain, giving opacity 191.
                        opacity = (byte)(255 * (timeFade.TotalSeconds / FADE_OUT_TIME.TotalSeconds));
                    }

                    // Row top: for example, a 720-pixel-high viewport, row 2, a LineSpacing of 40
                    // and scale 1.5 give 144 + 2 × 40 × 1.5 = 264.
                    position.Y = (Game.GraphicsDevice.Viewport.Height * MESSAGE_POSITION) + (message.m_position * m_sprite_font.LineSpacing * scale);

                    Vector2 size_font = m_sprite_font.MeasureString(message.m_message);
                    // With Y zeroed, the origin is the string's top-right corner, so every message
                    // is right-aligned to position.X.
                    size_font.Y = 0;

                    //draw a black string and between it to display shadowing effect
                    m_sprite_batch.DrawString(m_sprite_font, message.m_message, position+Vector2.One, new Color(0, 0, 0, opacity), 0, size_font, scale, SpriteEffects.None, 0);
                    // Drawn after the shadow, which sits one pixel down and right, so the red text
                    // stays on top.
                    m_sprite_batch.DrawString(m_sprite_font, message.m_message, position, new Color(255, 0, 0, opacity), 0, size_font, scale, SpriteEffects.None, 0);
                }

                m_sprite_batch.End();
            }
        }
        #endregion

        #region Update
        /// <summary>
        /// Update message list.
        /// </summary>
        /// <param name="a_game_time"></param>
        public override void Update(GameTime a_game_time)
        {
            lock (m_synchronisation_object)
            {
                // target is the row the next kept message eases toward. Only messages younger than
                // SHOW_TIME add a row, so fading ones give up their slot and later messages slide
                // up over them.
                int index = 0;
                float target = 0;

                // index only advances for kept messages, because RemoveAt shifts the next message
                // into the current slot.
                while (index < m_messages_list.Count)
                {
                    EvNotificationMessage message = m_messages_list[index];

                    float delta_position = target - message.m_position;

                    // Animate the position value, animate speed estimated at 1sec
                    // to match the fadein / shot / fadeout animations
                    const float SPEED = 2; // per sec

                    float delta = ((float)a_game_time.ElapsedGameTime.TotalSeconds) * SPEED;

                    // Closes a share of the gap each frame: at 60 frames per second delta is about
                    // 0.033, so 3.3% of the remaining gap is covered per frame. A frame of 0.5 s
                    // or longer snaps straight to target.
                    message.m_position += delta_position * Math.Min(delta, 1);

                    // Age the message
                    message.m_age += a_game_time.ElapsedGameTime;


                    // the message is still active or about to get removed
                    if (message.m_age < SHOW_TIME + FADE_OUT_TIME)
                    {
                        // keep it for the remainder
                        index++;

                        if (message.m_age < SHOW_TIME)
                        {
                            // stil visible at least in one frame
                            //  -> the next message can animate to its position
                            target++;
                        }
                    }
                    else
                    {
                        // you have to go
                        m_messages_list.RemoveAt(index);
                    }
                }
            }
        }


        #endregion
    }
}
