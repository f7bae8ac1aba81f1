using System;


namespace PiratesAttack.Particle3D
{
    /// <summary>
    /// A particle system for adding smoke trails to projectiles
    /// </summary>
    class ProjectileTrailParticleSystem : ParticleSystem
    {
        /// <summary>
        /// Smoke with no own velocity, so puffs stay where emitted and only drift by 10% of the
        /// emitter's velocity.
        /// </summary>
        public ProjectileTrailParticleSystem(Screens.GameScreen screen, IEContentManager content) : base(screen, content) { }
        /// <summary>
        /// Setting up the particle system
        /// </summary>
        protected override void InitializeSettings(ParticleSettings settings)
        {

            settings.TextureName = GameAssetsPath.TEXTURES_PATH + "Particles/smoke";

            // A ball's emitter adds 100 a second, so the trails of about four balls fit.
            settings.MaxParticles = 2000;

            // Life is 5 seconds with randomness 1.5.
            settings.Duration = TimeSpan.FromSeconds(5);
            settings.DurationRandomness = 1.5f;
            settings.EmitterVelocitySensitivity = 0.1f;

            settings.MinHorizontalVelocity = 0;

            settings.MaxHorizontalVelocity = 0;

            settings.MinVerticalVelocity = 0;

            settings.MaxVerticalVelocity = 0;

            settings.MinColor = new Microsoft.Xna.Framework.Color(255, 255, 255, 255);
            // Colours range from opaque white to slightly grey and translucent.
            settings.MaxColor = new Microsoft.Xna.Framework.Color(200, 200, 200, 200);

            settings.MinRotateSpeed = -4;

            settings.MaxRotateSpeed = 4;

            settings.MinStartSize = 0.2f;

            settings.MaxStartSize = 1;



            settings.MinEndSize = 1;

            settings.MaxEndSize = 1.5f;

        }
    }
}
