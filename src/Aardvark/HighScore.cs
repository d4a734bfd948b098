/*
 * Records a score with its player name and game id, ordered so that higher scores sort first.
 */
using System;

namespace Aardvark
{
    public class HighScore : IComparable<HighScore>
    {
        public int score;
        public string name = "";
        public int gameId;
     
        public HighScore(int score, string name, int gameId)
        {
            this.score = score;
            this.name = name;
            this.gameId = gameId;
        }
    

        /// <summary>
        /// Reverses the usual order by comparing the other score to this one, so sorting puts 80
        /// ahead of 50.
        /// </summary>
        public int CompareTo(HighScore other)
        {
            return other.score.CompareTo(score);
        }
    }
}
