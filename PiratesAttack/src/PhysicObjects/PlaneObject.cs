using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using JigLibX.Collision;
using JigLibX.Physics;
using PiratesAttack.Screens;

namespace PiratesAttack.PhysicObjects
{
    /// <summary>
    /// A static horizontal plane at height d. Its body never moves; its skin joins the current
    /// collision system.
    /// </summary>
    public class PlaneObject : PhysicObject
    {
        public PlaneObject(GameScreen screen, float d)
            : base(screen)
        {
            body = new Body();
            collision = new CollisionSkin(body);
            collision.AddPrimitive(new JigLibX.Geometry.Plane(Vector3.Up, 0f), new MaterialProperties(0.2f, 0.7f, 0.6f));
            body.CollisionSkin = collision;
            body.MoveTo(Vector3.Up * d, Matrix.Identity);
            PhysicsSystem.CurrentPhysicsSystem.CollisionSystem.AddCollisionSkin(collision);
        }

        public override void ApplyEffects(BasicEffect effect)
        {
        }

        public override void Update(GameTime gametime)
        {
        }
    }
}
