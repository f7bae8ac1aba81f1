/*
 * Particles live packed at the front of a fixed array sized by the subclass's settings.
 * AddParticle appends one, and Update ages and moves them, removing dead ones by moving the last
 * one into their place. SetCamera copies the active camera's matrices, and Draw writes four
 * vertices per live particle into a preallocated buffer and draws them in one call, so SetCamera
 * must run before Draw in each frame.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using PiratesAttack.Screens;

namespace PiratesAttack.Particle3D
{
    /// <summary>
    /// Base of the 3D particle systems. The live particles are kept in an array and drawn as
    /// camera-facing textured quads, built on the CPU each frame, that move, turn, grow and fade
    /// over their lives.
    /// </summary>
    public abstract class ParticleSystem
    {
        /// <summary>
        /// Per-particle values picked once in AddParticle; Age and Position change in Update.
        /// </summary>
        struct Particle
        {
            public Vector3 Position;
            public Vector3 Velocity;
            public Color Color;
            public float Age;
            public float Duration;
            public float RotateSpeed;
            public float StartSize;
            public float EndSize;
        }

        /// <summary>
        /// Shared by every system, so all of them draw from one random sequence.
        /// </summary>
        static Random random = new Random();

        GameScreen screen;
        ParticleSettings settings = new ParticleSettings();
        Particle[] particles;
        /// <summary>
        /// Number of live particles; slots 0 to count-1 are live, and the slots above that are
        /// ignored.
        /// </summary>
        int count;
        VertexPositionColorTexture[] vertices;
        /// <summary>
        /// Indices are shorts, so MaxParticles * 4 - 1 must fit in a short, which allows at most
        /// 8192 particles.
        /// </summary>
        short[] indices;
        BasicEffect effect;
        Matrix view;
        Matrix projection;

        protected ParticleSystem(GameScreen screen, IEContentManager content)
        {
            this.screen = screen;
            // Runs before the arrays are sized, because their lengths come from MaxParticles set
            // by the subclass.
            InitializeSettings(settings);

            particles = new Particle[settings.MaxParticles];
            vertices = new VertexPositionColorTexture[settings.MaxParticles * 4];
            indices = new short[settings.MaxParticles * 6];
            for (int i = 0; i < settings.MaxParticles; i++)
            {
                // Two triangles per quad, corners clockwise from the top left.
                indices[i * 6] = indices[i * 6 + 3] = (short)(i * 4);
                indices[i * 6 + 1] = (short)(i * 4 + 1);
                indices[i * 6 + 2] = indices[i * 6 + 4] = (short)(i * 4 + 2);
                indices[i * 6 + 5] = (short)(i * 4 + 3);
                // Texture coordinates are set only once here, because Draw rewrites just positions
                // and colours.
                vertices[i * 4].TextureCoordinate = new Vector2(0, 0);
                vertices[i * 4 + 1].TextureCoordinate = new Vector2(1, 0);
                vertices[i * 4 + 2].TextureCoordinate = new Vector2(1, 1);
                vertices[i * 4 + 3].TextureCoordinate = new Vector2(0, 1);
            }

            effect = new BasicEffect(screen.Screen_Manager.GraphicsDevice);
            effect.TextureEnabled = true;
            effect.VertexColorEnabled = true;
            effect.Texture = content.Load<Texture2D>(settings.TextureName);
        }

        protected abstract void InitializeSettings(ParticleSettings settings);

        static float Azar(float min, float max)
        {
            // Uniform value between min and max; equal bounds give that bound.
            return MathHelper.Lerp(min, max, (float)random.NextDouble());
        }

        /// <summary>
        /// Starts a particle at position; velocity is the emitter's. When the system is full the
        /// particle is dropped.
        /// </summary>
        public void AddParticle(Vector3 position, Vector3 velocity)
        {
            // A full system silently drops the new particle.
            if (count == particles.Length)
                return;

            float horizontal = Azar(settings.MinHorizontalVelocity, settings.MaxHorizontalVelocity);
            float angulo = Azar(0, MathHelper.TwoPi);

            Particle p;
            p.Position = position;
            // The horizontal speed points in a random direction on the XZ plane, and the vertical
            // speed is picked on its own.
            p.Velocity = velocity * settings.EmitterVelocitySensitivity + new Vector3(horizontal * (float)Math.Cos(angulo),
                Azar(settings.MinVerticalVelocity, settings.MaxVerticalVelocity), horizontal * (float)Math.Sin(angulo));
            p.Color = Color.Lerp(settings.MinColor, settings.MaxColor, (float)random.NextDouble());
            p.Age = 0;
            // Divides by 1 plus a random share; for the plume, 3 s with randomness 0.5 gives a
            // life between 2 and 3 s.
            p.Duration = (float)settings.Duration.TotalSeconds / (1 + Azar(0, settings.DurationRandomness));
            p.RotateSpeed = Azar(settings.MinRotateSpeed, settings.MaxRotateSpeed);
            p.StartSize = Azar(settings.MinStartSize, settings.MaxStartSize);
            p.EndSize = Azar(settings.MinEndSize, settings.MaxEndSize);
            particles[count++] = p;
        }

        /// <summary>
        /// Ages and moves the particles; a dead one is replaced by the last live one.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
            int i = 0;
            while (i < count)
            {
                particles[i].Age += dt;
                if (particles[i].Age >= particles[i].Duration)
                {
                    // The last particle moves into slot i and, because i does not advance, is
                    // updated in this same pass; the particles' order is not kept.
                    particles[i] = particles[--count];
                    continue;
                }
                // The speed goes linearly from the starting one to EndVelocity times it, and
                // gravity adds up over the particle's age.
                float vida = particles[i].Age / particles[i].Duration;
                // With EndVelocity 0 at half of its life, a particle moves at half its starting
                // speed, while the gravity term keeps growing with Age.
                particles[i].Position += (particles[i].Velocity * MathHelper.Lerp(1, settings.EndVelocity, vida) + settings.Gravity * particles[i].Age) * dt;
                i++;
            }
        }

        public void SetCamera()
        {
            view = screen.Camera_Manager.ActiveCamera.View;
            projection = screen.Camera_Manager.ActiveCamera.Projection;
        }

        public void Draw(GameTime gameTime)
        {
            if (count == 0)
                return;

            // The inverse of the view is the camera's world matrix, whose Right and Up axes lie
            // flat on the screen, so the quads face the camera.
            Matrix camara = Matrix.Invert(view);
            for (int i = 0; i < count; i++)
            {
                float vida = particles[i].Age / particles[i].Duration;
                float mitad = MathHelper.Lerp(particles[i].StartSize, particles[i].EndSize, vida) / 2;
                float giro = particles[i].RotateSpeed * particles[i].Age;
                float cos = (float)Math.Cos(giro) * mitad;
                float sin = (float)Math.Sin(giro) * mitad;
                // Turns the screen axes by the particle's angle and scales them to half its size,
                // so each corner sits at plus or minus one axis.
                Vector3 derecha = camara.Right * cos + camara.Up * sin;
                Vector3 arriba = camara.Up * cos - camara.Right * sin;
                // Fades in over the first tenth of its life and out over the rest.
                Color color = particles[i].Color * (Math.Min(1, vida * 10) * (1 - vida));

                int v = i * 4;
                // Corners run top left, top right, bottom right, bottom left, matching the texture
                // coordinates set in the constructor.
                vertices[v].Position = particles[i].Position - derecha + arriba;
                vertices[v + 1].Position = particles[i].Position + derecha + arriba;
                vertices[v + 2].Position = particles[i].Position + derecha - arriba;
                vertices[v + 3].Position = particles[i].Position - derecha - arriba;
                vertices[v].Color = vertices[v + 1].Color = vertices[v + 2].Color = vertices[v + 3].Color = color;
            }

            GraphicsDevice device = screen.Screen_Manager.GraphicsDevice;
            device.BlendState = settings.BlendState;
            // Particles are tested against the scene's depth but do not write to it, so they do
            // not hide one another.
            device.DepthStencilState = DepthStencilState.DepthRead;
            device.RasterizerState = RasterizerState.CullNone;

            // World is left unchanged, because the vertex positions are already in world space.
            effect.View = view;
            effect.Projection = projection;
            effect.CurrentTechnique.Passes[0].Apply();
            // Only the first count particles are drawn, as count * 4 vertices and count * 2
            // triangles.
            device.DrawUserIndexedPrimitives(PrimitiveType.TriangleList, vertices, 0, count * 4, indices, 0, count * 2);
        }
    }
}
