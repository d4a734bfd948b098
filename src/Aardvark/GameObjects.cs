/*
 * Holds the game's shared static state: the live and editor boards, lists of balls, shots,
 * explosions and power-ups, the players, score, lives, volume settings and the high-score tables.
 * InitializeAll resets the per-game part of that state before a new game, and on its first call it
 * also creates the six high-score tables and loads scores. Brick codes in a Board are indexes into
 * a block color table. BlockColor maps a code to a color and BlockValue maps a color back, which
 * is how the switch-block codes are derived. The players list and the single player property fill
 * each other in lazily.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Utility;
using System.Xml.Serialization;
using Aardvark.Players;

namespace Aardvark
{
    public static class GameObjects
    {
        public static StorageDevices.Manager deviceManager;

        public static List<BossShot> bossShots = new List<BossShot>();
        /// <summary>
        /// Filled once by InitializeAll, with one table per game mode and difficulty pair.
        /// </summary>
        public static Dictionary<HighScoreMode, HighScores> highScoreTables = new Dictionary<HighScoreMode, HighScores>();

        /// <summary>
        /// Replaced with a new random value on every InitializeAll.
        /// </summary>
        public static int gameId = 0;

        /// <summary>
        /// Initialize GameObjects, all GameComponents and SOME variables
        /// </summary>
        /// <param name="gameMode">New GameMode to run</param>
        public static void InitializeAll(GameMode gameMode)
        {
            // Delegates with newGame set to true; the two-argument overload never reads that flag.
            InitializeAll(gameMode, true);
        }

        /// <summary>
        /// Initialize GameObjects, all GameComponents and SOME variables
        /// </summary>
        /// <param name="gameMode">New GameMode to run</param>
        /// <param name="newGame">Not used</param>
        public static void InitializeAll(GameMode gameMode, bool newGame)
        {
            VibratorManager.Stop();

            /* Setup highscore tables */
            if (highScoreTables.Count == 0)
            {
                // Runs only while the dictionary is empty, so the six tables are added once per
                // process and a repeated Add with the same key can't throw. LoadScores runs after
                // all six exist.
                highScoreTables.Add(HighScoreMode.arcadeEasy, new HighScores(GameMode.arcade, Difficulty.Easy));
                highScoreTables.Add(HighScoreMode.arcadeNormal, new HighScores(GameMode.arcade, Difficulty.Normal));
                highScoreTables.Add(HighScoreMode.arcadeHard, new HighScores(GameMode.arcade, Difficulty.Hard));
                highScoreTables.Add(HighScoreMode.coOpEasy, new HighScores(GameMode.coOp, Difficulty.Easy));
                highScoreTables.Add(HighScoreMode.coOpNormal, new HighScores(GameMode.coOp, Difficulty.Normal));
                highScoreTables.Add(HighScoreMode.coOpHard, new HighScores(GameMode.coOp, Difficulty.Hard));

                GameTasks.LoadScores();
            }

            GameTasks.InitializeBoard();

            foreach (Player player in players)
            {
                player.Initialize();
            }

            quitPrompt = false;
            quitGame = false;
            // A new game always starts with 2 lives, whatever the field initializer says.
            lives = 2;
            levelBeat = false;
            currentLevel = 0;
            switchBlocks = false;
            score = 0;

            explosions.Clear();
            explosionDelays.Clear();
            pewPewPews.Clear();

            GameObjects.gameMode = gameMode;

            switchCountDown = 0;

            gameOverMan = false;
            freezeForScreenShot = false;
            
            diedOnLevel = false;
            ballLostOnLevel = false;
            winningStreak = 0;

            needToAddScoreToHighScoresMaybe = false;
            
            // Resets the bonus threshold to the same starting value as the field initializer.
            nextScore = Constants.BONUS_ITEM_INCREMENT;
            levelEndInProgress = false;

            gameId = Utility.Randomizer.Int(Int32.MinValue, Int32.MaxValue);

            bossShots.Clear();
        }

        public static ScreenManager screenManager = null;

        public static bool levelEndInProgress = false;

        public static bool diedOnLevel = false;
        public static bool ballLostOnLevel = false;
        public static int winningStreak = 0;

        /// <summary>
        /// Toggled by the options menu; InitializeAll leaves it unchanged.
        /// </summary>
        public static bool VelnefenMode = false;

        public static bool gameOverMan = false;

        public static bool returnToEditor = false;
        public static bool unsavedLevel = false;

        private static int _musicVolume = 2;
        /// <summary>
        /// value % 5 wraps the options menu's increment from 4 back to 0, and the clamp to
        /// 0..SoundEffectVolume.max turns a negative remainder such as -1 % 5 = -1 into 0. The
        /// result always stays within 0..4, the range OptionsMenuScreen's label table needs.
        /// </summary>
        public static int musicVolume { get { return _musicVolume; } set { _musicVolume = (value % 5); _musicVolume = Limit.Int(_musicVolume, 0, (int)SoundEffectVolume.max); } }
        private static int _soundVolume = 2;
        /// <summary>
        /// Same wrap-and-clamp rule as musicVolume.
        /// </summary>
        public static int soundVolume { get { return _soundVolume; } set { _soundVolume = (value % 5); _soundVolume = Limit.Int(_soundVolume, 0, (int)SoundEffectVolume.max); } }
        private static int _voiceVolume = 2;
        /// <summary>
        /// Same wrap-and-clamp rule as musicVolume.
        /// </summary>
        public static int voiceVolume { get { return _voiceVolume; } set { _voiceVolume = (value % 5); _voiceVolume = Limit.Int(_voiceVolume, 0, (int)SoundEffectVolume.max); } }


        public static bool waitToReleaseButton = true;

        public static bool needToAddScoreToHighScoresMaybe = false;

        public static Difficulty difficulty = Difficulty.Normal;

        private static int _score = 0;
        public static int score { get { return _score; } set { _score = value; } }


        public static int nextScore = Constants.BONUS_ITEM_INCREMENT;


        public static int lives = 0;

        public static GameMode gameMode = GameMode.arcade;

        public static int numberOfPlayers
        {
            get
            {
                // Both co-op modes count as two players; every other mode counts as one.
                if (gameMode == GameMode.coOp || gameMode == GameMode.customCoOp)
                    return 2;

                return 1;
            }
        }

        public static bool freezeForScreenShot = false;

        public static bool quitPrompt = false;
        public static bool quitGame = false;

        public static bool promptForStorageDevice = false;

        public static bool levelBeat = false;

        public static bool switchBlocks = false;
        public static int currentLevel = 0;


        public static Color blankBrickColor = Color.Transparent;
        public static Color ballCaseColor = new Color(255, 255, 255, 0);
        public static Color switchBlock1Color = Color.Chocolate;
        public static Color switchBlock2Color = Color.Chartreuse;
        public static Color dynamiteColor = Color.Yellow;
        /// <summary>
        /// The regen on and off colors differ only in blue (253 vs 254), and BlockValue compares
        /// exact colors, so they must stay distinct. The off color is not in the block table, so
        /// BlockValue returns -1 for it.
        /// </summary>
        public static Color regenBlockOnColor = new Color(Byte.MaxValue, 0, 253);
        public static Color regenBlockOffColor = new Color(Byte.MaxValue, 0, 254);
        public static Color bossBlockColor = new Color(80, 1, 1, 254);

        /// <summary>
        /// While nonzero, PewPewPew shots pass through the switch-on blocks as well as the
        /// switch-off ones.
        /// </summary>
        public static byte switchCountDown = 0;

        public static List<Ball> balls = new List<Ball>();
        public static List<PewPewPew> pewPewPews = new List<PewPewPew>();
        public static List<Explosion> explosions = new List<Explosion>();
        public static List<ExplosionDelay> explosionDelays = new List<ExplosionDelay>();
        public static List<PowerUp> powerUps = new List<PowerUp>();
        public static Board board = new Board();
        /// <summary>
        /// Kept separate from board, so a test game on board leaves the level being edited
        /// untouched.
        /// </summary>
        public static Board editorBoard = new Board();

        /// <summary>
        /// A brick code is an index into this table: 18 entries, codes 0..17. Ball case is 11, the
        /// switch blocks are 12 and 13, dynamite is 14, Gold is 15, regen-on is 16 and boss is 17.
        /// The named colors above must stay declared earlier, because static initializers run in
        /// textual order.
        /// </summary>
        private static Color[] _blockColor = { Color.White, Color.Silver, Color.Gray, 
                                                new Color(120, 160, 150), new Color(60, 220, 20), new Color(220, 100, 20), 
                                                Color.DeepSkyBlue, Color.Tomato, Color.Purple, Color.AntiqueWhite, new Color(150, 100, 30),
                                                ballCaseColor,
                                                switchBlock1Color, switchBlock2Color, dynamiteColor,

                                                Color.Gold, regenBlockOnColor,
                                                bossBlockColor};

        /// <summary>
        /// Lists 16 of the 18 codes; codes 2 and 17 do not appear.
        /// </summary>
        public static int[] BlockColorReorder = {  4,5,6,
                                                   7,8,9,
                                                   3,
                                                   10,11,12,
                                                   13,14,16,
                                                   1,0,15
                                                 };
        /// <summary>
        /// Codes wrap modulo the table length, so 18 maps to 0 (White) and 20 to 2. Any negative
        /// code, such as the empty cell -1, returns Gold, the same color as code 15.
        /// </summary>
        public static Color BlockColor(int colorNumber)
        {
            if (colorNumber >= 0)
                return _blockColor[colorNumber % (_blockColor.GetUpperBound(0) + 1)];

            return Color.Gold;
        }

        /// <summary>
        /// Scans codes 0..maxBlockColorNumber, compares exact RGBA values and returns the first
        /// match, so a color listed twice would map to its lower code.
        /// </summary>
        public static int BlockValue(Color color)
        {
            for (int colorNumber = 0; colorNumber <= maxBlockColorNumber; colorNumber++)
            {
                if(BlockColor(colorNumber) == color)
                {
                    return colorNumber;
                }
            }


            return -1; // No match
        }

        public static int maxBlockColorNumber { get { return _blockColor.GetUpperBound(0); } }

        /// <summary>
        /// Returns code 12 when switchBlocks is true and 13 otherwise; switchBlockOff always
        /// returns the other one, so flipping switchBlocks swaps the two.
        /// </summary>
        public static int switchBlockOn
        {
            get
            {
                if (switchBlocks)
                    return BlockValue(switchBlock1Color);
                else
                    return BlockValue(switchBlock2Color);
            }
        }

        public static int switchBlockOff
        {
            get
            {
                if (!switchBlocks)
                    return BlockValue(switchBlock1Color);
                else
                    return BlockValue(switchBlock2Color);
            }
        }

        /// <summary>
        /// Brick hit box: the cell's draw position shifted 2 pixels up and left, sized BLOCK_WIDTH
        /// by BLOCK_HEIGHT. PewPewPew tests its shots against it.
        /// </summary>
        public static Rectangle bricktangle(int x, int y)
        {
            return Resources.Textures.DrawingRectangle(
                    GameTasks.GetBoardDrawX(x) - 2, GameTasks.GetBoardDrawY(y) - 2,
                    Constants.BLOCK_WIDTH, Constants.BLOCK_HEIGHT
                );
        }

        /// <summary>
        /// Shifted 4 pixels up and left, with a fixed 66 by 29 size instead of the block constants.
        /// </summary>
        public static Rectangle bricktangleEncased(int x, int y)
        {
            return Resources.Textures.DrawingRectangle(
                    GameTasks.GetBoardDrawX(x) - 4, GameTasks.GetBoardDrawY(y) - 4,
                    66, 29
                );
        }

        private static List<Player> _players = new List<Player>();

        public static List<Player> players
        {
            get
            {
                // Seeds an empty list with player when that is set. When _player is null, the
                // player getter sees an empty list and returns null, so the two getters never call
                // each other in a loop.
                if(_players.Count == 0 && player != null)
                {
                    _players.Add(player);
                }
                return _players;
            }
            set
            {
                _players = value;
            }
        }

        /// <summary>
        /// Leaves _player set, so the next read of players puts it back into the list.
        /// </summary>
        public static void ClearPlayers()
        {
            _players.Clear();
        }

        private static Player _player;
        public static Player player
        {
            get
            {
                // Falls back to the first listed player only when none was assigned directly.
                if(_player == null && _players.Count > 0)
                {
                    _player = players[0];
                }
                return _player;
            }
            set
            {
                _player = value;
            }
        }

    }
}
