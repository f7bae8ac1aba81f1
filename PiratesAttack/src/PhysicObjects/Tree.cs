using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using PiratesAttack.Screens;

namespace PiratesAttack.PhysicObjects
{
    /// <summary>
    /// Un arbol en su posicion y escala. Update dice si se ve de lejos, para pintarlo en la
    /// textura de los arboles lejanos desde posCam hacia targetCam.
    /// </summary>
    public class Tree
    {
        GameScreen screen;
        Model model;
        Matrix world;
        Vector3 position;

        public Vector3 posCam;
        public Vector3 targetCam;

        public Tree(GameScreen screen, Model model, Model physicModel, Vector3 position, Vector3 scale)
        {
            this.screen = screen;
            this.model = model;
            this.position = position;
            world = Matrix.CreateScale(scale) * Matrix.CreateTranslation(position);
        }

        /// <summary>
        /// Devuelve este arbol cuando se pide uno (buscarLejano) y esta a distLimit o mas de la
        /// camara; si no, null.
        /// </summary>
        public Tree Update(GameTime gameTime, float distLimit, bool buscarLejano)
        {
            BaseCamera camera = screen.Camera_Manager.ActiveCamera;
            if (!buscarLejano || Vector3.Distance(camera.Position, position) < distLimit)
                return null;
            targetCam = position + Vector3.Up * 2f;
            posCam = targetCam + Vector3.Normalize(camera.Position - position) * 8f;
            return this;
        }

        public void Draw(GameTime gameTime)
        {
            BaseCamera camera = screen.Camera_Manager.ActiveCamera;
            model.Draw(world, camera.View, camera.Projection);
        }

        public void DrawToGetTexture(GameTime gameTime)
        {
            model.Draw(world, Matrix.CreateLookAt(posCam, targetCam, Vector3.Up), Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, 1f, 0.1f, 100f));
        }

        public void DrawShadowDepthMap(GameTime gameTime)
        {
            Draw(gameTime);
        }
    }
}
