/*
 * Runs the game's flow as static helpers that share state through GameObjects: NewGame and
 * NewRound reset that state, and KillPlayer and NextLevel move play between rounds. LevelEnd is
 * called over and over once a level is finished; it steps through a bonus tally kept in this
 * class's private fields and then calls NextLevel. Saves, options, high scores and boards are
 * written as XML in the storage device's "Aardvark" container. The save, options and score writers
 * go through a .tmp file that replaces the .xml only once it is written, and each loader falls
 * back to the .tmp when the .xml is absent. The drawing helpers layer shadows and outlines by
 * sprite layer depth, and a full-size DrawBricks also recomputes GameObjects.levelBeat, while
 * BrickCollide applies the hit rules to board cells.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using System.IO;
using System.Xml.Serialization;

namespace Aardvark
{
    public static class GameTasks
    {
        /// <summary>
        /// Frame counter for LevelEnd's tally. Each call adds one while it is above -1, and a tally
        /// step runs once it passes 30, after which it restarts from 0. A step sets it to 20 to run
        /// the next step eleven calls later, to 10 for twenty-one calls, or to 30 so the next step
        /// runs on the very next call. -1 means the tally is finished and LevelEnd only waits for a
        /// continue press.
        /// </summary>
        private static int levelEndCounter = 0;
        /// <summary>
        /// Normal and bomb balls counted so far by LevelEnd's tally. Each tally step adds one, and
        /// both go back to 0 after the continue press.
        /// </summary>
        private static int ballsRemaining = 0;
        private static int powerBallsRemaining = 0;
        /// <summary>
        /// Rows of the level-end bonus panel. Its Count is also the index of LevelEnd's next step:
        /// a step fills the last row and appends a new empty one, so the list has to be empty when
        /// a tally begins. NewGame, NewRound, KillPlayer's game-over path and the continue press
        /// all clear it.
        /// </summary>
        private static List<BonusPoints> bonusPoints = new List<BonusPoints>();
        /// <summary>
        /// Phase of the dynamite flash. It is a sine argument that grows by 0.2 on each full-size
        /// DrawBricks call, and this class does not reset it.
        /// </summary>
        private static float flashCount = 0;

        #region New Game and Round Setup

        /// <summary>
        /// Create a new game.
        /// </summary>
        public static void NewGame()
        {
            // A fresh game, not one resumed from a save.
            NewGame(false);
        }

        /// <summary>
        /// Creates a new game and issues whether or not that is a saved game.
        /// </summary>
        /// <param name="saveGame">Is it a saved game?</param>
        public static void NewGame(bool saveGame)
        {
            // Resets shared state for a new start. With saveGame false, the level, score and
            // streak go to zero and a new random gameId is drawn. With true, currentLevel, score
            // and gameId keep the values set beforehand (LoadGame sets them), and the board for
            // that level is loaded here. A fresh game gets no board from this method. Lives are 2
            // in both cases, or 99 in play-test mode.
            Regen.init();
            GameObjects.levelEndInProgress = false;
            bonusPoints.Clear();
            GameObjects.quitPrompt = false;
            GameObjects.quitGame = false;
            GameObjects.lives = 2;

            if (!saveGame)
            {
                GameObjects.currentLevel = 0;
                GameObjects.score = 0;
                GameObjects.winningStreak = 0;
                GameObjects.gameId = Utility.Randomizer.Int(Int32.MinValue,Int32.MaxValue);
            }
            else
            {
                // Uses whatever currentLevel holds, so a caller resuming a save runs LoadGame
                // first; LoadGame has already rounded the level down to a multiple of 5.
                GameObjects.board = Levels.GetBoard(GameObjects.currentLevel);
            }

            GameObjects.gameOverMan = false;
            GameObjects.freezeForScreenShot = false;
            GameObjects.needToAddScoreToHighScoresMaybe = false;

            // Play-test runs get enough lives not to end, and KillPlayer does not take lives in
            // this mode either.
            if (GameObjects.gameMode == GameMode.playTest)
            {
                GameObjects.lives = 99;
            }

            // Runs after the state reset so names and pictures match the controllers signed in
            // right now.
            AssignProfilesToPlayers();

            // Raises the next bonus-item threshold to the first multiple of BONUS_ITEM_INCREMENT
            // at or above the score, but only when the score has already passed it, as after
            // loading a save. For example, a score of 12,340 with an increment of 5,000 gives
            // ceil(2.468) × 5,000 = 15,000. A fresh game with score 0 leaves nextScore as it was.
            if (GameObjects.score > GameObjects.nextScore)
            {
                GameObjects.nextScore = (int)Math.Ceiling((double)GameObjects.score / (double)Constants.BONUS_ITEM_INCREMENT) * Constants.BONUS_ITEM_INCREMENT;
            }
        }

        /// <summary>
        /// Creates balls, recycles all sprites to be used before creating bricks for the current level.
        /// Sets all of the state states to a neutral position to start a new round.
        /// And assigns profiles to players.
        /// </summary>
        public static void NewRound()
        {
            // Starts a round on the current board. It clears the bonus panel and hands the live
            // explosions, delayed explosions, shots and power-ups back to the Recycler pools
            // before emptying each list. It then rebuilds the balls, resets each player and plays
            // the start voice. KillPlayer calls this after a lost life, and NextLevel calls it
            // after loading the next board.
            bonusPoints.Clear();
            // Each AddRange must come before the matching Clear; in the other order the pool would
            // receive nothing.
            Recycler.explosions.AddRange(GameObjects.explosions);
            GameObjects.explosions.Clear();
            // Emptied before InitializeEncasedBalls, so the list ends up holding only the balls
            // set in ball-case cells of the current board.
            GameObjects.balls.Clear();
            InitializeEncasedBalls();
            Recycler.explosionDelays.AddRange(GameObjects.explosionDelays);
            GameObjects.explosionDelays.Clear();
            Recycler.pewPewPews.AddRange(GameObjects.pewPewPews);
            GameObjects.pewPewPews.Clear();
            Recycler.powerUps.AddRange(GameObjects.powerUps);
            GameObjects.powerUps.Clear();
            GameObjects.levelBeat = false;
            // No switch-block animation carries into the new round; BrickCollide starts a new one
            // only when this is 0.
            GameObjects.switchCountDown = 0;

            foreach(Players.Player player in GameObjects.players)
            {
                player.ResetForNewLife();
            }

            bonusPoints.Clear();
            GameObjects.waitToReleaseButton = true;

            AssignProfilesToPlayers();
            GameObjects.bossShots.Clear();
            // Plays at every round start, so it also plays after each lost life.
            Resources.Audio.Play(SoundEffects.v_Begin);
        }

#endregion

        #region Board Operations

        /// <summary>
        /// Makes sure that a loaded board is set up properly.
        /// </summary>
        public static void InitializeBoard()
        {
            // Wipes GameObjects.board itself, not a copy.
            InitializeBoard(GameObjects.board);
        }

        /// <summary>
        /// Makes sure that a loaded board is set up properly.
        /// </summary>
        public static void InitializeBoard(Board board)
        {
            // Also turns off GameObjects.switchBlocks, so this call changes game state beyond the
            // board passed in.
            GameObjects.switchBlocks = false;

            // A fresh array replaces any previous bricks. It is sized by the level grid, not by
            // the old array.
            board.bricks = new int[Levels.gridWidth, Levels.gridHeight];
            board.name = "Unnamed Level";
            for (int x = 0; x <= Levels.gridWidth - 1; x++)
            {
                for (int y = 0; y <= Levels.gridHeight - 1; y++)
                {
	                // -1 marks an empty cell throughout this class: DrawBricks draws only values
	                // above -1, and BrickCollide writes -1 into cleared cells. NextLevel falls
	                // back to this method when a level fails to load, so such a level starts with
	                // no bricks.
	                board.bricks[x,y] = -1;
                }
            }
        }

        /// <summary>
        /// Creates balls inside of the board.
        /// </summary>
        public static void InitializeEncasedBalls()
        {
            // Scans every grid cell of GameObjects.board and, for each cell holding the ball-case
            // block value, adds an encased ball to GameObjects.balls. The board must already be
            // set and be at least gridWidth by gridHeight, since the indexes run over the Levels
            // grid, not over the array bounds.
            for(int x = 0; x <= Levels.gridWidth - 1; x++)
            {
                for(int y = 0; y <= Levels.gridHeight - 1; y++)
                {
                    if(GameObjects.board.bricks[x, y] == GameObjects.BlockValue(GameObjects.ballCaseColor))
                    {
                        // Places the ball's top-left corner so that its centre sits on the cell
                        // centre: cell left plus half a block, minus the radius, and the same for
                        // y. encasedX and encasedY record the cell of the case.
                        Ball encasedBall = Recycler.newBall(new Vector2 ()
                        {
                            X = GetBoardDrawX(x) + Constants.BLOCK_WIDTH / 2 - Constants.BALL_RADIUS,
                            Y = GetBoardDrawY(y) + Constants.BLOCK_HEIGHT / 2 - Constants.BALL_RADIUS
                        }, false, null);
                        encasedBall.encased = true;
                        encasedBall.encasedX = x;
                        encasedBall.encasedY = y;
                        GameObjects.balls.Add(encasedBall);
                    }
                }
            }
        }

        #endregion

        #region Ball Related Properties

        /// <summary>
        /// Depending on the game's difficulty, this property returns a minumum ball speed. 
        /// </summary>
        public static float MinBallSpeed
        {
            // Easy, and any value not listed, uses the default of 1.0; Normal uses 1.5 and Hard
            // 1.65.
            get
            {
                switch (GameObjects.difficulty)
                {
                    case Difficulty.Normal:
                        return 1.5f;
                    case Difficulty.Hard:
                        return 1.65f;
                    default:
                        return 1f;
                }
            }
        }

        /// <summary>
        /// Depending on the game's difficulty, this property returns a maximum ball speed. 
        /// </summary>
        public static float MaxBallSpeed
        {
            // Normal and the default both use 3.0, so only Hard raises the ceiling, to 3.25.
            get
            {
                switch (GameObjects.difficulty)
                {
                    case Difficulty.Normal:
                        return 3f;
                    case Difficulty.Hard:
                        return 3.25f;
                    default:
                        return 3f;
                }
            }
        }

        /// <summary>
        /// Depending on the game's difficulty, this property returns a ball speed increment setting. 
        /// Make sure to factor in MinBallSpeed and MaxBallSpeed when you use it.
        /// </summary>
        public static float BallIncrementSpeed
        {
            // Step per increase: .01 by default, .015 on Normal and .016 on Hard. The property
            // does no clamping of its own.
            get
            {
                switch (GameObjects.difficulty)
                {
                    case Difficulty.Normal:
                        return .015f;
                    case Difficulty.Hard:
                        return .016f;
                    default:
                        return .01f;
                }
            }
        }

        /// <summary>
        /// Rotates a vector to a specific number of degrees.
        /// </summary>
        /// <param name="vector">The vector to be rotated</param>
        /// <param name="degrees">The degrees that the vector should be rotated.</param>
        public static Vector2 RotateVector(Vector2 vector, float degrees)
        {
            // 0.01745329 is π/180, which turns degrees into radians. A rotation about Z turns
            // (1,0) by 90 degrees into about (0,1). That points down on a screen whose y grows
            // downward, so positive degrees look clockwise.
            float radians = degrees * 0.01745329f;
            return Vector2.Transform(vector, Matrix.CreateRotationZ(radians));
        }

        #endregion

        #region Player and Controller Related Methods

        /// <summary>
        /// Updates player display names and profile pictures according to
        /// what controllers are used and what players are logged in.
        /// </summary>
        public static void AssignProfilesToPlayers()
        {
            // Every player is first reset to a guest named Guest, and then each signed-in gamer is
            // matched to the player with the same PlayerIndex. Because of the reset, a player
            // whose gamer has signed out becomes a guest again. gamerPicture is not reset and
            // keeps whatever it last held.
            foreach (Players.Player player in GameObjects.players)
            {
                player.name = "Guest";
                player.guest = true;
            }

            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
            {
                foreach (Players.Player player in GameObjects.players)
                {
                    // Matching is by controller index only, so a gamer whose index has no player
                    // entry is ignored.
                    if (gamer.PlayerIndex == player.PlayerIndex)
                    {
                        player.guest = false;
                        player.name = gamer.Gamertag;
                        try
                        {
                            // A throw from GetProfile is swallowed after the name and guest flag
                            // were already set above, so only the picture is affected.
                            player.gamerPicture = gamer.GetProfile().GamerPicture;
                        }
                        catch
                        {	// Players without a profile picture keep the default one.
                        }
                    }
                }
            }
        }

        #endregion

        #region Load and Save Methods

        /// <summary>
        /// Clears the prompt request flag so the request is handled once, clears the device
        /// manager's Player as every storage call in this class does, and shows the device
        /// selector. Every load and save here checks deviceManager.Device for null and does nothing
        /// without a device.
        /// </summary>
        public static void PromptForStorageDevice()
        {
            GameObjects.promptForStorageDevice = false;
            GameObjects.deviceManager.Player = null;
            GameObjects.deviceManager.PromptForDevice();
        }

        /// <summary>
        /// Saves the game to a storage device.
        /// </summary>
        public static void SaveGame()
        {
            // Writes the save only for a signed-in player and only when a storage device is set;
            // otherwise it returns without writing. The file name is built from the player's
            // gamertag, the game mode and the difficulty, so each combination keeps its own save.
            // LoadGame builds the same name from its arguments.
            Players.Player player = FindNonGuestPlayerToLoad();

            if (!player.guest && GameObjects.deviceManager.Device != null)
            {
                GameObjects.deviceManager.Player = null;

                StorageContainer storageContainer = null;
                FileStream stream = null;
                string filename = "";
                string tempFilename = "";

                try
                {
                    storageContainer = GameObjects.deviceManager.Device.OpenContainer("Aardvark");
                    // For example, a player named P in arcade mode on Hard writes
                    // P_arcade_Hard.xml inside the container.
                    filename = Path.Combine( storageContainer.Path, player.name + "_" + GameObjects.gameMode.ToString() +
                        "_" + GameObjects.difficulty.ToString() + ".xml");
                    tempFilename = filename.Replace(".xml", ".tmp");
                    // The save is written to a .tmp file first. The real file is replaced only
                    // after that, so a failed write never destroys the previous save. The stream
                    // has no buffer of its own, so a failed write throws in Serialize, not again
                    // on Close.
                    stream = new FileStream(tempFilename, FileMode.Create, FileAccess.ReadWrite, FileShare.None, 0);
                    // The content comes from SaveGame's parameterless constructor. LoadGame reads
                    // back score, levelNumber and gameId.
                    XmlSerializer xmlSer = new XmlSerializer(typeof(SaveGame));
                    SaveGame saveGame = new SaveGame();
                    xmlSer.Serialize(stream, saveGame);
                }

                catch (Exception)
                {
                    // A failed write leaves its temp file unused, so it never replaces the save.
                    tempFilename = "";
                }
                finally
                {
                    // The stream is closed before the replace step below, since File.Delete and
                    // File.Move need the temp file released.
                    if (stream != null)
                        stream.Close();
                    if (storageContainer != null)
                        storageContainer.Dispose();
                }

                // Errors here are swallowed. If the delete succeeds and the move then fails, only
                // the .tmp remains, and LoadGame reads the .tmp because the .xml is absent.
                try
                {
                    // The old file is deleted only if a temp file was written whole to replace
                    // it. If the write failed, the previous save stays.
                    if (File.Exists(filename))
                    {
                        if (File.Exists(tempFilename))
                        {
                            File.Delete(filename);
                        }
                    }
                    if (File.Exists(tempFilename))
                    {
                        File.Move(tempFilename, filename);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Loads a game from a storage device.
        /// </summary>
        public static bool LoadGame(GameMode gameMode, Difficulty difficulty)
        {
            // Reads the save for the chosen player, mode and difficulty into GameObjects. It
            // returns true only when a file was found and deserialized. It returns false and
            // leaves state untouched for a guest, with no device, with no file, or on a read
            // error, because score and level are assigned only after Deserialize succeeds. It does
            // not load a board; NewGame(true) does that for the restored level.
            Players.Player player = FindNonGuestPlayerToLoad();
            bool retVal = false;

            if (!player.guest)
            {
                SaveGame saveGame = new SaveGame();

                if (GameObjects.deviceManager.Device != null)
                {
                    GameObjects.deviceManager.Player = null;
                    // Opened before the try, so an exception from OpenContainer reaches the
                    // caller; once the container is open, the finally disposes it.
                    StorageContainer storageContainer = GameObjects.deviceManager.Device.OpenContainer("Aardvark");
                    FileStream stream = null;

                    try
                    {
                        
                        string filename = "";
                        string tempFilename = "";
                        bool nothingToLoad = false;

                        filename = Path.Combine( storageContainer.Path, player.name + "_" + gameMode.ToString() +
                            "_" + difficulty.ToString() + ".xml");
                        tempFilename = filename.Replace(".xml", ".tmp");

                        if (!File.Exists(filename) && !File.Exists(tempFilename))
                        {
                            nothingToLoad = true;
                        }

                        if (!nothingToLoad)
                        {
                            // The .tmp exists alone when a save's final move did not complete, and
                            // it is then read in place of the .xml.
                            if (!File.Exists(filename))
                            {
                                filename = tempFilename;
                            }
                            stream = File.Open(filename, FileMode.Open, FileAccess.Read);
                            XmlSerializer xmlSer = new XmlSerializer(typeof(SaveGame));
                            saveGame = (SaveGame)xmlSer.Deserialize(stream);
                            GameObjects.score = saveGame.score;
                            // The saved level is rounded down to a multiple of 5 just below; for
                            // example, level 13 gives floor(2.6) × 5 = 10. NextLevel saves on each
                            // multiple of 5, which matches this rounding.
                            GameObjects.currentLevel = saveGame.levelNumber;
                            // Resume from the start of the current group of five levels.
                            GameObjects.currentLevel = (int)Math.Floor((double)GameObjects.currentLevel / 5) * 5;

                            // The streak and lives are not taken from the file, so a resumed game
                            // always starts with no streak and 2 lives.
                            GameObjects.winningStreak = 0;
                            GameObjects.lives = 2;
                            GameObjects.gameId = saveGame.gameId;
                            retVal = true;
                        }
                    }

                    catch (Exception)
                    {
                    }
                    finally
                    {
                        if (stream != null)
                            stream.Close();
                        if (storageContainer != null)
                            storageContainer.Dispose();
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Find a player to load the game for if we can.
        /// </summary>
        public static Players.Player FindNonGuestPlayerToLoad()
        {
            // Prefers player one unless it is a guest. Otherwise the loop keeps the last non-guest
            // in list order, since it does not stop at the first one found. With no signed-in
            // player it returns player one, still a guest, and SaveGame and LoadGame check guest
            // before using it. GameObjects.players must hold at least one player.
            Players.Player retVal = GameObjects.players[0];

            if (retVal.guest)
            {
                // Look for a proper player if we don't already have these stats.
                foreach (Players.Player player in GameObjects.players)
                {
                    if (!player.guest)
                    {
                        retVal = player;
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Saves music, sound option levels.
        /// </summary>
        public static void SaveOptions()
        {
            // Same temp-file pattern as SaveGame, but with a single options.xml for the whole
            // device rather than one per player, and with no guest check. The content comes from
            // SerialOptions' parameterless constructor; LoadOptions reads back the music, sound
            // and voice volumes.
            if (GameObjects.deviceManager.Device != null)
            {
                GameObjects.deviceManager.Player = null;

                StorageContainer storageContainer = null;
                FileStream stream = null;
                string filename = "";
                string tempFilename = "";

                try
                {
                    storageContainer = GameObjects.deviceManager.Device.OpenContainer("Aardvark");
                    filename = Path.Combine(storageContainer.Path, "options.xml");
                    tempFilename = filename.Replace(".xml", ".tmp");
                    stream = new FileStream(tempFilename, FileMode.Create, FileAccess.ReadWrite, FileShare.None, 0);
                    XmlSerializer xmlSer = new XmlSerializer(typeof(SerialOptions));
                    xmlSer.Serialize(stream, new SerialOptions());

                }

                catch (Exception)
                {
                    // As in SaveGame, a failed write never replaces the options file.
                    tempFilename = "";
                }
                finally
                {
                    if (stream != null)
                        stream.Close();
                    if (storageContainer != null)
                        storageContainer.Dispose();
                }


                try
                {
                    if (File.Exists(filename))
                    {
                        if (File.Exists(tempFilename))
                        {
                            File.Delete(filename);
                        }
                    }
                    if (File.Exists(tempFilename))
                    {
                        File.Move(tempFilename, filename);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Loads music and sound options from storage
        /// </summary>
        public static void LoadOptions()
        {
            // Copies the three volumes from options.xml, or from options.tmp when only that
            // exists, into GameObjects. With no device, no file or a read error, the current
            // volumes stay as they are.
            SerialOptions options = new SerialOptions();

            if (GameObjects.deviceManager.Device != null)
            {
                FileStream stream = null;
                StorageContainer storageContainer = null;

                try
                {
                    GameObjects.deviceManager.Player = null;
                    storageContainer = GameObjects.deviceManager.Device.OpenContainer("Aardvark");
                    string filename = "";
                    string tempFilename = "";
                    bool nothingToLoad = false;

                    filename = Path.Combine(storageContainer.Path, "options.xml");
                    tempFilename = filename.Replace(".xml", ".tmp");

                    if (!File.Exists(filename) && !File.Exists(tempFilename))
                    {
                        nothingToLoad = true;
                    }

                    if (!nothingToLoad)
                    {
                        if (!File.Exists(filename))
                        {
                            filename = tempFilename;
                        }
                        stream = File.Open(filename, FileMode.Open, FileAccess.Read);
                        XmlSerializer xmlSer = new XmlSerializer(typeof(SerialOptions));
                        options = (SerialOptions)xmlSer.Deserialize(stream);
                        GameObjects.musicVolume = options.musicVolume;
                        GameObjects.soundVolume = options.soundVolume;
                        GameObjects.voiceVolume = options.voiceVolume;
                    }
                }

                catch (Exception)
                {
                }
                finally
                {
                    if (stream != null)
                        stream.Close();
                    if (storageContainer != null)
                        storageContainer.Dispose();
                }
            }
        }

        /// <summary>
        /// Saves high scores to storage.
        /// </summary>
        public static void SaveScores()
        {
            // Writes one file per table in highScoreTables. Normal tables get no suffix and the
            // others get a dash and the difficulty, so a table with mode M is written as
            // highscores-M-Hard.xml on Hard and highscores-M.xml on Normal. LoadScores builds the
            // same names. Each table opens and disposes its own container inside its own try
            // blocks, so a failure on one table does not stop the others.
            if (GameObjects.deviceManager.Device != null)
            {
                GameObjects.deviceManager.Player = null;

                StorageContainer storageContainer = null;
                FileStream stream = null;
                string filename = "";
                string tempFilename = "";
                string difficulty = "";
                XmlSerializer xmlSer;

                foreach (HighScores highScoreTable in GameObjects.highScoreTables.Values)
                {
                    if (highScoreTable.difficulty != Difficulty.Normal)
                    {
                        difficulty = "-" + highScoreTable.difficulty.ToString();
                    }
                    else
                    {
                        difficulty = "";
                    } 

                    try
                    {
                        storageContainer = GameObjects.deviceManager.Device.OpenContainer("Aardvark");
                        filename = Path.Combine( storageContainer.Path, string.Format("highscores-{0}{1}.xml", highScoreTable.mode.ToString(),
                            difficulty ));
                        tempFilename = filename.Replace(".xml", ".tmp");
                        stream = new FileStream(tempFilename, FileMode.Create, FileAccess.ReadWrite, FileShare.None, 0);
                        xmlSer = new XmlSerializer(typeof(SerialHighScores));
                        xmlSer.Serialize(stream, new SerialHighScores(highScoreTable, GameObjects.difficulty));
                    }

                    catch (Exception)
                    {
                        // As in SaveGame, a failed write never replaces the table's file.
                        tempFilename = "";
                    }
                    finally
                    {
                        if (stream != null)
                            stream.Close();
                        if (storageContainer != null)
                            storageContainer.Dispose();
                    }


                    try
                    {
                        if (File.Exists(filename))
                        {
                            if (File.Exists(tempFilename))
                            {
                                File.Delete(filename);
                            }
                        }
                        if (File.Exists(tempFilename))
                        {
                            File.Move(tempFilename, filename);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Loads high scores from storage.
        /// </summary>
        public static void LoadScores()
        {
            // Fills each table in highScoreTables from its file, named as in SaveScores, with the
            // .tmp as a fallback. Here one container and one try cover the whole loop. An
            // exception on one table therefore leaves that table and every later one without its
            // load and without its default fill. A table that ends up with fewer than 10 entries,
            // including one with no file, gets defaultScores.
            SerialHighScores scores = new SerialHighScores();

            if (GameObjects.deviceManager.Device != null)
            {
                GameObjects.deviceManager.Player = null;

                // Opened before the try, so an exception from OpenContainer reaches the caller.
                StorageContainer storageContainer = GameObjects.deviceManager.Device.OpenContainer("Aardvark");
                FileStream stream = null;

                try
                {
                    string filename = "";
                    string tempFilename = "";
                    string difficulty = "";
                    bool nothingToLoad = false;
                    XmlSerializer xmlSer;

                    foreach (HighScores highScoreTable in GameObjects.highScoreTables.Values)
                    {
                        // Reset for each table, because it is only ever set to true; without this
                        // reset, one missing file would skip every later table.
                        nothingToLoad = false;
                        if (highScoreTable.difficulty != Difficulty.Normal)
                        {
                            difficulty = "-" + highScoreTable.difficulty.ToString();
                        }
                        else
                        {
                            difficulty = "";
                        }
                        
                        filename = Path.Combine(storageContainer.Path, string.Format("highscores-{0}{1}.xml", highScoreTable.mode.ToString(),
                            difficulty ));
                        tempFilename = filename.Replace(".xml", ".tmp");

                        if (!File.Exists(filename) && !File.Exists(tempFilename))
                        {
                            nothingToLoad = true;
                        }

                        if (!nothingToLoad)
                        {
                            if (!File.Exists(filename))
                            {
                                filename = tempFilename;
                            }
                            stream = File.Open(filename, FileMode.Open, FileAccess.Read);
                            xmlSer = new XmlSerializer(typeof(SerialHighScores));
                            scores = (SerialHighScores)xmlSer.Deserialize(stream);
                            // Closed and nulled for each table, so each file is released before
                            // the next one opens and the finally only acts on a stream still open.
                            stream.Close();
                            stream = null;
                            highScoreTable.populateFromSerialHighScores(scores);
                        }
                        if (highScoreTable.list.Count < 10)
                        {
                            // Fill in the default high scores.
                            highScoreTable.defaultScores();
                        }
                    }
                }

                catch (Exception)
                {
                }
                finally
                {
                    if (stream != null)
                        stream.Close();
                    if (storageContainer != null)
                        storageContainer.Dispose();
                }
            }
        }

        /// <summary>
        /// Writes a level to storage.
        /// </summary>
        /// <param name="levelNumber">The number of the level.</param>
        public static void SaveBoard(int levelNumber)
        {
            // Open a storage container.
            if (GameObjects.deviceManager.Device != null)
            {
                // Writes GameObjects.board, whatever level it holds, to board-{levelNumber}.xml;
                // levelNumber only names the file. This writer overwrites the file in place with
                // no .tmp step. unsavedLevel turns false only after Serialize returns, so a failed
                // write leaves it true.
                GameObjects.deviceManager.Player = null;
                StorageContainer container =
                    GameObjects.deviceManager.Device.OpenContainer("Aardvark");
                FileStream stream = null;

                try
                {
                    string filename = Path.Combine( container.Path ,string.Format("board-{0}.xml", levelNumber));        
                    stream = new FileStream(filename, FileMode.Create, FileAccess.ReadWrite, FileShare.None, 0);
                    // Create the file.
                    SerialBoard serialBoard = new SerialBoard(GameObjects.board);

                    XmlSerializer xmlSer = new XmlSerializer(typeof(SerialBoard));

                    xmlSer.Serialize(stream, serialBoard);

                    GameObjects.unsavedLevel = false;
                }
                catch (Exception)
                {

                }
                finally
                {
                    if (stream != null)
                        stream.Close();
                    if (container != null)
                        container.Dispose();
                }
            }
        }

        /// <summary>
        /// Reads a level from storage and makes it the active level.
        /// </summary>
        /// <param name="levelNumber">The number of the level.</param>
        public static SerialBoard LoadBoard(int levelNumber)
        {
            // Loads straight into the game board.
            return LoadBoard(levelNumber, true);
        }

        /// <summary>
        /// Reads board-{levelNumber}.xml and returns it as a SerialBoard. It returns null when the
        /// file does not exist, and a default SerialBoard when there is no device. A read error is
        /// swallowed, and the default SerialBoard made on the first line is returned instead. With
        /// loadIntoGameBoard set, the result is copied into GameObjects.board and unsavedLevel is
        /// cleared; without it, the game board is left untouched.
        /// </summary>
        public static SerialBoard LoadBoard(int levelNumber, bool loadIntoGameBoard)
        {
            SerialBoard serialBoard = new SerialBoard();

            if (GameObjects.deviceManager.Device != null)
            {
                GameObjects.deviceManager.Player = null;
                
                StorageContainer container = GameObjects.deviceManager.Device.OpenContainer("Aardvark");
                FileStream stream = null;

                try
                {
                    string filename = Path.Combine (container.Path, string.Format("board-{0}.xml", levelNumber));
                
                    // The finally below still runs after this return.
                    if (!File.Exists(filename))
                    {
                        if (container != null)
                            container.Dispose();
                        return null;
                    }
                    stream = File.Open(filename, FileMode.Open, FileAccess.Read);

                    XmlSerializer xmlSer = new XmlSerializer(typeof(SerialBoard));
                    serialBoard = (SerialBoard)xmlSer.Deserialize(stream);
                        if (loadIntoGameBoard)
                            GameObjects.unsavedLevel = false;
                }
                catch (Exception)
                {

                }
                finally
                {
                    if (stream != null)
                        stream.Close();
                    if (container != null)
                        container.Dispose();
                }
                // Outside the try, so an exception from populateBricksFromSerialBoard reaches the
                // caller.
                if (loadIntoGameBoard)
                {
                    GameObjects.board.populateBricksFromSerialBoard(serialBoard);
                }
            }
            return serialBoard;
        }

        #endregion

        #region Death, Winning, and Losing

        /// <summary>
        /// Returns the correct high score mode for the current difficulty
        /// and game mode.
        /// </summary>
        public static HighScoreMode getHighScoreMode()
        {
            // Maps difficulty and mode to a high-score table. Any mode other than arcade,
            // including play-test, counts as co-op. A difficulty outside the three listed keeps
            // arcadeNormal.
            HighScoreMode retVal = HighScoreMode.arcadeNormal;

            switch (GameObjects.difficulty)
            {
                case Difficulty.Easy:
                    if (GameObjects.gameMode == GameMode.arcade)
                    {
                        retVal = HighScoreMode.arcadeEasy;
                    }
                    else
                    {
                        retVal = HighScoreMode.coOpEasy;
                    }
                    break;
                case Difficulty.Normal:
                    if (GameObjects.gameMode == GameMode.arcade)
                    {
                        retVal = HighScoreMode.arcadeNormal;
                    }
                    else
                    {
                        retVal = HighScoreMode.coOpNormal;
                    }
                    break;
                case Difficulty.Hard:
                    if (GameObjects.gameMode == GameMode.arcade)
                    {
                        retVal = HighScoreMode.arcadeHard;
                    }
                    else
                    {
                        retVal = HighScoreMode.coOpHard;
                    }
                    break;
            }
            return retVal;
        }

        /// <summary>
        /// This hurts bad.
        /// </summary>
        public static void KillPlayer()
        {
            // Handles a lost life. Outside play-test a life is taken, and a new round starts while
            // lives stay at 0 or above. Starting from 2, the first two deaths leave 1 and 0 and
            // play continues; the third makes -1 and ends the game. Game over is handled once,
            // guarded by gameOverMan, and it flags the score for the high-score table. NextLevel
            // also reaches the game-over branch after the last level by setting lives to -1000
            // first.
            AssignProfilesToPlayers();
            if (GameObjects.gameMode != GameMode.playTest)
            {
                GameObjects.lives--;
            }
            if (GameObjects.lives >= 0)
            {
                NewRound();
            }
            else
            {
                if (!GameObjects.gameOverMan)
                {
                    
                    bonusPoints.Clear();

                    GameObjects.gameOverMan = true;
                    GameObjects.needToAddScoreToHighScoresMaybe = true;
                }
            }
        }

        /// <summary>
        /// And this feels great.
        /// </summary>
        public static void LevelEnd(InputState input)
        {
            // Advances the level-end sequence by one call, so it has to keep being called until a
            // player continues. levelEndInProgress is set on every call, which makes
            // DrawScoreBoard show the bonus panel. When the counter passes 30, the step chosen by
            // bonusPoints.Count runs. Step 0 adds the first row, steps 1 and 2 tally normal and
            // bomb balls one ball per step, steps 3 to 6 fill the no-death, perfect, difficulty
            // and streak rows, and step 7 ends the tally with the counter at -1.
            GameObjects.levelEndInProgress = true;

            if (levelEndCounter > -1)
            {
                levelEndCounter++;
            }
            
            // Not reached while the counter is -1, since the counter no longer grows then; the
            // tally only waits for the press below.
            if (levelEndCounter > 30)
            {
                levelEndCounter = 0;

                switch (bonusPoints.Count)
                {
                    // Adds an empty row 0 for the normal-ball tally; each later step fills the
                    // last row and appends the next empty one.
                    case 0:
                        Resources.Audio.Play(SoundEffects.v_LevelComplete);
                        bonusPoints.Add(new BonusPoints(false, 0, "", ""));
                        break;
                    case 1:
                        bool letsTallyNormalBalls = true;
                        // One active normal ball is deactivated per step. With three balls left
                        // this case runs three times, reaching 3x100=300, and then a fourth time
                        // to find none and append row 1. Marking the ball inactive is what takes
                        // it out of the next search.
                        foreach (Ball ball in GameObjects.balls)
                        {
                            if (!ball.inactive && !ball.powerBall)
                            {
                                levelEndCounter = 20;
                                Resources.Audio.Play(SoundEffects.menu);
                                ball.inactive = true;
                                ballsRemaining++;
                                bonusPoints[0].text = "Normal Balls Remaining";
                                bonusPoints[0].value = ballsRemaining * 100;
                                bonusPoints[0].valueText = string.Format("{0}x{1}={2}", ballsRemaining, 100, 
                                    bonusPoints[0].value);
                                letsTallyNormalBalls = false;
                                break;
                            }
                        }
                        if (letsTallyNormalBalls)
                        {
                            // Row finished; the wait before the next step is set longer than the
                            // wait between balls.
                            levelEndCounter = 10;
                            bonusPoints.Add(new BonusPoints(false, 0, "", ""));
                        }
                        break;
                    case 2:
                        bool letsTallyPowerballs = true;
                        // Same as the normal tally, but for bomb balls at 250 each, filling row 1;
                        // for example, two balls give 2x250=500.
                        foreach (Ball ball in GameObjects.balls)
                        {
                            if (!ball.inactive && ball.powerBall)
                            {
                                levelEndCounter = 20;
                                Resources.Audio.Play(SoundEffects.menu);
                                ball.inactive = true;
                                powerBallsRemaining++;
                                bonusPoints[1].text = "Bomb Balls Remaining";
                                bonusPoints[1].value = powerBallsRemaining * 250;
                                bonusPoints[1].valueText = string.Format("{0}x{1}={2}", 
                                    powerBallsRemaining, 250, bonusPoints[1].value);
                                letsTallyPowerballs = false;
                                break;
                            }
                        }
                        if (letsTallyPowerballs)
                        {
                            levelEndCounter = 10;
                            bonusPoints.Add(new BonusPoints(false, 0, "", ""));
                        }
                        break;
                    case 3:
                        // 500 for a level with no life lost. Otherwise the row stays empty, and
                        // setting the counter to 30 makes the next step run on the next call, so
                        // skipped rows add no pause.
                        if (!GameObjects.diedOnLevel)
                        {
                            Resources.Audio.Play(SoundEffects.menu);
                            bonusPoints[2].value = 500;
                            bonusPoints[2].text = "No Lives Lost";
                            bonusPoints[2].valueText = "500";
                        }
                        else
                        {
                            levelEndCounter = 30;
                        }
                        bonusPoints.Add(new BonusPoints(false, 0, "", ""));
                        break;
                    case 4:
                        // 1000 when no ball was lost on the level, with a second voice clip. Both
                        // this row and the one above append the next row whether they were filled
                        // or not.
                        if (!GameObjects.ballLostOnLevel)
                        {
                            Resources.Audio.Play(SoundEffects.menu);
                            bonusPoints[3].value = 1000;
                            bonusPoints[3].text = "Perfect! No Balls Lost";
                            bonusPoints[3].valueText = "1000";
                            Resources.Audio.Play(SoundEffects.v_Perfect);
                        }
                        else
                        {
                            levelEndCounter = 30;
                        }
                        bonusPoints.Add(new BonusPoints(false, 0, "", ""));
                        break;
                    case 5:
                        Resources.Audio.Play(SoundEffects.menu);
                        // The only row that is always filled: a multiplier one above the
                        // difficulty enum's integer value, shown as x followed by that number.
                        int difficultyBonus = (int)GameObjects.difficulty + 1;
                        bonusPoints[4].multiplier = true;
                        bonusPoints[4].value = difficultyBonus;
                        bonusPoints[4].text = GameObjects.difficulty.ToString() + " Difficulty Bonus";
                        bonusPoints[4].valueText = "x" + (difficultyBonus).ToString();
                        bonusPoints.Add(new BonusPoints(false, 0, "", ""));
                        break;
                    case 6:
                        // A multiplier of the streak plus one, so a streak of 2 shows x3. The row
                        // appended after this one stays an empty additive row worth 0 and is never
                        // drawn, since DrawScoreBoard skips rows with no text.
                        if (GameObjects.winningStreak > 0)
                        {
                            Resources.Audio.Play(SoundEffects.menu);
                            bonusPoints[5].multiplier = true;
                            bonusPoints[5].value = GameObjects.winningStreak + 1;
                            bonusPoints[5].text = "Survival Streak!";
                            bonusPoints[5].valueText = "x" + (GameObjects.winningStreak + 1).ToString();
                        }
                        else
                        {
                            levelEndCounter = 30;
                        }
                        bonusPoints.Add(new BonusPoints(false, 0, "", ""));
                        break;
                    case 7:
                        Resources.Audio.Play(SoundEffects.menu);
                        // Tally complete: -1 stops the counter and makes DrawScoreBoard show the
                        // continue prompt.
                        levelEndCounter = -1;
                        break;
                }
            }

            //Check for a continue button
            if (levelEndCounter == -1)
            {

                foreach (Players.Player player in GameObjects.players)
                {
                    PlayerIndex playerIndex;
                    // Any player's A, B or Start continues. The Space key is checked only for
                    // player one, and the first press found ends the loop, so the level is
                    // advanced once.
                    if (input.IsNewButtonPress(Buttons.A, player.PlayerIndex, out playerIndex) ||
                        input.IsNewButtonPress(Buttons.B, player.PlayerIndex, out playerIndex) ||
                        input.IsNewButtonPress(Buttons.Start, player.PlayerIndex, out playerIndex) ||
                        input.IsNewKeyPress(Keys.Space, PlayerIndex.One, out playerIndex))
                    {
                        // bonusScore is read before the list is cleared below, because it sums the
                        // rows. NextLevel runs before the counters are reset, and it may save the
                        // game or end it.
                        GameObjects.score += bonusScore;
                        GameObjects.levelEndInProgress = false;
                        NextLevel();
                        levelEndCounter = 0;
                        ballsRemaining = 0;
                        powerBallsRemaining = 0;
                        bonusPoints.Clear();
                        break;
                    }
                }

            }
        }

        /// <summary>
        /// Calculates the total bonus score based on the various bonuses and multipliers.
        /// </summary>
        private static int bonusScore
        {
            get
            {
                // Sums every additive row first and then multiplies by every multiplier row, so
                // the multipliers scale the whole sum whatever the row order. For example, 300 for
                // balls, 250 for a bomb ball, 500 and 1000 give 2050, and a difficulty x2 with a
                // streak x3 makes 12,300. With no additive points the total is 0. DrawScoreBoard
                // reads this each frame, so the shown total grows as the rows fill.
                int totalBonusScore = 0;
                foreach (BonusPoints bonus in bonusPoints)
                {
                    if (!bonus.multiplier)
                    {
                        totalBonusScore += bonus.value;
                    }
                }

                foreach (BonusPoints bonus in bonusPoints)
                {
                    if (bonus.multiplier)
                    {
                        totalBonusScore *= bonus.value;
                    }
                }

                return totalBonusScore;
            }
        }

        /// <summary>
        /// Moves to the next level
        /// </summary>
        public static void NextLevel()
        {
            // Advances after a beaten level; LevelEnd's continue press calls it. Outside play-test
            // it updates the streak, clears the per-level flags, moves to the next level, saves on
            // every fifth level, loads that board and starts a round. In play-test it marks the
            // editor board as tested and sets returnToEditor, leaving the level unchanged. Once
            // lives are below 0 it only runs Regen.init.
            GameObjects.levelEndInProgress = false;
            
            Regen.init();
            if (GameObjects.lives >= 0)
            {
                if (GameObjects.gameMode != GameMode.playTest)
                {
                    // Read before diedOnLevel is reset just below. LevelEnd reads the streak
                    // before this increment, so a level's streak multiplier counts only the levels
                    // before it.
                    if (!GameObjects.diedOnLevel)
                    {
                        GameObjects.winningStreak++;
                    }
                    GameObjects.diedOnLevel = false;
                    GameObjects.ballLostOnLevel = false;
                    GameObjects.levelBeat = false;
                    GameObjects.currentLevel++;
                    // Past the last level: currentLevel is held at the last valid index, the win
                    // song plays, and lives are forced to -1000 so KillPlayer takes its game-over
                    // path even after its decrement.
                    if (GameObjects.currentLevel >= Levels.Count)
                    {
                        GameObjects.currentLevel = Levels.Count - 1;
                        Resources.Audio.PlaySong("Aardvark-Win");
                        GameObjects.lives = -1000;
                        KillPlayer();
                        return;
                    }
                    // Saves on levels 5, 10, 15 and so on, once currentLevel already holds the new
                    // level; this matches LoadGame rounding down to a multiple of 5. SaveGame
                    // writes nothing for a guest or without a device.
                    if ((GameObjects.currentLevel % 5) == 0)
                    {

                        SaveGame();
                    }
                    // A board that fails to load is replaced by an empty one from InitializeBoard.
                    // With no bricks, DrawBricks marks it beaten on its next full-size draw.
                    try
                    {
                        GameObjects.board = Levels.GetBoard(GameObjects.currentLevel);
                    }
                    catch
                    {
                        InitializeBoard();
                    }
                    NewRound();
                }
                else
                {
                    GameObjects.editorBoard.tested = true;
                    GameObjects.returnToEditor = true;
                }


            }
        }

        #endregion

        #region Drawing Methods

        /// <summary>
        /// Draws the player's score board.
        /// </summary>
        /// <param name="spriteBatch">A reference to a sprite batch.</param>
        public static void DrawScoreBoard(SpriteBatch spriteBatch)
        {
            // Shows the level as group.step from the zero-based index: currentLevel 7 gives
            // floor(7/5)+1 = 2 and 7%5+1 = 3, so the label is 2.3.
            string levelNumber = (Math.Floor((double)GameObjects.currentLevel / 5) + 1).ToString() 
                + "." + ((GameObjects.currentLevel % 5)+1).ToString();
            DrawStringWithShadow(spriteBatch, levelNumber + ": " + GameObjects.board.name, 
                new Vector2(Utility.SafeArea.safeArea.Left + 10, Utility.SafeArea.safeArea.Top), Color.Silver, .111f);
            // Centres the score on the full screen width, not on the safe area.
            float scoreX = (Utility.SafeArea.fullScreen.Width / 2) - (Resources.Textures.gameFont.MeasureString(GameObjects.score.ToString()) / 2).X;
            DrawStringWithShadow(spriteBatch, GameObjects.score.ToString(), new Vector2(scoreX, Utility.SafeArea.safeArea.Top), Color.Silver, .111f);
            if (GameObjects.players.Count > 0)
            {
                int lives = GameObjects.lives;
                // Lives drop below 0 at game over (to -1, or to -1001 after the last level), so
                // the count shown is clamped at 0.
                if (lives < 0) lives = 0;
                // Right-aligns the icon and count against the safe area's right edge. The block is
                // the text width plus 75 pixels wide; the 60-wide paddle icon starts at its left
                // edge and the text starts 65 pixels to the right of that.
                int livesXValue = (int)Resources.Textures.gameFont.MeasureString("x" + lives.ToString()).X + 75;
                livesXValue = Utility.SafeArea.safeArea.Right - livesXValue;

                DrawWithShadow(spriteBatch, Resources.Textures.paddleFull, 
                    Resources.Textures.DrawingRectangle(livesXValue, Utility.SafeArea.safeArea.Top + 10, 60, 15), Color.White, .111f);
                DrawStringWithShadow(spriteBatch, "x" + lives.ToString(), 
                    new Vector2(livesXValue + 65, Utility.SafeArea.safeArea.Top), Color.Silver, .111f);
            }

            // Bonus panel shown while LevelEnd runs: the heading at y 200, one 25-pixel row per
            // filled bonus starting at 250 with empty-text rows skipped, the total at 400, and the
            // continue prompt at 500 once the tally is done.
            if (GameObjects.levelEndInProgress)
            {
                Vector2 position = new Vector2();
                string levelCompleteText = "Level Complete!";
                position.X = Utility.Drawing.CenterStringX(Resources.Textures.gameFont, levelCompleteText);
                position.Y = 200;
                GameTasks.DrawStringWithOutline(spriteBatch, levelCompleteText, position, 
                    Color.White, Color.Black, 1f, .9f, 2);


                int width = 600;
                // A 600-wide block centred on the full screen.
                position.X = (Utility.SafeArea.fullScreen.Width / 2) - (width / 2);
                position.Y = 250;

                foreach (BonusPoints bonus in bonusPoints)
                {
                    if (bonus.text != "")
                    {
                        GameTasks.DrawTwoColumnStringWithOutline(spriteBatch, bonus.text, 
                            bonus.valueText, position, width, Color.White, 1f, .9f);
                        position.Y = position.Y + 25;
                    }
                }

                position.Y = 400;
                GameTasks.DrawTwoColumnStringWithOutline(spriteBatch, "Total Bonus Points:", 
                    bonusScore.ToString(), position, width, Color.White, 1f, .9f);

                // Enough to display everything.
                if (levelEndCounter == -1)
                {
                    DrawPressAToContinue(spriteBatch, 500, Color.White);
                }
            }
        }

        /// <summary>
        /// Outputs two bits of text right justified (distance defined by width) that are outlined.
        /// </summary>
        /// <param name="spriteBatch">A reference to a sprite batch.</param>
        /// <param name="column1">The first column of text.</param>
        /// <param name="column2">The second right justified column of text.</param>
        /// <param name="position">The x,y position of the start of the text.</param>
        /// <param name="width">The distance you want between the front of starting position position
        /// and the end of the second right justified column.</param>
        /// <param name="color">The color of the text.</param>
        /// <param name="depth">The specific level for the color of the text.</param>
        /// <param name="outlineDepth">The specific level for the depth of the outline.</param>
        public static void DrawTwoColumnStringWithOutline(SpriteBatch spriteBatch, string column1, string column2, Vector2 position, int width, Color color, float depth, float outlineDepth)
        {
            DrawStringWithOutline(spriteBatch, column1, position, color, Color.Black, depth, outlineDepth, 2);
            // Moves the second column so its right edge lands at position.X plus width; for
            // example, width 600 and an 80-wide string put it at position.X + 520. Vector2 is a
            // struct passed by value, so the caller's position is unchanged.
            position.X = position.X + width - Resources.Textures.gameFont.MeasureString(column2).X;
            DrawStringWithOutline(spriteBatch, column2, position, color, Color.Black, depth, outlineDepth, 2);
        }

        /// <summary>
        /// Draw text with a half-transparent black shadow.
        /// </summary>
        /// <param name="spriteBatch">A reference to a sprite batch.</param>
        /// <param name="text">The text to display.</param>
        /// <param name="position">The position of the text.</param>
        /// <param name="color">The color of the text.</param>
        /// <param name="depth">The level of depth for the color.</param>
        public static void DrawStringWithShadow(SpriteBatch spriteBatch, string text, Vector2 position, Color color, float depth)
        {
            // The shadow's alpha is half the text's, so faded text gets a fainter shadow. The
            // shadow is offset 10 pixels and drawn at depth .1.
            Color shadowColor = Color.Black;
            shadowColor.A = (byte)(color.A / 2);
            DrawStringWithShadow(spriteBatch, Resources.Textures.gameFont, text, position, color, shadowColor, depth, .1f, 10);
        }

        /// <summary>
        /// Draw text with a shadow.
        /// </summary>
        /// <param name="spriteBatch">A reference to a sprite batch.</param>
        /// <param name="font">The font to display the text in.</param>
        /// <param name="text">The text to display.</param>
        /// <param name="position">The position of the text.</param>
        /// <param name="color">The color of the text.</param>
        /// <param name="shadow">The color of the shadow.</param>
        /// <param name="depth">The level of depth for the color.</param>
        /// <param name="shadowDepth">The level of depth for the shadow.</param>
        /// <param name="shadowOffset">The depth between the shadow and the text.</param>
        public static void DrawStringWithShadow(SpriteBatch spriteBatch, SpriteFont font, string text, Vector2 position, Color color,
            Color shadow, float depth, float shadowDepth, int shadowOffset)
        {
            // The shadow and the text each get their own layer depth, which decides their order
            // only when the batch sorts by depth. Otherwise the shadow, drawn first, lies
            // underneath.
            Vector2 shadowPosition = new Vector2(position.X + shadowOffset, position.Y + shadowOffset);

            spriteBatch.DrawString(font, text, shadowPosition, shadow, 0, Vector2.Zero, 1f, SpriteEffects.None, shadowDepth);
            spriteBatch.DrawString(font, text, position, color, 0, Vector2.Zero, 1f, SpriteEffects.None, depth);
        }

        /// <summary>
        /// Draw text with an outline.
        /// </summary>
        /// <param name="spriteBatch">A reference to a sprite batch.</param>
        /// <param name="text">The text to display.</param>
        /// <param name="position">The position of the text.</param>
        /// <param name="color">The color of the text.</param>
        /// <param name="outlineColor">The color of the outline.</param>
        /// <param name="depth">The level of depth for the color of the text.</param>
        /// <param name="outlineDepth">The level of depth for the outline.</param>
        /// <param name="width">The width of the outline.</param>
        public static void DrawStringWithOutline(SpriteBatch spriteBatch, string text, Vector2 position, Color color,
            Color outlineColor, float depth, float outlineDepth, int width)
        {
            // Half the width for the diagonal offsets
            float lineWidth = (float)width / 2;

            // Eight outline copies surround the text: four at the full width straight up, right,
            // down and left, and four diagonal at half the width on each axis. The text itself is
            // drawn last, on top. With width 2, the straight copies sit 2 pixels away and the
            // diagonals 1 pixel on each axis. Each outlined string costs nine DrawString calls,
            // all using gameFont.
            Vector2 outlinePosition = new Vector2(position.X, position.Y - width);

            spriteBatch.DrawString(Resources.Textures.gameFont, text, outlinePosition, 
                outlineColor, 0, Vector2.Zero, 1f, SpriteEffects.None, outlineDepth);

            outlinePosition = new Vector2(position.X + lineWidth, position.Y - lineWidth);
            spriteBatch.DrawString(Resources.Textures.gameFont, text, outlinePosition,
                outlineColor, 0, Vector2.Zero, 1f, SpriteEffects.None, outlineDepth);
            outlinePosition = new Vector2(position.X + width, position.Y);
            spriteBatch.DrawString(Resources.Textures.gameFont, text, outlinePosition,
                outlineColor, 0, Vector2.Zero, 1f, SpriteEffects.None, outlineDepth);
            outlinePosition = new Vector2(position.X + lineWidth, position.Y + lineWidth);
            spriteBatch.DrawString(Resources.Textures.gameFont, text, outlinePosition,
                outlineColor, 0, Vector2.Zero, 1f, SpriteEffects.None, outlineDepth);
            outlinePosition = new Vector2(position.X, position.Y + width);
            spriteBatch.DrawString(Resources.Textures.gameFont, text, outlinePosition,
                outlineColor, 0, Vector2.Zero, 1f, SpriteEffects.None, outlineDepth);
            outlinePosition = new Vector2(position.X - lineWidth, position.Y + lineWidth);
            spriteBatch.DrawString(Resources.Textures.gameFont, text, outlinePosition,
                outlineColor, 0, Vector2.Zero, 1f, SpriteEffects.None, outlineDepth);
            outlinePosition = new Vector2(position.X - width, position.Y);
            spriteBatch.DrawString(Resources.Textures.gameFont, text, outlinePosition,
                outlineColor, 0, Vector2.Zero, 1f, SpriteEffects.None, outlineDepth);
            outlinePosition = new Vector2(position.X - lineWidth, position.Y - lineWidth);
            spriteBatch.DrawString(Resources.Textures.gameFont, text, outlinePosition,
                outlineColor, 0, Vector2.Zero, 1f, SpriteEffects.None, outlineDepth);
            spriteBatch.DrawString(Resources.Textures.gameFont, text, position, color, 0, 
                Vector2.Zero, 1f, SpriteEffects.None, depth);
        }

        /// <summary>
        /// Draws the game board.
        /// </summary>
        /// <param name="spriteBatch">A reference to a sprite batch</param>
        public static void DrawBoard(SpriteBatch spriteBatch)
        {
            // Draws with shadows and with the bottom fade.
            DrawBoard(spriteBatch, true);
        }

        /// <summary>
        /// Draws the game board.
        /// </summary>
        /// <param name="spriteBatch">A reference to a sprite batch</param>
        /// <param name="shadows">Draw Board Shadows.</param>
        public static void DrawBoard(SpriteBatch spriteBatch, bool shadows)
        {
            DrawBoard(spriteBatch, shadows, true);
        }

        /// <summary>
        /// Draws the game board.
        /// </summary>
        /// <param name="spriteBatch">A reference to a sprite batch</param>
        /// <param name="shadows">Draw Board Shadows.</param>
        public static void DrawBoard(SpriteBatch spriteBatch, bool shadows, bool fadeout)
        {
            // Draws the border over the full screen at depth .9123, then the bricks of
            // GameObjects.board at full size. If fadeout is set, it then stretches the fade
            // texture across the bottom of the screen at the texture's own height and depth .912.
            DrawWithShadow(spriteBatch, Resources.Textures.border, null,
                Utility.SafeArea.fullScreen, Color.White, .9123f, 0, shadows);
            DrawBricks(GameObjects.board, spriteBatch, shadows, false, 0,0);
            if (fadeout)
            {
                GameTasks.Draw(spriteBatch, Resources.Textures.fadeout, 
                    Resources.Textures.DrawingRectangle(0,
                    Utility.SafeArea.fullScreen.Height - Resources.Textures.fadeout.Height, 
                    Utility.SafeArea.fullScreen.Width, Resources.Textures.fadeout.Height), Color.White, .912f);
            }
        }

        /// <summary>
        /// Draws just the bricks of a particular board in either the play grid or as a thumbnail.
        /// </summary>
        /// <param name="spriteBatch">A reference to a sprite batch</param>
        /// <param name="board">The board that you wish to perform this task on.</param>
        /// <param name="shadows">Should the shadows be drawn?</param>
        /// <param name="thumbnail">if it is a thumbnail or not.</param>
        public static void DrawBricks(Board board, SpriteBatch spriteBatch, bool shadows, bool thumbnail, 
            int thumbnailOffsetX, int thumbnailOffsetY)
        {
            // Draws every cell of the board, either at play size through GetBoardDrawX and
            // GetBoardDrawY, or as a thumbnail at a tenth of 60 by 25, that is 6 by 2 pixels,
            // placed from the thumbnail offsets. A play-size draw has two side effects: it
            // advances flashCount and it recomputes GameObjects.levelBeat. Thumbnails never draw
            // shadows, never flash dynamite, and draw empty cells as black boxes.
            float shakeRumble = 0f;

            float displayMultiplier = 1f;

            // Things drawn differently if they thumbnails.
            if (thumbnail)
            {
                shadows = false;
                displayMultiplier = .1f;
            }

            int blockWidth = (int)(60 * displayMultiplier);
            int blockHeight = (int)(25 * displayMultiplier);

            if (!thumbnail)
            {
                // Assumed beaten until the loop below meets a cell that still has to be broken. A
                // play-size draw of a board holding only empty, gold, switch, regen or value-17
                // cells leaves it true. Those are the same values BrickCollide never clears.
                GameObjects.levelBeat = true;

                flashCount += 0.2f;
            }

            // The bounds come from the array itself, so a board of any size draws.
            for (int x = 0; x <= board.bricks.GetUpperBound(0); x++)
            {
                for (int y = 0; y <= board.bricks.GetUpperBound(1); y++)
                {
                    // shakeRumble is subtracted from the layer depth below. It lowers a moving
                    // switch or regen block by .001 or .002, and stays 0 for every other block.
                    shakeRumble = 0f;
                    int drawX;
                    int drawY;

                    if (thumbnail)
                    {
                        drawX = x * blockWidth + thumbnailOffsetX;
                        drawY = y * blockHeight + thumbnailOffsetY;
                    }
                    else
                    {
                        drawX = GetBoardDrawX(x);
                        drawY = GetBoardDrawY(y);
                    }

                    int brick = board.bricks[x, y];
                    if ((brick != -1) && (brick != 17) && (brick != GameObjects.BlockValue(Color.Gold)) && (brick != GameObjects.switchBlockOn) &&
                        (brick != GameObjects.switchBlockOff) && (brick != GameObjects.BlockValue(GameObjects.regenBlockOnColor)))
                    {
                        GameObjects.levelBeat = false;
                    }
                    if (brick > -1)
                    {
                        float offset = 0;
                        Color color = GameObjects.BlockColor(brick);

                        Texture2D texture;

                        // Ball cases use their own texture, untinted. Gray, silver, white, gold
                        // and boss blocks use the brick texture, and switch and regen blocks use
                        // the switch texture with two screws. Dynamite gets an outline plus a
                        // flashing fill, and every other colour gets the plain box tinted with its
                        // colour.
                        if (color == GameObjects.ballCaseColor)
                        {
                            texture = Resources.Textures.ballCase;

                            // Don't tint it.
                            color = Color.White;
                        }
                        else if (color == Color.Gray || color == Color.Silver || 
                            color == Color.White || color == Color.Gold ||
                            color == GameObjects.bossBlockColor)
                        {
                            texture = Resources.Textures.brick;
                        }
                        else if (color == GameObjects.switchBlock1Color || color == GameObjects.switchBlock2Color ||
                            color == GameObjects.regenBlockOnColor)
                        {
                            texture = Resources.Textures.switchBlock;

                            // Are switch blocks shaking?
                            if (brick == GameObjects.switchBlockOff)
                            {
                                // Brighten it up.
                                color = Color.White;
                                // Off block while switching: it starts white, is darkened by three
                                // per countdown step, and is pushed down and right by countdown/5.
                                // At 49 that means 147 darker and 9.8 pixels; at 1 it means 3
                                // darker and 0.2 pixels, so the block rises and brightens as the
                                // countdown falls. The shake depth is .002 from 49 down to 25 and
                                // .001 below 25.
                                if (GameObjects.switchCountDown > 0)
                                {
                                    shakeRumble = .002f;
                                    color.R = Utility.Limit.Byte(color.R - GameObjects.switchCountDown * 3);
                                    color.G = Utility.Limit.Byte(color.G - GameObjects.switchCountDown * 3);
                                    color.B = Utility.Limit.Byte(color.B - GameObjects.switchCountDown * 3);

                                    offset = GameObjects.switchCountDown / 5f;

                                    if (GameObjects.switchCountDown < 25)
                                    {
                                        shakeRumble = .001f;
                                    }
                                }
                                else
                                {
                                    // Resting off block: 150 darker and sunk the full 10 pixels.
                                    color.R = Utility.Limit.Byte(color.R - 150);
                                    color.G = Utility.Limit.Byte(color.G - 150);
                                    color.B = Utility.Limit.Byte(color.B - 150);
                                    offset = 10;
                                    shakeRumble = .002f;
                                }
                            }
                            else if (brick == GameObjects.switchBlockOn)
                            {
                                // Brighten it up because off switch blocks are auomatically darker than on.
                                color = Color.White;
                                // On block while switching mirrors the off block. It is darkened
                                // by 150 minus three per step and offset by 10 minus countdown/5:
                                // at 49 it is 3 darker and 0.2 pixels down, at 1 it is 147 darker
                                // and 9.8 down, so it sinks as the countdown falls. The shake
                                // depth is .001 until the countdown goes below 25, then .002. At
                                // rest it stays white with no offset.
                                if (GameObjects.switchCountDown > 0)
                                {
                                    shakeRumble = .001f;
                                    color.R = Utility.Limit.Byte(color.R - (150 - GameObjects.switchCountDown * 3));
                                    color.G = Utility.Limit.Byte(color.G - (150 - GameObjects.switchCountDown * 3));
                                    color.B = Utility.Limit.Byte(color.B - (150 - GameObjects.switchCountDown * 3));

                                    offset = GameObjects.switchCountDown / 5f;
                                    if (offset > 0)
                                    {
                                        offset = 10 - offset;
                                    }

                                    if (GameObjects.switchCountDown < 25)
                                    {
                                        shakeRumble = .002f;
                                    }
                                }
                            }
                            else // must be a Regen block
                            {
                                // Regen block in motion: the offset is the absolute regen value
                                // divided by 5, capped at 10, and the block darkens by ten per
                                // pixel of offset. A value of 30 gives an offset of 6, 60 darker,
                                // and a shake depth of .002, which applies once the offset is
                                // above 5.
                                if (Regen.regenBricks[x,y] != 0)
                                {
                                    shakeRumble = .001f;
                                    offset = System.Math.Abs((float)Regen.regenBricks[x, y] / 5);
                                    if (offset > 10)
                                        offset = 10;
                                    color.R = Utility.Limit.Byte(color.R - ((byte)(offset * 10)));
                                    color.G = Utility.Limit.Byte(color.G - ((byte)(offset * 10)));
                                    color.B = Utility.Limit.Byte(color.B - ((byte)(offset * 10)));

                                    if (offset > 5)
                                    {
                                        shakeRumble = .002f;
                                    }
                                }
                            }

                            // Without shadows the block does not sink either, so it stays in its
                            // cell.
                            if (!shadows)
                            {
                                offset = 0;
                            }
                            if (!thumbnail)
                            {
                                // The two screws sit at the block's left edge and 22 pixels in
                                // from its right. They move with the offset and are drawn just
                                // above the block body. Their rotation argument is computed from
                                // their position, so each screw has its own angle, which shifts as
                                // the offset changes.
                                GameTasks.Draw(spriteBatch, Resources.Textures.switchBlockScrew, null,
                                    Resources.Textures.TextureRectangle(Resources.Textures.switchBlockScrew, (int)(drawX + offset), drawY + 1 + (int)offset), color, (.50001f - shakeRumble), (offset+ drawY + drawX)/2);
                                GameTasks.Draw(spriteBatch, Resources.Textures.switchBlockScrew, null,
                Resources.Textures.TextureRectangle(Resources.Textures.switchBlockScrew, (int)(drawX + blockWidth - 22 + offset), drawY + 1 + (int)offset), color, (.50001f-shakeRumble), (offset + drawX - drawY)/2);
                            }
                        }
                        else if (color == GameObjects.dynamiteColor)
                        {
                            // The outline is drawn in plain white at .51, above the fill at .5.
                            GameTasks.DrawWithShadow(spriteBatch, Resources.Textures.dynamiteBlockOutline, null,
                                Resources.Textures.DrawingRectangle(drawX, drawY, blockWidth, blockHeight), Color.White, (.51f), 0f, shadows);

                            texture = Resources.Textures.dynamiteBlockFill;

                            // Flash it up
                            if (!thumbnail)
                            {
                                // The sine term ranges from -63 to 63, and -31 to 31 after integer
                                // halving. Red therefore swings from 165 to 227 and green from 66
                                // to 190, with no blue, cycling as flashCount grows.
                                int flashThis = (int)(System.Math.Sin(flashCount) * 63);
                                color.R = (byte)Utility.Limit.Int(196 + flashThis / 2, 0, 255);
                                color.G = (byte)Utility.Limit.Int((64 + flashThis / 2) * 2, 0, 255);
                                color.B = 0;
                            }
                        }
                        else
                        {
                            texture = Resources.Textures.box;
                        }

                        // The block moves by offset while its shadow is placed 10 - offset beyond
                        // it. The shadow therefore stays about 10 pixels from the cell, and the
                        // block looks pressed down toward it.
                        GameTasks.DrawWithShadow(spriteBatch, texture, null,
                            Resources.Textures.DrawingRectangle((int)(drawX + offset), (int)(drawY + offset), blockWidth, blockHeight), color, (.5f - shakeRumble), 0f, shadows,
                            10 - (int)offset ,10 - (int)offset);
                    }
                    else if (thumbnail)
                    {
                        // Thumbnails draw empty cells as black boxes so the grid shape stays
                        // visible.
                        GameTasks.DrawWithShadow(spriteBatch, Resources.Textures.box, null,
                            Resources.Textures.DrawingRectangle(drawX, drawY, blockWidth, blockHeight), Color.Black, .5f, 0f, shadows);
                    }
                }
            }

        }

        #region Draw With or Without Shadows

            // THE METHODS....
            // Makes a regular sprite batch.
            // Has an option for a sprite batch that may or may not cast
            // a shadow. And has or doesn't have source and destination rectangles.
            // Has or doesn't have source rectangles.
            // Has or doesn't have source rectangles and allows for rotation.
            // Has or doesn't have source rectangles with no rotation and allows
            // shadow to be drawn or not.
            // Has or doesn't have source rectangles with rotation and allows
            // shadow to be drawn or not.

            /// <summary>
            /// Draws images!
            /// </summary>
            /// <param name="spriteBatch">Reference to a sprite batch.</param>
            /// <param name="texture">The texture to draw.</param>
            /// <param name="destinationRectangle">The rectangle to draw the texture into.</param>
            /// <param name="depth">The layer depth to draw at.</param>
            public static void Draw(SpriteBatch spriteBatch, Texture2D texture, Rectangle destinationRectangle, Color color, float depth)
            {
                // No source rectangle and no rotation.
                Draw(spriteBatch, texture, null, destinationRectangle, color, depth);
            }

            /// <summary>
            /// Draws images!
            /// </summary>
            /// <param name="spriteBatch">Reference to a sprite batch.</param>
            /// <param name="destinationRectangle">The rectangle to draw the texture into.</param>
            /// <param name="texture">The texture to draw.</param>
            /// <param name="sourceRectangle">The rectangle to take from the texture.</param>
            /// <param name="depth">The layer depth to draw at.</param>
            public static void Draw(SpriteBatch spriteBatch, Texture2D texture, Rectangle? sourceRectangle, Rectangle destinationRectangle, Color color, float depth)
            {
                Draw(spriteBatch, texture, sourceRectangle, destinationRectangle, color, depth, 0);
            }

            /// <summary>
            /// Draws images!
            /// </summary>
            /// <param name="spriteBatch">Reference to a sprite batch.</param>
            /// <param name="destinationRectangle">The rectangle to draw the texture into.</param>
            /// <param name="texture">The texture to draw.</param>
            /// <param name="sourceRectangle">The rectangle to take from the texture.</param>
            /// <param name="depth">The layer depth to draw at.</param>
            public static void Draw(SpriteBatch spriteBatch, Texture2D texture, Rectangle? sourceRectangle, Rectangle destinationRectangle, Color color, float depth, float rotation)
            {
                // Rotation is honoured only without a source rectangle. In that case the origin is
                // the destination's centre and the destination is moved by half its size, so the
                // sprite turns in place: a rectangle at 100,50 sized 60 by 25 gets origin 30,12
                // and is placed at 130,62. With a source rectangle, the rotation is set to 0.
                Vector2 origin = Vector2.Zero;
                if ((rotation!= 0) && (!sourceRectangle.HasValue))
                {
                    origin.X = destinationRectangle.Width/2;
                    origin.Y = destinationRectangle.Height/2;
                    destinationRectangle.X = destinationRectangle.X + destinationRectangle.Width / 2;
                    destinationRectangle.Y = destinationRectangle.Y + destinationRectangle.Height / 2;
                }
                else
                {
                    rotation = 0;
                }

                spriteBatch.Draw(texture, destinationRectangle, sourceRectangle, color, rotation, origin, SpriteEffects.None, depth);           
            }

            /// <summary>
            /// Draws images! With shadows!
            /// </summary>
            /// <param name="spriteBatch">Reference to a sprite batch.</param>
            /// <param name="texture">The texture to draw.</param>
            /// <param name="destinationRectangle">The rectangle to draw the texture into.</param>
            /// <param name="depth">The layer depth to draw at.</param>
            public static void DrawWithShadow(SpriteBatch spriteBatch, Texture2D texture, Rectangle destinationRectangle, Color color, float depth)
            {
                // Shadow on, offset 10,10, with no rotation and no source rectangle.
                DrawWithShadow(spriteBatch, texture, null, destinationRectangle, color, depth, 0, true, 10, 10);
            }

            /// <summary>
            /// Draws images! With shadows!
            /// </summary>
            /// <param name="spriteBatch">Reference to a sprite batch.</param>
            /// <param name="destinationRectangle">The rectangle to draw the texture into.</param>
            /// <param name="texture">The texture to draw.</param>
            /// <param name="sourceRectangle">The rectangle to take from the texture.</param>
            /// <param name="depth">The layer depth to draw at.</param>
            public static void DrawWithShadow(SpriteBatch spriteBatch, Texture2D texture, Rectangle? sourceRectangle, Rectangle destinationRectangle, Color color, float depth)
            {
                DrawWithShadow(spriteBatch, texture, sourceRectangle, destinationRectangle, color, depth, 0, true, 10, 10);
            }

            /// <summary>
            /// Draws images! With shadows!
            /// </summary>
            /// <param name="spriteBatch">Reference to a sprite batch.</param>
            /// <param name="destinationRectangle">The rectangle to draw the texture into.</param>
            /// <param name="texture">The texture to draw.</param>
            /// <param name="sourceRectangle">The rectangle to take from the texture.</param>
            /// <param name="depth">The layer depth to draw at.</param>
            public static void DrawWithShadow(SpriteBatch spriteBatch, Texture2D texture, Rectangle? sourceRectangle, 
                Rectangle destinationRectangle, Color color, float depth, float rotation, bool seriouslyDrawTheShadow)
            {
                DrawWithShadow(spriteBatch, texture, sourceRectangle, destinationRectangle, color, depth, rotation, seriouslyDrawTheShadow, 10, 10);
            }

            /// <summary>
            /// Draws images! With shadows!
            /// </summary>
            /// <param name="spriteBatch">Reference to a sprite batch.</param>
            /// <param name="destinationRectangle">The rectangle to draw the texture into.</param>
            /// <param name="texture">The texture to draw.</param>
            /// <param name="sourceRectangle">The rectangle to take from the texture.</param>
            /// <param name="depth">The layer depth to draw at.</param>
            public static void DrawWithShadow(SpriteBatch spriteBatch, Texture2D texture, Rectangle? sourceRectangle, Rectangle destinationRectangle, Color color, float depth, float rotation, bool seriouslyDrawTheShadow,
                int shadowOffsetX, int shadowOffsetY)
            {
                // The shadow is the same sprite in black at half the colour's alpha, shifted by
                // the given offsets, at depth .0001 whatever depth the image uses. The image is
                // then drawn over it.
                if (seriouslyDrawTheShadow)
                {
                    Color colorShadow = Color.Black;
                    colorShadow.A = (byte)(color.A / 2);
                    Draw(spriteBatch, texture, sourceRectangle,
                        Resources.Textures.DrawingRectangle(destinationRectangle.X + shadowOffsetX, destinationRectangle.Y + shadowOffsetY,
                        destinationRectangle.Width, destinationRectangle.Height), colorShadow, .0001f, rotation);
                }

                Draw(spriteBatch, texture, sourceRectangle, destinationRectangle, color, depth, rotation);
            }
        #endregion

        /// <summary>
        /// Draws a "press A to continue" message on the screen.
        /// </summary>
        /// <param name="spriteBatch">Refence to a sprite batch.</param>
        /// <param name="y">The height the message should sit at.</param>
        public static void DrawPressAToContinue(SpriteBatch spriteBatch, int y, Color color)
        {
            // Centres the prompt on the safe area's centre and shadows it by 3 pixels. It then
            // places a 50 by 50 A-button icon 75 pixels into the text and 8 pixels above it, at
            // depth 1.
            SpriteFont font = Resources.Textures.gameFont;
            Vector2 textSize = font.MeasureString("Press \"A\" To Continue");

            Vector2 position = new Vector2(Utility.SafeArea.centerX - (textSize.X / 2), y);
            DrawStringWithShadow(spriteBatch, font, "Press \"A\" To Continue",
                position, color, Color.Black, .99f, .9f, 3);

            DrawWithShadow(spriteBatch, Resources.Textures.xboxControllerButtonA, null, 
                Resources.Textures.DrawingRectangle((int)position.X + 75,(int)position.Y - 8, 50, 50), color, 1f, 0f, true, 3,3);
        }

        /// <summary>
        /// Tile fills the background.
        /// </summary>
        /// <param name="texture">The texture to tile with.</param>
        /// <param name="spriteBatch">Reference to a sprite batch.</param>
        public static void TileFill(SpriteBatch spriteBatch, Texture2D texture)
        {
            TileFill(spriteBatch, texture, 0, 0);
        }

        /// <summary>
        /// Tile fills the background.
        /// </summary>
        /// <param name="texture">The texture to tile with.</param>
        /// <param name="spriteBatch">Reference to a sprite batch.</param>
        public static void TileFill(SpriteBatch spriteBatch, Texture2D texture, int offsetX, int offsetY)
        {
            // Starts one tile plus the offset above and to the left of the screen corner, so
            // shifting the offset never leaves an uncovered strip; tiles then repeat until they
            // pass the right and bottom edges. For a 64-pixel tile with top 0 and offsetY 10, rows
            // start at -74, -10, 54 and so on. Positive offsets move the pattern up and left.
            int offsetYStart = Utility.SafeArea.fullScreen.Top - (texture.Height + offsetY);
            for(int y = offsetYStart; y < Utility.SafeArea.fullScreen.Bottom; y += texture.Height)
            {
                int offsetXStart = Utility.SafeArea.fullScreen.Left - (texture.Width + offsetX);
                for(int x = offsetXStart; x < Utility.SafeArea.fullScreen.Right; x += texture.Width)
                {
                    GameTasks.Draw(spriteBatch, texture, Resources.Textures.DrawingRectangle(
                        x, y, texture.Width, texture.Height), Color.White, 0);
                }
            }
        }

        #endregion

        #region Coordinate System Translation Methods 

        public static int GetBoardDrawX(int x)
        {
            // Converts a grid column to screen x: the safe-area left edge, plus whole blocks, plus
            // a 2-pixel margin. BrickCollide and InitializeEncasedBalls place things with it.
            int offset = Utility.SafeArea.safeArea.X;

            return offset + (x * Constants.BLOCK_WIDTH) + 2;
        }

        public static int GetBoardDrawY(int y)
        {
            // Same as GetBoardDrawX, but rows start SCORE_BOARD_OFFSET below the safe-area top,
            // under the score board.
            int offset = Utility.SafeArea.safeArea.Y + Constants.SCORE_BOARD_OFFSET;

            return offset + (y * Constants.BLOCK_HEIGHT) + 2;
        }

        public static int GetBoardBlockX(int x)
        {
            int offset = Utility.SafeArea.safeArea.X;

            // Converts screen x back to a column by integer division, clamped into the grid so
            // that any x maps to a valid index. An x left of the board gives column 0, and one
            // right of it gives the last column.
            return Utility.Limit.Int((x - offset) / Constants.BLOCK_WIDTH, 0, Levels.gridWidth-1);
        }

        public static int GetBoardBlockY(int y)
        {
            int offset = Utility.SafeArea.safeArea.Y + Constants.SCORE_BOARD_OFFSET;

            // Same conversion and clamp for rows, measured from below the score board.
            return Utility.Limit.Int((y - offset) / Constants.BLOCK_HEIGHT, 0, Levels.gridHeight-1);
        }

        #endregion

        #region Block Hit and Power Up Methods 

        public static void BrickCollide(int ballx, int x, int y, bool explode, bool sound)
        {
            // Applies one hit to cell x,y; ballx is used only to pan the sound. Dynamite is
            // cleared for 100 points and forces an explosion. An explosion adds a blast sprite at
            // the cell centre and queues delayed hits for up to eight neighbours, clipped at the
            // grid edges. After that, breakable cells give 25 and clear, white and silver give 50
            // and step down a grade, and the rest play a metal sound and may start a switch or
            // regen effect.
            int boardX = GetBoardDrawX(x) + (Constants.BLOCK_WIDTH / 2);
            int boardY = GetBoardDrawY(y) + Constants.BLOCK_HEIGHT / 2;
            byte wait = 0;
            if (GameObjects.board.bricks[x, y] == GameObjects.BlockValue(GameObjects.dynamiteColor))
            {
                GameObjects.score += 100;
                GameObjects.board.bricks[x, y] = -1;
                explode = true;
                // Neighbours of dynamite wait 7 before their delayed hit; neighbours of any other
                // explosion wait 0.
                wait = 7;
            }
            if (explode)
            {
                GameObjects.explosions.Add(Recycler.newExplosion(boardX, boardY, 192, 81));
                if (x > 0)
                {
                    GameObjects.explosionDelays.Add(Recycler.newExplosionDelay(x - 1, y, wait));
                    if (y > 0)
                        GameObjects.explosionDelays.Add(Recycler.newExplosionDelay(x - 1, y - 1, wait));
                    if (y < Levels.gridHeight - 1)
                        GameObjects.explosionDelays.Add(Recycler.newExplosionDelay(x - 1, y + 1, wait));
                }
                if (x < Levels.gridWidth - 1)
                {
                    GameObjects.explosionDelays.Add(Recycler.newExplosionDelay(x + 1, y, wait));
                    if (y > 0)
                        GameObjects.explosionDelays.Add(Recycler.newExplosionDelay(x + 1, y - 1, wait));
                    if (y < Levels.gridHeight - 1)
                        GameObjects.explosionDelays.Add(Recycler.newExplosionDelay(x + 1, y + 1, wait));
                }
                if (y > 0)
                    GameObjects.explosionDelays.Add(Recycler.newExplosionDelay(x, y - 1, wait));
                if (y < Levels.gridHeight - 1)
                    GameObjects.explosionDelays.Add(Recycler.newExplosionDelay(x, y + 1, wait));
            }
            // The cell is read again here. A dynamite cell, already set to -1 above, therefore
            // takes the unbreakable branch and plays the metal sound when sound is on.
            if ((GameObjects.board.bricks[x, y] != GameObjects.BlockValue(Color.Gold)) && (GameObjects.board.bricks[x, y] != GameObjects.switchBlockOn) &&
                    (GameObjects.board.bricks[x, y] != GameObjects.switchBlockOff) &&
                    (GameObjects.board.bricks[x, y] != -1) && (GameObjects.board.bricks[x, y] !=
                    (GameObjects.BlockValue(GameObjects.regenBlockOnColor))) && (GameObjects.board.bricks[x, y] != 17))
            {
                // White becomes silver and silver becomes gray, each for 50 points. Gray is an
                // ordinary breakable block, so white takes three hits to clear and silver two.
                if ((GameObjects.board.bricks[x, y] != GameObjects.BlockValue(Color.Silver)) && (GameObjects.board.bricks[x, y] != GameObjects.BlockValue(Color.White)))
                {
                    if (sound)
                    {
                        if (GameObjects.board.bricks[x, y] != GameObjects.BlockValue(GameObjects.ballCaseColor))
                        {
                            Resources.Audio.Play(SoundEffects.ballHitBlock, GetPanFromX(ballx));
                        }
                        else
                        {
                            Resources.Audio.Play(SoundEffects.ballHitGlass, GetPanFromX(ballx));
                        }
                    }

                    // Only a cleared block can drop a power-up.
                    GameObjects.score += 25;
                    GameObjects.board.bricks[x, y] = -1;
                    ChanceForPowerUp(x, y);
                }
                else
                {
                    if (sound)
                    {
                        Resources.Audio.Play(SoundEffects.ballHitMetal, GetPanFromX(ballx));
                    }

                    GameObjects.score += 50;
                    if (GameObjects.board.bricks[x, y] == GameObjects.BlockValue(Color.White))
                    {
                        GameObjects.board.bricks[x, y] = GameObjects.BlockValue(Color.Silver);
                    }
                    else
                    {
                        GameObjects.board.bricks[x, y] = GameObjects.BlockValue(Color.Gray);
                    }
                }
            }
            else
            {
                if (sound)
                {
                    Resources.Audio.Play(SoundEffects.ballHitMetal, GetPanFromX(ballx));
                }

                if (GameObjects.board.bricks[x, y] == GameObjects.switchBlockOn)
                {
                    // A switch hit starts the 49-step countdown only when none is running, so hits
                    // during a switch neither restart it nor replay the sound.
                    if (GameObjects.switchCountDown == 0)
                    {
                        GameObjects.switchCountDown = 49;
                        Resources.Audio.Play(SoundEffects.switchBlock, GetPanFromX(ballx));
                    }
                }
                else if ((GameObjects.board.bricks[x, y] == GameObjects.BlockValue(GameObjects.regenBlockOnColor)) && (Regen.regenBricks[x, y] == 0))
                {
                    // A regen block reacts only while its regen value is 0.
                    Regen.hit(x, y);
                }
            }
           
        }

        public static void ChanceForPowerUp(int x, int y)
        {
            // Picks a power-up type and decides whether it drops at cell x,y. A first roll of 5 or
            // more is rerolled once, which favours the lower type values. The drop happens when a
            // second roll comes up 1; its bound is 12 plus the type plus a difficulty term of 1
            // for Easy or unlisted, 2 for Normal and 3 for Hard. On Normal with type 3 that bound
            // is 17, so if Randomizer.Int picks evenly, a higher type or difficulty makes a drop
            // rarer.
            int powerup = Utility.Randomizer.Int(0, 9);
            if (powerup >= 5)
            {
                powerup = Utility.Randomizer.Int(0, 9);
            }
            int difficultyTerm = 1;
            switch(GameObjects.difficulty)
            {
                case (Difficulty.Normal):
                    difficultyTerm = 2;
                    break;
                case (Difficulty.Hard):
                    difficultyTerm = 3;
                    break;
            }
            if (Utility.Randomizer.Int(12+powerup+difficultyTerm) == 1)
            {
                // VelnefenMode overrides the type to xtraLife after the drop is decided, so it
                // changes what drops but not how often.
                if ((GameObjects.VelnefenMode)) powerup = (int)PowerUps.xtraLife;

                // The roll becomes the type by a cast to PowerUps, so the roll range has to stay
                // inside that enum's values.
                PowerUp newPowerUp = new PowerUp(x, y, (PowerUps)powerup);


                GameObjects.powerUps.Add(newPowerUp);
            }
        }

        public static float GetPanFromX(float x)
        {
            // Maps x across the safe area to a stereo pan: -1 at the left edge, 0 in the middle
            // and 1 at the right, clamped outside that range. For a safe area from 64 to 1216, x
            // 640 gives 576/1152 = 0.5, so the pan is 0.
            float screenRange;
            float pan;
            int leftSide;
            int rightSide;

            leftSide = Utility.SafeArea.safeArea.Left;
            rightSide = Utility.SafeArea.safeArea.Right;

            screenRange = rightSide - leftSide;
            x = x - leftSide;
            pan = x / screenRange;

            return Utility.Limit.Float((pan * 2) - 1, -1, 1);
        }
        #endregion
    }
}
