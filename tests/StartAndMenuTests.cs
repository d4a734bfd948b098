/*
 * xUnit tests that drive one shared TestGame through start-up, the main menu and its submenus,
 * options, credits, purchase, exit and the guest sign-in reminder, asserting on the focused screen
 * and its entries after simulated key presses and frame advances. Several tests change global
 * state (GameObjects fields, Guide.IsTrialMode, the framework's private exit flag) and put it back
 * at the end or in finally blocks so later tests on the same instance start clean. Private screen
 * fields are read by reflection through Field. InputState and HighScores are also exercised
 * directly, without the game loop.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Aardvark.Tests
{
    /// <summary>
    /// The start, the menus, options, credits, purchase, exit and the sign-in reminder.
    /// </summary>
    public class StartAndMenuTests
    {
        /// <summary>
        /// Every test uses the same TestGame.Instance, so whatever one test leaves behind is seen
        /// by the next; most tests therefore begin with Restart or ToMainMenu.
        /// </summary>
        readonly TestGame game = TestGame.Instance;

        /// <summary>
        /// Reads a non-public field, instance or static, by reflection; pass a null owner for a
        /// static field. GetField returns null for a name that isn't there, so a renamed field
        /// fails here with a NullReferenceException rather than an assertion.
        /// </summary>
        static T Field<T>(object owner, System.Type type, string name)
        {
            return (T)type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static).GetValue(owner);
        }

        [Fact]
        public void StartShowsLogoThenTitleThenMainMenuWithTitleMusicAndADevice()
        {
            // Device and title music are checked before Restart, so they come from the game's own
            // start-up.
            Assert.NotNull(GameObjects.deviceManager.Device);
            Assert.Equal("Aardvark-Title", Field<Cue>(null, typeof(Resources.Audio), "music").Name);

            game.Restart("Tester");
            // Restart stacks the logo, background and title screens in this order.
            Assert.Equal(new[] { "LogoScreen", "BackgroundScreen", "TitleScreen" }, game.Screens.Select(s => s.GetType().Name));
            game.Press(Keys.Space);
            MainMenuScreen menu = (MainMenuScreen)game.Focused;
            Assert.Equal(new[] { "Arcade Levels", "Level Editor", "Options", "Credits", "Purchase Full Game!", "Exit" }, TestGame.MenuTexts(menu));
            // The name given to Restart becomes the name of the single player.
            Assert.Equal("Tester", GameObjects.players.Single().name);
        }

        [Fact]
        public void MenusGoDownToTheDifficultiesAndBackUpToWhereTheyWere()
        {
            game.ToMainMenu("Tester");
            game.ChooseAll("Arcade Levels");
            // Frames are advanced until the submenu has focus instead of asserting straight after
            // the choice.
            game.FramesUntil(() => game.Focused is MainMenuScreen);
            MainMenuScreen arcade = (MainMenuScreen)game.Focused;
            Assert.Equal(new[] { "Single Player Arcade Game", "2 Player Co-Op Arcade Game" }, TestGame.MenuTexts(arcade));
            game.ChooseAll("Single Player Arcade Game");
            // Comparing against arcade keeps the still-focused parent menu from satisfying the
            // wait, since both are MainMenuScreen.
            game.FramesUntil(() => game.Focused is MainMenuScreen && game.Focused != arcade);
            MainMenuScreen difficulty = (MainMenuScreen)game.Focused;
            Assert.Equal(new[] { "Easy", "Normal", "Hard" }, TestGame.MenuTexts(difficulty));
            // Difficulty starts on the middle entry, Normal, not the first.
            Assert.Equal("Normal", TestGame.MenuText(difficulty));

            game.Press(Keys.Escape);
            game.FramesUntil(() => game.Focused is MainMenuScreen && game.Focused != difficulty);
            // Backing out restores the selection on the entry that opened the submenu.
            Assert.Equal("Single Player Arcade Game", TestGame.MenuText((MainMenuScreen)game.Focused));
            // Up from the first of two entries wraps round to the last.
            game.Press(Keys.Up);
            Assert.Equal("2 Player Co-Op Arcade Game", TestGame.MenuText((MainMenuScreen)game.Focused));
            game.Press(Keys.Escape);
            // Both levels are MainMenuScreen, so the top menu is recognised by its first entry.
            game.FramesUntil(() => game.Focused is MainMenuScreen && TestGame.MenuTexts((MainMenuScreen)game.Focused)[0] == "Arcade Levels");
            Assert.Equal("Arcade Levels", TestGame.MenuText((MainMenuScreen)game.Focused));
        }

        [Fact]
        public void OptionsCycleAndAreSavedOnBackAndLoadedAtStart()
        {
            // A stored volume of 2 shows as Medium on the first entry.
            GameObjects.musicVolume = 2;
            game.ToMainMenu("Tester");
            game.ChooseAll("Options");
            game.FramesUntil(() => game.Focused is OptionsMenuScreen);
            OptionsMenuScreen options = (OptionsMenuScreen)game.Focused;
            // Take(1) limits the comparison to the first entry; the other texts are not checked.
            Assert.Equal(new[] { "Music Volume: Medium", "Sound Volume: Medium", "Voice Volume: Medium", "Back" }.Take(1), TestGame.MenuTexts(options).Take(1));
            game.Press(Keys.Space);
            game.Press(Keys.Space);
            game.Press(Keys.Space);
            // Three presses from Medium land on Off, which the reload below shows is stored as 0.
            Assert.Equal("Music Volume: Off", TestGame.MenuText(options));
            game.Press(Keys.Escape);
            // Leaving the options screen with Escape writes options.xml into the test's
            // saved-games folder.
            Assert.True(File.Exists(Path.Combine(TestGame.SavedGames, "options.xml")));
            game.FramesUntil(() => game.Focused is MainMenuScreen);
            Assert.Equal("Options", TestGame.MenuText((MainMenuScreen)game.Focused));

            GameObjects.musicVolume = 3;
            // The volume is set to 3 first so that the 0 read back can only come from loading
            // options.xml during device selection.
            GameObjects.deviceManager.PromptForDevice();
            Assert.Equal(0, GameObjects.musicVolume);
        }

        [Fact]
        public void VelnefenModeIsOfferedToTheCheatTesterAndMakesEveryDropAnExtraLife()
        {
            game.ToMainMenu("Tester");
            game.ChooseAll("Options");
            game.FramesUntil(() => game.Focused is OptionsMenuScreen);
            // A player named Tester gets no Velnefen entry.
            Assert.DoesNotContain(TestGame.MenuTexts((OptionsMenuScreen)game.Focused), text => text.StartsWith("Velnefen"));

            game.ToMainMenu("Cheat Tester");
            // ChooseAll picks each label in turn, here Options and then the Velnefen entry, which
            // switches the mode on.
            game.ChooseAll("Options", "Velnefen Mode: Off");
            Assert.True(GameObjects.VelnefenMode);
            try
            {
                GameObjects.powerUps.Clear();
                // A drop happens by chance, so the call repeats until one power-up exists.
                while (GameObjects.powerUps.Count == 0)
                    GameTasks.ChanceForPowerUp(3, 3);
                Assert.Equal(PowerUps.xtraLife, GameObjects.powerUps[0].type);
            }
            finally
            {
                // The mode and the drop list are global, so they are reset even if the assertion
                // fails.
                GameObjects.VelnefenMode = false;
                GameObjects.powerUps.Clear();
            }
        }

        [Fact]
        public void CreditsShowAndClose()
        {
            game.ToMainMenu("Tester");
            game.ChooseAll("Credits");
            MessageBoxScreen credits = Assert.IsType<MessageBoxScreen>(game.Focused);
            // The credits text is only reachable through the box's private message field.
            Assert.StartsWith("CREDITS", Field<string>(credits, typeof(MessageBoxScreen), "message"));
            game.Press(Keys.Space);
            game.FramesUntil(() => game.Focused is MainMenuScreen);
        }

        [Fact]
        public void PurchaseInTheTrialAsksForLiveAndBuysNothingUntilATestBuysIt()
        {
            game.ToMainMenu("Tester");
            game.ChooseAll("Purchase Full Game!");
            MessageBoxScreen signIn = Assert.IsType<MessageBoxScreen>(game.Focused);
            Assert.StartsWith("Please use the guide button to sign into a Live account.", Field<string>(signIn, typeof(MessageBoxScreen), "message"));
            game.Press(Keys.Space);
            // Confirming the sign-in request opens a second, different message box.
            Assert.IsType<MessageBoxScreen>(game.Focused);
            Assert.NotSame(signIn, game.Focused);
            game.Press(Keys.Escape);
            // Dismissing it leaves trial mode on, so nothing was bought.
            Assert.True(Guide.IsTrialMode);

            MainMenuScreen menu = (MainMenuScreen)game.Top<MainMenuScreen>();
            // Clearing the trial flag stands for a completed purchase; after one frame the menu
            // has dropped its purchase entry.
            Guide.IsTrialMode = false;
            try
            {
                game.Frames(1);
                Assert.DoesNotContain("Purchase Full Game!", TestGame.MenuTexts(menu));
            }
            finally
            {
                // Trial mode is restored so other tests still see the purchase entry.
                Guide.IsTrialMode = true;
            }
        }

        [Fact]
        public void ExitAsksThenEndsTheGame()
        {
            game.ToMainMenu("Tester");
            game.ChooseAll("Exit");
            Assert.IsType<MessageBoxScreen>(game.Focused);
            // _shouldExit is the framework's private flag; reading it shows the exit request
            // without the test process ending.
            FieldInfo shouldExit = typeof(Game).GetField("_shouldExit", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.False((bool)shouldExit.GetValue(game));
            game.Press(Keys.Space);
            Assert.True((bool)shouldExit.GetValue(game));
            // The flag is cleared so the shared game keeps running for later tests.
            shouldExit.SetValue(game, false);
        }

        [Fact]
        public void GuestsOnTheMainMenuAreAskedToSignIn()
        {
            // A null name gives a guest player, who gets a reminder box instead of the main menu.
            game.Restart(null);
            game.Press(Keys.Space);
            MessageBoxScreen reminder = Assert.IsType<MessageBoxScreen>(game.Focused);
            Assert.StartsWith("Please use the guide button to sign in.", Field<string>(reminder, typeof(MessageBoxScreen), "message"));
            Assert.True(GameObjects.players.Single().guest);

            game.Restart("Tester");
            game.Press(Keys.Space);
            Assert.IsType<MainMenuScreen>(game.Focused);
        }

        [Fact]
        public void InputStateReadsNewPressesAndTheKeyboardBelongsToPlayerOne()
        {
            // The input arrays are set by hand here, so no frame update overwrites them.
            InputState input = new InputState();
            PlayerIndex who;
            // Keyboard state sits at index 0, so key presses are reported as player one.
            input.CurrentKeyboardStates[0] = new KeyboardState(Keys.Space);
            Assert.True(input.IsNewKeyPress(Keys.Space, null, out who));
            Assert.Equal(PlayerIndex.One, who);
            Assert.True(input.IsMenuSelect(null, out who));
            // Asking for player two ignores the keyboard.
            Assert.False(input.IsNewKeyPress(Keys.Space, PlayerIndex.Two, out who));

            input.LastKeyboardStates[0] = new KeyboardState(Keys.Space);
            // With Space down in both the last and the current state it is held, not newly
            // pressed.
            Assert.False(input.IsNewKeyPress(Keys.Space, null, out who));
            Assert.True(input.IsKeyDown(Keys.Space, null, out who));

            // Gamepad index 2 is player three; B counts as menu cancel.
            input.CurrentGamePadStates[2] = new GamePadState(new GamePadThumbSticks(), new GamePadTriggers(), new GamePadButtons(Buttons.B), new GamePadDPad());
            Assert.True(input.IsMenuCancel(null, out who));
            Assert.Equal(PlayerIndex.Three, who);
            // Restricting the check to player one ignores player three's pad.
            Assert.False(input.IsMenuCancel(PlayerIndex.One, out who));

            input.CurrentKeyboardStates[0] = new KeyboardState(Keys.Escape);
            Assert.True(input.IsPauseGame(null));
            input.CurrentKeyboardStates[0] = new KeyboardState(Keys.Down);
            Assert.True(input.IsMenuDown(null));
            Assert.False(input.IsMenuUp(null));
        }

        [Fact]
        public void HighScoresAreSavedAndLoadedPerTable()
        {
            game.ToMainMenu("Tester");
            // InitializeAll builds the high-score tables before one of them is written.
            GameObjects.InitializeAll(GameMode.arcade);
            GameObjects.gameId = 0;
            HighScores easy = GameObjects.highScoreTables[HighScoreMode.coOpEasy];
            easy.AddScore(new HighScore(123456, "Saver", 77), true);
            // Adding with true saves the table to a file named after its mode and difficulty.
            Assert.True(File.Exists(Path.Combine(TestGame.SavedGames, "highscores-coOp-Easy.xml")));

            // The tables are cleared so InitializeAll has to load them again from the saved file.
            GameObjects.highScoreTables.Clear();
            GameObjects.InitializeAll(GameMode.arcade);
            HighScore top = GameObjects.highScoreTables[HighScoreMode.coOpEasy].list[0];
            Assert.Equal(new object[] { 123456, "Saver", 77 }, new object[] { top.score, top.name, top.gameId });
        }

        [Fact]
        public void HighScoreTableKeepsTheTenBestInOrder()
        {
            HighScores table = new HighScores(GameMode.arcade, Difficulty.Easy);
            GameObjects.gameId = 0;
            table.defaultScores();
            // 1000 does not beat the lowest default score.
            Assert.False(table.CheckForHighScore(1000));
            Assert.True(table.AddScore(new HighScore(5500, "Mid", 1)));
            // 500 is below every entry and is turned away.
            Assert.False(table.AddScore(new HighScore(500, "Low", 2)));
            Assert.Equal(10, table.list.Count);
            // 5500 goes in between 6000 and 5000 and pushes the lowest default out, keeping ten
            // entries.
            Assert.Equal(new[] { 10000, 9000, 8000, 7000, 6000, 5500, 5000, 4000, 3000, 2000 }, table.list.Select(h => h.score));
        }
    }
}
