using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using PiratesAttack.Screens;
using JigLibX.Collision;
using JigLibX.Physics;
using JigLibX.Geometry;
using JigLibX.Math;
using PiratesAttackLibs;
using System.Collections.Generic;

namespace PiratesAttack.PhysicObjects
{
    /// <summary>
    /// Rigid world object implemented using a static triangle mesh.
    /// </summary>
    public  class TriangleMeshObject : PhysicObject
    {

        public TriangleMesh triangleMesh;

        /// <summary>
        /// Static collision body built from the model's triangles, skipping meshes whose names are
        /// in modelosignorados.
        /// </summary>
        public TriangleMeshObject(GameScreen screen,Model model, Matrix orientation, Vector3 position,List<string> modelosignorados ) : base(screen, model)
        {
            body = new Body();
            collision = new CollisionSkin(null);
            triangleMesh = new TriangleMesh();
            List<Vector3> meshPoints = new List<Vector3>();
            List<TriangleVertexIndices> indexes = new List<TriangleVertexIndices>();
            ExtractData(meshPoints,indexes, model,modelosignorados);
            // Arguments 4 and 1.0f are passed to JigLibX as given: the maximum triangles per
            // octree cell and the minimum cell size.
            triangleMesh.CreateMesh(meshPoints,indexes,4,1.0f);
            collision.AddPrimitive(triangleMesh, new MaterialProperties(0.8f, 0.7f, 0.6f));
            PhysicsSystem.CurrentPhysicsSystem.CollisionSystem.AddCollisionSkin(collision);
            // The skin is placed by local transform as well as moving the body, so collision
            // matches the drawn model.
            collision.ApplyLocalTransform(new Transform(position, orientation));
            body.MoveTo(position, orientation);
        }




        /// <summary>
        /// Retrieves model transformation matrices, vertices and indices.
        /// </summary>
        /// <param name="vertices">Destination for triangle mesh vertices.</param>
        /// <param name="indices">Destination for triangle mesh indices.</param>
        /// <param name="model">Model to extract triangle mesh data from.</param>
        public void ExtractData(List<Vector3> vertices, List<TriangleVertexIndices> indices, Model model,List<string> modelosignorados)
        {
            // Absolute bone transforms put every mesh into model space; without them, nested
            // meshes would collide at their local origin.
            Matrix[] transforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(transforms);

            foreach (ModelMesh mesh in model.Meshes)
            {
                bool ignorado = false;
                foreach (string ignorar in modelosignorados)
                    if (ignorar == mesh.Name)
                        ignorado = true;
                if (!ignorado)
                {
                    Matrix xform = transforms[mesh.ParentBone.Index];
                    foreach (ModelMeshPart part in mesh.MeshParts)
                    {
                        // Index offset for this part: its indices count from its own first vertex.
                        int indexBase = vertices.Count;
                        Vector3[] verts = new Vector3[part.NumVertices];
                        int stride = part.VertexBuffer.VertexDeclaration.VertexStride;
                        // The vertex read assumes position is the first element of each vertex;
                        // stride skips the other fields.
                        part.VertexBuffer.GetData(part.VertexOffset * stride, verts, 0, part.NumVertices, stride);
                        // Transform by model bone matrix.
                        for (int i = 0; i != verts.Length; ++i)
                            Vector3.Transform(ref verts[i], ref xform, out verts[i]);
                        vertices.AddRange(verts);
                        // Only 16-bit indices are read, so larger meshes throw instead of being
                        // misread.
                        if (part.IndexBuffer.IndexElementSize != IndexElementSize.SixteenBits)
                            throw new Exception("Model uses 32-bit indices, which are not supported.");

                        ushort[] source = new ushort[part.PrimitiveCount * 3];
                        // StartIndex is given in indices, so multiplying by 2 turns it into a byte
                        // offset for 16-bit data.
                        part.IndexBuffer.GetData(part.StartIndex * 2, source, 0, part.PrimitiveCount * 3);
                        TriangleVertexIndices[] tvi = new TriangleVertexIndices[part.PrimitiveCount];
                        for (int i = 0; i != tvi.Length; ++i)
                        {
                            // Indices are stored reversed, turning the triangles around for
                            // JigLibX.
                            tvi[i].I0 = source[i * 3 + 2] + indexBase;
                            tvi[i].I1 = source[i * 3 + 1] + indexBase;
                            tvi[i].I2 = source[i * 3 + 0] + indexBase;
                        }
                        indices.AddRange(tvi);
                    }
                }
            }
        }




        #region ExtrasMethods


        /// <summary>
        /// Method for applying materials and setting up render states. Can be
        /// overriden but still called to properly set up render states for
        /// the object.
        /// </summary>
        /// <param name="effect">BasicEffect instance for rendering.</param>
        public override void ApplyEffects(BasicEffect effect)
        {
            effect.DiffuseColor = Vector3.One * 0.8f;
        }


        /// <summary>
        /// Update method for per-frame behavior.
        /// </summary>
        /// <param name="gametime">Current timing values.</param>
        public override void Update(GameTime gametime)
        {
        }



        #endregion
    }
}
