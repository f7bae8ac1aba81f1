using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using PiratesAttack.Screens;

namespace PiratesAttack
{
    public class SkyBox
    {

        #region Variables.

        Model skyboxMesh;
        /// <summary>
        /// Kept for the skybox state; DrawSky builds the world matrix from scale and rotation only.
        /// </summary>
        public Vector3 myPosition;  // The one and only position
        public Quaternion myRotation;// rotation, in quaternion
        public Vector3 myScale;    // Scale, usually to scale up to planet size
        public TextureCube environ;
        #endregion

        private Effect shader;
        private GameScreen screen;

        public SkyBox(GameScreen screen, Model model, Effect shader, TextureCube texture)
        {
            this.screen = screen;
            // Initialize the planet settings at World Origin
            myPosition = Vector3.Zero;
            // Identity quaternion (w = 1), so the sky starts unrotated.
            myRotation = Quaternion.Identity;
            // We're using pretty large values to scale up this model to near-planet size
            myScale = new Vector3(2500.0f, 2500.0f, 2500.0f);

            // Assign some Game-Screen level objects (shader, models, etc)
            skyboxMesh = model;
            // The same effect instance is set on every mesh part, so parameters set here reach all
            // parts when the mesh is drawn.
            this.shader = shader;
            environ = texture;

            // Override the model's default effect
            foreach (ModelMesh mesh in skyboxMesh.Meshes)
                foreach (ModelMeshPart part in mesh.MeshParts)
                    part.Effect = shader;
        }

        public void IniciarSkyBoxLevel(GameScreen screen)
        {
            this.screen = screen;
        }

        /// <summary>
        /// Updates the Skybox
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public void Update(GameTime gameTime)
        {

        }

        public void Draw(GameTime gameTime)
        {
            DrawSky(screen.Camera_Manager.ActiveCamera.View, screen.Camera_Manager.ActiveCamera.Projection, screen.Camera_Manager.ActiveCamera.Position);
        }

        /// <summary>
        /// Takes explicit matrices so the sky can be drawn from a view other than the active
        /// camera.
        /// </summary>
        public void DrawClip(GameTime gameTime, Matrix View, Matrix Projection, Vector3 CameraPosition)
        {
            DrawSky(View, Projection, CameraPosition);
        }

        private void DrawSky(Matrix View, Matrix Projection, Vector3 CameraPosition)
        {
            // Slot 1 uses clamped linear sampling for the sky draw.
            screen.Screen_Manager.Game.GraphicsDevice.SamplerStates[1] = SamplerState.LinearClamp;

            //recalcaulate matrix transforms
            Matrix zeWorld = Matrix.CreateScale(myScale) * Matrix.CreateFromQuaternion(myRotation);

            shader.Parameters["World"].SetValue(zeWorld);
            shader.Parameters["View"].SetValue(View);
            shader.Parameters["Projection"].SetValue(Projection);

            shader.Parameters["surfaceTexture"].SetValue(environ);
            shader.Parameters["EyePosition"].SetValue(CameraPosition);

            // Use the skybox effect assigned in the constructor
            foreach (ModelMesh mesh in skyboxMesh.Meshes)
                mesh.Draw();
        }

        /// <summary>
        /// Null turns clipping off; a plane turns it on and uploads it. Shaders lacking these
        /// parameters are left alone.
        /// </summary>
        public void SetClipPlane(Vector4? Plane)
        {
            foreach (ModelMesh mesh in skyboxMesh.Meshes)
            {
                foreach (ModelMeshPart part in mesh.MeshParts)
                {
                    if (part.Effect.Parameters["ClipPlaneEnabled"] != null)
                        part.Effect.Parameters["ClipPlaneEnabled"].SetValue(Plane.HasValue);
                    if (Plane.HasValue)
                        if (part.Effect.Parameters["ClipPlane"] != null)
                            part.Effect.Parameters["ClipPlane"].SetValue(Plane.Value);
                }
            }
        }
    }
}
