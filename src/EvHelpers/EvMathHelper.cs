using Microsoft.Xna.Framework;

namespace Evolution.EvHelpers
{
    /// <summary>
    /// Class of math helpers
    /// </summary>
    internal class EvMathHelper
    {
        #region Correction directives
        public const float Epsilon = 0.0001f;
        /// <summary>
        /// Layouts are written for 1280x720 and scaled to the actual game size.
        /// </summary>
        private const float BASE_GAME_WIDTH = 1280.0f;
        private const float BASE_GAME_HEIGHT = 720.0f;
        #endregion

        /// <summary>
        /// Get the screen ratio and the pixel/resolution ratio of our game
        /// </summary>
        /// <param name="a_rectangle">Rectangle to change</param>
        public static void GetSpriteRectangleAccordingToResolution(ref Rectangle a_rectangle)
        {
            float ratio_derive = Evolution.AspectRatio;

            // Postion of the sprite on screen
            float l_width = Evolution.GameWidth * (float)a_rectangle.Width;
            l_width /= BASE_GAME_WIDTH;
            // Below 16:10 the width is also multiplied by the aspect ratio. At 1024x768 (ratio
            // 1.333), a 128-wide sprite gives 102.4, then 136.5, so 136.
            if (ratio_derive < 1.6f)
            {
                l_width *= ratio_derive;
            }
            float l_height = Evolution.GameHeight * a_rectangle.Height;
            l_height /= BASE_GAME_HEIGHT;

            // Casting to int truncates the size; it never rounds up.
            a_rectangle.Width = (int)l_width;
            a_rectangle.Height = (int)l_height;
        }

        /// <summary>
        /// Get the ratio of the screen and the pixel/resolution
        /// </summary>
        /// <param name="a_rectangle">Rectangle to change</param>
        /// <param name="a_IsRatioCorrect">The image is deported to center depending on the ratio, like the rest of the UI</param>
        public static void GetSpriteRectangleAndPositionAccordingToResolution(ref Rectangle a_rectangle, bool a_IsRatioCorrect)
        {
            float l_ratio_derive = Evolution.AspectRatio;

            // Get size of the sprite depending on the screen size
            float l_width = Evolution.GameWidth * (float)a_rectangle.Width;
            l_width /= BASE_GAME_WIDTH;
            // The aspect-ratio width adjustment applies only when a_IsRatioCorrect is set;
            // position scaling always applies.
            if (a_IsRatioCorrect && l_ratio_derive < 1.6f)
            {
                l_width *= l_ratio_derive;
            }
            float l_height = Evolution.GameHeight * a_rectangle.Height;
            l_height /= BASE_GAME_HEIGHT;
            a_rectangle.Width = (int)l_width;
            a_rectangle.Height = (int)l_height;

            // Postion of the sprite on screen
            Vector2 l_position = new Vector2(a_rectangle.X * (float)Evolution.GameWidth, a_rectangle.Y * (float)Evolution.GameHeight);
            l_position.X = l_position.X / BASE_GAME_WIDTH;
            l_position.Y = l_position.Y / BASE_GAME_HEIGHT;

            // Set the values of the new rectangle 
            a_rectangle.X = (int)l_position.X;
            a_rectangle.Y = (int)l_position.Y;
        }

        /// <summary>
        /// Convert 2D position for screen according to the screen resolution and pixel ratio
        /// </summary>
        /// <param name="a_position">Position 2D in pixels on the screen</param>
        public static void GetPositionAccordingToResolution(ref Vector2 a_position)
        {
            // Postion of the sprite on screen
            a_position.X = a_position.X * Evolution.GameWidth;
            a_position.X = a_position.X / BASE_GAME_WIDTH;
            a_position.Y = a_position.Y * Evolution.GameHeight;
            a_position.Y = a_position.Y / BASE_GAME_HEIGHT;
        }

        #region OrthoXNA Port: only for resource/shaders

        /// <summary>
        /// Set the correct rectangle when we draw the horizontal sprite of the backgrounds according to the screen ratio.<br/>
        /// </summary>
        /// <param name="a_rectangle">The source rectangle to compute</param>
        public static void CropSourceRectangleAccordingToRatio(ref Rectangle a_rectangle)
        {
            float l_ratio_derive = Evolution.AspectRatio;

            // On a viewport ratio smaller than 16:10 (1.6),
            // Here We make a crop.
            if (l_ratio_derive < 1.6f)
            {
                // Assumes the source is 1280 wide. At 1024x768, 720 * 1024 / 768 is 960, so (1280
                // - 960) / 2 = 160 is cut from each side.
                a_rectangle.X = a_rectangle.X + (int)((BASE_GAME_WIDTH - (BASE_GAME_HEIGHT * Evolution.GameWidth / Evolution.GameHeight)) / 2);
                // Uses the new X, so the crop is even only when X started at 0: a width of 1280
                // becomes 960.
                a_rectangle.Width = a_rectangle.Width - (a_rectangle.X * 2);
            }
        }

        /// <summary>
        /// Get the correct screen position for ortho cam to fit with our game resolution
        /// </summary>
        /// <param name="a_position">Where to draw the sprite on the screen.</param>
        public static void Get3DOrthoPositionAccordingToResolution(ref Vector3 a_position)
        {
            // Set up a world space % screen ratio.
            float ratio_x = Evolution.GameHeight / BASE_GAME_HEIGHT;

            // Moves the origin from the top-left of the 1280x720 layout to its center and flips Y
            // so up is positive.
            a_position.X -= 640;
            a_position.Y = BASE_GAME_HEIGHT - a_position.Y;
            a_position.Y -= 360;
            // Both axes use the height ratio, so horizontal scale follows screen height.
            a_position.X *= ratio_x;
            a_position.Y *= ratio_x;

            //  To substract the parts where we don't want to see anything.
            if (Evolution.AspectRatio >= 1.4f)
            {
                // At 1.4 or more, X is divided by (16/9) / aspect ratio. At 16:10 that factor is
                // 1.111, which pulls X about 10% toward the center.
                a_position.X /= (BASE_GAME_WIDTH / BASE_GAME_HEIGHT) / (Evolution.AspectRatio);
            }
        }

        #endregion
    }
}
