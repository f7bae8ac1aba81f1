/*
 * Models a missile that rides with its launching object until fired, then flies under simple
 * guidance and is removed on impact or after travelling 20000 units. Before firing, each Update
 * copies the launcher's position, aim point and orientation; Fire then starts flight and fixes the
 * launch point. For the first half second the missile flies straight along the launcher
 * orientation. After that, each frame turns its yaw and pitch a little toward targetfinal and
 * moves it toward a point 300 units ahead, giving a speed of 300 units per second and about 67
 * seconds of flight. A JigLibX segment test over each frame's movement detects hits, which spawn
 * explosion particles and push the struck body. Draw places the model with the same orientations
 * and can add red debug lines.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using PiratesAttack.Particle3D;
using PiratesAttack;
using PiratesAttack.Screens;
using JigLibX.Geometry;
using System;
using Microsoft.Xna.Framework.Content;


namespace PiratesAttack.PhysicObjects.Weapons
{
    class Projectile
    {
        #region Fields
        /// <summary>
        /// The launching object. Its DoDistort flag picks the shader technique in Draw, and the
        /// targeted Fire overload clears it.
        /// </summary>
        PhysicObject padre;

        // Particle effects making up the projectile trail.
        ParticleSystem explosionParticles;
        ParticleSystem explosionSmokeParticles;
        ParticleEmitter trailEmitter;

        // Current state of the projectile.
        Vector3 position;
        /// <summary>
        /// Point 300 units ahead along the current heading. Update moves toward it each frame, and
        /// Draw traces a debug line to it.
        /// </summary>
        Vector3 target;
        Vector3 startposition;
        Vector3 velocity;
        /// <summary>
        /// Aim point for guidance; Vector3.Zero means none has been set yet.
        /// </summary>
        Vector3 targetfinal;
        /// <summary>
        /// Y holds the yaw and Z holds the pitch, both adjusted frame by frame once guidance
        /// starts.
        /// </summary>
        public Vector3 airAngles = Vector3.Zero;
        /// <summary>
        /// Launcher orientation, copied while the projectile is docked. It is reset to identity
        /// once guidance takes over, because AireOrientation then carries the full heading.
        /// </summary>
        Matrix padreOrientation = Matrix.Identity;
        Matrix AireOrientation = Matrix.Identity;
        Matrix yorientation = Matrix.Identity;
        Matrix zorientation = Matrix.Identity;
        Model model;
        BasicEffect basicEffect;
        Matrix[] boneTransforms = null;
        int boneCount = 0;
        /// <summary>
        /// IsStart switches Update from following the launcher to flying. Ended is set only on
        /// impact, not when the range runs out.
        /// </summary>
        public bool IsStart;
        public bool Ended;
        /// <summary>
        /// Seconds since firing; guidance begins once this exceeds 0.5.
        /// </summary>
        float elapsedTimeAire;
        Vector3 targetTmp;
        const float trailParticlesPerSecond = 200;
        const int numExplosionParticles = 30;
        const int numExplosionSmokeParticles = 50;
        #endregion

        #region Initialization
        /// <summary>
        /// The particle systems are supplied by the caller. The trail emitter is created here at
        /// the origin and moved to the projectile on each flying Update.
        /// </summary>
        public Projectile(PhysicObject padre, Model model, ParticleSystem explosionParticles,
            ParticleSystem explosionSmokeParticles, ParticleSystem projectileTrailParticles, BasicEffect basicEffect)
        {
            this.basicEffect = basicEffect;
            this.padre = padre;
            this.model = model;
            this.explosionParticles = explosionParticles;
            this.explosionSmokeParticles = explosionSmokeParticles;
          

            position = Vector3.Zero;
            velocity = Vector3.Zero;
           
            trailEmitter = new ParticleEmitter(projectileTrailParticles,
                                               trailParticlesPerSecond, position);
           
        }

        /// <summary>
        /// Besides starting flight, this clears the launcher's DoDistort so Draw uses the Shiny
        /// technique, and stores the aim point that guidance steers toward.
        /// </summary>
        public void Fire(GameScreen screen, Vector3 targetfinal)
        {
            padre.DoDistort = false;
            screen.Game_Manager.PlaySound("l_missile_launch");
            // Range is measured from here; position already equals the launcher point set by the
            // last docked Update.
            startposition = position;
            this.targetfinal = targetfinal;
            IsStart = true;
        }

        /// <summary>
        /// Leaves targetfinal untouched, so if it is still zero, Update takes the caller's
        /// ptargetfinal on the next flying frame.
        /// </summary>
        public void Fire(GameScreen screen)
        {
            screen.Game_Manager.PlaySound("l_missile_launch");
            startposition = position;
            IsStart = true;
        }

        #endregion

        #region Update
        /// <summary>
        /// Returns false when the projectile should be removed, after a hit or past 20000 units
        /// from launch, and true otherwise. The p parameters are read only while docked, except
        /// ptargetfinal, which fills in a missing aim point.
        /// </summary>
        public bool Update(GameTime gameTime, GameScreen screen, Vector3 pposition, Vector3 ptarget, Vector3 ptargetfinal, Matrix porientation)
        {
            float timeDelta = (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (IsStart)
            {
                if (targetfinal == Vector3.Zero) targetfinal = ptargetfinal;

                elapsedTimeAire += timeDelta;

                if (elapsedTimeAire > .5)
                {
                    //Si el misil se ha mareado un poco lo dirijo hacia el objetivo 
                    //el misil debe estar viendo en la direccion de avance por asi
                    //el vector frontal del misil es el avance (x)
                    padreOrientation = Matrix.Identity;

                    // airAngles starts at zero, so on the first guided frame the yaw is computed
                    // from the last target, which still points along the launcher heading, with
                    // TwoPi as the last argument. Later frames pass 0.01 instead, so steering
                    // continues from the direction the missile was already flying.
                    if (airAngles.Y == 0.0f)
                        airAngles.Y = PiratesAttackLibs.Bases.Utils.TurnToFace(new Vector2(position.X, position.Z), new Vector2(target.X, target.Z), airAngles.Y, MathHelper.TwoPi);

                    airAngles.Y = PiratesAttackLibs.Bases.Utils.TurnToFace(new Vector2(position.X, position.Z), new Vector2(targetfinal.X, targetfinal.Z), airAngles.Y, 0.01f);


                    // targetTmp lies 300 units ahead with only last frame's pitch applied, so
                    // distancia is always 300. direction is the point 300 units along the straight
                    // line to targetfinal, and its Y is the height the missile should have at that
                    // range. Pitch is then adjusted in the X-Y plane toward that height.
                    targetTmp = position + Vector3.Transform(Vector3.Right * 300, zorientation);
                    float distancia = (targetTmp - position).Length();
                    Vector3 direction = position + Vector3.Normalize(targetfinal - position) * distancia;
                    airAngles.Z = PiratesAttackLibs.Bases.Utils.TurnToFace(new Vector2(position.X, position.Y), new Vector2(targetTmp.X, direction.Y), airAngles.Z, 0.01f);

                    // A positive CreateRotationY angle turns +X toward -Z, so negating the yaw
                    // turns +X toward +Z instead. Pitch is applied first, then yaw.
                    yorientation = Matrix.CreateRotationY(-airAngles.Y);
                    zorientation = Matrix.CreateRotationZ(airAngles.Z);
                    AireOrientation = zorientation * yorientation;
                    // The rotations keep length, so target stays exactly 300 units ahead of
                    // position.
                    target = position + Vector3.Transform(Vector3.Right * 300, AireOrientation);
                }
                else
                {
                    //debe ir en la ditrecion del aire un poco para salir del barco
                    target = position + Vector3.Transform(Vector3.Right * 300, padreOrientation);
                }

                // The pre-move position is kept so the collision segment covers exactly the path
                // travelled this frame.
                Vector3 previousPosition = position;


                // velocity is this frame's displacement, not a per-second rate. With target 300
                // units ahead and a frame time of 1/60 s, the step is 5 units, which gives 300
                // units per second.
                velocity = (target - position) * timeDelta;

                // Move the projectile.
                position += velocity;

                // Update the particle emitter, which will create our particle trail.
                trailEmitter.Update(gameTime, position);


                // The segment starts at the old position and extends along this frame's
                // displacement.
                Segment segment = new Segment(previousPosition, velocity);

                float frac;
                JigLibX.Collision.CollisionSkin hitSkin;
                Vector3 hitPosition;
                Vector3 hitNormal;
                (screen as GameplayScreen).physicSystem.CollisionSystem.SegmentIntersect(out frac, out hitSkin, out hitPosition, out hitNormal, segment, null);

                // Any skin hit by the segment ends the flight. Explosion and smoke bursts spawn at
                // the new position, carrying the frame displacement as their velocity.
                if (hitSkin != null)
                {
                    for (int i = 0; i < numExplosionParticles; i++)
                        explosionParticles.AddParticle(position, velocity);

                    // Emit lots of smoke.
                    for (int i = 0; i < numExplosionSmokeParticles; i++)
                        explosionSmokeParticles.AddParticle(position, velocity);

                    // Only bodies with ExternalData are pushed. Their velocity is replaced, not
                    // added to, by 100 units per second along the missile's heading.
                    if (hitSkin.Owner != null && hitSkin.Owner.ExternalData != null)
                    {
                        hitSkin.Owner.Velocity = Vector3.Normalize(target - position) * 100.0f;
                    }
                    Ended = true;
                    return false;
                }
                // This ensures the projectile will be removed after traveling the range distance 
                if ((startposition - position).Length() > 20000.0f)
                    return false;
            }
            else
            {
                // Before firing, the projectile is carried by the launcher: it copies the given
                // orientation, position and aim each frame. It also resets startposition so range
                // counts from the actual launch point.
                padreOrientation = porientation;


                position = pposition;
                target = ptarget;
                targetTmp = ptarget;
                startposition = pposition;
            }

            // Also reached while docked, so an unfired projectile is never reported for removal.
            return true;


        }
        #endregion

        #region Draw

        /// <summary>
        /// Draws the projectile model, using the current effect and view/projection
        /// matrices.
        /// </summary>
        public void Draw(GameTime gameTime, GameScreen screen)
        {
            BaseCamera activeCamera = screen.Camera_Manager.ActiveCamera;

            // The bone array is reallocated only when the model's bone count changes.
            if (boneTransforms == null || boneCount != model.Bones.Count)
            {
                boneTransforms = new Matrix[model.Bones.Count];
                boneCount = model.Bones.Count;
            }
            model.CopyAbsoluteBoneTransformsTo(boneTransforms);

            foreach (ModelMesh mesh in model.Meshes)
                foreach (Effect effect in mesh.Effects)
                {
                    // Only one of the two orientations is non-identity at a time: the launcher's
                    // while docked and during the first half second, and AireOrientation once
                    // guidance starts.
                    Matrix modelTransform = boneTransforms[mesh.ParentBone.Index] *
                            AireOrientation * padreOrientation *
                        Matrix.CreateTranslation(position);

                    // DoDistort picks the technique: Shiny with fog and lighting parameters, or
                    // PullIn with a distortion scale. The technique and parameter names must exist
                    // in the model's effect.
                    if (!padre.DoDistort)
                    {
                        effect.CurrentTechnique = effect.Techniques["Shiny"];
                        effect.Parameters["World"].SetValue(modelTransform);
                        effect.Parameters["Projection"].SetValue(activeCamera.Projection);
                        effect.Parameters["View"].SetValue(activeCamera.View);
                        if (screen != null)
                        {
                            // The shader takes fog-enabled as 1 or 0 rather than as a bool.
                            effect.Parameters["FogEnabled"].SetValue(screen.Game_Manager.niebla.FogEnabled ? 1 : 0);
                            effect.Parameters["FogStart"].SetValue(screen.Game_Manager.niebla.FogStart);
                            effect.Parameters["FogEnd"].SetValue(screen.Game_Manager.niebla.FogEnd);
                            effect.Parameters["FogColor"].SetValue(screen.Game_Manager.niebla.FogColor.ToVector3());
                        }
                        effect.Parameters["EyePosition"].SetValue(activeCamera.Position);
                        effect.Parameters["LightPos1"].SetValue(new Vector3(0.0f, 10000.0f, 10.0f));
                        effect.Parameters["ambientColor"].SetValue(new Vector4(1.5f, 1.5f, 1.4f, 1.0f));
                    }
                    else
                    {
                        effect.CurrentTechnique = effect.Techniques["PullIn"];
                        effect.Parameters["World"].SetValue(modelTransform);
                        effect.Parameters["Projection"].SetValue(activeCamera.Projection);
                        effect.Parameters["View"].SetValue(activeCamera.View);
                        effect.Parameters["DistortionScale"].SetValue(2.0f);
                    }
                }

            // Draw the model.
            foreach (ModelMesh mesh in model.Meshes)
                mesh.Draw();

            // When a BasicEffect is supplied, red debug lines are drawn from the projectile to its
            // steering point and, once it is set, to targetfinal. LineList with a primitive count
            // of 1 uses both vertices.
            if (basicEffect != null)
            {
                VertexPositionColor[] lineStrip = new VertexPositionColor[2];
                lineStrip[0] = new VertexPositionColor(target, Color.Red);
                lineStrip[1] = new VertexPositionColor(position, Color.Red);

                basicEffect.AmbientLightColor = Vector3.One;
                basicEffect.View = activeCamera.View;
                basicEffect.Projection = activeCamera.Projection;
                basicEffect.VertexColorEnabled = true;
                basicEffect.World = Matrix.Identity;               

                for (int i = 0; i < basicEffect.CurrentTechnique.Passes.Count; i++)
                {
                    // We need to apply each pass.
                    basicEffect.CurrentTechnique.Passes[i].Apply();

                    screen.Screen_Manager.GraphicsDevice.DrawUserPrimitives<VertexPositionColor>(PrimitiveType.LineList, lineStrip, 0, 1);
                }

                if (targetfinal != Vector3.Zero)
                {
                        lineStrip = new VertexPositionColor[2];
                        lineStrip[0] = new VertexPositionColor(targetfinal, Color.Red);
                        lineStrip[1] = new VertexPositionColor(position, Color.Red);

                    basicEffect.AmbientLightColor = Vector3.One;
                    basicEffect.View = activeCamera.View;
                    basicEffect.Projection = activeCamera.Projection;
                    basicEffect.VertexColorEnabled = true;
                    basicEffect.World = Matrix.Identity;

                    for (int i = 0; i < basicEffect.CurrentTechnique.Passes.Count; i++)
                    {
                        // We need to apply each pass.
                        basicEffect.CurrentTechnique.Passes[i].Apply();

                        screen.Screen_Manager.GraphicsDevice.DrawUserPrimitives<VertexPositionColor>(PrimitiveType.LineList, lineStrip, 0, 1);
                    }

                }
            }
        }

        #endregion
    }
}
