using System;
using Microsoft.Xna.Framework;

namespace Aardvark
{
    /// <summary>
    /// Snapshots the three volume settings from GameObjects when constructed, in a serializable
    /// form.
    /// </summary>
    [Serializable]
    public class SerialOptions
    {
        public int musicVolume = GameObjects.musicVolume;

        public int soundVolume = GameObjects.soundVolume;

        public int voiceVolume = GameObjects.voiceVolume;
    }
}
