using Microsoft.Xna.Framework;

namespace Utility
{
    /// <summary>
    /// The screen and its title-safe area, the middle 80% that every television shows.
    /// </summary>
    public static class SafeArea
    {
        public static readonly Rectangle fullScreen = new Rectangle(0, 0, 1280, 720);

        /// <summary>
        /// 1024 wide, so the board's 16 columns of 64 fill it exactly.
        /// </summary>
        public static readonly Rectangle safeArea = new Rectangle(128, 72, 1024, 576);

        public static int centerX { get { return fullScreen.Center.X; } }

        public static int centerY { get { return fullScreen.Center.Y; } }
    }
}
