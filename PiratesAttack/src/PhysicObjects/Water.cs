/*
 * Draws a flat sea at height d and gives it a collision body. Each frame PreDraw must run before
 * Draw. PreDraw mirrors the active camera below the surface, renders the active ships in Barcos
 * and the SkyBox into a 512x512 texture, and binds that texture to the effect. Draw then sets
 * light, matrices and fog and renders the grid mesh. Callers fill Barcos and SkyBox, and call
 * IniciarWaterLevel when a level starts.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using PiratesAttack.Screens;
using JigLibX.Geometry;
using JigLibX.Math;
using JigLibX.Collision;
using PiratesAttackLibs.Bases;
using JigLibX.Physics;
using Microsoft.Xna.Framework.Audio;

namespace PiratesAttack.PhysicObjects
{
    public class Water : PlaneObject
    {
        Malla waterMesh;
        Effect waterEffect;
        GameScreen screen;
        IEContentManager content;
        public RenderTarget2D reflectionTarg;
        public List<Barco> Barcos;
        public TerrenoManaguer Terreno;
        public SkyBox SkyBox;
        Vector3 position;
        Vector4 clipPlane;

        Vector3 reflectedCameraPosition;
        Vector3 reflectedCameraTarget;

        public Water(IEContentManager content, GameScreen screen,float d,Vector2 size)
            :base(screen,d)
        {
            this.screen = screen;
            this.content = content;
            Barcos = screen.Game_Manager.Barcos;
      

            #region StaticObject waterBody

            waterMesh = new Malla(size.X, size.Y, 20, 20, Vector3.Up * d, Vector3.Zero);

            #endregion

            #region Carga textura

            waterEffect = content.Load<Effect>(GameAssetsPath.EFFECTS_PATH + "Water");

            #endregion

            GraphicsDevice device = screen.Screen_Manager.GraphicsDevice;

            // The viewport size is set only here, so the effect keeps the size the device had when
            // the water was built.
            waterEffect.Parameters["viewportWidth"].SetValue(device.Viewport.Width);
            waterEffect.Parameters["viewportHeight"].SetValue(device.Viewport.Height);

            waterEffect.Parameters["WaterNormalMap"].SetValue(
                content.Load<Texture2D>(GameAssetsPath.TEXTURES_PATH + "normalWater/Water"));
            
            // The size is a fixed 512x512 whatever the viewport is. The 24-bit depth buffer lets
            // reflected ships and sky hide each other correctly.
            reflectionTarg = new RenderTarget2D(device, 512, 512, false,
                SurfaceFormat.Color, DepthFormat.Depth24);

            position = Vector3.Up * d;
            // Plane y - d = 0 stored as (0, 1, 0, -d): for d = 2, a point at y = 5 gives 5 - 2 =
            // 3, positive above the surface and negative below.
            clipPlane = new Vector4(0,1, 0,-position.Y);
        }

        public void IniciarWaterLevel(GameScreen screen)
        {
            this.screen = screen;
            // Contacts left from earlier use are cleared before the skin joins the current physics
            // system.
            body.CollisionSkin.Collisions.Clear();
            PhysicsSystem.CurrentPhysicsSystem.CollisionSystem.AddCollisionSkin(body.CollisionSkin);

        }

        public void renderReflection(GameTime gameTime, BaseCamera camera)
        {
            reflectedCameraPosition = camera.Position;
            // Mirrors across the surface as y' = 2d - y. With d = 2, a camera at y = 10 moves to y
            // = -6, 8 units below the surface where it was 8 above. The target is mirrored the
            // same way, so the reflected camera looks back up.
            reflectedCameraPosition.Y = -reflectedCameraPosition.Y + position.Y * 2;
            reflectedCameraTarget = camera.Target;
            reflectedCameraTarget.Y = -reflectedCameraTarget.Y + position.Y * 2;

            bool wereChanges = false;
            if (screen.Camera_Manager["reflectionCamera"].Position != reflectedCameraPosition)
            {
                screen.Camera_Manager["reflectionCamera"].Position = reflectedCameraPosition;
                wereChanges = true;
            }

            if (screen.Camera_Manager["reflectionCamera"].Target != reflectedCameraTarget)
            {
                screen.Camera_Manager["reflectionCamera"].Target = reflectedCameraTarget;
                wereChanges = true;
            }

            // ReflectedView is uploaded only when the reflection camera moved; otherwise the
            // effect keeps the value set on an earlier frame.
            if (wereChanges)
                waterEffect.Parameters["ReflectedView"].SetValue(screen.Camera_Manager["reflectionCamera"].View);

            // Everything drawn until the target is reset to null goes into the reflection texture,
            // and the black clear shows wherever neither ships nor sky are drawn.
            screen.Screen_Manager.GraphicsDevice.SetRenderTarget(reflectionTarg);
            screen.Screen_Manager.GraphicsDevice.Clear(Color.Black);

            //Dibujar barcos
            for (int i = 0; i < Barcos.Count; ++i)
                if (Barcos[i].State == ReusableObjectStates.Activo)
                {
                    // The clip plane is set only for this draw and cleared afterwards, so the
                    // ship's normal draw is not clipped.
                    Barcos[i].SetClipPlane(clipPlane);
                    Barcos[i].DrawClip(gameTime, screen.Camera_Manager["reflectionCamera"].View,
                    screen.Camera_Manager["reflectionCamera"].Projection, reflectedCameraPosition);
                    Barcos[i].SetClipPlane(null);
                }

            //Dibujar skybox
            if (SkyBox != null)
            {
                SkyBox.SetClipPlane(clipPlane);
                SkyBox.DrawClip(gameTime, screen.Camera_Manager["reflectionCamera"].View,
                    screen.Camera_Manager["reflectionCamera"].Projection, reflectedCameraPosition);
                SkyBox.SetClipPlane(null);
            }
            //Crear Textura
            screen.Screen_Manager.GraphicsDevice.SetRenderTarget(null);
            // The texture is bound only after rendering to it has stopped, since a render target
            // can't be sampled while it is still set on the device.
            waterEffect.Parameters["ReflectionMap"].SetValue(reflectionTarg);
        }

        public void PreDraw(GameTime gameTime)
        {
            waterEffect.Parameters["Time"].SetValue((float)gameTime.TotalGameTime.TotalSeconds);

            renderReflection(gameTime, screen.Camera_Manager.ActiveCamera);
        }

        public void Draw(GameTime gameTime)
        {
            waterEffect.Parameters["LightPos"].SetValue(screen.Game_Manager.sun.sunPosition);
            waterEffect.Parameters["World"].SetValue(Matrix.Identity);
            waterEffect.Parameters["View"].SetValue(screen.Camera_Manager.ActiveCamera.View);
            waterEffect.Parameters["Projection"].SetValue(screen.Camera_Manager.ActiveCamera.Projection);

            // The fog settings need to be updated every frame
            waterEffect.Parameters["FogEnabled"].SetValue(screen.Game_Manager.niebla.FogEnabled ? 1 : 0);
            waterEffect.Parameters["FogStart"].SetValue(screen.Game_Manager.niebla.FogStart);
            waterEffect.Parameters["FogEnd"].SetValue(screen.Game_Manager.niebla.FogEnd);
            waterEffect.Parameters["FogColor"].SetValue(screen.Game_Manager.niebla.FogColor.ToVector3());
            waterEffect.Parameters["EyePosition"].SetValue(screen.Camera_Manager.ActiveCamera.Position);

            // Culling is off so the surface shows from above and below, and this state stays set
            // for whatever draws next.
            screen.Screen_Manager.GraphicsDevice.RasterizerState = RasterizerState.CullNone;

            foreach (EffectPass pass in waterEffect.CurrentTechnique.Passes)
            {
                pass.Apply();
                // Draws straight from the mesh's vertex and index arrays on each pass, with
                // numTriangles as the primitive count.
                screen.Screen_Manager.GraphicsDevice.DrawUserIndexedPrimitives<VertexPositionNormalTexture>(
                    PrimitiveType.TriangleList, waterMesh.Vertices, 0, waterMesh.Vertices.Length,
                    waterMesh.Indices, 0, waterMesh.numTriangles);
            }
        }
    }
}
