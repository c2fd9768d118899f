namespace Evolution {
    using System;
    
    
    /// <summary>
    ///   Une classe de ressource fortement typée destinée, entre autres choses, à effectuer une recherche
    ///   des chaînes localisées.
    /// </summary>
    // Cette classe a été générée automatiquement par la classe StronglyTypedResourceBuilder
    // à l'aide d'un outil, tel que ResGen ou Visual Studio.
    // Pour ajouter ou supprimer un membre, modifiez votre fichier .ResX, puis relancez ResGen
    // avec l'option /str ou régénérez votre projet VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ResourcePetanque {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ResourcePetanque() {
        }
        
        /// <summary>
        ///   Retourne l'instance ResourceManager mise en cache utilisée par cette classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Evolution.ResourcePetanque", typeof(ResourcePetanque).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Remplace la propriété CurrentUICulture du thread actuel pour toutes
        ///   les recherches de ressources à l'aide de cette classe de ressource fortement typée.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Achievements.
        /// </summary>
        internal static string Achievements {
            get {
                return ResourceManager.GetString("Achievements", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Achievements State.
        /// </summary>
        internal static string AchievementsState {
            get {
                return ResourceManager.GetString("AchievementsState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Back.
        /// </summary>
        internal static string Back {
            get {
                return ResourceManager.GetString("Back", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Exit to Live Arcade.
        /// </summary>
        internal static string BackToLiveArcade {
            get {
                return ResourceManager.GetString("BackToLiveArcade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Back To Live Arcade State.
        /// </summary>
        internal static string BackToLiveArcadeState {
            get {
                return ResourceManager.GetString("BackToLiveArcadeState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à 13 points en 2 sets gagnants.
        /// </summary>
        internal static string BestOf13 {
            get {
                return ResourceManager.GetString("BestOf13", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à 13 points en 2 sets gagnants.
        /// </summary>
        internal static string BestOf13State {
            get {
                return ResourceManager.GetString("BestOf13State", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Bloom.
        /// </summary>
        internal static string Bloom {
            get {
                return ResourceManager.GetString("Bloom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Bloom Effect.
        /// </summary>
        internal static string BloomState {
            get {
                return ResourceManager.GetString("BloomState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Buy the Game.
        /// </summary>
        internal static string BuyTheGame {
            get {
                return ResourceManager.GetString("BuyTheGame", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Change Clothes.
        /// </summary>
        internal static string ChangeClothes {
            get {
                return ResourceManager.GetString("ChangeClothes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Change person&apos;s part of your home-made horse.
        /// </summary>
        internal static string ChangePart {
            get {
                return ResourceManager.GetString("ChangePart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Change Camera View.
        /// </summary>
        internal static string ChangeView {
            get {
                return ResourceManager.GetString("ChangeView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Choose ball.
        /// </summary>
        internal static string ChooseBall {
            get {
                return ResourceManager.GetString("ChooseBall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Choose Character.
        /// </summary>
        internal static string ChooseCharacter {
            get {
                return ResourceManager.GetString("ChooseCharacter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Color mode.
        /// </summary>
        internal static string Color {
            get {
                return ResourceManager.GetString("Color", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à  16 bits.
        /// </summary>
        internal static string Color16Bit {
            get {
                return ResourceManager.GetString("Color16Bit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à  32 bits.
        /// </summary>
        internal static string Color32Bit {
            get {
                return ResourceManager.GetString("Color32Bit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Computer stops lottery.
        /// </summary>
        internal static string ComputerStopsLottery {
            get {
                return ResourceManager.GetString("ComputerStopsLottery", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Continue.
        /// </summary>
        internal static string Continue {
            get {
                return ResourceManager.GetString("Continue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Player vs. CPU.
        /// </summary>
        internal static string CpuHuman {
            get {
                return ResourceManager.GetString("CpuHuman", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Player vs. CPU.
        /// </summary>
        internal static string CpuPlayer {
            get {
                return ResourceManager.GetString("CpuPlayer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Show Credits.
        /// </summary>
        internal static string Credits {
            get {
                return ResourceManager.GetString("Credits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Shows credits.
        /// </summary>
        internal static string CreditsState {
            get {
                return ResourceManager.GetString("CreditsState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Switch to Crouched.
        /// </summary>
        internal static string Crouch {
            get {
                return ResourceManager.GetString("Crouch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Beginner.
        /// </summary>
        internal static string DifficultyBeginner {
            get {
                return ResourceManager.GetString("DifficultyBeginner", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Hard.
        /// </summary>
        internal static string DifficultyHard {
            get {
                return ResourceManager.GetString("DifficultyHard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Difficulty level.
        /// </summary>
        internal static string DifficultyLevel {
            get {
                return ResourceManager.GetString("DifficultyLevel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Normal.
        /// </summary>
        internal static string DifficultyNormal {
            get {
                return ResourceManager.GetString("DifficultyNormal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Double.
        /// </summary>
        internal static string Double {
            get {
                return ResourceManager.GetString("Double", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Doubles scoring.
        /// </summary>
        internal static string DoubleState {
            get {
                return ResourceManager.GetString("DoubleState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Ex æquo.
        /// </summary>
        internal static string DrawScore {
            get {
                return ResourceManager.GetString("DrawScore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à End Game.
        /// </summary>
        internal static string EndGame {
            get {
                return ResourceManager.GetString("EndGame", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à F I N A L   S C O R E.
        /// </summary>
        internal static string FinalScore {
            get {
                return ResourceManager.GetString("FinalScore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Full screen.
        /// </summary>
        internal static string FullScreen {
            get {
                return ResourceManager.GetString("FullScreen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Full screen.
        /// </summary>
        internal static string FullScreenState {
            get {
                return ResourceManager.GetString("FullScreenState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à DX and FX volume.
        /// </summary>
        internal static string FxVolume {
            get {
                return ResourceManager.GetString("FxVolume", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à DX and FX volume.
        /// </summary>
        internal static string FxVolumeState {
            get {
                return ResourceManager.GetString("FxVolumeState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Game length.
        /// </summary>
        internal static string GameLength {
            get {
                return ResourceManager.GetString("GameLength", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Game mode.
        /// </summary>
        internal static string GameMode {
            get {
                return ResourceManager.GetString("GameMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Ground mode.
        /// </summary>
        internal static string GroundMode {
            get {
                return ResourceManager.GetString("GroundMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Ground mode.
        /// </summary>
        internal static string GroundModeState {
            get {
                return ResourceManager.GetString("GroundModeState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Help.
        /// </summary>
        internal static string Help {
            get {
                return ResourceManager.GetString("Help", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Controls.
        /// </summary>
        internal static string HelpControls {
            get {
                return ResourceManager.GetString("HelpControls", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Shows help on controls.
        /// </summary>
        internal static string HelpControlsState {
            get {
                return ResourceManager.GetString("HelpControlsState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Magic balls.
        /// </summary>
        internal static string HelpMagicBalls {
            get {
                return ResourceManager.GetString("HelpMagicBalls", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Shows help on magic balls.
        /// </summary>
        internal static string HelpMagicBallsState {
            get {
                return ResourceManager.GetString("HelpMagicBallsState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Shows help onscreen.
        /// </summary>
        internal static string HelpState {
            get {
                return ResourceManager.GetString("HelpState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Human.
        /// </summary>
        internal static string HumanPlayer {
            get {
                return ResourceManager.GetString("HumanPlayer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Invert Arrow Axis.
        /// </summary>
        internal static string InvertArrowAxis {
            get {
                return ResourceManager.GetString("InvertArrowAxis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Invert is on.
        /// </summary>
        internal static string InvertArrowAxisState {
            get {
                return ResourceManager.GetString("InvertArrowAxisState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Invert Camera Axis.
        /// </summary>
        internal static string InvertCameraAxis {
            get {
                return ResourceManager.GetString("InvertCameraAxis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Invert is on.
        /// </summary>
        internal static string InvertCameraAxisState {
            get {
                return ResourceManager.GetString("InvertCameraAxisState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Jack out !.
        /// </summary>
        internal static string JackOut {
            get {
                return ResourceManager.GetString("JackOut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Jack outside of the field.
        ///Please throw it again..
        /// </summary>
        internal static string JackOutside {
            get {
                return ResourceManager.GetString("JackOutside", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à The Left Team will throw the jack.
        /// </summary>
        internal static string JackThrowLeft {
            get {
                return ResourceManager.GetString("JackThrowLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Jack has been thrown for the 3rd time..
        ///Throw it again..
        /// </summary>
        internal static string JackThrown3Times {
            get {
                return ResourceManager.GetString("JackThrown3Times", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Leader Boards.
        /// </summary>
        internal static string LeaderBoards {
            get {
                return ResourceManager.GetString("LeaderBoards", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Shows Leader Boards.
        /// </summary>
        internal static string LeaderBoardsState {
            get {
                return ResourceManager.GetString("LeaderBoardsState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée.
        /// </summary>
        internal static string LIN_PART_0 {
            get {
                return ResourceManager.GetString("LIN_PART_0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée.
        /// </summary>
        internal static string LIN_PART_1 {
            get {
                return ResourceManager.GetString("LIN_PART_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée.
        /// </summary>
        internal static string LIN_PART_2 {
            get {
                return ResourceManager.GetString("LIN_PART_2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée.
        /// </summary>
        internal static string LIN_PART_3 {
            get {
                return ResourceManager.GetString("LIN_PART_3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée.
        /// </summary>
        internal static string LIN_PART_4 {
            get {
                return ResourceManager.GetString("LIN_PART_4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Local Network network.
        /// </summary>
        internal static string LocalNetwork {
            get {
                return ResourceManager.GetString("LocalNetwork", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Local Network play.
        /// </summary>
        internal static string LocalNetworkState {
            get {
                return ResourceManager.GetString("LocalNetworkState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Lottery mode.
        /// </summary>
        internal static string LotteryMode {
            get {
                return ResourceManager.GetString("LotteryMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Lottery mode.
        /// </summary>
        internal static string LotteryModeState {
            get {
                return ResourceManager.GetString("LotteryModeState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée.
        /// </summary>
        internal static string MIRA_PART_0 {
            get {
                return ResourceManager.GetString("MIRA_PART_0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée.
        /// </summary>
        internal static string MIRA_PART_1 {
            get {
                return ResourceManager.GetString("MIRA_PART_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée.
        /// </summary>
        internal static string MIRA_PART_2 {
            get {
                return ResourceManager.GetString("MIRA_PART_2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée.
        /// </summary>
        internal static string MIRA_PART_3 {
            get {
                return ResourceManager.GetString("MIRA_PART_3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée.
        /// </summary>
        internal static string MIRA_PART_4 {
            get {
                return ResourceManager.GetString("MIRA_PART_4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Mouse sensitivity.
        /// </summary>
        internal static string MouseSensitivity {
            get {
                return ResourceManager.GetString("MouseSensitivity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Mouse sensitivity.
        /// </summary>
        internal static string MouseSensitivityState {
            get {
                return ResourceManager.GetString("MouseSensitivityState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable to Move Magic Ball.
        /// </summary>
        internal static string MoveTarget {
            get {
                return ResourceManager.GetString("MoveTarget", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Player vs Player.
        /// </summary>
        internal static string MultiPlayer {
            get {
                return ResourceManager.GetString("MultiPlayer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Play Link.
        /// </summary>
        internal static string MultiPlayerParty {
            get {
                return ResourceManager.GetString("MultiPlayerParty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Human vs Human.
        /// </summary>
        internal static string MultiPlayerState {
            get {
                return ResourceManager.GetString("MultiPlayerState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à  Music  volume.
        /// </summary>
        internal static string MusicVolume {
            get {
                return ResourceManager.GetString("MusicVolume", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à  Music  volume.
        /// </summary>
        internal static string MusicVolumeState {
            get {
                return ResourceManager.GetString("MusicVolumeState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Beginner.
        /// </summary>
        internal static string NetStateDifficultyBeginner {
            get {
                return ResourceManager.GetString("NetStateDifficultyBeginner", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Hard.
        /// </summary>
        internal static string NetStateDifficultyHard {
            get {
                return ResourceManager.GetString("NetStateDifficultyHard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Normal.
        /// </summary>
        internal static string NetStateDifficultyNormal {
            get {
                return ResourceManager.GetString("NetStateDifficultyNormal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Next team will throw the jack.
        /// </summary>
        internal static string NextTeamWillThrowJack {
            get {
                return ResourceManager.GetString("NextTeamWillThrowJack", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à 3D Sounds.
        /// </summary>
        internal static string No3DSounds {
            get {
                return ResourceManager.GetString("No3DSounds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Sounds are disabled.
        /// </summary>
        internal static string No3DSoundsState {
            get {
                return ResourceManager.GetString("No3DSoundsState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à On Screen Help.
        /// </summary>
        internal static string OnScreenHelp {
            get {
                return ResourceManager.GetString("OnScreenHelp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Help is onscreen.
        /// </summary>
        internal static string OnScreenHelpState {
            get {
                return ResourceManager.GetString("OnScreenHelpState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Options.
        /// </summary>
        internal static string Options {
            get {
                return ResourceManager.GetString("Options", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Toggle onscreen help.
        /// </summary>
        internal static string OptionsHelp {
            get {
                return ResourceManager.GetString("OptionsHelp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Toggle onscreen help.
        /// </summary>
        internal static string OptionsHelpState {
            get {
                return ResourceManager.GetString("OptionsHelpState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Paddle sensitivity.
        /// </summary>
        internal static string PaddleSensitivity {
            get {
                return ResourceManager.GetString("PaddleSensitivity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Paddle sensitivity.
        /// </summary>
        internal static string PaddleSensitivityState {
            get {
                return ResourceManager.GetString("PaddleSensitivityState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Particles.
        /// </summary>
        internal static string Particles {
            get {
                return ResourceManager.GetString("Particles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Particles are active.
        /// </summary>
        internal static string ParticlesState {
            get {
                return ResourceManager.GetString("ParticlesState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Play that ball !.
        /// </summary>
        internal static string PlayBall {
            get {
                return ResourceManager.GetString("PlayBall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Enter your name !.
        /// </summary>
        internal static string PlayerEntersName {
            get {
                return ResourceManager.GetString("PlayerEntersName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à For your information the
        ///next team will be changed now !.
        /// </summary>
        internal static string PlayerHasChanged {
            get {
                return ResourceManager.GetString("PlayerHasChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Player has to take a decision !.
        /// </summary>
        internal static string PlayerTakeADecision {
            get {
                return ResourceManager.GetString("PlayerTakeADecision", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Press A to continue..
        /// </summary>
        internal static string PressAToContinue {
            get {
                return ResourceManager.GetString("PressAToContinue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Press &quot;A&quot; to throw.
        /// </summary>
        internal static string PressAToThrow {
            get {
                return ResourceManager.GetString("PressAToThrow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Use &quot; B &quot; to change player.
        /// </summary>
        internal static string PressBToChangePlayer {
            get {
                return ResourceManager.GetString("PressBToChangePlayer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à PurePetanque+
        ///.NET XNA Rulez On The Xbox 360 !.
        /// </summary>
        internal static string PurePetanque {
            get {
                return ResourceManager.GetString("PurePetanque", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à PurePetanque +.
        /// </summary>
        internal static string PurePetanqueState {
            get {
                return ResourceManager.GetString("PurePetanqueState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Ready.
        /// </summary>
        internal static string Ready {
            get {
                return ResourceManager.GetString("Ready", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Ready To Play ?.
        /// </summary>
        internal static string ReadyToPlay {
            get {
                return ResourceManager.GetString("ReadyToPlay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à True size.
        /// </summary>
        internal static string RealSize {
            get {
                return ResourceManager.GetString("RealSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à True size.
        /// </summary>
        internal static string RealSizeState {
            get {
                return ResourceManager.GetString("RealSizeState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Resolution.
        /// </summary>
        internal static string Resolution {
            get {
                return ResourceManager.GetString("Resolution", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Return to Windows.
        /// </summary>
        internal static string ReturnToWindows {
            get {
                return ResourceManager.GetString("ReturnToWindows", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Return to Windows State.
        /// </summary>
        internal static string ReturnToWindowsState {
            get {
                return ResourceManager.GetString("ReturnToWindowsState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable to Rotate Camera Around Jack.
        /// </summary>
        internal static string RotateAroundJack {
            get {
                return ResourceManager.GetString("RotateAroundJack", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Round SCORE.
        /// </summary>
        internal static string RoundScore {
            get {
                return ResourceManager.GetString("RoundScore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée.
        /// </summary>
        internal static string ROXO_PART_0 {
            get {
                return ResourceManager.GetString("ROXO_PART_0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée.
        /// </summary>
        internal static string ROXO_PART_1 {
            get {
                return ResourceManager.GetString("ROXO_PART_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée.
        /// </summary>
        internal static string ROXO_PART_2 {
            get {
                return ResourceManager.GetString("ROXO_PART_2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée.
        /// </summary>
        internal static string ROXO_PART_3 {
            get {
                return ResourceManager.GetString("ROXO_PART_3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée.
        /// </summary>
        internal static string ROXO_PART_4 {
            get {
                return ResourceManager.GetString("ROXO_PART_4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Score.
        /// </summary>
        internal static string Score {
            get {
                return ResourceManager.GetString("Score", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Select.
        /// </summary>
        internal static string Select {
            get {
                return ResourceManager.GetString("Select", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Selection of the character.
        /// </summary>
        internal static string SelectCharacter {
            get {
                return ResourceManager.GetString("SelectCharacter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Simple, double, triple.
        /// </summary>
        internal static string SelectGameType {
            get {
                return ResourceManager.GetString("SelectGameType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Beginner, normal, hard..
        /// </summary>
        internal static string SelectLevel {
            get {
                return ResourceManager.GetString("SelectLevel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Select other magic ball..
        /// </summary>
        internal static string SelectNextMagicBall {
            get {
                return ResourceManager.GetString("SelectNextMagicBall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Use &quot;LB&quot; or &quot;RB&quot; to select player slot.
        /// </summary>
        internal static string SelectPlayerSlot {
            get {
                return ResourceManager.GetString("SelectPlayerSlot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à To 1.
        /// </summary>
        internal static string SetCount_0 {
            get {
                return ResourceManager.GetString("SetCount_0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Sets.
        /// </summary>
        internal static string SetCount_1 {
            get {
                return ResourceManager.GetString("SetCount_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée.
        /// </summary>
        internal static string SIMBA_PART_0 {
            get {
                return ResourceManager.GetString("SIMBA_PART_0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée.
        /// </summary>
        internal static string SIMBA_PART_1 {
            get {
                return ResourceManager.GetString("SIMBA_PART_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée.
        /// </summary>
        internal static string SIMBA_PART_2 {
            get {
                return ResourceManager.GetString("SIMBA_PART_2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée.
        /// </summary>
        internal static string SIMBA_PART_3 {
            get {
                return ResourceManager.GetString("SIMBA_PART_3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée.
        /// </summary>
        internal static string SIMBA_PART_4 {
            get {
                return ResourceManager.GetString("SIMBA_PART_4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Single.
        /// </summary>
        internal static string Single {
            get {
                return ResourceManager.GetString("Single", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à 13 points en 2 sets gagnants.
        /// </summary>
        internal static string Single13 {
            get {
                return ResourceManager.GetString("Single13", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à 13 points.
        /// </summary>
        internal static string Single13State {
            get {
                return ResourceManager.GetString("Single13State", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à 7 points simple.
        /// </summary>
        internal static string Single7 {
            get {
                return ResourceManager.GetString("Single7", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à 7 points.
        /// </summary>
        internal static string Single7State {
            get {
                return ResourceManager.GetString("Single7State", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Single Player.
        /// </summary>
        internal static string SinglePlayer {
            get {
                return ResourceManager.GetString("SinglePlayer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Single Player Game.
        /// </summary>
        internal static string SinglePlayerState {
            get {
                return ResourceManager.GetString("SinglePlayerState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Single game.
        /// </summary>
        internal static string SingleState {
            get {
                return ResourceManager.GetString("SingleState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Skip animation.
        /// </summary>
        internal static string SkipAnimation {
            get {
                return ResourceManager.GetString("SkipAnimation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Switch to Standing.
        /// </summary>
        internal static string Stand {
            get {
                return ResourceManager.GetString("Stand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Start Game.
        /// </summary>
        internal static string StartGame {
            get {
                return ResourceManager.GetString("StartGame", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Press &quot;A&quot; to stop magic balls.
        /// </summary>
        internal static string StopLottery {
            get {
                return ResourceManager.GetString("StopLottery", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée.
        /// </summary>
        internal static string SVEN_PART_0 {
            get {
                return ResourceManager.GetString("SVEN_PART_0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée.
        /// </summary>
        internal static string SVEN_PART_1 {
            get {
                return ResourceManager.GetString("SVEN_PART_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée.
        /// </summary>
        internal static string SVEN_PART_2 {
            get {
                return ResourceManager.GetString("SVEN_PART_2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée.
        /// </summary>
        internal static string SVEN_PART_3 {
            get {
                return ResourceManager.GetString("SVEN_PART_3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée.
        /// </summary>
        internal static string SVEN_PART_4 {
            get {
                return ResourceManager.GetString("SVEN_PART_4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Team.
        /// </summary>
        internal static string Team {
            get {
                return ResourceManager.GetString("Team", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Remaining balls.
        /// </summary>
        internal static string TeamRemainingBalls {
            get {
                return ResourceManager.GetString("TeamRemainingBalls", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Scores this round.
        /// </summary>
        internal static string TeamScoresThisRound {
            get {
                return ResourceManager.GetString("TeamScoresThisRound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Team Won !.
        /// </summary>
        internal static string TeamWon {
            get {
                return ResourceManager.GetString("TeamWon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Team Won Set !.
        /// </summary>
        internal static string TeamWonSet {
            get {
                return ResourceManager.GetString("TeamWonSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Congratulations !
        ///Team Won !!!.
        /// </summary>
        internal static string TeamWonTheGame {
            get {
                return ResourceManager.GetString("TeamWonTheGame", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Press Start To Throw the Ball.
        /// </summary>
        internal static string ThrowBall {
            get {
                return ResourceManager.GetString("ThrowBall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à CPU is thinking.
        ///Please wait...
        /// </summary>
        internal static string ThrowBallCPU {
            get {
                return ResourceManager.GetString("ThrowBallCPU", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Throw the Jack.
        /// </summary>
        internal static string ThrowJack {
            get {
                return ResourceManager.GetString("ThrowJack", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à CPU is throwing the jack.
        ///Please wait...
        /// </summary>
        internal static string ThrowJackCPU {
            get {
                return ResourceManager.GetString("ThrowJackCPU", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Training.
        /// </summary>
        internal static string Training {
            get {
                return ResourceManager.GetString("Training", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à No Score.
        /// </summary>
        internal static string TrainingState {
            get {
                return ResourceManager.GetString("TrainingState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Trajectory height.
        /// </summary>
        internal static string TrajectoryHeight {
            get {
                return ResourceManager.GetString("TrajectoryHeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Triple.
        /// </summary>
        internal static string Triple {
            get {
                return ResourceManager.GetString("Triple", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Triples scoring.
        /// </summary>
        internal static string TripleState {
            get {
                return ResourceManager.GetString("TripleState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Unlock Full Game !.
        /// </summary>
        internal static string UnlockFullGame {
            get {
                return ResourceManager.GetString("UnlockFullGame", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Unlocks full game from trial mode.
        /// </summary>
        internal static string UnlockFullGameState {
            get {
                return ResourceManager.GetString("UnlockFullGameState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à UnSelect Magic Ball.
        /// </summary>
        internal static string UnSelectMagicBall {
            get {
                return ResourceManager.GetString("UnSelectMagicBall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Validate Settings.
        /// </summary>
        internal static string ValidateSettings {
            get {
                return ResourceManager.GetString("ValidateSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Validate the settings.
        /// </summary>
        internal static string ValidateSettingsState {
            get {
                return ResourceManager.GetString("ValidateSettingsState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Vibration.
        /// </summary>
        internal static string Vibration {
            get {
                return ResourceManager.GetString("Vibration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à No vibration.
        /// </summary>
        internal static string VibrationState {
            get {
                return ResourceManager.GetString("VibrationState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Waiting For Players.
        /// </summary>
        internal static string WaitingForPlayers {
            get {
                return ResourceManager.GetString("WaitingForPlayers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Web network.
        /// </summary>
        internal static string WebNetwork {
            get {
                return ResourceManager.GetString("WebNetwork", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Web Network play.
        /// </summary>
        internal static string WebNetworkState {
            get {
                return ResourceManager.GetString("WebNetworkState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Zoom In/Out.
        /// </summary>
        internal static string ZoomInOut {
            get {
                return ResourceManager.GetString("ZoomInOut", resourceCulture);
            }
        }
    }
}
