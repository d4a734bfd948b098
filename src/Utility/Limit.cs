using System;
using Microsoft.Xna.Framework; 

namespace Utility
{
    public static class Limit
    {
        /// <summary>
        /// Range is inclusive
        /// </summary>
        public static int Int(int number, int min, int max)
        {
            if (number < min) return min;
            if (number > max) return max;
            return number;
        }

        /// <summary>
        /// Range is inclusive
        /// </summary>
        public static float Float(float number, float min, float max)
        {
            if (number < min) return min;
            if (number > max) return max;
            return number;
        }

        /// <summary>
        /// Range is obviously inclusive. 0-255
        /// </summary>
        public static byte Byte(int number)
        {
            return Convert.ToByte(Int(number, 0, 255));
        }
    }
}
