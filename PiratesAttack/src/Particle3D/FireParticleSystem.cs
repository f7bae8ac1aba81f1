using System;
using PiratesAttack.Screens;

namespace PiratesAttack.Particle3D
{
    /// <summary>
    /// Custom particle system for creating the fire effect.
    /// </summary>
    class FireParticleSystem : ParticleSystem
    {
        public FireParticleSystem(GameScreen screen, IEContentManager content) : base(screen, content) { }
        /// <summary>
        /// Setting up the coustomizable list of particle settings.
        /// </summary>
        protected override void InitializeSettings(ParticleSettings settings)
        {
            // Fire drifts up through reversed gravity and fades in with low alpha from 10 to 40.
            settings.TextureName = GameAssetsPath.TEXTURES_PATH + "Particles/fire";
            settings.MaxParticles = 100;
            settings.Duration = TimeSpan.FromSeconds(2);
            settings.DurationRandomness = 1;
            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 1;
            settings.MinVerticalVelocity = -1;
            settings.MaxVerticalVelocity = 1;
            // Set gravity upside down, so the flames will 'fall' upward.
            settings.Gravity = new Microsoft.Xna.Framework.Vector3(0, 10, 0);
            // With additive blending, low alpha keeps overlapping flames from saturating to white.
            settings.MinColor = new Microsoft.Xna.Framework.Color(255, 255, 255, 10);
            settings.MaxColor = new Microsoft.Xna.Framework.Color(255, 255, 255, 40);
            
            settings.MinStartSize = 1;
            settings.MaxStartSize = 2;
            settings.MinEndSize = 2;
            settings.MaxEndSize = 4;
            // Use additive blending.
            settings.BlendState = Microsoft.Xna.Framework.Graphics.BlendState.Additive;
        }
    }
}
