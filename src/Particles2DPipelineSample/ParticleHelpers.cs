using System;
using Microsoft.Xna.Framework;

namespace Particles2DPipelineSample
{
    /// <summary>
    /// Helper methods used by the particle processing and rendering code.
    /// </summary>
    public static class ParticleHelpers
    {
        #region Random number generator


        /// <summary>
        /// Random number generator.
        /// </summary>
        public static readonly Random Random =
            new Random();


        /// <summary>
        /// Returns a random float value somewhere in the range min to max.
        /// </summary>
        public static float RandomBetween(float min, float max)
        {
            // NextDouble is in [0, 1), so the result lies in [min, max); with max below min it
            // falls in (max, min] instead.
            return min + (float) Random.NextDouble() * (max - min);
        }


        #endregion
    }
}
