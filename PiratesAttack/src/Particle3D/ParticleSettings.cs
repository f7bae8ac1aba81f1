using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PiratesAttack.Particle3D
{
    /// <summary>
    /// How the particles of one system look and move. Each system fills its own in
    /// InitializeSettings; a velocity, colour, size or rotation speed is picked at random
    /// between its Min and Max.
    /// </summary>
    public class ParticleSettings
    {
        public string TextureName;

        public int MaxParticles = 100;

        public TimeSpan Duration = TimeSpan.FromSeconds(1);

        /// <summary>
        /// 0 gives every particle the full Duration; 1 lets some live down to half of it.
        /// </summary>
        public float DurationRandomness;

        /// <summary>
        /// Share of the emitter's velocity that a new particle keeps.
        /// </summary>
        public float EmitterVelocitySensitivity = 1;

        public float MinHorizontalVelocity;
        public float MaxHorizontalVelocity;
        public float MinVerticalVelocity;
        public float MaxVerticalVelocity;

        public Vector3 Gravity = Vector3.Zero;

        /// <summary>
        /// Speed at the end of a particle's life, as a share of its starting speed.
        /// </summary>
        public float EndVelocity = 1;

        public Color MinColor = Color.White;
        public Color MaxColor = Color.White;

        /// <summary>
        /// Radians per second.
        /// </summary>
        public float MinRotateSpeed;
        public float MaxRotateSpeed;

        public float MinStartSize = 1;
        public float MaxStartSize = 1;
        public float MinEndSize = 1;
        public float MaxEndSize = 1;

        /// <summary>
        /// The textures are built with premultiplied alpha, hence AlphaBlend.
        /// </summary>
        public BlendState BlendState = BlendState.AlphaBlend;
    }
}
