/*
 * Collects colored 3D line shapes during a frame and draws them all as one line strip, using the
 * view and projection of the camera manager's active camera. Every DrawShape overload appends to
 * one shared vertex list. When the list already holds vertices, each overload first adds two
 * vertices with an all-zero color, so the segment that joins two shapes carries no color of its
 * own. Draw empties the list after it draws, so shapes must be queued again every frame before
 * Draw runs. Initialize must run before Draw because it creates the effect.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace PiratesAttack
{
    /// <summary>
    /// Permite al usuario dibujar líneas geométricas y otros objetos en 3D.
    /// </summary>
    public class DebugDrawer : Microsoft.Xna.Framework.DrawableGameComponent
    {
        BasicEffect basicEffect;
        /// <summary>
        /// Shared by every DrawShape overload and consumed in order by Draw as a single line strip.
        /// </summary>
        List<VertexPositionColor> vertexData;

        public DebugDrawer(Microsoft.Xna.Framework.Game game)
            : base(game)
        {
            this.vertexData = new List<VertexPositionColor>();
        }

        protected override void LoadContent()
        {
            base.LoadContent();
        }

        public override void Initialize()
        {
            base.Initialize();

            // The effect is built here because it needs the GraphicsDevice.
            this.basicEffect = new BasicEffect(GraphicsDevice);
        }

        //Draw it all to the screen.
        public override void Draw(GameTime gameTime)
        {
            // If nothing is queued or the component is disabled, Draw returns early; the shapes
            // queued this frame are dropped all the same.
            bool shouldDraw = (vertexData.Count != 0 && Enabled);

            if(!shouldDraw)
            {
                vertexData.Clear();
                return;
            }

            PiratesAttackGame game = Game as PiratesAttackGame;
            basicEffect.AmbientLightColor = Vector3.One;
            // Lines are projected with the active camera's matrices, so they line up with whatever
            // that camera currently shows.
            basicEffect.View = game.camaraManager.ActiveCamera.View;
            basicEffect.Projection = game.camaraManager.ActiveCamera.Projection;
            basicEffect.VertexColorEnabled = true;

            // Loop through each pass of the effect and draw the accumulated vertices as a line strip.
            for (int i = 0; i < basicEffect.CurrentTechnique.Passes.Count; i++)
            {
                basicEffect.CurrentTechnique.Passes[i].Apply();
                // A line strip of n vertices has n - 1 segments. For example, 5 queued vertices
                // draw 4 connected lines.
                GraphicsDevice.DrawUserPrimitives(PrimitiveType.LineStrip, this.vertexData.ToArray(), 0, this.vertexData.Count - 1);
            }

            // Queued shapes last for one drawn frame only.
            vertexData.Clear();

            base.Draw(gameTime);
        }

        /// <summary>
        /// Draws a set of vertices.
        /// </summary>
        /// <param name="shape"></param>
        public void DrawShape(List<Vector3> shape, Color color)
        {
            // Bridge to the previous shape. Suppose the list ends at P and the new shape starts at
            // S0. The strip then gets P(zero color), S0(zero color), S0(color). The P to S0
            // segment has zero color at both ends, and the two other new segments have zero
            // length. This reads shape[0], so a shape must hold at least one point here.
            if (vertexData.Count > 0)
            {
                Vector3 lastvertex = this.vertexData[vertexData.Count - 1].Position;
                this.vertexData.Add(new VertexPositionColor(lastvertex, Color.Transparent));
                this.vertexData.Add(new VertexPositionColor(shape[0], Color.Transparent));
            }

            for (int i = 0; i < shape.Count; i++)
            {
                this.vertexData.Add(new VertexPositionColor(shape[i], color));
            }
        }

        /// <summary>
        /// Dibuja un conjunto de vértices.
        /// </summary>
        /// <param name="shape"></param>
        public void DrawShape(List<Vector3> shape, Color color, bool closed)
        {
            // Re-adding the first point closes the outline. For example, a 4-point square becomes
            // 5 vertices and 4 edges.
            DrawShape(shape, color);

            if (closed)
            {
                this.vertexData.Add(new VertexPositionColor(shape[0], color));
            }
        }

        /// <summary>
        /// Draws a set of vertices.
        /// </summary>
        /// <param name="shape"></param>
        public void DrawShape(List<VertexPositionColor> shape)
        {
            // Same bridging as the Vector3 overload, but each caller vertex keeps its own color.
            if (vertexData.Count > 0)
            {
                Vector3 lastvertex = this.vertexData[vertexData.Count - 1].Position;
                this.vertexData.Add(new VertexPositionColor(lastvertex, Color.Transparent));
                this.vertexData.Add(new VertexPositionColor(shape[0].Position, Color.Transparent));
            }

            for (int i = 0; i < shape.Count; i++)
            {
                this.vertexData.Add(shape[i]);
            }
        }

        /// <summary>
        /// Draws a set of vertices.
        /// </summary>
        /// <param name="shape"></param>
        public void DrawShape(VertexPositionColor[] shape)
        {
            // Array form of the same bridging and copying.
            if (vertexData.Count > 0)
            {
                Vector3 lastvertex = this.vertexData[vertexData.Count - 1].Position;
                this.vertexData.Add(new VertexPositionColor(lastvertex, Color.Transparent));
                this.vertexData.Add(new VertexPositionColor(shape[0].Position, Color.Transparent));
            }

            for (int i = 0; i < shape.Length; i++)
            {
                this.vertexData.Add(shape[i]);
            }
        }

        public void DrawShape(List<VertexPositionColor> shape, bool closed)
        {
            // Closing repeats the first vertex together with its original color.
            DrawShape(shape);

            if (closed)
            {
                this.vertexData.Add(shape[0]);
            }
        }
    }
}
