using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using PiratesAttack.PhysicObjects;
using PiratesAttack.Screens;

namespace PiratesAttack
{
    /// <summary>
    /// The spectator's free camera (key C). While it holds the camera, W/S move it forward and
    /// back, A/D sideways and the arrow keys turn it; on a pad the left thumbstick moves it and
    /// the right one turns it.
    /// </summary>
    public class Espectador
    {
        /// <summary>
        /// Units and radians per second.
        /// </summary>
        const float Velocidad = 40f;
        const float VelocidadGiro = 1.5f;

        GameScreen screen;
        bool hasCamera;
        Vector3 posicion;
        float giro;
        float elevacion;

        public Espectador(GameScreen screen)
        {
            this.screen = screen;
        }

        public void IniciarEspectLevel(GameScreen screen)
        {
            this.screen = screen;
            hasCamera = false;
        }

        /// <summary>
        /// Taking the camera takes it from the cannons, the terrain and the ships, and starts where
        /// the active camera is. Leaving it (key V) hands the control back to the last cannon.
        /// </summary>
        public bool HasCamera
        {
            get { return hasCamera; }
            set
            {
                GameplayScreen gameplay = screen as GameplayScreen;
                if (value && !hasCamera)
                {
                    gameplay.DesactivarCamaras();
                    if (gameplay.terreno != null)
                        gameplay.terreno.HasCamera = false;
                    foreach (Barco b in screen.Game_Manager.Barcos)
                        b.HasCamera = false;

                    BaseCamera camera = screen.Camera_Manager.ActiveCamera;
                    Vector3 direccion = Vector3.Normalize(camera.Target - camera.Position);
                    posicion = camera.Position;
                    giro = (float)Math.Atan2(-direccion.X, -direccion.Z);
                    elevacion = (float)Math.Asin(direccion.Y);
                }
                else if (!value && hasCamera && gameplay.CannonSelected != null)
                    gameplay.CannonSelected.HasCamera = true;
                hasCamera = value;
            }
        }

        public void Update(GameTime gameTime)
        {
            if (!hasCamera)
                return;

            KeyboardState teclado = Keyboard.GetState();
            GamePadState pad = GamePad.GetState(screen.Game_Manager.PlayerIndexActual);
            Vector2 mover = pad.ThumbSticks.Left;
            Vector2 girar = pad.ThumbSticks.Right;
            if (teclado.IsKeyDown(Keys.W)) mover.Y += 1;
            if (teclado.IsKeyDown(Keys.S)) mover.Y -= 1;
            if (teclado.IsKeyDown(Keys.D)) mover.X += 1;
            if (teclado.IsKeyDown(Keys.A)) mover.X -= 1;
            if (teclado.IsKeyDown(Keys.Right)) girar.X += 1;
            if (teclado.IsKeyDown(Keys.Left)) girar.X -= 1;
            if (teclado.IsKeyDown(Keys.Up)) girar.Y += 1;
            if (teclado.IsKeyDown(Keys.Down)) girar.Y -= 1;

            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
            giro -= girar.X * VelocidadGiro * dt;
            elevacion = MathHelper.Clamp(elevacion + girar.Y * VelocidadGiro * dt, -1.5f, 1.5f);
            Matrix rotacion = Matrix.CreateRotationX(elevacion) * Matrix.CreateRotationY(giro);
            posicion += (rotacion.Forward * mover.Y + rotacion.Right * mover.X) * Velocidad * dt;

            BaseCamera camera = screen.Camera_Manager.ActiveCamera;
            camera.Position = posicion;
            camera.Target = posicion + rotacion.Forward;
            camera.UpVector = Vector3.Up;
        }
    }
}
