// Stand-in for the JigLibX physics library, written for this project from the game's calls to it.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using JigLibX.Geometry;
using JigLibX.Math;
using JigLibX.Physics;

namespace JigLibX.Collision
{
    public struct MaterialProperties
    {
        public float Elasticity, StaticRoughness, DynamicRoughness;

        public MaterialProperties(float elasticity, float staticRoughness, float dynamicRoughness)
        {
            Elasticity = elasticity;
            StaticRoughness = staticRoughness;
            DynamicRoughness = dynamicRoughness;
        }
    }

    public class MaterialTable
    {
        public enum MaterialID { NormalNormal }
    }

    public struct CollDetectInfo
    {
        public CollisionSkin Skin0, Skin1;
    }

    /// <summary>
    /// One contact of a step, listed in both skins' Collisions. A sphere's skin is Skin0, or else
    /// a box's; the other skin is Skin1.
    /// </summary>
    public class CollisionInfo
    {
        internal CollisionInfo(CollisionSkin skin0, CollisionSkin skin1)
        {
            SkinInfo = new CollDetectInfo { Skin0 = skin0, Skin1 = skin1 };
        }

        public CollDetectInfo SkinInfo { get; private set; }
    }

    public abstract class CollisionSkinPredicate1
    {
        public abstract bool ConsiderSkin(CollisionSkin skin);
    }

    /// <summary>
    /// Holds the skins that collide: the static ones given to AddCollisionSkin and those of the
    /// enabled bodies.
    /// </summary>
    public abstract class CollisionSystem
    {
        internal List<CollisionSkin> skins = new List<CollisionSkin>();

        /// <summary>
        /// When set, a moving sphere is tested along its whole step, so it can't pass through.
        /// </summary>
        public bool UseSweepTests { get; set; }

        public void AddCollisionSkin(CollisionSkin skin)
        {
            if (!skins.Contains(skin))
                skins.Add(skin);
        }

        /// <summary>
        /// Refills every skin's Collisions with this step's contacts, pushing bodies apart.
        /// </summary>
        internal void Detect()
        {
            foreach (CollisionSkin skin in skins)
                skin.Collisions.Clear();
            for (int i = 0; i < skins.Count; i++)
                for (int j = i + 1; j < skins.Count; j++)
                {
                    CollisionSkin a = skins[i], b = skins[j];
                    if ((a.Moves || b.Moves) && !a.NonCollidables.Contains(b) && !b.NonCollidables.Contains(a))
                        for (int p = 0; p < a.primitives.Count; p++)
                            for (int q = 0; q < b.primitives.Count; q++)
                                if (a.primitives[p] is Sphere || a.primitives[p] is Box && !(b.primitives[q] is Sphere))
                                    a.Collide(p, b, q, UseSweepTests);
                                else
                                    b.Collide(q, a, p, UseSweepTests);
                }
        }

        /// <summary>
        /// The first skin that the segment touches, found in 64 steps along it.
        /// </summary>
        public bool SegmentIntersect(out float frac, out CollisionSkin skin, out Vector3 pos, out Vector3 normal,
            Segment seg, CollisionSkinPredicate1 collisionPredicate)
        {
            float r = seg.Delta.Length() / 128;
            for (int k = 0; k <= 64; k++)
            {
                frac = k / 64f;
                pos = seg.Origin + seg.Delta * frac;
                foreach (CollisionSkin s in skins)
                    if (collisionPredicate == null || collisionPredicate.ConsiderSkin(s))
                        for (int i = 0; i < s.primitives.Count; i++)
                            if (CollisionSkin.Touch(pos, r, s.primitives[i], s.World(i), out normal) > 0)
                            {
                                skin = s;
                                return true;
                            }
            }
            frac = 1;
            skin = null;
            pos = seg.Origin + seg.Delta;
            normal = Vector3.Zero;
            return false;
        }
    }

    public class CollisionSystemSAP : CollisionSystem { }

    /// <summary>
    /// The primitives of one body (Owner), placed in the body's frame; a skin without an owner
    /// stays where its primitives are.
    /// </summary>
    public class CollisionSkin
    {
        internal List<Primitive> primitives = new List<Primitive>();

        public CollisionSkin(Body owner)
        {
            Owner = owner;
            NonCollidables = new List<CollisionSkin>();
            Collisions = new List<CollisionInfo>();
        }

        public Body Owner { get; private set; }

        /// <summary>
        /// Skins this one never touches; a pair listed on either side is skipped.
        /// </summary>
        public List<CollisionSkin> NonCollidables { get; private set; }

        public List<CollisionInfo> Collisions { get; private set; }

        internal bool Moves { get { return Owner != null && Owner.IsBodyEnabled; } }

        public int AddPrimitive(Primitive prim, MaterialProperties matProps)
        {
            return AddPrimitive(prim, 0);
        }

        public int AddPrimitive(Primitive prim, int matID)
        {
            primitives.Add(prim);
            return primitives.Count - 1;
        }

        public Primitive GetPrimitiveLocal(int prim)
        {
            return primitives[prim];
        }

        public Primitive GetPrimitiveNewWorld(int prim)
        {
            Primitive world = primitives[prim].Clone();
            world.Transform = World(prim);
            return world;
        }

        public void RemoveAllPrimitives()
        {
            primitives.Clear();
        }

        public void ApplyLocalTransform(Transform transform)
        {
            foreach (Primitive prim in primitives)
                prim.Transform = prim.Transform.Then(transform);
        }

        /// <summary>
        /// Mass, centre of mass and inertia (about the skin's origin and about the centre of mass)
        /// of the primitives; a given mass is shared by volume, or by area for a shell.
        /// </summary>
        public void GetMassProperties(PrimitiveProperties primitiveProperties, out float mass,
            out Vector3 centerOfMass, out Matrix inertiaTensor, out Matrix inertiaTensorCoM)
        {
            bool shell = primitiveProperties.MassDistribution == PrimitiveProperties.MassDistributionEnum.Shell;
            bool byMass = primitiveProperties.MassType == PrimitiveProperties.MassTypeEnum.Mass;
            float total = 0;
            foreach (Primitive prim in primitives)
                total += shell ? prim.GetSurfaceArea() : prim.GetVolume();
            mass = 0;
            centerOfMass = Vector3.Zero;
            inertiaTensor = new Matrix();
            foreach (Primitive prim in primitives)
            {
                float m = primitiveProperties.MassOrDensity * (shell ? prim.GetSurfaceArea() : prim.GetVolume());
                if (byMass)
                    m = total > 0 ? m / total : 0;
                mass += m;
                centerOfMass += prim.Centre * m;
                inertiaTensor += prim.GetInertia(m, shell) + Shift(m, prim.Centre);
            }
            if (mass > 0)
                centerOfMass /= mass;
            inertiaTensorCoM = inertiaTensor - Shift(mass, centerOfMass);
            inertiaTensor.M44 = inertiaTensorCoM.M44 = 1;
            if (byMass)
                mass = primitiveProperties.MassOrDensity;
        }

        /// <summary>
        /// What mass m at offset d adds to an inertia tensor (parallel axes).
        /// </summary>
        static Matrix Shift(float m, Vector3 d)
        {
            return m * new Matrix(d.Y * d.Y + d.Z * d.Z, -d.X * d.Y, -d.X * d.Z, 0, -d.X * d.Y, d.X * d.X + d.Z * d.Z,
                -d.Y * d.Z, 0, -d.X * d.Z, -d.Y * d.Z, d.X * d.X + d.Y * d.Y, 0, 0, 0, 0, 0);
        }

        internal Transform World(int prim)
        {
            return Owner == null ? primitives[prim].Transform : primitives[prim].Transform.Then(Owner.Transform);
        }

        /// <summary>
        /// Depth of a sphere at world point c, radius r, in primitive p placed at w; normal is in world.
        /// </summary>
        internal static float Touch(Vector3 c, float r, Primitive p, Transform w, out Vector3 normal)
        {
            float depth = p.SphereContact(w.ToLocal(c), r, out normal);
            normal = Vector3.TransformNormal(normal, w.Orientation);
            return depth;
        }

        /// <summary>
        /// Tests this skin's sphere or box p against the other's primitive q; on contact records it
        /// (this skin as Skin0), pushes the moving bodies apart by their masses and takes away the
        /// velocity into the contact.
        /// </summary>
        internal void Collide(int p, CollisionSkin other, int q, bool sweep)
        {
            Transform w = other.World(q);
            Vector3 normal = Vector3.Zero, back = Vector3.Zero;
            float depth = 0;
            Sphere sphere = primitives[p] as Sphere;
            if (sphere != null)
            {
                // Earliest touching point of the step, tested every half radius.
                Vector3 centre = World(p).Position, move = Moves ? Owner.Position - Owner.OldPosition : Vector3.Zero;
                int steps = sweep ? System.Math.Max(1, (int)System.MathF.Ceiling(move.Length() * 2 / sphere.Radius)) : 1;
                for (int k = 1; k <= steps && depth <= 0; k++)
                {
                    back = move * (k - steps) / steps;
                    depth = Touch(centre + back, sphere.Radius, other.primitives[q], w, out normal);
                }
            }
            else if (primitives[p] is Box)
            {
                Vector3[] corners;
                ((Box)GetPrimitiveNewWorld(p)).GetCornerPoints(out corners);
                foreach (Vector3 corner in corners)
                {
                    Vector3 n;
                    float d = Touch(corner, 0, other.primitives[q], w, out n);
                    if (d > depth)
                    {
                        depth = d;
                        normal = n;
                    }
                }
            }
            if (depth <= 0)
                return;

            CollisionInfo info = new CollisionInfo(this, other);
            Collisions.Add(info);
            other.Collisions.Add(info);
            Body b0 = Moves ? Owner : null, b1 = other.Moves ? other.Owner : null;
            float s0 = b0 == null ? 0 : 1 / b0.Mass, s1 = b1 == null ? 0 : 1 / b1.Mass;
            s0 /= s0 + s1;
            s1 = 1 - s0;
            float vn = System.MathF.Min(0, Vector3.Dot((b0 == null ? Vector3.Zero : b0.Velocity)
                - (b1 == null ? Vector3.Zero : b1.Velocity), normal));
            if (b0 != null)
            {
                b0.Position += back + normal * depth * s0;
                b0.Velocity -= normal * vn * s0;
            }
            if (b1 != null)
            {
                b1.Position -= normal * depth * s1;
                b1.Velocity += normal * vn * s1;
            }
        }
    }
}
