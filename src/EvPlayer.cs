/*
 * Holds one player of a game, human or bot: a skinned character model, a stack of balls to throw,
 * HUD textures, the names of its sound cues and its camera settings for the stand and sit shots.
 * The constructor only stores settings. Initialize must run once before any other use, because it
 * creates the model, the balls, the textures and the state manager. The balls work as a stack
 * whose top index is m_remaining_balls: PopCurrentBall moves it down, and every slot from it to
 * the end is a played ball, which is the set that is rendered and checked for stopping. Update
 * forwards to the balls, the state manager and the model, and the Start*Animation methods pick a
 * clip index from the girl flag.
 */
#pragma warning disable 1591

#region Using directives
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Evolution.EvGraphics;
using System.IO;
using Evolution.EvHelpers;
using Evolution.EvSound;
using Evolution.EvGraphics.EvParticles;
using Evolution.EvGame.EvParty;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using EvolvA;

#endregion

namespace Evolution
{
    namespace EvGame
    {
        /// <summary>
        /// Generic player class.
        /// <remarks>
        /// This class is not only used for human player, but for Bot players too.
        /// </remarks>
        /// </summary>
        internal class EvPlayer : EvIAudioEmitter
        {
            #region Initialization Only
            /// <summary>
            /// Top of the random playback-rate range that starts at 1, used by the idle and lose
            /// animations and by the girl win animation.
            /// </summary>
            private const float MAX_ANIMATION_RATE = 1.2f;
            /// <summary>
            /// Passed as the first argument of EvBall.Init for every ball in Initialize.
            /// </summary>
            private const float BALL_RADIUS_SCALE = 0.007f;
            #endregion
            #region Variables
            /// <summary>
            /// Sized in the constructor, but its slots stay null until Initialize fills them. Slots
            /// below m_remaining_balls are still in hand; the others have been played.
            /// </summary>
            EvBall[] m_balls;
            /// <summary>
            /// The same ball name is used to create every ball in Initialize.
            /// </summary>
            string m_ball_name = null;
            /// <summary>
            /// Position of the throw bone for the standing shot.
            /// </summary>
            private Vector3 m_stand_throw_bone_position;
            /// <summary>
            /// Position of the throw bone for the sit shot.
            /// </summary>
            private Vector3 m_sit_throw_bone_position;
            /// <summary>
            /// Built in Initialize as the base model name plus "Happy", and played by
            /// StartNextWinBallAnimation.
            /// </summary>
            string m_good_ball_sound;
            /// <summary>
            /// Character difficulty level.
            /// </summary>
            private EvPartyGlobal.EvPartySelectedCharacterAndBall.EvCharacterDifficultyLevel m_is_normal_difficulty;
            /// <summary>
            /// Base model name plus "Unhappy", played by StartNextLooseBallAnimation.
            /// </summary>
            string m_bad_ball_sound;
            /// <summary>
            /// Base model name plus "SuperHappy", played by StartWinAnimation and PlayWinMeneSound.
            /// </summary>
            string m_win_mene_sound;
            /// <summary>
            /// Created in Initialize; every member that reads it throws a NullReferenceException
            /// before that call.
            /// </summary>
            EvSkinnedModelInstance m_character_model;
            /// <summary>
            /// Only used in Initialize to create the model.
            /// </summary>
            EvSkinnedModelHelper.EvSkinnedModelName m_character_name;
            /// <summary>
            /// Set in Initialize from the model name's first letter; chooses between two sets of
            /// animation clip indices and throw bones.
            /// </summary>
            bool m_character_is_a_girl;

            /// <summary>
            /// Fixed at the constructor's ball count; HaveAllBalls compares the stack pointer
            /// against it.
            /// </summary>
            private int m_start_mene_balls_count;
            /// <summary>
            /// Get the not yet played balls.
            /// </summary>
            private int m_remaining_balls;
            /// <summary>
            /// Get the player start position.
            /// </summary>
            private Vector3 m_start_position;
            /// <summary>
            /// Sets the players Y axis rotation.
            /// </summary>
            private float m_y_rotation;
            /// <summary>
            /// Is human player ?
            /// </summary>
            private bool m_is_human_player = true;
            // Sit and Stand Camera Position
            /// <summary>
            /// Get the stand shot camera position.
            /// </summary>
            private Vector3 m_camera_stand_position = new Vector3( 0, 205, -850 );
            /// <summary>
            /// Get the stand shot camera yaw.
            /// </summary>
            private float m_camera_stand_yaw = 180f;
            /// <summary>
            /// Get the stand shot camera pitch.
            /// </summary>
            private float m_camera_stand_pitch = -15f;
            /// <summary>
            /// Get the sit shot camera position.
            /// </summary>
            private Vector3 m_camera_sit_position = new Vector3( -9, 95, -870 );
            /// <summary>
            /// Get the sit shot camera yaw.
            /// </summary>
            private float m_camera_sit_yaw = 180f;
            /// <summary>
            /// Get the sit shot camera pitch.
            /// </summary>
            private float m_camera_sit_pitch = -11f;
            /// <summary>
            /// These six values replace the stand and sit camera settings in Initialize for two
            /// particular model names only.
            /// </summary>
            private Vector3 m_camera_girl_stand_position = new Vector3( 10.47f, 197.6f, -860 );
            private float m_camera_girl_stand_yaw = 180f;
            private float m_camera_girl_stand_pitch = -15f;
            private Vector3 m_camera_girl_sit_position = new Vector3( 6, 116, -865 );
            private float m_camera_girl_sit_yaw = 180f;
            private float m_camera_girl_sit_pitch = -9f;
            #endregion
            #region Properties
            /// <summary>
            /// The EvIAudioEmitter members describe the character model's placement; this player is
            /// the emitter passed to every Play3DCue call in this class.
            /// </summary>
            Vector3 EvIAudioEmitter.Position
            {
                get
                {
                    Vector3 l_position;
                    l_position = m_character_model.Position;
                    return l_position;
                }
            }

            /// <summary>
            /// Gets the characters forward vector, derived from its world matrix.
            /// </summary>
            Vector3 EvIAudioEmitter.Forward
            {
                get
                {
                    Vector3 l_front;
                    l_front = m_character_model.World.Forward;
                    return l_front;
                }
            }

            /// <summary>
            /// Gets the characters up vector, derived from its world matrix.
            /// </summary>
            Vector3 EvIAudioEmitter.Up
            {
                get
                {
                    Vector3 l_up;
                    l_up = m_character_model.World.Up;
                    return l_up;
                }
            }

            /// <summary>
            /// Gets the players velocity vector.
            /// </summary>
            Vector3 EvIAudioEmitter.Velocity
            {
                get
                {
                    // The velocity is always zero, whether or not the character moves.
                    Vector3 l_velocity = Vector3.Zero;
                    return l_velocity;
                }
            }
            /// <summary>
            /// Get the sit shot camera pitch.
            /// </summary>
            public float CameraSitPitch
            {
                // The camera getters return the defaults above or, after Initialize, the alternate
                // values for the two matched models.
                get
                {
                    return m_camera_sit_pitch;
                }
            }
            /// <summary>
            /// Get the sit shot camera yaw.
            /// </summary>
            public float CameraSitYaw
            {
                get
                {
                    return m_camera_sit_yaw;
                }
            }
            /// <summary>
            /// Get the sit shot camera position.
            /// </summary>
            public Vector3 CameraSitPosition
            {
                get
                {
                    return m_camera_sit_position;
                }
            }
            /// <summary>
            /// Get the stand shot camera pitch.
            /// </summary>
            public float CameraStandPitch
            {
                get
                {
                    return m_camera_stand_pitch;
                }
            }
            /// <summary>
            /// Get the stand shot camera yaw.
            /// </summary>
            public float CameraStandYaw
            {
                get
                {
                    return m_camera_stand_yaw;
                }
            }
            /// <summary>
            /// Get the stand shot camera position.
            /// </summary>
            public Vector3 CameraStandPosition
            {
                get
                {
                    return m_camera_stand_position;
                }
            }


            /// <summary>
            /// Gets the players current animation state
            /// </summary>
            public EvolvA.EvAnimationClip CurrentClip
            {
                get { return m_character_model.CurrentClip; }
            }

            /// <summary>
            /// Get the current ball. This method doesn't unstack the balls. Use the PopCurrentBall instead.
            /// </summary>
            /// <returns>Return the current ball to play.</returns>
            public EvBall CurrentBall
            {
                get
                {
                    // Reads the top of the stack without popping it. With no balls left the index
                    // is -1 and this throws IndexOutOfRangeException.
                    return m_balls[ m_remaining_balls - 1 ];
                }
            }

            public EvBall LastPlayedBall
            {
                get
                {
                    // The ball most recently popped. Before any pop the index equals the array
                    // length and this throws.
                    return m_balls[ m_remaining_balls ];
                }
            }

            /// <summary>
            /// Get the current character animation time.
            /// </summary>
            public TimeSpan CurrentAnimationTime
            {
                get
                {
                    return m_character_model.CurrentAnimationTime;
                }
            }

            /// <summary>
            /// Get the on face image width.
            /// </summary>
            public int FaceWidthON
            {
                get
                {
                    // Reads the portrait texture, the same rectangle FaceHeight reads, not the ON
                    // pastille.
                    return m_HUD_texture_portrait.TextureRectangle.Width;
                }
            }

            /// <summary>
            /// Get the face image height.
            /// </summary>
            public int FaceHeight
            {
                get
                {
                    return m_HUD_texture_portrait.TextureRectangle.Height;
                }
            }

            /// <summary>
            /// Starts false; in this class only the property setter changes it, and Reset leaves it
            /// unchanged.
            /// </summary>
            private bool has_reacted_after_throwing_ball = false;
            public bool HasReactedAfterThrowingBall
            {
                get { return has_reacted_after_throwing_ball; }
                set { has_reacted_after_throwing_ball = value; }
            }

            /// <summary>
            /// Return if the player has more ball available.
            /// </summary>
            public bool HaveBalls
            {
                get
                {
                    return m_remaining_balls > 0;
                }
            }

            /// <summary>
            /// Return if the player hasn't thrown a shot yet.
            /// </summary>
            public bool HaveAllBalls
            {
                get
                {
                    // True before the first pop of a round, for example 3 of 3 balls; Reset makes
                    // it true again.
                    return m_remaining_balls == m_start_mene_balls_count;
                }
            }

            /// <summary>
            /// Return if the player is a human player.
            /// </summary>
            public bool HumanPlayer
            {
                get
                {
                    return m_is_human_player;
                }
            }

            /// <summary>
            /// Get the character difficulty level
            /// </summary>
            public EvPartyGlobal.EvPartySelectedCharacterAndBall.EvCharacterDifficultyLevel DifficultyLevel
            {
                get
                {
                    // Returns the difficulty level given to the constructor, unchanged.
                    return m_is_normal_difficulty;
                }
            }

            /// <summary>
            /// Gets/Sets the players world position.
            /// </summary>
            public Vector3 Position
            {
                get
                {
                    return m_character_model.Position;
                }
                set
                {
                    // Writes through to the model; Update then rebuilds World from this position.
                    m_character_model.Position = value;
                }
            }

            /// <summary>
            /// Get the not yet played balls.
            /// </summary>
            public int RemainingBalls
            {
                get { return m_remaining_balls; }
            }

            /// <summary>
            /// Sets the players Y axis rotation.
            /// </summary>
            public float RotationY
            {
                // Value in degrees; Update turns it into radians when it builds the world matrix.
                set { m_y_rotation = value; }
            }

            /// <summary>
            /// Sets the players start position.
            /// </summary>
            public Vector3 StartPosition
            {
                set
                {
                    m_start_position = value;
                }
            }

            /// <summary>
            /// Gets the players animation bone transforms.
            /// </summary>
            public Matrix[] WorldTransforms
            {
                // The model's current bone transforms.
                get { return m_character_model.WorldTransforms; }
            }
            #endregion
            /// <summary>
            /// Initialize player.
            /// </summary>
            /// <param name="a_ball_count">Number of balls.</param>
            /// <param name="a_start_position">Start position.</param>
            /// <param name="a_ball_name">Ball file name.</param>
            public EvPlayer( int a_ball_count, Vector3 a_start_position, string a_ball_name, EvSkinnedModelHelper.EvSkinnedModelName a_character_name, bool a_is_human_player, EvPartyGlobal.EvPartySelectedCharacterAndBall.EvCharacterDifficultyLevel a_is_normal_difficulty )
            {
                // The stack starts full: the remaining count and the start count both equal the
                // ball count. The balls themselves are created in Initialize.
                m_balls = new EvBall[ a_ball_count ];
                m_remaining_balls = a_ball_count;
                m_start_mene_balls_count = a_ball_count;
                m_start_position = a_start_position;
                m_ball_name = a_ball_name;
                m_character_name = a_character_name;
                m_is_human_player = a_is_human_player;
                m_is_normal_difficulty = a_is_normal_difficulty;
            }

            /// <summary>
            /// Loaded in Initialize. The portrait is drawn over either the green ON pastille or the
            /// team-coloured OFF pastille.
            /// </summary>
            EvTexture m_HUD_texture_portrait;
            EvTexture m_HUD_texture_OFF;
            EvTexture m_HUD_texture_ON;
            /// <summary>
            /// Created last in Initialize with this player; every Set*State method and Update
            /// forward to it.
            /// </summary>
            EvCharacterStateManager m_state_manager;

            /// <summary>
            /// Draw player ON state in HUD
            /// </summary>
            /// <param name="a_point">The player HUD position</param>
            internal void DrawHUDON( Point a_point, float a_scale_factor, byte a_transition_alpha )
            {
                // The pastille rectangle is scaled about its centre. Example: width 64 and scale
                // 0.5 give a new width of 32 and move X by (64 - 32) / 2 = 16. A scale above 1
                // gives a negative shift, so the rectangle grows outward.
                Rectangle l_dest_rectangle = new Rectangle( a_point.X, a_point.Y, m_HUD_texture_ON.TextureRectangle.Width, m_HUD_texture_ON.TextureRectangle.Height );
                float l_new_width = l_dest_rectangle.Width * a_scale_factor;
                float l_new_height = l_dest_rectangle.Height * a_scale_factor;
                l_dest_rectangle.X += (int)( (float)( l_dest_rectangle.Width - l_new_width ) / 2f );
                l_dest_rectangle.Y += (int)( (float)( l_dest_rectangle.Height - l_new_height ) / 2f );
                l_dest_rectangle.Width = (int)l_new_width;
                l_dest_rectangle.Height = (int)l_new_height;
                // The white tint leaves the texture colours unchanged; only the alpha changes, so
                // the HUD can fade in and out.
                Color l_dest_color = new Color( 255, 255, 255, a_transition_alpha );
                // Draw the green ball
                m_HUD_texture_ON.RenderOnScreen( l_dest_rectangle, l_dest_color, Microsoft.Xna.Framework.Graphics.SpriteBlendMode.AlphaBlend, true );

                // The portrait uses its own size at the unscaled point, so only the pastille
                // underneath pulses with the scale factor.
                l_dest_rectangle = new Rectangle( a_point.X, a_point.Y, m_HUD_texture_portrait.TextureRectangle.Width, m_HUD_texture_portrait.TextureRectangle.Height );
                // Draw the face
                m_HUD_texture_portrait.RenderOnScreen( l_dest_rectangle, l_dest_color, Microsoft.Xna.Framework.Graphics.SpriteBlendMode.AlphaBlend, true );
            }

            internal void DrawHUDOFF( Point a_point, byte a_transition_alpha )
            {
                // The OFF pastille is drawn unscaled at the given point, with the portrait over
                // it.
                Rectangle l_dest_rectangle = new Rectangle( a_point.X, a_point.Y, m_HUD_texture_OFF.TextureRectangle.Width, m_HUD_texture_OFF.TextureRectangle.Height );
                Color l_dest_color = new Color( 255, 255, 255, a_transition_alpha );
                // Draw the team ball
                m_HUD_texture_OFF.RenderOnScreen( l_dest_rectangle, l_dest_color, Microsoft.Xna.Framework.Graphics.SpriteBlendMode.AlphaBlend, true );

                l_dest_rectangle = new Rectangle( a_point.X, a_point.Y, m_HUD_texture_portrait.TextureRectangle.Width, m_HUD_texture_portrait.TextureRectangle.Height );
                // Draw the face
                m_HUD_texture_portrait.RenderOnScreen( l_dest_rectangle, l_dest_color, Microsoft.Xna.Framework.Graphics.SpriteBlendMode.AlphaBlend, true );
            }
            /// <summary>
            /// Must run once after the constructor and before anything else. The model is created
            /// first because the girl flag, the throw bones, the textures and the sound names all
            /// come from it.
            /// </summary>
            public void Initialize( Vector3 a_fill_light_color, Vector3 a_back_light_color, EvParticlesSystem a_ground_contact_system, EvParticlesSystem a_wood_contact_system, EvParticlesSystem a_trail_system, EvParticlesSystem a_jack_arrow, EvParticlesSystem a_team_ball, EvParticlesSystem a_collision_ball_system, EvParticlesSystem a_ball_point_system, EvParticlesSystem an_invisible_contact_system, EvParticlesSystem a_magic_attract_pig_emitter, EvParticlesSystem a_magic_magnetic_emitter, EvParticlesSystem a_magic_explosive_emitter, EvParticlesSystem a_magic_repulsive_emitter, EvParticlesSystem a_magic_heavy_emitter, EvParticlesSystem a_big_ball_point_system, EvParticlesSystem a_team_big_ball_system, EvParticlesSystem a_big_ball_hand_system, EvParticlesSystem a_magic_attract_pig_hand_system, EvParticlesSystem a_magic_explosive_hand_system, EvParticlesSystem a_magic_magnetic_hand_system, EvParticlesSystem a_magic_repulsive_hand_system, EvParticlesSystem a_magic_heavy_hand_system, EvParty.EvParty a_party, int a_team_number, ContentManager a_content_manager )
            {
                m_character_model = new EvSkinnedModelInstance( m_character_name );
                m_character_model.Create( a_party.PartyContentManager );
                // A case-sensitive check on the model name's first letter sets the girl flag.
                if ( ( m_character_model.ModelName.StartsWith( "L" ) ) || ( m_character_model.ModelName.StartsWith( "m" ) ) )
                {
                    m_character_is_a_girl = true;
                }
                else
                {
                    m_character_is_a_girl = false;
                }
                m_character_model.BackLightColor = a_back_light_color;
                m_character_model.FillLightColor = a_fill_light_color;
                // These are the same clip indices that StartStandShotAnimation (14 or 5) and
                // StartSitShotAnimation (9 or 0) play, so the throw bones are sampled from the
                // shot clips.
                int a_stand_throw_index = 14;
                int a_sit_throw_index = 9;
                if ( m_character_is_a_girl == true )
                {
                    a_stand_throw_index = 5;
                    a_sit_throw_index = 0;
                }
                // Each bone position is sampled once, at a fixed time in its clip, and stored for
                // StandThrowBonePosition and SitThrowBonePosition.
                m_stand_throw_bone_position = m_character_model.GetBoneTransformAtTime( a_stand_throw_index, 31, 1.9f );
                m_sit_throw_bone_position = m_character_model.GetBoneTransformAtTime( a_sit_throw_index, 31, 1.91f );
                // The loop bound equals the array length while no ball has been popped. Every ball
                // starts at the stand throw bone and shares the same particle systems, party and
                // team.
                for ( int l_ball_index = 0; l_ball_index < m_remaining_balls; l_ball_index++ )
                {
                    m_balls[ l_ball_index ] = new EvBall( m_ball_name, a_content_manager );
                    m_balls[ l_ball_index ].Init( BALL_RADIUS_SCALE, m_stand_throw_bone_position, Quaternion.Identity, a_ground_contact_system, a_wood_contact_system, a_trail_system, a_jack_arrow, a_team_ball, a_collision_ball_system, a_ball_point_system, an_invisible_contact_system, a_magic_attract_pig_emitter, a_magic_magnetic_emitter, a_magic_explosive_emitter, a_magic_repulsive_emitter, a_magic_heavy_emitter, a_big_ball_point_system, a_team_big_ball_system, a_big_ball_hand_system, a_magic_attract_pig_hand_system, a_magic_explosive_hand_system, a_magic_magnetic_hand_system, a_magic_repulsive_hand_system, a_magic_heavy_hand_system, a_party, a_team_number, 0.005f, 0.99f );
                }
                // The base name drops the model name's last two characters; a name "abc01" gives
                // "abc", the portrait "por_abc_ON" and the cue "abcHappy". A name shorter than two
                // characters throws ArgumentOutOfRangeException.
                string l_human_texture_name = m_character_model.ModelName.Remove( m_character_model.ModelName.Length - 2, 2 );
                string l_portrait_texture_name = "por_" + l_human_texture_name + "_ON";
                string l_team_pastille = null;
                // Team 0 gets the blue pastille; any other team number gets red.
                if ( a_team_number == 0 )
                {
                    l_team_pastille = "pastille_blue";
                }
                else
                {
                    l_team_pastille = "pastille_red";
                }
                // The texture names are relative paths under the 2d\portraits folder, combined
                // with Path.Combine.
                m_HUD_texture_portrait = new EvTexture( Path.Combine( "2d\\portraits", l_portrait_texture_name ), a_content_manager );
                m_HUD_texture_OFF = new EvTexture( Path.Combine( "2d\\portraits", l_team_pastille ), a_content_manager );
                m_HUD_texture_ON = new EvTexture( Path.Combine( "2d\\portraits", "pastille_green" ), a_content_manager );
                // This test is separate from the first-letter girl check, so a model can get the
                // girl clips without the alternate cameras.
                if ( ( ( "mira01".Equals( m_character_model.ModelName, StringComparison.OrdinalIgnoreCase ) ) || ( "LinYao01".Equals( m_character_model.ModelName, StringComparison.OrdinalIgnoreCase ) ) ) == true )
                {
                    m_camera_stand_position = m_camera_girl_stand_position;
                    m_camera_stand_pitch = m_camera_girl_stand_pitch;
                    m_camera_stand_yaw = m_camera_girl_stand_yaw;
                    m_camera_sit_position = m_camera_girl_sit_position;
                    m_camera_sit_pitch = m_camera_girl_sit_pitch;
                    m_camera_sit_yaw = m_camera_girl_sit_yaw;
                }
                // The three cue names share the same base name as the portrait.
                m_good_ball_sound = l_human_texture_name + "Happy";
                m_bad_ball_sound = l_human_texture_name + "Unhappy";
                m_win_mene_sound = l_human_texture_name + "SuperHappy";
                // Built last, once the model and the balls it may use exist.
                m_state_manager = new EvCharacterStateManager( this );
            }
            public bool AreAllBallsStopped()
            {
                // Only played balls are checked. Each must pass both IsStopped and
                // MagicBallStopped; with no ball played the loop is empty and the result is true.
                for ( int l_ball_index = m_remaining_balls; l_ball_index < m_balls.Length; l_ball_index++ )
                {
                    if ( m_balls[ l_ball_index ].IsStopped() == false ||
                         m_balls[ l_ball_index ].MagicBallStopped == false )
                    {
                        return false;
                    }
                }
                return true;
            }
            public bool IsLastPlayedBallStopped()
            {
                // With every ball still in hand there is nothing in flight, so the result is true.
                if ( m_remaining_balls != m_balls.Length )
                {
                    if ( m_balls[ m_remaining_balls ].IsStopped() == true )
                    {
                        return true;
                    }
                    return false;
                }
                return true;
            }
            public bool OwnThisBall( EvBall best_ball )
            {
                // Searches every slot, played or not.
                foreach ( EvBall l_ball in m_balls )
                {
                    if ( l_ball == best_ball )
                    {
                        return true;
                    }
                }
                return false;
            }

            internal void PlayWinMeneSound()
            {
                // Sounds are skipped when no sound manager exists.
                if ( Evolution.SoundManager != null )
                {
                    Evolution.SoundManager.Play3DCue( m_win_mene_sound, this );
                }
            }
            /// <summary>
            /// Decrement the remaining balls stack pointer and get the ball.
            /// </summary>
            /// <returns>Return the EvBall object.</returns>
            public EvBall PopCurrentBall()
            {
                // Pre-decrement: with 3 remaining this returns m_balls[2] and leaves 2, and that
                // ball becomes LastPlayedBall. At 0 the index becomes -1 and this throws.
                EvBall l_ball = m_balls[ --m_remaining_balls ];
                return l_ball;
            }
            /// <summary>
            /// Render this player.
            /// </summary>
            public void Render()
            {
                // Draw the played balls
                for ( int l_ball_index = m_balls.Length - 1; l_ball_index > ( m_remaining_balls - 1 ); l_ball_index-- )
                {
                    // The loop walks from the last slot, the first ball played, down to the newest
                    // played ball; balls still in hand are not drawn. The character is drawn after
                    // the balls.
                    m_balls[ l_ball_index ].Render();
                }
                m_character_model.Render();
            }
            /// <summary>
            /// Render balls
            /// </summary>
            public void RenderBalls()
            {
                // Draw the played balls
                for ( int l_ball_index = m_balls.Length - 1; l_ball_index > ( m_remaining_balls - 1 ); l_ball_index-- )
                {
                    // The same played-ball loop as Render, without the character.
                    m_balls[ l_ball_index ].Render();
                }
            }
            /// <summary>
            /// Reset player elements.
            /// </summary>
            /// <param name="a_start_position">Player start position.</param>
            public void Reset( Vector3 a_start_position )
            {
                // Restores the full stack and resets every ball to the new start position.
                m_start_position = a_start_position;
                m_remaining_balls = m_balls.Length;
                foreach ( EvBall l_ball in m_balls )
                {
                    l_ball.Reset( m_start_position );
                }
            }
            internal void ResetEmitters()
            {
                foreach ( EvBall l_ball in m_balls )
                {
                    l_ball.ResetEmitters();
                }
            }
            /// <summary>
            /// Picks one of two idle clips, depending on whether GetRandomInt(2) returns 1, and
            /// plays it at a random rate between 1 and MAX_ANIMATION_RATE.
            /// </summary>
            internal void StartStandAnimation()
            {
                if ( m_character_is_a_girl == true )
                {
                    // 50% chance girl independant state 1
                    if ( EvRandom.GetRandomInt( 2 ) == 1)
                    {
                        m_character_model.PlayAnimation( 3, EvRandom.GetRandomFloat( 1f, MAX_ANIMATION_RATE ) );
                    }
                    // 50% chance for girl independant state 2
                    else
                    {
                        m_character_model.PlayAnimation( 4, EvRandom.GetRandomFloat( 1f, MAX_ANIMATION_RATE ) );
                    }
                }
                else
                {
                    // 50% chance boy independant state 2
                    if ( EvRandom.GetRandomInt( 2 ) == 1 )
                    {
                        m_character_model.PlayAnimation( 12, EvRandom.GetRandomFloat( 1f, MAX_ANIMATION_RATE ) );
                    }
                    // 50% chance for boy independant state 3
                    else
                    {
                        m_character_model.PlayAnimation( 13, EvRandom.GetRandomFloat( 1f, MAX_ANIMATION_RATE ) );
                    }
                }
            }

            internal void StartWinAnimation( AnimationEventHandler an_end_animation_event )
            {
                // The girl clip gets a random rate while the boy clip plays at its default rate.
                // Both call the end handler, and the win cue plays in either case.
                if ( m_character_is_a_girl == true )
                {
                    // Girl - win state
                    m_character_model.PlayAnimation( 8, EvRandom.GetRandomFloat( 1f, MAX_ANIMATION_RATE ), an_end_animation_event );
                }
                else
                {
                    // Boy - win state
                    m_character_model.PlayAnimation( 17, an_end_animation_event );
                }
                if ( Evolution.SoundManager != null )
                {
                    Evolution.SoundManager.Play3DCue( m_win_mene_sound, this );
                }
            }

            internal void StopBallPointParticles( bool a_continue_display )
            {
                foreach ( EvBall l_ball in m_balls )
                {
                    l_ball.StopBallPointParticles( a_continue_display );
                }
            }

            internal void StartLooseAnimation()
            {
                // The lose clip plays at a random rate and with no end handler.
                if ( m_character_is_a_girl == true )
                {
                    // Girl - lose state
                    m_character_model.PlayAnimation( 2, EvRandom.GetRandomFloat( 1f, MAX_ANIMATION_RATE ) );
                }
                else
                {
                    // Boy - lose state
                    m_character_model.PlayAnimation( 11, EvRandom.GetRandomFloat( 1f, MAX_ANIMATION_RATE ) );
                }
            }

            internal void StartStandShotAnimation( AnimationEventHandler an_end_animation_event )
            {
                // Clip 5 or 14 is the same clip the stand throw bone was sampled from in
                // Initialize.
                if ( m_character_is_a_girl == true )
                {
                    m_character_model.PlayAnimation( 5, an_end_animation_event );
                }
                else
                {
                    m_character_model.PlayAnimation( 14, an_end_animation_event );
                }
            }

            internal void StartSitShotAnimation( AnimationEventHandler an_end_animation_event )
            {
                // Clip 0 or 9 is the same clip the sit throw bone was sampled from.
                if ( m_character_is_a_girl == true )
                {
                    m_character_model.PlayAnimation( 0, an_end_animation_event );
                }
                else
                {
                    m_character_model.PlayAnimation( 9, an_end_animation_event );
                }
            }

            internal void StartWaitAnimation()
            {
                // Plays with no rate and no end handler.
                if ( m_character_is_a_girl == true )
                {
                    m_character_model.PlayAnimation( 6 );
                }
                else
                {
                    m_character_model.PlayAnimation( 15 );
                }
            }

            internal void StartNextWinBallAnimation( AnimationEventHandler an_end_animation_event )
            {
                // After the clip starts, the happy cue plays at this player's position.
                if ( m_character_is_a_girl == true )
                {
                    m_character_model.PlayAnimation( 7, an_end_animation_event );
                }
                else
                {
                    // Boy - next win ball
                    m_character_model.PlayAnimation( 16, an_end_animation_event );
                }
                if ( Evolution.SoundManager != null )
                {
                    Evolution.SoundManager.Play3DCue( m_good_ball_sound, this );
                }
            }

            internal void StartNextLooseBallAnimation( AnimationEventHandler an_end_animation_event )
            {
                // After the clip starts, the unhappy cue plays.
                if ( m_character_is_a_girl == true )
                {
                    // Lose ball state
                    m_character_model.PlayAnimation( 1, an_end_animation_event );
                }
                else
                {
                    // Boy - next lose ball
                    m_character_model.PlayAnimation( 10, an_end_animation_event );
                }
                if ( Evolution.SoundManager != null )
                {
                    Evolution.SoundManager.Play3DCue( m_bad_ball_sound, this );
                }
            }


            /// <summary>
            /// Update player.
            /// </summary>
            public void Update()
            {
                // Update balls
                foreach ( EvBall l_ball in m_balls )
                {
                    // Balls are updated first, then the state manager, then the world matrix, then
                    // the model. World is rebuilt every frame from the Y rotation in degrees and
                    // the current Position, so a new RotationY shows on the next Update.
                    l_ball.Update();
                }
                // Update state
                m_state_manager.Update();
                // Update player position and rotation
                m_character_model.World = Matrix.CreateRotationY( MathHelper.ToRadians( m_y_rotation ) ) * Matrix.CreateTranslation( m_character_model.Position );
                // Update character
                m_character_model.Update();
            }
            /// <summary>
            /// The Set*State methods only forward to the state manager, so they need Initialize to
            /// have run.
            /// </summary>
            public void SetStandShotState()
            {
                m_state_manager.SetStandShotState();
            }
            public void SetSitShotState()
            {
                m_state_manager.SetSitShotState();
            }
            public void SetStandState()
            {
                m_state_manager.SetStandState();
            }

            internal void SetWinState()
            {
                m_state_manager.SetWinState();
            }

            internal void SetLooseState()
            {
                m_state_manager.SetLooseState();
            }

            internal void SetWinBallState()
            {
                m_state_manager.SetWinBallState();
            }

            internal void SetLoseBallState()
            {
                // Forwards to the state manager's SetLooseBallState.
                m_state_manager.SetLooseBallState();
            }

            internal bool IsCurrentStateWinBall()
            {
                return m_state_manager.IsCurrentStateWinBall();
            }

            internal bool IsCurrentStateLoseBall()
            {
                return m_state_manager.IsCurrentStateLoseBall();
            }

            /// <summary>
            /// The stand throw bone position sampled in Initialize; it is zero before that call.
            /// </summary>
            internal Vector3 StandThrowBonePosition
            {
                get
                {
                    return m_stand_throw_bone_position;
                }
            }

            internal EvSkinnedModelInstance SkinnedModel
            {
                get { return m_character_model; }
            }

            /// <summary>
            /// The sit throw bone position sampled in Initialize.
            /// </summary>
            internal Vector3 SitThrowBonePosition
            {
                get
                {
                    return m_sit_throw_bone_position;
                }
            }

            internal void SetWaitForShotState()
            {
                m_state_manager.SetWaitForShotState();
            }

            public void SetClothesArray( int[] a_clothes_array, Microsoft.Xna.Framework.Content.ContentManager a_content_manager )
            {
                // Exactly five clothes slots are set, so the array needs at least five entries or
                // it throws IndexOutOfRangeException, and the model must already exist.
                for ( int i = 0; i < 5; i++ )
                {
                    m_character_model.SetClothes( i, a_clothes_array[i], a_content_manager );
                }
            }
        }
    }
}
#pragma warning restore 1591
