using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Particles2DPipelineSample
{
    /// <summary>
    /// A particle effect whose look and motion come from a ParticleSystemSettings asset. It
    /// keeps a fixed pool of particles and releases them in bursts.
    /// </summary>
    public class ParticleSystem : DrawableGameComponent
    {
        /// <summary>
        /// One particle of the pool.
        /// </summary>
        class Particle
        {
            public Vector2 Position;
            public Vector2 Velocity;
            public Vector2 Acceleration;
            public float Lifetime;
            public float TimeSinceStart;
            public float Scale;
            public float Rotation;
            public float RotationSpeed;
        }

        string settingsName;
        ParticleSystemSettings settings;
        Texture2D texture;
        Vector2 origin;
        SpriteBatch spriteBatch;
        BlendState blendState;

        Particle[] particles;
        List<Particle> activeParticles = new List<Particle>();
        Queue<Particle> freeParticles = new Queue<Particle>();

        /// <summary>
        /// How many particles of the pool are free now.
        /// </summary>
        public int FreeParticleCount
        {
            get { return freeParticles.Count; }
        }

        /// <summary>
        /// Constructs a particle system whose settings are loaded from the named asset.
        /// </summary>
        public ParticleSystem(Game game, string settingsName)
            : base(game)
        {
            this.settingsName = settingsName;
        }

        /// <summary>
        /// Loads the settings and the texture they name, and fills the pool.
        /// </summary>
        protected override void LoadContent()
        {
            settings = Game.Content.Load<ParticleSystemSettings>(settingsName);
            texture = Game.Content.Load<Texture2D>(settings.TextureFilename);
            origin = new Vector2(texture.Width / 2, texture.Height / 2);
            blendState = settings.Additive ? BlendState.Additive : BlendState.AlphaBlend;
            spriteBatch = new SpriteBatch(GraphicsDevice);

            particles = new Particle[settings.MaxParticles];
            for (int i = 0; i < particles.Length; i++)
            {
                particles[i] = new Particle();
                freeParticles.Enqueue(particles[i]);
            }
            base.LoadContent();
        }

        /// <summary>
        /// Releases a random number of particles at where, as many as the pool has free.
        /// </summary>
        /// <param name="where">Where the particles start.</param>
        /// <param name="velocity">The emitter's velocity, passed on scaled by the settings.</param>
        public void AddParticles(Vector2 where, Vector2 velocity)
        {
            int count = ParticleHelpers.Random.Next(settings.MinNumParticles, settings.MaxNumParticles + 1);
            for (int i = 0; i < count && freeParticles.Count > 0; i++)
            {
                Particle p = freeParticles.Dequeue();
                float angle = MathHelper.ToRadians(ParticleHelpers.RandomBetween(settings.MinDirectionAngle, settings.MaxDirectionAngle));
                Vector2 direction = new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));

                p.Position = where;
                p.Velocity = direction * ParticleHelpers.RandomBetween(settings.MinInitialSpeed, settings.MaxInitialSpeed)
                    + velocity * settings.EmitterVelocitySensitivity;
                p.Acceleration = direction * ParticleHelpers.RandomBetween(settings.MinAcceleration, settings.MaxAcceleration)
                    + settings.Gravity;
                p.Lifetime = ParticleHelpers.RandomBetween(settings.MinLifetime, settings.MaxLifetime);
                p.TimeSinceStart = 0;
                p.Scale = ParticleHelpers.RandomBetween(settings.MinScale, settings.MaxScale);
                p.Rotation = ParticleHelpers.RandomBetween(0, MathHelper.TwoPi);
                p.RotationSpeed = ParticleHelpers.RandomBetween(settings.MinRotationSpeed, settings.MaxRotationSpeed);
                activeParticles.Add(p);
            }
        }

        /// <summary>
        /// Frees every live particle at once.
        /// </summary>
        public void killSmoke()
        {
            foreach (Particle p in activeParticles)
                freeParticles.Enqueue(p);
            activeParticles.Clear();
        }

        /// <summary>
        /// Moves, accelerates and ages the live particles, and returns the dead ones to the pool.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
            for (int i = activeParticles.Count - 1; i >= 0; i--)
            {
                Particle p = activeParticles[i];
                p.Velocity += p.Acceleration * dt;
                p.Position += p.Velocity * dt;
                p.Rotation += p.RotationSpeed * dt;
                p.TimeSinceStart += dt;
                if (p.TimeSinceStart >= p.Lifetime)
                {
                    activeParticles.RemoveAt(i);
                    freeParticles.Enqueue(p);
                }
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// Draws the live particles, fading in and out over their lifetimes.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, blendState);
            foreach (Particle p in activeParticles)
            {
                float t = p.TimeSinceStart / p.Lifetime;
                // 4t(1-t) is 0 at birth and death and 1 half way.
                float alpha = 4 * t * (1 - t);
                spriteBatch.Draw(texture, p.Position, null, settings.Color * alpha, p.Rotation, origin,
                    p.Scale, SpriteEffects.None, 0);
            }
            spriteBatch.End();
            base.Draw(gameTime);
        }
    }
}
