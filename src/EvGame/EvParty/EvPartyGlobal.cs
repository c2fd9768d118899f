/*
 * Holds the party-wide settings as public fields on top of EvSettings, from match rules and
 * difficulty to display, audio, input and network options. Each of the six
 * selected_character_array slots records one participant's character, ball, clothes, human flag
 * and level. MatchIndexes reorders those slots in place for two- and three-per-team games. It
 * therefore depends on the slot layout chosen when they were filled and should run once per
 * selection.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Evolution.EvSettings;
using Microsoft.Xna.Framework.Input;
using Evolution.EvHelpers;

namespace Evolution.EvGame.EvParty
{
    /// <summary>
    /// Describe all the global context for the game. The party will run in using 
    /// these global properties. New games would have to serialize this object.
    /// </summary>
    public class EvPartyGlobal : EvSettings.EvSettings
    {
        public enum EvPartyPlayerType
        {
            Single = 0,
            Host,
            Client
        }

        public enum EvPartyGameMode
        {
            Lottery = 0,
            PurePetanque,
            RealSize, TestingAIDecisions
        }

        /// <summary>
        /// Numbering starts at 1, unlike the other enums here. MatchIndexes reorders only for
        /// Double and Triple.
        /// </summary>
        public enum EvPartyGameType
        {
            Single = 1,
            Double,
            Triple
        }

        public enum EvPartyGameLength
        {
            Single7 = 0,
            Single13,
            BestOf313
        }

        public enum EvPartyDifficultyLevel
        {
            Beginner = 0,
            Normal,
            Hard
        }

        public enum EvPartyNetworkType
        {
            Windows_web = 0,
            Windows_local,
            XBOX_live,
            XBOX_link
        }

        public EvPartyPlayerType m_player_type = EvPartyPlayerType.Single;
        public EvPartyGameMode m_game_mode = EvPartyGameMode.Lottery;
        public EvPartyGameType m_game_type = EvPartyGameType.Single;
        public EvPartyGameLength m_game_length = EvPartyGameLength.BestOf313;
        public EvPartyDifficultyLevel m_difficulty_level = EvPartyDifficultyLevel.Normal;

        /// <summary>
        /// Six slots, enough for three per side. Entries stay null until filled, and MatchIndexes
        /// reads the first four or all six.
        /// </summary>
        public EvPartySelectedCharacterAndBall[] selected_character_array = new EvPartySelectedCharacterAndBall[6];

        public int m_choosen_level = 0;
        public bool m_invert_arrow_axis = false;
        public bool m_invert_camera_axis = false;


        public bool m_full_screen = true;
        public bool m_bloom_on = true;
        public bool m_vibration_on = true;
        public bool m_particles_high = true;
        public bool m_screen_help = true;

        public float m_music_volume = 0.5f;
        public float m_fx_volume = 0.5f;
        public float m_mouse_sensitivity = 2;
        public float m_paddle_sensitivity = 1;

        public int m_resolution_width = 640;
        public int m_resolution_height = 480;
        public SurfaceFormat m_surface_format = SurfaceFormat.Bgra5551;

        /// <summary>
        /// Null until assigned.
        /// </summary>
        public string[] m_networked_player_name;



        public string m_player_name = Resource.DefaultPlayerName.ToString();

        public EvPartyNetworkType m_network_type = EvPartyNetworkType.Windows_local;

        public bool m_no_3d_sounds;

        /// <summary>
        /// One participant's choices. The parameterless constructor gives a human ROXO with the
        /// "earth" ball, five zeroed clothes indexes and the beginner level.
        /// </summary>
        public class EvPartySelectedCharacterAndBall
        {
            public EvSkinnedModelHelper.EvSkinnedModelName m_character_name;

            public string m_ball_name;

            /// <summary>
            /// Five clothes indexes. The full constructor replaces this array with the caller's
            /// array and keeps that same reference.
            /// </summary>
            public int[] m_clothes_array = new int[5];

            public bool m_is_human;
            
            public enum EvCharacterDifficultyLevel
            {
                BEGINNER = 0, 
                AMATEUR,
                PRO,
                LAST_ELT
            }

            /// <summary>
            /// Holds a level of EvCharacterDifficultyLevel; LAST_ELT is a count, not a level.
            /// </summary>
            public EvCharacterDifficultyLevel m_is_normal_difficulty;

            public EvPartySelectedCharacterAndBall(EvSkinnedModelHelper.EvSkinnedModelName a_character_name,
                string a_ball_name, int[] a_clothes_array, bool a_is_human, EvCharacterDifficultyLevel a_difficulty)
            {
                m_character_name = a_character_name;
                m_ball_name = a_ball_name;
                m_clothes_array = a_clothes_array;
                m_is_human = a_is_human;
                m_is_normal_difficulty = a_difficulty;
            }
            public EvPartySelectedCharacterAndBall()
            {
                m_character_name = EvSkinnedModelHelper.EvSkinnedModelName.ROXO;
                m_ball_name = "earth";
                m_clothes_array = new int[5];
                m_is_human = true;
                m_is_normal_difficulty = EvCharacterDifficultyLevel.BEGINNER;
            }
        }


        /// <summary>
        /// Reorders the slots in place. Game types other than Double and Triple leave them as they
        /// are.
        /// </summary>
        public void MatchIndexes()
        {
     
            
            switch (m_game_type)
            {
                /// List of the balls of the characters set: 
                /// - 0 singleplayer player / or left team, if multiplayer
                /// - 1 multiplayer right team n°1
                /// - 2 multiplayer right team n°2
                /// - 3 multiplayer right team n°3

                /// List of the characters set: 
                /// - 0 singleplayer player
                /// - 1 multiplayer left team n°1
                /// - 2 multiplayer right team n°1
                /// - 3 multiplayer left team n°2
                /// - 4 multiplayer right team n°2
                /// - 5 multiplayer right team n°3

                case EvPartyGameType.Double:
                    // A copy is needed because writing into the array while still reading it would
                    // overwrite entries not yet moved. CopyTo copies references, so both arrays
                    // share the same objects.
                    EvPartySelectedCharacterAndBall[] double_selected_array = new EvPartySelectedCharacterAndBall[selected_character_array.Length];
                    selected_character_array.CopyTo(double_selected_array, 0);

                    // Only slots 1 and 2 swap, so A,B,C,D becomes A,C,B,D and slots 4 and 5 are
                    // untouched. A second call swaps them back.
                    for(int i = 0; i < 4; ++i)
                    {
                        switch (i)
                        {
                            case 0:
                                selected_character_array[i] = double_selected_array[0];
                                break;
                            case 1:
                                selected_character_array[i] = double_selected_array[2];
                                break;
                            case 2:
                                selected_character_array[i] = double_selected_array[1];
                                break;
                            case 3:
                                selected_character_array[i] = double_selected_array[3];
                                break;

                        }
                    }

                    break;

                case EvPartyGameType.Triple:
                    EvPartySelectedCharacterAndBall[] triple_selected_array = new EvPartySelectedCharacterAndBall[selected_character_array.Length];
                    selected_character_array.CopyTo(triple_selected_array, 0);

                    // Interleaves the first three slots with the last three, so A,B,C,D,E,F
                    // becomes A,D,B,E,C,F. Unlike the double swap, a second call does not restore
                    // the order; it gives A,E,D,C,B,F.
                    for(int i = 0; i < 6; ++i)
                    {
						switch(i)
						{
							case 0:
								selected_character_array[i] = triple_selected_array[0];
								break;
							case 1:
								selected_character_array[i] = triple_selected_array[3];
								break;
							case 2:
								selected_character_array[i] = triple_selected_array[1];
								break;
							case 3:
								selected_character_array[i] = triple_selected_array[4];
								break;
							case 4:
								selected_character_array[i] = triple_selected_array[2];
								break;
							case 5:
								selected_character_array[i] = triple_selected_array[5];
								break;

						}
                    }


                    break;


            }
        }
    }
}
