/*
 * Builds a flat grid of textured triangles on the local XZ plane, centred on the origin, and bakes
 * its Transformation into the vertex positions. Each constructor stores the size and segment
 * counts, then CrearMalla runs three passes in a fixed order: vertices (which also sets
 * numTriangles), indices sized from numTriangles, and normals that read both arrays. Changing the
 * transformation or size later leaves the arrays as they are until CrearMalla is called again.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace PiratesAttackLibs.Bases
{
    public class Malla
    {
        /// <summary>
        /// Vertices are stored row by row: column i of row j sits at index i + j * vertexCountW,
        /// the layout the index pass assumes.
        /// </summary>
        public VertexPositionNormalTexture[] Vertices;

        public int NumVertices
        {
            get { return Vertices != null ? Vertices.Length : 0; }
        }

        /// <summary>
        /// Indices are 16-bit, so every vertex id in the grid must fit in a short; each cell uses
        /// six entries.
        /// </summary>
        public short[] Indices;

        #region parameters
        public float Width;
        public float Height;
        public short vertexCountW;
        public short vertexCountH;
        public int numTriangles;
        /// <summary>
        /// A vertex count of zero or less reports zero segments instead of a negative number.
        /// </summary>
        public short LengthSegments
        {
            get
            {
                return (this.vertexCountH > 0 ? (short)(this.vertexCountH - 1) : (short)0);
            }
        }
        public short WidthSegments
        {
            get
            {
                return (this.vertexCountW > 0 ? (short)(this.vertexCountW - 1) : (short)0);
            }
        }
        Transformation t;

        /// <summary>
        /// This matrix is applied to each vertex while the grid is generated; replacing or changing
        /// it afterwards does not move vertices already built.
        /// </summary>
        public Transformation transformaciones
        {
            get { return t; }
            set { this.t = value; }
        }

        #endregion

        /// <summary>
        /// Places the grid at posicion, with rotacion in degrees and unit scale; each segment count
        /// must be at least 1 because the spacing divides by it.
        /// </summary>
        public Malla(float width, float height, short widthSegs, short heightSegs, Vector3 posicion, Vector3 rotacion)
        {
            this.transformaciones = new Transformation(posicion,rotacion, new Vector3(1.0f, 1.0f, 1.0f));
            this.Width = width;
            this.Height = height;
            this.vertexCountW = (short)(widthSegs + 1);
            this.vertexCountH = (short)(heightSegs + 1);
            this.CrearMalla();
        }

        public Malla(float width, float height, short widthSegs, short heightSegs)
        {
            this.transformaciones = new Transformation();
            this.Width = width;
            this.Height = height;
            this.vertexCountW = (short)(widthSegs + 1);
            this.vertexCountH = (short)(heightSegs + 1);
            this.CrearMalla();
        }

        public void CrearMalla()
        {
            GenerateMallaVertices();
            GenerateMallaIndices();
            GenerateMallaNormals();
        }

        void GenerateMallaVertices()
        {
            this.Vertices = new VertexPositionNormalTexture[vertexCountW * vertexCountH];
            numTriangles = (this.vertexCountW - 1) * (this.vertexCountH - 1) * 2;
            // Spacing between neighbouring vertices along X: width 10 with 2 segments gives 5.
            float stepX = this.Width / (this.vertexCountW - 1);
            float stepZ = this.Height / (this.vertexCountH - 1);
            // Texture step per vertex, so u and v run from 0 on one edge to 1 on the opposite
            // edge.
            float texStepU = 1.0f / (this.vertexCountW - 1);
            float texStepV = 1.0f / (this.vertexCountH - 1);

            // Half the grid's extent, so in the example the x loop visits -5, 0 and 5 and the grid
            // is centred on the origin.
            float halfWidth = (this.vertexCountW - 1) * stepX * 0.5f;
            float halfHeight = (this.vertexCountH - 1) * stepZ * 0.5f;

            float u = 0.0f;
            float v = 0.0f;

            int vertexId = 0;

            for (int j = 0; j < this.vertexCountH; j++)
            {
                float z = -halfHeight + j * stepZ;
                u = 0.0f;
                for (int i = 0; i < this.vertexCountW; i++)
                {
                    float x = -halfWidth + i * stepX;
                    // Transforming here bakes translation, rotation and scale into the stored
                    // positions.
                    this.Vertices[vertexId].Position = Vector3.Transform(new Vector3(x, 0.0f, z), transformaciones.Matrix);
                    this.Vertices[vertexId].TextureCoordinate = new Vector2(u, v);
                    u += texStepU;
                    vertexId++;
                }
                v += texStepV;
            }
        }

        void GenerateMallaIndices()
        {
            // Two triangles of three indices per cell: a grid of 2 by 2 segments has 8 triangles
            // and 24 indices.
            int numberIndices = numTriangles * 3;
            this.Indices = new short[numberIndices];

            int indice = 0;

            for (short j = 0; j < vertexCountH - 1; j++)
            {
                for (short i = 0; i < vertexCountW - 1; i++)
                {
                    // start is the cell's corner in the lower row; with vertexCountW 3 the first
                    // cell yields triangles 0,1,4 and 4,3,0.
                    int start = i + j * vertexCountW;

                    this.Indices[indice++] = (short)(start);
                    this.Indices[indice++] = (short)(start + 1);
                    this.Indices[indice++] = (short)(start + vertexCountW + 1);

                    this.Indices[indice++] = (short)(start + vertexCountW + 1);
                    this.Indices[indice++] = (short)(start + vertexCountW);
                    this.Indices[indice++] = (short)(start);
                }
            }
        }

        /// <summary>
        /// Generate Normals
        /// </summary>
        public void GenerateMallaNormals()
        {
            // Each face normal is added to its three corners and the final pass normalizes the
            // sums, so a vertex shared by several faces gets their averaged direction; the sums
            // start from zero, so calling it again after vertices move gives fresh normals.
            for (int i = 0; i < Vertices.Length; i++)
                Vertices[i].Normal = Vector3.Zero;
            for (int i = 0; i < Indices.Length; i += 3)
            {
                Vector3 vpA = Vertices[Indices[i]].Position; //first triangle vertex
                Vector3 vpB = Vertices[Indices[i + 1]].Position; //second triangle vertex
                Vector3 vpC = Vertices[Indices[i + 2]].Position; // third triangle vertex
                Vector3 vectorCA = vpC - vpA; //triangle edge 
                Vector3 vectorBA = vpB - vpA; // triangle edge
                // On the untransformed example, A(-5,0,-5), B(0,0,-5) and C(0,0,0) give CA x BA =
                // (0,25,0), pointing straight up; swapping the operands would flip every normal.
                Vector3 normal = Vector3.Cross(vectorCA, vectorBA); //normal vector
                normal.Normalize(); //normalize vector
                Vertices[Indices[i]].Normal += normal; //store normals
                Vertices[Indices[i + 1]].Normal += normal;
                Vertices[Indices[i + 2]].Normal += normal;
            }
            for (int i = 0; i < Vertices.Length; i++) //normalize
            {
                Vertices[i].Normal.Normalize();
            }
        }

        /// <summary>
        /// Gets the position of a vertex from our grid.
        /// </summary>
        /// <returns>The position of the requested vertex.</returns>
        public Vector3 GetVertexPosition(int vertexId)
        {
            return Vertices[vertexId].Position;
        }

        /// <summary>
        /// Sets the current position for a concrete vertex.
        /// </summary>
        /// <param name="vertexId">The identifier of the vertex.</param>
        /// <param name="position">The new position of the vertex.</param>
        public void SetVertexPosition(int vertexId, Vector3 position)
        {
            // Only the position changes; normals keep their last computed values until
            // GenerateMallaNormals runs again.
            Vertices[vertexId].Position = position;
        }

    }
}
