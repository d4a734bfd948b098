/*
 * Holds the global sound-effect volume as a mutable static field that starts at 0.8.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Aardvark
{
    public static class Settings
    {
        public static float sfxVolume = 0.8f;
    }
}
