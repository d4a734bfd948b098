/*
 * Per-cell timers for regenerating blocks, held on a grid of Levels.gridWidth by gridHeight. A
 * value of 0 is idle; hit starts a timer at 1, and update adds one to every nonzero cell per call.
 * When a timer passes 1000 it plays a sound and drops to -50, then counts up to 0 and idles again.
 * For example, 1000 updates after a hit the value is 1001, which becomes -50, and 50 more updates
 * return it to 0.
 */
namespace Aardvark
{
    public static class Regen
    {
        public static int[,] regenBricks = new int[Levels.gridWidth, Levels.gridHeight];

        public static void init()
        {
            regenBricks = new int[Levels.gridWidth, Levels.gridHeight];
        }

        /// <summary>
        /// Sends every running, positive timer to -50 and plays a single sound, panned by the
        /// column of the first one found.
        /// </summary>
        public static void reset()
        {
            bool soundPlayed = false;
            for (int j = 0; j <= regenBricks.GetUpperBound(0); j++)
            {
                for (int i = 0; i <= regenBricks.GetUpperBound(1); i++)
                {
                    if (regenBricks[j, i] > 0)
                    {
                        regenBricks[j, i] = -50;
                        if (!soundPlayed)
                        {
                            Resources.Audio.Play(SoundEffects.switchBlock, -0.15f, GameTasks.GetPanFromX(GameTasks.GetBoardDrawX(j)));
                            soundPlayed = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only an idle cell starts, so hits on a running or recovering cell are ignored.
        /// </summary>
        public static void hit(int x, int y)
        {
            if (regenBricks[x, y] == 0)
            {
                regenBricks[x, y] = 1;
                Resources.Audio.Play(SoundEffects.switchBlock, -0.25f, GameTasks.GetPanFromX(GameTasks.GetBoardDrawX(x)));
            }
        }

        public static void update()
        {
            for (int j = 0; j <= regenBricks.GetUpperBound(0); j++)
            {
                for (int i = 0; i <= regenBricks.GetUpperBound(1); i++)
                {
                    if (regenBricks[j, i] != 0)
                    {
                        regenBricks[j, i]++;
                    }
                    if (regenBricks[j, i] > 1000)
                    {
                        Resources.Audio.Play(SoundEffects.switchBlock, -0.15f, GameTasks.GetPanFromX(GameTasks.GetBoardDrawX(j)));
                        regenBricks[j, i] = -50;
                    }
                }
            }
        }
    }
}
