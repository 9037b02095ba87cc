namespace Particles2DPipelineSample
{
    /// <summary>
    /// The main class.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        private static void Main(string[] args)
        {
            using (ParticleSampleGame game = new ParticleSampleGame())
            {
                game.Run();
            }
        }
    }
}
