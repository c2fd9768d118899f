/*
 * Draws a glow post-process over the finished frame. Draw copies the back buffer into a resolve
 * texture and extracts bright areas into a half-size render target. It then blurs them with
 * horizontal and vertical Gaussian passes that alternate between two half-size targets, and
 * combines the blurred glow with the original scene on the back buffer. LoadContent loads the four
 * shaders and creates the targets; SetSettings needs both and pushes the threshold, combine and
 * blur values into the shaders. The H, V and S keys choose which stage reaches the screen, and
 * losing the resolve target rebuilds all three targets.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Evolution.EvHelpers;
using Evolution.EvInput;
using Evolution.EvSettings;

namespace Evolution.EvGraphics.EvPostEffects
{
    public class GlowEffectComponent : DrawableGameComponent
    {
        #region Members

        /// <summary>
        /// Full-size copy of the back buffer: it is the source for glow extraction and the base
        /// image of the combine pass.
        /// </summary>
        private ResolveTexture2D    m_resolve_target;
        /// <summary>
        /// Half the back-buffer size, e.g. 640x360 for a 1280x720 back buffer; the blur texel
        /// offsets are computed from its size.
        /// </summary>
        private RenderTarget2D      m_first_render_target;
        private RenderTarget2D      m_second_render_target;

        private Effect              m_extract_glow_effect;
        private Effect              m_combine_glow_effect;
        private SpriteBatch         m_scene_sprite_batch;
        private Effect              m_horizontal_gaussian_blur_effect;
        private Effect              m_vertical_gaussian_blur_effect;
        /// <summary>
        /// Debug stage flags set by Update from the H, V and S keys and read by Draw.
        /// </summary>
        private bool                m_render_horizontal = false;
        private bool                m_render_vertical = true;
        private bool                m_draw_final_glow = true;

        private bool                m_use_white_effect;
        /// <summary>
        /// Gaussian spread used by ComputeGaussian; it stays 8 until SetSettings replaces it.
        /// </summary>
        private float m_theta = 8;

        #endregion

        public GlowEffectComponent(Game game)
            : base(game)
        {
        }

        #region Callbacks

        protected override void OnVisibleChanged(object sender, EventArgs args)
        {
	        base.OnVisibleChanged(sender, args);
            // Making the component visible again restores the full pipeline and undoes any debug
            // stage picked with H, V or S.
            if (Visible)
            {
                m_draw_final_glow = true;
                m_render_horizontal = true;
                m_render_vertical = true;
            }
        }

        #endregion

        #region XNA Methods
        public override void Draw(GameTime gameTime)
        {
            // Targets are null until LoadContent has created them, so nothing is drawn before
            // then.
            if (m_first_render_target != null && m_second_render_target != null && m_resolve_target != null)
            {
                // Resolving copies the current frame, so this component has to draw after the
                // scene it adds glow to.
                GraphicsDevice.ResolveBackBuffer(m_resolve_target);
                GraphicsDevice.SetRenderTarget(0, m_first_render_target);

                // Extract the glow
                m_scene_sprite_batch.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.None);
                m_extract_glow_effect.Begin();
                m_extract_glow_effect.CurrentTechnique.Passes[0].Begin();
                // Drawing the full-size scene into the half-size target downsamples it while the
                // extract shader applies the threshold from SetSettings.
                m_scene_sprite_batch.Draw(m_resolve_target, new Rectangle(0, 0, m_first_render_target.Width, m_first_render_target.Height), Color.White);
                m_scene_sprite_batch.End();
                m_extract_glow_effect.CurrentTechnique.Passes[0].End();
                m_extract_glow_effect.End();

                // Horizontal blur
                GraphicsDevice.SetRenderTarget(0, m_second_render_target);
                m_scene_sprite_batch.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.None);
                m_horizontal_gaussian_blur_effect.Begin();
                m_horizontal_gaussian_blur_effect.CurrentTechnique.Passes[0].Begin();

                // The horizontal pass reads the extracted glow from the first target and writes it
                // to the second.
                m_scene_sprite_batch.Draw(
                    m_first_render_target.GetTexture(),
                    new Rectangle(0, 0, m_first_render_target.Width, m_first_render_target.Height),
                    Color.White);

                // The sprite batch is flushed before the effect is ended, like the other passes.
                m_scene_sprite_batch.End();
                m_horizontal_gaussian_blur_effect.CurrentTechnique.Passes[0].End();
                m_horizontal_gaussian_blur_effect.End();

                // With H on, the horizontal result is copied back into the first target with no
                // effect, because the final draw always reads the first target.
                if (m_render_horizontal)
                {
                    GraphicsDevice.SetRenderTarget(0, m_first_render_target);
                    m_scene_sprite_batch.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.None);

                    m_scene_sprite_batch.Draw(
                        m_second_render_target.GetTexture(),
                        new Rectangle(0, 0, m_first_render_target.Width, m_first_render_target.Height),
                        Color.White);

                    m_scene_sprite_batch.End();
                }

                // The vertical pass reads the horizontal result in the second target and
                // overwrites the first, completing the separable blur; with both stages off, the
                // first target still holds the unblurred extracted glow.
                if (m_render_vertical)
                {
                    // Vertical blur
                    GraphicsDevice.SetRenderTarget(0, m_first_render_target);
                    m_scene_sprite_batch.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.None);
                    m_vertical_gaussian_blur_effect.Begin();
                    m_vertical_gaussian_blur_effect.CurrentTechnique.Passes[0].Begin();

                    m_scene_sprite_batch.Draw(
                       m_second_render_target.GetTexture(),
                       new Rectangle(0, 0, m_second_render_target.Width, m_second_render_target.Height),
                       Color.White);

                    m_scene_sprite_batch.End();
                    m_vertical_gaussian_blur_effect.CurrentTechnique.Passes[0].End();
                    m_vertical_gaussian_blur_effect.End();
                }
                
                // Draw on back buffer
                GraphicsDevice.SetRenderTarget(0, null);
                // The sprite batch binds the glow to texture slot 0, and the scene goes to slot 1
                // so the combine shader can mix the two.
                GraphicsDevice.Textures[1] = m_resolve_target;
                m_scene_sprite_batch.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.None);
                // Without the combine effect, the first target alone replaces the scene on screen,
                // which lets a single stage be inspected.
                if (m_draw_final_glow)
                {
                    m_combine_glow_effect.Begin();
                    m_combine_glow_effect.CurrentTechnique.Passes[0].Begin();
                }

                // The half-size glow is stretched back up to the full resolve-target size.
                m_scene_sprite_batch.Draw(
                    m_first_render_target.GetTexture(),
                    new Rectangle(0, 0, m_resolve_target.Width, m_resolve_target.Height),
                    Color.White);

                m_scene_sprite_batch.End();
                if (m_draw_final_glow)
                {
                    m_combine_glow_effect.CurrentTechnique.Passes[0].End();
                    m_combine_glow_effect.End();
                }
            }
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        protected override void LoadContent()
        {
            // Effect spritebatch
            m_scene_sprite_batch = new SpriteBatch(GraphicsDevice);
            
            // Load the effect
            m_extract_glow_effect = Game.Content.Load<Effect>(Path.Combine(EvDirectories.ContentShaderDirectory, "ExtractGlow"));
            m_combine_glow_effect = Game.Content.Load<Effect>(Path.Combine(EvDirectories.ContentShaderDirectory, "CombineGlow"));
            m_horizontal_gaussian_blur_effect = Game.Content.Load<Effect>(Path.Combine(EvDirectories.ContentShaderDirectory, "GaussianBlur"));
            m_vertical_gaussian_blur_effect = Game.Content.Load<Effect>(Path.Combine(EvDirectories.ContentShaderDirectory, "VerticalGaussianBlur"));

            // Target sizes come from the device's presentation parameters, so the targets are
            // created here once the device exists.
            CreatesTargets();
        }

        /// <summary>
        /// Call this only after LoadContent, because it writes into the loaded effects and reads
        /// the first target's size.
        /// </summary>
        public void SetSettings(EvGlowEffectSettings a_settings)
        {
            // Extract Glow effect
            if (a_settings.USE_WHITE_EFFECT)
            {
                // Technique 1 is chosen when the white effect is requested, technique 0 otherwise.
                m_extract_glow_effect.CurrentTechnique = m_extract_glow_effect.Techniques[1];
            }
            else
            {
                m_extract_glow_effect.CurrentTechnique = m_extract_glow_effect.Techniques[0];
            }
            m_use_white_effect = a_settings.USE_WHITE_EFFECT;
            m_extract_glow_effect.Parameters["Threshold"].SetValue(a_settings.THRESHOLD);

            // Gaussian blur
            m_theta = a_settings.GAUSSIAN_THETA;

            // Combine
            m_combine_glow_effect.Parameters["GlowIntensity"].SetValue(a_settings.GLOW_INTENSITY);
            m_combine_glow_effect.Parameters["BaseIntensity"].SetValue(a_settings.BASE_INTENSITY);
            m_combine_glow_effect.Parameters["GlowSaturation"].SetValue(a_settings.GLOW_SATURATION);
            m_combine_glow_effect.Parameters["BaseSaturation"].SetValue(a_settings.BASE_SATURATION);

            // Fixes the weights for horizontal and vertical gaussian blur
            ComputeGaussianWeightsAndOffsetFilter(1.0f / m_first_render_target.Width, 0.0f, m_horizontal_gaussian_blur_effect);
            // The offset step is one texel of the half-size target along one axis and zero along
            // the other, e.g. 1/640 horizontally for a 640-wide target.
            ComputeGaussianWeightsAndOffsetFilter(0.0f, 1.0f / m_first_render_target.Height, m_vertical_gaussian_blur_effect);
        }

        public override void Update(GameTime gameTime)
        {
            // Show the horizontal or vertical glow stage
            if (EvKeyboard.IsJustPressed(Keys.H))
            {
                // Turning H on shows only the horizontal stage, because it disables both the
                // vertical pass and the final combine.
                m_render_horizontal = !m_render_horizontal;

                if (m_render_horizontal)
                {
                    m_render_vertical = false;
                    m_draw_final_glow = false;
                }
            }
            if (EvKeyboard.IsJustPressed(Keys.V))
            {
                // Turning V on disables the horizontal copy, and V always disables the final
                // combine, so the raw vertical result is shown.
                m_render_vertical = !m_render_vertical;

                if (m_render_vertical)
                {
                    m_render_horizontal = false;
                }

                m_draw_final_glow = false;
            }

            // Show only the final result
            if(EvKeyboard.IsJustPressed(Keys.S))
            {
                // S toggles the full result and sets both blur stages to match, so turning it off
                // shows only the unblurred extracted glow.
                m_draw_final_glow = !m_draw_final_glow;

                if (m_draw_final_glow)
                {
                    m_render_horizontal =true;
                    m_render_vertical = true;
                }
                else
                {
                    m_render_horizontal = false;
                    m_render_vertical = false;
                }
            }

            base.Update(gameTime);
        }

        protected override void UnloadContent()
        {
            // Only the targets this component created are disposed; the effects belong to
            // Game.Content.
            if (m_first_render_target != null)
            {
                m_first_render_target.Dispose();
            }

            if (m_second_render_target != null)
            {
                m_second_render_target.Dispose();
            }

            if (m_resolve_target != null)
            {
                m_resolve_target.Dispose();
            }
        }
        #endregion

        #region Helper Methods

        private float ComputeGaussian(float n)
        {
            // Computes exp(-n²/(2θ²)) times a constant factor; the factor cancels, because the
            // caller divides every weight by their sum.
            return (float)(1.0 / System.Math.Sqrt(2 * System.Math.PI * m_theta) * System.Math.Exp(-(n * n) / (2 * m_theta * m_theta)));
        }

        private void ComputeGaussianWeightsAndOffsetFilter(float dx, float dy, Effect an_effect)
        {
            // Gets effect handle
            EffectParameter weight_param = an_effect.Parameters["SampleWeights"];
            EffectParameter offset_param = an_effect.Parameters["SampleOffsets"];

            // Computes weight and offset
            int nb_weight = weight_param.Elements.Count;
            float[] weight = new float[nb_weight];
            Vector2[] offset = new Vector2[nb_weight];

            // Computes weight nb_weight
            weight[0] = ComputeGaussian(0);
            // Index 0 is the centre tap, with weight G(0) and no offset.
            offset[0] = new Vector2(0, 0);

            float weight_total = weight[0];

            // Each iteration fills one mirrored pair; with 15 weights, i runs from 0 to 6 and
            // fills indices 1 to 14.
            for (int i = 0; i < nb_weight / 2; i++)
            {
                // Position of left & right texel
                float pos = 1 + 2 * i;

                // Computes weight
                float w = ComputeGaussian(i + 1);
                // Both taps of pair i get weight G(i+1), and weight_total counts that weight
                // twice.
                weight[i * 2 + 1 + 0] = w;
                weight[i * 2 + 1 + 1] = w;
                weight_total += 2 * w;

                // Computes offset
                float scale = pos + 0.5f;
                // For i = 0, pos is 1 and scale is 1.5, giving offsets of ±1.5 texels; for i = 1
                // they are ±3.5 texels.
                Vector2 offset_vec = new Vector2(dx, dy) * scale;
                offset[i * 2 + 1 + 0] = offset_vec;
                offset[i * 2 + 1 + 1] = -offset_vec;
            }

            // Normalize
            for (int i = 0; i < weight.Length; i++)
            {
                // After this division the weights sum to 1, so the blur neither brightens nor
                // darkens the glow.
                weight[i] /= weight_total;
            }

            weight_param.SetValue(weight);
            offset_param.SetValue(offset);
        }

        private void OnContentLost(object a_sender, EventArgs an_events_arg)
        {
            // Only the resolve target's event is subscribed; its loss rebuilds all three targets,
            // which are always created together.
            if (a_sender == m_resolve_target)
            {
                m_resolve_target.Dispose();
                m_first_render_target.Dispose();
                m_second_render_target.Dispose();

                CreatesTargets();
            }
        }

        private void CreatesTargets()
        {
            PresentationParameters pp = GraphicsDevice.PresentationParameters;

            // Resolve target
            m_resolve_target = new ResolveTexture2D(GraphicsDevice, pp.BackBufferWidth, pp.BackBufferHeight, 1, pp.BackBufferFormat);
            // Each rebuild subscribes the new resolve target again, and the disposed one is no
            // longer referenced.
            m_resolve_target.ContentLost += OnContentLost;

            // Render targets
            m_first_render_target = new RenderTarget2D(GraphicsDevice, pp.BackBufferWidth / 2, pp.BackBufferHeight / 2, 1, pp.BackBufferFormat);
            m_second_render_target = new RenderTarget2D(GraphicsDevice, pp.BackBufferWidth / 2, pp.BackBufferHeight / 2, 1, pp.BackBufferFormat);
        }
        #endregion
    }
}
