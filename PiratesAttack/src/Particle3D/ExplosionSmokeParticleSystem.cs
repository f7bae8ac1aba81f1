using System;
using Microsoft.Xna.Framework;
using PiratesAttack.Screens;

namespace PiratesAttack.Particle3D
{
    /// <summary>
    /// The grey smoke of an impact: it bursts out, slows down, sinks a little and spreads.
    /// </summary>
    class ExplosionSmokeParticleSystem : ParticleSystem
    {
        public ExplosionSmokeParticleSystem(GameScreen screen, IEContentManager content)
            : base(screen, content)
        { }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = GameAssetsPath.TEXTURES_PATH + "Particles/smoke";

            // Each impact adds 50 of these, so about twenty impacts within one lifetime fit.
            settings.MaxParticles = 1000;

            settings.Duration = TimeSpan.FromSeconds(4);
            settings.DurationRandomness = 1;

            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 3;

            settings.MinVerticalVelocity = -0.5f;
            settings.MaxVerticalVelocity = 3;

            settings.Gravity = new Vector3(0, -0.5f, 0);
            settings.EndVelocity = 0;

            settings.MinColor = Color.LightGray;
            settings.MaxColor = Color.White;

            settings.MinRotateSpeed = -2;
            settings.MaxRotateSpeed = 2;

            settings.MinStartSize = 1;
            settings.MaxStartSize = 1.5f;

            settings.MinEndSize = 5;
            settings.MaxEndSize = 8;
        }
    }
}
