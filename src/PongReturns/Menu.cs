/*
 * Runs the main menu: seven entries that either start one of four game modes or open credits, help
 * or exit. loadContent loads a normal and a highlighted texture for each entry, then syncs
 * gameType with the selection. Each frame, doMenuStuff polls both controllers to move the
 * selection up or down, with wrap-around, and redraws. Confirming with A, Enter or Space sets a
 * flag that the caller acts on: exitGame, Credits.showCredit, Instructions.showHelp, or isMenuDone
 * after a ball reset. isTurboMode and isSpecialMode read gameType for the game code.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace PongReturns
{
    class Menu
    {


        /// <summary>
        /// Codes 1 to 7, listed in menuOptions in the same order as menuLabels, so index i is both
        /// a code and a label.
        /// </summary>
        static int normal = 1;
        static int normalTurbo = 2;
        static int colored = 3;
        static int coloredTurbo = 4;
        static int credits = 5;
        static int help = 6;
        static int exit = 7;

        static int[] menuOptions = 
        { normal, normalTurbo, colored, coloredTurbo, credits, help, exit };

        /// <summary>
        /// Each label doubles as an asset name under images, and the same name with "2" appended is
        /// the highlighted version.
        /// </summary>
        static String[] menuLabels = { "classic", "classicturbo", "superping", "superpingturbo", "creditsOption", "helpOption", "exit" };
        static Texture2D[] menuTextures = new Texture2D[menuOptions.Length];
        static Texture2D[] menuTextures2 = new Texture2D[menuOptions.Length];
        static int selectedIndex = 0;
        /// <summary>
        /// Static initializers run in textual order, so menuOptions already exists here and
        /// gameType starts as normal (1).
        /// </summary>
        public static int gameType = menuOptions[selectedIndex];
        public static bool exitGame = false;

        public static bool isMenuDone;
        static SpriteFont menuFont;
        static String menuText;
        static ContentManager content;
        public static Texture2D menu;
        public static Texture2D backdrop;

        public static void initialize()
        {
            isMenuDone = false;
        }

        public static void loadContent(ContentManager Content)
        {
            content = Content;
            isMenuDone = false;
            menu = Content.Load<Texture2D>("images\\pingMenu");
            backdrop = Content.Load<Texture2D>("images\\backdrop");
            menuFont = Content.Load<SpriteFont>("Score");
            for (int i = 0; i < menuOptions.Length; i++)
            {
                menuTextures[i] = Content.Load<Texture2D>("images\\"+menuLabels[i]);
                menuTextures2[i] = Content.Load<Texture2D>("images\\" + menuLabels[i] + "2");
            }
            updateMenuSelection();
        }

        public static bool isTurboMode()
        {
            // Codes 2 and 4 are turbo; code 4 (coloredTurbo) is both turbo and special.
            return gameType == normalTurbo || gameType == coloredTurbo;
        }

        public static bool isSpecialMode()
        {
            return gameType == colored || gameType == coloredTurbo;
        }

        public static void drawMenu(GameTime gameTime, SpriteBatch spriteBatch, GraphicsDevice GraphicsDevice, Particles2DPipelineSample.ParticleSystem smokePlume)
        {
            GraphicsDevice.Clear(Color.Black);
            Audio.startMenuSong();
            spriteBatch.Begin();
            spriteBatch.Draw(menu, Game1.mainFrame, Color.White);

            // Rows are 70 * scalef tall, stacked down from topWall. Example with scalef 1: row 2
            // sits at topWall + 140, x = rightWall - 610, width 580. The row height is cast to int
            // before multiplying by i.
            float menuLeft = Game1.rightWall - 650 * Game1.scalef;
            for (int i = 0; i < menuLabels.Length; i++)
            {
                
                Rectangle r = new Rectangle((int)(menuLeft+40*Game1.scalef),Game1.topWall+ i * (int)(70 * Game1.scalef), (int)(580 * Game1.scalef), (int)(70*Game1.scalef));
                spriteBatch.Draw(selectedIndex==i?menuTextures2[i]:menuTextures[i], r, Color.White);
            }
            // Every draw also rebuilds the paddles and clears the pause flag.
            Game1.initializePaddles(content);
            Game1.paused = false;
            spriteBatch.End();
        }

        public static void doMenuStuff(GameTime gameTime, SpriteBatch spriteBatch, GraphicsDevice GraphicsDevice, Particles2DPipelineSample.ParticleSystem smokePlume)
        {
            // Tries each frame to pick up a second controller until one is assigned.
            Controllers.setController2IfNotSet();
            KeyboardState keyboardState = Keyboard.GetState();
            bool wasPressed = false;
            if (!Guide.IsVisible)
            {
                // TotalGameTime.Milliseconds is only the milliseconds part (0 to 999) of the
                // running time, not the total.
                if (Controllers.controller1.pushedDown(gameTime.TotalGameTime.Milliseconds) ||
                       (Controllers.controllersSet && Controllers.controller2.pushedDown(gameTime.TotalGameTime.Milliseconds)))
                {
                    menuDown(gameTime);
                    wasPressed = true;
                }
                if (Controllers.controller1.pushedUp(gameTime.TotalGameTime.Milliseconds) ||
                    (Controllers.controllersSet && Controllers.controller2.pushedUp(gameTime.TotalGameTime.Milliseconds)))
                {
                    menuUp(gameTime);
                    wasPressed = true;   
                }
                // Redrawn at once after a move so the highlight follows the selection.
                if (wasPressed) drawMenu(gameTime, spriteBatch, GraphicsDevice, smokePlume);
                // A, Enter and Space are read as held state, not edges, so the choice fires on
                // every frame they stay down.
                if (Controllers.controller1.GamePadState().Buttons.A == ButtonState.Pressed ||
                    (Controllers.controllersSet && Controllers.controller2.GamePadState().Buttons.A == ButtonState.Pressed) ||
                    keyboardState.IsKeyDown(Keys.Enter) || keyboardState.IsKeyDown(Keys.Space))
                {
                    if (gameType == exit)
                        exitGame = true;
                    else if (gameType == credits)
                        Credits.showCredit = true;
                    else if (gameType == help)
                        Instructions.showHelp = true;
                    else
                    {
                        // Only the four game modes end the menu, and the ball settings are reset
                        // before play starts.
                        isMenuDone = true;
                        Game1.initializeBallSettings();
                    }
                }
            }

        }

        protected static void menuDown(GameTime gameTime)
        {
            // Example: moving down from the last index (6) wraps to 0; moving up from 0 wraps to
            // 6.
            selectedIndex = selectedIndex == menuOptions.Length - 1 ? 0 : selectedIndex + 1;
            updateMenuSelection();
            
        }

        protected static void menuUp(GameTime gameTime)
        {
            selectedIndex = selectedIndex == 0 ? menuOptions.Length - 1 : selectedIndex - 1;
            updateMenuSelection();
        }

        protected static void updateMenuSelection()
        {
            // Keeps gameType tied to the highlighted entry. menuText rebuilds a text list with "*"
            // marking the selected label.
            gameType = menuOptions[selectedIndex];
            menuText = "";
            for (int i = 0; i < menuLabels.Length; i++)
                menuText = menuText + (selectedIndex == i ? "*" : " ") + menuLabels[i]+"\n";
        }
        
    }
}
