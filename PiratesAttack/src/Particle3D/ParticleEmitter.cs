#region Using declarations
using System;
using Microsoft.Xna.Framework;
#endregion

namespace PiratesAttack.Particle3D
{
    /// <summary>
    /// A particle emitter which can be used to spawn new particles at the specified rate.
    /// </summary>
    public class ParticleEmitter
    {
        #region Fields
        // The emitter uses some internal state to track how much time is passing,
        // and spawn in new particles as this time elapses.
        ParticleSystem particleSystem;
        /// <summary>
        /// Seconds per particle; a rate of 0 makes it infinite, so nothing spawns.
        /// </summary>
        float timeBetweenParticles;
        Vector3 previousPosition;
        /// <summary>
        /// Time carried over to the next frame so the spawn rate stays steady across frames of
        /// varying length.
        /// </summary>
        float timeLeftOver;
        #endregion

        #region Initialization
        /// <summary>
        /// Constructs a new particle emitter object.
        /// </summary>
        public ParticleEmitter(ParticleSystem particleSystem, float particlesPerSecond, Vector3 initialPosition)
        {
            this.particleSystem = particleSystem;
            // For example, 20 particles per second gives 0.05 s between particles.
            this.timeBetweenParticles = 1.0f / particlesPerSecond;
            previousPosition = initialPosition;
        }
        #endregion

        #region Update
        /// <summary>
        /// Updates the emitter, spawning new particles if enough time has passed.
        /// </summary>
        public void Update(GameTime gameTime, Vector3 newPosition)
        {
            if (gameTime == null)
                throw new ArgumentNullException("gameTime");

            // If no time has passed since last frame, there's no point trying to
            // spawn any new particles.
            float timeDelta = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // A zero delta spawns nothing, but the position is still updated below.
            if (timeDelta > 0)
            {
                // Work out the emitter velocity, based on the distance it moved since
                // the last update. Avoid dividing by zero, which would happen if the
                // elapsed time is zero.
                Vector3 emitterVelocity = (newPosition - previousPosition) / timeDelta;

                // Keep track of how much time has passed, taking into account any leftover
                // time that didn't get used last frame when we spawned a new particle.
                float timeToSpend = timeLeftOver + timeDelta;

                // Counter for looping over the time interval.
                float currentTime = -timeLeftOver;

                // Create the particles.
                while (timeToSpend > timeBetweenParticles)
                {
                    // currentTime begins at minus the leftover time, so the first spawn falls the
                    // right distance into this frame.
                    currentTime += timeBetweenParticles;
                    timeToSpend -= timeBetweenParticles;

                    // Compute the relative time in the range between zero and one.
                    float mu = currentTime / timeDelta;

                    // Compute the position.
                    Vector3 position = Vector3.Lerp(previousPosition, newPosition, mu);

                    // Spawn a new particle.
                    particleSystem.AddParticle(position, emitterVelocity);
                }
                // Store any time we didn't use, so it can be part of the next frame.
                timeLeftOver = timeToSpend;
            }
            // Store the current position, ready for next time.
            previousPosition = newPosition;
        }
        #endregion
    }
}
