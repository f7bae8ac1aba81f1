using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using JigLibX.Collision;
using JigLibX.Physics;
using JigLibX.Geometry;
using PiratesAttack.Screens;

namespace PiratesAttack.PhysicObjects
{
    /// <summary>
    /// A body holding one sphere of the given radius. It stays out of the physics system until
    /// Lanzar launches it (or the body is enabled).
    /// </summary>
    public class SphereObject : PhysicObject
    {
        protected bool Lanzado;

        public SphereObject(GameScreen screen, Model model, float radius, Matrix orientation, Vector3 position)
            : base(screen, model)
        {
            body = new Body();
            collision = new CollisionSkin(body);
            collision.AddPrimitive(new Sphere(Vector3.Zero, radius), new MaterialProperties(0.5f, 0.7f, 0.6f));
            body.CollisionSkin = collision;
            // The sphere is centred on the body, so there is no centre-of-mass offset to apply.
            SetMass(1.0f);
            body.MoveTo(position, orientation);
        }

        /// <summary>
        /// Launches the sphere from where it is with the given velocity.
        /// </summary>
        public void Lanzar(Vector3 velocity)
        {
            body.Velocity = velocity;
            body.EnableBody();
            Lanzado = true;
        }

        /// <summary>
        /// The skin the sphere touched in the last physics step, or null.
        /// </summary>
        public CollisionSkin FindCollision()
        {
            if (collision.Collisions.Count == 0)
                return null;
            CollDetectInfo info = collision.Collisions[0].SkinInfo;
            return info.Skin0 == collision ? info.Skin1 : info.Skin0;
        }

        public override void ApplyEffects(BasicEffect effect)
        {
            effect.DiffuseColor = color;
        }

        public override void Update(GameTime gametime)
        {
        }
    }
}
