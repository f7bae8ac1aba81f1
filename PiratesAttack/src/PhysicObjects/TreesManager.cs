/*
 * Draws trees two ways: a full Tree for every given position and, at the same positions, an
 * upright 8-by-8 quad facing the camera that shows one tree rendered into treeRT. A quad is drawn
 * only when it passes the cone test and is at least distlimite away; Tree.Update gets the same
 * limit. SetPosiciones builds the lists and must run first. Each frame then needs Update, then
 * DrawTreeIntoRenderTarget before the scene, then Draw.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using PiratesAttack.Screens;

namespace PiratesAttack.PhysicObjects
{
    public class TreesManager
    {
        /// <summary>
        /// Distance split in world units: quads closer than 20 to the camera are hidden.
        /// </summary>
        const float distlimite = 20f;

        public Vector3 posCamtreeRT;
        public Vector3 targetCamtreeRT;
        public RenderTarget2D treeRT;
        public Tree longdisttree;

        Effect effect;
        GameScreen screen;
        Game game;
        Model treeM;
        Model Physicmodel;
        List<Tree> tItems;
        List<Vector3> posiciones;
        List<BillBoard> billboards;
        Texture2D test;
        int maxLength = 100;
        int minLength = 100;
        Vector3 normal = Vector3.Backward;
        /// <summary>
        /// True until the first imposter draw; the alpha-test and ambient parameters are set only
        /// on that call.
        /// </summary>
        bool effects1Flag = true;


        public TreesManager(Effect billboard, GameScreen screen, Model tree, Texture2D test)
        {
            this.test = test;
            effect = billboard;
            this.screen = screen;
            treeM = tree;

            PresentationParameters pp = screen.Screen_Manager.Game.GraphicsDevice.PresentationParameters;
            SurfaceFormat format = pp.BackBufferFormat;
            DepthFormat depthFormat = pp.DepthStencilFormat;
            // 256 by 256 with no mipmaps, using the back buffer's colour and depth formats so the
            // captured tree is depth tested while it is drawn.
            treeRT = new RenderTarget2D(screen.Screen_Manager.Game.GraphicsDevice, 256, 256, false, format, depthFormat);
        }


        public void UnLoad()
        {
            tItems.Clear();
            posiciones.Clear();
            billboards.Clear();
            treeRT.Dispose();
        }


        public void SetPosiciones(List<Vector3> pposiciones)
        {
            // Copies the caller's list, so later changes to it do not move the trees. An empty
            // list gives no trees and no quads.
            posiciones = new List<Vector3>(pposiciones);
            tItems = new List<Tree>(posiciones.Count);

            for (int i = 0; i < posiciones.Count; i++)
                tItems.Add(new Tree(screen, treeM, Physicmodel, posiciones[i], new Vector3(0.5f, 3f, 0.5f)));

            posiciones = new List<Vector3>(pposiciones);
            billboards = new List<BillBoard>(posiciones.Count);

            if (posiciones != null && posiciones.Count > 0)
            {
                Vector3 camTarget = screen.Camera_Manager.ActiveCamera.Target;
                Vector3 camPosition = screen.Camera_Manager.ActiveCamera.Position;

                float halfWidth = 4f;
                float top = 4f;
                float bottom = -4f;

                // Corners run from top +X to top -X, bottom -X and bottom +X, 4 units out from the
                // centre; corner 0 gets texture coordinate 0,0.
                Vector3[] corners = new Vector3[]
                {
                    new Vector3(halfWidth, top, 0f),
                    new Vector3(-halfWidth, top, 0f),
                    new Vector3(-halfWidth, bottom, 0f),
                    new Vector3(halfWidth, bottom, 0f)
                };

                Vector2[] texCoords = new Vector2[]
                {
                    new Vector2(0f, 0f),
                    new Vector2(1f, 0f),
                    new Vector2(1f, 1f),
                    new Vector2(0f, 1f)
                };

                foreach (Vector3 pos in posiciones)
                {
                    BillBoard billboard = new BillBoard();
                    billboard.vertices = new VertexPositionNormalTexture[4];
                    billboard.verticesbasicos = new Vector3[4];

                    billboard.Traslation = new Vector3(pos.X, pos.Y + 1f, pos.Z);

                    // The constrained billboard turns the quad only about the up axis toward the
                    // camera, so it stays upright. The untransformed corners are kept in
                    // verticesbasicos so Update can re-place them every frame.
                    Matrix world = Matrix.CreateConstrainedBillboard(billboard.Traslation, camPosition, Vector3.Up, Vector3.Normalize(camTarget - camPosition), null);
                    Vector3 billboardNormal = Vector3.TransformNormal(normal, world);

                    for (int v = 0; v < 4; v++)
                    {
                        billboard.verticesbasicos[v] = corners[v];
                        billboard.vertices[v].Position = Vector3.Transform(billboard.verticesbasicos[v], world);
                        billboard.vertices[v].Normal = billboardNormal;
                        billboard.vertices[v].TextureCoordinate = texCoords[v];
                    }

                    // dos triangulos por quad
                    billboard.indices = new short[] { 0, 1, 2, 0, 2, 3 };

                    billboards.Add(billboard);
                }
            }
        }


        public void Update(GameTime gameTime, BaseCamera ActiveCamera)
        {
            foreach (Tree tree in tItems)
            {
                // Each tree is passed true until one returns a non-null tree, which becomes
                // longdisttree; the rest get false. DrawTreeIntoRenderTarget clears the choice, so
                // it is made again each frame.
                if (longdisttree == null)
                    longdisttree = tree.Update(gameTime, distlimite, true);
                else
                    tree.Update(gameTime, distlimite, false);
            }

            foreach (BillBoard billboard in billboards)
            {
                // A tree 25 units away and inside the cone is drawn as a quad; one at 15 units is
                // not.
                if (screen.Game_Manager.IsInsideCone(billboard.Traslation, ActiveCamera.Position, ActiveCamera.Target, 50f)
                    && Vector3.Distance(billboard.Traslation, ActiveCamera.Position) >= distlimite)
                {
                    billboard.Pintar = true;

                    Vector3 camTarget = ActiveCamera.Target;
                    Vector3 camPosition = ActiveCamera.Position;

                    Matrix world = Matrix.CreateConstrainedBillboard(billboard.Traslation, camPosition, Vector3.Up, Vector3.Normalize(camTarget - camPosition), null);
                    Vector3 billboardNormal = Vector3.TransformNormal(normal, world);

                    for (int v = 0; v < 4; v++)
                    {
                        billboard.vertices[v].Position = Vector3.Transform(billboard.verticesbasicos[v], world);
                        billboard.vertices[v].Normal = billboardNormal;
                    }
                }
                else
                    billboard.Pintar = false;
            }
        }


        public void DrawTreeIntoRenderTarget(GameTime gameTime)
        {
            if (longdisttree != null)
            {
                screen.Screen_Manager.GraphicsDevice.SetRenderTarget(treeRT);
                // Clearing to transparent leaves everything outside the tree at alpha 0.
                screen.Screen_Manager.GraphicsDevice.Clear(Color.Transparent);
                screen.Screen_Manager.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
                screen.Screen_Manager.GraphicsDevice.SamplerStates[0] = SamplerState.LinearWrap;

                longdisttree.DrawToGetTexture(gameTime);
                posCamtreeRT = longdisttree.posCam;
                targetCamtreeRT = longdisttree.targetCam;

                // Switching back to the back buffer and clearing it erases anything drawn earlier
                // in the frame, so this call must come before the scene is drawn.
                screen.Screen_Manager.GraphicsDevice.SetRenderTarget(null);
                screen.Screen_Manager.GraphicsDevice.Clear(Color.Transparent);

                longdisttree = null;
            }
        }


        public void Draw(GameTime gameTime)
        {
            // Wind time runs at a third of real time: after 30 seconds the shader gets 9.99.
            float time = (float)gameTime.TotalGameTime.TotalSeconds * 0.333f;

            for (int i = 0; i < tItems.Count; i++)
                tItems[i].Draw(gameTime);

            drawOpaquePixels(time);
        }


        public void DrawShadows(GameTime gameTime)
        {
            foreach (Tree tree in tItems)
                tree.DrawShadowDepthMap(gameTime);
        }


        void DrawImposterSprites(float time, bool AlphaTest, bool AlphaTestGreater)
        {
            Vector3 eyePosition = screen.Camera_Manager.ActiveCamera.Position;
            Matrix view = screen.Camera_Manager.ActiveCamera.View;
            Matrix projection = screen.Camera_Manager.ActiveCamera.Projection;

            // Later calls leave the first call's alpha-test values in the effect, so their flag
            // arguments do not change anything.
            if (effects1Flag)
            {
                effect.Parameters["AlphaTest"].SetValue(AlphaTest);
                effect.Parameters["AlphaTestGreater"].SetValue(AlphaTestGreater);
                effect.Parameters["ambientColor"].SetValue(new Vector4(2f, 2f, 2f, 1f));
            }

            // Quad vertices are already in world space, so no World matrix is set; only the
            // captured texture, eye, view, projection and wind change per call.
            effect.Parameters["Texture"].SetValue(treeRT);
            effect.Parameters["EyePosition"].SetValue(eyePosition);
            effect.Parameters["View"].SetValue(view);
            effect.Parameters["Projection"].SetValue(projection);
            effect.Parameters["WindTime"].SetValue(time);

            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                pass.Apply();

                foreach (BillBoard billboard in billboards)
                {
                    // Each visible quad is drawn as four vertices and two triangles from its six
                    // indices.
                    if (billboard.Pintar)
                        screen.Screen_Manager.GraphicsDevice.DrawUserIndexedPrimitives<VertexPositionNormalTexture>(PrimitiveType.TriangleList, billboard.vertices, 0, 4, billboard.indices, 0, 2);
                }
            }

            if (effects1Flag)
                effects1Flag = false;
        }


        void drawOpaquePixels(float time)
        {
            screen.Screen_Manager.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            // Draws the quads with the default depth state and true for both alpha-test flags.
            DrawImposterSprites(time, true, true);
        }


        void drawTransparentPixels(float time)
        {
            screen.Screen_Manager.GraphicsDevice.DepthStencilState = DepthStencilState.DepthRead;
            DrawImposterSprites(time, false, false);
        }
    }
}
