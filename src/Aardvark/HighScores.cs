using System;
using System.Collections.Generic;
using System.Linq;
using Resources;
using Utility;

namespace Aardvark
{
    /// <summary>
    /// This class contains the list of high scores.
    /// </summary>
    public class HighScores
    {
        /// <summary>
        /// Some features will want to know if we are using real high scores
        /// or just leftover defaults
        /// </summary>
        public bool valid = false;

        /// <summary>
        /// just some dorky placeholders
        /// </summary>
        public Difficulty difficulty;
        public GameMode mode = GameMode.playTest;

        // this is the list of high scores
        private List<HighScore> _list = new List<HighScore>();

        public HighScores()
        {

        }

        /// <summary>
        /// Only arcade and coOp mark the table valid and store mode and difficulty; any other mode
        /// keeps playTest with valid false.
        /// </summary>
        public HighScores(GameMode mode, Difficulty difficulty)
        {
            if (mode == GameMode.arcade || mode == GameMode.coOp)
            {
                valid = true;
                this.mode = mode;
                this.difficulty = difficulty;
            }
        }

        /// <summary>
        /// get the Highscore List
        /// </summary>
        /// <returns>returns a COPY of the list</returns>
        public List<HighScore> list
        {
            // This copy stops callers reordering or resizing the table, but the HighScore entries
            // are shared, so editing one changes the table.
            get { return new List<HighScore>(_list); }
        }

        /// <summary>
        /// Tests the score to see if it should be added to highscores or not
        /// </summary>
        /// <param name="points">score value to test</param>
        /// <returns>TRUE if the player has a high score</returns>
        public bool CheckForHighScore(int points)
        {
            // Relies on the list staying sorted so Last() is the entry to beat; a tie doesn't
            // qualify, and a table under ten accepts any score.
            if (_list.Count == 10)
            {
                if (points > _list.Last().score)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else // there aren't enough scores to qualify the player's points
            {
                return true;
            }
        }

        /// <summary>
        /// attempts to add a score to the high score list.  No nameChanges will be accepted unless gameIds match
        /// If the provided score doesnt exceed a current score with the same name,
        /// method will return false.
        /// If the score is accepted, it will take the place of a current score with the same name
        /// so score positions on the list may change record to record
        /// </summary>
        /// <param name="score">highscore to attempt to add</param>
        /// <returns>True if the score should be considered for shame protection (ie a high score)</returns>
        public bool AddScore(HighScore score)
        {
            return AddScore(score, false);
        }

        public bool AddScore(HighScore score, bool save)
        {
            bool saveHighscoreSettings = true;
            bool isHighscore = false;

            //the only way to protect gameIds is to make sure it didnt come from the main menu (give a brand new level)
            //if so, do not allow gameID to change.  You can only use your existing ID either way.
            if (GameObjects.gameId != 0)
            {
                // A matching gameId and name updates that entry in place instead of adding a
                // second one; a score not above it is rejected.
                foreach (HighScore s in _list)
                {
                    if (s.gameId == GameObjects.gameId)
                    {
                        if (s.name == score.name)
                        {
                            if (score.score > s.score)
                            {
                                s.score = score.score;
                                // Here the flag only marks that an existing entry was updated.
                                saveHighscoreSettings = false;
                                break;
                            }
                            else
                            {
                                //return false because they already have a high score
                                return false;
                            }
                        }
                    }
                }

                if (saveHighscoreSettings == false)
                {
                    _list.Sort();
                    if (save) GameTasks.SaveScores();
                    return true;
                }
            }
            //otherwise give the level to the player and they can record scores with it
            //we want to make sure the gameId lock/key has been generated
            else
            {
                // Zero means no id yet, so one is generated before the score is added.
                GameObjects.gameId = Randomizer.Int(int.MinValue, int.MaxValue);
            }


            if (_list.Count == 10)
            {
                if (CheckForHighScore(score.score))
                {
                    _list.Add(score);
                    _list.Sort();
                    // Sorting the eleven entries and removing the last drops whichever one the
                    // sort ranks lowest.
                    _list.Remove(_list.Last());
                    isHighscore = true;
                }
            }
            else // there aren't enough scores to qualify the player's points
            {
                _list.Add(score);
                if (_list.Count > 0) _list.Sort();
                isHighscore = true;
            }

            if (save) GameTasks.SaveScores();

            return isHighscore;
        }





        public void defaultScores()
        {
            // Fills only the free slots, lowest values first: with seven entries it adds 1000,
            // 2000 and 3000. With a zero GameObjects.gameId, the first add also generates one.
            for (int i = 1; i <= 10; i++)
            {
                if (_list.Count < 10) AddScore(new HighScore(i * 1000, "Planet Idiot", 0));
            }
        }

        public void populateFromSerialHighScores(SerialHighScores serialHighScores)
        {
            valid = true;
            HighScore highScore;
            string name;
            int gameId;
            // Marked valid even when serialHighScores is empty; a missing name becomes "error" and a
            // missing id 0. Entries go through AddScore, so the ten-entry cap and name matching apply.
            for (int i = 0; i < serialHighScores.scores.Count; ++i)
            {
                if (serialHighScores.names.Count > i)
                    name = serialHighScores.names[i];
                else
                    name = "error";
                if (serialHighScores.gameIds.Count > i)
                    gameId = serialHighScores.gameIds[i];
                else
                    gameId = 0;
                highScore = new HighScore(serialHighScores.scores[i], name, gameId);
                this.AddScore(highScore, false);
            }
        }
    }
}
