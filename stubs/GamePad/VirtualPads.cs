// The pad stand-in: these machines have no game pad, so this component attaches two virtual
// game controllers through SDL2 (which MonoGame DesktopGL already loads) and MonoGame's GamePad
// reads them as PlayerIndex.One and Two. It is a stand-in for the device, not a rewrite of
// GamePad. The keyboard presses them, pad 2 while Shift is held:
//
//   A, B, X, Y        the A, B, X, Y buttons
//   Tab               Start
//   Backspace         Back
//   L, R              left and right shoulder (LB, RB)
//   Q, E              left and right trigger (LT, RT)
//   T, G, F, H        D-pad up, down, left, right
//   8, 2, 4, 6        left stick up, down, left, right (the number row)
//   F12               unplug the pad, or plug it back
//
// Tests press the pads through set() and plug().
using System;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace VirtualGamePad
{
    /// <summary>
    /// The controls of a pad. The buttons come first, numbered as SDL numbers them.
    /// </summary>
    public enum PadControl
    {
        A, B, X, Y, Back, Guide, Start, LeftStick, RightStick, LeftShoulder, RightShoulder,
        DPadUp, DPadDown, DPadLeft, DPadRight,
        LeftTrigger, RightTrigger, StickUp, StickDown, StickLeft, StickRight
    }

    public class VirtualPads : GameComponent
    {
        const string Sdl = "libSDL2-2.0.so.0";
        [DllImport(Sdl)] static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
        [DllImport(Sdl)] static extern int SDL_JoystickDetachVirtual(int index);
        [DllImport(Sdl)] static extern IntPtr SDL_JoystickOpen(int index);
        [DllImport(Sdl)] static extern void SDL_JoystickClose(IntPtr joystick);
        [DllImport(Sdl)] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte down);
        [DllImport(Sdl)] static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);
        [DllImport(Sdl)] static extern int SDL_NumJoysticks();
        [DllImport(Sdl)] static extern int SDL_JoystickGetDeviceInstanceID(int index);
        [DllImport(Sdl)] static extern int SDL_JoystickInstanceID(IntPtr joystick);

        const short TriggerReleased = short.MinValue;

        static readonly Keys[] keys =
        {
            Keys.A, Keys.B, Keys.X, Keys.Y, Keys.Tab, Keys.Back, Keys.L, Keys.R, Keys.Q, Keys.E,
            Keys.T, Keys.G, Keys.F, Keys.H, Keys.D8, Keys.D2, Keys.D4, Keys.D6
        };
        static readonly PadControl[] controls =
        {
            PadControl.A, PadControl.B, PadControl.X, PadControl.Y, PadControl.Start, PadControl.Back,
            PadControl.LeftShoulder, PadControl.RightShoulder, PadControl.LeftTrigger, PadControl.RightTrigger,
            PadControl.DPadUp, PadControl.DPadDown, PadControl.DPadLeft, PadControl.DPadRight,
            PadControl.StickUp, PadControl.StickDown, PadControl.StickLeft, PadControl.StickRight
        };

        static IntPtr[] pads = new IntPtr[2];
        static bool[,] held = new bool[2, Enum.GetValues<PadControl>().Length];

        KeyboardState lastKeys;
        PlayerIndex[] pressedFor = new PlayerIndex[keys.Length];

        public VirtualPads(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// Plugs in both pads; SDL is up by now.
        /// </summary>
        public override void Initialize()
        {
            plug(PlayerIndex.One, true);
            plug(PlayerIndex.Two, true);
            base.Initialize();
        }

        /// <summary>
        /// Plugs a pad in, with nothing held, or unplugs it.
        /// </summary>
        public static void plug(PlayerIndex pad, bool plugged)
        {
            int i = (int)pad;
            if (plugged == (pads[i] != IntPtr.Zero))
                return;
            if (plugged)
            {
                pads[i] = SDL_JoystickOpen(SDL_JoystickAttachVirtual(1, 6, 15, 0));
                SDL_JoystickSetVirtualAxis(pads[i], 4, TriggerReleased);
                SDL_JoystickSetVirtualAxis(pads[i], 5, TriggerReleased);
                return;
            }
            int id = SDL_JoystickInstanceID(pads[i]);
            for (int device = 0; device < SDL_NumJoysticks(); device++)
                if (SDL_JoystickGetDeviceInstanceID(device) == id)
                    SDL_JoystickDetachVirtual(device);
            SDL_JoystickClose(pads[i]);
            pads[i] = IntPtr.Zero;
            for (int c = 0; c < held.GetLength(1); c++)
                held[i, c] = false;
        }

        /// <summary>
        /// Presses or releases a button, trigger or stick direction of a plugged-in pad.
        /// </summary>
        public static void set(PlayerIndex pad, PadControl control, bool down)
        {
            int i = (int)pad;
            IntPtr joystick = pads[i];
            if (joystick == IntPtr.Zero)
                return;
            held[i, (int)control] = down;
            if (control <= PadControl.DPadRight)
                SDL_JoystickSetVirtualButton(joystick, (int)control, (byte)(down ? 1 : 0));
            else if (control <= PadControl.RightTrigger)
                SDL_JoystickSetVirtualAxis(joystick, control == PadControl.LeftTrigger ? 4 : 5, down ? short.MaxValue : TriggerReleased);
            else
            {
                // SDL's stick Y grows downward.
                SDL_JoystickSetVirtualAxis(joystick, 0, stickAxis(i, PadControl.StickLeft, PadControl.StickRight));
                SDL_JoystickSetVirtualAxis(joystick, 1, stickAxis(i, PadControl.StickUp, PadControl.StickDown));
            }
        }

        static short stickAxis(int pad, PadControl negative, PadControl positive)
        {
            return (short)((held[pad, (int)positive] ? short.MaxValue : 0) - (held[pad, (int)negative] ? short.MaxValue : 0));
        }

        /// <summary>
        /// Passes the keys pressed or released since the last update on to the pads.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            KeyboardState now = Keyboard.GetState();
            PlayerIndex pad = now.IsKeyDown(Keys.LeftShift) || now.IsKeyDown(Keys.RightShift) ? PlayerIndex.Two : PlayerIndex.One;
            for (int k = 0; k < keys.Length; k++)
            {
                if (now.IsKeyDown(keys[k]) && !lastKeys.IsKeyDown(keys[k]))
                    set(pressedFor[k] = pad, controls[k], true);
                else if (!now.IsKeyDown(keys[k]) && lastKeys.IsKeyDown(keys[k]))
                    set(pressedFor[k], controls[k], false);
            }
            if (now.IsKeyDown(Keys.F12) && !lastKeys.IsKeyDown(Keys.F12))
                plug(pad, pads[(int)pad] == IntPtr.Zero);
            lastKeys = now;
            base.Update(gameTime);
        }
    }
}
