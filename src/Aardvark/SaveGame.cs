/*
 * Captures the current level number, score, winning streak and game id from GameObjects at
 * construction, as a serializable snapshot of progress.
 */
using System;

namespace Aardvark
{
    [Serializable]
    public class SaveGame
    {
        public int levelNumber;
        public int score;
        public int winningStreak;
        public int gameId;

        public SaveGame()
        {
            levelNumber = GameObjects.currentLevel;
            score = GameObjects.score;
            winningStreak = GameObjects.winningStreak;
            gameId = GameObjects.gameId;
        }
    }
}
