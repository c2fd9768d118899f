// Stand-in for XNA 3.1: SpriteBatch. Draws nothing; records each string drawn and each texture
// that has an asset name in Microsoft.Xna.Framework.StandIn.FrameLog, the text form of the screen.
using System;
using Microsoft.Xna.Framework.StandIn;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// Begin and End keep no state, so a Draw outside Begin raises no InvalidOperationException as
    /// it does in XNA; strings and named textures go to FrameLog instead of the screen.
    /// </summary>
    public class SpriteBatch : GraphicsResource
    {
        public SpriteBatch(GraphicsDevice graphicsDevice)
        {
        }

        public void Begin()
        {
        }

        public void Begin(SpriteBlendMode blendMode)
        {
        }

        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode)
        {
        }

        public void Begin(SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode, Matrix transformMatrix)
        {
        }

        public void End()
        {
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Color color)
        {
            RecordTexture(texture);
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color)
        {
            RecordTexture(texture);
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, SpriteEffects effects, float layerDepth)
        {
            RecordTexture(texture);
        }

        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            RecordTexture(texture);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color)
        {
            FrameLog.RecordString(text);
        }

        public void DrawString(SpriteFont spriteFont, string text, Vector2 position, Color color, float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            FrameLog.RecordString(text);
        }

        static void RecordTexture(Texture2D texture)
        {
            if (texture.Name != null)
                FrameLog.RecordTexture(texture.Name);
        }
    }
}
