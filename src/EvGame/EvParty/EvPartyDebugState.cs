using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

using Evolution.EvCameras;
using Evolution.EvHelpers;

namespace Evolution.EvGame.EvParty
{
    /// <summary>
    /// Debug party state: swaps to a free camera and returns to the previous state when the debug
    /// button is pressed again.
    /// </summary>
    class EvPartyDebugState : EvPartyState
    {
        #region Constructors and Destructor

        /// <summary>
        /// Creates an instance of parties in debug mode
        /// </summary>
        /// <param name="a_party">party the state belongs to</param>
        /// <param name="a_state_manager">manager of the party states</param>
        public EvPartyDebugState(EvParty a_party, EvPartyStateManager a_state_manager)
            : base(a_party, a_state_manager)
        {
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Initializes the debug state
        /// </summary>
        public override void Start()
        {
            // Initializes the base state
            base.Start();

            // Free camera
            EvCameraData free_data = new EvCameraData(EvCameraManager.Position, EvCameraManager.Position, EvCameraManager.Yaw, EvCameraManager.Pitch, 10.0f, true);
            // The free camera starts from the current position, yaw and pitch, so the view does
            // not jump on entry.
            EvCameraManager.SetNextCameraState(EvCameraManager.CameraType.FREE_CAMERA, free_data);
        }

        /// <summary>
        /// Updates the debug state
        /// </summary>
        public override void Update() 
        {
            UpdateBase();

            if (EvParty.IsDebugButtonPushed())
            {
                // Leaving restores whatever state was active before debug mode was entered.
                m_state_manager.SetPreviousState();
            }
        }

        public override void Render()
        {
            // The jack and teams draw before the base render.
            m_party.RenderJack();
            m_party.RenderTeams();
            base.Render();
        }
        #endregion
    }
}
