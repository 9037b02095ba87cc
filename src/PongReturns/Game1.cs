using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Particles2DPipelineSample;
using Microsoft.Xna.Framework.Input.Touch;

namespace PongReturns
{
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary> The game graphics device manager. </summary>
        GraphicsDeviceManager graphics;
        /// <summary> The sprite batch. </summary>
        SpriteBatch spriteBatch;
        /// <summary> The ball texture. </summary>
        public static Texture2D ball;
        /// <summary> Debugging games will put objects right next to each other to make testing of minimal things quicker. This should be false for all game testing. </summary>
        private static bool debugging = false;
        public static bool showVictory = false;
        /// <summary> The paddle 1 texture. </summary>
        public static Texture2D paddle;
        /// <summary> The paddle2 texture. </summary>
        public static Texture2D paddle2;
        /// <summary> The pause screen. </summary>
        public static Texture2D pauseImage;
        /// <summary> The trial over screen. </summary>
        public static Texture2D trialOverScreen;
        /// <summary> The victory screen. </summary>
        public static Texture2D victoryScreen;
        /// <summary> The victory screen1. </summary>
        public static Texture2D victoryScreen1;
        /// <summary> The victory screen2. </summary>
        public static Texture2D victoryScreen2;
        /// <summary> The bottom wall gradient. </summary>
        public static Texture2D bottomfade;
        /// <summary> The top wall gradient. </summary>
        public static Texture2D topfade;
        /// <summary> The left wall gradient. </summary>
        public static Texture2D leftfade;
        /// <summary> The right wall gradient. </summary>
        public static Texture2D rightfade;
        /// <summary> The paddle 1 top. </summary>
        private static int paddle1Top = 50;
        /// <summary> The paddle 2 top. </summary>
        private static int paddle2Top = 50;
        /// <summary> The size of the ball - Scaled relative to the screen width at runtime in the Initialize method as 50 is the original width and height at 1080p. </summary>
        public static int ballSize = 50;
        /// <summary> The width of the paddles - Scaled relative to the screen width at runtime in the Initialize method as 50 is the original width at 1080p. </summary>
        private static int paddleWidth = 50;
        /// <summary> The height of the paddles - Scaled relative to the screen width at runtime in the Initialize method as 200 is the original height at 1080p. </summary>
        private static int paddleHeight = 200;
        /// <summary> The number of players. </summary>
        public static int players = 1;
        /// <summary> The origin. </summary>
        public static Vector2 origin;
        /// <summary> The rotation angle. </summary>
        private float RotationAngle;
        /// <summary> The screen position. </summary>
        private Vector2 screenPos;
        /// <summary> The main frame. </summary>
        public static Rectangle mainFrame;
        /// <summary> The ball rectangle. </summary>
        private static Rectangle ballRect;
        /// <summary> The paddle rectangle. </summary>
        private static Rectangle paddleRect;
        /// <summary> The paddle2rectangle. </summary>
        private static Rectangle paddle2Rect;
        /// <summary> The pause rectangle. </summary>
        private static Rectangle pauseRect;
        /// <summary> The gamer services component. </summary>
        public GamerServicesComponent GamerServices;
        private bool isTrialOver = false;
        /// <summary> If the seconds played in trial mode exceed this value, the trial ends. </summary>
        private int trialOverTime = 110;
        /// <summary> The left wall left. </summary>
        public static int leftWall;
        /// <summary> The right wall right. </summary>
        public static int rightWall;
        /// <summary> The top wall top. </summary>
        public static int topWall;
        /// <summary> The bottom wall bottom. </summary>
        public static int bottomWall;
        /// <summary> The bspeedx. </summary>
        public static int bspeedx;
        /// <summary> The bspeedy. </summary>
        public static int bspeedy;
        /// <summary> The paddle speed. </summary>
        public static int pSpeed;
        /// <summary> The ballx. </summary>
        public static int ballx;
        /// <summary> The bally. </summary>
        public static int bally;
        /// <summary> The lives font. </summary>
        private SpriteFont livesFont;
        /// <summary> The specials font. </summary>
        private SpriteFont specialsFont;
        /// <summary> The lives text. </summary>
        private string livesText;
        /// <summary> The lives text2. </summary>
        private string livesText2;
        /// <summary> The specials text. </summary>
        private string specialsText;
        /// <summary> The specials text2. </summary>
        private string specialsText2;
        /// <summary> The splashback. The background behind the splash image. Currently White. </summary>
        private Color splashback;
        //==================================================
        //===================SPIN VALUES====================
        private bool spinningLeft = true;
        private bool spinningRight = false;
        //==================================================
        //=================PADDLE VALUES====================
        /// <summary> The paddle 1 left. </summary>
        private static int paddle1Left;
        /// <summary> The paddle 1 enabled. If the ball is level with the paddle, the paddle is disabled from movement. </summary>
        public static bool paddle1Enabled = true;
        /// <summary> The paddle 2 left. </summary>
        private static int paddle2Left;
        /// <summary> The paddle 2 enabled. If the ball is level with the paddle, the paddle is disabled from movement. </summary>
        public static bool paddle2Enabled = true;
        public static KeyboardState oldDownState;
        public static KeyboardState oldUpState;
        private ParticleSystem smokePlume;
        private Splash splash = new Splash();
        private bool spinning = false;
        /// <summary> The game is paused boolean. </summary>
        public static bool paused = false;
        /// <summary> The scale relative to the current screen to use for drawing. </summary>
        public static Vector2 scale = new Vector2(1.0f,1.0f);
        /// <summary> The lives left for player 1. </summary>
        private int lives1 = 5;
        /// <summary> The lives left for player 2. </summary>
        private int lives2 = 5;
        /// <summary> The balls player 1 has returned; one player sees it as the score. </summary>
        private int player1Hits = 0;
        /// <summary> The balls player 2 has returned. </summary>
        private int player2Hits = 0;
        /// <summary> The number of specials left for player 1. </summary>
        private int player1Specials = 3;
        /// <summary> The number of specials left for player 2. </summary>
        private int player2Specials = 3;
        /// <summary> The relative current screen scale factor(s) applied to all images. </summary>
        public static float scalef;
        private bool pauseKeyDown = false;
        private bool wall1Enabled = false;
        private bool wall2Enabled = false;
        private bool p1down = false;
        private bool p1up = false;
        private bool p2down = false;
        private bool p2up = false;
        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            // The Guide and SignedInGamers calls used for pausing and the trial depend on this
            // component being registered.
            Components.Add(GamerServices = new GamerServicesComponent(this));
            Content.RootDirectory = "Content";
            graphics.PreferredBackBufferWidth = 1920;
            graphics.PreferredBackBufferHeight = 1080;
        }

        protected override void Initialize()
        {
            // The display mode overrides the 1920x1080 asked for in the constructor, so the back
            // buffer always matches the screen.
            graphics.PreferredBackBufferWidth = GraphicsDevice.DisplayMode.Width;
            graphics.PreferredBackBufferHeight = GraphicsDevice.DisplayMode.Height;
            graphics.ApplyChanges();

            // Walls sit 5% in from the top and bottom and 10% in from the sides. At 1920x1080 this
            // gives top 54, bottom 1026, left 192 and right 1728.
            topWall = (int)(GraphicsDevice.DisplayMode.Height * 0.05f);
            leftWall = (int)(GraphicsDevice.DisplayMode.Width * 0.1f);
            rightWall = (int)(GraphicsDevice.DisplayMode.Width - (GraphicsDevice.DisplayMode.Width * 0.1f));
            bottomWall = (int)(GraphicsDevice.DisplayMode.Height - (GraphicsDevice.DisplayMode.Height * 0.05f));

            // The scale comes only from the width, measured against 1920, so 1280 wide gives 0.667
            // and the height never affects sizes.
            scalef = GraphicsDevice.DisplayMode.Width / 1920f;
            scale = new Vector2(scalef, scalef);
            // These multiply the stored field values in place, so this block must run only once
            // per process or sizes shrink again. At 1280 wide, ball 50 becomes 33, paddle 50x200
            // becomes 33x133.
            ballSize = (int)(ballSize * scalef);
            paddleWidth = (int)(paddleWidth * scalef);
            paddleHeight = (int)(paddleHeight * scalef);
            mainFrame = new Rectangle(0, 0, graphics.PreferredBackBufferWidth, graphics.PreferredBackBufferHeight);
            base.Initialize();
            initializeBallSettings();
            Window.AllowUserResizing = false;
        }

        /// <summary>
        /// Inits the ball settings.
        /// </summary>
        public static void initializeBallSettings()
        {
            // Base speed is 8 pixels per frame at 1920 wide, rounded. At 1280 wide it is 5, and 10
            // in turbo mode.
            bspeedx = (int)Math.Round(scalef * 8f);
            if (Menu.isTurboMode())
                bspeedx *= 2;
            // Ball x, ball y and paddle speeds all start equal in size. Negating y makes every
            // serve begin moving up.
            bspeedy = bspeedx;
            pSpeed = bspeedx;
            bspeedy *= -1;
            if (debugging)
            {
                ballx = 1600;
                bally = 1020;
            }
            else
            {
                // The serve starts a quarter of the way to the right wall, at a random height that
                // keeps the whole ball above the bottom wall.
                ballx = rightWall/4;
                bally = (int)ParticleHelpers.RandomBetween(topWall,bottomWall-ballSize);
            }
        }

        /// <summary>
        /// Inits the values for use.
        /// </summary>
        protected void initializeValues()
        {
            // This returns the whole game to its starting state. It is called after game over, on
            // Back while paused, when a second player joins and when the trial ends.
            GraphicsDevice.Clear(Color.Black);
            initializeBallSettings();
            Splash.initialize();
            lives1 = 5;
            lives2 = 5;
            Audio.initialize();
            Colors.initialize();
            Credits.initialize();
            Instructions.initialize();
            Backgrounds.initialize();
            Menu.initialize();
            paused = false;
            player1Hits = 0;
            player2Hits = 0;
            player1Specials = 3;
            player2Specials = 3;
            setLivesText();
            paddle1Enabled = true;
            paddle2Enabled = true;
            // With spinningLeft true and spinningRight false, this sets spinning to false, which
            // makes the ball rotate clockwise.
            spinning = spinningRight;
            wall1Enabled = false;
            wall2Enabled = false;
            paddle = Content.Load<Texture2D>("images\\paddle");
            paddle2 = Content.Load<Texture2D>("images\\paddle");
            ball = Content.Load<Texture2D>("images\\ball");
            paddleRect = new Rectangle(paddle1Left, paddle1Top, paddleWidth, paddleHeight);
            paddle2Rect = new Rectangle(paddle2Left, paddle2Top, paddleWidth, paddleHeight);
            if (Menu.isSpecialMode())
                setSpecialsText();
        }
        
        /// <summary>
        /// Inits the paddles.
        /// </summary>
        /// <param name="Content">The Content from the game.</param>
        public static void initializePaddles(ContentManager Content)
        {
            paddle = Content.Load<Texture2D>("images\\paddle");
            paddle2 = Content.Load<Texture2D>("images\\paddle");
            // Both paddles start with their top edge at half of bottomWall, so the paddle body
            // hangs below the centre line.
            paddle1Top = bottomWall/2;
            paddle2Top = bottomWall/2;
            // Each paddle is inset 50 scaled pixels from its wall. Paddle 2 also subtracts its own
            // width so its right edge is that same distance from rightWall.
            paddle1Left = (int)(leftWall + 50 * scalef);
            paddle2Left = rightWall - paddleWidth - (int)(50 * scalef);
            paddleRect = new Rectangle(paddle1Left,paddle1Top, paddleWidth, paddleHeight);
            paddle2Rect = new Rectangle(paddle2Left, paddle2Top, paddleWidth, paddleHeight);
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            Splash.loadContent(Content, spriteBatch);
            Backgrounds.loadContent(Content);
            Menu.loadContent(Content);
            //Load Content - Any content that needs to be able to be swapped out should go into other classes.
            ball = Content.Load<Texture2D>("images\\ball");
            initializePaddles(Content);
            victoryScreen1 = Content.Load<Texture2D>("images\\p1win");
            victoryScreen2 = Content.Load<Texture2D>("images\\p2win");
            Audio.loadContent(Content);
            Colors.loadContent(Content);
            Credits.loadContent(Content);
            Instructions.loadContent(Content);
            pauseImage = Content.Load<Texture2D>("images\\pause");
            splashback = Color.White;
            ballRect = new Rectangle(ballx, bally, ballSize, ballSize);
            livesFont = Content.Load<SpriteFont>("Score");
            specialsFont = Content.Load<SpriteFont>("Score");
            setLivesText();
            setSpecialsText();

            // Screen positions used for drawing - Using where the Ball object should spawn.
            screenPos.X = ballx;
            screenPos.Y = bally;

            // Origin in the top left corner - 1/2 width of the ball.
            origin.X = ball.Width / 2;
            origin.Y = ball.Height / 2;
            //Initializes the particle system.
            smokePlume = new ParticleSystem(this, "SmokePlumeSettings");
            smokePlume.DrawOrder = 100;
            Components.Add(smokePlume);
            // A component added during LoadContent is not initialized by the game, so it is
            // started here.
            smokePlume.Initialize();

            // Load the wall fade overlays for all screen sizes.
            bottomfade = Content.Load<Texture2D>("images\\bottomfade");
            topfade = Content.Load<Texture2D>("images\\topfade");
            leftfade = Content.Load<Texture2D>("images\\leftfade");
            rightfade = Content.Load<Texture2D>("images\\rightfade");
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            //GamerServices
            GamerServices.Update(gameTime);

            // Until the splash ends, only the splash updates. Pressing Start on a pad claims it as
            // controller 1, ends the splash and switches to the menu.
            if (!Splash.isSplashDone)
            {
                splash.Update(gameTime);
                if (Controllers.getNewController(1))
                {
                    Splash.isSplashDone = true;
                    // Controller 2 is set as single-player play sets it, for the screens that
                    // read it before play.
                    Controllers.controller2 = new Controller(Controller.getNextPlayerIndex(Controllers.controller1.playerIndex));
                    Menu.drawMenu(gameTime, spriteBatch,graphics.GraphicsDevice, smokePlume);
                }
            }
            else if (Menu.isMenuDone)
            {
                // Play runs only while the Guide is closed and every needed pad is connected.
                // Otherwise the game is forced into pause and the controllers may be reassigned.
                if (!Guide.IsVisible && Controllers.controller1.GamePadState().IsConnected && (players != 2 || Controllers.controller2.GamePadState().IsConnected))
                {
                    checkPauseKey();
                }
                else
                {
                    paused = true;
                    Controllers.handleControllerSwitching();
                }
                //Manage whether the game is paused or not.
                if (!paused)
                {
                    // A zero-size rectangle hides the pause image while play is running.
                    pauseRect = new Rectangle(0,0,0,0);
                    doGameStuff(gameTime);
                }
                else if (paused)
                {
                    // The pause image is a 410x150 box centred on the screen. It is not scaled.
                    pauseRect = new Rectangle(GraphicsDevice.DisplayMode.Width / 2 - 205, GraphicsDevice.DisplayMode.Height / 2 - 75, 410, 150);
                    // Back from either pad while paused abandons the match and resets everything.
                    if(Controllers.controller1.GamePadState().Buttons.Back == ButtonState.Pressed || Controllers.controller2.GamePadState().Buttons.Back == ButtonState.Pressed)
                    {
                        initializeValues();
                    }
                }
            }
            else if(Credits.showCredit)
            {
                Credits.showCredits(gameTime, spriteBatch, graphics.GraphicsDevice, smokePlume);
            }
            else if(Instructions.showHelp)
            {
                Instructions.showInstructions(gameTime, spriteBatch, graphics.GraphicsDevice, smokePlume);
            }
            else if(showVictory)
            {
                showVictoryScreen(gameTime);
            }
            else//Main Menu.
            {
                Menu.drawMenu(gameTime, spriteBatch,graphics.GraphicsDevice, smokePlume);
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// Backs to menu.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        public void backToMenu(GameTime gameTime)
        {
            // ButtonPressed receives the stored previous state by reference, so only one of these
            // checks should read that slot in a frame.
            if (Controllers.controller1.ButtonPressed(ref Controllers.controller1.previousMenuState, Controllers.controller1.GamePadState().Buttons.Back))
            {
                initializeValues();
                Menu.drawMenu(gameTime, spriteBatch,graphics.GraphicsDevice, smokePlume);
            }
        }

        private void checkPauseKey()
        {
            KeyboardState keyboardState = Keyboard.GetState();
            GamePadState controller1GamePadState = Controllers.controller1.GamePadState();
            GamePadState controller2GamePadState = Controllers.controller2.GamePadState();
            // Pause toggles when the key or button is released, not while it is held, so a held
            // button does not flip the pause state every frame.
            if (keyboardState.IsKeyDown(Keys.P) || controller1GamePadState.Buttons.Start == ButtonState.Pressed
                || (players == 2 && controller2GamePadState.Buttons.Start == ButtonState.Pressed))
            {
                pauseKeyDown = true;
            }
            else if (pauseKeyDown)
            {
                pauseKeyDown = false;
                paused = !paused;
            }
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // Splash Screen.
            if (!Splash.isSplashDone)//Manage whether in splash screen or not.
                    splash.drawSplash(gameTime);
            else if (isTrialOver)
            {
                showTrialOverScreen(gameTime);
            }
            else
            {
                if (Menu.isMenuDone)//Manage whether in main menu or not.
                {
                    doStartGame(gameTime);
                }
                else if(!Instructions.showHelp && !Credits.showCredit && !showVictory || !Splash.isSplashDone)//In Main Menu
                {
                    Menu.doMenuStuff(gameTime, spriteBatch, GraphicsDevice, smokePlume);
                    if (Menu.exitGame)//Quit game from menu.
                        Exit();
                }
            }

            base.Draw(gameTime);
        }

        /// <summary>
        /// Performs everything needed to start the game. Draws the walls, ball, paddles and everything else.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        protected void doStartGame(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            spriteBatch.Begin();

            // Draw the "Main" background first.
            spriteBatch.Draw(Backgrounds.getBackground(), mainFrame,
                Color.White);

            // Bottom wall
            spriteBatch.Draw(bottomfade, new Rectangle(0, bottomWall + (int)(25 * scalef), GraphicsDevice.DisplayMode.Width, GraphicsDevice.DisplayMode.Height - bottomWall),
                Color.White);

            // Top wall
            spriteBatch.Draw(topfade, new Rectangle(0, (int)(25 * scalef), GraphicsDevice.DisplayMode.Width, topWall),
                Color.White);
            
            // Left wall
            spriteBatch.Draw(leftfade, new Rectangle(leftWall - (int)(50 * scalef),topWall + (int)(25 * scalef), (int)(50 * scalef), GraphicsDevice.DisplayMode.Height - (int)(GraphicsDevice.DisplayMode.Height * 0.1)),
                Color.White);

            // Right wall
            spriteBatch.Draw(rightfade, new Rectangle(rightWall, topWall + (int)(25 * scalef), (int)(50 * scalef), GraphicsDevice.DisplayMode.Height - (int)(GraphicsDevice.DisplayMode.Height * 0.1)),
                Color.White);

            // The draw position is offset by one scaled ball size from ballx and bally, and the
            // sprite is centred on it. The sprite is drawn offset from the collision coordinates.
            screenPos.X = ballx + ballSize*scalef;
            screenPos.Y = bally + ballSize*scalef;
            spriteBatch.Draw(ball, screenPos, null, Color.White, RotationAngle, origin, scalef, SpriteEffects.None, 1);

            spriteBatch.Draw(paddle, paddleRect, Color.White);

            spriteBatch.Draw(paddle2, paddle2Rect, Color.White);

            // Drawing with the ball origin shifts the pause box up and left by half the ball
            // texture.
            spriteBatch.Draw(pauseImage, pauseRect, null, Color.White, 0, origin, SpriteEffects.None, 0);

            spriteBatch.DrawString(livesFont, livesText, new Vector2(paddle1Left + paddleWidth + ballSize, topWall + 50 * scalef), Color.White, 0, origin, scale, SpriteEffects.None, 1);
            // Player 2 text starts 250 scaled pixels left of paddle 2 so it stays inside the
            // field.
            spriteBatch.DrawString(livesFont, livesText2, new Vector2(paddle2Left - 250 * scalef, topWall + 50 * scalef), Color.White, 0, origin, scale, SpriteEffects.None, 1);
            if (Menu.isSpecialMode())
            {
                spriteBatch.DrawString(specialsFont, specialsText, new Vector2(paddle1Left + paddleWidth + ballSize, bottomWall - 50 * scalef), Color.White, 0, origin, scale, SpriteEffects.None, 1);
                spriteBatch.DrawString(specialsFont, specialsText2, new Vector2(paddle2Left - 250 * scalef, bottomWall - 50 * scalef), Color.White, 0, origin, scale, SpriteEffects.None, 1);
            }

            spriteBatch.End();
        }

        /// <summary>
        /// Shows the victory screen.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        protected void showVictoryScreen(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Red);

            spriteBatch.Begin();

            // Draw the victory background first.
            spriteBatch.Draw(victoryScreen, mainFrame,
                Color.White);

            spriteBatch.End();
            GamePadState controller1GamePadState = Controllers.controller1.GamePadState();
            GamePadState controller2GamePadState = Controllers.controller2.GamePadState();
            // Back on either pad leaves the victory screen, and the menu takes over on the next
            // update.
            if (Controllers.controller1.ButtonPressed(ref Controllers.controller1.previousMenuState, controller1GamePadState.Buttons.Back)
                || Controllers.controller2.ButtonPressed(ref Controllers.controller2.previousMenuState, controller2GamePadState.Buttons.Back))
            {
                showVictory = false;
            }
            smokePlume.killSmoke();
        }
        protected void showTrialOverScreen(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Red);
            // This texture is loaded every frame while the trial screen is shown.
            trialOverScreen = Content.Load<Texture2D>("images\\TrialThreating");
            spriteBatch.Begin();

            // Draw the trial over background.
            spriteBatch.Draw(trialOverScreen, mainFrame,
                Color.White);

            spriteBatch.End();
            GamePadState controller1GamePadState = Controllers.controller1.GamePadState();
            GamePadState controller2GamePadState = Controllers.controller2.GamePadState();
            if (Controllers.controller1.ButtonPressed(ref Controllers.controller1.previousMenuState, controller1GamePadState.Buttons.Back)
                || Controllers.controller2.ButtonPressed(ref Controllers.controller2.previousMenuState, controller2GamePadState.Buttons.Back) || !Guide.IsTrialMode)
            {
                trialOverScreen = null;
                initializeValues();
                isTrialOver = false;
                // Each dismissal of the trial screen allows 90 more seconds of play. The first
                // limit is 110 seconds, then 200, then 290.
                trialOverTime += 90;
                Menu.drawMenu(gameTime, spriteBatch, graphics.GraphicsDevice, smokePlume);
            }
            // The marketplace opens only for a signed-in profile that is allowed to buy content.
            if(CanPlayerBuyGame(Controllers.controller1.playerIndex) && Controllers.controller1.ButtonPressed(ref Controllers.controller1.previousA, controller1GamePadState.Buttons.A))
            {
                Guide.ShowMarketplace(Controllers.controller1.playerIndex);
            }
            if (CanPlayerBuyGame(Controllers.controller2.playerIndex) && Controllers.controller2.ButtonPressed(ref Controllers.controller2.previousA, controller2GamePadState.Buttons.A))
            {
                Guide.ShowMarketplace(Controllers.controller2.playerIndex);
            }
        }
        public static bool CanPlayerBuyGame(PlayerIndex player)
        {
            SignedInGamer gamer = Gamer.SignedInGamers[player];
            
            // No profile is signed in on that index, so buying is not possible.
            if (gamer == null) return false;

            return gamer.Privileges.AllowPurchaseContent;
        }
        /// <summary>
        /// This returns true only on the frame the key is released after being held. It always
        /// stores the new state, so each old-state slot must be read once per frame.
        /// </summary>
        public static bool KeyPressed(ref KeyboardState oldState, Keys desiredKey)
        {
            bool keyPressed = false;
            KeyboardState newState = Keyboard.GetState();
            if (newState.IsKeyDown(desiredKey))
            {
                if (oldState.IsKeyDown(desiredKey))
                {
                    keyPressed = false;
                }
            }
            else if (oldState.IsKeyDown(desiredKey))
            {
                keyPressed = true;
            }
            oldState = newState;
            return keyPressed;
        }

        /// <summary>
        /// Does the game stuff. Basically draws and calculates anything to do with the game time.
        /// </summary>
        /// <param name="gameTime">The game time.</param>
        protected void doGameStuff(GameTime gameTime)
        {
            Audio.startGameSong();
            
            Backgrounds.rotateBackgrounds(gameTime, graphics, smokePlume);

            //Manage ball spinning.
            if(spinning == spinningLeft)
                RotationAngle -= (float)gameTime.ElapsedGameTime.TotalSeconds + 0.1f;
            else
                RotationAngle += (float)gameTime.ElapsedGameTime.TotalSeconds + 0.1f;

            // The remainder keeps the angle within one turn either way, so it does not grow
            // without bound.
            RotationAngle %= MathHelper.TwoPi;
            //Manage paddle 2 movement.
            if (players == 1)//If single player computer uses paddle2.
            {
                movePaddle2();
                // In single player, controller 2 is rebuilt every frame on the next free player
                // index. This lets a second pad join at any time.
                Controllers.controller2 = new Controller(Controller.getNextPlayerIndex(Controllers.controller1.playerIndex));
            }
            // Handle paddle 1 and 2 movement if they are able to move.
            KeyboardState key = Keyboard.GetState();
            GamePadState gamePad1 = Controllers.controller1.GamePadState();
            GamePadState gamePad2 = Controllers.controller2.GamePadState();

            if (paddle1Enabled == true)
            {
                // If up key is pressed and wall is enabled then cancel moving the paddle.
                if ((gamePad1.DPad.Up == ButtonState.Pressed || Controllers.controller1.pushedStickUp(gameTime.TotalGameTime.Milliseconds, 1) || key.IsKeyDown(Keys.W))
                    && !wall1Enabled)
                    movePaddleUp();
                else if(gamePad1.DPad.Up == ButtonState.Released)
                    p1up = false;
                if ((gamePad1.DPad.Down == ButtonState.Pressed || Controllers.controller1.pushedStickDown(gameTime.TotalGameTime.Milliseconds, 1) || key.IsKeyDown(Keys.S))
                    && !wall1Enabled)
                    movePaddleDown();
                else if (gamePad1.DPad.Down == ButtonState.Released)
                    p1down = false;
            }
            Controllers.setController2IfNotSet();
            // A second pad has joined, so the match restarts as two players with full lives.
            if(players == 1 && Controllers.controllersSet)
            {
                players = 2;
                paused = false;
                initializeValues();
                setLivesText();
            }
            // Paddle 2 takes input only in two-player mode and when the ball is not level with it.
            if (players > 1 && paddle2Enabled == true)
            {
                // If up key is pressed and wall is enabled then cancel moving the paddle.
                if ((gamePad2.DPad.Up == ButtonState.Pressed || Controllers.controller2.pushedStickUp(gameTime.TotalGameTime.Milliseconds, 1) || key.IsKeyDown(Keys.Up) || key.IsKeyDown(Keys.NumPad8))
                    && !wall2Enabled)
                    movePaddle2Up();
                else if (gamePad2.DPad.Up == ButtonState.Released)
                    p2up = false;
                if ((gamePad2.DPad.Down == ButtonState.Pressed || Controllers.controller2.pushedStickDown(gameTime.TotalGameTime.Milliseconds, 1) || key.IsKeyDown(Keys.Down) || key.IsKeyDown(Keys.NumPad2))
                    && !wall2Enabled)
                    movePaddle2Down();
                else if (gamePad2.DPad.Down == ButtonState.Released)
                    p2down = false;
            }
            if (Menu.isSpecialMode())
            {
                // Colour matching applies only in special mode. The ball texture is passed by
                // reference and may be replaced.
                Colors.color(gamePad1, gamePad2, key, ref ball);
                specialMoves(gamePad1, gamePad2, key);
            }
            // Order matters here: paddle hits come first, then the trial check, then walls and
            // scoring. After these checks the position advances by one step.
            detectPaddle();
            checkTrialOver(Backgrounds.seconds);
            wallDetection();
        }
        protected void checkTrialOver(int seconds)
        {
            // Backgrounds.seconds is the play-time counter. Going past the limit ends the trial as
            // a player 1 loss.
            if (Guide.IsTrialMode && seconds > trialOverTime)
            {
                isTrialOver = true;
                // Setting lives to zero makes checkGameOver choose the player 2 victory screen and
                // reset the game.
                lives1 = 0;
                checkGameOver();
            }
        }

        /// <summary>
        /// Carries out the specials the players ask for.
        /// </summary>
        /// <param name="gamePad1">The game pad1.</param>
        /// <param name="gamePad2">The game pad2.</param>
        /// <param name="keyboard">The keyboard.</param>
        protected void specialMoves(GamePadState gamePad1, GamePadState gamePad2, KeyboardState keyboard)
        {
            GamePadButtons gamePadButtons1 = gamePad1.Buttons;
            GamePadButtons gamePadButtons2 = gamePad2.Buttons;
            bool warp = false;
            //Checks if any player can use a powerup.
            if (paddle1Enabled && paddle2Enabled)
            {
                // Modern player 1 powerups.
                if (player1Specials > 0)//If player has enough powerups available.
                {
                    // Player 1 ball colour change.
                    if (gamePad1.Triggers.Left > 0.30f)
                    {
                        bool usedPowerup = false;
                        // The else-if chain stops two colours, and two charges, being spent in the
                        // same frame.
                        if(Controllers.controller1.ButtonPressed(ref Controllers.controller1.previousA, gamePadButtons1.A) || keyboard.IsKeyDown(Keys.J))
                        {
                            ball = Colors.changeBallColor(Colors.green, ball);
                            usedPowerup = true;
                        }
                        else if (Controllers.controller1.ButtonPressed(ref Controllers.controller1.previousB, gamePadButtons1.B) || keyboard.IsKeyDown(Keys.K))
                        {
                            ball = Colors.changeBallColor(Colors.red, ball);
                            usedPowerup = true;
                        }
                        else if (Controllers.controller1.ButtonPressed(ref Controllers.controller1.previousX, gamePadButtons1.X) || keyboard.IsKeyDown(Keys.U))
                        {
                            ball = Colors.changeBallColor(Colors.blue, ball);
                            usedPowerup = true;
                        }
                        else if (Controllers.controller1.ButtonPressed(ref Controllers.controller1.previousY, gamePadButtons1.Y) || keyboard.IsKeyDown(Keys.I))
                        {
                            ball = Colors.changeBallColor(Colors.yellow, ball);
                            usedPowerup = true;
                        }
                        if (usedPowerup)
                        {
                            Audio.playPowerChangeBallSound();
                            usedSpecial(1);
                        }
                    }
                    // Player 1 paddle 2 colour change.
                    if (gamePad1.Triggers.Right > 0.30f)
                    {
                        bool usedPowerup = false;
                        if (Controllers.controller1.ButtonPressed(ref Controllers.controller1.previousA, gamePadButtons1.A) || keyboard.IsKeyDown(Keys.J))
                        {
                            Colors.changePaddleColor(ref paddle2,ref Colors.currentPaddle2Color, Colors.green);
                            usedPowerup = true;
                        }
                        else if (Controllers.controller1.ButtonPressed(ref Controllers.controller1.previousB, gamePadButtons1.B) || keyboard.IsKeyDown(Keys.K))
                        {
                            Colors.changePaddleColor(ref paddle2, ref Colors.currentPaddle2Color, Colors.red);
                            usedPowerup = true;
                        }
                        else if (Controllers.controller1.ButtonPressed(ref Controllers.controller1.previousX, gamePadButtons1.X) || keyboard.IsKeyDown(Keys.U))
                        {
                            Colors.changePaddleColor(ref paddle2, ref Colors.currentPaddle2Color, Colors.blue);
                            usedPowerup = true;
                        }
                        else if (Controllers.controller1.ButtonPressed(ref Controllers.controller1.previousY, gamePadButtons1.Y) || keyboard.IsKeyDown(Keys.I))
                        {
                            Colors.changePaddleColor(ref paddle2, ref Colors.currentPaddle2Color, Colors.yellow);
                            usedPowerup = true;
                        }
                        if (usedPowerup)
                        {
                            Audio.playPowerChangePaddleSound();
                            usedSpecial(1);
                        }
                    }
                    // Player 1 wall.
                    if (Controllers.controller1.ButtonPressed(ref Controllers.controller1.previousLB, gamePadButtons1.LeftShoulder))
                    {
                        // The wall stretches paddle 1 from the top wall to the bottom wall. It
                        // lasts until the next contact, which shrinks it back at its current top.
                        wall1Enabled = true;
                        paddle = Content.Load<Texture2D>("images\\paddle");
                        paddleRect = new Rectangle(paddle1Left, topWall, paddleWidth, bottomWall - topWall);
                        Audio.playPowerWallSound();
                        usedSpecial(1);
                    }
                    // Player 1 ball warp.
                    if (Controllers.controller1.ButtonPressed(ref Controllers.controller1.previousRB, gamePadButtons1.RightShoulder))
                    {
                        // A warp is only allowed while the ball is more than 400 scaled pixels
                        // short of paddle 2. After the 300-pixel jump it still lands at least 100
                        // scaled pixels in front of it.
                        if(ballx < paddle2Left - 400 * scalef && player1Specials > 0)
                        {
                            ballx += (int)(300 * scalef);
                            Audio.playPowerWarpSound();
                            usedSpecial(1);
                            if (players == 1)
                                warp = true;
                        }
                    }
                }
                //Player 2 powerups available?
                if ((players == 2 && player2Specials > 0) || warp)
                {
                    // Player 2 ball colour change.
                    if (gamePad2.Triggers.Left > 0.30f)
                    {
                        bool usedPowerup = false;
                        if (Controllers.controller2.ButtonPressed(ref Controllers.controller2.previousA, gamePadButtons2.A))
                        {
                            ball = Colors.changeBallColor(Colors.green, ball);
                            usedPowerup = true;
                        }
                        else if (Controllers.controller2.ButtonPressed(ref Controllers.controller2.previousB, gamePadButtons2.B))
                        {
                            ball = Colors.changeBallColor(Colors.red, ball);
                            usedPowerup = true;
                        }
                        else if (Controllers.controller2.ButtonPressed(ref Controllers.controller2.previousX, gamePadButtons2.X))
                        {
                            ball = Colors.changeBallColor(Colors.blue, ball);
                            usedPowerup = true;
                        }
                        else if (Controllers.controller2.ButtonPressed(ref Controllers.controller2.previousY, gamePadButtons2.Y))
                        {
                            ball = Colors.changeBallColor(Colors.yellow, ball);
                            usedPowerup = true;
                        }
                        if (usedPowerup)
                        {
                            Audio.playPowerChangeBallSound();
                            usedSpecial(2);
                        }
                    }
                    // Player 2 paddle 1 colour change.
                    if (gamePad2.Triggers.Right > 0.30f)
                    {
                        bool usedPowerup = false;
                        if (Controllers.controller2.ButtonPressed(ref Controllers.controller2.previousA, gamePadButtons2.A))
                        {
                            Colors.changePaddleColor(ref paddle, ref Colors.currentPaddle1Color, Colors.green);
                            usedPowerup = true;
                        }
                        else if (Controllers.controller2.ButtonPressed(ref Controllers.controller2.previousB, gamePadButtons2.B))
                        {
                            Colors.changePaddleColor(ref paddle, ref Colors.currentPaddle1Color, Colors.red);
                            usedPowerup = true;
                        }
                        else if (Controllers.controller2.ButtonPressed(ref Controllers.controller2.previousX, gamePadButtons2.X))
                        {
                            Colors.changePaddleColor(ref paddle, ref Colors.currentPaddle1Color, Colors.blue);
                            usedPowerup = true;
                        }
                        else if (Controllers.controller2.ButtonPressed(ref Controllers.controller2.previousY, gamePadButtons2.Y))
                        {
                            Colors.changePaddleColor(ref paddle, ref Colors.currentPaddle1Color, Colors.yellow);
                            usedPowerup = true;
                        }
                        if (usedPowerup)
                        {
                            Audio.playPowerChangePaddleSound();
                            usedSpecial(2);
                        }
                    }
                    // Player 2 wall.
                    if (warp || Controllers.controller2.ButtonPressed(ref Controllers.controller2.previousLB, gamePadButtons2.LeftShoulder))
                    {
                        warp = false;
                        wall2Enabled = true;
                        paddle2 = Content.Load<Texture2D>("images\\paddle");
                        paddle2Rect = new Rectangle(paddle2Left, topWall, paddleWidth, bottomWall - topWall);
                        Audio.playPowerWallSound();
                        usedSpecial(2);
                    }
                    // Player 2 ball warp.
                    if (Controllers.controller2.ButtonPressed(ref Controllers.controller2.previousRB, gamePadButtons2.RightShoulder))
                    {
                        // This mirrors player 1's warp: the ball must be more than 400 scaled
                        // pixels past paddle 1's face before it jumps 300 towards it.
                        if (ballx > paddle1Left + paddleWidth + 400 * scalef && player2Specials > 0)
                        {
                            ballx -= (int)(300 * scalef);
                            Audio.playPowerWarpSound();
                            usedSpecial(2);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each use costs one charge and refreshes the text. Nothing here stops the count going
        /// below zero, so callers check it first.
        /// </summary>
        protected void usedSpecial(int player)
        {
            if (player == 1)
                player1Specials--;
            else
                player2Specials--;
            setSpecialsText();
        }

        /// <summary>
        /// Moves the paddle up.
        /// </summary>
        protected void movePaddleUp()
        {
            // The top is changed inside the rectangle expression, so the field and the rectangle
            // stay in step.
            paddleRect = new Rectangle(paddle1Left, (paddle1Top = paddle1Top - pSpeed), paddleWidth, paddleHeight);
            p1up = true;
            // The paddle stops 25 scaled pixels below the top wall, and p1up is cleared so a
            // stopped paddle gives no spin.
            if (paddle1Top <= topWall + (int)(25 * scalef))
            {
                paddle1Top = topWall + (int)(25 * scalef);
                paddleRect = new Rectangle(paddle1Left, paddle1Top, paddleWidth, paddleHeight);
                p1up = false;
            }
        }

        /// <summary>
        /// Moves the paddle down.
        /// </summary>
        protected void movePaddleDown()
        {
            paddleRect = new Rectangle(paddle1Left, (paddle1Top = paddle1Top + pSpeed), paddleWidth, paddleHeight);
            p1down = true;
            // The bottom stop is 25 scaled pixels below bottomWall, which matches the offset of
            // the drawn bottom gradient.
            if (paddle1Top + paddleHeight >= bottomWall + (int)(25 * scalef))
            {
                paddle1Top = bottomWall - paddleHeight + (int)(25 * scalef);
                paddleRect = new Rectangle(paddle1Left, paddle1Top, paddleWidth, paddleHeight);
                p1down = false;
            }
        }

        /// <summary>
        /// Moves the paddle2 up.
        /// </summary>
        protected void movePaddle2Up()
        {
            paddle2Rect = new Rectangle(paddle2Left, (paddle2Top = paddle2Top - pSpeed), paddleWidth, paddleHeight);
            p2up = true;
            if (paddle2Top <= topWall + (int)(25 * scalef))
            {
                paddle2Top = topWall + (int)(25 * scalef);
                paddle2Rect = new Rectangle(paddle2Left, paddle2Top, paddleWidth, paddleHeight);
                p2up = false;
            }
        }

        /// <summary>
        /// Moves the paddle2 down.
        /// </summary>
        protected void movePaddle2Down()
        {
            paddle2Rect = new Rectangle(paddle2Left, (paddle2Top = paddle2Top + pSpeed), paddleWidth, paddleHeight);
            p2down = true;
            if (paddle2Top + paddleHeight >= bottomWall + (int)(25 * scalef))
            {
                paddle2Top = bottomWall - paddleHeight + (int)(25 * scalef);
                paddle2Rect = new Rectangle(paddle2Left, paddle2Top, paddleWidth, paddleHeight);
                p2down = false;
            }
        }

        /// <summary>
        /// Moves the paddle2 for use when there is only one player. Uses simple AI.
        /// </summary>
        protected void movePaddle2()
        {
            if (!wall2Enabled)
            {
                // The computer paddle chases only when the ball is past the middle plus 220 scaled
                // pixels and moving towards it. Otherwise it drifts back to the centre.
                if (ballx > rightWall / 2 + 220 * scalef && bspeedx > 0)
                {
                    p2up = false;
                    p2down = false;
                    // The 25-pixel offsets on each side form a dead zone, so the paddle does not
                    // twitch when the ball is level with its centre.
                    if (bally > (paddle2Top - (int)(25 * scalef)) + paddleHeight / 2)
                        movePaddle2Down();
                    if (bally < (paddle2Top + (int)(25 * scalef)) + paddleHeight / 2)
                        movePaddle2Up();
                    // In special mode the computer matches its paddle to the ball colour once the
                    // ball is within 120 scaled pixels, so it can return it.
                    if (Menu.isSpecialMode() && ballx > paddle2Left - 120 * scalef)
                    {
                        Colors.matchPaddleToBallColor(ref paddle2, ref Colors.currentPaddle2Color);
                    }
                }
                else
                {
                    // At rest the paddle centres on half of bottomWall. When the two are equal
                    // neither call runs.
                    if (bottomWall / 2 > paddle2Top + paddleHeight / 2)
                        movePaddle2Down();
                    if (bottomWall / 2 < paddle2Top + paddleHeight / 2)
                        movePaddle2Up();
                }
            }
        }
        
        /// <summary>
        /// Detects the paddle interaction with the ball.
        /// </summary>
        protected void detectPaddle()
        {
            // The ball edges use 1.5 times the ball size scaled again. At 1920 wide this is 75
            // pixels; at 1280 wide it is 33*0.667*1.5, or 33.
            int bottomOfBall = bally + (int)(1.5f * ballSize * scalef);
            int rightOfBall = ballx + (int)(1.5f * ballSize * scalef);
            int topOfPaddle1 = paddle1Top;
            int topOfPaddle2 = paddle2Top;
            // Trimming 35 scaled pixels off the bottom leaves some give at the paddle's lower end.
            int bottomOfPaddle1 = paddle1Top + paddleHeight - (int)(35 * scalef);//Gives a bit of give in the paddle.
            int bottomOfPaddle2 = paddle2Top + paddleHeight - (int)(35 * scalef);//Gives a bit of give in the paddle.
            // Half a scaled ball is 25 at 1920 wide. The ball must be at least this far into
            // paddle 1's face before a hit is tested.
            int velocityX = (int)(ballSize/2 * scalef);//Any faster then this and the ball will bounce off the side of the paddle wrong.
            // While the ball is level with or behind paddle 1, that paddle is frozen so it cannot
            // be moved into the ball.
            if (ballx <= paddle1Left + paddleWidth - velocityX)
            {
                paddle1Enabled = false;
                // && binds tighter than ||, so a raised wall returns the ball whatever its height
                // or colour. Otherwise it must overlap the paddle and the colours must match.
                if (bottomOfBall >= topOfPaddle1 && bally <= bottomOfPaddle1
                    && Colors.currentPaddle1Color == Colors.currentBallColor || wall1Enabled)
                {
                    // The wall is used up by this hit: the paddle takes the ball colour, so
                    // matching still holds, and shrinks back to normal height.
                    if (wall1Enabled)
                    {
                        Colors.changePaddleColor(ref paddle, ref Colors.currentPaddle1Color, Colors.currentBallColor);
                        paddleRect = new Rectangle(paddle1Left, paddle1Top, paddleWidth, paddleHeight);
                        wall1Enabled = false;
                    }
                    //If moving towards the paddle.
                    if (bally <= paddle1Top && bspeedy > 0 || bottomOfBall >= bottomOfPaddle1 && bspeedy < 0)
                    {
                        bspeedy *= -1;
                        if (ballx + ballSize / 2 <= paddle1Left)
                            bspeedx *= -1;
                    }
                    // This flips x once more, so a ball behind the face keeps its original x
                    // direction.
                    bspeedx *= -1;
                    checkSpin(1);
                    Audio.playBallHitSound();
                    player1Hits++;
                    setLivesText();
                    // Every fifth hit speeds up the paddles and the ball by one in each axis, away
                    // from zero. A ball at 8, -8 becomes 9, -9.
                    if (player1Hits % 5 == 0)
                    {
                        pSpeed++;
                        // Speed up
                        bspeedx += bspeedx > 0 ? 1 : -1;
                        bspeedy += bspeedy > 0 ? 1 : -1;
                    }
                    if (Menu.isSpecialMode())
                    {
                        // In special mode every fifth hit also earns one special charge.
                        if (player1Hits % 5 == 0)
                        {
                            player1Specials++;
                        }
                        setSpecialsText();
                    }
                }
            }
            else
                paddle1Enabled = true;

            // Paddle 2 is tested against the ball's right edge, not a penetration margin like
            // paddle 1.
            if (rightOfBall >= paddle2Left)
            {
                paddle2Enabled = false;
                if (bottomOfBall >= topOfPaddle2 && bally <= bottomOfPaddle2
                    && Colors.currentPaddle2Color == Colors.currentBallColor || wall2Enabled)
                {
                    if (wall2Enabled)
                    {
                        Colors.changePaddleColor(ref paddle2, ref Colors.currentPaddle2Color, Colors.currentBallColor);
                        paddle2Rect = new Rectangle(paddle2Left, paddle2Top, paddleWidth, paddleHeight);
                        wall2Enabled = false;
                    }
                    bool playSound = false;
                    //If moving towards the paddle.
                    if (bally <= paddle2Top && bspeedy > 0 || bottomOfBall >= bottomOfPaddle2 && bspeedy < 0)
                    {
                        bspeedy *= -1;
                        playSound = true;
                    }
                    // If the ball is already past paddle 2's far side, x is forced positive so it
                    // keeps going out and scores.
                    if (rightOfBall - ballSize / 2 >= paddle2Left + paddleWidth)
                        bspeedx = Math.Abs(bspeedx);
                    else
                    {
                        bspeedx *= -1;
                        checkSpin(2);
                        playSound = true;
                    }

                    if (playSound)
                        Audio.playBallHitSound();
                    player2Hits++;
                    if (player2Hits % 5 == 0)
                    {
                        pSpeed++;
                        // Speed up
                        bspeedx += bspeedx > 0 ? 1 : -1;
                        bspeedy += bspeedy > 0 ? 1 : -1;
                    }
                    if (Menu.isSpecialMode())
                    {
                        if (player2Hits % 5 == 0)
                        {
                            player2Specials++;
                        }
                        setSpecialsText();
                    }
                }
            }
            else
                paddle2Enabled = true;
        }

        /// <summary>
        /// The spin direction follows the paddle's motion at impact. The mapping is mirrored
        /// between the two players, and a still paddle keeps the current spin.
        /// </summary>
        protected void checkSpin(int player)
        {
            if (player == 1)
            {
                if (p1up)
                    spinning = spinningRight;
                else if (p1down)
                    spinning = spinningLeft;
            }
            else
            {
                if (p2up)
                    spinning = spinningLeft;
                else if (p2down)
                    spinning = spinningRight;
            }
        }

        /// <summary>
        /// Any player number other than 1 or 2 is ignored.
        /// </summary>
        protected void removeLife(int player)
        {
            if(player == 1)
                lives1--;
            else if(player == 2)
                lives2--;
        }
        
        /// <summary>
        /// Sets the lives text.
        /// </summary>
        protected void setLivesText()
        {
            livesText = "Lives: " + lives1;
            if (players == 1)
            {
                // One player sees the score. The right-hand slot invites a second pad to join.
                livesText += "   Score: " + player1Hits;
                livesText2 = "Press A to join";
                if (debugging)
                {
                    livesText += "\nBall Left:" + ballx + " Paddle2 Right:" + (paddle2Left + paddleWidth);
                    livesText += "\nBall Top:" + bally + " Ball Bottom:" + (bally + ballSize);
                    livesText += "bspeedx:" + bspeedx + " bspeedy:" + bspeedy;
                    livesText += "paddle2Top:" + paddle2Top + " paddle2Bottom:" + (paddle2Top + paddleHeight);
                }
            }
            else if (players == 2)
                livesText2 = "Lives: " + lives2;
        }

        protected void setSpecialsText()
        {
            specialsText = "Specials: " + player1Specials;
            // Player 2 has no specials text in single player.
            if (players == 2)
                specialsText2 = "Specials: " + player2Specials;
            else
                specialsText2 = "";
        }
        
        /// <summary>
        /// Checks if the game is over.
        /// </summary>
        protected void checkGameOver()
        {
            // The game ends when either player has no lives left. In single player lives2 never
            // drops, so only lives1 can end it.
            if (lives1 < 1 || lives2 < 1)
            {
                // When lives1 is 0 the player 2 screen is chosen. In two players, lives2 reaching
                // 0 selects player 1's.
                if (lives1 == 0)
                {
                    victoryScreen = victoryScreen2;
                }
                else
                    victoryScreen = victoryScreen1;

                // A victory screen is shown only in two-player mode. Single player just plays the
                // game-over sound and resets.
                if (players == 2 && lives2 == 0)
                {
                    showVictory = true;
                    Audio.playP1Win();
                }
                else if (players == 2 && lives1 == 0)
                {
                    showVictory = true;
                    Audio.playP2Win();
                }
                else
                    Audio.playGameOverSound();
                // Resetting here also restores lives, so the victory screen shows over a game that
                // is already reset.
                initializeValues();
            }
        }

        /// <summary>
        /// Detects walls for ball manipulation.
        /// Currently if a point is scored the ball bounces off the wall of the scorer.
        /// </summary>
        protected void wallDetection()
        {
            //If the ball position is at or beyond the bottom of the walls then reverse it's motion.
            if (bally + ballSize >= bottomWall)
                bspeedy *= -1;
            //If the ball position is at or beyond the top of the wall then reversed it's motion.
            if (bally <= topWall)
                bspeedy *= -1;
            //if Player 1 lost point.
            if (ballx > rightWall)
            {
                // A point against paddle 2 puts the ball back a quarter of rightWall from the
                // right and sends it back. At 1920 wide ballx becomes 1296.
                ballx = rightWall - (int)Math.Round(rightWall*.25);
                bspeedx *= -1;
                // In single player the computer never loses a life, and a special sound plays
                // instead.
                if (players == 2)
                {
                    Audio.playPoint();
                    removeLife(2);
                    setLivesText();
                    checkGameOver();
                }
                else
                    Audio.playNoEffinWay();
            }
            //If player 2 lost point.
            if (ballx < leftWall)
            {
                Audio.playPoint();
                // After player 1 loses a point, the ball restarts at a quarter of rightWall, 432
                // at 1920 wide, and travels back towards paddle 2.
                ballx = (int)Math.Round(rightWall*.25);
                bspeedx *= -1;
                removeLife(1);
                setLivesText();
                checkGameOver();
            }
            //Update the ball position and ball rectangle. The ball rectangle could be removed in the future if not necessary for collision detection.
            ballRect = new Rectangle(ballx = ballx + bspeedx, bally = bally + bspeedy, ballSize, ballSize);
            setLivesText();
        }
    }
}
