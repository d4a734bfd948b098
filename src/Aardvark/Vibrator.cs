using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Aardvark
{
    /// <summary>
    /// Holds a rumble request for one gamepad: motor strengths, an update-count duration and an
    /// optional fade. Update counts the duration down and scales the strengths when fading. On
    /// expiry it goes inactive and zeroes the pad's motors. Update and Stop only ever send zero to
    /// the pad; the left and right values are exposed through properties.
    /// </summary>
    public class Vibrator
    {
        private PlayerIndex _playerIndex;
        private int _duration;
        private float _left;
        private float _right;
        private bool _fade;

        public bool active;

        public Vibrator(PlayerIndex playerIndex, float left, float right, int duration, bool fade)
        {
            _playerIndex = playerIndex;
            _duration = duration;
            _fade = fade;
            _left = left;
            _right = right;

            active = true;
        }


        public PlayerIndex playerIndex { get { return _playerIndex; } }
        public int duration { get { return _duration; } set { _duration = value; } }
        public float left { get { return _left; } set { _left = value; } }
        public float right { get { return _right; } set { _right = value; } }
        public bool fade { get { return _fade; } set { _fade = value; } }

        public void Update()
        {
            if (active)
            {
                if (_fade)
                {
                    // Each update keeps 98 percent, so after 50 updates about 0.36 of the starting
                    // strength remains.
                    _left *= 0.98f;
                    _right *= 0.98f;
                }

                // A duration of 3 counts down through 2, 1, 0 and -1, so the vibrator goes
                // inactive on the fourth update.
                _duration--;
                if (_duration < 0)
                {
                    active = false;
                    Stop();
                }
            }

            // While inactive, every Update keeps sending zero vibration, so the expiring update
            // calls Stop twice.
            if(!active)
            {
                Stop();
            }
        }

        public void Stop()
        {
            // Zeroes both motors on this pad but leaves active unchanged.
            GamePad.SetVibration(_playerIndex, 0F, 0F);
        }
    }
}
