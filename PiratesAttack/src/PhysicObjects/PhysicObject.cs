/*
 * Serves as the shared base for game objects backed by a JigLibX physics body and collision skin,
 * holding the drawing model, a random tint, the owning screen and shadow and distortion flags.
 * Subclasses build the body and collision, then call SetMass to derive mass and inertia from the
 * skin, and implement Update and ApplyEffects. NormalizeBaseVectors refreshes the heading, strafe
 * and up vectors from the body's orientation, and the bounding helpers read the skin's first
 * primitive in world space.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using PiratesAttack.Screens;
using System;

namespace PiratesAttack.PhysicObjects {
    public abstract class PhysicObject {

        public bool HasCamera;

        /// <summary>
        /// Static, so all instances share one generator for their random tint.
        /// </summary>
        protected static Random random = new Random();
        protected Vector3[] ChaseOffsetPosition;

        private Vector3 headingVec;
        private Vector3 strafeVec;
        private Vector3 upVec;

        public bool Pintar;

        protected JigLibX.Physics.Body body;
        public JigLibX.Collision.CollisionSkin collision;
        protected Model model;
        protected Vector3 color;
        protected GameScreen screen;
        protected VertexPositionColor[] wf;
        protected Vector3 scale = Vector3.One;
        protected bool pintarobjetoFisico = true;

        private bool doShadowMapping;
        private float shadowMult;
        private bool doDistort;

        public bool DoShadowMapping
        {
            get { return doShadowMapping; }
            set { doShadowMapping = value; }
        }

        public float ShadowMult
        {
            get { return shadowMult; }
            set { shadowMult = value; }
        }

        public bool DoDistort
        {
            get { return doDistort; }
            set { doDistort = value; }
        }

        public Vector3 HeadingVector {
            get { return headingVec; }
        }

        public Vector3 StrafeVector {
            get { return strafeVec; }
        }

        public Vector3 UpVector {
            get { return upVec; }
        }

        public JigLibX.Physics.Body PhysicsBody {
            get { return body; }
        }

        public JigLibX.Collision.CollisionSkin PhysicsSkin {
            get { return collision; }
        }

        public PhysicObject(GameScreen screen) : this(screen, null) { }
        public PhysicObject(GameScreen screen, Model model) {
            this.screen = screen;
            this.model = model;
            // Next(255) yields 0 to 254 per channel, and dividing by 255 maps that to 0 to about
            // 0.996, so a roll of 128 becomes about 0.502.
            color = new Vector3(random.Next(255), random.Next(255), random.Next(255));
            color /= 255f;//Lo normalizo.
        }
        public abstract void Update(GameTime gametime);
        /// <summary>
        /// Uses a hollow shell distribution of the given total mass over the skin's primitives, so
        /// collision must already hold its primitives and body must exist. The inertia about the
        /// center of mass is set on the body, while the returned center-of-mass offset is left for
        /// the caller to apply.
        /// </summary>
        protected Vector3 SetMass(float mass) {
            JigLibX.Geometry.PrimitiveProperties primitiveProperties = new JigLibX.Geometry.PrimitiveProperties(
                JigLibX.Geometry.PrimitiveProperties.MassDistributionEnum.Shell,
                JigLibX.Geometry.PrimitiveProperties.MassTypeEnum.Mass, mass
            );
            float skinMass;
            Vector3 centerOfMassOffset;
            Matrix inertiaTensor, inertiaTensorCoM;
            collision.GetMassProperties(primitiveProperties, out skinMass, out centerOfMassOffset, out inertiaTensor, out inertiaTensorCoM);
            this.body.BodyInertia = inertiaTensorCoM;
            body.Mass = skinMass;

            return centerOfMassOffset;
        }

        protected Matrix[] boneTransforms = null;
        protected int boneCount = 0;
        public abstract void ApplyEffects(BasicEffect effect);
        public virtual void Draw(GameTime gameTime) { }

        /// <summary>
        /// Copies the orientation matrix's forward, right and up axes and normalizes them.
        /// HeadingVector, StrafeVector and UpVector keep their old values until this runs again.
        /// </summary>
        protected void NormalizeBaseVectors() {
            Matrix m = body.Orientation;
            headingVec = m.Forward;
            strafeVec = m.Right;
            upVec = m.Up;
            headingVec.Normalize();
            strafeVec.Normalize();
            upVec.Normalize();
        }

        /// <summary>
        /// Expects the skin's first primitive to be a Box and fits an axis-aligned box around its
        /// world-space corners.
        /// </summary>
        protected BoundingBox GetBoundingBox() {
            Vector3[] corners;
            (PhysicsBody.CollisionSkin.GetPrimitiveNewWorld(0) as JigLibX.Geometry.Box).GetCornerPoints(out corners);
            return BoundingBox.CreateFromPoints(corners);
        }

        /// <summary>
        /// Expects the skin's first primitive to be a Sphere and copies its world-space center and
        /// radius.
        /// </summary>
        protected BoundingSphere GetBoundingSphere() {
            JigLibX.Geometry.Sphere sp = PhysicsBody.CollisionSkin.GetPrimitiveNewWorld(0) as JigLibX.Geometry.Sphere;
            return new BoundingSphere(sp.Position, sp.Radius);
        }
    }
}
