/*
 * Binds physical gamepads (PlayerIndex One to Four) to two logical players, held in static fields.
 * getNewController claims a pad on which Start is held, and getNewSecondController claims one on
 * which A is held, skipping the other player's pad. handleControllerSwitching checks each player's
 * pad and, after a disconnect, tries to claim a replacement. controller1Set stops a claim for
 * player 1 from replacing an assigned first controller; any such claim goes to controller2
 * instead.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace PongReturns
{
    class Controllers
    {
        /// <summary>
        /// Set from the return value of the claim methods; it gates second-controller input in the
        /// menu.
        /// </summary>
        public static Boolean controllersSet = false;
        public static Boolean controller1Set = false;
        public static Boolean controller2Set = false;

        public static Controller controller1;
        public static Controller controller2;

        /// <summary>
        /// All four pads are scanned and every match is claimed, so later indices overwrite
        /// controller2. Example: player 1 with controller1Set false, and A held on Two and Three:
        /// Two becomes controller1 and sets the flag, then Three becomes controller2.
        /// </summary>
        public static bool getNewSecondController(int player, PlayerIndex otherPlayerIndex)
        {
            bool success = false;
            PlayerIndex[] playerIndices = new PlayerIndex[]
       { PlayerIndex.One, PlayerIndex.Two, PlayerIndex.Three, PlayerIndex.Four };
            for (int x = 0; x < playerIndices.Length; x++)
            {
                if (otherPlayerIndex != playerIndices[x]
                    && GamePad.GetState(playerIndices[x]).Buttons.A == ButtonState.Pressed)
                {
                    success = true;
                    Controller another = new Controller(playerIndices[x]);
                    if (player == 1 && !controller1Set)
                    {
                        controller1 = another;
                        controller1Set = true;
                    }
                    else
                    {
                        controller2 = another;
                        controller2Set = true;
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Reads controller1.playerIndex, so controller1 must already be assigned. Once this
        /// returns true, it stops polling.
        /// </summary>
        public static Boolean setController2IfNotSet()
        {
            if(!controllersSet){
                controllersSet = getNewSecondController(2, controller1.playerIndex);
            }
            return controllersSet;
        }

        public static void handleControllerSwitching()
        {
            // Player 1's pad is checked first; the claim below also decides controllersSet.
            GamePadState controllerState = controller1.GamePadState();
            if (!controllerState.IsConnected)
            {
                controller1Set = false;
                // With one player the first pad's own state is reused, and claiming pad 1 does not
                // set controller 2, which would start a two-player game.
                controllerState = Game1.players == 2 ? controller2.GamePadState() : controllerState;
                // If the other pad is connected, an A press on any different pad replaces player
                // 1. Otherwise a Start press is needed, and the result counts only in a two-player
                // game.
                controllersSet = controllerState.IsConnected ? getNewSecondController(1, controller2.playerIndex) : (getNewController(1) && Game1.players == 2);
            }
            // Player 2's pad is only looked at in a two-player game; otherwise the state read
            // above is kept.
            controllerState = Game1.players == 2 ? controller2.GamePadState() : controllerState;
            if (Game1.players == 2 && !controllerState.IsConnected)
            {
                controller2Set = false;
                controllerState = controller1.GamePadState();
                // If player 1's pad is still live, an A press on any other pad becomes player 2;
                // otherwise Start on any pad is needed.
                controllersSet = controllerState.IsConnected ? getNewSecondController(2, controller1.playerIndex) :
                    getNewController(2);

            }
        }

        /// <summary>
        /// Same assignment rules as getNewSecondController, but uses Start and excludes no pad.
        /// </summary>
        public static bool getNewController(int player)
        {
            bool success = false;
            PlayerIndex[] playerIndices = new PlayerIndex[]
       { PlayerIndex.One, PlayerIndex.Two, PlayerIndex.Three, PlayerIndex.Four };
            for (int x = 0; x < playerIndices.Length; x++)
            {
                if (GamePad.GetState(playerIndices[x]).Buttons.Start == ButtonState.Pressed)
                {
                    success = true;
                    Controller another = new Controller(playerIndices[x]);
                    if (player == 1 && !controller1Set)
                    {
                        controller1 = another;
                        controller1Set = true;
                    }
                    else
                    {
                        controller2 = another;
                        controller2Set = true;
                    }
                }
            }
            return success;
        }
    }
}
