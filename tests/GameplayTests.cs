/*
 * Plays arcade and co-op games through the shared TestGame and checks the rules behind them by
 * setting GameObjects fields and calling GameTasks, Regen and Recycler directly. Most tests start
 * a game from the menus first, so the board, balls and players exist before score, lives, level or
 * bricks are changed; the harness then runs frames and reads back what the game loop left. Saved
 * games and high scores are checked as files under TestGame.SavedGames.
 */
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Aardvark.Players;
using Xunit;

namespace Aardvark.Tests
{
    /// <summary>
    /// Arcade games from the menus, and the rules of play they rest on.
    /// </summary>
    public class GameplayTests
    {
        /// <summary>
        /// Shared with EditorTests; whatever a test leaves in GameObjects carries into the next, so
        /// each test sets the fields it relies on.
        /// </summary>
        readonly TestGame game = TestGame.Instance;

        /// <summary>
        /// Empties every cell without waiting for the level end that BeatLevel waits for, so only
        /// bricks placed afterwards remain.
        /// </summary>
        static void Clear()
        {
            for (int x = 0; x < Levels.gridWidth; x++)
                for (int y = 0; y < Levels.gridHeight; y++)
                    GameObjects.board.bricks[x, y] = -1;
        }

        [Fact]
        public void ArcadeGameMovesLaunchesBreaksBricksAndGoesOnToTheNextLevel()
        {
            // The first level of a Hard game is Hello Aardvark, with the paddle at Player.TOP.
            game.StartGame("Tester", "Arcade", "Hard");
            Assert.Equal(Difficulty.Hard, GameObjects.difficulty);
            Assert.Equal("Hello Aardvark", GameObjects.board.name);
            Player player = GameObjects.players.Single();
            Ball ball = GameObjects.balls.Single();
            Assert.Equal(Player.TOP, (int)player.vector.Y);

            float x = player.vector.X;
            // Ten held frames move the paddle 100 pixels, 10 a frame, and a ball not yet launched
            // keeps to the paddle's centre.
            game.Hold(10, Keys.Left);
            Assert.Equal(x - 100, player.vector.X);
            Assert.Equal(player.centerX, ball.centerOfBallX);

            // Space launches: spawnCounter drops to 0, the ball heads up, and it must score within
            // 600 frames.
            game.Press(Keys.Space);
            Assert.Equal(0, ball.spawnCounter);
            game.FramesUntil(() => ball.velocity.Y < 0);
            game.FramesUntil(() => GameObjects.score > 0, 600);

            game.BeatLevel();
            Assert.Equal(1, GameObjects.currentLevel);
            Assert.Equal("Armour Plating", GameObjects.board.name);
            // The least accepted is 25 + (100 + 500 + 1000) * 3 = 4825, using the bonus parts
            // named in the level-end test below and Hard's multiplier of 3.
            Assert.True(GameObjects.score >= 25 + (100 + 500 + 1000) * 3);
        }

        [Fact]
        public void CoOpTakesASecondControllerAndBothPaddlesShareTheLives()
        {
            game.ToMainMenu("Tester");
            // Co-op first shows a message box; A on controller Two joins before the difficulty
            // menu.
            game.ChooseAll("Arcade Levels", "2 Player Co-Op Arcade Game");
            Assert.IsType<MessageBoxScreen>(game.Focused);
            game.Press(Buttons.A, PlayerIndex.Two);
            game.ChooseAll("Normal");
            game.EnterGame();

            Assert.Equal(GameMode.coOp, GameObjects.gameMode);
            // Players come in controller order, each with a ball, player one's paddle on the left.
            Assert.Equal(new[] { PlayerIndex.One, PlayerIndex.Two }, GameObjects.players.Select(p => p.PlayerIndex));
            Assert.Equal(2, GameObjects.balls.Count);
            Assert.True(GameObjects.players[0].vector.X < GameObjects.players[1].vector.X);

            // Losing both balls costs one shared life, leaving 1, and the two balls come back.
            game.LoseBalls();
            Assert.Equal(1, GameObjects.lives);
            Assert.Equal(2, GameObjects.balls.Count);

            // One press of Space moves both players on by one level.
            game.BeatLevel();
            Assert.Equal(1, GameObjects.currentLevel);
        }

        [Fact]
        public void GameOverRecordsTheSignedInScoreAndAsksGuestsToSignIn()
        {
            // A signed-in game over puts the score first in the Normal arcade table under the
            // gamertag and writes it to highscores-arcade.xml.
            game.StartGame("Tester", "Arcade", "Normal");
            GameObjects.score = 123400;
            GameObjects.lives = 0;
            game.LoseBalls();
            game.FramesUntil(() => game.Focused is HighScoreScreen);
            game.Frames(1);
            HighScore top = GameObjects.highScoreTables[HighScoreMode.arcadeNormal].list[0];
            Assert.Equal(new object[] { 123400, "Tester" }, new object[] { top.score, top.name });
            Assert.Contains("123400", File.ReadAllText(Path.Combine(TestGame.SavedGames, "highscores-arcade.xml")));

            // A guest game over asks to sign in; Gamer.SignedInGamers rereads XNA_SIGNED_IN_GAMERS
            // on each access, so setting it before Space signs in Late Joiner, whose name then
            // tops the Easy table.
            game.StartGame(null, "Arcade", "Easy");
            GameObjects.score = 54321;
            GameObjects.lives = 0;
            game.LoseBalls();
            game.FramesUntil(() => game.Focused is MessageBoxScreen);
            System.Environment.SetEnvironmentVariable("XNA_SIGNED_IN_GAMERS", "Late Joiner");
            game.Press(Keys.Space);
            game.Frames(2);
            Assert.Equal("Late Joiner", GameObjects.highScoreTables[HighScoreMode.arcadeEasy].list[0].name);
        }

        [Fact]
        public void GameIsSavedOnEnteringTheFifthLevelAndOfferedAgain()
        {
            // Save names join gamertag, mode and difficulty; File.Delete does nothing when the
            // file is absent, so a first run works too.
            string save = Path.Combine(TestGame.SavedGames, "Saver_arcade_Normal.xml");
            File.Delete(save);
            game.StartGame("Saver", "Arcade", "Normal");
            // Beating level index 4 enters index 5, Second Wind, and that entry writes the save.
            GameObjects.currentLevel = 4;
            game.BeatLevel();
            Assert.True(File.Exists(save));
            Assert.Equal("Second Wind", GameObjects.board.name);

            game.ToMainMenu("Saver");
            // The same mode and difficulty offer the save in a message box; Space accepts and play
            // resumes at 5.
            game.ChooseAll("Arcade Levels", "Single Player Arcade Game", "Normal");
            Assert.IsType<MessageBoxScreen>(game.Focused);
            game.Press(Keys.Space);
            game.EnterGame();
            Assert.Equal(5, GameObjects.currentLevel);
            Assert.Equal("Second Wind", GameObjects.board.name);

            // A loss later, at level 7, leaves the save as it was: after the high-score screen the
            // offer returns and resumes at 5 with 2 lives.
            GameObjects.currentLevel = 7;
            GameObjects.lives = 0;
            game.LoseBalls();
            game.FramesUntil(() => game.Focused is HighScoreScreen);
            game.Press(Keys.Space);
            Assert.IsType<MessageBoxScreen>(game.Focused);
            game.Press(Keys.Space);
            game.EnterGame();
            Assert.Equal(5, GameObjects.currentLevel);
            Assert.Equal(2, GameObjects.lives);
        }

        [Fact]
        public void BeatingTheLastLevelWinsAndEndsTheGame()
        {
            game.StartGame("Tester", "Arcade", "Easy");
            // Beating the last level ends the game with lives pushed below -1000, and Space after
            // the high-score screen goes to the title.
            GameObjects.currentLevel = Levels.Count - 1;
            game.BeatLevel();
            game.FramesUntil(() => game.Focused is HighScoreScreen);
            Assert.True(GameObjects.lives < -1000);
            game.Press(Keys.Space);
            Assert.IsType<TitleScreen>(game.Focused);
        }

        [Fact]
        public void PauseResumesOrQuitsToTheMainMenu()
        {
            game.StartGame("Tester", "Arcade", "Normal");
            // The trial pause menu puts Purchase Full Game! between Resume and Quit Game.
            PauseMenuScreen pause = game.Pause();
            Assert.Equal(new[] { "Resume", "Purchase Full Game!", "Quit Game" }, TestGame.MenuTexts(pause));
            Ball ball = GameObjects.balls.Single();
            // While paused, five frames leave the ball's spawnCounter unchanged.
            int spawnCounter = ball.spawnCounter;
            game.Frames(5);
            Assert.Equal(spawnCounter, ball.spawnCounter);

            // Resume is selected when the menu opens, so Space resumes and the counter falls
            // again.
            game.Press(Keys.Space);
            game.FramesUntil(() => game.Focused is GameplayScreen);
            game.Frames(1);
            Assert.True(ball.spawnCounter < spawnCounter);

            game.Pause();
            game.ChooseAll("Quit Game");
            game.Press(Keys.Space);
            game.FramesUntil(() => game.Focused is MainMenuScreen);
            // Quitting takes the gameplay screen off the stack.
            Assert.Empty(game.Screens.OfType<GameplayScreen>());
        }

        [Fact]
        public void BricksScoreAndChangeByKind()
        {
            // Builds an arcade round without menus: textures loaded, GameObjects initialised, then
            // a new round.
            Resources.Textures.Load(game.Content);
            GameObjects.InitializeAll(GameMode.arcade);
            GameTasks.NewRound();
            // Each index across the three arrays is one case: brick before the hit, after it, and
            // points. White turns Silver for 50, Silver turns Gray for 50, Gray, 4 and 11 break
            // for 25, and 15 stays with no points.
            int[] before = { GameObjects.BlockValue(Color.White), GameObjects.BlockValue(Color.Silver), GameObjects.BlockValue(Color.Gray), 4, 15, 11 };
            int[] after = { GameObjects.BlockValue(Color.Silver), GameObjects.BlockValue(Color.Gray), -1, -1, 15, -1 };
            int[] points = { 50, 50, 25, 25, 0, 25 };
            for (int i = 0; i < before.Length; i++)
            {
                GameObjects.board.bricks[2, 2] = before[i];
                int score = GameObjects.score;
                GameTasks.BrickCollide(300, 2, 2, false, true);
                Assert.Equal(after[i], GameObjects.board.bricks[2, 2]);
                Assert.Equal(points[i], GameObjects.score - score);
            }

            // Dynamite breaks at once, queuing three explosion delays and one explosion.
            GameObjects.board.bricks[0, 0] = GameObjects.BlockValue(GameObjects.dynamiteColor);
            GameTasks.BrickCollide(300, 0, 0, false, true);
            Assert.Equal(-1, GameObjects.board.bricks[0, 0]);
            Assert.Equal(3, GameObjects.explosionDelays.Count);
            Assert.Single(GameObjects.explosions);
        }

        [Fact]
        public void DynamiteSetsOffItsNeighboursThroughExplosionDelays()
        {
            game.StartGame("Tester", "Arcade", "Normal");
            // Clearing first leaves only the placed bricks for the blasts to reach.
            Clear();
            int dynamite = GameObjects.BlockValue(GameObjects.dynamiteColor);
            GameObjects.board.bricks[5, 5] = dynamite;
            GameObjects.board.bricks[6, 5] = dynamite;
            GameObjects.board.bricks[7, 6] = 4;
            GameObjects.board.bricks[9, 9] = 4;
            // [6,5] is next to [5,5], and [7,6] is next to [6,5] but two columns from [5,5], so
            // its loss shows the chain passing through the second dynamite; [9,9] is out of reach
            // and stays.
            GameTasks.BrickCollide(300, 5, 5, false, false);
            // After 7 frames the neighbour still stands, so it waits on its delay; by 27 frames
            // every delay has run out.
            game.Frames(7);
            Assert.Equal(dynamite, GameObjects.board.bricks[6, 5]);
            game.Frames(20);
            Assert.Equal(-1, GameObjects.board.bricks[6, 5]);
            Assert.Equal(-1, GameObjects.board.bricks[7, 6]);
            Assert.Equal(4, GameObjects.board.bricks[9, 9]);
            Assert.Empty(GameObjects.explosionDelays);
        }

        [Fact]
        public void SwitchBlocksSwapAfterTheirCountdownAndRegenBlocksComeBack()
        {
            game.StartGame("Tester", "Arcade", "Normal");
            int on = GameObjects.switchBlockOn;
            GameObjects.board.bricks[3, 3] = on;
            // A hit on the active switch block starts a countdown of 49.
            GameTasks.BrickCollide(300, 3, 3, false, false);
            Assert.Equal(49, GameObjects.switchCountDown);
            // After 48 frames nothing has swapped; the 49th swaps them, so the old on value
            // becomes switchBlockOff.
            game.Frames(48);
            Assert.Equal(on, GameObjects.switchBlockOn);
            game.Frames(1);
            Assert.Equal(on, GameObjects.switchBlockOff);

            // Regen counts its own update calls, not frames: after hit(4,4), 1000 updates leave
            // the cell at -50 and 50 more bring it to 0.
            Regen.init();
            Regen.hit(4, 4);
            for (int i = 0; i < 1000; i++)
                Regen.update();
            Assert.Equal(-50, Regen.regenBricks[4, 4]);
            for (int i = 0; i < 50; i++)
                Regen.update();
            Assert.Equal(0, Regen.regenBricks[4, 4]);
        }

        [Fact]
        public void PowerUpsCaughtByThePaddleTakeEffect()
        {
            game.StartGame("Tester", "Arcade", "Normal");
            Player player = GameObjects.players.Single();
            game.Press(Keys.Space);
            game.Frames(2);

            // Spawns a pickup 40 pixels above the paddle top and 16 left of its centre, then waits
            // up to 60 frames for it to leave the list, the sign it was caught.
            PowerUp Drop(PowerUps type)
            {
                PowerUp powerUp = Recycler.newPowerUp(0, 0, type);
                powerUp.vector = new Vector2(player.centerX - 16, Player.TOP - 40);
                GameObjects.powerUps.Add(powerUp);
                game.FramesUntil(() => !GameObjects.powerUps.Contains(powerUp), 60);
                return powerUp;
            }

            int lives = GameObjects.lives;
            // An extra life adds 1 to lives; three-ball adds 2 balls.
            Drop(PowerUps.xtraLife);
            Assert.Equal(lives + 1, GameObjects.lives);

            int balls = GameObjects.balls.Count;
            Drop(PowerUps.threeBall);
            Assert.Equal(balls + 2, GameObjects.balls.Count);

            // Six wide-paddle catches are expected to leave growLevel at MAX_GROW_LEVEL and the
            // width at START_WIDTH + MAX_GROW_LEVEL * GROW_WIDTH.
            for (int i = 0; i < 6; i++)
                Drop(PowerUps.widePaddle);
            Assert.Equal(Player.MAX_GROW_LEVEL, player.growLevel);
            Assert.Equal(Player.START_WIDTH + Player.MAX_GROW_LEVEL * Player.GROW_WIDTH, player.size.Width);

            // The gun paddle fires two shots on one Space, and the guns go after GUN_TIME frames.
            Drop(PowerUps.gunPaddle);
            Assert.True(player.hasGuns);
            game.Press(Keys.Space);
            Assert.Equal(2, GameObjects.pewPewPews.Count);
            game.Frames(Player.GUN_TIME);
            Assert.False(player.hasGuns);

            int score = GameObjects.score;
            // A points pickup is expected to give at least 600.
            Drop(PowerUps.points);
            Assert.True(GameObjects.score - score >= 600);
        }

        [Fact]
        public void LevelEndBonusAddsThenMultipliesByDifficultyAndStreak()
        {
            game.StartGame("Tester", "Arcade", "Hard");
            // Starting from a streak of 1; the added ball marked powerBall supplies the 250 in the
            // sum below.
            GameObjects.winningStreak = 1;
            GameObjects.balls.Add(Recycler.newBall(new Vector2(600, 400), false, null));
            GameObjects.balls.Last().powerBall = true;
            int score = GameObjects.score;
            game.BeatLevel();
            // One waiting ball (100) and one bomb ball (250), no life or ball lost (500, 1000), Hard x3, streak x2.
            Assert.Equal((100 + 250 + 500 + 1000) * 3 * 2, GameObjects.score - score);
            // The expected gain is 1850 * 3 * 2 = 11100, and the streak rises to 2.
            Assert.Equal(2, GameObjects.winningStreak);
        }

        [Fact]
        public void LosingABallCostsALifeAndTheLastOneEndsTheGame()
        {
            game.StartGame("Tester", "Arcade", "Normal");
            // With 1 life, losing the balls uses it up, but play goes on at 0 with diedOnLevel
            // set.
            GameObjects.lives = 1;
            game.LoseBalls();
            Assert.Equal(0, GameObjects.lives);
            Assert.True(GameObjects.diedOnLevel);
            Assert.IsType<GameplayScreen>(game.Focused);
            game.LoseBalls();
            // Losing again ends the game; the assert accepts the game-over flag or either
            // following screen, whichever the one frame LoseBalls runs has reached.
            Assert.True(GameObjects.gameOverMan || game.Focused is HighScoreScreen || game.Focused is LoadingScreen);
            game.FramesUntil(() => game.Focused is HighScoreScreen);
        }

        [Fact]
        public void ABonusLifeDropsEachTimeTheScorePassesTheNextIncrement()
        {
            game.StartGame("Tester", "Arcade", "Normal");
            // Cleared so the only pickup after the frame is the bonus life.
            GameObjects.powerUps.Clear();
            // With increment N, a score of N + 25 passes N, so one frame drops one extra life and
            // moves nextScore to 2N.
            GameObjects.score = Constants.BONUS_ITEM_INCREMENT + 25;
            game.Frames(1);
            Assert.Equal(PowerUps.xtraLife, GameObjects.powerUps.Single().type);
            Assert.Equal(2 * Constants.BONUS_ITEM_INCREMENT, GameObjects.nextScore);
        }

        [Fact]
        public void ResumingRoundsDownToTheStartOfTheGroupOfFive()
        {
            game.StartGame("Rounder", "Arcade", "Easy");
            // Saved at level 8, the load returns at 5, 8 rounded down to a multiple of 5, with the
            // score whole; Hard has no save, so its load returns false.
            GameObjects.currentLevel = 8;
            GameObjects.score = 4321;
            GameTasks.SaveGame();
            GameObjects.currentLevel = 0;
            Assert.True(GameTasks.LoadGame(GameMode.arcade, Difficulty.Easy));
            Assert.Equal(5, GameObjects.currentLevel);
            Assert.Equal(4321, GameObjects.score);
            Assert.False(GameTasks.LoadGame(GameMode.arcade, Difficulty.Hard));

            // A write that fails, as on a full disk, leaves the previous save whole.
            string temp = Path.Combine(TestGame.SavedGames, "Rounder_arcade_Easy.tmp");
            // The .tmp name points at /dev/full, where every write fails for lack of space, so the
            // test relies on SaveGame writing through this name first; with the link deleted, the
            // save from level 8 still loads at 5.
            File.CreateSymbolicLink(temp, "/dev/full");
            GameObjects.currentLevel = 1;
            GameTasks.SaveGame();
            File.Delete(temp);
            Assert.True(GameTasks.LoadGame(GameMode.arcade, Difficulty.Easy));
            Assert.Equal(5, GameObjects.currentLevel);
        }
    }
}
