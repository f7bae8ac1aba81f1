using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using PiratesAttack.Screens;
using JigLibX.Collision;
using JigLibX.Geometry;
using JigLibX.Math;
using JigLibX.Physics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using PiratesAttackLibs;
using Microsoft.Xna.Framework.Input;

namespace PiratesAttack.PhysicObjects
{
    /// <summary>
    /// Clase que representa un objeto fisico controlable por Input de usuario
    /// </summary>
    public class XBoxObject : PhysicObject
    {
        #region Attribs
        /// <summary>
        /// Modelo del objeto pero transformado para configurar sus mallas.
        /// </summary>
        protected Model Box;

        /// <summary>
        /// Estados de controladores
        /// </summary>
        KeyboardState currentKeyboardState;
        GamePadState currentGamePadState;

        /// <summary>
        /// Estados anteriores de controldores
        /// </summary>
        KeyboardState lastKeyboardState;
        GamePadState lastGamePadState;

        float yaw;

        float pitch;

        float Yaw
        {
            get { return yaw; }
            set { yaw = value; }
        }

        float Pitch
        {
            get { return pitch; }
            set { pitch = value; }
        }

        float Speed = 50;

        Vector3 cameraOffsetActual = Vector3.Zero;

        #endregion Attribs

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="screen">Screen al que pertenece este objeto.</param>
        /// <param name="model">Modelo 3D</param>
        /// <param name="sideLengths">Tamaño del modelo</param>
        /// <param name="position">Posición inicial del objeto</param>
        public XBoxObject(GameScreen screen, Model model, Vector3 sideLengths, Vector3 position)
            :base(screen,model)
        {
            body = new Body();
            collision = new CollisionSkin(body);
            collision.AddPrimitive(new Box(Vector3.Zero, Matrix.Identity, sideLengths), new MaterialProperties(0.0f, 0.0f, 0.0f));
            body.CollisionSkin = collision;

            Vector3 com = SetMass(1.0f);

            body.MoveTo(position, Matrix.Identity);
            collision.ApplyLocalTransform(new Transform(-com, Matrix.Identity));
            body.EnableBody();

            this.scale = sideLengths;

            ChaseOffsetPosition = new Vector3[2];

            // Index 0 is used as the active chase offset; index 1 is set here but this class never
            // selects it.
            ChaseOffsetPosition[0] = new Vector3(0, 20, 0);
            ChaseOffsetPosition[1] = new Vector3(-1, 6, -3);

            cameraOffsetActual = ChaseOffsetPosition[0];


            // Chase tuning is applied only if a third-person camera is already active when the
            // object is built.
            if (screen.Camera_Manager.ActiveCamera is ThirdPersonCamera)
                (screen.Camera_Manager.ActiveCamera as ThirdPersonCamera).SetChaseParameters(0.006f, 90, 80, 120);

        }
        #endregion

        #region Overrides
        public override void ApplyEffects(BasicEffect effect)
        {
            
        }
        /// <summary>
        /// Actualiza fisica y logica
        /// </summary>
        /// <param name="gametime">Tiempo del juego</param>
        public override void Update(GameTime gametime)
        {
            //Set the object looking in the direction of motion (X+).
            body.SetOrientation(Matrix.CreateRotationY(Yaw));
            NormalizeBaseVectors();

            float seconds = gametime.ElapsedGameTime.Ticks / (float)TimeSpan.TicksPerSecond;

            if (HasCamera)
            {
                
                // The camera is placed before input is read, so it follows the yaw from the
                // previous frame and trails the turn by one frame.
                UpdateCameraPosition(seconds);

                UpdateInput(gametime);

            }
        }

        /// <summary>
        /// Actualiza la posición de la cámara
        /// </summary>
        /// <param name="elapsedtime"> Tiempo </param>
        private void UpdateCameraPosition(float elapsedtime)
        {
            // Mouse sensitivity works out to elapsed*10/80 radians per pixel: at 0.0167 s a
            // 10-pixel move changes yaw by about 0.021 rad, and it scales with frame time.
            float mouseTurnScale = elapsedtime * 10;
            MouseState mouseState = Mouse.GetState();


            // The window centre is the reference point: the cursor offset from it is this frame's
            // mouse movement.
            int centerX = screen.Screen_Manager.Game.Window.ClientBounds.Width / 2;
            int centerY = screen.Screen_Manager.Game.Window.ClientBounds.Height / 2;


            if (Math.Abs(mouseState.X - centerX) > 0)
            {
                Yaw -= mouseTurnScale / 80 * (mouseState.X - centerX);
            }

            if (Math.Abs(mouseState.Y - centerY) > 0)
            {
                // Kept between straight down and straight up, so the view never turns over.
                Pitch = MathHelper.Clamp(Pitch - mouseTurnScale / 80 * (mouseState.Y - centerY), -MathHelper.PiOver2, MathHelper.PiOver2);
            }


            // The cursor is moved back to the centre every frame, so the next read measures only
            // new movement; without this the offset would build up and the view would keep
            // spinning.
            Mouse.SetPosition(centerX, centerY);

            if (screen.Camera_Manager.ActiveCamera is ThirdPersonCamera)
            {
                ThirdPersonCamera thirdPersonCamera = screen.Camera_Manager.ActiveCamera as ThirdPersonCamera;

                if (thirdPersonCamera != null)
                {
                    Vector3 chasePosition = body.Position;
                    // The offset is in the object's local axes (X strafe, Y up, Z heading), so the
                    // chase point turns with the body. Offset (0,20,0) sits 20 units straight
                    // above the body.
                    thirdPersonCamera.ChasePosition = chasePosition + cameraOffsetActual.X * StrafeVector + cameraOffsetActual.Y * UpVector + cameraOffsetActual.Z * HeadingVector;
                    thirdPersonCamera.ChaseDirection = HeadingVector;

                }

            }
            else if (screen.Camera_Manager.ActiveCamera is FirstPersonCamera)
            {
                FirstPersonCamera firstPersonCamera = screen.Camera_Manager.ActiveCamera as FirstPersonCamera;

                if (firstPersonCamera != null)
                {
                    // Yaw comes from the body orientation below, so only the pitch is taken here.
                    Matrix cameraRotation = Matrix.CreateFromYawPitchRoll(0, Pitch, 0);


                    // The eye point (-5,20,-5) is rotated by the body orientation so it stays at
                    // the same spot relative to the box.
                    firstPersonCamera.Position = body.Position + Vector3.Transform(new Vector3(-5, 20, -5), body.Transform.Orientation);
                    Vector3 transformedReference = Vector3.Transform(Vector3.Forward, cameraRotation);

                    // Pitch is applied first in camera space and then the body yaw, so mouse pitch
                    // is relative to where the body faces.
                    transformedReference = Vector3.Transform(transformedReference, body.Transform.Orientation);

                    firstPersonCamera.Target = firstPersonCamera.Position + transformedReference;
                    firstPersonCamera.UpVector = Vector3.Transform(Vector3.Transform(Vector3.Up, cameraRotation), body.Transform.Orientation);
                }
            }

        }



        /// <summary>
        /// Comprueba la entrada por Input de usuario resolviendo la acción a realizar.
        /// </summary>
        /// <param name="gameTime">Tiempo que lleva el juego en el estado.</param>
        private void UpdateInput(GameTime gameTime)
        {
            if (HasCamera)
            {
                lastKeyboardState = currentKeyboardState;
                lastGamePadState = currentGamePadState;

                currentKeyboardState = Keyboard.GetState();
                currentGamePadState = GamePad.GetState(PlayerIndex.One);

                //Moverse de un lado a otro
                if (currentKeyboardState.IsKeyDown(Keys.Up) || currentKeyboardState.IsKeyDown(Keys.W))
                {

                    Vector3 velocity = Vector3.Transform(Vector3.Right, Matrix.CreateFromYawPitchRoll(Yaw, 0, 0));
                    velocity *= Speed;
                    body.Velocity = new Vector3(velocity.X, body.Velocity.Y, velocity.Z);

                }else if ((currentKeyboardState.IsKeyDown(Keys.Down) || currentKeyboardState.IsKeyDown(Keys.S))) //Hacer que se mueva hacia atrás
                {

                    Vector3 velocity = Vector3.Transform(Vector3.Left, Matrix.CreateFromYawPitchRoll(Yaw, 0, 0));
                    velocity *= Speed;
                    body.Velocity = new Vector3(velocity.X, body.Velocity.Y, velocity.Z);

                }else if(collision.Collisions.Count > 0) //Parar en caso de colisión.
                {
                    body.Velocity = Vector3.Zero;
                }
                    


                //Saltar
                if(lastKeyboardState.IsKeyDown(Keys.Space) && currentKeyboardState.IsKeyUp(Keys.Space))
                {
                    body.Velocity += new Vector3(0, 100, 0);
                }

                //Recoger/Soltar objeto

                if (lastKeyboardState.IsKeyDown(Keys.H) && currentKeyboardState.IsKeyUp(Keys.H)
                    && (body.CollisionSkin.GetPrimitiveLocal(0) as Box).SideLengths.Y > 5)
                {
                    // Each press shrinks the box by 5 on Y, while that leaves it a height.
                    Vector3 sideLengths = (body.CollisionSkin.GetPrimitiveLocal(0) as Box).SideLengths - new Vector3(0, 5, 0);

                    //Modifico el tamaño del modelo
                    collision.RemoveAllPrimitives();
                    collision.AddPrimitive(new Box(Vector3.Zero, Matrix.Identity, sideLengths), new MaterialProperties(0.0f, 0.0f, 0.0f));
                    body.CollisionSkin = collision;


                    // The mass and centre of mass must be recomputed after the primitive changes,
                    // and the skin is then moved back by -com so the body origin stays at the
                    // centre of mass, as in the constructor.
                    Vector3 com = SetMass(1.0f);

                    body.MoveTo(body.Position, Matrix.Identity);
                    collision.ApplyLocalTransform(new Transform(-com, Matrix.Identity));

                    this.scale = sideLengths;
                }

                //Girar con teclado
                if (currentKeyboardState.IsKeyDown(Keys.Left) || currentKeyboardState.IsKeyDown(Keys.A)) Yaw += MathHelper.ToRadians(1);
                else if (currentKeyboardState.IsKeyDown(Keys.Right) || currentKeyboardState.IsKeyDown(Keys.D)) Yaw -= MathHelper.ToRadians(1);


            }

        }

        /// <summary>
        /// Draws the model.
        /// </summary>
        /// <param name="gameTime">GameTime objeto.</param>
        public override void Draw(GameTime gameTime)
        {
            // Only the first effect of the first mesh is checked, but the loop below casts every
            // effect to BasicEffect.
            if(model != null && model.Meshes[0].Effects[0] is BasicEffect) //Si utilizo los efectos por defecto (BasicEffect) puedo cambiar su posición
            {
                if(boneTransforms == null || boneCount != model.Bones.Count)
                {
                    //Recalculo las transformadas de cada bone
                    boneTransforms = new Matrix[model.Bones.Count];
                    boneCount = model.Bones.Count;
                }

                model.CopyAbsoluteBoneTransformsTo(boneTransforms);

                BaseCamera activeCamera = screen.Camera_Manager.ActiveCamera;

                foreach (ModelMesh mesh in model.Meshes) //Aplicamos efectos
                {
                    
                    foreach (BasicEffect effect in mesh.Effects)
                    {
                        if (body.CollisionSkin != null)
                            effect.World = boneTransforms[mesh.ParentBone.Index] * Matrix.CreateScale(scale) * body.CollisionSkin.GetPrimitiveLocal(0).Transform.Orientation * body.Orientation * Matrix.CreateTranslation(body.Position);
                        else
                            effect.World = boneTransforms[mesh.ParentBone.Index] * Matrix.CreateScale(scale) * body.Orientation * Matrix.CreateTranslation(body.Position);

                        effect.View = activeCamera.View;
                        effect.Projection = activeCamera.Projection;

                        ApplyEffects(effect);

                        effect.EnableDefaultLighting();
                        effect.PreferPerPixelLighting = true;
                        
                    }

                    mesh.Draw();//Dibujamos
                }
            }


        }
        #endregion
    }
}
