using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Aardvark.Tests
{
    /// <summary>
    /// Runs the real Game1 frame by frame at 60 frames a second of game time, and presses keys or
    /// buttons on the screen that has the input, as ScreenManager hands it on. Saved files go to a
    /// fresh HOME.
    /// </summary>
    internal class TestGame : Game1
    {
        static TestGame instance;
        TimeSpan total;

        public static TestGame Instance
        {
            get
            {
                if (instance == null)
                {
                    string home = Path.Combine(Path.GetTempPath(), "aardvark-tests-" + Guid.NewGuid().ToString("N"));
                    Directory.CreateDirectory(home);
                    Environment.SetEnvironmentVariable("HOME", home);
                    Environment.SetEnvironmentVariable("XNA_SIGNED_IN_GAMERS", null);
                    instance = new TestGame();
                    instance.RunOneFrame();
                }
                return instance;
            }
        }

        public static string SavedGames
        {
            get { return Path.Combine(Environment.GetEnvironmentVariable("HOME"), "SavedGames", "Aardvark"); }
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                GameTime gameTime = new GameTime(total, TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60));
                total += gameTime.ElapsedGameTime;
                Update(gameTime);
                Draw(gameTime);
            }
        }

        /// <summary>
        /// Runs frames until the condition holds, failing after the limit.
        /// </summary>
        public void FramesUntil(Func<bool> condition, int limit = 2000)
        {
            for (int i = 0; i < limit && !condition(); i++)
                Frames(1);
            Assert.True(condition(), "not reached in " + limit + " frames; screens: " + ScreenNames);
        }

        public GameScreen[] Screens { get { return GameObjects.screenManager.GetScreens(); } }

        public string ScreenNames { get { return string.Join(", ", Screens.Select(s => s.GetType().Name)); } }

        public T Top<T>() where T : GameScreen
        {
            return Screens.OfType<T>().LastOrDefault();
        }

        /// <summary>
        /// The screen that ScreenManager would give the input to: the top one that is coming on or
        /// active.
        /// </summary>
        public GameScreen Focused
        {
            get
            {
                return Screens.Reverse().FirstOrDefault(s => s.ScreenState == ScreenState.TransitionOn || s.ScreenState == ScreenState.Active);
            }
        }

        /// <summary>
        /// Starts again from the program's first screen, pressing Space through the logo so the
        /// title is up, with nobody playing yet.
        /// </summary>
        public void Restart(string signedInGamers = null)
        {
            Environment.SetEnvironmentVariable("XNA_SIGNED_IN_GAMERS", signedInGamers);
            foreach (GameScreen screen in Screens)
                GameObjects.screenManager.RemoveScreen(screen);
            Players.Manager.ClearPlayers();
            GameObjects.player = null;
            GameObjects.screenManager.AddScreen(new LogoScreen());
            Frames(2);
            Press(Keys.Space);
            FramesUntil(() => Focused is TitleScreen);
        }

        /// <summary>
        /// From the program's start to the main menu, past the sign-in reminder that guests get.
        /// </summary>
        public MainMenuScreen ToMainMenu(string signedInGamers = null)
        {
            Restart(signedInGamers);
            Press(Keys.Space);
            if (Focused is MessageBoxScreen)
                Press(Keys.Space);
            FramesUntil(() => Focused is MainMenuScreen);
            return (MainMenuScreen)Focused;
        }

        /// <summary>
        /// Picks each menu entry in turn, then waits for the next menu.
        /// </summary>
        public void ChooseAll(params string[] entries)
        {
            foreach (string entry in entries)
            {
                FramesUntil(() => Focused is MenuScreen);
                Choose(entry);
            }
        }

        /// <summary>
        /// From the start to a one-player game on the difficulty, the first ball waiting.
        /// </summary>
        public GameplayScreen StartGame(string signedInGamers, string kind, string difficulty)
        {
            ToMainMenu(signedInGamers);
            ChooseAll(kind + " Levels", "Single Player " + kind + " Game", difficulty);
            return EnterGame();
        }

        /// <summary>
        /// Presses through the loading screen into the game.
        /// </summary>
        public GameplayScreen EnterGame()
        {
            FramesUntil(() => Focused is LoadingScreen);
            Frames(40);
            Press(Keys.Space);
            FramesUntil(() => Focused is GameplayScreen && Focused.ScreenState == ScreenState.Active);
            return (GameplayScreen)Focused;
        }

        /// <summary>
        /// Escape once any earlier pause menu has gone, as a player waits for it to fade.
        /// </summary>
        public PauseMenuScreen Pause()
        {
            FramesUntil(() => !Screens.OfType<PauseMenuScreen>().Any() && (Focused is GameplayScreen || Focused is EditorScreen));
            Press(Keys.Escape);
            return Assert.IsType<PauseMenuScreen>(Focused);
        }

        /// <summary>
        /// Breaks every brick that has to go, then runs the level-end tally and presses on.
        /// </summary>
        public void BeatLevel()
        {
            int level = GameObjects.currentLevel;
            for (int x = 0; x < Levels.gridWidth; x++)
                for (int y = 0; y < Levels.gridHeight; y++)
                    GameObjects.board.bricks[x, y] = -1;
            FramesUntil(() => GameObjects.levelBeat);
            FramesUntil(() => { Frames(20); Press(Keys.Space); return GameObjects.currentLevel != level || GameObjects.gameOverMan || GameObjects.returnToEditor || !(Focused is GameplayScreen); });
        }

        /// <summary>
        /// Every ball falls out of play.
        /// </summary>
        public void LoseBalls()
        {
            foreach (Ball ball in GameObjects.balls)
                ball.dead = true;
            Frames(1);
        }

        /// <summary>
        /// A key pressed and let go on player one's keyboard.
        /// </summary>
        public void Press(Keys key, params Keys[] held)
        {
            InputState input = new InputState();
            input.LastKeyboardStates[0] = new KeyboardState(held);
            input.CurrentKeyboardStates[0] = new KeyboardState(held.Concat(new[] { key }).ToArray());
            Give(input);
        }

        /// <summary>
        /// A button pressed and let go on a controller.
        /// </summary>
        public void Press(Buttons button, PlayerIndex playerIndex = PlayerIndex.One)
        {
            InputState input = new InputState();
            input.CurrentGamePadStates[(int)playerIndex] = new GamePadState(new GamePadThumbSticks(), new GamePadTriggers(), new GamePadButtons(button), new GamePadDPad());
            Give(input);
        }

        /// <summary>
        /// Keys held down for a number of frames.
        /// </summary>
        public void Hold(int frames, params Keys[] keys)
        {
            InputState input = new InputState();
            input.LastKeyboardStates[0] = new KeyboardState(keys);
            input.CurrentKeyboardStates[0] = new KeyboardState(keys);
            for (int i = 0; i < frames; i++)
                Give(input);
        }

        /// <summary>
        /// Hands the input to the focused screen, then lets go in the frame after.
        /// </summary>
        public void Give(InputState input)
        {
            GameScreen screen = Focused;
            Assert.NotNull(screen);
            screen.HandleInput(input);
            Frames(1);
        }

        /// <summary>
        /// Presses Down until the menu has the entry selected, then selects it.
        /// </summary>
        public void Choose(string entry)
        {
            MenuScreen menu = (MenuScreen)Focused;
            for (int i = 0; i < 20 && MenuText(menu) != entry; i++)
                Press(Keys.Down);
            Assert.Equal(entry, MenuText(menu));
            Press(Keys.Space);
        }

        internal static string MenuText(MenuScreen menu)
        {
            return MenuEntries(menu)[menu.selectedEntry].Text;
        }

        internal static string[] MenuTexts(MenuScreen menu)
        {
            return MenuEntries(menu).Select(entry => entry.Text).ToArray();
        }

        static System.Collections.Generic.IList<MenuEntry> MenuEntries(MenuScreen menu)
        {
            return (System.Collections.Generic.IList<MenuEntry>)typeof(MenuScreen)
                .GetProperty("MenuEntries", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .GetValue(menu);
        }
    }
}
