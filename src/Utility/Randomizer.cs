using System;

namespace Utility
{
    /// <summary>
    /// Static class to handle all game randomness.
    /// </summary>
    public static class Randomizer
    {
        /// <summary>
        /// A single shared instance: Random objects created in quick succession can share a
        /// time-based seed and repeat the same sequence.
        /// </summary>
        static Random random = new Random();
        
        /// <summary>
        /// Generates a random integer between 0 and max inclusive.
        /// </summary>
        /// <param name="max">The maximum value (inclusive).</param>
        /// <returns>An integer between 0 and 'max'.</returns>
        public static int Int(int max)
        {
            return Int(0, max);
        }

        /// <summary>
        /// Generates a random integer between min and max, inclusive.
        /// </summary>
        /// <param name="min">The minimum value (inclusive).</param>
        /// <param name="max">The maximum value (inclusive).</param>
        /// <returns>An integer between 'min' and 'max'.</returns>
        public static int Int(int min, int max)
        {
            // Random.Next excludes its upper bound, so max + 1 would overflow at int.MaxValue;
            // clamping keeps the bound valid, leaving int.MaxValue itself unreachable.
            if (max == int.MaxValue)
            {
               max = int.MaxValue - 1;
            }
            // The + 1 makes max inclusive, e.g. Int(1, 6) yields 1 to 6.
            return random.Next(min, max + 1);
        }

        /// <summary>
        /// Generates a random Byte.
        /// </summary>
        /// <returns>A Byte.</returns>
        public static byte Byte()
        {
            // The bound 256 is exclusive, so every value 0 to 255 can occur.
            return (byte)random.Next(0,256);
        }

        /// <summary>
        /// Generates a random float between 'min' and 'max'.
        /// </summary>
        /// <param name="min">The minimum value (inclusive).</param>
        /// <param name="max">The maximum value (exclusive).</param>
        /// <returns>A float between 'min' and 'max'.</returns>
        public static float Float(float min, float max)
        {
            // Scales NextDouble's [0, 1) onto [min, max), e.g. min 2 and max 4 give values from 2
            // up to just under 4.
            return min + (float)random.NextDouble() * (max - min);
        }
    }
}
