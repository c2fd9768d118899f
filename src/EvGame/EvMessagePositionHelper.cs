/*
 * Fixed screen points where game and menu messages are drawn, kept as static read-only vectors so
 * every caller shares one layout. Many share x = 640 and differ only in y, forming columns of rows
 * 50 apart.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Evolution.EvGraphics;
using Evolution.EvHelpers;

namespace Evolution.EvGame
{
    public class EvMessagePositionHelper
    {
        public static readonly Vector2 m_score_pos = new Vector2(518, 105);
        public static readonly Vector2 m_end_game = new Vector2(640, 300);
        public static readonly Vector2 m_jack_thrown_3_times_message_pos = new Vector2(640, 300);
        public static readonly Vector2 m_next_team_will_throw_jack_message_pos = new Vector2(640, 400);
        /// <summary>
        /// Jack-out messages form one column: end of men at 200, team 0 at 250, team 1 at 300 and
        /// score at 350.
        /// </summary>
        public static readonly Vector2 m_jack_out_end_of_men_message = new Vector2(640, 200);
        public static readonly Vector2 m_jack_out_team_0_message = new Vector2(640, 250);
        public static readonly Vector2 m_jack_out_team_1_message = new Vector2(640, 300);
        public static readonly Vector2 m_jack_out_score_message = new Vector2(640, 350);
        
        /// <summary>
        /// X, A, B and Y form a diamond around (305, 575): Y sits 40 above, A 40 below, X 45 left
        /// and B 45 right, matching the controller's face-button layout.
        /// </summary>
        public static readonly Vector2 m_X_button_messages_pos = new Vector2(260, 575);
        public static readonly Vector2 m_A_button_messages_pos = new Vector2(305, 615);
        public static readonly Vector2 m_B_button_messages_pos = new Vector2(350, 575);
        public static readonly Vector2 m_Y_button_messages_pos = new Vector2(305, 535);

        public static readonly Vector2 m_R_stick_messages_pos = new Vector2(580, 650);
        public static readonly Vector2 m_L_stick_messages_pos = new Vector2(115, 650);
        public static readonly Vector2 m_start_pos = new Vector2(500, 570);

        public static readonly Vector2 m_stop_lottery_team_message_pos = new Vector2(640, 450);
        public static readonly Vector2 m_stop_lottery_player_message_pos = new Vector2(640, 500);

        public static readonly Vector2 m_stop_lottery_button_message_pos = new Vector2(300, 550);

        /// <summary>
        /// Stacked from the top: mene score at 200, mene won at 250, set won at 300 and game won at
        /// 350. m_end_game, m_jack_thrown_3_times_message_pos and the team 1 jack-out line also use
        /// (640, 300), so showing them together would overlap.
        /// </summary>
        public static readonly Vector2 m_team_won_the_game_message_pos = new Vector2(640, 350 );
        public static readonly Vector2 m_team_won_the_mene_message_pos = new Vector2(640, 250);
        public static readonly Vector2 m_team_won_the_set_message_pos = new Vector2(640, 300);
        public static readonly Vector2 m_team_score_this_mene_message_pos = new Vector2(640, 200);

        public static readonly Vector2 m_wait_for_player_player_message_pos = new Vector2(640, 500);
        public static readonly Vector2 m_wait_for_player_team_message_pos = new Vector2(640, 450);
        public static readonly Vector2 m_wait_for_player_throw_ball_message_pos = new Vector2(640, 550);
        /// <summary>
        /// Only 30 below the throw-ball line, closer than the 50 used between the other rows.
        /// </summary>
        public static readonly Vector2 m_wait_for_player_remaining_jack_message_pos = new Vector2(640, 580);

        public static readonly Vector2 m_set_score_message_pos = new Vector2(640, 350);

        public static readonly Vector2 m_end_loading_message_pos = new Vector2(200, 405);

        /// <summary>
        /// The menu B prompt sits on the left and the A prompt on the right, on the same row.
        /// </summary>
        public static readonly Vector2 m_menu_B_button_messages_pos = new Vector2(280, 655);
        public static readonly Vector2 m_menu_A_button_messages_pos = new Vector2(850, 655);
    }
}
