namespace PongReturns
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
            // Disposing the game after Run returns releases its graphics and content resources.
            using (Game1 game = new Game1())
            {
                game.Run();
            }
        }
    }
}
