using System.Collections.Generic;
using System.Linq;
using JigLibX.Collision;
using JigLibX.Geometry;
using JigLibX.Math;
using JigLibX.Physics;
using Microsoft.Xna.Framework;
using PiratesAttack.PhysicObjects;
using PiratesAttack.Screens;
using Xunit;

namespace PiratesAttack.Tests
{
    /// <summary>
    /// The JigLibX stand-in through the game's own physics objects, in the system that
    /// GameplayScreen's constructor sets up, stepped as its Update steps it (at most 1/60 s).
    /// </summary>
    public class PhysicsTests
    {
        const float Step = 1 / 60f;
        readonly GameplayScreen level = new GameplayScreen(new GameManager(null, default), null);
        readonly PlaneObject water;

        public PhysicsTests()
        {
            // Water's base, at the height GameplayScreen gives the water.
            water = new PlaneObject(level, 0);
        }

        void Integrate(float seconds)
        {
            for (float t = 0; t < seconds; t += Step)
                level.physicSystem.Integrate(Step);
        }

        /// <summary>
        /// Steps until the ball touches something, or fails after ten seconds.
        /// </summary>
        CollisionSkin Fly(BallProjectile ball)
        {
            for (int i = 0; i < 600 && ball.FindCollision() == null; i++)
                level.physicSystem.Integrate(Step);
            return ball.FindCollision();
        }

        /// <summary>
        /// A pooled ball put at the muzzle and launched, as Cannon and Barco fire.
        /// </summary>
        BallProjectile Ball(Vector3 muzzle, Vector3 velocity)
        {
            BallProjectile ball = new BallProjectile(level, null, 0.1f, Matrix.Identity, Vector3.Zero);
            ball.PonerenEstadoInicial(muzzle);
            ball.Lanzar(velocity);
            return ball;
        }

        /// <summary>
        /// A ship's hull made with Barco.Convertir's calls: a box over the galeon model's bounds
        /// (x -9..7, y 0..13, z -3.6..3.6), its mass from the skin, centred on the body.
        /// </summary>
        static Body Ship(Vector3 position)
        {
            AABox bounds = new AABox();
            bounds.AddPoint(new Vector3(-9, 0, -3.6f));
            bounds.AddPoint(new Vector3(7, 13, 3.6f));
            Body body = new Body();
            CollisionSkin skin = new CollisionSkin(body);
            skin.AddPrimitive(new Box(bounds.GetCentre(), Matrix.Identity, bounds.GetSideLengths()), new MaterialProperties(0, 0, 0));
            body.CollisionSkin = skin;
            float mass;
            Vector3 centre;
            Matrix inertia, inertiaCoM;
            skin.GetMassProperties(new PrimitiveProperties(PrimitiveProperties.MassDistributionEnum.Shell,
                PrimitiveProperties.MassTypeEnum.Mass, 1000), out mass, out centre, out inertia, out inertiaCoM);
            body.Mass = mass;
            body.BodyInertia = inertiaCoM;
            skin.ApplyLocalTransform(new Transform(-centre, Matrix.Identity));
            body.MoveTo(bounds.GetCentre() + position, Matrix.Identity);
            body.EnableBody();
            return body;
        }

        /// <summary>
        /// A 20-high pyramid made with TriangleMeshObject's calls: an ownerless skin in the
        /// collision system.
        /// </summary>
        static CollisionSkin Island()
        {
            List<Vector3> points = new List<Vector3> { new Vector3(0, 20, 0), new Vector3(20, 0, 20),
                new Vector3(20, 0, -20), new Vector3(-20, 0, -20), new Vector3(-20, 0, 20) };
            List<TriangleVertexIndices> faces = Enumerable.Range(1, 4).Select(i =>
                new TriangleVertexIndices { I0 = 0, I1 = i, I2 = i % 4 + 1 }).ToList();
            TriangleMesh mesh = new TriangleMesh();
            mesh.CreateMesh(points, faces, 4, 1.0f);
            CollisionSkin skin = new CollisionSkin(null);
            skin.AddPrimitive(mesh, new MaterialProperties(0.8f, 0.7f, 0.6f));
            PhysicsSystem.CurrentPhysicsSystem.CollisionSystem.AddCollisionSkin(skin);
            skin.ApplyLocalTransform(new Transform(Vector3.Zero, Matrix.Identity));
            return skin;
        }

        [Fact]
        public void LaunchedBallFliesInAnArcUntilTheWaterIsItsSkin1()
        {
            BallProjectile ball = Ball(new Vector3(0, 10, 0), new Vector3(20, 10, 0));
            float top = 0;
            while (ball.FindCollision() == null)
            {
                level.physicSystem.Integrate(Step);
                top = MathHelper.Max(top, ball.PhysicsBody.Position.Y);
                Assert.True(ball.PhysicsBody.Position.Y > -1, "the ball fell through the water");
            }

            // Up v²/2g = 5.1 over the muzzle, down in (10 + 17.15)/9.81 s, 20 a second along x.
            Assert.InRange(top, 14.9f, 15.2f);
            Assert.InRange(ball.PhysicsBody.Position.X, 54, 57);
            CollisionInfo contact = ball.PhysicsSkin.Collisions.Single();
            Assert.Same(ball.PhysicsSkin, contact.SkinInfo.Skin0);
            Assert.Same(water.PhysicsSkin, contact.SkinInfo.Skin1);
            Assert.Contains(contact, water.PhysicsSkin.Collisions);
        }

        [Fact]
        public void BallReachingTheIslandTouchesASkinWithNoOwner()
        {
            CollisionSkin island = Island();
            BallProjectile ball = Ball(new Vector3(40, 8, 0), new Vector3(-60, 3, 0));

            Assert.Same(island, Fly(ball));
            Assert.Null(ball.PhysicsSkin.Collisions[0].SkinInfo.Skin1.Owner);
            // On the slope x + y = 20, not through it.
            Assert.InRange(ball.PhysicsBody.Position.X + ball.PhysicsBody.Position.Y, 19.9f, 20.4f);
        }

        [Fact]
        public void BallMeetingAShipsBoxIsInTheShipsCollisionsAsASphereSkin0()
        {
            Body ship = Ship(new Vector3(30, 0, 0));
            BallProjectile ball = Ball(new Vector3(0, 5, 0), new Vector3(60, 0, 0));

            Assert.Same(ship.CollisionSkin, Fly(ball));
            Assert.InRange(ball.PhysicsBody.Position.X, 20.5f, 21);
            // What Barco.Update counts as a cannonball hit.
            Assert.Single(ship.CollisionSkin.Collisions, c => c.SkinInfo.Skin0.Owner.CollisionSkin.GetPrimitiveLocal(0) is Sphere);
        }

        [Fact]
        public void ShipsBoxRestsOnTheWaterAndSinksOnceThePairIsTurnedOff()
        {
            Body ship = Ship(new Vector3(0, 2, 0));
            Integrate(3);
            // The hull's bottom on the water: its centre half its 13 height up.
            Assert.InRange(ship.Position.Y, 6.4f, 6.6f);
            Assert.InRange(ship.Velocity.Length(), 0, 0.2f);
            Assert.Contains(ship.CollisionSkin.Collisions, c => c.SkinInfo.Skin1 == water.PhysicsSkin);

            GameManager.DisableCollisions(water.PhysicsBody, ship);
            Integrate(2);
            // Barco takes a sunk piece out at -7.
            Assert.True(ship.Position.Y < -7);
            Assert.Empty(water.PhysicsSkin.Collisions);
        }

        [Fact]
        public void PairsInNonCollidablesPassThrough()
        {
            // GameplayScreen lists the cannons' balls in the island's skin only ...
            CollisionSkin island = Island();
            BallProjectile ball = Ball(new Vector3(40, 8, 0), new Vector3(-60, 3, 0));
            island.NonCollidables.Add(ball.PhysicsSkin);
            Assert.Same(water.PhysicsSkin, Fly(ball));
            Assert.True(ball.PhysicsBody.Position.X < -20);

            // ... and turns a new ship and the ships' balls off both ways.
            Body ship = Ship(new Vector3(30, 0, 40));
            BallProjectile shot = Ball(new Vector3(0, 5, 40), new Vector3(60, 0, 0));
            GameManager.DisableCollisions(ship, shot.PhysicsBody);
            Assert.Same(water.PhysicsSkin, Fly(shot));
            Assert.True(shot.PhysicsBody.Position.X > 37);
        }

        [Fact]
        public void DisabledBodyNeitherMovesNorCollides()
        {
            Body ship = Ship(Vector3.Zero);
            Vector3 inside = ship.Position;
            // A pooled ball, disabled, left inside the hull.
            BallProjectile ball = new BallProjectile(level, null, 0.1f, Matrix.Identity, inside);

            Integrate(1);

            Assert.False(ball.PhysicsBody.IsBodyEnabled);
            Assert.Equal(inside, ball.PhysicsBody.Position);
            Assert.Null(ball.FindCollision());
            Assert.DoesNotContain(ship.CollisionSkin.Collisions, c => c.SkinInfo.Skin0 == ball.PhysicsSkin);
        }

        [Fact]
        public void PooledBallJoinsTheNextLevelsSystem()
        {
            BallProjectile ball = new BallProjectile(level, null, 0.1f, Matrix.Identity, Vector3.Zero);
            GameplayScreen next = new GameplayScreen(level.Game_Manager, null);
            ball.IniciarBallLevel(next);
            ball.PonerenEstadoInicial(new Vector3(0, 10, 0));

            Assert.Same(next.physicSystem, PhysicsSystem.CurrentPhysicsSystem);
            level.physicSystem.Integrate(Step);
            Assert.Equal(10, ball.PhysicsBody.Position.Y);
            next.physicSystem.Integrate(Step);
            Assert.True(ball.PhysicsBody.Position.Y < 10);
        }
    }
}
