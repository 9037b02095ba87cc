/*
 * Draws the credits image full-frame each call, and clears showCredit when Back is pressed on
 * either controller, so the caller's loop leaves the screen. mainFrame is reached unqualified
 * through the Game1 base class.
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
    class Credits : Game1
    {

        public static bool showCredit;

        public static Texture2D creditsScreen;
        private static ContentManager content;

        public static void initialize()
        {
            showCredit = false;
        }

        public static void loadContent(ContentManager Content)
        {
            content = Content;
            showCredit = false;
            creditsScreen = Content.Load<Texture2D>("images\\credits");
        }

        public static void showCredits(GameTime gameTime, SpriteBatch spriteBatch, GraphicsDevice GraphicsDevice, Particles2DPipelineSample.ParticleSystem smokePlume)
        {
            GraphicsDevice.Clear(Color.CornflowerBlue);
            spriteBatch.Begin();
            spriteBatch.Draw(creditsScreen, mainFrame, Color.White);
            spriteBatch.End();
            // Each controller's edge test keeps its own previousMenuState, so both controllers
            // must be assigned before this runs.
            if (Controllers.controller1.ButtonPressed(ref Controllers.controller1.previousMenuState, Controllers.controller1.GamePadState().Buttons.Back) ||
                Controllers.controller2.ButtonPressed(ref Controllers.controller2.previousMenuState, Controllers.controller2.GamePadState().Buttons.Back))
                showCredit = false;
            // Called on every frame the credits are shown, not only when they close.
            smokePlume.killSmoke();

        }

    }
}
