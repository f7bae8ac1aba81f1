/*
 * Manages a terrain triangle mesh in the physics world: it draws the model, controls an orbiting
 * camera while it holds the camera, and sets which bodies it ignores in collisions. DrawTerreno
 * does the normal pass, either with the active camera (Draw) or with matrices the caller supplies
 * (DrawClip). DrawMask draws every mesh with the "MaskMap" technique, and SetClipPlane turns a
 * clip plane on or off in the effects. effects1Flag is shared by the two draw paths. Update moves
 * the camera only after SetCamara has set HasCamera, and UpdateInput gives the camera to the
 * selected cannon.
 */
#region Using Statements

using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using PiratesAttack.Screens;
using PiratesAttack.Particle3D;
using JigLibX.Physics;
using JigLibX.Collision;
using JigLibX.Geometry;

#endregion

namespace PiratesAttack.PhysicObjects
{
    public class TerrenoManaguer : TriangleMeshObject
    {
        #region Propietarios Privados

        /// <summary>
        /// Orbit angle in degrees, added to every frame the camera is held; it is never wrapped, so
        /// it grows without limit.
        /// </summary>
        private float anglecam;

        int Vidas = 100;
        Vector2 Mov = new Vector2(0, 0);

        bool effects1Flag = true;
        // The clipping plane
        Vector4 cliptest = new Vector4(Vector3.Left, 1.0f);

        #endregion

        #region Constructor

        public TerrenoManaguer(GameScreen screen, Model landscapeM, Matrix orientation,
                         Vector3 position, List<string> modelosignorados)
            : base(screen, landscapeM, orientation, position, modelosignorados)
        {
            // Stores this object on its physics body, so code that holds only the body can reach
            // the terrain manager.
            body.ExternalData = this;
        }

        #endregion

        #region Unload

        public void UnLoad()
        {
        }
        #endregion

        #region Draw

        public void Draw(GameTime gameTime)
        {
            DrawTerreno(screen.Camera_Manager.ActiveCamera.View, screen.Camera_Manager.ActiveCamera.Projection, screen.Camera_Manager.ActiveCamera.Position);
        }

        public void DrawMask()
        {
            // Identity is only a starting value, because each effect below overwrites world before
            // it is used.
            Matrix world = Matrix.Identity;

            if (model != null)
            {

                // Look up the absolute bone transforms for this model.
                if (boneTransforms == null || boneCount != model.Bones.Count)
                {
                    // The array is rebuilt only when the bone count changes, so frames with the
                    // same model reuse it.
                    boneTransforms = new Matrix[model.Bones.Count];
                    boneCount = model.Bones.Count;
                }

                model.CopyAbsoluteBoneTransformsTo(boneTransforms);

                // Draw the model.
                foreach (ModelMesh mesh in model.Meshes)
                {
                    foreach (Effect effect in mesh.Effects)
                    {
                        // World is bone transform, then scale, then the orientation of the skin's
                        // first primitive when a skin exists, then body orientation and
                        // translation; the mask must use the same order as DrawTerreno to line up
                        // with it.
                        if (body.CollisionSkin != null)
                            world = boneTransforms[mesh.ParentBone.Index]
                                * Matrix.CreateScale(scale)
                                * body.CollisionSkin.GetPrimitiveLocal(0).Transform.Orientation
                                * body.Orientation
                                * Matrix.CreateTranslation(body.Position);
                        else
                            world = boneTransforms[mesh.ParentBone.Index]
                                * Matrix.CreateScale(scale)
                                * body.Orientation
                                * Matrix.CreateTranslation(body.Position);

                        // Unlike DrawTerreno, this pass skips no meshes by name, so the "P_" and
                        // "T_" meshes also write into the mask.
                        effect.CurrentTechnique = effect.Techniques["MaskMap"];
                        // The next normal pass sets its own technique and lighting again.
                        effects1Flag = true;

                        effect.Parameters["World"].SetValue(world);
                        effect.Parameters["View"].SetValue(screen.Camera_Manager.ActiveCamera.View);
                        effect.Parameters["Projection"].SetValue(screen.Camera_Manager.ActiveCamera.Projection);
                        // WorldView is set only in this pass.
                        effect.Parameters["WorldView"].SetValue(world * screen.Camera_Manager.ActiveCamera.View);
                    }
                    
                    mesh.Draw();
                }
            }
        }

        public void DrawClip(GameTime gameTime, Matrix View, Matrix Projection, Vector3 CameraPosition)
        {
           
            DrawTerreno(View, Projection, CameraPosition);
        }

        void DrawTerreno(Matrix View, Matrix Projection, Vector3 CameraPosition)
        {
          
            Matrix world = Matrix.Identity;
            if (model != null)
            {
                // Turns off back-face culling for the terrain so both sides of each triangle are
                // drawn.
                screen.Screen_Manager.GraphicsDevice.RasterizerState = RasterizerState.CullNone;
                // Look up the absolute bone transforms for this model.
                if (boneTransforms == null || boneCount != model.Bones.Count)
                {
                    boneTransforms = new Matrix[model.Bones.Count];
                    boneCount = model.Bones.Count;
                }

                model.CopyAbsoluteBoneTransformsTo(boneTransforms);

                // Draw the model.
                foreach (ModelMesh mesh in model.Meshes)
                {
                    // Meshes whose names start with "P_" or "T_" are left out of the visible
                    // terrain.
                    if (!(mesh.Name.StartsWith("P_") || mesh.Name.StartsWith("T_")))
                    {
                        // Compute the world matrix
                        if (body.CollisionSkin != null)
                            world = boneTransforms[mesh.ParentBone.Index]
                                * Matrix.CreateScale(scale)
                                * body.CollisionSkin.GetPrimitiveLocal(0).Transform.Orientation
                                * body.Orientation * Matrix.CreateTranslation(body.Position);
                        else 
                            world = boneTransforms[mesh.ParentBone.Index] 
                                * Matrix.CreateScale(scale) 
                                * body.Orientation * Matrix.CreateTranslation(body.Position);
                        
                        foreach (Effect effect in mesh.Effects)
                        {
                            // Lighting and technique are written only on the first draw (and the
                            // first after a mask pass) and then persist in the effects; later frames
                            // update only the matrices, so changing the sun position afterwards has
                            // no effect on the terrain.
                            if (effects1Flag)
                            {
                                if (mesh.Name.StartsWith("isla")) effect.Parameters["ambientColor"].SetValue(new Vector4(1.6f, 1.6f, 1.6f, 1.0f));
                                else effect.Parameters["ambientColor"].SetValue(new Vector4(1.6f, 1.6f, 1.6f, 1.0f));
                                effect.Parameters["LightPos1"].SetValue(screen.Game_Manager.sun.sunPosition);
                                // Subtracting (-500, 0, 0) moves the second light 500 units along
                                // +X; with the sun at (0, 1000, 0) it sits at (500, 1000, 0).
                                effect.Parameters["LightPos2"].SetValue(screen.Game_Manager.sun.sunPosition - new Vector3(-500, 0, 0));
                                if (mesh.Name.StartsWith("isla"))
                                {
                                    // Meshes named "isla..." use the "DiffuseText" technique and
                                    // all others use "Diffuse".
                                    effect.CurrentTechnique = effect.Techniques["DiffuseText"];
                                }
                                else
                                {
                                    effect.CurrentTechnique = effect.Techniques["Diffuse"];
                                }
                                effect.Parameters["AlphaTest"].SetValue(false);
                            }
                            // The matrices are set on every draw, whether or not the lighting
                            // block above ran.
                            effect.Parameters["World"].SetValue(world);
                            effect.Parameters["View"].SetValue(View);
                            effect.Parameters["Projection"].SetValue(Projection);
                        }
                        mesh.Draw();
                    }
                }
                // The flag is cleared only after every mesh has been drawn, so each effect has its
                // lighting set before later frames skip that block.
                if (effects1Flag) effects1Flag = false;
            }
        }

        /// <summary>
        /// Passing null disables clipping and leaves the stored ClipPlane as it was. Any other
        /// value enables clipping and writes the plane. Effects that lack either parameter are
        /// skipped, and model must not be null.
        /// </summary>
        public void SetClipPlane(Vector4? Plane)
        {
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (ModelMeshPart part in mesh.MeshParts)
                {
                    if (part.Effect.Parameters["ClipPlaneEnabled"] != null)
                        part.Effect.Parameters["ClipPlaneEnabled"].SetValue(Plane.HasValue);

                    if (Plane.HasValue)
                    {
                        if (part.Effect.Parameters["ClipPlane"] != null)
                            part.Effect.Parameters["ClipPlane"].SetValue(Plane.Value);
                    }
                }
            }
        }

        #endregion

        #region Update

        public override void Update(GameTime gametime)
        {
            // Camera work runs only while this object holds the camera.
            if (HasCamera)
            {
                NormalizeBaseVectors();
                UpdateCameraPosition();
            }

        }

        public void UpdateInput(InputState input, PlayerIndex? controllingPlayer)
        {
            PlayerIndex player;
            if (HasCamera)
            {
                // Space or the right trigger gives the camera to the selected cannon, and
                // HasCamera is cleared first so this object stops moving it.
                if (input.IsNewKeyPress(Keys.Space, controllingPlayer, out player) || input.IsNewButtonPress(Buttons.RightTrigger, controllingPlayer, out player))
                {
                    HasCamera = false;
                    (screen as GameplayScreen).CannonSelected.SetCamara();
                }
            }
        }

        void UpdateCameraPosition()
        {
            // The angle grows by 5 degrees a second.
            float cameraspeed = PiratesAttackGame.ElapsedTimeThisFrameInSeconds * 5;
            // Nothing moves unless the active camera is a FirstPersonCamera.
            if (screen.Camera_Manager.ActiveCamera is FirstPersonCamera)
            {
                FirstPersonCamera fcamera = screen.Camera_Manager.ActiveCamera as FirstPersonCamera;
                if (fcamera != null)
                {
                    anglecam += cameraspeed;
                    Matrix RotAdd = Matrix.CreateFromYawPitchRoll(MathHelper.ToRadians(anglecam), 0, 0);
                    // Yaw turns the offset (0, 30, 80) around the Y axis, so the camera stays 30
                    // units up and 80 out. At 90 degrees the offset is (80, 30, 0).
                    Vector3 posicionatras = Vector3.Transform(new Vector3(0, 30, 80), RotAdd);
                    fcamera.Position = body.Position + posicionatras;
                    fcamera.Target = body.Position;
                    fcamera.UpVector = Vector3.Up;

                    // The follow camera is given the same pose, so switching to it does not make
                    // the view jump.
                    screen.Camera_Manager["followCamera"].Position = fcamera.Position;
                    screen.Camera_Manager["followCamera"].Target = fcamera.Target;
                    screen.Camera_Manager["followCamera"].UpVector = fcamera.UpVector;
                }
            }
        }
        #endregion

        #region SetCamara
        public void SetCamara()
        {
            (screen as GameplayScreen).DesactivarCamaras();
            // DesactivarCamaras runs first, and then this object takes the camera.
            HasCamera = true;
            //activar la camara en primera persona si no es la activa
            if (!(screen.Camera_Manager.ActiveCamera is FirstPersonCamera)) screen.Camera_Manager.SetActiveCamera("fpCamera");
            // Places the camera at once, so the first frame already shows the orbit.
            UpdateCameraPosition();
        }
        #endregion

        #region metodos Publicos
        /// <summary>
        /// sirve para hacer que un objeto ignore las colisiones con otro body
        /// </summary>
        /// <param name="bodyext"></param>
        public void DesactivarBodyCollisionsCon(Body bodyext)
        {
            // The Contains check keeps the list from holding the same skin twice.
            if (!collision.NonCollidables.Contains(bodyext.CollisionSkin))
                collision.NonCollidables.Add(bodyext.CollisionSkin);
        }
        /// <summary>
        /// vuelve a activar las colisiones con otro body
        /// </summary>
        /// <param name="bodyext"></param>
        public void ActivarBodyCollisionsCon(Body bodyext)
        {
            // Removes the skin only if it is in the list, so calling this for a body that was
            // never excluded does nothing.
            if (collision.NonCollidables.Contains(bodyext.CollisionSkin))
                collision.NonCollidables.Remove(bodyext.CollisionSkin);
        }
        #endregion
    }
}
