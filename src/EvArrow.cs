/*
 * Computes and draws an aiming aid: a translucent ribbon following the parabola from a start
 * position to a movable target, plus a two-part target marker. Each Update sets the launch angle
 * and the target, from gamepad sticks for a human or from given values for the AI. It then clamps
 * the target to rectangular bounds, solves the launch speed that lands the parabola on the target,
 * and rebuilds the ribbon. A second marker is offset from the target, by a Lissajous wobble for
 * humans or a distance-scaled random error for the AI, and gets its own speed and direction.
 * Render draws only for humans.
 */
using static Evolution.EvGame.EvParty.EvPartyGlobal;
using Evolution.EvGraphics;
using Evolution.EvInput;
using Evolution.EvShaders;
using Evolution.EvHelpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace Evolution
{
    namespace EvGame
    {
        /**
         * Permit to compute parabol formula and display it as an arrow,
         * go to target, print the target.
         */
        internal class EvArrow : IDisposable
        {
            /// <summary>
            /// Number of ribbon segments along the arrow. Each segment adds two vertices and two
            /// triangles, so the buffers in CreateArrow hold 2*100+2 vertices, 2*100 faces and
            /// 6*100 indices.
            /// </summary>
            private const int ARROW_SUBDIVISIONS = 100;
            /// <summary>
            /// Ribbon width in world units; the two edge vertices of every row sit half of it
            /// either side of the start X.
            /// </summary>
            private const float ARROW_WIDTH = 20;
            /// <summary>
            /// Fractions of the start-to-target distance by which the AI's second target may be
            /// randomly offset on X and Z; smaller means a more accurate AI.
            /// </summary>
            private const float BEGINNER_AI_ERROR_MARGIN = 0.1f;
            private const float AMATEUR_AI_ERROR_MARGIN = 0.025f;
            private const float PRO_AI_ERROR_MARGIN = 0.005f;
            /**
             * Angle with the horizontal.
             */
            private float m_arrow_angle = MathHelper.PiOver4; // 45° by default.
            /// <summary>
            /// White with alpha 100, applied to every arrow vertex; the arrow is drawn with
            /// additive alpha.
            /// </summary>
            private static readonly Color ARROW_COLOR = new Color(255, 255, 255, 100);
            /// <summary>
            /// The Angle setter clamps the launch angle into this 10° to 60° range.
            /// </summary>
            private static readonly float MAX_ANGLE_WITH_FLOOR = MathHelper.ToRadians(60);
            private static readonly float MIN_ANGLE_WITH_FLOOR = MathHelper.ToRadians(10);
            /// <summary>
            /// Current target bounds used by UpdateTargetPosition: X bounds world X and the Vector2
            /// Y component bounds world Z. SetJackBoundaries narrows the minimum Z and
            /// ResetBoundaries restores both from the static defaults.
            /// </summary>
            private Vector2 m_min_target_pos = MIN_TARGET_POS;
            private static readonly Vector2 MIN_TARGET_POS = new Vector2(-215, -650);
            private Vector2 m_max_target_pos = MAX_TARGET_POS;
            private static readonly Vector2 MAX_TARGET_POS = new Vector2(215, 765);
            /**
             * Angle between the direction and the origin.
             */
            private float m_arrow_direction_angle;
            /** The initial velocity of the ball launched. */
            private float m_initial_velocity;
            /** The initial velocity of the ball launched when using an Erratic character. */
            private float m_erratic_initial_velocity;
            /** Represents the start_position -> target_position vector. */
            private Vector3 m_start_to_end;
            /** Represents the start_position -> target_position vector projected on the X/Z plane. */
            private Vector3 m_start_to_end_on_floor;
            /** The start position. */
            private Vector3 m_start_pos = new Vector3(-6, 100, -700);
            /** The target's transform. */
            private Matrix m_transform = Matrix.Identity;
            /** The second marker position, to draw Lissajous path. */
            private Matrix m_second_target_transform = Matrix.Identity;
            /** The target top model. */
            private EvModel m_target_top_model;
            /** The target base model. */
            private EvModel m_target_base_model;
            /** The target's texture. */
            private EvTexture m_target_texture;
            /** The arrow vertices. */
            private VertexPositionColorTexture[] m_arrow_vertices;
            /// <summary>
            /// One triangle of the ribbon together with the mean Z of its vertices. Sorting an
            /// array of these orders faces by decreasing Z, because CompareTo returns 1 when this
            /// face's Z is the smaller one.
            /// </summary>
            internal class ArrowFace : IComparable
            {
                /** The face indexes. */
                public int[] m_index_array;
                /** The Z value used to sort. */
                public float m_Z_value;

                /**
                 * Constructor.
                 */
                public ArrowFace()
                {
                    m_index_array = new int[3];
                }

                /**
                 * Implement comparator for Arrow face.
                 */
                public int CompareTo(Object obj)
                {
                    ArrowFace comparator = (ArrowFace)obj;

                    if (this.m_Z_value < comparator.m_Z_value)
                    {
                        return 1;
                    }
                    else if (this.m_Z_value > comparator.m_Z_value)
                    {
                        return -1;
                    }

                    return 0;
                }
            }
            /** The faces. */
            private ArrowFace[] m_arrow_faces_array;
            /** The arrow indexes. */
            private int[] m_arrow_indexes;
            /** The time used to symbolize the Lissajous curve. */
            private float m_lissajous_time;
            /** The texture used to display arrow. */
            private EvTexture m_arrow_texture;
            /** The direction. */
            private Vector3 m_direction;
            /** The erratic ball's direction. */
            private Vector3 m_erratic_direction;
            /** Vertex declaration. */
            private VertexDeclaration m_vertex_declaration;


            /**
             * \brief Constructor.
             * \param a_texture_name The arrow's texture.
             * \param a_texture_target_name The target's texture.
             * \param a_content_manager The content manager.
             */
            public EvArrow(string a_texture_name, string a_texture_target_name, ContentManager a_content_manager)
            {
                // The vertex declaration, textures and target models are created here, then
                // CreateArrow allocates the arrays that UpdateArrow fills. Reset or Update must
                // therefore run before the first Render to give the arrow its content.
                m_vertex_declaration = new VertexDeclaration(Evolution.Device, VertexPositionColorTexture.VertexElements);
                m_arrow_texture = new EvTexture(a_texture_name, a_content_manager);
                m_target_texture = new EvTexture(a_texture_target_name, a_content_manager);
                m_target_top_model = new EvModel("target_top", false, a_content_manager);
                m_target_base_model = new EvModel("target_base", false, a_content_manager);
                CreateArrow();
            }


            /**
             * \brief Get the arrow's angle with horizontal.
             */
            public float Angle
            {
                // Clamps into [MIN_ANGLE_WITH_FLOOR, MAX_ANGLE_WITH_FLOOR]: 70° becomes 60°, 5°
                // becomes 10°, and 30° is kept. Reset writes the field directly and so skips this
                // clamp.
                set
                {
                    if (value >= MAX_ANGLE_WITH_FLOOR)
                    {
                        m_arrow_angle = MAX_ANGLE_WITH_FLOOR;
                    }
                    else if (value < MIN_ANGLE_WITH_FLOOR)
                    {
                        m_arrow_angle = MIN_ANGLE_WITH_FLOOR;
                    }
                    else
                    {
                        m_arrow_angle = value;
                    }
                }
                get
                {
                    return m_arrow_angle;
                }
            }

            /**
             * \brief Get the direction.
             */
            public Vector3 DirectionOnFloor
            {
                get
                {
                    return m_direction;
                }
            }

            /**
             * \brief Get the erratic character's direction.
             */
            public Vector3 ErraticDirectionOnFloor
            {
                set
                {
                    m_erratic_direction = value;
                }
                get
                {
                    return m_erratic_direction;
                }
            }

            /**
             * \brief Get the arrow initial velocity.
             */
            public float InitialVelocity
            {
                get
                {
                    return m_initial_velocity;
                }
            }

            /**
             * \brief Get the erratic arrow initial velocity.
             */
            public float InitialErraticVelocity
            {
                set
                {
                    m_erratic_initial_velocity = value;
                }
                get
                {
                    return m_erratic_initial_velocity;
                }
            }

            /**
             * \brief Get the max target position.
             */
            public Vector3 MaxTargetPos
            {
                get
                {
                    // The Vector2 bounds store world X and Z, so they are expanded with Y = 0; the
                    // default maximum gives (215, 0, 765).
                    return new Vector3(m_max_target_pos.X, 0, m_max_target_pos.Y);
                }
            }

            /**
             * \brief Get the min target position.
             */
            public Vector3 MinTargetPos
            {
                get
                {
                    return new Vector3(m_min_target_pos.X, 0, m_min_target_pos.Y);
                }
            }

            /**
             * \brief Get the target's position.
             */
            public Vector3 TargetPosition
            {
                set
                {
                    // Only the translation is changed. The model World matrices, velocities and
                    // arrow geometry follow it at the next Update.
                    m_transform.Translation = value;
                }
                get
                {
                    return m_transform.Translation;
                }
            }

            /**
             * \brief Get the start position.
             */
            public Vector3 Position
            {
                set
                {
                    // Changing the start position affects velocity, direction and arrow geometry
                    // only after the next Update or Reset recomputes them.
                    m_start_pos = value;
                }
                get
                {
                    return m_start_pos;
                }
            }
            /**
             * \brief Compute the initial velocity
             * \param X the end X position.
             * \param Y the end Y position.
             * \param an_angle the arrow's angle with the floor.
             * \return The initial velocity.
            */
            private float ComputeInitialVelocity(float X, float Y, float an_angle)
            {
                // Solves the projectile equation for launch speed. With floor distance X and
                // height change Y (target minus start), v0 = X / cos(angle) * sqrt(g / (2 *
                // (X*tan(angle) - Y))). For angle 45°, X = 700 and Y = -100, X*tan - Y = 800, so
                // v0 = 989.95 * sqrt(g / 1600), about 24.7 * sqrt(g). When X*tan(angle) <= Y the
                // square root argument is not positive and the result is not a finite number.
                float initial_velocity = X / (float)Math.Cos(an_angle) * (float)Math.Sqrt(Evolution.m_gravity_magnitude / (2 * (X * (float)Math.Tan(an_angle) - Y)));

                return initial_velocity;
            }

            /**
             * \brief Compute the Y position according to X position.
             * \details Parabol formula : const float Y = -g * X * X / (2 * initial_velocity * initial_velocity * cos(an_angle) * cos(an_angle)) + X * tan(an_angle) + Y_start_pos;
             * @param X : the X position.
             * @param an_angle : the angle used to shot.
             * @param an_initial_velocity : the ball's initial velocity.
             * @param Y_start_pos : the start Y position.
             */
            private float ComputeYAccordingToX(float X, float an_angle, float an_initial_velocity, float Y_start_pos)
            {
                float g = Evolution.m_gravity_magnitude;
                float V0xinit = (float)(an_initial_velocity * Math.Cos(an_angle));
                // Height of the parabola at floor distance X from the start. With the speed from
                // ComputeInitialVelocity, the gravity term at the full distance equals -(X*tan -
                // Y), so the curve starts at Y_start_pos when X = 0 and ends exactly at the target
                // height.
                float Y = (float)(-0.5 * g * X * X / (V0xinit * V0xinit) + X * Math.Tan(an_angle) + Y_start_pos);

                return Y;
            }


            /**
             * \brief Update position according to the Lissajous computed curve
             * \param an_origin the original position.
             * \param a_normal_difficulty the dfficutly level played.
            */
            void ComputeLissajousCurve(ref Vector3 an_origin, EvPartySelectedCharacterAndBall.EvCharacterDifficultyLevel a_normal_difficulty)
            {
                float a, b;
                // These defaults match AMATEUR and are kept for any other difficulty value.
                a = 3;
                b = 4;
                switch (a_normal_difficulty)
                {
                    case EvPartySelectedCharacterAndBall.EvCharacterDifficultyLevel.BEGINNER:
                        a = 2.0f;
                        b = 3.0f;
                        break;
                    case EvPartySelectedCharacterAndBall.EvCharacterDifficultyLevel.AMATEUR:
                        a = 3.0f;
                        b = 4.0f;
                        break;
                    case EvPartySelectedCharacterAndBall.EvCharacterDifficultyLevel.PRO:
                        a = 4.0f;
                        b = 5.0f;
                        break;
                }
                float f = 0;

                // The wobble speed and size scale with target depth: f = Z / 200. Targets with Z
                // <= 0 get f = 0 and no wobble.
                if (an_origin.Z > 0)
                {
                    f = an_origin.Z / 200f;
                }
                // The phase advances even when the caller discards the result, as on the AI path
                // in UpdateTargetPosition.
                m_lissajous_time += (float)(Evolution.GameTimer.ElapsedGameTime.TotalSeconds * f);
                // Each axis is a sine whose amplitude equals its frequency. With AMATEUR (a = 3, b
                // = 4) and Z = 400, f = 2, so X moves up to 3*2*3 = 18 units and Z up to 4*2*3 =
                // 24 units from the target.
                float x_lissajous = (a * (float)Math.Sin(a * m_lissajous_time));
                float y_lissajous = (b * (float)Math.Sin(b * m_lissajous_time));
                an_origin.X = (an_origin.X + x_lissajous * f * 3);
                an_origin.Z = (an_origin.Z + y_lissajous * f * 3);

                // Wrapping by a full turn keeps the phase small. Since a and b are whole numbers,
                // sin(a*t) and sin(b*t) are unchanged by the wrap, so the path does not jump.
                if (m_lissajous_time > MathHelper.TwoPi)
                {
                    m_lissajous_time -= MathHelper.TwoPi;
                }
            }


            public void CreateArrow()
            {
                // Sizes tie to ARROW_SUBDIVISIONS = 100: 202 vertices (a start pair plus one pair
                // per segment), 200 triangles and 600 indices. They must change together with that
                // constant and with the loops in UpdateArrow.
                m_arrow_vertices = new VertexPositionColorTexture[202];

                m_arrow_faces_array = new ArrowFace[200];
                for (int i = 0; i < 200; i++)
                {
                    // Face objects are allocated once; UpdateArrow rewrites their indices and Z
                    // values on every call.
                    m_arrow_faces_array[i] = new ArrowFace();
                }
                m_arrow_indexes = new int[600];
            }


            /** 
             * \brief Dispose object. 
             */
            public void Dispose()
            {
                // The field is cleared after disposal, so a repeated Dispose call skips the
                // disposal.
                if (m_vertex_declaration != null)
                {
                    m_vertex_declaration.Dispose();
                }
                m_vertex_declaration = null;
            }

            public void Initialize()
            {

            }


            /**
             * \brief Rendering method.
             * \param a_human Indicate if the player is human or robot. 
             */
            public void Render(bool a_human)
            {
                // Robot turns draw nothing, though Update still computes their arrow and target.
                if (a_human == true)
                {
                    RenderTarget();
                    RenderArrow();
                }
            }


            /**
             * \brief Render computed arrow
             */
            private void RenderArrow()
            {
                Evolution.Device.VertexDeclaration = m_vertex_declaration;

                EvShaderEffect.TexturePointColorShader.SetTexture(m_arrow_texture.XnaTexture);
                // Culling is off so the flat ribbon stays visible whichever side faces the camera.
                Evolution.Device.RenderState.CullMode = CullMode.None;
                // Rotates the arrow, which UpdateArrow builds along +Z, about the vertical axis
                // through the start position. The rotation angle is the one that makes +Z point
                // along m_direction.
                Evolution.WorldMatrix = Matrix.CreateTranslation(-m_start_pos) * Matrix.CreateRotationY(m_arrow_direction_angle) * Matrix.CreateTranslation(m_start_pos);

                // Enable/Disable alphablending.
                Evolution.AdditiveAlpha = true;

                // Enable/Disable Depth test
                Evolution.Device.RenderState.DepthBufferWriteEnable = false;
                // The ribbon is depth tested against the scene but writes no depth, so its own
                // overlapping translucent faces still blend.
                Evolution.Device.RenderState.DepthBufferEnable = true;

                EvShaderEffect.TexturePointColorShader.SetTexture(m_arrow_texture.XnaTexture);
                EvShaderEffect.TexturePointColorShader.Render("TexturePointColor3D",
                    delegate
                    {
                        // Draws 202 vertices as 200 triangles, in the index order built by
                        // UpdateArrow's Z sort.
                        Evolution.Device.DrawUserIndexedPrimitives<VertexPositionColorTexture>(PrimitiveType.TriangleList, m_arrow_vertices, 0, ARROW_SUBDIVISIONS * 2 + 2, m_arrow_indexes, 0, ARROW_SUBDIVISIONS * 2);
                    });
            }


            /**
             * \brief Render computed target
             */
            public void RenderTarget()
            {
                Evolution.Device.VertexDeclaration = m_vertex_declaration;

                // Each model is drawn with its own World, set in Reset and UpdateTargetPosition:
                // the base at the exact target and the top at the second target position.
                Evolution.WorldMatrix = m_transform;
                EvShaderEffect.TexturePointColorShader.SetTexture(m_target_texture.XnaTexture);

                // Enable/Disable alphablending.
                Evolution.AlphaBlending = true;

                m_target_base_model.Render();
                m_target_top_model.Render();
            }

            internal void ResetBoundaries()
            {
                m_min_target_pos = MIN_TARGET_POS;
                m_max_target_pos = MAX_TARGET_POS;
            }

            public void Reset(float an_angle_in_degree)
            {
                // Writes the field directly, so the angle is not clamped to the Angle range here.
                m_arrow_angle = MathHelper.ToRadians(an_angle_in_degree);
                // The target goes back to the origin and the top marker is put on it, so both
                // velocity and direction pairs below are computed for the same point.
                m_transform.Translation = Vector3.Zero;
                m_target_base_model.World = m_transform;
                m_second_target_transform = m_transform;
                m_target_top_model.World = m_second_target_transform;


                // Same computation sequence as Update, without the angle and target input.
                m_start_to_end = m_transform.Translation - m_start_pos;
                m_start_to_end_on_floor = m_start_to_end;
                m_start_to_end_on_floor.Y = 0;
                m_initial_velocity = ComputeInitialVelocity(m_start_to_end_on_floor.Length(), m_start_to_end.Y, m_arrow_angle);
                Vector3.Normalize(ref m_start_to_end_on_floor, out m_direction);

                UpdateArrow();

                Vector3 erratic_m_start_to_end = m_second_target_transform.Translation - m_start_pos;
                Vector3 erratic_m_start_to_end_on_floor = erratic_m_start_to_end;
                erratic_m_start_to_end_on_floor.Y = 0;
                m_erratic_initial_velocity = ComputeInitialVelocity(erratic_m_start_to_end_on_floor.Length(), erratic_m_start_to_end.Y, m_arrow_angle);

                Vector3.Normalize(ref erratic_m_start_to_end_on_floor, out m_erratic_direction);
            }


            /**
             * \brief Restrict the target boundaries for the jack.
             */
            internal void SetJackBoundaries()
            {
                // Only the minimum Z is raised, to -100; the minimum X keeps its current value and
                // the maximum returns to its default.
                m_min_target_pos.Y = -100;
                m_max_target_pos = MAX_TARGET_POS;
            }


            /**
             * \brief Generate a random position for target.
             */
            internal void SetRandomTarget()
            {
                // Y is flattened to 0 and a negative Z is mirrored, so the target never lies at
                // negative Z. Models and velocities are refreshed only by the next Update.
                Vector3 l_target_position = EvRandom.GetRandomVector3(-100, 100);

                l_target_position.Y = 0;
                if (l_target_position.Z < 0)
                {
                    l_target_position.Z *= -1;
                }
                m_transform.Translation = l_target_position;
            }


            /**
             * \brief Update method.
             * \param an_elapsed_time Time since the last call.
             * \param a_player_index player index.
             * \param a_normal_difficulty current difficulty.
             * \param a_human TRUE if player is human, FALSE otherway.
             * \param a_target gooal position only used if !a_human.
             * \param an_angle angle of the arrow if !a_human.
             */
            public void Update(float an_elapsed_time, PlayerIndex a_player_index, EvPartySelectedCharacterAndBall.EvCharacterDifficultyLevel a_normal_difficulty, bool a_human, Vector3 a_target, float an_angle)
            {
                // Order matters here. The angle and target are updated first, then the launch
                // speed and direction are derived from them. UpdateArrow reads the speed,
                // direction and floor vector, so it must come after them.
                UpdateAngle(an_elapsed_time, a_player_index, a_human, an_angle);
                UpdateTargetPosition(an_elapsed_time, a_player_index, a_normal_difficulty, a_human, a_target);
                m_start_to_end = m_transform.Translation - m_start_pos;
                m_start_to_end_on_floor = m_start_to_end;
                m_start_to_end_on_floor.Y = 0;
                m_initial_velocity = ComputeInitialVelocity(m_start_to_end_on_floor.Length(), m_start_to_end.Y, m_arrow_angle);
                Vector3.Normalize(ref m_start_to_end_on_floor, out m_direction);

                UpdateArrow();

                // The erratic speed and direction aim at the second target, which
                // UpdateTargetPosition wobbled or randomly offset, using the same angle as the
                // main arrow.
                Vector3 erratic_m_start_to_end = m_second_target_transform.Translation - m_start_pos;
                Vector3 erratic_m_start_to_end_on_floor = erratic_m_start_to_end;
                erratic_m_start_to_end_on_floor.Y = 0;
                m_erratic_initial_velocity = ComputeInitialVelocity(erratic_m_start_to_end_on_floor.Length(), erratic_m_start_to_end.Y, m_arrow_angle);

                Vector3.Normalize(ref erratic_m_start_to_end_on_floor, out m_erratic_direction);
            }


            /**
             * \brief Update the arrow angle.
             * \details At every frame, the player has the possibility to change the angle of the arrow makes with the horizontal.
             * param an_elapsed_time Elapsed time.
             */
            private void UpdateAngle(float an_elapsed_time, PlayerIndex a_player_index, bool a_human, float an_angle)
            {
                // The gamepad is looked up for robot players too, though only the human branch
                // reads it.
                EvGamePad gamepad = EvGamePadsManager.GetGamePad(a_player_index);

                if (a_human == true)
                {
                    // Stick Y times elapsed seconds is added in radians, so a stick value of 1
                    // changes the angle by one radian per second. The Angle setter then clamps the
                    // result.
                    Angle += gamepad.StickRightY * an_elapsed_time;
                }
                else
                {
                    // The AI's angle also passes through the clamping setter.
                    Angle = an_angle;
                }
            }


            /**
             * \brief Update the arrow's geometry.
             */
            private void UpdateArrow()
            {
                // Backward is +Z, so acos of the dot product gives the unsigned angle between +Z
                // and the floor direction, in [0, π]. For negative X it is mirrored to 2π minus
                // that angle, so a Y rotation of +Z lands on m_direction: (1,0,0) gives π/2 and
                // (-1,0,0) gives 3π/2.
                float test = Vector3.Dot(Vector3.Backward, m_direction);
                m_arrow_direction_angle = (float)Math.Acos(test);

                if (m_direction.X < 0)
                {
                    m_arrow_direction_angle = MathHelper.TwoPi - m_arrow_direction_angle;
                }


                // -----------------------
                // Let's compute the face.
                // -----------------------
                const float horizontal_space = ARROW_WIDTH;
                // Each of the 100 rows advances an equal share of the floor distance along local
                // +Z, and the curve's height is computed at that same distance.
                float vertical_space = m_start_to_end_on_floor.Length() / ARROW_SUBDIVISIONS;
                // 0.01 times 100 rows makes the texture V coordinate run from 0 at the start to 1
                // at the target.
                const float texture_vertical_space = 0.01f;

                // Start point.
                m_arrow_vertices[0].Position.Z = m_start_pos.Z;
                // The start pair spans the ribbon width around the start X. Vertex 0 on the +X
                // side takes U = 0 and vertex 1 on the -X side takes U = 1, matching the sides of
                // the later rows.
                m_arrow_vertices[0].Position.X = m_start_pos.X + horizontal_space / 2;
                m_arrow_vertices[0].Position.Y = ComputeYAccordingToX(0, m_arrow_angle, m_initial_velocity, m_start_pos.Y);
                m_arrow_vertices[0].Color = ARROW_COLOR;
                m_arrow_vertices[0].TextureCoordinate.X = 0;
                m_arrow_vertices[0].TextureCoordinate.Y = 0;


                m_arrow_vertices[1].Position.Z = m_start_pos.Z;
                m_arrow_vertices[1].Position.X = m_start_pos.X - horizontal_space / 2;
                m_arrow_vertices[1].Position.Y = m_arrow_vertices[0].Position.Y;
                m_arrow_vertices[1].Color = ARROW_COLOR;
                m_arrow_vertices[1].TextureCoordinate.X = 1.0f;
                m_arrow_vertices[1].TextureCoordinate.Y = 0;

                // The first two triangles join the start pair to the first row (vertices 2 and 3);
                // the loop fills the remaining faces from i = 1.
                m_arrow_faces_array[0].m_index_array[0] = 0;
                m_arrow_faces_array[0].m_index_array[1] = 1;
                m_arrow_faces_array[0].m_index_array[2] = 2;

                m_arrow_faces_array[1].m_index_array[0] = 0;
                m_arrow_faces_array[1].m_index_array[1] = 2;
                m_arrow_faces_array[1].m_index_array[2] = 3;

                int counter = 0;

                for (int i = 0; i < ARROW_SUBDIVISIONS; ++i)
                {
                    // Row i uses vertices 2i+2 (-X side, U = 1) and 2i+3 (+X side, U = 0), at
                    // local Z distance (i+1) times the step.
                    counter = i * 2 + 2;
                    m_arrow_vertices[counter].Position.Z = m_start_pos.Z + vertical_space * (i + 1);
                    m_arrow_vertices[counter].Position.X = m_start_pos.X - horizontal_space / 2;
                    m_arrow_vertices[counter].Position.Y = ComputeYAccordingToX(vertical_space * (i + 1), m_arrow_angle, m_initial_velocity, m_start_pos.Y);
                    m_arrow_vertices[counter].Color = ARROW_COLOR;
                    m_arrow_vertices[counter].TextureCoordinate.X = 1.0f;
                    m_arrow_vertices[counter].TextureCoordinate.Y = texture_vertical_space * (i + 1);

                    m_arrow_vertices[counter + 1].Position.Z = m_start_pos.Z + vertical_space * (i + 1);
                    m_arrow_vertices[counter + 1].Position.X = m_start_pos.X + horizontal_space / 2;
                    m_arrow_vertices[counter + 1].Position.Y = m_arrow_vertices[counter].Position.Y;
                    m_arrow_vertices[counter + 1].Color = ARROW_COLOR;
                    m_arrow_vertices[counter + 1].TextureCoordinate.X = 0;
                    m_arrow_vertices[counter + 1].TextureCoordinate.Y = texture_vertical_space * (i + 1);

                    if (i > 0)
                    {
                        // Joins the previous row to this one; for i = 1 (counter 4) the faces are
                        // (3, 2, 4) and (3, 4, 5). Every slot is rewritten on each call, so the
                        // order left by the previous sort does not matter.
                        m_arrow_faces_array[i * 2].m_index_array[0] = counter - 1;
                        m_arrow_faces_array[i * 2].m_index_array[1] = counter - 2;
                        m_arrow_faces_array[i * 2].m_index_array[2] = counter;

                        m_arrow_faces_array[i * 2 + 1].m_index_array[0] = counter - 1;
                        m_arrow_faces_array[i * 2 + 1].m_index_array[1] = counter;
                        m_arrow_faces_array[i * 2 + 1].m_index_array[2] = counter + 1;
                    }
                }
                for (int i = 0; i < ARROW_SUBDIVISIONS * 2; ++i)
                {
                    // Mean local Z of the triangle's three vertices, i.e. how far along the arrow
                    // the face lies.
                    m_arrow_faces_array[i].m_Z_value = (m_arrow_vertices[m_arrow_faces_array[i].m_index_array[0]].Position.Z
                                                        + m_arrow_vertices[m_arrow_faces_array[i].m_index_array[1]].Position.Z
                                                        + m_arrow_vertices[m_arrow_faces_array[i].m_index_array[2]].Position.Z) / 3;
                }

                // Faces farthest along the arrow come first, and the index buffer is rebuilt in
                // that order for the translucent draw.
                Array.Sort(m_arrow_faces_array);
                for (int i = 0; i < ARROW_SUBDIVISIONS * 2; ++i)
                {
                    m_arrow_indexes[i * 3] = m_arrow_faces_array[i].m_index_array[0];
                    m_arrow_indexes[i * 3 + 1] = m_arrow_faces_array[i].m_index_array[1];
                    m_arrow_indexes[i * 3 + 2] = m_arrow_faces_array[i].m_index_array[2];
                }
            }


            /**
             * \brief Update the target's position
             * param an_elapsed_time : Elapsed time.
             */
            private void UpdateTargetPosition(float an_elapsed_time, PlayerIndex a_player_index, EvPartySelectedCharacterAndBall.EvCharacterDifficultyLevel a_normal_difficulty, bool a_human, Vector3 a_target)
            {
                Vector3 l_target_position = new Vector3();

                if (a_human == true)
                {
                    // Forward is -Z and Right is +X, so the stick moves the target 500 units per
                    // second per unit of stick: stick Y adds to Z and stick X subtracts from X. A
                    // StickLeftY of 1 held over 0.02 s adds 10 to Z.
                    EvGamePad gamepad = EvGamePadsManager.GetGamePad(a_player_index);

                    /* Z position */
                    l_target_position -= Vector3.Forward * gamepad.StickLeftY * an_elapsed_time * 500;

                    // X position
                    l_target_position -= Vector3.Right * gamepad.StickLeftX * an_elapsed_time * 500;

                    // With the invert option, the Z change is negated before being added to the
                    // current target. The sticks never change Y, so the target keeps its height.
                    if (Evolution.ScreenManager.PartyGlobal.m_invert_arrow_axis == false)
                    {
                        l_target_position = m_transform.Translation + l_target_position;
                    }
                    else
                    {
                        l_target_position.Z = -l_target_position.Z;
                        l_target_position = m_transform.Translation + l_target_position;
                    }
                }
                else
                {
                    // The AI target replaces the position outright but is still clamped below.
                    l_target_position = a_target;
                }
                // Clamps X into [min.X, max.X] and Z into [min.Y, max.Y], where the Vector2 Y
                // component stores world Z. With the default bounds, Z = 800 becomes 765.
                if (l_target_position.X < m_min_target_pos.X)
                {
                    l_target_position.X = m_min_target_pos.X;
                }
                if (l_target_position.X > m_max_target_pos.X)
                {
                    l_target_position.X = m_max_target_pos.X;
                }

                if (l_target_position.Z < m_min_target_pos.Y)
                {
                    l_target_position.Z = m_min_target_pos.Y;
                }
                if (l_target_position.Z > m_max_target_pos.Y)
                {
                    l_target_position.Z = m_max_target_pos.Y;
                }

                m_transform.Translation = l_target_position;
                m_target_base_model.World = m_transform;

                // The top marker starts from the clamped target. The offsets below are applied
                // after clamping and can place it outside the bounds.
                m_second_target_transform = m_transform;

                // The wobble is computed for every player so its phase keeps advancing, but only
                // humans use it.
                Vector3 l_lissajous_position = m_transform.Translation;
                ComputeLissajousCurve(ref l_lissajous_position, a_normal_difficulty);
                if (a_human == true)
                {
                    m_second_target_transform.Translation = l_lissajous_position;
                }
                else
                {
                    // Defaults to AMATEUR for any other difficulty value.
                    float error_margin = AMATEUR_AI_ERROR_MARGIN;
                    switch (a_normal_difficulty)
                    {
                        case EvPartySelectedCharacterAndBall.EvCharacterDifficultyLevel.BEGINNER:
                            error_margin = BEGINNER_AI_ERROR_MARGIN;
                            break;
                        case EvPartySelectedCharacterAndBall.EvCharacterDifficultyLevel.AMATEUR:
                            error_margin = AMATEUR_AI_ERROR_MARGIN;
                            break;
                        case EvPartySelectedCharacterAndBall.EvCharacterDifficultyLevel.PRO:
                            error_margin = PRO_AI_ERROR_MARGIN;
                            break;
                    }
                    float ball_distance = Vector3.Distance(m_start_pos, l_target_position);
                    l_target_position.X += EvRandom.GetRandomFloat(-error_margin, error_margin) * ball_distance;
                    l_target_position.Z += EvRandom.GetRandomFloat(-error_margin, error_margin) * ball_distance;
                    m_second_target_transform.Translation = l_target_position;
                }

                // The base model stays on the exact target, while the top model shows the second
                // target that the erratic velocity and direction aim at.
                m_target_top_model.World = m_second_target_transform;
            }
        }
    }
}
