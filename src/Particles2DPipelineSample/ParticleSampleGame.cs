/*
 * Runs a demo that switches among three particle effects: timed explosions, a smoke plume, and a
 * trail from an emitter the player moves. The constructor registers four ParticleSystem
 * components, so base.Update and base.Draw advance and draw them without explicit calls here. Each
 * frame, Update first reads input (which may change currentState), then runs only the routine for
 * the current state, which feeds particles into the matching systems. Draw prints the state name
 * and the free particle counts, and draws the emitter block only in the Emitter state.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace Particles2DPipelineSample
{
    /// <summary>
    /// Sample showing how to draw a particle system built into the content pipeline.
    /// </summary>
    public class ParticleSampleGame : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        SpriteFont font;
        Texture2D emitterSprite;

        /// <summary>
        /// explosion and smoke are always fed together at the same point, so one burst shows both
        /// effects.
        /// </summary>
        ParticleSystem explosion;
        ParticleSystem smoke;
        ParticleSystem smokePlume;

        /// <summary>
        /// The emitter keeps its own position and pushes particles into emitterSystem, which is the
        /// component that actually draws them.
        /// </summary>
        ParticleEmitter emitter;
        ParticleSystem emitterSystem;

        /// <summary>
        /// Last frame's input, kept so HandleInput can detect the moment a key or button changes.
        /// </summary>
        KeyboardState lastKeyboardState;
        GamePadState lastGamepadState;


        /// <summary>
        /// The order of these members is the cycling order, because HandleInput steps through them
        /// by integer value.
        /// </summary>
        enum State
        {
            Explosions,
            SmokePlume,
            Emitter,
        }
        State currentState = State.Explosions;

        /// <summary>
        /// Must equal the number of State members: the modulo in HandleInput wraps Emitter (2) back
        /// to Explosions (0).
        /// </summary>
        const int NumStates = 3;

        /// <summary>
        /// Countdowns in seconds starting at zero, so the first update with positive elapsed time
        /// pushes them below zero and fires at once.
        /// </summary>
        float timeTillExplosion = 0;
        float timeTillPuff = 0;
        const float TimeBetweenExplosions = 2;
        const float TimeBetweenSmokePlumePuffs = 0.5f;

        public ParticleSampleGame()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";


            // Create and register our components.
            explosion = new ParticleSystem(this, "ExplosionSettings");
            // Components with a higher DrawOrder are drawn after lower ones, so explosion
            // particles (200) appear over the smoke systems (100).
            explosion.DrawOrder = 200;
            Components.Add(explosion);
            
            smoke = new ParticleSystem(this, "ExplosionSmokeSettings");
            smoke.DrawOrder = 100;
            Components.Add(smoke);

            smokePlume = new ParticleSystem(this, "SmokePlumeSettings");
            smokePlume.DrawOrder = 100;
            Components.Add(smokePlume);

            emitterSystem = new ParticleSystem(this, "EmitterSettings");
            emitterSystem.DrawOrder = 100;
            Components.Add(emitterSystem);
            // At 60 particles per second the emitter spaces particles 1/60 s (about 0.0167 s)
            // apart, starting at (400, 240).
            emitter = new ParticleEmitter(emitterSystem, 60, new Vector2(400, 240));


            // Only taps are enabled, so the gestures that HandleInput drains from the queue are
            // taps.
            TouchPanel.EnabledGestures = GestureType.Tap;
        }


        /// <summary>
        /// Load your graphics content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(graphics.GraphicsDevice);

            // Asset names are resolved under the Content root directory set in the constructor.
            font = Content.Load<SpriteFont>("font");
            emitterSprite = Content.Load<Texture2D>("BlockEmitter");
        }


        /// <summary>
        /// Update your game state and particle system.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            // Input is handled before the switch, so a state change takes effect on this same
            // frame.
            HandleInput();


            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
            switch (currentState)
            {
                case State.Explosions:
                    UpdateExplosions(dt);
                    break;

                case State.SmokePlume:
                    UpdateSmokePlume(dt);
                    break;

                case State.Emitter:
                    // The emitter gets the whole GameTime because ParticleEmitter.Update takes its
                    // own elapsed time to turn movement into particle velocity.
                    UpdateEmitter(gameTime);                    
                    break;
            }


            // This updates the registered particle systems, including any particles just added
            // above.
            base.Update(gameTime);
        }

        void UpdateEmitter(GameTime gameTime)
        {
            Vector2 pos = emitter.Position;
            // Each thumbstick axis ranges from -1 to 1 with Y positive upward; screen Y grows
            // downward, so Y is negated.
            Vector2 adjust = GamePad.GetState(PlayerIndex.One).ThumbSticks.Left;
            adjust.Y *= -1;
            // The move is 10 pixels per update at full tilt, e.g. stick fully right adds (10, 0).
            // Frame rate affects speed, and the position is not kept on screen.
            pos += adjust * 10;            
            emitter.Update(gameTime, pos);            
        }

        void UpdateSmokePlume(float dt)
        {
            // When the countdown drops below zero, it is reset to the full interval rather than
            // carrying over the overshoot, so puffs come roughly every 0.5 s plus up to one frame.
            timeTillPuff -= dt;
            if (timeTillPuff < 0)
            {
                // Puffs start at the bottom centre of the viewport; Width / 2 is integer division.
                Vector2 where = Vector2.Zero;
                where.X = graphics.GraphicsDevice.Viewport.Width / 2;
                where.Y = graphics.GraphicsDevice.Viewport.Height;
                smokePlume.AddParticles(where, Vector2.Zero);

                timeTillPuff = TimeBetweenSmokePlumePuffs;
            }
        }

        void UpdateExplosions(float dt)
        {
            timeTillExplosion -= dt;
            if (timeTillExplosion < 0)
            {
                // Each explosion goes to a random point anywhere inside the viewport.
                Vector2 where = Vector2.Zero;
                where.X = ParticleHelpers.RandomBetween(0, graphics.GraphicsDevice.Viewport.Width);
                where.Y = ParticleHelpers.RandomBetween(0, graphics.GraphicsDevice.Viewport.Height);
                explosion.AddParticles(where, Vector2.Zero);
                smoke.AddParticles(where, Vector2.Zero);

                timeTillExplosion = TimeBetweenExplosions;
            }


        }

        /// <summary>
        /// Draw your particles.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            // Clearing must come before any sprite drawing, or it would wipe the text.
            graphics.GraphicsDevice.Clear(Color.Black);

            spriteBatch.Begin();

            string desc = 
                "Current effect: {0}!\n" +
                "Hit the A button or space bar, or tap the screen, to switch.\n" +
                "\n" +
                "Free particles:\n" +
                "    ExplosionParticleSystem:      {1}\n" +
                "    ExplosionSmokeParticleSystem: {2}\n" +
                "    SmokePlumeParticleSystem:     {3}\n" +
                "    EmitterParticleSystem:        {4}";

            // currentState formats as its enum name for {0}; the four counts fill {1} to {4} in
            // this argument order.
            string s = String.Format(desc,
                currentState,
                explosion.FreeParticleCount,
                smoke.FreeParticleCount,
                smokePlume.FreeParticleCount,
                emitterSystem.FreeParticleCount);


            spriteBatch.DrawString(font, s, new Vector2(50, 50), Color.White);

            // Half the texture size is subtracted so the block sprite is centred on the emitter
            // position.
            if (currentState == State.Emitter)
            {
                spriteBatch.Draw(emitterSprite, 
                    emitter.Position - 
                    new Vector2(emitterSprite.Width / 2, emitterSprite.Height / 2), 
                    Color.White);
            }

            spriteBatch.End();

            // Components draw after spriteBatch.End, so particles are drawn over the text and
            // block.
            base.Draw(gameTime);
        }


        /// <summary>
        /// Handle input: Allow users to change the particle effect.
        /// Space bar on keyboard or A button on gamepad cycles through states.
        /// </summary>
        void HandleInput()
        {
            KeyboardState keyboardState = Keyboard.GetState();
            GamePadState gamepadState = GamePad.GetState(PlayerIndex.One);

            // Exit is requested, but the rest of this method still runs this frame.
            if (gamepadState.Buttons.Back == ButtonState.Pressed ||
                keyboardState.IsKeyDown(Keys.Escape))
            {
                Exit();
            }

            // Space counts on release (up now, down last frame), while A counts on press (down
            // now, up last frame).
            bool spacePressed = keyboardState.IsKeyUp(Keys.Space) &&
                                lastKeyboardState.IsKeyDown(Keys.Space);

            bool aPressed = gamepadState.Buttons.A == ButtonState.Pressed &&
                            lastGamepadState.Buttons.A == ButtonState.Released;

            bool tapped = false;
            // The whole gesture queue is drained every frame so taps don't pile up; several taps
            // in one frame still count once.
            while (TouchPanel.IsGestureAvailable)
            {
                GestureSample gesture = TouchPanel.ReadGesture();
                if (gesture.GestureType == GestureType.Tap)
                {
                    tapped = true;
                }
            }


            // Any mix of inputs on the same frame advances the effect by only one step.
            if (spacePressed || aPressed || tapped)
            {
                // Example: Emitter is 2, and (2 + 1) % 3 = 0 gives Explosions.
                currentState = (State)(((int)currentState + 1) % NumStates);
            }


            // Saved last so the next frame's edge tests compare against this frame.
            lastKeyboardState = keyboardState;
            lastGamepadState = gamepadState;
        }



    }
}
