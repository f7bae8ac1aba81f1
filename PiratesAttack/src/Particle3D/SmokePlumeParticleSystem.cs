using System;
using Microsoft.Xna.Framework;
using PiratesAttack.Screens;

namespace PiratesAttack.Particle3D
{
    /// <summary>
    /// The smoke that rises from a damaged ship, one puff per update of the ship.
    /// </summary>
    class SmokePlumeParticleSystem : ParticleSystem
    {
        public SmokePlumeParticleSystem(GameScreen screen, IEContentManager content)
            : base(screen, content)
        { }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = GameAssetsPath.TEXTURES_PATH + "Particles/smoke";

            // About 180 puffs live per burning ship at 60 updates a second.
            settings.MaxParticles = 600;

            settings.Duration = TimeSpan.FromSeconds(3);
            settings.DurationRandomness = 0.5f;

            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 0.5f;

            settings.MinVerticalVelocity = 2;
            settings.MaxVerticalVelocity = 4;

            // A light wind bends the plume.
            settings.Gravity = new Vector3(0.5f, 0, 0);
            settings.EndVelocity = 0.75f;

            settings.MinColor = new Color(60, 60, 60, 200);
            settings.MaxColor = new Color(120, 120, 120, 255);

            settings.MinRotateSpeed = -1;
            settings.MaxRotateSpeed = 1;

            settings.MinStartSize = 1;
            settings.MaxStartSize = 2;

            settings.MinEndSize = 4;
            settings.MaxEndSize = 8;
        }
    }
}
