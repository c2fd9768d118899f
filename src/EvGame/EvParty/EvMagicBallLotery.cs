/*
 * Runs the spinning lottery that picks one or two magic balls for a team and draws the result on
 * screen. Start builds a cumulative probability table skewed by a score difference. Each Update
 * then counts down a timer in milliseconds and, whenever it runs out, draws a new ball index from
 * that table. Stop halves a speed ratio, and every later draw halves it again and lengthens the
 * interval, until the ratio falls below 1/32 and the last drawn balls stand. After that, elapsed
 * seconds drive EffectFinished and the blend Draw uses to move and resize the sprites onto
 * rectangles given by the caller.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Evolution.EvGraphics;
using Microsoft.Xna.Framework.Audio;
using Evolution.EvHelpers;

namespace Evolution.EvGame.EvParty
{
    /// <summary>
    /// This class is responsible to control teh lottery for magic balls.
    /// </summary>
    class EvMagicBallLotery
    {
        /// <summary>
        /// Indexes of a team's two magic-ball slots; MAGIC_BALL_NB_ELT marks that none is selected.
        /// </summary>
        public const int FIRST_MAGIC_BALL = 0, SECOND_MAGIC_BALL = 1, MAGIC_BALL_NB_ELT = 2;
        /// <summary>
        /// Values double as indexes into the probability table, the sprite array and SPRITES_NAME,
        /// so their order must match SPRITES_NAME. MAGIC_BALL_LAST_ELT is the count, six.
        /// </summary>
        public enum EvMagicBallType
        {
            MAGIC_BALL_ATTRACT_PIG = 0,
            MAGIC_BALL_EXPLOSIV,
            MAGIC_BALL_MAGNET,
            MAGIC_BALL_MEGA_BIG,
            MAGIC_BALL_REPULSE,
            MAGIC_BALL_SUPER_HEAVY,
            MAGIC_BALL_LAST_ELT
        }

        /// <summary>
        /// One row of the draw table. m_absolute_probability is the share of the 0..LOTTERY_PERIOD
        /// range given to this type, and m_total_probability is the running sum up to and including
        /// it.
        /// </summary>
        struct EvMagicBallRandomType
        {
            public EvMagicBallType m_magic_ball_type;
            public float m_total_probability;
            public float m_absolute_probability;
        }

        private EvMagicBallRandomType[] m_random_magic_ball_array = new EvMagicBallRandomType[(int)EvMagicBallType.MAGIC_BALL_LAST_ELT];

        /// <summary>
        /// Milliseconds left before the next draw. Update counts it down and resets it to
        /// LOTTERY_PERIOD divided by the speed ratio.
        /// </summary>
        private float m_remaining_time_before_update = 100.0f;

        /// <summary>
        /// Serves both as the base interval in milliseconds between draws and as the upper bound of
        /// the random value that the shares divide up.
        /// </summary>
        private const float LOTTERY_PERIOD = 100.0f;

        /// <summary>
        /// Stays 1 while spinning freely. Any other value means Stop was called, and the ratio is
        /// then halved after each draw.
        /// </summary>
        private float m_speed_ratio = 1.0f;

        private const float SPEED_RATIO_DECREASING_FACTOR = 0.5f;

        /// <summary>
        /// With Stop giving 0.5, draws happen at ratios 0.5, 0.25, 0.125, 0.0625 and 0.03125, five
        /// in all. The lottery stops at the first Update after the ratio reaches 0.015625.
        /// </summary>
        private const float SPEED_RATIO_THRESHOLD_TO_STOP = 1.0f / 32.0f;

        private ContentManager m_content_manager;

        private EvTexture[] m_magic_balls_sprites_array = new EvTexture[(int)EvMagicBallType.MAGIC_BALL_LAST_ELT];

        private static readonly string[] SPRITES_NAME =
        {
            @"2d\magicBall_attractPig"
            ,@"2d\magicBall_Explosiv"
            ,@"2d\magicBall_magnet"
            ,@"2d\magicBall_megaBig"
            ,@"2d\magicBall_repulse"
            ,@"2d\magicBall_superHeavy",
        };

        /// <summary>
        /// Seconds over which Draw slides and resizes the balls into place once
        /// LOTTERY_STOP_SHOW_TIME has passed.
        /// </summary>
        private const float LOTTERY_EFFECT_TIME_DURATION = 0.25f;

        private bool m_effect_finished;

        /// <summary>
        /// Screen position of the first ball while spinning and during the show time. The second
        /// ball uses MAGIC_1_POSITION.
        /// </summary>
        private static readonly Vector2 MAGIC_0_POSITION = new Vector2(400.0f, 100.0f);

        private static readonly Vector2 MAGIC_1_POSITION = new Vector2(752.0f, 100.0f);

        private int m_current_magic_ball = 0;

        /// <summary>
        /// Seconds since the lottery stopped. It drives EffectFinished and the blend in Draw, and
        /// Start resets it.
        /// </summary>
        private float m_elapsed_time_since_lottery_has_stopped = 0;

        private int m_second_current_magic_ball;

        private bool m_lottery_stopped;

        private const float LOTTERY_STOP_SHOW_TIME = 2.0f;

        private bool m_two_magic_balls;

        public bool EffectFinished
        {
            get { return m_effect_finished; }
        }

        public float ElpasedTimeSinceStopped
        {
            get { return m_elapsed_time_since_lottery_has_stopped; }
        }

        /// <summary>
        /// Index into EvMagicBallType of the first ball. The setter lets a caller impose a result,
        /// but the next draw overwrites it while the lottery is still spinning.
        /// </summary>
        public int Result
        {
            get { return m_current_magic_ball; }
            set { m_current_magic_ball = value; }
        }

        public int ResultSecond
        {
            get { return m_second_current_magic_ball; }
            set {m_second_current_magic_ball = value;}
        }

        /// <summary>
        /// Setting it to true plays the lottery-over cue when a sound manager exists.
        /// </summary>
        public bool Stopped
        {
            get { return m_lottery_stopped; }
            set 
            { 
                m_lottery_stopped = value;
                if((m_lottery_stopped) && (Evolution.SoundManager != null))
                {
                    Evolution.SoundManager.Play2DCue("loteryOver");
                }
            }
        }


        /// <summary>
        /// True once Stop has been called since the last Start, because only Stop, and the halving
        /// it enables, move the ratio away from 1.
        /// </summary>
        public bool UserPushedButton
        {
            get { return m_speed_ratio != 1.0f; }
        }
        /// <summary>
        /// Loads one texture per ball type in enum order, so GetTexture and Draw can index the
        /// array by ball type.
        /// </summary>
        public EvMagicBallLotery(ContentManager a_content_manager)
        {
            m_content_manager = a_content_manager;
            for(int i = 0; i < m_magic_balls_sprites_array.Length; ++i)
            {
                if (m_magic_balls_sprites_array[i] == null)
                {
                    m_magic_balls_sprites_array[i] = new EvTexture(SPRITES_NAME[i], m_content_manager);
                }
            }
        }


        public EvTexture GetTexture(EvMagicBallType a_type)
        {
            return m_magic_balls_sprites_array[(int)a_type];
        }


        public void LoadContent()
        {

        }

        /// <summary>
        /// Returns the first type with a nonzero share whose running sum exceeds a random value in
        /// the period range. With no score difference the sums are about 19.67, 34.33, 50, 63.67,
        /// 81.33 and 100, so a value of 40 picks the magnet ball. Returns 0 when no entry matches,
        /// and relies on Start having filled the table.
        /// </summary>
        private int MagicBallsDraw()
        {
            float result = EvRandom.GetRandomFloat(0, LOTTERY_PERIOD);

            for(int i = 0; i < m_random_magic_ball_array.Length; ++i)
            {
                EvMagicBallRandomType rand_ball = m_random_magic_ball_array[i];
                if (rand_ball.m_absolute_probability != 0)
                {
                    if (result < rand_ball.m_total_probability)
                        return (i);                    
                }
            }
            return 0;
            
        }

        public void Update()
        {
            // Timing comes from the global game timer rather than from a parameter, so call this
            // once per frame.
            TimeSpan elapsed_time = Evolution.GameTimer.ElapsedGameTime;
            float elapsed_time_ms = (float)elapsed_time.TotalMilliseconds;

            m_remaining_time_before_update -= elapsed_time_ms;

            if (m_speed_ratio >= SPEED_RATIO_THRESHOLD_TO_STOP)
            {
                if (m_remaining_time_before_update <= 0)
                {
                    if(Evolution.SoundManager != null)
                    {
                        Evolution.SoundManager.Play2DCue("loteryBeep");

                    }
                    int result = MagicBallsDraw();

                    // Forces a visible change on each beep: a repeated index moves to the next
                    // one, capped at the last type. A repeated 2 becomes 3, while a repeated 5
                    // stays 5.
                    if (result == m_current_magic_ball)
                    {
                        ++result;
                        result = (int)MathHelper.Min((int)EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_LAST_ELT - 1, result);
                    }
                    m_current_magic_ball = result;

                    // The second ball is drawn independently of the first and may equal it.
                    if (m_two_magic_balls)
                    {
                        result = MagicBallsDraw();

                        if (result == m_second_current_magic_ball)
                        {
                            ++result;
                            result = (int)MathHelper.Min((int)EvMagicBallLotery.EvMagicBallType.MAGIC_BALL_LAST_ELT - 1, result);
                        }
                        m_second_current_magic_ball = result;
                    }

                    // The wait grows as the ratio drops: 100 ms at 1, 200 ms at 0.5, up to 3200 ms
                    // at 1/32.
                    m_remaining_time_before_update = LOTTERY_PERIOD / m_speed_ratio;

                    // Before Stop the ratio stays 1 and the spin runs at a fixed pace. After Stop,
                    // every draw halves it.
                    if (UserPushedButton)
                    {
                        m_speed_ratio *= SPEED_RATIO_DECREASING_FACTOR;
                    }
                }
            }
            else
            {
                // EffectFinished turns true 2.25 s after stopping, which is the show time plus the
                // move effect.
                m_elapsed_time_since_lottery_has_stopped += (float)Evolution.GameTimer.ElapsedGameTime.TotalSeconds;
                if (m_elapsed_time_since_lottery_has_stopped >= LOTTERY_STOP_SHOW_TIME + LOTTERY_EFFECT_TIME_DURATION)
                {
                    m_effect_finished = true;
                }
                // Checking the field first makes the setter, and its sound, fire only once per
                // run.
                if (!m_lottery_stopped)
                {
                    Stopped = true;
                }

            }
        }

        /// <summary>
        /// Fills the table in enum order. Each share starts at LOTTERY_PERIOD / 6, about 16.67, and
        /// is adjusted by CheatLotteryProbabilty, with the running sum stored in
        /// m_total_probability. Without clamping the adjustments cancel and the sum is 100. With a
        /// difference of 10, doubled to 20, three shares clamp to 0 and the running sums reach 104,
        /// so draws stop at 100 and mega-big keeps only about 29.67 of its 33.67.
        /// </summary>
        private void SetMagicBallsRandomArray(int a_score_difference)
        {
            float total_probabilities = 0.0f;    
            float average_probability = LOTTERY_PERIOD /  m_random_magic_ball_array.Length;

            for(int i = 0; i < m_random_magic_ball_array.Length; ++i)
            {
                EvMagicBallType ball_type = (EvMagicBallType)i;

                m_random_magic_ball_array[i].m_absolute_probability = CheatLotteryProbabilty(ball_type, average_probability, a_score_difference);

                total_probabilities += m_random_magic_ball_array[i].m_absolute_probability;

                m_random_magic_ball_array[i].m_total_probability = total_probabilities;

                m_random_magic_ball_array[i].m_magic_ball_type = ball_type;

            }           
        }

        /// <summary>
        /// Shifts each share by the score difference, which is doubled when positive. Explosive,
        /// magnet and mega-big gain it, while attract-pig, repulse and super-heavy lose it, on top
        /// of fixed offsets that sum to zero. For example, a difference of 3 becomes 6, so
        /// attract-pig goes from 16.67 to 13.67 and explosive to 20.67. Results are clamped to
        /// 0..LOTTERY_PERIOD.
        /// </summary>
        private float CheatLotteryProbabilty(EvMagicBallType a_magic_type, float an_average_probability, int a_score_difference)
        {
            
			if(a_score_difference > 0)
			{
				a_score_difference *= 2;
			}

            float result = an_average_probability;
            switch (a_magic_type)
            {
                case EvMagicBallType.MAGIC_BALL_ATTRACT_PIG:
                    result -= a_score_difference;
                    result += 3;
                    break;
                case EvMagicBallType.MAGIC_BALL_EXPLOSIV:
					result += a_score_difference;
                    result -= 2;
                    break;
                case EvMagicBallType.MAGIC_BALL_MAGNET:
					result += a_score_difference;
                    result -= 1;
                    break;
                case EvMagicBallType.MAGIC_BALL_MEGA_BIG:
					result += a_score_difference;
                    result -= 3;
                    break;
                case EvMagicBallType.MAGIC_BALL_REPULSE:
                    result -= a_score_difference;
                    result += 1;
                    break;
                case EvMagicBallType.MAGIC_BALL_SUPER_HEAVY:
					result -= a_score_difference;
                    result += 2;
                    break;

            }
            result = MathHelper.Clamp(result, 0, LOTTERY_PERIOD);
            return result;
        }

        /// <summary>
        /// Begins a run: it rebuilds the table from the score difference and resets speed, timer,
        /// stop flags and elapsed time. The result indexes keep their values from the previous run
        /// until the first draw.
        /// </summary>
        public void Start(bool a_two_magic_balls_draw, int a_score_difference)
        {
            SetMagicBallsRandomArray(a_score_difference);
            m_speed_ratio = 1.0f;
            m_remaining_time_before_update  = LOTTERY_PERIOD;
            m_two_magic_balls = a_two_magic_balls_draw;
            m_lottery_stopped = false;
            m_effect_finished = false;
            m_elapsed_time_since_lottery_has_stopped = 0.0f;
        }

        /// <summary>
        /// Each call halves the ratio. The first call makes UserPushedButton true and starts the
        /// slowdown, while the interval already under way still runs to its end.
        /// </summary>
        public void Stop()
        {
            m_speed_ratio *= SPEED_RATIO_DECREASING_FACTOR;
        }

        /// <summary>
        /// The two rectangles are where the balls end up, and a_transition_alpha fades them with
        /// the screen. The second ball is drawn only in two-ball runs.
        /// </summary>
        public void Draw(Rectangle a_final_rectangle_0, Rectangle a_final_rectangle_1, byte a_transition_alpha)
        {
            Vector2 magic_position_0 = MAGIC_0_POSITION;
            Vector2 final_position_0 = new Vector2(a_final_rectangle_0.X,a_final_rectangle_0.Y);
            // Stays 0 during the 2 s show time, so the balls keep their spin positions and texture
            // sizes. It reaches 1 at 2.25 s; at 2.125 s it is 0.5, putting each ball halfway in
            // both position and size.
            float effect_blend = (m_elapsed_time_since_lottery_has_stopped - LOTTERY_STOP_SHOW_TIME) / LOTTERY_EFFECT_TIME_DURATION;
            if (effect_blend < 0)
                effect_blend = 0;

            magic_position_0 = Vector2.Lerp(magic_position_0, final_position_0, effect_blend);

            Vector2 magic_size_0 = new Vector2(m_magic_balls_sprites_array[m_current_magic_ball].TextureRectangle.Width, m_magic_balls_sprites_array[m_current_magic_ball].TextureRectangle.Height);
            Vector2 final_magic_size_0 = new Vector2(a_final_rectangle_0.Width, a_final_rectangle_0.Height);
            magic_size_0 = Vector2.Lerp(magic_size_0, final_magic_size_0, effect_blend);
            Rectangle rectangle0 = new Rectangle((int)magic_position_0.X, (int)magic_position_0.Y, (int)magic_size_0.X, (int)magic_size_0.Y);
            Color color = new Color(255, 255, 255, a_transition_alpha);
            m_magic_balls_sprites_array[m_current_magic_ball].RenderOnScreen(rectangle0, color, SpriteBlendMode.AlphaBlend, true);

            if (m_two_magic_balls)
            {
                Vector2 magic_position_1 = MAGIC_1_POSITION;
                Vector2 final_position_1 = new Vector2(a_final_rectangle_1.X, a_final_rectangle_1.Y);
                magic_position_1 = Vector2.Lerp(magic_position_1, final_position_1, effect_blend);

                Vector2 magic_size_1 = new Vector2(m_magic_balls_sprites_array[m_second_current_magic_ball].TextureRectangle.Width, m_magic_balls_sprites_array[m_second_current_magic_ball].TextureRectangle.Height);
                Vector2 final_magic_size_1 = new Vector2(a_final_rectangle_1.Width, a_final_rectangle_1.Height);
                magic_size_1 = Vector2.Lerp(magic_size_1, final_magic_size_1, effect_blend);
                Rectangle rectangle1 = new Rectangle((int)magic_position_1.X, (int)magic_position_1.Y, (int)magic_size_1.X, (int)magic_size_1.Y);
                m_magic_balls_sprites_array[m_second_current_magic_ball].RenderOnScreen(rectangle1, color, SpriteBlendMode.AlphaBlend, true);
            }
        }

     


    }
}
