using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Particles2DPipelineSample;

namespace PongReturns
{
    /// <summary>
    /// The backdrops behind play, which rotate every so often, and the smoke plume rising from
    /// the bottom.
    /// </summary>
    class Backgrounds
    {
        /// <summary>
        /// Seconds of play, counted across games and never set back: the trial reads it.
        /// </summary>
        public static int seconds = 0;
        private const int secondsPerBackground = 10;
        private const float timeBetweenPuffs = 0.5f;
        private static Texture2D[] backgrounds = new Texture2D[3];
        private static int current = 0;
        private static float secondFraction = 0;
        private static float timeTillPuff = 0;

        /// <summary>
        /// Each game starts on the first backdrop.
        /// </summary>
        public static void initialize()
        {
            current = 0;
        }

        public static void loadContent(ContentManager Content)
        {
            backgrounds[0] = Content.Load<Texture2D>("images\\backdrop");
            backgrounds[1] = Content.Load<Texture2D>("images\\backdrop2");
            backgrounds[2] = Content.Load<Texture2D>("images\\backdrop3");
        }

        public static Texture2D getBackground()
        {
            return backgrounds[current];
        }

        /// <summary>
        /// Called each frame of play: counts its seconds, moves to the next backdrop every
        /// secondsPerBackground of them, and puffs smoke from the bottom centre twice a second.
        /// </summary>
        public static void rotateBackgrounds(GameTime gameTime, GraphicsDeviceManager graphics, ParticleSystem smokePlume)
        {
            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
            secondFraction += dt;
            if (secondFraction >= 1)
            {
                secondFraction -= 1;
                seconds++;
                if (seconds % secondsPerBackground == 0)
                    current = (current + 1) % backgrounds.Length;
            }
            timeTillPuff -= dt;
            if (timeTillPuff < 0)
            {
                Viewport viewport = graphics.GraphicsDevice.Viewport;
                smokePlume.AddParticles(new Vector2(viewport.Width / 2, viewport.Height), Vector2.Zero);
                timeTillPuff = timeBetweenPuffs;
            }
        }
    }
}
