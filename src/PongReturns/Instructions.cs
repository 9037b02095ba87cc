/*
 * Pages through three help images drawn full-frame. Back on either controller clears showHelp, and
 * Start on either controller advances to the next page, wrapping after the last. loadContent must
 * fill helpScreens first.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace PongReturns
{
    class Instructions
    {
        public static Texture2D[] helpScreens = new Texture2D[3];
        /// <summary>
        /// Not reset by initialize or loadContent, so reopening help shows the page last viewed.
        /// </summary>
        private static int helpIndex = 0;

        public static bool showHelp;
        private static ContentManager content;

        public static void initialize()
        {
            showHelp = false;
        }

        public static void loadContent(ContentManager Content)
        {
            content = Content;
            showHelp = false;
            helpScreens[0] = Content.Load<Texture2D>("images\\help1");
            helpScreens[1] = Content.Load<Texture2D>("images\\help2");
            helpScreens[2] = Content.Load<Texture2D>("images\\help3");
        }

        public static void showInstructions(GameTime gameTime, SpriteBatch spriteBatch, GraphicsDevice GraphicsDevice, Particles2DPipelineSample.ParticleSystem smokePlume)
        {
            GraphicsDevice.Clear(Color.CornflowerBlue);
            spriteBatch.Begin();
            spriteBatch.Draw(helpScreens[helpIndex], Game1.mainFrame, Color.White);
            spriteBatch.End();
            // Back and Start keep separate previous states per controller, so a press of one
            // doesn't mask the other.
            if (Controllers.controller1.ButtonPressed(ref Controllers.controller1.previousMenuState, Controllers.controller1.GamePadState().Buttons.Back) ||
                Controllers.controller2.ButtonPressed(ref Controllers.controller2.previousMenuState, Controllers.controller2.GamePadState().Buttons.Back))
                showHelp = false;
            if (Controllers.controller1.ButtonPressed(ref Controllers.controller1.previousStart, Controllers.controller1.GamePadState().Buttons.Start) ||
                Controllers.controller2.ButtonPressed(ref Controllers.controller2.previousStart, Controllers.controller2.GamePadState().Buttons.Start))
            {
                // Example: on page 2 (the last of three), Start wraps to 0; otherwise it adds one.
                helpIndex = helpIndex != helpScreens.Length - 1 ? helpIndex + 1 : 0;
            }
            // Called on every frame the help is shown.
            smokePlume.killSmoke();
        }
    }
}
