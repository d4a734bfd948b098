/*
 * Counts down a byte timeout for a grid position (x, y) and raises done when it runs out; init
 * resets an existing instance so it can be reused.
 */
using Microsoft.Xna.Framework;
using Utility;

namespace Aardvark
{
    public class ExplosionDelay
    {
        byte timeout;
        public int x;
        public int y;
        public bool done;

        public ExplosionDelay(int x, int y, byte timeout)
        {
            init(x, y, timeout);
        }

        public void init(int x, int y, byte timeout)
        {
            done = false;
            this.timeout = timeout;
            this.x = x;
            this.y = y;
        }

        public void Update()
        {
            if (!done)
            {
                // done is set on the update that sees 0, so a timeout of 2 finishes on the third
                // update. The decrement then wraps the byte to 255, which has no effect because
                // done blocks any further counting.
                if (timeout == 0)
                {
                    done = true;
                }
                timeout--;
            }
        }
    }
}
