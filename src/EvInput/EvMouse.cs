/*
 * Exposes mouse state as static members that always report a resting, unpressed mouse. Every
 * button query returns false, position and relative moves return Point.Zero and the wheel returns
 * 0. Setters discard their value and Update does nothing, so code reading these members never sees
 * a click or any movement.
 */
using Microsoft.Xna.Framework;

namespace Evolution.EvInput
{
    /// <summary>
    /// Gestionnaire de la souris abstrait du matériel utilisé.
    /// </summary>
	internal class EvMouse
	{
		#region Constantes

		/// <summary>
		/// Latence avant d'accélérer les déplacements de la souris droite.
		/// </summary>
		private const float MOUSE_LATENCE_ACTIVATION = 1f;

		#endregion Constantes


		#region Accesseurs

		/// <summary>
		/// Position de la souris.
		/// </summary>
		/// <value>Position en pixels par rapport au coin supérieur gauche
		/// du viewport.</value>
		public static Point MousePos
		{
			// Always the origin of the viewport, whatever was assigned.
			get { return Point.Zero; }
			// The assigned position is discarded, so a later read still returns Point.Zero.
			set {; }
		}

		/// <summary>
		/// Bouton gauche pressé ?
		/// </summary>
		/// <value>true si le bouton gauche est pressé.</value>
		public static bool LeftButtonPressed
		{
            // Always false, like every other button query here, so a caller never sees a press, a
            // just-pressed edge or a just-released edge.
            get { return false; }
		}

		/// <summary>
		/// Bouton gauche est pressé.
		/// </summary>
		/// <value>true si un bouton gauche est pressé.</value>
		public static bool LeftButtonJustPressed
		{
			get { return false; }
		}

		/// <summary>
		/// Bouton gauche est relaché.
		/// </summary>
		/// <value>true si le bouton gauche est relaché.</value>
		public static bool LeftButtonJustReleased
		{
			get { return false; }
		}

		/// <summary>
		/// Bouton central pressé.
		/// </summary>
		/// <value>true si le bouton est pressé.</value>
		public static bool MiddleButtonJustPressed
		{
			get { return false; }
		}

		/// <summary>
		/// Bouton droit pressé.
		/// </summary>
		/// <value>true si le bouton est pressé.</value>
		public static bool RightButtonJustPressed
		{
			get { return false; }
		}

		/// <summary>
		/// Bouton droit pressé ?
		/// </summary>
		/// <value>true si le bouton est pressé.</value>
		public static bool RightButtonPressed
		{
			get { return false; }
		}

		/// <summary>
		/// Sensibilité de la souris pour les déplacements relatif.
		/// </summary>
		public static float Sensitivity
		{
			// Write-only and discards the value; no member here reads a sensitivity.
			set{}
		}

        /// <summary>
        /// Bouton central pressé ?
        /// </summary>
		/// <value>true si le bouton est pressé.</value>
		public static bool MiddleButtonPressed
		{
			get { return false; }
		}

		/// <summary>
		/// Déplacement relatif de la souris.
		/// </summary>
		public static Point RelativeMove
		{
			// Always Point.Zero, so relative movement is zero every frame.
			get { return Point.Zero; }
		}

		/// <summary>
		/// Déplacement relatif de la molette.
		/// </summary>
		/// <value>Valeur du déplacement relatif de l'axe vertical de la molette par rapport
		/// à la dernière mise à jour.</value>
		public static int RelativeWheelMove
		{
			// Always 0, so the wheel never reports scrolling.
			get { return 0; }
		}

		#endregion Accesseurs


		#region Methodes

		/// <summary>
		/// Met à jour l'état souris.
		/// </summary>
		/// <param name="an_active_app">Activation de l'application courante.</param>
		internal static void Update(
			bool an_active_app,
            Microsoft.Xna.Framework.GameTime a_game_time)
		{ }

		#endregion Methodes
	}
}
