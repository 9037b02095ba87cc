// The sign-in and marketplace stand-in: Microsoft.Xna.Framework.GamerServices is not in MonoGame
// and these machines have no such services. Nobody is signed in, there is no Guide overlay and
// no marketplace, and the game is always unpaid (a trial).
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// The component that would pump the gamer services; there are none to pump.
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }

    public static class Guide
    {
        /// <summary> There is no Guide overlay. </summary>
        public static bool IsVisible
        {
            get { return false; }
        }

        /// <summary> The game is never bought here. </summary>
        public static bool IsTrialMode
        {
            get { return true; }
        }

        /// <summary> There is no marketplace to show. </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
        }
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent { get; }
    }

    public class Gamer
    {
        /// <summary> Nobody is signed in. </summary>
        public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();
    }

    public class SignedInGamer : Gamer
    {
        public GamerPrivileges Privileges { get; } = new GamerPrivileges();
    }

    public class SignedInGamerCollection
    {
        /// <summary> The gamer signed in on that pad: nobody. </summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get { return null; }
        }
    }
}
