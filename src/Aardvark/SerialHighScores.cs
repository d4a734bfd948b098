using System;
using System.Collections.Generic;

namespace Aardvark
{
    /// <summary>
    /// This is the System.Serializable class so that your high scores can be saved safely
    /// and successfully.
    /// </summary>
    [Serializable]
    public class SerialHighScores
    {
        public bool valid = false;
        public GameMode mode = GameMode.playTest;
        public Difficulty difficulty = Difficulty.Normal;
        /// <summary>
        /// Parallel lists: index i in scores, names and gameIds describes the same entry.
        /// </summary>
        public List<int> scores = new List<int>();
        public List<string> names = new List<string>();
        public List<int> gameIds = new List<int>();

        public SerialHighScores()
        {
            
        }

        public SerialHighScores(HighScores highScores, Difficulty difficulty)
        {
            mode = highScores.mode;
            this.difficulty = difficulty;

            // Other modes leave the lists empty with valid false; difficulty comes from the
            // parameter, not from highScores.
            if (mode == GameMode.arcade || mode == GameMode.coOp)
            {
                valid = true; //just to be safe
                foreach (HighScore hs in highScores.list)
                {
                    scores.Add(hs.score);
                    names.Add(hs.name);
                    gameIds.Add(hs.gameId);
                }
            }
        }

    }
}
