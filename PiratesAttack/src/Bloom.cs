using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using PiratesAttack.Screens;

namespace PiratesAttack.Bloom
{
    /// <summary>
    /// Bloom post-process. BeginDraw sends the frame into a render target; Draw keeps its bright
    /// parts (BloomExtract) in a half-size target, blurs them across and then down (GaussianBlur)
    /// and lays them over the frame on the screen (BloomCombine).
    /// </summary>
    public class Bloom
    {
        const float BloomThreshold = 0.6f;
        const float BlurAmount = 3f;
        const int SampleCount = 15;

        GameScreen screen;
        Effect bloomExtract;
        Effect bloomCombine;
        Effect gaussianBlur;
        RenderTarget2D escena;
        RenderTarget2D target1;
        RenderTarget2D target2;
        float[] pesos = new float[SampleCount];
        Vector2[] desplazamientos = new Vector2[SampleCount];

        public Bloom(GameScreen screen, Effect bloomExtract, Effect bloomCombine, Effect gaussianBlur)
        {
            this.screen = screen;
            this.bloomExtract = bloomExtract;
            this.bloomCombine = bloomCombine;
            this.gaussianBlur = gaussianBlur;

            GraphicsDevice device = screen.Screen_Manager.GraphicsDevice;
            PresentationParameters pp = device.PresentationParameters;
            escena = new RenderTarget2D(device, pp.BackBufferWidth, pp.BackBufferHeight, false, pp.BackBufferFormat, pp.DepthStencilFormat);
            target1 = new RenderTarget2D(device, pp.BackBufferWidth / 2, pp.BackBufferHeight / 2, false, pp.BackBufferFormat, DepthFormat.None);
            target2 = new RenderTarget2D(device, pp.BackBufferWidth / 2, pp.BackBufferHeight / 2, false, pp.BackBufferFormat, DepthFormat.None);

            // OpenGL effects ignore HLSL initial values, so every parameter is set here.
            bloomExtract.Parameters["BloomThreshold"].SetValue(BloomThreshold);
            bloomCombine.Parameters["BloomIntensity"].SetValue(1f);
            bloomCombine.Parameters["BaseIntensity"].SetValue(1f);
            bloomCombine.Parameters["BloomSaturation"].SetValue(1f);
            bloomCombine.Parameters["BaseSaturation"].SetValue(1f);

            // Gaussian weights: the centre sample, then pairs on either side. Each pair samples
            // between two texels, so the linear filter averages them.
            float total = pesos[0] = Gauss(0);
            for (int i = 0; i < SampleCount / 2; i++)
            {
                float peso = Gauss(i + 1);
                pesos[i * 2 + 1] = pesos[i * 2 + 2] = peso;
                total += peso * 2;
            }
            for (int i = 0; i < SampleCount; i++)
                pesos[i] /= total;
        }

        public void IniciarBloomLevel(GameScreen screen)
        {
            this.screen = screen;
        }

        static float Gauss(float n)
        {
            return (float)(Math.Exp(-(n * n) / (2 * BlurAmount * BlurAmount)) / Math.Sqrt(2 * Math.PI * BlurAmount * BlurAmount));
        }

        public void BeginDraw()
        {
            screen.Screen_Manager.GraphicsDevice.SetRenderTarget(escena);
            screen.Screen_Manager.GraphicsDevice.Clear(Color.Black);
        }

        public void EndDraw()
        {
            screen.Screen_Manager.GraphicsDevice.SetRenderTarget(null);
        }

        public void Draw(GameTime gameTime)
        {
            Pasar(escena, target1, bloomExtract);

            SetBlur(1f / target1.Width, 0);
            Pasar(target1, target2, gaussianBlur);

            SetBlur(0, 1f / target1.Height);
            Pasar(target2, target1, gaussianBlur);

            // The frame is the second texture (s1) of the combine pass.
            bloomCombine.Parameters["BaseTexture"].SetValue(escena);
            Pasar(target1, null, bloomCombine);
        }

        void SetBlur(float dx, float dy)
        {
            for (int i = 0; i < SampleCount / 2; i++)
            {
                Vector2 delta = new Vector2(dx, dy) * (i * 2 + 1.5f);
                desplazamientos[i * 2 + 1] = delta;
                desplazamientos[i * 2 + 2] = -delta;
            }
            gaussianBlur.Parameters["SampleWeights"].SetValue(pesos);
            gaussianBlur.Parameters["SampleOffsets"].SetValue(desplazamientos);
        }

        /// <summary>
        /// Draws a texture over the whole of a target (null: the screen) through an effect.
        /// </summary>
        void Pasar(Texture2D textura, RenderTarget2D destino, Effect efecto)
        {
            GraphicsDevice device = screen.Screen_Manager.GraphicsDevice;
            device.SetRenderTarget(destino);
            SpriteBatch spriteBatch = screen.Screen_Manager.SpriteBatch;
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque, SamplerState.LinearClamp, null, null, efecto);
            spriteBatch.Draw(textura, new Rectangle(0, 0, device.Viewport.Width, device.Viewport.Height), Color.White);
            spriteBatch.End();
        }
    }
}
