using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace PongReturns
{
    /// <summary>
    /// The splash screen, shown once at the start until Start on a pad claims controller 1.
    /// </summary>
    class Splash
    {
        public static bool isSplashDone = false;

        private static Texture2D splashImage;
        private static SpriteBatch spriteBatch;
        /// <summary> The splash image fades in over its first second, from 0 to 1. </summary>
        private static float fade;

        /// <summary>
        /// Resets the fade; the splash is not brought back, for that would claim pad 1 again.
        /// </summary>
        public static void initialize()
        {
            fade = 0;
        }

        public static void loadContent(ContentManager Content, SpriteBatch SpriteBatch)
        {
            spriteBatch = SpriteBatch;
            splashImage = Content.Load<Texture2D>("images\\splash");
        }

        public void Update(GameTime gameTime)
        {
            fade = Math.Min(1, fade + (float)gameTime.ElapsedGameTime.TotalSeconds);
        }

        /// <summary>
        /// Draws the splash image centred over white.
        /// </summary>
        public void drawSplash(GameTime gameTime)
        {
            spriteBatch.GraphicsDevice.Clear(Color.White);
            spriteBatch.Begin();
            spriteBatch.Draw(splashImage, new Vector2((Game1.mainFrame.Width - splashImage.Width) / 2,
                (Game1.mainFrame.Height - splashImage.Height) / 2), Color.White * fade);
            spriteBatch.End();
        }
    }
}
