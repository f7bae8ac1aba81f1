/*
 * Loads every level in turn into one game and checks that its settings, cannons and path graph
 * agree and that its first frame draws a varied picture, then checks the island's drawing
 * techniques and the triangles it extracts for collision. A level's GameplayScreen is added alone
 * to the screen manager, stepped one frame and drawn through GameDriver. The "Game" collection
 * keeps these tests from running beside the others, since they share one window and physics
 * system.
 */
using System.Collections.Generic;
using System.Linq;
using JigLibX.Geometry;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using PiratesAttack.PhysicObjects;
using PiratesAttack.Screens;
using PiratesAttackLibs;
using Xunit;

namespace PiratesAttack.Tests
{
    /// <summary>
    /// Every level's content loads through GameplayScreen.LoadContent with the game's own
    /// IEContentManager, one after another in one game as the levels follow each other.
    /// </summary>
    [Collection("Game")]
    public class LevelTests
    {
        [Fact]
        public void EveryLevelLoadsAndItsFirstFrameDraws()
        {
            using (GameDriver d = new GameDriver())
            {
                // Both come from the current screens, so they must be read before those screens
                // are removed below.
                GameManager gm = d.Manager;
                CameraManager cameras = d.Top.Camera_Manager;
                foreach (GameScreen screen in d.Screens.GetScreens())
                    d.Screens.RemoveScreen(screen);

                for (ushort n = 1; n <= gm.Niveles; n++)
                {
                    // The level number is set before the screen is built, and the settings read
                    // afterwards must report that level; only level 3 is a bonus.
                    gm.NivelActual = n;
                    GameplayScreen level = new GameplayScreen(gm, cameras);
                    d.Screens.AddScreen(level, PlayerIndex.One);

                    LevelSettings settings = gm.GameLevelSettings;
                    Assert.Equal(n, settings.Level);
                    Assert.Equal(n == 3, settings.Bonus);
                    Assert.Equal(settings.DefensaPositions.Count, level.Cannons.Count);
                    Assert.Equal(settings.DefensaPositions.Count, settings.DefensaOrientations.Count);
                    // The minimap can send the player from any cannon to any other.
                    for (int i = 0; i < level.Cannons.Count; i++)
                        for (int j = 0; j < level.Cannons.Count; j++)
                            if (i != j)
                                Assert.NotNull(settings.GrafoCaminosXcannons.GetShortWay(i, j, settings.DefensaPositions));

                    // One frame first, so the level is updated and its queued loading has run
                    // before it is drawn.
                    d.Frame();
                    // A shaded 3D scene under the HUD, not a flat fill.
                    Assert.True(d.Draw().Distinct().Count() > 1000);
                    // Removing the level leaves the manager empty, so the next level is drawn
                    // alone.
                    d.Screens.RemoveScreen(level);
                }
            }
        }

        [Fact]
        public void TheIslandDrawsWithItsOwnTechniquesAfterAMaskPassAndCollidesWithEveryMeshPart()
        {
            using (GameDriver d = new GameDriver())
            {
                GameplayScreen level = new GameplayScreen(d.Manager, d.Top.Camera_Manager);
                d.Screens.AddScreen(level, PlayerIndex.One);
                TerrenoManaguer island = level.terreno;
                Model landscape = d.Manager.Content.Load<Model>(GameAssetsPath.MODELS_PATH + "Niveles/" + d.Manager.GameLevelSettings.LandscapeName);
                // Drawing again after the mask pass shows whether each mesh's own technique is
                // back, which the assertion reads: DiffuseText for meshes named isla, Diffuse for
                // the rest, P_ and T_ meshes skipped.
                island.Draw(new GameTime());
                island.DrawMask();
                island.Draw(new GameTime());
                foreach (ModelMesh mesh in landscape.Meshes.Where(m => !m.Name.StartsWith("P_") && !m.Name.StartsWith("T_")))
                    Assert.All(mesh.Effects, e => Assert.Equal(mesh.Name.StartsWith("isla") ? "DiffuseText" : "Diffuse", e.CurrentTechnique.Name));

                // One mesh of two parts, each part's indices counting from its own first vertex.
                GraphicsDevice device = d.Game.GraphicsDevice;
                VertexBuffer vertices = new VertexBuffer(device, VertexPosition.VertexDeclaration, 6, BufferUsage.None);
                // Vertex i sits at (i, i % 3, 0); for example vertex 4 is (4, 1, 0).
                vertices.SetData(Enumerable.Range(0, 6).Select(i => new VertexPosition(new Vector3(i, i % 3, 0))).ToArray());
                IndexBuffer indices = new IndexBuffer(device, IndexElementSize.SixteenBits, 6, BufferUsage.None);
                indices.SetData(new short[] { 0, 1, 2, 0, 1, 2 });
                // Both parts share the index list 0, 1, 2, so only their VertexOffset of 0 or 3
                // tells their triangles apart.
                List<ModelMeshPart> parts = new[] { 0, 3 }.Select(first => new ModelMeshPart { VertexBuffer = vertices, IndexBuffer = indices,
                    VertexOffset = first, NumVertices = 3, StartIndex = first, PrimitiveCount = 1 }).ToList();
                ModelBone bone = new ModelBone { Transform = Matrix.Identity };
                Model model = new Model(device, new List<ModelBone> { bone }, new List<ModelMesh> { new ModelMesh(device, parts) { ParentBone = bone } });
                List<Vector3> points = new List<Vector3>();
                List<TriangleVertexIndices> faces = new List<TriangleVertexIndices>();
                island.ExtractData(points, faces, model, new List<string>());
                // Each triangle comes back reversed and shifted by its part's offset: 0, 1, 2
                // gives 2, 1, 0 and, with offset 3, 5, 4, 3.
                Assert.Equal(new[] { 2, 1, 0, 5, 4, 3 }, faces.SelectMany(f => new[] { f.I0, f.I1, f.I2 }));
            }
        }
    }
}
