/*
 * Keeps one Vibrator per controller and drives the gamepad motors from them. Add starts a rumble
 * or merges one into a running rumble, and pushes the strengths right away. Update advances the
 * active rumbles and reapplies their strengths, and Stop zeros every known pad.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Aardvark
{
    public static class VibratorManager
    {
        static Dictionary<PlayerIndex, Vibrator> vibrators = new Dictionary<PlayerIndex, Vibrator>();

        public static void Add(PlayerIndex playerIndex, float left, float right, int duration, bool fade)
        {
            // An active entry is merged. Strengths are replaced, fade can be switched on but not
            // off, and duration only grows, e.g. 30 stays 30 when 10 is added.
            if (vibrators.ContainsKey(playerIndex))
            {
                if (vibrators[playerIndex].active)
                {
                    vibrators[playerIndex].left = left;
                    vibrators[playerIndex].right = right;
                    if(fade)
                        vibrators[playerIndex].fade = fade;
                    if (vibrators[playerIndex].duration < duration)
                        vibrators[playerIndex].duration = duration;

                }
                else
                {
                    // A finished entry is replaced outright.
                    vibrators[playerIndex] = new Vibrator(playerIndex, left, right, duration,fade);
                }
            }
            else
            {
                vibrators.Add(playerIndex, new Vibrator(playerIndex, left, right, duration, fade));
            }
            GamePad.SetVibration(playerIndex, vibrators[playerIndex].left, vibrators[playerIndex].right);
        }

        public static void Update()
        {
            foreach (Vibrator v in vibrators.Values)
            {
                if (v.active)
                {
                    v.Update();
                    GamePad.SetVibration(v.playerIndex, v.left, v.right);
                }

                // Checked again after Update, so a vibrator that ends during this Update is
                // stopped at once; inactive ones also get Stop on every call.
                if (!v.active)
                {
                    v.Stop();
                }
            }
        }


        /// <summary>
        /// Only the motors are zeroed; the entries keep their state, so active ones resume on the
        /// next Update.
        /// </summary>
        public static void Stop()
        {
            foreach (Vibrator v in vibrators.Values)
            {
                GamePad.SetVibration(v.playerIndex, 0, 0);
            }
        }
    }
}
