namespace Aardvark
{
    /// <summary>
    /// Sizes and amounts shared by the board, the balls and the score.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// A column of the board: a 60 px brick and its gap.
        /// </summary>
        public const int BLOCK_WIDTH = 64;

        /// <summary>
        /// A row of the board: a 25 px brick and its gap.
        /// </summary>
        public const int BLOCK_HEIGHT = 27;

        public const int BALL_RADIUS = 10;

        /// <summary>
        /// Each time the score passes another multiple of this, an extra life drops.
        /// </summary>
        public const int BONUS_ITEM_INCREMENT = 10000;

        /// <summary>
        /// The score board's line at the top of the safe area, above the board's first row.
        /// </summary>
        public const int SCORE_BOARD_OFFSET = 50;
    }
}
