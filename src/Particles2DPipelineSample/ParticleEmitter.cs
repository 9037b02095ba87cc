using Microsoft.Xna.Framework;

namespace Particles2DPipelineSample
{
    // Helper class for spewing particles out the back of a towed block.
    public class ParticleEmitter
    {
        ParticleSystem particleSystem;
        float timeBetweenParticles;
        Vector2 position;

        float timeLeftOver;


        /// <summary>
        /// Gets the position of the emitter.
        /// Also see Update()
        /// </summary>
        public Vector2 Position
        {
            get { return position; }
        }

        /// <summary>
        /// Constructs a new block particle emitter object.
        /// </summary>
        /// <param name="particleSystem">The particle engine to emit into.</param>
        /// <param name="particlesPerSecond">Number of particles to release each second.</param>
        /// <param name="initialPosition">Where the particles will appear.</param>
        public ParticleEmitter(ParticleSystem particleSystem, float particlesPerSecond, Vector2 initialPosition)
        {
            this.particleSystem = particleSystem;
            // particlesPerSecond must be non-zero; 60 per second gives an interval of about 0.0167
            // seconds.
            this.timeBetweenParticles = 1.0f / particlesPerSecond;
            this.position = initialPosition;
        }


        /// <summary>
        /// Updates the emitter, creating the correct number of particles for the
        /// amount of time that has passed since the previous update.
        /// </summary>
        /// <param name="newPosition">The new position of the emitter.</param>
        public void Update(GameTime gameTime, Vector2 newPosition)
        {
            if (gameTime == null)
                throw new System.ArgumentNullException("gameTime");
            
            float elapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // A zero-length frame emits nothing and avoids dividing by zero below, but the
            // position is still updated.
            if (elapsedTime > 0)
            {
                // work out how fast we are moving


                Vector2 velocity = (newPosition - position) / elapsedTime;

                // If we had any time left over that we didn't use during the
                // previous update, add that to the current elapsed frame time.
                float timeToSpend = timeLeftOver + elapsedTime;

                // Counter for looping over the time interval.
                float currentTime = -timeLeftOver;

                // Create particles as long as we have a big enough time interval.
                while (timeToSpend > timeBetweenParticles)
                {
                    currentTime += timeBetweenParticles;
                    timeToSpend -= timeBetweenParticles;

                    // Compute the particle position, interpolating smoothly over
                    // the time interval in case we moved a long way this frame.
                    float mu = currentTime / elapsedTime;

                    Vector2 particlePosition = Vector2.Lerp(position, newPosition, mu);
                    particleSystem.AddParticles(particlePosition, velocity);

                }


                // Store any time we didn't use, so it can be part of the next update.
                timeLeftOver = timeToSpend;
            }


            // Stored after emitting so the next velocity and interpolation start from here.
            position = newPosition;            
        }
    }
}
