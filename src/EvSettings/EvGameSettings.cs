/*
 * Holds the settings a game screen is built from: the level name, the player count, six player
 * slots and six fixed starting positions. Each slot has a character, ball, clothes, difficulty and
 * a human or computer flag. The constructor fills every slot and position with defaults.
 * Initialize then copies the level and the per-player choices made on the party screen into those
 * slots, so it relies on the constructor having created all six.
 */
using Microsoft.Xna.Framework;
using Evolution.EvGame.EvParty;
using Evolution.EvGameState;
using Evolution.EvHelpers;
using static Evolution.EvHelpers.EvSkinnedModelHelper;

namespace Evolution.EvSettings
{
    /// <summary>
    /// Settings qui seront utilisés pour créer l'écran de jeu.
    /// Ainsi, leur modification n'affectera pas l'écran de jeu en cours.
    /// </summary>
    public class EvGameSettings : EvSettings
    {
        /// <summary>
        /// One player slot. ClothesArray starts as five zeros and IsHumanPlayer as true until
        /// Initialize overwrites them from a selection.
        /// </summary>
        public class PlayerSettings
        {
            public string PlayerName;
            public EvSkinnedModelHelper.EvSkinnedModelName CharacterFileName;
            public string BallFileName;
            public EvPartyGlobal.EvPartySelectedCharacterAndBall.EvCharacterDifficultyLevel IsNormalDifficulty;
            public int[] ClothesArray = new int[5];
            public bool IsHumanPlayer = true;
        }

        /// <summary>
        /// Starting place of one slot: a world position and a rotation about the Y axis.
        /// </summary>
        public class PlayerPosition
        {
            public Vector3 PlayerPos;
            public float YRotation;
        }

        /// <summary>
        /// Indexed by m_choosen_level in Initialize; a value outside 0 to 3 throws
        /// IndexOutOfRangeException.
        /// </summary>
        public readonly string[] m_level_name_array = new string[4] { "level01", "level02", "level03", "level04" };
        /// <summary>
        /// Six slots, one per possible player. The constructor creates all of them, which
        /// Initialize needs because it writes slot fields without a null check.
        /// </summary>
        public PlayerSettings[] PlayerSettingsArray = new PlayerSettings[6];
        /// <summary>
        /// The constructor replaces this with m_level_name_array[0], so a fresh instance starts on
        /// level01, not level04.
        /// </summary>
        public string LevelFileName = "level04";

        /// <summary>
        /// Initialize sets this to twice m_game_type: a game type of 2 gives 4 players in slots 0
        /// to 3. A game type above 3 would ask for more than six slots and throw.
        /// </summary>
        public int PlayerCount = 4;

        /// <summary>
        /// Ne pas toucher sauf pour debugger les possibles problèmes de positions
        /// </summary>
        public Vector3 ArrowPosition = new Vector3(-6, 100, -700);
        /// <summary>
        /// Slot 0 starts alone on the negative Z side with rotation 0, while slots 1 to 5 start on
        /// the positive Z side with rotations from 165 to 195.
        /// </summary>
        public PlayerPosition[] PlayerPositionsArray = new PlayerPosition[6];

        #region Constructors

        /// <summary>
        /// Default Constructor: Init data
        /// </summary>
        public EvGameSettings()
            : base()
        {
            // Each slot gets its own default ball and character; slots 2 and 4 share the
            // plain_metal ball.
            PlayerSettingsArray[0] = new PlayerSettings();
            PlayerSettingsArray[0].BallFileName = "boules\\pirate";
            PlayerSettingsArray[0].CharacterFileName = EvSkinnedModelName.SIMBA;
            PlayerSettingsArray[1] = new PlayerSettings();
            PlayerSettingsArray[1].BallFileName = "boules\\earth";
            PlayerSettingsArray[1].CharacterFileName = EvSkinnedModelName.ROXO;
            PlayerSettingsArray[2] = new PlayerSettings();
            PlayerSettingsArray[2].BallFileName = "boules\\plain_metal";
            PlayerSettingsArray[2].CharacterFileName = EvSkinnedModelName.LINYAO;
            PlayerSettingsArray[3] = new PlayerSettings();
            PlayerSettingsArray[3].BallFileName = "boules\\flowers";
            PlayerSettingsArray[3].CharacterFileName = EvSkinnedModelName.MIRA;
            PlayerSettingsArray[4] = new PlayerSettings();
            PlayerSettingsArray[4].BallFileName = "boules\\plain_metal";
            PlayerSettingsArray[4].CharacterFileName = EvSkinnedModelName.SVEN;
            PlayerSettingsArray[5] = new PlayerSettings();
            PlayerSettingsArray[5].BallFileName = "boules\\golden_nugget";
            PlayerSettingsArray[5].CharacterFileName = EvSkinnedModelName.PATRICK;
            // These three lines restate field initialisers; only LevelFileName changes, from
            // level04 to level01.
            LevelFileName = m_level_name_array[0];
            PlayerCount = 4;
            ArrowPosition = new Vector3(-6, 100, -700);
            PlayerPositionsArray[0] = new PlayerPosition();
            PlayerPositionsArray[0].PlayerPos = new Vector3(0, 0, -800);
            PlayerPositionsArray[0].YRotation = 0;
            PlayerPositionsArray[1] = new PlayerPosition();
            PlayerPositionsArray[1].PlayerPos = new Vector3(400, 0, 850);
            PlayerPositionsArray[1].YRotation = 195;
            PlayerPositionsArray[2] = new PlayerPosition();
            PlayerPositionsArray[2].PlayerPos = new Vector3(200, 0, 1000);
            PlayerPositionsArray[2].YRotation = 185;
            PlayerPositionsArray[3] = new PlayerPosition();
            PlayerPositionsArray[3].PlayerPos = new Vector3(-400, 0, 850);
            PlayerPositionsArray[3].YRotation = 165;
            PlayerPositionsArray[4] = new PlayerPosition();
            PlayerPositionsArray[4].PlayerPos = new Vector3(-300, 0, 950);
            PlayerPositionsArray[4].YRotation = 170;
            PlayerPositionsArray[5] = new PlayerPosition();
            PlayerPositionsArray[5].PlayerPos = new Vector3(-200, 0, 1000);
            PlayerPositionsArray[5].YRotation = 175;
        }

        #endregion Constructors

        /// <summary>
        /// Initialisation des settings correspondant aux choix pris à
        /// l'écran party.
        /// </summary>
        /// <remarks>
        /// A noter que les choix pour les positions ne devraient pas
        /// varier entre les matchs.
        /// </remarks>
        /// <param name="a_setting">Classe des choix pris à l'écran party</param>
        internal void Initialize(EvPartyGlobal a_setting)
        {
            // Only level and player data change here; ArrowPosition and the starting positions
            // keep their constructor values.
            LevelFileName = m_level_name_array[a_setting.m_choosen_level];
            PlayerCount = (int)a_setting.m_game_type * 2;

            // Slots at or beyond PlayerCount keep what they already held. A null entry in
            // selected_character_array also leaves its slot unchanged, holding either the defaults
            // or an earlier match's choices.
            for (int i = 0; i < PlayerCount; i++)
            {
                if (a_setting.selected_character_array[i] != null)
                {
                    PlayerSettingsArray[i].CharacterFileName =
                        a_setting.selected_character_array[i].m_character_name;
                    PlayerSettingsArray[i].BallFileName =
                        a_setting.selected_character_array[i].m_ball_name;
                    PlayerSettingsArray[i].ClothesArray =
                        a_setting.selected_character_array[i].m_clothes_array;
                    PlayerSettingsArray[i].IsHumanPlayer = a_setting.selected_character_array[i].m_is_human;
                    PlayerSettingsArray[i].IsNormalDifficulty =
                        a_setting.selected_character_array[i].m_is_normal_difficulty;
                }
            }
        }

    }

}
