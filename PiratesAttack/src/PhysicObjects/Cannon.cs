using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using PiratesAttack.Screens;

namespace PiratesAttack.PhysicObjects
{
    /// <summary>
    /// A cannon of the island. While it holds the camera the player turns it with A/D and raises
    /// it with W/S (or the left thumbstick) and fires with Space (or the right trigger); the
    /// camera stays behind it, looking where it aims. It has no body of its own.
    /// </summary>
    public class Cannon : PhysicObject
    {
        /// <summary>
        /// Like the ships' balls (BarcoCannon).
        /// </summary>
        const float VelocidadBala = 60f;
        /// <summary>
        /// Radians per second.
        /// </summary>
        const float VelocidadGiro = 0.8f;
        static readonly float GiroMaximo = MathHelper.ToRadians(75);
        static readonly float ElevacionMinima = MathHelper.ToRadians(-5);
        static readonly float ElevacionMaxima = MathHelper.ToRadians(30);
        /// <summary>
        /// The barrel turns about an axis this high over the base, and its mouth is this far in
        /// front of the axis; the two barrels of a double cannon are this far from the middle.
        /// The model's barrels (meshes named Canon...) point along -Z.
        /// </summary>
        const float AlturaEje = 1.1f;
        const float LargoTubo = 1.9f;
        const float SeparacionDoble = 0.375f;

        Matrix orientation;
        Vector3 position;
        float giro;
        float elevacion = MathHelper.ToRadians(5);
        /// <summary>
        /// Milliseconds since the last shot.
        /// </summary>
        float tiempoDisparo;
        bool effects1Flag = true;

        public Cannon(GameScreen screen, Model cannonModel, Model ballModel, Matrix orientation, Vector3 position)
            : base(screen, cannonModel)
        {
            this.orientation = orientation;
            this.position = position;
            // Loaded from the start.
            tiempoDisparo = screen.Game_Manager.TiempoCannonLoad;
        }

        public Vector3 Position
        {
            get { return position; }
        }

        /// <summary>
        /// The cannon's orientation turned by its aim (without the barrel's rise).
        /// </summary>
        public Matrix Orientation
        {
            get { return Matrix.CreateRotationY(giro) * orientation; }
        }

        Matrix Apunte
        {
            get { return Matrix.CreateRotationX(elevacion) * Orientation; }
        }

        Vector3 Eje
        {
            get { return position + orientation.Up * AlturaEje; }
        }

        public void SetNewCannonModel(Model cannonModel)
        {
            model = cannonModel;
            effects1Flag = true;
        }

        public void SetCamara()
        {
            (screen as GameplayScreen).DesactivarCamaras();
            HasCamera = true;
            if (!(screen.Camera_Manager.ActiveCamera is FirstPersonCamera))
                screen.Camera_Manager.SetActiveCamera("fpCamera");
            UpdateCameraPosition();
        }

        /// <summary>
        /// The camera turns with the cannon but stays level, so the sea stays in view while the
        /// barrel rises.
        /// </summary>
        void UpdateCameraPosition()
        {
            Vector3 frente = Orientation.Forward;
            BaseCamera camera = screen.Camera_Manager.ActiveCamera;
            camera.Position = Eje - frente * 5f + Vector3.Up * 2.5f;
            camera.Target = Eje + frente * 30f;
            camera.UpVector = Vector3.Up;
        }

        public override void Update(GameTime gameTime)
        {
            tiempoDisparo += (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            if (HasCamera)
            {
                screen.Game_Manager.screenSprites.ActualizarVistaCannon(tiempoDisparo);
                UpdateCameraPosition();
            }
        }

        public void UpdateInput(InputState input, PlayerIndex playerIndex)
        {
            KeyboardState teclado = input.CurrentKeyboardStates[(int)playerIndex];
            Vector2 mando = input.CurrentGamePadStates[(int)playerIndex].ThumbSticks.Left;
            if (teclado.IsKeyDown(Keys.A)) mando.X -= 1;
            if (teclado.IsKeyDown(Keys.D)) mando.X += 1;
            if (teclado.IsKeyDown(Keys.W)) mando.Y += 1;
            if (teclado.IsKeyDown(Keys.S)) mando.Y -= 1;

            float paso = VelocidadGiro * PiratesAttackGame.ElapsedTimeThisFrameInSeconds;
            giro = MathHelper.Clamp(giro - mando.X * paso, -GiroMaximo, GiroMaximo);
            elevacion = MathHelper.Clamp(elevacion + mando.Y * paso, ElevacionMinima, ElevacionMaxima);

            PlayerIndex player;
            if (tiempoDisparo >= screen.Game_Manager.TiempoCannonLoad &&
                (input.IsNewKeyPress(Keys.Space, playerIndex, out player) || input.IsNewButtonPress(Buttons.RightTrigger, playerIndex, out player)))
                Disparar();
        }

        void Disparar()
        {
            Matrix apunte = Apunte;
            Vector3 boca = Eje + apunte.Forward * LargoTubo;

            if (screen.Game_Manager.CannonSetBuyiedActual.Doble)
            {
                Lanzar(boca + apunte.Right * SeparacionDoble, apunte.Forward);
                Lanzar(boca - apunte.Right * SeparacionDoble, apunte.Forward);
            }
            else
                Lanzar(boca, apunte.Forward);

            tiempoDisparo = 0;
            screen.Game_Manager.PlaySound3D("Large Explosion", Vector3.Distance(boca, screen.Camera_Manager.ActiveCamera.Position));
        }

        /// <summary>
        /// A ball from the pool; when all ten are flying, the shot is lost.
        /// </summary>
        void Lanzar(Vector3 boca, Vector3 direccion)
        {
            BallProjectile ball = screen.Game_Manager.GetInactiveBallCannonsProyectilObject();
            if (ball != null)
            {
                ball.PonerenEstadoInicial(boca);
                ball.Lanzar(direccion * VelocidadBala);
            }
        }

        public override void Draw(GameTime gameTime)
        {
            BaseCamera camera = screen.Camera_Manager.ActiveCamera;
            Matrix cuerpo = Orientation * Matrix.CreateTranslation(position);
            // The barrel rises about its axis.
            Matrix tubo = Matrix.CreateTranslation(0, -AlturaEje, 0) * Matrix.CreateRotationX(elevacion) * Matrix.CreateTranslation(0, AlturaEje, 0) * cuerpo;

            if (boneTransforms == null || boneCount != model.Bones.Count)
            {
                boneTransforms = new Matrix[model.Bones.Count];
                boneCount = model.Bones.Count;
            }
            model.CopyAbsoluteBoneTransformsTo(boneTransforms);

            screen.Screen_Manager.GraphicsDevice.RasterizerState = RasterizerState.CullNone;
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    // As for the balls: technique, fog and lights once, camera and world each frame.
                    if (effects1Flag)
                    {
                        effect.CurrentTechnique = effect.Techniques["Diffuse"];
                        effect.Parameters["FogEnabled"].SetValue(screen.Game_Manager.niebla.FogEnabled ? 1f : 0f);
                        effect.Parameters["FogStart"].SetValue(screen.Game_Manager.niebla.FogStart);
                        effect.Parameters["FogEnd"].SetValue(screen.Game_Manager.niebla.FogEnd);
                        effect.Parameters["FogColor"].SetValue(screen.Game_Manager.niebla.FogColor.ToVector3());
                        effect.Parameters["LightPos1"].SetValue(screen.Game_Manager.sun.sunPosition);
                        effect.Parameters["LightPos2"].SetValue(screen.Game_Manager.sun.sunPosition - new Vector3(-500, 0, 0));
                        effect.Parameters["ambientColor"].SetValue(Vector4.One);
                    }
                    effect.Parameters["EyePosition"].SetValue(camera.Position);
                    effect.Parameters["World"].SetValue(boneTransforms[mesh.ParentBone.Index] * (mesh.Name.StartsWith("Canon") ? tubo : cuerpo));
                    effect.Parameters["View"].SetValue(camera.View);
                    effect.Parameters["Projection"].SetValue(camera.Projection);
                }
                mesh.Draw();
            }
            effects1Flag = false;
        }

        public override void ApplyEffects(BasicEffect effect)
        {
        }
    }
}
