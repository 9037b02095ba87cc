/*
 * Keeps colour indices for both paddles and the ball as static state and swaps their textures by
 * loading assets through a stored ContentManager, so loadContent must run before any change
 * method. Each call to color lets every enabled paddle pick a colour from its pad's face buttons,
 * or keep its current one. While the ball's x position is inside a band just left of the middle,
 * the ball is reloaded with a random colour. matchPaddleToBallColor copies the ball's current
 * colour onto a paddle.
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
    class Colors
    {
        /// <summary>
        /// Colour indices 0 to 3; 0 (green) is the starting colour for every current* field.
        /// </summary>
        static public int green = 0;
        static public int red = 1;
        static public int blue = 2;
        static public int yellow = 3;
        public static int currentPaddle1Color = 0;
        public static int currentPaddle2Color = 0;
        public static int currentBallColor = 0;

        /// <summary>
        /// Set by loadContent; every texture change loads through it.
        /// </summary>
        static private ContentManager content;
        static Random rand = new Random();

        public static void initialize()
        {
            currentPaddle1Color = 0;
            currentPaddle2Color = 0;
            currentBallColor = 0;
        }

        public static void loadContent(ContentManager Content)
        {
            content = Content;
        }

        public static void color(GamePadState gamePad1, GamePadState gamePad2, KeyboardState keyboard, ref Texture2D ball)
        {
            if (Game1.paddle1Enabled)
            {
                changePaddleColor(ref Game1.paddle, ref currentPaddle1Color, getButtonColor(gamePad1, 1));
            }
            if (Game1.players == 2)
            {
                if (Game1.paddle2Enabled)
                {
                    changePaddleColor(ref Game1.paddle2, ref currentPaddle2Color, getButtonColor(gamePad2, 2));
                }
            }
            // The band is ballSize wide and ends at rightWall / 2. A new random colour from
            // rand.Next(4) (0 to 3) is loaded on every call while the ball is inside it, so the
            // colour can change several times during one crossing.
            if (Game1.ballx > Game1.rightWall / 2 - Game1.ballSize && Game1.ballx < Game1.rightWall / 2)
            {
                ball = changeBallColor(rand.Next(4), ball);
            }
        }

        protected static int getButtonColor(GamePadState padSelected, int player)
        {
            GamePadButtons buttons = padSelected.Buttons;
            // Buttons are tested A, B, X, Y, so if several are held, the first in that order wins.
            if (buttons.A == ButtonState.Pressed)
                return green;
            if (buttons.B == ButtonState.Pressed)
                return red;
            if (buttons.X == ButtonState.Pressed)
                return blue;
            if (buttons.Y == ButtonState.Pressed)
                return yellow;
            // With no face button held, the paddle's stored colour comes back, so
            // changePaddleColor reloads the same texture.
            return player == 1 ? currentPaddle1Color : currentPaddle2Color;
        }

        public static Texture2D changeBallColor(int color, Texture2D ball)
        {
            if (color.Equals(green))
            {
                ball = content.Load<Texture2D>("images\\ballG");
            }
            else if (color.Equals(red))
            {
                ball = content.Load<Texture2D>("images\\ballR");
            }
            else if (color.Equals(blue))
            {
                ball = content.Load<Texture2D>("images\\ballB");
            }
            else
            {
                // Any index other than 0, 1 or 2 falls through to yellow.
                ball = content.Load<Texture2D>("images\\ballY");
            }
            // Recorded so matchPaddleToBallColor can copy it onto a paddle later.
            currentBallColor = color;
            return ball;
        }

        public static void changePaddleColor(ref Texture2D paddleChosen, ref int paddleColor, int color)
        {
            // The ref index is updated before the texture, whatever the value; out-of-range values
            // load the yellow paddle.
            paddleColor = color;
            if (color.Equals(green))
                paddleChosen = content.Load<Texture2D>("images\\paddleG");
            else if (color.Equals(red))
                paddleChosen = content.Load<Texture2D>("images\\paddleR");
            else if (color.Equals(blue))
                paddleChosen = content.Load<Texture2D>("images\\paddleB");
            else
                paddleChosen = content.Load<Texture2D>("images\\paddleY");
        }

        public static void matchPaddleToBallColor(ref Texture2D paddle, ref int currentPlayerColor){
            currentPlayerColor=currentBallColor;
            changePaddleColor(ref paddle, ref currentPlayerColor, currentBallColor);
        }

        
    }
}
