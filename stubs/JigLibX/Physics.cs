// Stand-in for the JigLibX physics library, written for this project from the game's calls to it.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using JigLibX.Collision;
using JigLibX.Math;

namespace JigLibX.Physics
{
    /// <summary>
    /// A rigid body; it falls and collides only while enabled in a PhysicsSystem. Its position is
    /// its centre of mass. Orientation is kept as set: contacts don't turn bodies.
    /// </summary>
    public class Body
    {
        public Transform Transform = new Transform(Vector3.Zero, Matrix.Identity);
        public object ExternalData;
        internal PhysicsSystem System;
        internal Vector3 OldPosition;

        public Body()
        {
            Mass = 1;
            BodyInertia = Matrix.Identity;
        }

        public CollisionSkin CollisionSkin { get; set; }

        public Vector3 Position
        {
            get { return Transform.Position; }
            set { Transform.Position = value; }
        }

        public Matrix Orientation
        {
            get { return Transform.Orientation; }
            set { Transform.Orientation = value; }
        }

        public Vector3 Velocity { get; set; }

        public float Mass { get; set; }

        public Matrix BodyInertia { get; set; }

        public bool AllowFreezing { get; set; }

        public bool IsBodyEnabled { get { return System != null; } }

        public void MoveTo(Vector3 pos, Matrix orientation)
        {
            Position = pos;
            Orientation = orientation;
        }

        public void SetOrientation(Matrix orient)
        {
            Orientation = orient;
        }

        /// <summary>
        /// Puts the body, and its skin, into the current physics system (out of any older one).
        /// </summary>
        public void EnableBody()
        {
            PhysicsSystem system = PhysicsSystem.CurrentPhysicsSystem;
            if (System == system)
                return;
            DisableBody();
            System = system;
            system.bodies.Add(this);
            if (CollisionSkin != null && system.CollisionSystem != null)
                system.CollisionSystem.AddCollisionSkin(CollisionSkin);
        }

        public void DisableBody()
        {
            if (System == null)
                return;
            System.bodies.Remove(this);
            if (CollisionSkin != null && System.CollisionSystem != null)
                System.CollisionSystem.skins.Remove(CollisionSkin);
            System = null;
        }
    }

    public class PhysicsSystem
    {
        public enum Solver { Normal }

        internal List<Body> bodies = new List<Body>();

        /// <summary>
        /// Makes this the current system, the one that EnableBody and the game's objects use.
        /// </summary>
        public PhysicsSystem()
        {
            CurrentPhysicsSystem = this;
        }

        public static PhysicsSystem CurrentPhysicsSystem { get; private set; }

        public CollisionSystem CollisionSystem { get; set; }

        public bool EnableFreezing { get; set; }

        public Solver SolverType { get; set; }

        public int NumCollisionIterations { get; set; }

        public int NumContactIterations { get; set; }

        public int NumPenetrationRelaxtionTimesteps { get; set; }

        /// <summary>
        /// One step of dt seconds: gravity, then motion, then contacts.
        /// </summary>
        public void Integrate(float dt)
        {
            foreach (Body body in bodies)
            {
                body.OldPosition = body.Position;
                body.Velocity += new Vector3(0, -9.81f, 0) * dt;
                body.Position += body.Velocity * dt;
            }
            if (CollisionSystem != null)
                CollisionSystem.Detect();
        }
    }
}
