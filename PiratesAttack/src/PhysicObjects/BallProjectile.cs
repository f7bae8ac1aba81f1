/*
 * A pooled cannonball, built on a physics sphere, that switches between Activo and Inactivo. It
 * starts inactive and only becomes active through PonerenEstadoInicial. While active, each Update
 * feeds the trail emitter and checks the body's collision list. On the first frame with any
 * contact it plays a sound, vibrates the gamepad, may spawn explosion particles and take island
 * life, and then returns to Inactivo through PonerenEstadoFinal. Draw renders only while the ball
 * is active and Pintar is true.
 */
namespace PiratesAttack.PhysicObjects
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using PiratesAttack;
    using PiratesAttack.Particle3D;
    using PiratesAttack.Screens;
    using JigLibX.Collision;
    using JigLibX.Physics;
    using PiratesAttackLibs.Bases;

    /// <summary>
    /// The ball used in shooting levels, for instance level three.
    /// </summary>
    
    public class BallProjectile : SphereObject, IReusableObject
    {
        /// <summary>
        /// Particle counts: 100 trail particles per second, and 30 explosion plus 50 smoke
        /// particles added per impact.
        /// </summary>
        private const float trailParticlesPerSecond = 100;
        private const int numExplosionParticles = 30;
        private const int numExplosionSmokeParticles = 50;

        /// <summary>
        /// These particle systems come from Game_Manager, so every ball adds its particles to the
        /// same shared systems.
        /// </summary>
        private ParticleSystem explosionParticles;
        private ParticleSystem explosionSmokeParticles;
        private ParticleEmitter trailEmitter;
        /// <summary>
        /// Offset in the ball's own strafe, up and heading axes. At zero, the chase position equals
        /// the body position.
        /// </summary>
        private Vector3 cameraOffsetActual = Vector3.Zero;
        /// <summary>
        /// Per-instance flag. Technique, fog and light parameters are pushed only on this ball's
        /// first drawn frame. Later changes to the fog or sun values are not sent again by this
        /// instance.
        /// </summary>
        private bool effects1Flag = true;

        private ReusableObjectStates _state;

        public BallProjectile(GameScreen screen, Model model, float radius, Matrix orientation, Vector3 position)
            : base(screen, model, radius, orientation, position)
        {
            // Runs after the base constructor has built the body, which it needs. It leaves the
            // ball inactive with its body disabled until it is launched.
            PonerenEstadoFinal();

            IniciarBallLevel(screen);

            explosionParticles = screen.Game_Manager.explosionParticles;
            explosionSmokeParticles = screen.Game_Manager.explosionSmokeParticles;
            // The trail emitter starts at the construction position; PonerenEstadoInicial replaces
            // it when the ball respawns.
            trailEmitter = new ParticleEmitter(screen.Game_Manager.projectileTrailParticles, trailParticlesPerSecond, body.Position);
        }

        public void IniciarBallLevel(GameScreen screen)
        {
            this.screen = screen;
        }

        #region Update and Draw
        public override void Update(GameTime gameTime)
        {
            if (State == ReusableObjectStates.Activo)
            {
                trailEmitter.Update(gameTime, body.Position);

                // Any contact at all counts as an impact; the counters below only decide which
                // side effects follow.
                if (body.CollisionSkin.Collisions.Count > 0)
                {
                    int nIsIslands = 0;
                    int nIsPirates = 0;
                    int nIsEnemyIsland = 0;
                    foreach (CollisionInfo contact in body.CollisionSkin.Collisions)
                    {
                        // A contact counts in nIsIslands when Skin0 has an owner, and in
                        // nIsPirates when Skin1 has an owner.
                        if (contact.SkinInfo.Skin0 != null && contact.SkinInfo.Skin0.Owner != null)
                        { nIsIslands++; }
                            
                        if (contact.SkinInfo.Skin1 != null && contact.SkinInfo.Skin1.Owner != null)
                        { nIsPirates++; }

                        bool hitEnemyIsland = false;

                        // Skin1 counts as an enemy island when it has no owner, or when its
                        // owner's ExternalData is a TerrenoManaguer.
                        if (contact.SkinInfo.Skin1 != null)
                        {
                            if (contact.SkinInfo.Skin1.Owner == null)
                            {
                                hitEnemyIsland = true;
                            }
                            else if (contact.SkinInfo.Skin1.Owner.ExternalData != null)
                            {
                                if (contact.SkinInfo.Skin1.Owner.ExternalData is TerrenoManaguer)
                                {
                                    hitEnemyIsland = true;
                                }
                            }
                        }

                        if (hitEnemyIsland)
                        { nIsEnemyIsland++; }
                    }

                    // Particles need at least one owned skin. For example, a single contact where
                    // neither skin has an owner gives no particles, but it still plays the sound,
                    // vibrates the gamepad, takes island life and deactivates the ball.
                    if (nIsIslands > 0 || nIsPirates > 0)
                    {
                        // generate the explosion particle effect
                        for (int i = 0; i < numExplosionParticles; i++)
                            explosionParticles.AddParticle(body.Position, new Vector3(0,0.5f , 0));

                        for (int i = 0; i < numExplosionSmokeParticles; i++)
                            explosionSmokeParticles.AddParticle(body.Position, new Vector3(0, .5f, 0));
                    }

                    // ponemos el sonido en la posición
                    float distancia = Vector3.Distance(body.Position, screen.Camera_Manager.ActiveCamera.Position);
                    // The volume input is the straight-line distance from the ball to the active
                    // camera.
                    screen.Game_Manager.PlaySound3D("Explosion", distancia);

                    screen.Game_Manager.SetGamePadVibration(true);

                    // hemos tocado isla enemiga
                    if (nIsEnemyIsland > 0)
                        screen.Game_Manager.screenSprites.QuitarVidaIsla(5);

                    this.body.DisableBody();
                    // Clears the collision list as well, so the same contacts are not handled
                    // again on a later activation.
                    PonerenEstadoFinal();
                }
                else
                {
	                // Visibility is recomputed only on frames without contacts. It passes the ball
	                // position and the active camera's position and target to IsInsideCone. Draw
	                // skips the ball while Pintar is false.
	                Pintar = screen.Game_Manager.IsInsideCone(body.Position, screen.Camera_Manager.ActiveCamera.Position,screen.Camera_Manager.ActiveCamera.Target, 50);
                }
            }
        }

        /// <summary>
        /// Updates the position and orientation of the camera.
        /// </summary>
        /// <param name="elapsedtime">Time between two frames in seconds</param>
        private void UpdateCameraPosition(float elapsedtime)
        {

            if (screen.Camera_Manager.ActiveCamera is ThirdPersonCamera) 
            {
				ThirdPersonCamera chaseCamera = screen.Camera_Manager.ActiveCamera as ThirdPersonCamera;
				
				if (chaseCamera != null) {
					// The offset components scale the ball's strafe, up and heading vectors. For
					// example, an offset of (0,2,-5) places the chase point 2 along UpVector and 5
					// behind along HeadingVector.
					chaseCamera.ChasePosition = body.Position + cameraOffsetActual.X * StrafeVector + cameraOffsetActual.Y * UpVector + cameraOffsetActual.Z * HeadingVector;
					chaseCamera.ChaseDirection = HeadingVector;
				}
			}
        }

        private void Draw(GameTime gameTime, string efecto)
        {
            if (State == ReusableObjectStates.Activo && Pintar)
            {
                if (model != null)
                {
                    BaseCamera camera = screen.Camera_Manager.ActiveCamera;

                    Matrix worldTransform = Matrix.Identity;

                    // The bone array is reallocated only when it is missing or when the model's
                    // bone count changes.
                    if (boneTransforms == null || boneCount != model.Bones.Count)
                    {
                        boneTransforms = new Matrix[model.Bones.Count];
                        boneCount = model.Bones.Count;
                    }

                    model.CopyAbsoluteBoneTransformsTo(boneTransforms);

                    foreach (ModelMesh mesh in model.Meshes)
                    {
                        //Use Collsion Skins to orient model, NOT used for Levels currently...Just used to orient and position
                        if (body.CollisionSkin != null)
                            worldTransform = boneTransforms[mesh.ParentBone.Index] * body.CollisionSkin.GetPrimitiveLocal(0).Transform.Orientation * body.Orientation * Matrix.CreateTranslation(body.Position);
                        else
                            worldTransform = boneTransforms[mesh.ParentBone.Index] * body.Orientation * Matrix.CreateTranslation(body.Position);

                        foreach (Effect currentEffect in mesh.Effects)
                        {
                            if (effects1Flag)
                            {
                                currentEffect.CurrentTechnique = currentEffect.Techniques[efecto];

                                currentEffect.Parameters["FogEnabled"].SetValue(screen.Game_Manager.niebla.FogEnabled ? 1 : 0);
                                currentEffect.Parameters["FogStart"].SetValue(screen.Game_Manager.niebla.FogStart);
                                currentEffect.Parameters["FogEnd"].SetValue(screen.Game_Manager.niebla.FogEnd);
                                currentEffect.Parameters["FogColor"].SetValue(screen.Game_Manager.niebla.FogColor.ToVector3());

                                currentEffect.Parameters["LightPos1"].SetValue(screen.Game_Manager.sun.sunPosition);
                                // The second light is the sun shifted +500 on X; for example, a
                                // sun at (0,100,0) gives (500,100,0).
                                currentEffect.Parameters["LightPos2"].SetValue(screen.Game_Manager.sun.sunPosition - new Vector3(-500, 0, 0));
                                // Ambient Color
                                currentEffect.Parameters["ambientColor"].SetValue(Vector4.One);
                            }
                            // The camera and world parameters are set on every draw, because they
                            // change every frame.
                            currentEffect.Parameters["EyePosition"].SetValue(camera.Position);
                            currentEffect.Parameters["World"].SetValue(worldTransform);
                            currentEffect.Parameters["View"].SetValue(camera.View);
                            currentEffect.Parameters["Projection"].SetValue(camera.Projection);
                        }
                        mesh.Draw();
                    }
                    // The flag is cleared only after a full draw. If the model is null, the
                    // one-time setup waits for a later frame.
                    if (effects1Flag) effects1Flag = false;
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // The public draw always uses the effect technique named "Diffuse".
            Draw(gameTime, "Diffuse");
        }
        #endregion

        #region Properties
        public ReusableObjectStates State
        {
            get { return _state; }
            set { _state = value; }
        }
        #endregion

        #region State Change
        // Ponerlo en el estado de partida inicial, desde otro sitio,
        // Ejemplo al hacer el respawn del personaje
        // ponemos los parámetros necesarios y sin colisión
        public void PonerenEstadoInicial(Vector3 position)
        {
            Lanzado = false;            
            // Collisions are cleared before activating, so the next Update does not see stale
            // contacts and explode at once.
            body.CollisionSkin.Collisions.Clear();
            State = ReusableObjectStates.Activo;                        
            this.body.Velocity = Vector3.Zero;
            body.Position = position;
            // A new emitter is built at the spawn position, replacing the one tied to the previous
            // position.
            trailEmitter = new ParticleEmitter(screen.Game_Manager.projectileTrailParticles, trailParticlesPerSecond, position);
            // The body is enabled last, after velocity and position are reset.
            this.body.EnableBody();
        }

        public void PonerenEstadoFinal()
        {
            body.CollisionSkin.Collisions.Clear();
            State = ReusableObjectStates.Inactivo;
            this.body.Velocity = Vector3.Zero;
            this.body.DisableBody();
        }
        #endregion
    }
}
