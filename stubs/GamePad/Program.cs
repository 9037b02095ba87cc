// The start on a machine with no pad: runs PongReturns ("pong", the default) or the particle
// sample ("particles") as their own Programs do, with the pad stand-in added.
using Microsoft.Xna.Framework;

namespace VirtualGamePad
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            using (Game game = args.Length > 0 && args[0] == "particles"
                ? new Particles2DPipelineSample.ParticleSampleGame() : new PongReturns.Game1())
            {
                game.Components.Add(new VirtualPads(game));
                game.Run();
            }
        }
    }
}
