/*
 * Draws the 2D overlay for each state of a party in a game with a jack and balls: prompts, team
 * and player lines, a top bar of player faces with remaining-ball icons, magic-ball icons, a
 * countdown number and round, set and game results. Every draw method reads the game state from
 * the EvParty given to the constructor, and colours take their alpha from that party's
 * TransitionAlpha so the overlay fades with screen transitions. Initialize must run before any
 * drawing because it loads the textures the draw methods render. Several state methods finish with
 * DrawBallsAndPlayers, which draws the face bar. The pulse timer and scale fields are shared by
 * that bar and the aiming magic-ball display, and the timers advance by the frame's elapsed game
 * time on each call, so calling these methods twice in a frame advances them twice.
 */
#region

using Evolution.EvGameState;
using Evolution.EvGraphics;
using Evolution.EvInput;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

#endregion

namespace Evolution.EvGame.EvParty
{
    /// <summary>
    /// Display for the current party
    /// </summary>
    internal class EvPartyHud
    {
        //========================================================================
        // CONSTS
        private const float SPACE_FACTOR_BETWEEN_LINE = 1.4f;

        /// <summary>
        /// Scale for the large A-button prompts, and the starting value of m_scale before the first
        /// pulse is computed.
        /// </summary>
        private const float FONT_SIZE = 1.0f;

        /// <summary>
        /// Ball icons are raised by this many pixels from the bottom of the face, so a row sits at
        /// face Y + face height - 10 and overlaps the face's lower edge.
        /// </summary>
        private const int BALL_OFFSET_Y = 10;
        private const float SPRITE_SIZE = 0.5f;
        /// <summary>
        /// Pulse of the current player's face in the top bar: the scale goes from 1.0 down to
        /// START_SCALE_BEAT over BEAT_PERIOD seconds and back up over the next BEAT_PERIOD. The
        /// full cycle is the 0.5 s reset hard-coded in DrawBallsAndPlayers, so changing BEAT_PERIOD
        /// without that value cuts or stretches the second half. For example, a period of 0.3 would
        /// reach only two thirds of the way back up before the reset.
        /// </summary>
        private const float START_SCALE_BEAT = 0.7f;
        private const float END_SCALE_BEAT = 1.0f;
        private const float BEAT_PERIOD = 0.25f;

        private const float START_SCALE_BEAT_MAGIC = 1f;
        /// <summary>
        /// Pulse of the selected magic ball while aiming: 1.2 shrinking to 1.0 and back over the
        /// same 0.5 s cycle. END_SCALE_BEAT_MAGIC is also passed as the text scale to many
        /// DrawString calls, so editing it changes both the pulse peak and the size of those
        /// messages.
        /// </summary>
        private const float END_SCALE_BEAT_MAGIC = 1.2f;
        private const float BEAT_PERIOD_MAGIC = 0.25f;

        //position of the player faces        
        private static readonly Point Player0FacePos = new Point(285, 30);
        private static readonly Point Player1FacePos = new Point(170, 30);
        private static readonly Point Player2FacePos = new Point(55, 30);
        /// <summary>
        /// Team 1's faces start at X 895 and step right by 115 pixels. This mirrors team 0, whose
        /// slots step left from 285 to 55, so the first player of each team sits nearest the centre
        /// of the bar.
        /// </summary>
        private static readonly Point Player3FacePos = new Point(895, 30);
        private static readonly Point Player4FacePos = new Point(1010, 30);
        private static readonly Point Player5FacePos = new Point(1125, 30);
        /// <summary>
        /// Top-left corner of the standing or crouching figure drawn by DrawLittleBuddy. Both
        /// sprites share this corner and keep their own texture size.
        /// </summary>
        private static readonly Point PlayerStand = new Point(970, 570);

        /// <summary>
        /// Screen corners where DrawAimHUD draws the playing player's face: left side for team 0,
        /// right side for team 1.
        /// </summary>
        public static readonly Point TEAM_0_PORTRAIT = new Point(100, 100);
        public static readonly Point TEAM_1_PORTRAIT = new Point(1100, 100);

        /// <summary>
        /// Team colours. Each use rebuilds them with the party's TransitionAlpha as alpha, so only
        /// their RGB values matter here.
        /// </summary>
        internal static readonly Color TEAM_0_COLOR = Color.Orange;
        internal static readonly Color TEAM_1_COLOR = Color.CornflowerBlue;

        private static readonly Color FONT_COLOR = Color.WhiteSmoke;
        private static readonly Color FONT_COLOR2 = Color.LawnGreen;
        private static readonly Color TIMER_COLOR = Color.Red;
        private static readonly Color SELECTED_MAGIC_BALL_COLOR = Color.Gold;
        /// <summary>
        /// Team names substituted into the format strings. They are constants in this class and are
        /// not read from ResourcePetanque.
        /// </summary>
        private const string TEAM_0_NAME = "Orange";
        private const string TEAM_1_NAME = "Blue";
        private const float TIMER_SIZE = 2.0f;
        /// <summary>
        /// Seconds the 'player has changed' banner stays up after DrawAimHUD or DrawWatchJackHUD is
        /// told that the current player changed.
        /// </summary>
        private const float CHANGED_PLAYER_MESSAGE_DURATION = 2.0f;
        /// <summary>
        /// Top-middle anchor of the countdown number, which is drawn at TIMER_SIZE, twice the
        /// normal text scale.
        /// </summary>
        private static readonly Vector2 TIMER_POSITION = new Vector2(640, 100);

        /// <summary>
        /// Won-set stars, one on each side of the score area, 32x32 pixels each, drawn by
        /// DrawWonSetStars.
        /// </summary>
        private static readonly Rectangle WON_SET_STAR_TEAM_0_POS = new Rectangle(570, 100, 32, 32);
        private static readonly Rectangle WON_SET_STAR_TEAM_1_POS = new Rectangle(730, 100, 32, 32);

        #region private fields

        /// <summary>
        /// The party being displayed. It is set once in the constructor and read by every draw
        /// method for teams, players, scores and fade alpha.
        /// </summary>
        private readonly EvParty m_party;
        private EvTexture m_ball_texture;
        /// <summary>
        /// Seconds into the current 0.5 s pulse cycle. Both DrawBallsAndPlayers and
        /// DrawMagicBalls(false) add the frame time and wrap it, so a frame that calls both moves
        /// the shared pulse forward twice.
        /// </summary>
        private float m_beat_timer;
        private EvTexture m_stand_texture;
        /// <summary>
        /// Current pulse scale, recomputed from m_beat_timer before each use. Face pulse values lie
        /// in 0.7..1.0 and magic-ball values in 1.0..1.2, depending on which method wrote it last.
        /// </summary>
        private float m_scale = FONT_SIZE;
        private EvScreenManager m_screen_manager;
        private EvTexture m_sit_texture;
        private EvTexture m_wood_score_texture;
        /// <summary>
        /// Timer value at which the last countdown beep played. DrawTimer resets it to 32 while the
        /// timer is above 32 and compares against it to beep once per elapsed second. It starts at
        /// 0, so beeps with a non-negative timer begin only after a call with the timer above 32.
        /// </summary>
        private float m_sound_beep_timer_played_time;
        private EvTexture m_star_won_set_texture;
        /// <summary>
        /// Remaining seconds of the 'player has changed' banner. It is set to 2 and drained by the
        /// frame time only while the banner is drawn, so it counts down only on frames where
        /// DrawAimHUD or DrawWatchJackHUD runs.
        /// </summary>
        private float m_player_has_changed_timer;

        #endregion

        #region public methods

        /// <summary>
        /// Keeps only the party reference. Textures and the screen manager arrive later through
        /// Initialize, so no draw method may run before it.
        /// </summary>
        public EvPartyHud(EvParty a_party)
        {
            m_party = a_party;
        }

        /// <summary>
        /// initialization
        /// </summary>
        /// <param name="a_screen_manager">to get the gui manager</param>
        /// <param name="a_content_manager">the content manager</param>
        public void Initialize(EvScreenManager a_screen_manager, ContentManager a_content_manager)
        {
            // Loads the five textures used by the bar, the stance figure and the won-set stars
            // from the content manager under these asset names.
            m_ball_texture = new EvTexture("2d\\ptite_boule", a_content_manager);
            m_stand_texture = new EvTexture("2d\\standing", a_content_manager);
            m_sit_texture = new EvTexture("2d\\crouching", a_content_manager);
            m_wood_score_texture = new EvTexture("2d\\score_wood", a_content_manager);
            m_star_won_set_texture = new EvTexture("2d\\end_star", a_content_manager);
            m_screen_manager = a_screen_manager;
        }

        /// <summary>
        /// Shown after a team has missed the jack three times. The first line names team
        /// a_team_index in its colour; the second names the other team, which throws the jack next.
        /// For index 0 the lines read orange then blue. An index other than 0 or 1 names team 1 on
        /// both lines.
        /// </summary>
        public void Draw3TimesMissedJackThrowHUD(int a_team_index)
        {
            string s = string.Format(ResourcePetanque.JackThrown3Times, a_team_index == 0 ? TEAM_0_NAME : TEAM_1_NAME);
            // The ternaries pick the team colour's R, G and B channels and replace alpha with the
            // fade value.
            Color color = new Color(a_team_index == 0 ? TEAM_0_COLOR.R : TEAM_1_COLOR.R,
                a_team_index == 0 ? TEAM_0_COLOR.G : TEAM_1_COLOR.G, a_team_index == 0 ? TEAM_0_COLOR.B : TEAM_1_COLOR.B,
                m_party.TransitionAlpha);

            Evolution.FontManager.DrawString(s,
                EvMessagePositionHelper.m_jack_thrown_3_times_message_pos,
                color,
                EvFont.EvFontAlignment.BottomMiddle);

            // The test is on index 1 instead of 0, so the name and colour here are those of the
            // opposing team.
            s = string.Format(ResourcePetanque.NextTeamWillThrowJack, a_team_index == 1 ? TEAM_0_NAME : TEAM_1_NAME);
            color = new Color(a_team_index == 1 ? TEAM_0_COLOR.R : TEAM_1_COLOR.R,
                a_team_index == 1 ? TEAM_0_COLOR.G : TEAM_1_COLOR.G, a_team_index == 1 ? TEAM_0_COLOR.B : TEAM_1_COLOR.B,
                m_party.TransitionAlpha);
            Evolution.FontManager.DrawString(s,
                EvMessagePositionHelper.m_next_team_will_throw_jack_message_pos,
                color,
                EvFont.EvFontAlignment.BottomMiddle);

            //========
            color = new Color(FONT_COLOR2.R, FONT_COLOR2.G, FONT_COLOR2.B, m_party.TransitionAlpha);

            //press A to continue            
            Evolution.FontManager.DrawString(Evolution.GlobalResourcesManager.AButton,
                SPRITE_SIZE,
                ResourcePetanque.Continue,
                EvMessagePositionHelper.m_start_pos,
                color, EvFont.EvFontAlignment.BottomLeft);


            // The party draws the score itself before the shared face bar, ball icons, stars and
            // magic balls.
            m_party.DisplayScore();
            DrawBallsAndPlayers();
        }

        /// <summary>
        /// Draws only the A-button start prompt at full FONT_SIZE. No face bar is drawn in this
        /// state.
        /// </summary>
        public void DrawStartGameHUD()
        {
            Color color;
            color = new Color(FONT_COLOR2.R, FONT_COLOR2.G, FONT_COLOR2.B, m_party.TransitionAlpha);

            //press A to start the game
            Evolution.FontManager.DrawString(Evolution.GlobalResourcesManager.AButton,
                FONT_SIZE,
                ResourcePetanque.StartGame,
                EvMessagePositionHelper.m_start_pos,
                color, EvFont.EvFontAlignment.BottomLeft);
        }

        /// <summary>
        /// Draws only the waiting text, aligned top-middle, with no face bar or score.
        /// </summary>
        public void DrawWaitingForPlayersHUD()
        {
            Color color;
            color = new Color(FONT_COLOR2.R, FONT_COLOR2.G, FONT_COLOR2.B, m_party.TransitionAlpha);

            //waiting for players
            Evolution.FontManager.DrawString(ResourcePetanque.WaitingForPlayers,
                EvMessagePositionHelper.m_wait_for_player_throw_ball_message_pos,
                color,
                EvFont.EvFontAlignment.TopMiddle);
        }

        /// <summary>
        /// draw the little picture that displays the number of balls having been thrown
        /// </summary>
        private void DrawBallsAndPlayers()
        {
            //draw the player faces            
            //throbbing on the current player

            //update the beat timer
            m_beat_timer += (float) Evolution.GameTimer.ElapsedGameTime.TotalSeconds;
            // Hard-coded cycle length of two BEAT_PERIODs. The wrap sets the timer to 0 rather
            // than subtracting, so after a long frame the cycle restarts instead of carrying the
            // overshoot.
            if (m_beat_timer > 0.5f)
            {
                m_beat_timer = 0;
            }

            //start by decreasing the scale, then, increase it
            if (m_beat_timer <= BEAT_PERIOD)
            {
                // First half: t/0.25 runs from 0 to 1, shrinking the scale from 1.0 to 0.7. At t =
                // 0.125 the scale is 0.85.
                m_scale = MathHelper.Lerp(1.0f, START_SCALE_BEAT, m_beat_timer / BEAT_PERIOD);
            }
            else
            {
                // Second half: t/0.25 - 1 runs from 0 to 1 for t in 0.25..0.5, growing the scale
                // from 0.7 back to 1.0. At t = 0.375 the scale is 0.85 again, and at 0.5 it is
                // 1.0.
                m_scale = MathHelper.Lerp(START_SCALE_BEAT, 1.0f, (m_beat_timer / BEAT_PERIOD) - 1.0f);
            }

            //draw the HUD
            Rectangle rect = m_wood_score_texture.TextureRectangle;
            // Wood banner along the top edge, 5 pixels down, keeping the texture's own width and
            // height except on narrower aspect ratios.
            rect.X = 0;
            rect.Y = 5;
            // Below 1.6 (for example 4:3, about 1.33) the banner width is forced to 1295 pixels.
            // At 16:9 (about 1.78) the texture width is kept.
            if (Evolution.AspectRatio < 1.6f)
            {
                rect.Width = 1295;
            }
            // Plain white with the fade alpha, so textures keep their own colours while fading.
            Color white_saturation = new Color(255, 255, 255, m_party.TransitionAlpha);
            m_wood_score_texture.RenderOnScreen(rect, white_saturation, SpriteBlendMode.AlphaBlend, false);

            // Scratch rectangle with the ball texture's size. Only X and Y change for each icon.
            Rectangle balls_display_size = m_ball_texture.TextureRectangle;

            //balls of the player one 
            int i;
            // Slot 0 of each team is null-checked, while slots 1 and 2 are drawn whenever the
            // array is long enough. Entries present in the array must therefore be non-null.
            if (m_party.Teams[0].Players[0] != null)
            {
                //player
                if (m_party.Teams[0].Players[0] == m_party.CurrentPlayer)
                {
                    // The current player, compared by reference, gets the pulsing face through
                    // m_scale. Everyone else gets a static face without a scale.
                    m_party.Teams[0].Players[0].DrawHUDON(Player0FacePos, m_scale, m_party.TransitionAlpha);
                }
                else
                {
                    m_party.Teams[0].Players[0].DrawHUDOFF(Player0FacePos, m_party.TransitionAlpha);
                }
                //balls
                for (i = 0; i < m_party.Teams[0].Players[0].RemainingBalls; i++)
                {
                    // One icon per remaining ball, laid left to right from the face's X. With 3
                    // balls and a 16-pixel-wide icon, the icons land at X 285, 301 and 317.
                    balls_display_size.X = Player0FacePos.X + (i * m_ball_texture.TextureRectangle.Width);
                    // Y is the face top plus face height minus BALL_OFFSET_Y, putting the row
                    // along the lower edge of the face.
                    balls_display_size.Y = Player0FacePos.Y + m_party.Teams[0].Players[0].FaceHeight - BALL_OFFSET_Y;
                    m_ball_texture.RenderOnScreen(balls_display_size, white_saturation, SpriteBlendMode.AlphaBlend);
                }
            }


            // Team 0's second and third players take the slots at X 170 and 55, further left than
            // the first.
            if (m_party.Teams[0].Players.Length > 1)
            {
                if (m_party.Teams[0].Players[1] == m_party.CurrentPlayer)
                {
                    m_party.Teams[0].Players[1].DrawHUDON(Player1FacePos, m_scale, m_party.TransitionAlpha);
                }
                else
                {
                    m_party.Teams[0].Players[1].DrawHUDOFF(Player1FacePos, m_party.TransitionAlpha);
                }

                //balls
                for (i = 0; i < m_party.Teams[0].Players[1].RemainingBalls; i++)
                {
                    balls_display_size.X = Player1FacePos.X + (i * m_ball_texture.TextureRectangle.Width);
                    // All six rows take FaceHeight from team 0's first player. Since every face Y
                    // is 30, the rows line up at a single height.
                    balls_display_size.Y = Player1FacePos.Y + m_party.Teams[0].Players[0].FaceHeight - BALL_OFFSET_Y;
                    m_ball_texture.RenderOnScreen(balls_display_size, white_saturation, SpriteBlendMode.AlphaBlend);
                }
            }

            if (m_party.Teams[0].Players.Length > 2)
            {
                if (m_party.Teams[0].Players[2] == m_party.CurrentPlayer)
                {
                    m_party.Teams[0].Players[2].DrawHUDON(Player2FacePos, m_scale, m_party.TransitionAlpha);
                }
                else
                {
                    m_party.Teams[0].Players[2].DrawHUDOFF(Player2FacePos, m_party.TransitionAlpha);
                }

                //balls
                for (i = 0; i < m_party.Teams[0].Players[2].RemainingBalls; i++)
                {
                    balls_display_size.X = Player2FacePos.X + (i * m_ball_texture.TextureRectangle.Width);
                    balls_display_size.Y = Player2FacePos.Y + m_party.Teams[0].Players[0].FaceHeight - BALL_OFFSET_Y;
                    m_ball_texture.RenderOnScreen(balls_display_size, white_saturation, SpriteBlendMode.AlphaBlend);
                }
            }
            //balls of the player 2
            if (m_party.Teams[1].Players[0] != null)
            {
                // Team 1's slots mirror team 0 on the right side of the bar, at X 895, 1010 and
                // 1125.
                if (m_party.Teams[1].Players[0] == m_party.CurrentPlayer)
                {
                    m_party.Teams[1].Players[0].DrawHUDON(Player3FacePos, m_scale, m_party.TransitionAlpha);
                }
                else
                {
                    m_party.Teams[1].Players[0].DrawHUDOFF(Player3FacePos, m_party.TransitionAlpha);
                }

                //balls
                for (i = 0; i < m_party.Teams[1].Players[0].RemainingBalls; i++)
                {
                    balls_display_size.X = Player3FacePos.X + (i * m_ball_texture.TextureRectangle.Width);
                    balls_display_size.Y = Player3FacePos.Y + m_party.Teams[0].Players[0].FaceHeight - BALL_OFFSET_Y;
                    m_ball_texture.RenderOnScreen(balls_display_size, white_saturation, SpriteBlendMode.AlphaBlend);
                }
            }


            // Second player of team 1, at X 1010.
            if (m_party.Teams[1].Players.Length > 1)
            {
                if (m_party.Teams[1].Players[1] == m_party.CurrentPlayer)
                {
                    m_party.Teams[1].Players[1].DrawHUDON(Player4FacePos, m_scale, m_party.TransitionAlpha);
                }
                else
                {
                    m_party.Teams[1].Players[1].DrawHUDOFF(Player4FacePos, m_party.TransitionAlpha);
                }
                //balls
                for (i = 0; i < m_party.Teams[1].Players[1].RemainingBalls; i++)
                {
                    balls_display_size.X = Player4FacePos.X + (i * m_ball_texture.TextureRectangle.Width);
                    balls_display_size.Y = Player4FacePos.Y + m_party.Teams[0].Players[0].FaceHeight - BALL_OFFSET_Y;
                    m_ball_texture.RenderOnScreen(balls_display_size, white_saturation, SpriteBlendMode.AlphaBlend);
                }
            }

            // Third player of team 1, at X 1125, the rightmost slot.
            if (m_party.Teams[1].Players.Length > 2)
            {
                if (m_party.Teams[1].Players[2] == m_party.CurrentPlayer)
                {
                    m_party.Teams[1].Players[2].DrawHUDON(Player5FacePos, m_scale, m_party.TransitionAlpha);
                }
                else
                {
                    m_party.Teams[1].Players[2].DrawHUDOFF(Player5FacePos, m_party.TransitionAlpha);
                }
                //balls
                for (i = 0; i < m_party.Teams[1].Players[2].RemainingBalls; i++)
                {
                    balls_display_size.X = Player5FacePos.X + (i * m_ball_texture.TextureRectangle.Width);
                    balls_display_size.Y = Player5FacePos.Y + m_party.Teams[0].Players[0].FaceHeight - BALL_OFFSET_Y;
                    m_ball_texture.RenderOnScreen(balls_display_size, white_saturation, SpriteBlendMode.AlphaBlend);
                }
            }

            //won set stars
            DrawWonSetStars();

            // With true, all four magic-ball slots are drawn static, and the shared pulse timer is
            // left untouched.
            DrawMagicBalls(true);
        }

        /// <summary>
        /// Little sitting / standing buddy
        /// </summary>
        private void DrawLittleBuddy()
        {
            // Chooses the crouching sprite when the party's SitPlay is set and the standing sprite
            // otherwise. Both are drawn at PlayerStand at the chosen texture's size.
            Color white_saturation = new Color(255, 255, 255, m_party.TransitionAlpha);
            Rectangle size = new Rectangle();
            if (!m_party.SitPlay)
            {
                //standing
                size.X = PlayerStand.X;
                size.Y = PlayerStand.Y;
                size.Width = m_stand_texture.TextureRectangle.Width;
                size.Height = m_stand_texture.TextureRectangle.Height;
                m_stand_texture.RenderOnScreen(size, white_saturation, SpriteBlendMode.AlphaBlend);
            }
            else
            {
                //sitting
                size.X = PlayerStand.X;
                size.Y = PlayerStand.Y;
                size.Width = m_sit_texture.TextureRectangle.Width;
                size.Height = m_sit_texture.TextureRectangle.Height;
                m_sit_texture.RenderOnScreen(size, white_saturation, SpriteBlendMode.AlphaBlend);
            }
        }

        /// <summary>
        /// Lottery screen: the team line in the current team's colour, then the player line, both
        /// at the 1.2 text scale. A prompt follows only for the local current player. A human who
        /// has not pressed yet gets the A 'stop' hint, a computer player gets the computer-stops
        /// text, and a human who already pressed gets none.
        /// </summary>
        internal void DrawLotteryHUD(int a_current_player_number, bool a_user_pushed_the_button, bool a_human_player,
            bool a_is_current_player)
        {
            Color color;
            // Any CurrentTeam other than 0 takes team 1's colour and name.
            color = new Color(m_party.CurrentTeam == 0 ? TEAM_0_COLOR.R : TEAM_1_COLOR.R,
                m_party.CurrentTeam == 0 ? TEAM_0_COLOR.G : TEAM_1_COLOR.G, m_party.CurrentTeam == 0 ? TEAM_0_COLOR.B : TEAM_1_COLOR.B,
                m_party.TransitionAlpha);

            //team how plays
            string szMessage = string.Format(ResourcePetanque.Team, m_party.CurrentTeam == 0 ? TEAM_0_NAME : TEAM_1_NAME);
            Evolution.FontManager.DrawString(szMessage,
                EvMessagePositionHelper.m_stop_lottery_team_message_pos,
                color,
                EvFont.EvFontAlignment.BottomMiddle, 0, END_SCALE_BEAT_MAGIC);

            //team + player how plays
            color = new Color(FONT_COLOR2.R, FONT_COLOR2.G, FONT_COLOR2.B, m_party.TransitionAlpha);
            // The player number is mapped through ConvertPlayerNumber into the networked-name
            // table. A null entry falls back to the number itself, so an unnamed player 2 prints
            // the format with 2.
            if (Evolution.ScreenManager.PartyGlobal.m_networked_player_name[m_party.ConvertPlayerNumber(a_current_player_number)] ==
                null)
            {
                szMessage = string.Format(ResourcePetanque.PlayerTakeADecision, a_current_player_number);
            }
            else
            {
                szMessage = string.Format(ResourcePetanque.PlayerTakeADecision,
                    Evolution.ScreenManager.PartyGlobal.m_networked_player_name[m_party.ConvertPlayerNumber(a_current_player_number)]);
            }
            Evolution.FontManager.DrawString(szMessage,
                EvMessagePositionHelper.m_stop_lottery_player_message_pos,
                color,
                EvFont.EvFontAlignment.BottomMiddle, 0, END_SCALE_BEAT_MAGIC);

            // Non-current players see only the team and player lines.
            if (a_is_current_player)
            {
                //stop lottery
                if (!a_user_pushed_the_button && a_human_player == true)
                {
                    // The stop prompt uses the A-button icon at FONT_SIZE with the lottery
                    // position, left-aligned.
                    Evolution.FontManager.DrawString(Evolution.GlobalResourcesManager.AButton,
                        FONT_SIZE,
                        ResourcePetanque.StopLottery,
                        EvMessagePositionHelper.m_stop_lottery_button_message_pos,
                        color, EvFont.EvFontAlignment.BottomLeft);
                }

                //computer stops lottery
                if (a_human_player == false)
                {
                    // Written at the same position as the human prompt; the two cases cannot both
                    // hold in one call.
                    Evolution.FontManager.DrawString(ResourcePetanque.ComputerStopsLottery,
                        EvMessagePositionHelper.m_stop_lottery_button_message_pos,
                        color,
                        EvFont.EvFontAlignment.BottomLeft);
                }
            }
        }


        /// <summary>
        /// draw the hud that appears when we wait a player to move
        /// </summary>
        /// <param name="a_current_player_number">the current player selected</param>
        /// <param name="a_has_more_than_one_player">does the current team has more than one player</param>
        /// <param name="a_can_change_view">is the player in a state that allows to change the aim view</param>
        /// <param name="a_is_human">the current player is human + not networked</param>
        public void DrawWaitForPlayerHUD(int a_current_player_number, bool a_has_more_than_one_player,
            bool a_can_change_view, bool a_is_human, bool a_current_team_has_human, bool a_is_current_player)
        {        

            //team how plays            
            Color color =
                new Color(m_party.CurrentTeam == 0 ? TEAM_0_COLOR.R : TEAM_1_COLOR.R,
                    m_party.CurrentTeam == 0 ? TEAM_0_COLOR.G : TEAM_1_COLOR.G, m_party.CurrentTeam == 0 ? TEAM_0_COLOR.B : TEAM_1_COLOR.B,
                    m_party.TransitionAlpha);
            // Team line in the current team's colour, followed by the player line built the same
            // way as in DrawLotteryHUD.
            string szMessage = string.Format(ResourcePetanque.Team, m_party.CurrentTeam == 0 ? TEAM_0_NAME : TEAM_1_NAME);
            Evolution.FontManager.DrawString(szMessage,
                EvMessagePositionHelper.m_wait_for_player_team_message_pos,
                color,
                EvFont.EvFontAlignment.BottomMiddle, 0, END_SCALE_BEAT_MAGIC);

            //player x           
            if (Evolution.ScreenManager.PartyGlobal.m_networked_player_name[m_party.ConvertPlayerNumber(a_current_player_number)] ==
                null)
            {
                szMessage = string.Format(ResourcePetanque.PlayerTakeADecision, a_current_player_number);
            }
            else
            {
                szMessage = string.Format(ResourcePetanque.PlayerTakeADecision,
                    Evolution.ScreenManager.PartyGlobal.m_networked_player_name[m_party.ConvertPlayerNumber(a_current_player_number)]);
            }
            // The player line uses the second font colour rather than the team colour.
            color = new Color(FONT_COLOR2.R, FONT_COLOR2.G, FONT_COLOR2.B, m_party.TransitionAlpha);
            Evolution.FontManager.DrawString(szMessage,
                EvMessagePositionHelper.m_wait_for_player_player_message_pos,
                color,
                EvFont.EvFontAlignment.BottomMiddle, 0, END_SCALE_BEAT_MAGIC);

            // Help prompts appear only when the global screen-help option is on. The throw
            // messages below are drawn regardless of it.
            if (Evolution.ScreenManager.PartyGlobal.m_screen_help)
            {
                //play ball
                if (a_is_human)
                {
                    if (a_is_current_player)
                    {
                        // The A 'play ball' hint needs a human who is also the local current
                        // player.
                        color = new Color(FONT_COLOR.R, FONT_COLOR.G, FONT_COLOR.B, m_party.TransitionAlpha);
                        Evolution.FontManager.DrawString(Evolution.GlobalResourcesManager.AButton,
                            SPRITE_SIZE,
                            ResourcePetanque.PlayBall,
                            EvMessagePositionHelper.m_A_button_messages_pos,
                            color, EvFont.EvFontAlignment.BottomRight);
                    }
                }
            }


            //throw ball
            color = new Color(FONT_COLOR2.R, FONT_COLOR2.G, FONT_COLOR2.B, m_party.TransitionAlpha);
            // Throw messages go only to the local current player.
            if (a_is_current_player)
            {
                // Before the jack is thrown the prompt asks for the jack, and after it for a ball.
                // Human and computer players get separate texts.
                if (m_party.JackHasBeenThrown)
                {
                    //throw ball
                    if (a_is_human)
                    {
                        Evolution.FontManager.DrawString(ResourcePetanque.ThrowBall,
                            EvMessagePositionHelper.m_wait_for_player_throw_ball_message_pos,
                            color,
                            EvFont.EvFontAlignment.BottomMiddle, 0, END_SCALE_BEAT_MAGIC);
                    }
                    else
                    {
                        Evolution.FontManager.DrawString(ResourcePetanque.ThrowBallCPU,
                            EvMessagePositionHelper.m_wait_for_player_throw_ball_message_pos,
                            color,
                            EvFont.EvFontAlignment.BottomMiddle, 0, END_SCALE_BEAT_MAGIC);
                    }
                }
                else
                {
                    //throw jack
                    if (a_is_human)
                    {
                        Evolution.FontManager.DrawString(ResourcePetanque.ThrowJack,
                            EvMessagePositionHelper.m_wait_for_player_throw_ball_message_pos,
                            color,
                            EvFont.EvFontAlignment.BottomMiddle, 0, END_SCALE_BEAT_MAGIC);
                    }
                    else
                    {
                        Evolution.FontManager.DrawString(ResourcePetanque.ThrowJackCPU,
                            EvMessagePositionHelper.m_wait_for_player_throw_ball_message_pos,
                            color,
                            EvFont.EvFontAlignment.BottomMiddle, 0, END_SCALE_BEAT_MAGIC);
                    }
                    // Remaining jack attempts out of three. With JackThrowCount 1 the message
                    // shows 2 left. Nothing is shown before the first attempt.
                    if (m_party.JackThrowCount != 0)
                    {
                        szMessage = string.Format(ResourcePetanque.JackThrowLeft, 3 - m_party.JackThrowCount);
                        Evolution.FontManager.DrawString(szMessage,
                            EvMessagePositionHelper.m_wait_for_player_remaining_jack_message_pos,
                            color,
                            EvFont.EvFontAlignment.BottomMiddle);
                    }
                }
            }


            // The remaining help hints use the first font colour.
            color = new Color(FONT_COLOR.R, FONT_COLOR.G, FONT_COLOR.B, m_party.TransitionAlpha);
            if (Evolution.ScreenManager.PartyGlobal.m_screen_help)
            {
                //gamepad buttons                
                if (a_current_team_has_human)
                {
                    if (a_is_current_player)
                    {
                        // The B 'change player' hint requires a team with a human, the local
                        // current player, more than one player, and the party's agreement that a
                        // change is allowed now.
                        if (a_has_more_than_one_player && m_party.CanChangeCurrentPlayer())
                        {
                            Evolution.FontManager.DrawString(Evolution.GlobalResourcesManager.BButton,
                                SPRITE_SIZE,
                                ResourcePetanque.PressBToChangePlayer,
                                EvMessagePositionHelper.m_B_button_messages_pos,
                                color, EvFont.EvFontAlignment.BottomRight);
                        }
                    }
                }

                if (a_is_human)
                {
                    // The X 'change view' hint needs a human player in a state that allows
                    // switching the aim view. The two trailing arguments differ from the other
                    // prompts.
                    if (a_can_change_view)
                    {
                        Evolution.FontManager.DrawString(Evolution.GlobalResourcesManager.XButton,
                            SPRITE_SIZE,
                            ResourcePetanque.ChangeView,
                            EvMessagePositionHelper.m_X_button_messages_pos,
                            color, EvFont.EvFontAlignment.BottomRight, 1.0f, false);
                    }
                }
            }

            // The face bar is drawn after all the text, and this call also advances the shared
            // pulse.
            DrawBallsAndPlayers();
        }

        /// <summary>
        /// Aiming screen. With screen help on, a human local current player sees throw, stance, aim
        /// and trajectory hints, followed by view, magic-ball and change-player hints as the state
        /// allows. Then come the playing player's portrait, a temporary 'player changed' banner,
        /// the current team's pulsing magic balls and, for the local current player, the stance
        /// figure. Unlike the other in-play screens, it does not draw the face bar.
        /// </summary>
        public void DrawAimHUD(bool a_can_change_view, bool a_more_than_one_player_per_team, bool a_is_human,
            bool a_current_team_has_human, bool a_is_current_player, bool a_changed_current_player)
        {
            Color color;
            color = new Color(FONT_COLOR.R, FONT_COLOR.G, FONT_COLOR.B, m_party.TransitionAlpha);

            if (a_changed_current_player)
            {
                // Arms the banner for two seconds. Passing true on a later frame restarts it at
                // the full duration.
                m_player_has_changed_timer = CHANGED_PLAYER_MESSAGE_DURATION;
            }

            if (Evolution.ScreenManager.PartyGlobal.m_screen_help)
            {
                //press A to throw the ball
                Vector2 msgpos = EvMessagePositionHelper.m_A_button_messages_pos;
                if (a_is_human)
                {
                    if (a_is_current_player)
                    {
                        Evolution.FontManager.DrawString(Evolution.GlobalResourcesManager.AButton,
                            SPRITE_SIZE,
                            ResourcePetanque.PressAToThrow,
                            msgpos,
                            color, EvFont.EvFontAlignment.BottomRight);

                        //press Y to stand or crouch
                        msgpos = EvMessagePositionHelper.m_Y_button_messages_pos;
                        // The Y hint names the opposite of the present stance: Stand while
                        // crouched (SitPlay set), Crouch otherwise.
                        Evolution.FontManager.DrawString(Evolution.GlobalResourcesManager.YButton,
                            SPRITE_SIZE,
                            m_party.SitPlay ? ResourcePetanque.Stand : ResourcePetanque.Crouch,
                            msgpos,
                            color, EvFont.EvFontAlignment.BottomRight);

                        // move the target                                            
                        if (EvGamePadsManager.GetGamePad(Evolution.m_default_player_index).Connected)
                        {
                            // A connected gamepad on the default player index selects stick icons
                            // at 0.35 scale. Otherwise mouse-move and mouse-wheel icons at
                            // SPRITE_SIZE take the same two positions.
                            msgpos = EvMessagePositionHelper.m_L_stick_messages_pos;
                            Evolution.FontManager.DrawString(Evolution.GlobalResourcesManager.LeftThumbstickButton,
                                0.35f,
                                ResourcePetanque.MoveTarget,
                                msgpos,
                                color, EvFont.EvFontAlignment.BottomRight);

                            //change trajectory                            
                            msgpos = EvMessagePositionHelper.m_R_stick_messages_pos;
                            // The right stick or the mouse wheel is labelled as changing the
                            // trajectory height.
                            Evolution.FontManager.DrawString(Evolution.GlobalResourcesManager.RightThumbstickButton,
                                0.35f,
                                ResourcePetanque.TrajectoryHeight,
                                msgpos,
                                color, EvFont.EvFontAlignment.BottomRight);
                        }
                        else
                        {
                            msgpos = EvMessagePositionHelper.m_L_stick_messages_pos;
                            Evolution.FontManager.DrawString(Evolution.GlobalResourcesManager.MouseMove,
                                SPRITE_SIZE,
                                ResourcePetanque.MoveTarget,
                                msgpos,
                                color, EvFont.EvFontAlignment.BottomRight);

                            //change trajectory                            
                            msgpos = EvMessagePositionHelper.m_R_stick_messages_pos;
                            Evolution.FontManager.DrawString(Evolution.GlobalResourcesManager.MouseWheel,
                                SPRITE_SIZE,
                                ResourcePetanque.TrajectoryHeight,
                                msgpos,
                                color, EvFont.EvFontAlignment.BottomRight);
                        }
                    }
                }

                //change aim view                
                if (a_can_change_view)
                {
                    // The X view hint is checked outside the current-player test, so a human who
                    // is not the current player can still see it.
                    if (a_is_human)
                    {
                        msgpos = EvMessagePositionHelper.m_X_button_messages_pos;
                        Evolution.FontManager.DrawString(Evolution.GlobalResourcesManager.XButton,
                            SPRITE_SIZE,
                            ResourcePetanque.ChangeView, msgpos, color, EvFont.EvFontAlignment.BottomRight, 1.0f, false);
                    }
                }


                // Magic-ball hints apply once the jack has been thrown; before that, B changes the
                // player instead. MAGIC_BALL_LAST_ELT acts as the 'no ball' value here and in
                // DrawMagicBalls.
                if (m_party.JackHasBeenThrown)
                {
                    //select next match ball
                    if (m_party.CurrentTeamMagicBall == EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_LAST_ELT)
                    {
                        // No ball is selected: if the team holds a magic ball, B is offered with
                        // format argument 1.
                        if (m_party.CurrentTeamHasGotMagicBall)
                        {
                            if (a_current_team_has_human)
                            {
                                if (a_is_current_player)
                                {
                                    msgpos = EvMessagePositionHelper.m_B_button_messages_pos;
                                    string next = string.Format(ResourcePetanque.SelectNextMagicBall, 1);
                                    Evolution.FontManager.DrawString(Evolution.GlobalResourcesManager.BButton,
                                        SPRITE_SIZE, next, msgpos,
                                        color, EvFont.EvFontAlignment.BottomRight);
                                }
                            }
                        }
                    }
                    else
                    {
                        if (a_current_team_has_human)
                        {
                            if (a_is_current_player)
                            {
                                // P1 has no more magic ball
                                if (m_party.CurrentTeamNextMagicBall != EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_LAST_ELT)
                                {
                                    // A ball is selected. While CurrentTeamNextMagicBall holds a
                                    // ball, B is offered with argument 2. Once it holds the 'no
                                    // ball' value, B offers to unselect instead.
                                    msgpos = EvMessagePositionHelper.m_B_button_messages_pos;
                                    string next = string.Format(ResourcePetanque.SelectNextMagicBall, 2);
                                    Evolution.FontManager.DrawString(Evolution.GlobalResourcesManager.BButton, SPRITE_SIZE, next, msgpos,
                                        color, EvFont.EvFontAlignment.BottomRight);
                                }
                                else
                                {
                                    msgpos = EvMessagePositionHelper.m_B_button_messages_pos;

                                    Evolution.FontManager.DrawString(Evolution.GlobalResourcesManager.BButton, SPRITE_SIZE,
                                        ResourcePetanque.UnSelectMagicBall, msgpos,
                                        color, EvFont.EvFontAlignment.BottomRight);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Before the jack is thrown, the B change-player hint needs a human team with
                    // more than one player, the local current player, and CanChangeCurrentPlayer.
                    if (a_current_team_has_human)
                    {
                        if (a_more_than_one_player_per_team)
                        {
                            //change the current player
                            if (a_is_current_player && m_party.CanChangeCurrentPlayer())
                            {
                                msgpos = EvMessagePositionHelper.m_B_button_messages_pos;
                                Evolution.FontManager.DrawString(Evolution.GlobalResourcesManager.BButton,
                                    SPRITE_SIZE,
                                    ResourcePetanque.PressBToChangePlayer,
                                    msgpos,
                                    color, EvFont.EvFontAlignment.BottomRight);
                            }
                        }
                    }
                }
            }

            //draw the portrait of the player who plays
            if (m_party.CurrentTeam == 0)
            {
                // Portrait of whoever is playing, always drawn static with DrawHUDOFF, on that
                // team's side. Any CurrentTeam other than 0 uses the right-hand portrait.
                m_party.CurrentPlayer.DrawHUDOFF(TEAM_0_PORTRAIT, m_party.TransitionAlpha);
            }
            else
            {
                m_party.CurrentPlayer.DrawHUDOFF(TEAM_1_PORTRAIT, m_party.TransitionAlpha);
            }

            //the current player has changed

            if (m_player_has_changed_timer > 0)
            {
                // The banner repeats the player line and the throw-ball text while the timer runs.
                // This colour test treats team 1 as the special case, so any CurrentTeam other
                // than 1 takes team 0's colour.
                Vector2 msgpos = EvMessagePositionHelper.m_wait_for_player_player_message_pos;
                color =
                    new Color(m_party.CurrentTeam == 1 ? TEAM_1_COLOR.R : TEAM_0_COLOR.R,
                        m_party.CurrentTeam == 1 ? TEAM_1_COLOR.G : TEAM_0_COLOR.G, m_party.CurrentTeam == 1 ? TEAM_1_COLOR.B : TEAM_0_COLOR.B,
                        m_party.TransitionAlpha);

                //player x
                string szMessage;
                // Same name lookup as the other player lines, but using the party's own
                // CurrentPlayerNumber.
                if (Evolution.ScreenManager.PartyGlobal.m_networked_player_name[m_party.ConvertPlayerNumber(m_party.CurrentPlayerNumber)] ==
                    null)
                {
                    szMessage = string.Format(ResourcePetanque.PlayerTakeADecision, m_party.CurrentPlayerNumber);
                }
                else
                {
                    szMessage = string.Format(ResourcePetanque.PlayerTakeADecision,
                        Evolution.ScreenManager.PartyGlobal.m_networked_player_name[m_party.ConvertPlayerNumber(m_party.CurrentPlayerNumber)]);
                }
                Evolution.FontManager.DrawString(szMessage,
                    msgpos,
                    color,
                    EvFont.EvFontAlignment.BottomMiddle, 0, END_SCALE_BEAT_MAGIC);

                //throw ball
                msgpos = EvMessagePositionHelper.m_wait_for_player_throw_ball_message_pos;
                color = new Color(FONT_COLOR2.R, FONT_COLOR2.G, FONT_COLOR2.B, m_party.TransitionAlpha);
                Evolution.FontManager.DrawString(ResourcePetanque.ThrowBall,
                    msgpos,
                    color,
                    EvFont.EvFontAlignment.BottomMiddle, 0, END_SCALE_BEAT_MAGIC);


                // Drained by the frame time: 2.0 s lasts about 120 frames at 60 fps. It may end
                // slightly negative, which the > 0 test treats as off.
                m_player_has_changed_timer -= (float) Evolution.GameTimer.ElapsedGameTime.TotalSeconds;
            }

            // Draws only the current team's magic balls, with the selected one pulsing. This call
            // advances the shared pulse timer.
            DrawMagicBalls(false);

            if (a_is_current_player)
            {
                // The stance figure is drawn only for the local current player.
                DrawLittleBuddy();
            }
        }

        public void DrawThrowHUD()
        {
        }

        /// <summary>
        /// Draws the whole seconds left in red, blinking with the fractional part, and plays a beep
        /// for each second during the last 32 seconds.
        /// </summary>
        internal void DrawTimer(float a_party_timer)
        {
            int integer = (int) a_party_timer;
            // Maps the fractional part to 0..255: 5.3 gives 76 and 5.7 gives 178.
            byte decimals = (byte) (((a_party_timer - integer)*255));
            //make it throb
            if (decimals > 127)
            {
                // The upper half of each second is fully opaque and the lower half is doubled: 178
                // becomes 255 while 76 becomes 152. As the timer counts down, the number stays
                // solid for half a second and then fades out.
                decimals = 255;
            }
            else
            {
                decimals = (byte) (decimals*2);
            }
            //modulate the alpha by the party transition
            decimals = (byte) (decimals*(m_party.TransitionAlpha/255f));

            Color color;
            // The blink alpha has already been scaled by the fade: 152 at a transition alpha of
            // 128 becomes about 76.
            color = new Color(TIMER_COLOR.R, TIMER_COLOR.G, TIMER_COLOR.B, decimals);

            if (integer < 0)
            {
                // Negative timer values are displayed as 0.
                integer = 0;
            }

            // Play sounds one second before the end of the lottery
            if (a_party_timer <= 32f)
            {                
                // Beeps once the timer has dropped a full second since the last beep and stores
                // the new value. Starting from the reset value of 32, beeps fall near 31, 30 and
                // so on, each measured from the previous beep's time rather than from whole
                // seconds.
                if (m_sound_beep_timer_played_time - a_party_timer >= 1.0f)
                {
                    m_sound_beep_timer_played_time = a_party_timer;
                    // Under one second the 'over' cue plays instead of the beep.
                    if (a_party_timer >= 1.0f)
                    {
                        // When SoundManager is null, the countdown stays silent but is still
                        // drawn.
                        if (Evolution.SoundManager != null)
                        {
                            Evolution.SoundManager.Play2DCue("loteryBeep");
                        }
                    }
                    else
                    {
                        if (Evolution.SoundManager != null)
                        {
                            Evolution.SoundManager.Play2DCue("loteryOver");

                        }
                    }
                }
            }
            else
            {
                //reinit the sound
                m_sound_beep_timer_played_time = 32f;
            }


            //the alpha throbs with the decimals
            Evolution.FontManager.DrawString(integer.ToString(), TIMER_POSITION, color, EvFont.EvFontAlignment.TopMiddle, 0,
                TIMER_SIZE);
        }

        /// <summary>
        /// With a_draw_all, draws the static layout: each team's first and second magic ball at
        /// fixed slots, skipping any slot that holds MAGIC_BALL_LAST_ELT. Otherwise, draws only the
        /// current team's balls at the aiming slots, with the ball matching CurrentMagicBallIndex
        /// tinted gold, brightened and pulsed.
        /// </summary>
        internal void DrawMagicBalls(bool a_draw_all)
        {
            Color white_saturation;
            if (a_draw_all)
            {
                white_saturation = new Color(255, 255, 255, m_party.TransitionAlpha);
                //team 0
                if (m_party.Teams[0].MagicBall != EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_LAST_ELT)
                {
                    // Static slots use the party's fixed rectangles, with no blending mode and
                    // true as the last argument.
                    Rectangle size = EvParty.TEAM_0_MAGIC_BALL_0;
                    m_party.MagicBallLotery.GetTexture(m_party.Teams[0].MagicBall)
                        .RenderOnScreen(size, white_saturation, SpriteBlendMode.None, true);
                }

                if (m_party.Teams[0].SecondMagicBall != EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_LAST_ELT)
                {
                    Rectangle size = EvParty.TEAM_0_MAGIC_BALL_1;
                    m_party.MagicBallLotery.GetTexture(m_party.Teams[0].SecondMagicBall)
                        .RenderOnScreen(size, white_saturation, SpriteBlendMode.None, true);
                }
                //team 1

                if (m_party.Teams[1].MagicBall != EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_LAST_ELT)
                {
                    Rectangle size = EvParty.TEAM_1_MAGIC_BALL_0;
                    m_party.MagicBallLotery.GetTexture(m_party.Teams[1].MagicBall)
                        .RenderOnScreen(size, white_saturation, SpriteBlendMode.None, true);
                }

                if (m_party.Teams[1].SecondMagicBall != EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_LAST_ELT)
                {
                    Rectangle size = EvParty.TEAM_1_MAGIC_BALL_1;
                    m_party.MagicBallLotery.GetTexture(m_party.Teams[1].SecondMagicBall)
                        .RenderOnScreen(size, white_saturation, SpriteBlendMode.None, true);
                }
            }
            else
            {
                // The aiming branch advances the same m_beat_timer and m_scale that the face bar
                // uses.
                white_saturation = new Color(255, 255, 255, m_party.TransitionAlpha);
                //update the beat timer
                m_beat_timer += (float) Evolution.GameTimer.ElapsedGameTime.TotalSeconds;
                // Same hard-coded 0.5 s wrap as in DrawBallsAndPlayers.
                if (m_beat_timer > 0.5f)
                {
                    m_beat_timer = 0;
                }

                //start by decreasing the scale, then, increase it
                if (m_beat_timer <= BEAT_PERIOD_MAGIC)
                {
                    // Inverted pulse: at t = 0 the scale is 1.2, shrinking to 1.0 at 0.25 s. At t
                    // = 0.1 it is 1.12.
                    m_scale = MathHelper.Lerp(END_SCALE_BEAT_MAGIC, 1.0f, m_beat_timer/BEAT_PERIOD_MAGIC);
                }
                else
                {
                    // Grows back from 1.0 to 1.2 over the second quarter-second.
                    m_scale = MathHelper.Lerp(1.0f, END_SCALE_BEAT_MAGIC, (m_beat_timer/BEAT_PERIOD_MAGIC) - 1.0f);
                }

                // Any CurrentTeam other than 0 shows team 1's balls.
                if (m_party.CurrentTeam == 0)
                {
                    //team 0
                    if (m_party.Teams[0].MagicBall != EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_LAST_ELT)
                    {
                        // Aiming rectangles are separate from the static ones used when a_draw_all
                        // is true.
                        Rectangle size = EvParty.TEAM_0_MAGIC_BALL_AIM_0;
                        if (m_party.Teams[0].CurrentMagicBallIndex == 0)
                        {
                            // Gold tint with the fade alpha for the selected ball.
                            white_saturation = new Color(SELECTED_MAGIC_BALL_COLOR.R, SELECTED_MAGIC_BALL_COLOR.G, SELECTED_MAGIC_BALL_COLOR.B,
                                m_party.TransitionAlpha);
                            //increase saturation and alpha for the selected ball
                            float saturation = 1.0f + (END_SCALE_BEAT_MAGIC - m_scale);
                            // The brightness factor 1 + (1.2 - scale) ranges from 1.0 to 1.2 and
                            // is largest when the ball is smallest; scale 1.1 gives 1.1. Every
                            // channel, alpha included, is multiplied by it through a 0..1 Vector4.
                            white_saturation =
                                new Color(
                                    new Vector4((white_saturation.R*saturation)/255, (white_saturation.G*saturation)/255,
                                        (white_saturation.B*saturation)/255, (white_saturation.A*saturation)/255));
                            //center the scaled ball
                            float w = size.Width*m_scale;
                            float h = size.Height*m_scale;
                            // Scales around the centre. A 64-pixel slot at scale 1.2 becomes 76
                            // wide and moves 6 pixels left, since (64 - 76.8) / 2 = -6.4 truncates
                            // to -6.
                            size.X = size.X + (int) ((size.Width - w)/2);
                            size.Y = size.Y + (int) ((size.Height - h)/2);
                            size.Width = (int) w;
                            size.Height = (int) h;
                        }
                        else
                        {
                            // Unselected balls are drawn untinted at the slot size.
                            white_saturation = new Color(255, 255, 255, m_party.TransitionAlpha);
                        }
                        m_party.MagicBallLotery.GetTexture(m_party.Teams[0].MagicBall)
                            .RenderOnScreen(size, white_saturation, SpriteBlendMode.None, true);
                    }

                    if (m_party.Teams[0].SecondMagicBall != EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_LAST_ELT)
                    {
                        Rectangle size = EvParty.TEAM_0_MAGIC_BALL_AIM_1;
                        // Same treatment for the second slot, selected when CurrentMagicBallIndex
                        // is 1.
                        if (m_party.Teams[0].CurrentMagicBallIndex == 1)
                        {
                            white_saturation = new Color(SELECTED_MAGIC_BALL_COLOR.R, SELECTED_MAGIC_BALL_COLOR.G, SELECTED_MAGIC_BALL_COLOR.B,
                                m_party.TransitionAlpha);
                            //increase saturation and alpha for the selected ball
                            float saturation = 1.0f + (END_SCALE_BEAT_MAGIC - m_scale);
                            white_saturation =
                                new Color(
                                    new Vector4((white_saturation.R*saturation)/255, (white_saturation.G*saturation)/255,
                                        (white_saturation.B*saturation)/255, (white_saturation.A*saturation)/255));
                            //center the scaled ball
                            float w = size.Width*m_scale;
                            float h = size.Height*m_scale;
                            size.X = size.X + (int) ((size.Width - w)/2);
                            size.Y = size.Y + (int) ((size.Height - h)/2);
                            size.Width = (int) w;
                            size.Height = (int) h;
                        }
                        else
                        {
                            white_saturation = new Color(255, 255, 255, m_party.TransitionAlpha);
                        }
                        m_party.MagicBallLotery.GetTexture(m_party.Teams[0].SecondMagicBall)
                            .RenderOnScreen(size, white_saturation, SpriteBlendMode.None, true);
                    }
                }
                else
                {
                    //team 1

                    if (m_party.Teams[1].MagicBall != EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_LAST_ELT)
                    {
                        // Team 1 repeats the logic with its own aiming rectangles.
                        Rectangle size = EvParty.TEAM_1_MAGIC_BALL_AIM_0;
                        if (m_party.Teams[1].CurrentMagicBallIndex == 0)
                        {
                            white_saturation = new Color(SELECTED_MAGIC_BALL_COLOR.R, SELECTED_MAGIC_BALL_COLOR.G, SELECTED_MAGIC_BALL_COLOR.B,
                                m_party.TransitionAlpha);
                            //increase saturation and alpha for the selected ball
                            float saturation = 1.0f + (END_SCALE_BEAT_MAGIC - m_scale);
                            white_saturation =
                                new Color(
                                    new Vector4((white_saturation.R*saturation)/255, (white_saturation.G*saturation)/255,
                                        (white_saturation.B*saturation)/255, (white_saturation.A*saturation)/255));
                            //center the scaled ball
                            float w = size.Width*m_scale;
                            float h = size.Height*m_scale;
                            size.X = size.X + (int) ((size.Width - w)/2);
                            size.Y = size.Y + (int) ((size.Height - h)/2);
                            size.Width = (int) w;
                            size.Height = (int) h;
                        }
                        else
                        {
                            white_saturation = new Color(255, 255, 255, m_party.TransitionAlpha);
                        }
                        m_party.MagicBallLotery.GetTexture(m_party.Teams[1].MagicBall)
                            .RenderOnScreen(size, white_saturation, SpriteBlendMode.None, true);
                    }

                    if (m_party.Teams[1].SecondMagicBall != EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_LAST_ELT)
                    {
                        Rectangle size = EvParty.TEAM_1_MAGIC_BALL_AIM_1;
                        if (m_party.Teams[1].CurrentMagicBallIndex == 1)
                        {
                            white_saturation = new Color(SELECTED_MAGIC_BALL_COLOR.R, SELECTED_MAGIC_BALL_COLOR.G, SELECTED_MAGIC_BALL_COLOR.B,
                                m_party.TransitionAlpha);
                            //increase saturation and alpha for the selected ball
                            float saturation = 1.0f + (END_SCALE_BEAT_MAGIC - m_scale);
                            white_saturation =
                                new Color(
                                    new Vector4((white_saturation.R*saturation)/255, (white_saturation.G*saturation)/255,
                                        (white_saturation.B*saturation)/255, (white_saturation.A*saturation)/255));
                            //center the scaled ball
                            float w = size.Width*m_scale;
                            float h = size.Height*m_scale;
                            size.X = size.X + (int) ((size.Width - w)/2);
                            size.Y = size.Y + (int) ((size.Height - h)/2);
                            size.Width = (int) w;
                            size.Height = (int) h;
                        }
                        else
                        {
                            white_saturation = new Color(255, 255, 255, m_party.TransitionAlpha);
                        }

                        m_party.MagicBallLotery.GetTexture(m_party.Teams[1].SecondMagicBall)
                            .RenderOnScreen(size, white_saturation, SpriteBlendMode.None, true);
                    }
                }
            }
        }


        /// <summary>
        /// draw a hud with infos while the game is getting the ball 
        /// </summary>
        public void DrawReactHUD()
        {
            // Draws only the Y 'skip animation' hint, and only when screen help is on.
            if (Evolution.ScreenManager.PartyGlobal.m_screen_help)
            {
                Color color = new Color(FONT_COLOR.R, FONT_COLOR.G, FONT_COLOR.B, m_party.TransitionAlpha);
                Evolution.FontManager.DrawString(Evolution.GlobalResourcesManager.YButton,
                    SPRITE_SIZE,
                    ResourcePetanque.SkipAnimation,
                    EvMessagePositionHelper.m_Y_button_messages_pos,
                    color, EvFont.EvFontAlignment.BottomRight);
            }
        }


        /// <summary>
        /// draw a hud with infos while the player has clicked on the jack
        /// </summary>        
        public void DrawWatchJackHUD(bool a_more_than_one_player_per_team, bool a_changed_current_player,
            bool a_is_current_player)
        {

            if (a_changed_current_player)
            {
                // Arms the two-second 'player changed' banner, as in DrawAimHUD.
                m_player_has_changed_timer = CHANGED_PLAYER_MESSAGE_DURATION;
            }

            Vector2 msgpos = EvMessagePositionHelper.m_X_button_messages_pos;

            Color color = new Color(FONT_COLOR.R, FONT_COLOR.G, FONT_COLOR.B, m_party.TransitionAlpha);
            // The X hint uses the PlayBall text here. The B hint checks more than one player per
            // team, the local current player and CanChangeCurrentPlayer, but not the human-team
            // test used in DrawAimHUD.
            if (Evolution.ScreenManager.PartyGlobal.m_screen_help)
            {
                //press X to throw jack
                Evolution.FontManager.DrawString(Evolution.GlobalResourcesManager.XButton,
                    SPRITE_SIZE,
                    ResourcePetanque.PlayBall,
                    msgpos,
                    color, EvFont.EvFontAlignment.BottomRight, 1.0f, false);

                if (a_more_than_one_player_per_team)
                {
                    //change the current player
                    if (a_is_current_player && m_party.CanChangeCurrentPlayer())
                    {
                        msgpos = EvMessagePositionHelper.m_B_button_messages_pos;
                        Evolution.FontManager.DrawString(Evolution.GlobalResourcesManager.BButton,
                            SPRITE_SIZE,
                            ResourcePetanque.PressBToChangePlayer,
                            msgpos,
                            color, EvFont.EvFontAlignment.BottomRight);
                    }
                }
            }

            //the current player has changed
            if (m_player_has_changed_timer > 0)
            {
                msgpos = EvMessagePositionHelper.m_wait_for_player_player_message_pos;
                // A separate message_color keeps color free for the help prompts drawn after this
                // block.
                Color message_color =
                    new Color(m_party.CurrentTeam == 1 ? TEAM_1_COLOR.R : TEAM_0_COLOR.R,
                        m_party.CurrentTeam == 1 ? TEAM_1_COLOR.G : TEAM_0_COLOR.G, m_party.CurrentTeam == 1 ? TEAM_1_COLOR.B : TEAM_0_COLOR.B,
                        m_party.TransitionAlpha);

                //player x                
                string szMessage;
                if (Evolution.ScreenManager.PartyGlobal.m_networked_player_name[m_party.ConvertPlayerNumber(m_party.CurrentPlayerNumber)] ==
                    null)
                {
                    szMessage = string.Format(ResourcePetanque.PlayerTakeADecision, m_party.CurrentPlayerNumber);
                }
                else
                {
                    szMessage = string.Format(ResourcePetanque.PlayerTakeADecision,
                        Evolution.ScreenManager.PartyGlobal.m_networked_player_name[m_party.ConvertPlayerNumber(m_party.CurrentPlayerNumber)]);
                }
                Evolution.FontManager.DrawString(szMessage,
                    msgpos,
                    message_color,
                    EvFont.EvFontAlignment.BottomMiddle, 0, END_SCALE_BEAT_MAGIC);

                //throw ball
                msgpos = EvMessagePositionHelper.m_wait_for_player_throw_ball_message_pos;
                message_color = new Color(FONT_COLOR2.R, FONT_COLOR2.G, FONT_COLOR2.B, m_party.TransitionAlpha);
                Evolution.FontManager.DrawString(ResourcePetanque.ThrowBall,
                    msgpos,
                    message_color,
                    EvFont.EvFontAlignment.BottomMiddle, 0, END_SCALE_BEAT_MAGIC);


                // Drains the banner timer by the frame time, so it runs out here just as in
                // DrawAimHUD.
                m_player_has_changed_timer -= (float) Evolution.GameTimer.ElapsedGameTime.TotalSeconds;
            }


            if (Evolution.ScreenManager.PartyGlobal.m_screen_help)
            {
                //rotate around jack       
                msgpos = EvMessagePositionHelper.m_L_stick_messages_pos;
                // Rotation hint: stick icon at 0.35 with a connected gamepad, mouse-move icon
                // otherwise.
                if (EvGamePadsManager.GetGamePad(Evolution.m_default_player_index).Connected)
                {
                    Evolution.FontManager.DrawString(Evolution.GlobalResourcesManager.LeftThumbstickButton,
                        0.35f,
                        ResourcePetanque.RotateAroundJack,
                        msgpos,
                        color, EvFont.EvFontAlignment.BottomRight);
                }
                else
                {
                    Evolution.FontManager.DrawString(Evolution.GlobalResourcesManager.MouseMove,
                        SPRITE_SIZE,
                        ResourcePetanque.RotateAroundJack,
                        msgpos,
                        color, EvFont.EvFontAlignment.BottomRight);
                }

                //zoom in out                     
                msgpos = EvMessagePositionHelper.m_R_stick_messages_pos;
                // Zoom hint follows the same gamepad-or-mouse choice.
                if (EvGamePadsManager.GetGamePad(Evolution.m_default_player_index).Connected)
                {
                    Evolution.FontManager.DrawString(Evolution.GlobalResourcesManager.RightThumbstickButton,
                        0.35f,
                        ResourcePetanque.ZoomInOut,
                        msgpos,
                        color, EvFont.EvFontAlignment.BottomRight);
                }
                else
                {
                    Evolution.FontManager.DrawString(Evolution.GlobalResourcesManager.MouseWheel,
                        SPRITE_SIZE,
                        ResourcePetanque.ZoomInOut,
                        msgpos,
                        color, EvFont.EvFontAlignment.BottomRight);
                }
            }

            // Ends with the face bar, which also advances the shared pulse.
            DrawBallsAndPlayers();
        }

        /// <summary>
        /// used to draw the HUD with the number of won sets
        /// </summary>
        internal void DrawWonSetHUD(int team_0_won_set, int team_1_won_set)
        {
            // Draws 'sets' followed by each team's count as four pieces in different colours,
            // centred as a whole. The full string is measured once and the start moves left by
            // half its width, then each piece advances X by its own measured width.
            Color white_saturation = new Color(FONT_COLOR2.R, FONT_COLOR2.G, FONT_COLOR2.B, m_party.TransitionAlpha);
            //sets: team 0 x / team 1 x
            string name0 = string.Format(ResourcePetanque.SetCount_1, TEAM_0_NAME, team_0_won_set);
            string name1 = string.Format(ResourcePetanque.SetCount_1, TEAM_1_NAME, team_1_won_set);
            // Used only for measuring. The pieces are drawn separately so that each team name can
            // carry its own colour.
            string s = ResourcePetanque.SetCount_0 + name0 + " / " + name1;

            //center                        
            Vector2 size = Evolution.FontManager.MeasureString(s);
            Vector2 msgpos = EvMessagePositionHelper.m_set_score_message_pos;
            // Example: a 300-pixel string around X 640 starts at X 490.
            msgpos.X -= size.X/2;
            //sets
            Evolution.FontManager.DrawString(ResourcePetanque.SetCount_0,
                msgpos,
                white_saturation,
                EvFont.EvFontAlignment.BottomLeft);
            // Advancing by each measured width keeps the pieces joined, because they are measured
            // with the same font that draws them.
            msgpos.X += Evolution.FontManager.MeasureString(ResourcePetanque.SetCount_0).X;
            //team 0 x
            Color team_name0 = new Color(TEAM_0_COLOR.R, TEAM_0_COLOR.G, TEAM_0_COLOR.B, m_party.TransitionAlpha);
            Evolution.FontManager.DrawString(name0,
                msgpos,
                team_name0,
                EvFont.EvFontAlignment.BottomLeft);
            msgpos.X += Evolution.FontManager.MeasureString(name0).X;
            //separator
            Evolution.FontManager.DrawString(" / ",
                msgpos,
                white_saturation,
                EvFont.EvFontAlignment.BottomLeft);
            msgpos.X += Evolution.FontManager.MeasureString(" / ").X;
            //team 1 x
            Color team_name1 = new Color(TEAM_1_COLOR.R, TEAM_1_COLOR.G, TEAM_1_COLOR.B, m_party.TransitionAlpha);
            Evolution.FontManager.DrawString(name1,
                msgpos,
                team_name1,
                EvFont.EvFontAlignment.BottomLeft);
            msgpos.X += Evolution.FontManager.MeasureString(name1).X;
        }

        private void DrawWonSetStars()
        {
            Color white_saturation = new Color(255, 255, 255, m_party.TransitionAlpha);
            // A star appears for each team that TeamHasWonASet reports true for.
            if (m_party.TeamHasWonASet(0))
            {
                m_star_won_set_texture.RenderOnScreen(WON_SET_STAR_TEAM_0_POS, white_saturation, SpriteBlendMode.AlphaBlend);
            }
            if (m_party.TeamHasWonASet(1))
            {
                m_star_won_set_texture.RenderOnScreen(WON_SET_STAR_TEAM_1_POS, white_saturation, SpriteBlendMode.AlphaBlend);
            }
        }

        /// <summary>
        /// Display the score when it is the end of the mene
        /// </summary>
        /// <param name="a_mene_score">The current game score</param> 
        public void DrawEndOfMeneHUD(int[] a_mene_score, bool a_is_server)
        {
            // The round winner is chosen by strict comparison, so equal positive scores name team
            // 1. When neither score is positive, the draw message is shown instead.
            Color color;
            //team won the round.
            if (a_mene_score[0] > 0 || a_mene_score[1] > 0)
            {
                color = new Color(a_mene_score[0] > a_mene_score[1] ? TEAM_0_COLOR.R : TEAM_1_COLOR.R,
                    a_mene_score[0] > a_mene_score[1] ? TEAM_0_COLOR.G : TEAM_1_COLOR.G, a_mene_score[0] > a_mene_score[1] ? TEAM_0_COLOR.B : TEAM_1_COLOR.B,
                    m_party.TransitionAlpha);
                string szMessage = string.Format(ResourcePetanque.TeamWon,
                    a_mene_score[0] > a_mene_score[1] ? TEAM_0_NAME : TEAM_1_NAME);
                Evolution.FontManager.DrawString(szMessage,
                    EvMessagePositionHelper.m_team_won_the_mene_message_pos,
                    color,
                    EvFont.EvFontAlignment.BottomMiddle);
            }
            else
            {
                //draw                            
                color = new Color(FONT_COLOR2.R, FONT_COLOR2.G, FONT_COLOR2.B, m_party.TransitionAlpha);

                Evolution.FontManager.DrawString(ResourcePetanque.DrawScore,
                    EvMessagePositionHelper.m_team_won_the_mene_message_pos,
                    color,
                    EvFont.EvFontAlignment.BottomMiddle);
            }

            // The server gets the A-to-continue prompt. Any other machine sees the waiting text,
            // aligned top-middle.
            if (a_is_server)
            {
                //Press A to display scores            
                color = new Color(FONT_COLOR2.R, FONT_COLOR2.G, FONT_COLOR2.B, m_party.TransitionAlpha);
                Evolution.FontManager.DrawString(Evolution.GlobalResourcesManager.AButton,
                    FONT_SIZE,
                    ResourcePetanque.Continue,
                    EvMessagePositionHelper.m_start_pos,
                    color, EvFont.EvFontAlignment.BottomLeft);
            }
            else
            {
                color = new Color(FONT_COLOR2.R, FONT_COLOR2.G, FONT_COLOR2.B, m_party.TransitionAlpha);

                //waiting for players
                Evolution.FontManager.DrawString(ResourcePetanque.WaitingForPlayers,
                    EvMessagePositionHelper.m_wait_for_player_throw_ball_message_pos,
                    color,
                    EvFont.EvFontAlignment.TopMiddle);
            }

            // Score and face bar follow the messages, as in the other result screens.
            m_party.DisplayScore();
            DrawBallsAndPlayers();
        }

        /// <summary>
        /// we displays the state of the game
        /// </summary>
        /// <param name="a_mene_score">the score of the game</param>
        public void DrawEndOfSetHUD(int[] a_mene_score)
        {
            // The set winner is chosen by the same strict comparison. The message format also
            // receives both scores, for example 13 and 7.
            Color color;
            color = new Color(a_mene_score[0] > a_mene_score[1] ? TEAM_0_COLOR.R : TEAM_1_COLOR.R,
                a_mene_score[0] > a_mene_score[1] ? TEAM_0_COLOR.G : TEAM_1_COLOR.G, a_mene_score[0] > a_mene_score[1] ? TEAM_0_COLOR.B : TEAM_1_COLOR.B,
                m_party.TransitionAlpha);
            //team who won the set
            string szMessage = string.Format(ResourcePetanque.TeamWonSet, a_mene_score[0] > a_mene_score[1] ? TEAM_0_NAME : TEAM_1_NAME,
                a_mene_score[0], a_mene_score[1]);
            Evolution.FontManager.DrawString(szMessage,
                EvMessagePositionHelper.m_team_won_the_set_message_pos,
                color,
                EvFont.EvFontAlignment.BottomMiddle, 0, 1.0f);
        }

        /// <summary>
        /// display the state of the game where we just want to see the score
        /// </summary>
        public void DrawDisplayScoreStateHUD(int[] a_mene_score, bool a_jack_is_out, int[] a_team_balls, bool a_is_server)
        {
            Color color;

            // While the jack is still in play, unequal scores name the higher team and its score,
            // so {0, 3} prints team 1 with 3. Equal scores show the draw text at the jack-out
            // score position.
            if (!a_jack_is_out)
            {
              
                //display "team won"
                if (a_mene_score[0] != a_mene_score[1])
                {
                    string szMessage = string.Format(ResourcePetanque.TeamScoresThisRound,
                        a_mene_score[0] > a_mene_score[1] ? TEAM_0_NAME : TEAM_1_NAME, a_mene_score[0] > a_mene_score[1] ? a_mene_score[0] : a_mene_score[1]);
                    color = new Color(a_mene_score[0] > a_mene_score[1] ? TEAM_0_COLOR.R : TEAM_1_COLOR.R,
                        a_mene_score[0] > a_mene_score[1] ? TEAM_0_COLOR.G : TEAM_1_COLOR.G,
                        a_mene_score[0] > a_mene_score[1] ? TEAM_0_COLOR.B : TEAM_1_COLOR.B, m_party.TransitionAlpha);
                    Evolution.FontManager.DrawString(szMessage,
                        EvMessagePositionHelper.m_team_score_this_mene_message_pos,
                        color,
                        EvFont.EvFontAlignment.BottomMiddle);
                }
                else
                {
                    color = new Color(FONT_COLOR2.R, FONT_COLOR2.G, FONT_COLOR2.B, m_party.TransitionAlpha);
                    Evolution.FontManager.DrawString(ResourcePetanque.DrawScore,
                        EvMessagePositionHelper.m_jack_out_score_message,
                        color,
                        EvFont.EvFontAlignment.BottomMiddle);
                }
               
            }
            else
            {
                // Jack out: a notice, each team's remaining ball count in its own colour, then a
                // result derived from those counts.
                color = new Color(FONT_COLOR2.R, FONT_COLOR2.G, FONT_COLOR2.B, m_party.TransitionAlpha);
                Evolution.FontManager.DrawString(ResourcePetanque.JackOut,
                    EvMessagePositionHelper.m_jack_out_end_of_men_message,
                    color,
                    EvFont.EvFontAlignment.BottomMiddle);

                Color team_0_color =
                    new Color(TEAM_0_COLOR.R,
                        TEAM_0_COLOR.G,
                        TEAM_0_COLOR.B,
                        m_party.TransitionAlpha);
                string s = string.Format(ResourcePetanque.TeamRemainingBalls, TEAM_0_NAME, a_team_balls[0]);

                Evolution.FontManager.DrawString(s,
                    EvMessagePositionHelper.m_jack_out_team_0_message,
                    team_0_color,
                    EvFont.EvFontAlignment.BottomMiddle);

                Color team_1_color =
                    new Color(TEAM_1_COLOR.R,
                        TEAM_1_COLOR.G,
                        TEAM_1_COLOR.B,
                        m_party.TransitionAlpha);
                s = string.Format(ResourcePetanque.TeamRemainingBalls, TEAM_1_NAME, a_team_balls[1]);
                Evolution.FontManager.DrawString(s,
                   EvMessagePositionHelper.m_jack_out_team_1_message,
                   team_1_color,
                   EvFont.EvFontAlignment.BottomMiddle);

                //display "team won"
                if (a_team_balls[0] > 0 || a_team_balls[1] > 0)
                {
                    // A team scores only when exactly one team still has balls, chosen by the mene
                    // score comparison. If both teams or neither team still has balls, the draw
                    // text is shown.
                    if (a_team_balls[0] == 0 || a_team_balls[1] == 0)
                    {
                        string szMessage = string.Format(ResourcePetanque.TeamScoresThisRound,
                            a_mene_score[0] > a_mene_score[1] ? TEAM_0_NAME : TEAM_1_NAME, a_mene_score[0] > a_mene_score[1] ? a_mene_score[0] : a_mene_score[1]);                                          
                        Evolution.FontManager.DrawString(szMessage,
                            EvMessagePositionHelper.m_jack_out_score_message,
                            a_mene_score[0] > a_mene_score[1] ? team_0_color : team_1_color,
                            EvFont.EvFontAlignment.BottomMiddle);
                    }
                    else
                    {
                        Evolution.FontManager.DrawString(ResourcePetanque.DrawScore,
                           EvMessagePositionHelper.m_jack_out_score_message,
                           color,
                           EvFont.EvFontAlignment.BottomMiddle);
                    }
                }
                else
                {
                    Evolution.FontManager.DrawString(ResourcePetanque.DrawScore,
                           EvMessagePositionHelper.m_jack_out_score_message,
                           color,
                           EvFont.EvFontAlignment.BottomMiddle);
                }
            }

            // Same server/client split as in DrawEndOfMeneHUD: A to continue on the server,
            // waiting text elsewhere.
            if (a_is_server)
            {
                //Press A to display scores
                color = new Color(FONT_COLOR2.R, FONT_COLOR2.G, FONT_COLOR2.B, m_party.TransitionAlpha);
                Evolution.FontManager.DrawString(Evolution.GlobalResourcesManager.AButton,
                    FONT_SIZE,
                    ResourcePetanque.Continue,
                    EvMessagePositionHelper.m_start_pos,
                    color, EvFont.EvFontAlignment.BottomLeft);
            }
            else
            {
                color = new Color(FONT_COLOR2.R, FONT_COLOR2.G, FONT_COLOR2.B, m_party.TransitionAlpha);

                //waiting for players
                Evolution.FontManager.DrawString(ResourcePetanque.WaitingForPlayers,
                    EvMessagePositionHelper.m_wait_for_player_throw_ball_message_pos,
                    color,
                    EvFont.EvFontAlignment.TopMiddle);
            }

            // Score and face bar are drawn after the result messages.
            m_party.DisplayScore();
            DrawBallsAndPlayers();
        }

        /// <summary>
        /// display who won the game
        /// </summary>
        /// <param name="a_mene_score">the final score</param>
        public void DrawEndOfGameHUD(int[] a_mene_score)
        {
            // The game winner is chosen by strict comparison and drawn at the 1.2 text scale,
            // followed by the end-game line and the A prompt. No score or face bar is drawn here.
            Color color;

            color = new Color(a_mene_score[0] > a_mene_score[1] ? TEAM_0_COLOR.R : TEAM_1_COLOR.R,
                a_mene_score[0] > a_mene_score[1] ? TEAM_0_COLOR.G : TEAM_1_COLOR.G,
                a_mene_score[0] > a_mene_score[1] ? TEAM_0_COLOR.B : TEAM_1_COLOR.B, m_party.TransitionAlpha);
            //team who won the game
            string szMessage = string.Format(ResourcePetanque.TeamWonTheGame,
                a_mene_score[0] > a_mene_score[1] ? TEAM_0_NAME : TEAM_1_NAME);
            Evolution.FontManager.DrawString(szMessage,
                EvMessagePositionHelper.m_team_won_the_game_message_pos,
                color,
                EvFont.EvFontAlignment.BottomMiddle, 0, END_SCALE_BEAT_MAGIC);

            // End game message
            color = new Color(FONT_COLOR2.R, FONT_COLOR2.G, FONT_COLOR2.B, m_party.TransitionAlpha);
            Evolution.FontManager.DrawString(ResourcePetanque.EndGame,
                EvMessagePositionHelper.m_end_game,
                color,
                EvFont.EvFontAlignment.BottomMiddle, 0, END_SCALE_BEAT_MAGIC);

            //Press A to back to the main menu                       
            color = new Color(FONT_COLOR2.R, FONT_COLOR2.G, FONT_COLOR2.B, m_party.TransitionAlpha);
            Evolution.FontManager.DrawString(Evolution.GlobalResourcesManager.AButton,
                FONT_SIZE,
                ResourcePetanque.Continue,
                EvMessagePositionHelper.m_start_pos,
                color, EvFont.EvFontAlignment.BottomLeft);
        }

        #endregion
    }
}
