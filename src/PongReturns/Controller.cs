using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace PongReturns
{
    /// <summary>
    /// One player's pad, with the previous state of each button that is read as a press.
    /// </summary>
    class Controller
    {
        /// <summary> How far a stick must be pushed to count. </summary>
        const float deadZone = 0.5f;

        public PlayerIndex playerIndex;
        public ButtonState previousMenuState;
        public ButtonState previousStart;
        public ButtonState previousA;
        public ButtonState previousB;
        public ButtonState previousX;
        public ButtonState previousY;
        public ButtonState previousLB;
        public ButtonState previousRB;
        private ButtonState previousUp;
        private ButtonState previousDown;

        public Controller(PlayerIndex playerIndex)
        {
            this.playerIndex = playerIndex;
        }

        /// <summary>
        /// The pad's state now.
        /// </summary>
        public GamePadState GamePadState()
        {
            return GamePad.GetState(playerIndex);
        }

        /// <summary>
        /// True on the frame the button goes down. The new state is stored into the slot handed
        /// in, so each slot must be read once per frame.
        /// </summary>
        public bool ButtonPressed(ref ButtonState previous, ButtonState now)
        {
            bool pressed = now == ButtonState.Pressed && previous == ButtonState.Released;
            previous = now;
            return pressed;
        }

        /// <summary>
        /// One step up per push of the D-pad, the left stick or the Up key.
        /// </summary>
        public bool pushedUp(int ms)
        {
            GamePadState state = GamePadState();
            bool up = state.DPad.Up == ButtonState.Pressed || state.ThumbSticks.Left.Y > deadZone;
            bool pushed = ButtonPressed(ref previousUp, up ? ButtonState.Pressed : ButtonState.Released);
            return Game1.KeyPressed(ref Game1.oldUpState, Keys.Up) || pushed;
        }

        /// <summary>
        /// One step down per push of the D-pad, the left stick or the Down key.
        /// </summary>
        public bool pushedDown(int ms)
        {
            GamePadState state = GamePadState();
            bool down = state.DPad.Down == ButtonState.Pressed || state.ThumbSticks.Left.Y < -deadZone;
            bool pushed = ButtonPressed(ref previousDown, down ? ButtonState.Pressed : ButtonState.Released);
            return Game1.KeyPressed(ref Game1.oldDownState, Keys.Down) || pushed;
        }

        /// <summary>
        /// True while the stick (1 the left, else the right) is held up.
        /// </summary>
        public bool pushedStickUp(int ms, int stick)
        {
            return stickY(stick) > deadZone;
        }

        /// <summary>
        /// True while the stick (1 the left, else the right) is held down.
        /// </summary>
        public bool pushedStickDown(int ms, int stick)
        {
            return stickY(stick) < -deadZone;
        }

        private float stickY(int stick)
        {
            GamePadThumbSticks sticks = GamePadState().ThumbSticks;
            return stick == 1 ? sticks.Left.Y : sticks.Right.Y;
        }

        /// <summary>
        /// One, Two, Three, Four, then One again.
        /// </summary>
        public static PlayerIndex getNextPlayerIndex(PlayerIndex index)
        {
            return index == PlayerIndex.Four ? PlayerIndex.One : index + 1;
        }
    }
}
