/*
 * Builds one textured rectangle from a centre point, a facing normal and an up direction. The
 * constructor derives the side axis and the four corners, then FillVertices writes four vertices
 * that share the given normal, plus six indices forming two triangles that show the whole texture.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PiratesAttackLibs.Bases
{
    class Quad
    {
        public VertexPositionNormalTexture[] Vertices;
        public short[] Indexes;
        public Vector3 Origin, Normal, Up, Left,
            UpperLeft, UpperRight, LowerLeft, LowerRight;

        public Quad(Vector3 origin, Vector3 normal, Vector3 up,
              float width, float height)
        {
            this.Vertices = new VertexPositionNormalTexture[4];
            this.Indexes = new short[6];
            this.Origin = origin;
            this.Normal = normal;
            this.Up = up;
            // Left is perpendicular to both normal and up; the corners end up exactly width by
            // height apart only when those two are unit length and perpendicular. With normal +Z
            // and up +Y, Left is -X.
            this.Left = Vector3.Cross(normal, Up);
            // Calc the quad corners
            Vector3 uppercenter = (Up * height / 2) + origin;
            UpperLeft = uppercenter + (Left * width / 2);
            UpperRight = uppercenter - (Left * width / 2);
            LowerLeft = UpperLeft - (Up * height);
            LowerRight = UpperRight - (Up * height);
            FillVertices();
        }

        private void FillVertices()
        {
            // Fill in texture coordinates to display full texture
            // on quad
            Vector2 textureUpperLeft = new Vector2(0.0f, 0.0f);
            Vector2 textureUpperRight = new Vector2(1.0f, 0.0f);
            Vector2 textureLowerLeft = new Vector2(0.0f, 1.0f);
            Vector2 textureLowerRight = new Vector2(1.0f, 1.0f);
            // Provide a normal for each vertex
            for (int i = 0; i < Vertices.Length; i++)
            {
                // All four corners share one normal, so the quad lights as a flat face.
                Vertices[i].Normal = Normal;
            }
            // Set the position and texture coordinate for each
            // vertex
            Vertices[0].Position = LowerLeft;
            Vertices[0].TextureCoordinate = textureLowerLeft;
            Vertices[1].Position = UpperLeft;
            Vertices[1].TextureCoordinate = textureUpperLeft;
            Vertices[2].Position = LowerRight;
            Vertices[2].TextureCoordinate = textureLowerRight;
            Vertices[3].Position = UpperRight;
            Vertices[3].TextureCoordinate = textureUpperRight;
            // Set the index buffer for each vertex, using
            // clockwise winding
            Indexes[0] = 0;
            Indexes[1] = 1;
            Indexes[2] = 2;
            Indexes[3] = 2;
            Indexes[4] = 1;
            Indexes[5] = 3;
        }
    }
}
