using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using PiratesAttack.Screens;

namespace PiratesAttack.Particle3D
{
    class ExplosionParticleSystem : ParticleSystem
    {
        public ExplosionParticleSystem(GameScreen screen, IEContentManager content)
            : base(screen, content)
        { }


        /// <summary>
        /// Sets the particle effects initial parameters. This function can be used to
        /// modify the way that the particles will behave.
        /// </summary>
        /// <param name="settings">The particle effects settings</param>
        protected override void InitializeSettings(ParticleSettings settings)
        {
            // The explosion texture is loaded from the particles folder under the shared textures
            // path.
            settings.TextureName = GameAssetsPath.TEXTURES_PATH + "Particles/explosion";

            // Capacity for live particles; each impact adds 30 of these, so the explosions of about
            // thirty impacts within one lifetime fit.
            settings.MaxParticles = 1000;

            // Lifetime of each particle; DurationRandomness 1 lets individual lifetimes vary from
            // this value.
            settings.Duration = TimeSpan.FromSeconds(10);

            settings.DurationRandomness = 1;

            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 1;

            settings.MinVerticalVelocity = 0;
            settings.MaxVerticalVelocity = 1;

            // 0 means particles slow to a stop by the end of their life.
            settings.EndVelocity = 0;

            settings.MinColor = Color.DarkGray;
            settings.MaxColor = Color.Gray;

            settings.MinRotateSpeed = -1;
            settings.MaxRotateSpeed = 1;

            settings.MinStartSize = 1;
            settings.MaxStartSize = 2;

            // End size larger than start size, so each puff grows from 1–2 to 3–5 units as it
            // fades.
            settings.MinEndSize = 3;
            settings.MaxEndSize = 5;

            // Use additive blending.
            settings.BlendState = BlendState.Additive;
        }
    }
}
