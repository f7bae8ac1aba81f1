// Stand-in for the JigLibX physics library, written for this project from the game's calls to it.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using JigLibX.Math;
using XnaBox = Microsoft.Xna.Framework.BoundingBox;

namespace JigLibX.Geometry
{
    /// <summary>
    /// A shape placed in its skin's frame by Transform.
    /// </summary>
    public abstract class Primitive
    {
        protected Primitive()
        {
            Transform = new Transform(Vector3.Zero, Matrix.Identity);
        }

        public Transform Transform { get; set; }

        public abstract float GetVolume();

        internal virtual float GetSurfaceArea() { return 0; }

        internal virtual Vector3 Centre { get { return Transform.Position; } }

        /// <summary>
        /// Inertia about the centre, in the skin's axes.
        /// </summary>
        internal virtual Matrix GetInertia(float mass, bool shell) { return new Matrix(); }

        /// <summary>
        /// How deep a sphere at c (in this primitive's own frame) with radius r reaches into it;
        /// positive means contact. normal points from this primitive towards the sphere.
        /// </summary>
        internal virtual float SphereContact(Vector3 c, float r, out Vector3 normal)
        {
            normal = Vector3.Up;
            return 0;
        }

        internal Primitive Clone()
        {
            return (Primitive)MemberwiseClone();
        }
    }

    public class Sphere : Primitive
    {
        public Sphere(Vector3 pos, float radius)
        {
            Transform = new Transform(pos, Matrix.Identity);
            Radius = radius;
        }

        public Vector3 Position { get { return Transform.Position; } }

        public float Radius { get; private set; }

        public override float GetVolume() { return 4f / 3f * MathHelper.Pi * Radius * Radius * Radius; }

        internal override float GetSurfaceArea() { return 4f * MathHelper.Pi * Radius * Radius; }

        internal override Matrix GetInertia(float mass, bool shell)
        {
            return Matrix.CreateScale((shell ? 2f / 3f : 0.4f) * mass * Radius * Radius);
        }

        internal override float SphereContact(Vector3 c, float r, out Vector3 normal)
        {
            float dist = c.Length();
            normal = dist > 0 ? c / dist : Vector3.Up;
            return Radius + r - dist;
        }
    }

    /// <summary>
    /// A box whose corner is at Transform.Position and whose sides run along its orientation.
    /// </summary>
    public class Box : Primitive
    {
        public Vector3 SideLengths;

        public Box(Vector3 pos, Matrix orient, Vector3 sideLengths)
        {
            Transform = new Transform(pos, orient);
            SideLengths = sideLengths;
        }

        public Vector3 GetHalfSideLengths() { return SideLengths * 0.5f; }

        public void GetCornerPoints(out Vector3[] pts)
        {
            pts = new Vector3[8];
            for (int i = 0; i < 8; i++)
                pts[i] = Transform.ToWorld(SideLengths * new Vector3(i & 1, (i >> 1) & 1, (i >> 2) & 1));
        }

        public override float GetVolume() { return SideLengths.X * SideLengths.Y * SideLengths.Z; }

        internal override float GetSurfaceArea()
        {
            Vector3 s = SideLengths;
            return 2 * (s.X * s.Y + s.Y * s.Z + s.Z * s.X);
        }

        internal override Vector3 Centre { get { return Transform.ToWorld(GetHalfSideLengths()); } }

        internal override Matrix GetInertia(float mass, bool shell)
        {
            Vector3 s = SideLengths;
            Matrix i = Matrix.CreateScale(Axis(mass, shell, s.X, s.Y, s.Z), Axis(mass, shell, s.Y, s.Z, s.X),
                Axis(mass, shell, s.Z, s.X, s.Y));
            return Matrix.Transpose(Transform.Orientation) * i * Transform.Orientation;
        }

        /// <summary>
        /// Moment about axis i; a shell is six plates, each with the plate formula moved to its face.
        /// </summary>
        static float Axis(float m, bool shell, float si, float sj, float sk)
        {
            if (!shell)
                return m * (sj * sj + sk * sk) / 12;
            float ai = sj * sk, aj = si * sk, ak = si * sj;
            return m / (ai + aj + ak) * (ai * (sj * sj + sk * sk) / 12 + aj * (sj * sj / 4 + sk * sk / 12)
                + ak * (sj * sj / 12 + sk * sk / 4));
        }

        internal override float SphereContact(Vector3 c, float r, out Vector3 normal)
        {
            Vector3 q = Vector3.Clamp(c, Vector3.Zero, SideLengths);
            if (q != c)
            {
                float dist = Vector3.Distance(c, q);
                normal = (c - q) / dist;
                return r - dist;
            }
            // The centre is inside: it leaves through the nearest face.
            float[] d = { c.X, c.Y, c.Z, SideLengths.X - c.X, SideLengths.Y - c.Y, SideLengths.Z - c.Z };
            int k = Array.IndexOf(d, d.Min());
            normal = (k < 3 ? -1 : 1) * new Vector3(k % 3 == 0 ? 1 : 0, k % 3 == 1 ? 1 : 0, k % 3 == 2 ? 1 : 0);
            return d[k] + r;
        }
    }

    /// <summary>
    /// The points p with Dot(Normal, p) == D; the side Normal points to is outside.
    /// </summary>
    public class Plane : Primitive
    {
        public Vector3 Normal;
        public float D;

        public Plane(Vector3 normal, float d)
        {
            Normal = Vector3.Normalize(normal);
            D = d;
        }

        public override float GetVolume() { return 0; }

        internal override float SphereContact(Vector3 c, float r, out Vector3 normal)
        {
            normal = Normal;
            // The plane here holds the points with Dot(Normal, p) == D, whereas JigLibX's planes,
            // like XNA's, hold the points with Dot(normal, p) + D == 0, so a D taken over from the
            // library's convention puts this plane on the other side of the origin along Normal.
            return r + D - Vector3.Dot(Normal, c);
        }
    }

    public class AABox : Primitive
    {
        public AABox()
        {
            MinPos = new Vector3(float.MaxValue);
            MaxPos = new Vector3(float.MinValue);
        }

        public Vector3 MinPos { get; private set; }

        public Vector3 MaxPos { get; private set; }

        public void AddPoint(Vector3 pos)
        {
            MinPos = Vector3.Min(MinPos, pos);
            MaxPos = Vector3.Max(MaxPos, pos);
        }

        public Vector3 GetSideLengths() { return MaxPos - MinPos; }

        public Vector3 GetCentre() { return (MinPos + MaxPos) * 0.5f; }

        public override float GetVolume()
        {
            Vector3 s = GetSideLengths();
            return s.X * s.Y * s.Z;
        }
    }

    public struct TriangleVertexIndices
    {
        public int I0, I1, I2;
    }

    public struct Segment
    {
        public Vector3 Origin;
        public Vector3 Delta;

        public Segment(Vector3 origin, Vector3 delta)
        {
            Origin = origin;
            Delta = delta;
        }
    }

    public class TriangleMesh : Primitive
    {
        Vector3[] vertices;
        TriangleVertexIndices[] triangles;

        public Octree Octree { get; private set; }

        public void CreateMesh(List<Vector3> vertices, List<TriangleVertexIndices> triangleVertexIndices,
            int maxTrianglesPerCell, float minCellSize)
        {
            this.vertices = vertices.ToArray();
            triangles = triangleVertexIndices.ToArray();
            Octree = new Octree(this.vertices, triangles, maxTrianglesPerCell, minCellSize);
        }

        public override float GetVolume() { return 0; }

        internal override float SphereContact(Vector3 c, float r, out Vector3 normal)
        {
            float depth = 0;
            normal = Vector3.Up;
            foreach (int t in Octree.Query(new XnaBox(c - new Vector3(r), c + new Vector3(r))))
            {
                Vector3 a = vertices[triangles[t].I0], b = vertices[triangles[t].I1], e = vertices[triangles[t].I2];
                Vector3 n = Vector3.Cross(b - a, e - a);
                if (n == Vector3.Zero)
                    continue;
                Vector3 q = Closest(c, a, b, e, n);
                float dist = Vector3.Distance(c, q);
                if (r - dist > depth)
                {
                    depth = r - dist;
                    normal = dist > 1e-6f ? (c - q) / dist : Vector3.Normalize(n);
                }
            }
            return depth;
        }

        /// <summary>
        /// The point of triangle abe (normal n) nearest to p.
        /// </summary>
        static Vector3 Closest(Vector3 p, Vector3 a, Vector3 b, Vector3 e, Vector3 n)
        {
            Vector3 q = p - n * Vector3.Dot(p - a, n) / n.LengthSquared();
            if (Vector3.Dot(Vector3.Cross(b - a, q - a), n) >= 0 && Vector3.Dot(Vector3.Cross(e - b, q - b), n) >= 0
                && Vector3.Dot(Vector3.Cross(a - e, q - e), n) >= 0)
                return q;
            Vector3 best = OnEdge(p, a, b), other = OnEdge(p, b, e);
            if (Vector3.DistanceSquared(p, other) < Vector3.DistanceSquared(p, best))
                best = other;
            other = OnEdge(p, e, a);
            return Vector3.DistanceSquared(p, other) < Vector3.DistanceSquared(p, best) ? other : best;
        }

        static Vector3 OnEdge(Vector3 p, Vector3 a, Vector3 b)
        {
            Vector3 d = b - a;
            return a + d * MathHelper.Clamp(Vector3.Dot(p - a, d) / d.LengthSquared(), 0, 1);
        }
    }

    /// <summary>
    /// Cells that split in eight while they hold more than maxTrianglesPerCell triangles and
    /// their halves would be at least minCellSize wide.
    /// </summary>
    public class Octree
    {
        XnaBox cell;
        Octree[] children;
        List<int> triangles;

        internal Octree(Vector3[] vertices, TriangleVertexIndices[] tris, int maxTrianglesPerCell, float minCellSize)
        {
            BoundingBox = new AABox();
            foreach (Vector3 v in vertices)
                BoundingBox.AddPoint(v);
            XnaBox[] bounds = tris.Select(t => XnaBox.CreateFromPoints(
                new[] { vertices[t.I0], vertices[t.I1], vertices[t.I2] })).ToArray();
            Split(new XnaBox(BoundingBox.MinPos, BoundingBox.MaxPos), Enumerable.Range(0, tris.Length).ToList(),
                bounds, maxTrianglesPerCell, minCellSize);
        }

        Octree(XnaBox cell, List<int> tris, XnaBox[] bounds, int maxTrianglesPerCell, float minCellSize)
        {
            Split(cell, tris, bounds, maxTrianglesPerCell, minCellSize);
        }

        public AABox BoundingBox { get; private set; }

        void Split(XnaBox cell, List<int> tris, XnaBox[] bounds, int maxTrianglesPerCell, float minCellSize)
        {
            this.cell = cell;
            Vector3 half = (cell.Max - cell.Min) / 2;
            if (tris.Count <= maxTrianglesPerCell || MathF.Max(half.X, MathF.Max(half.Y, half.Z)) < minCellSize)
            {
                triangles = tris;
                return;
            }
            children = new Octree[8];
            for (int i = 0; i < 8; i++)
            {
                Vector3 min = cell.Min + half * new Vector3(i & 1, (i >> 1) & 1, (i >> 2) & 1);
                XnaBox child = new XnaBox(min, min + half);
                children[i] = new Octree(child, tris.FindAll(t => bounds[t].Intersects(child)), bounds,
                    maxTrianglesPerCell, minCellSize);
            }
        }

        /// <summary>
        /// The triangles of the cells that box touches (a triangle may come more than once).
        /// </summary>
        internal List<int> Query(XnaBox box, List<int> found = null)
        {
            found = found ?? new List<int>();
            if (cell.Intersects(box))
            {
                if (children == null)
                    found.AddRange(triangles);
                else
                    foreach (Octree child in children)
                        child.Query(box, found);
            }
            return found;
        }
    }

    public struct PrimitiveProperties
    {
        public enum MassDistributionEnum { Solid, Shell }

        public enum MassTypeEnum { Mass, Density }

        public MassDistributionEnum MassDistribution;
        public MassTypeEnum MassType;
        public float MassOrDensity;

        public PrimitiveProperties(MassDistributionEnum massDistribution, MassTypeEnum massType, float massOrDensity)
        {
            MassDistribution = massDistribution;
            MassType = massType;
            MassOrDensity = massOrDensity;
        }
    }
}
