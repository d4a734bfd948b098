/*
 * Drives the level editor through the shared TestGame. Each test reaches the editor from the main
 * menu, sends keys to the focused screen, and checks the board, the undo history and the board
 * files under TestGame.SavedGames. Board state is static and outlives each test, so every test
 * first reopens the editor, calls GameTasks.InitializeBoard or deletes board files instead of
 * relying on what came before. Trial mode is on unless a test turns it off, so saving and loading
 * show as disabled.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Aardvark.Tests
{
    /// <summary>
    /// The level editor, its pause menu, play-tests, saved levels and custom games.
    /// </summary>
    public class EditorTests
    {
        /// <summary>
        /// One TestGame serves every test class, and the assembly turns off parallel runs, so tests
        /// take turns with its screens and statics.
        /// </summary>
        readonly TestGame game = TestGame.Instance;

        /// <summary>
        /// Restarts as the signed-in gamer Tester, picks Level Editor, and hands back the editor
        /// once it is the focused screen and two more frames have run.
        /// </summary>
        EditorScreen OpenEditor()
        {
            game.ToMainMenu("Tester");
            game.ChooseAll("Level Editor");
            game.FramesUntil(() => game.Focused is EditorScreen);
            game.Frames(2);
            return (EditorScreen)game.Focused;
        }

        /// <summary>
        /// Only board-*.xml files go, so saved games and high scores in the same folder survive;
        /// the folder may not exist before anything has been saved.
        /// </summary>
        static void DeleteSavedLevels()
        {
            if (Directory.Exists(TestGame.SavedGames))
                foreach (string file in Directory.GetFiles(TestGame.SavedGames, "board-*.xml"))
                    File.Delete(file);
        }

        /// <summary>
        /// Right then Down puts the cursor on [1,1], and PageUp steps the palette from
        /// BlockColorReorder[0] to [1]. Hold marks Space as down in both the last and current
        /// keyboard states, so placing answers a held key, not only a fresh press. A placement
        /// marks the level unsaved and untested.
        /// </summary>
        [Fact]
        public void EditorPlacesErasesAndUndoesBlocks()
        {
            OpenEditor();
            game.Press(Keys.Right);
            game.Press(Keys.Down);
            game.Press(Keys.PageUp);
            game.Hold(1, Keys.Space);
            Assert.Equal(GameObjects.BlockColorReorder[1], GameObjects.board.bricks[1, 1]);
            Assert.True(GameObjects.unsavedLevel);
            Assert.False(GameObjects.board.tested);

            // From index 1, two PageDowns step to 0 and then wrap to the last entry of
            // BlockColorReorder, which is what lands at [2,1].
            game.Press(Keys.PageDown);
            game.Press(Keys.PageDown);
            game.Press(Keys.Right);
            game.Hold(1, Keys.Space);
            Assert.Equal(GameObjects.BlockColorReorder[GameObjects.BlockColorReorder.Length - 1], GameObjects.board.bricks[2, 1]);

            // Delete, held like Space, erases the cell under the cursor to -1.
            game.Hold(1, Keys.Delete);
            Assert.Equal(-1, GameObjects.board.bricks[2, 1]);
            // Undo runs newest first: this Ctrl+Z brings back the erased brick, the next two
            // remove the placements at [2,1] and [1,1], and undoing every edit clears the unsaved
            // flag.
            game.Press(Keys.Z, Keys.LeftControl);
            Assert.Equal(GameObjects.BlockColorReorder[GameObjects.BlockColorReorder.Length - 1], GameObjects.board.bricks[2, 1]);
            game.Press(Keys.Z, Keys.LeftControl);
            game.Press(Keys.Z, Keys.LeftControl);
            Assert.Equal(-1, GameObjects.board.bricks[1, 1]);
            Assert.False(GameObjects.unsavedLevel);
        }

        [Fact]
        public void EditorStopsAtSixtyFourBallCases()
        {
            // The loop fills rows 4 to 7 across all 16 columns, 64 ball cases in all; i = 17 gives
            // [1,5] and i = 63 gives [15,7].
            OpenEditor();
            int ballCase = GameObjects.BlockValue(GameObjects.ballCaseColor);
            for (int i = 0; i < 64; i++)
                GameObjects.board.bricks[i % 16, 4 + i / 16] = ballCase;
            // One PageUp per position of the ball case in BlockColorReorder selects it, counting
            // from entry 0 as in the first test.
            for (int i = 0; i < GameObjects.BlockColorReorder.ToList().IndexOf(ballCase); i++)
                game.Press(Keys.PageUp);
            game.Frames(1);
            // With 64 on the board the placement at [0,0] is refused; freeing [0,4] leaves 63, and
            // the same Space then places one.
            game.Hold(1, Keys.Space);
            Assert.Equal(-1, GameObjects.board.bricks[0, 0]);
            GameObjects.board.bricks[0, 4] = -1;
            game.Frames(1);
            game.Hold(1, Keys.Space);
            Assert.Equal(ballCase, GameObjects.board.bricks[0, 0]);
        }

        [Fact]
        public void UndoKeepsTheLastNinetyNineEdits()
        {
            // Calls UndoManager without the editor screen. Edit i goes to [i % 16, i / 16] with
            // value i, so the 100 edits run from [0,0] to [3,6].
            GameTasks.InitializeBoard();
            for (int i = 0; i < 100; i++)
                UndoManager.AddUndo(i % 16, i / 16, i, i % 2 == 0, true);
            // The 99 undos reach back to edit 1, putting 1 back at [1,0]; edit 1 passed false as
            // its fourth argument, and tested is expected false afterwards.
            for (int i = 0; i < 99; i++)
                UndoManager.UndoEdit(true);
            Assert.Equal(1, GameObjects.board.bricks[1, 0]);
            Assert.False(GameObjects.board.tested);
            // The marker 42 shows a hundredth undo does nothing: edit 0 was dropped, so UndoEdit
            // returns false and [0,0] keeps 42.
            GameObjects.board.bricks[0, 0] = 42;
            Assert.False(UndoManager.UndoEdit(false));
            Assert.Equal(42, GameObjects.board.bricks[0, 0]);
        }

        [Fact]
        public void PlayTestNeedsABreakableBrickAndReturnsToTheEditorTested()
        {
            OpenEditor();
            PauseMenuScreen pause = game.Pause();
            Assert.Equal(new[] { "Resume", "Test Current Level", "Save Level - Disabled in Trial Version", "Load Level - Disabled in Trial Version", "Clear Level", "Purchase Full Game!", "Quit Editor" }, TestGame.MenuTexts(pause));
            // A board whose only brick is gold starts no play-test: choosing the entry leaves the
            // same pause menu focused.
            GameObjects.board.bricks[0, 0] = GameObjects.BlockValue(Color.Gold);
            game.ChooseAll("Test Current Level");
            Assert.Same(pause, game.Focused);

            // With value 4 at [5,5], Space on the still-selected Test Current Level entry starts
            // the play-test.
            GameObjects.board.bricks[5, 5] = 4;
            game.Press(Keys.Space);
            game.EnterGame();
            Assert.Equal(GameMode.playTest, GameObjects.gameMode);
            // A play-test gives 99 lives, and losing every ball leaves that count unchanged.
            Assert.Equal(99, GameObjects.lives);
            game.LoseBalls();
            Assert.Equal(99, GameObjects.lives);

            // Beating the level returns to the editor with both bricks where they were and the
            // board marked tested.
            game.BeatLevel();
            game.FramesUntil(() => game.Focused is EditorScreen);
            Assert.True(GameObjects.board.tested);
            Assert.Equal(4, GameObjects.board.bricks[5, 5]);
            Assert.Equal(GameObjects.BlockValue(Color.Gold), GameObjects.board.bricks[0, 0]);

            // Quitting a play-test from its own pause menu also returns to the editor, keeping the
            // board and the tested mark.
            game.Pause();
            game.ChooseAll("Test Current Level");
            game.EnterGame();
            game.Pause();
            game.ChooseAll("Quit Game");
            game.Press(Keys.Space);
            game.FramesUntil(() => game.Focused is EditorScreen);
            Assert.Equal(4, GameObjects.board.bricks[5, 5]);
            Assert.True(GameObjects.board.tested);

            // Opened again from the main menu, the editor starts a new, saved, untested board.
            OpenEditor();
            Assert.Equal(-1, GameObjects.board.bricks[5, 5]);
            Assert.False(GameObjects.board.tested);
            Assert.False(GameObjects.unsavedLevel);
        }

        [Fact]
        public void EditorPauseClearsTheLevelAndQuitsToTheMainMenu()
        {
            OpenEditor();
            GameObjects.board.bricks[3, 3] = 4;
            game.Pause();
            game.ChooseAll("Clear Level");
            game.Press(Keys.Space);
            Assert.Equal(-1, GameObjects.board.bricks[3, 3]);

            // After the clear, the pause menu is focused again before Quit Editor is chosen.
            game.FramesUntil(() => game.Focused is PauseMenuScreen);
            game.ChooseAll("Quit Editor");
            game.Press(Keys.Space);
            game.FramesUntil(() => game.Focused is MainMenuScreen);
            // Quitting takes the editor screen off the stack altogether.
            Assert.Empty(game.Screens.OfType<EditorScreen>());
        }

        [Fact]
        public void SavingAndLoadingLevelsIsForTheBoughtGameOnly()
        {
            DeleteSavedLevels();
            OpenEditor();
            game.Pause();
            // In trial mode the save entry opens no file menu and writes no file.
            game.ChooseAll("Save Level - Disabled in Trial Version");
            Assert.Empty(game.Screens.OfType<FileMenuScreen>());
            Assert.Empty(Directory.GetFiles(TestGame.SavedGames, "board-*.xml"));

            // The finally block restores trial mode because later tests expect the trial menu
            // texts, as the pause-menu asserts here and in GameplayTests show.
            Guide.IsTrialMode = false;
            try
            {
                // Waits for the pause menu to leave so the editor is focused before the board is
                // edited and paused again.
                game.FramesUntil(() => game.Focused is EditorScreen);
                GameObjects.board.bricks[2, 3] = GameObjects.BlockValue(GameObjects.dynamiteColor);
                GameObjects.board.name = "Mine";
                game.Pause();
                game.ChooseAll("Save Level");
                game.FramesUntil(() => game.Focused is FileMenuScreen);
                // Choose matches the whole label, spacing included; the second slot, labelled 2),
                // is written to board-1.xml.
                game.ChooseAll("  2)                               False");
                game.Press(Keys.Space);
                Assert.True(File.Exists(Path.Combine(TestGame.SavedGames, "board-1.xml")));
                Assert.False(GameObjects.unsavedLevel);

                // A fresh board first means the dynamite brick and the name can only come from the
                // load.
                GameTasks.InitializeBoard();
                game.FramesUntil(() => game.Focused is EditorScreen);
                game.Pause();
                game.ChooseAll("Load Level");
                game.FramesUntil(() => game.Focused is FileMenuScreen);
                game.ChooseAll("  2)                               False");
                game.Press(Keys.Space);
                Assert.Equal(GameObjects.BlockValue(GameObjects.dynamiteColor), GameObjects.board.bricks[2, 3]);
                Assert.Equal("Mine", GameObjects.board.name);
            }
            finally
            {
                Guide.IsTrialMode = true;
            }
        }

        [Fact]
        public void CustomLevelsAppearOnceASlotHoldsOneAndArePlayedInOrder()
        {
            DeleteSavedLevels();
            // With no board files the main menu has no Custom Levels entry.
            Assert.DoesNotContain("Custom Levels", TestGame.MenuTexts(game.ToMainMenu("Tester")));

            // Each slot gets a fresh board with one brick of value 6 and a name naming the slot.
            foreach (int slot in new[] { 3, 7 })
            {
                GameTasks.InitializeBoard();
                GameObjects.board.name = "Slot " + slot;
                GameObjects.board.bricks[slot, 2] = 6;
                GameTasks.SaveBoard(slot);
            }
            Assert.Contains("Custom Levels", TestGame.MenuTexts(game.ToMainMenu("Tester")));
            // A custom game plays the saved slots in slot order, 3 then 7, passing over the empty
            // slots between.
            game.ChooseAll("Custom Levels", "Single Player Custom Game", "Easy");
            game.EnterGame();
            Assert.Equal(GameMode.custom, GameObjects.gameMode);
            Assert.Equal("Slot 3", GameObjects.board.name);
            game.BeatLevel();
            Assert.Equal("Slot 7", GameObjects.board.name);

            // Counts Tester's entries at the current score across every table; the game over is
            // expected to leave the count unchanged, so a custom game adds no high score.
            int tables = GameObjects.highScoreTables.Values.Sum(table => table.list.Count(h => h.name == "Tester" && h.score == GameObjects.score));
            GameObjects.lives = 0;
            game.LoseBalls();
            game.FramesUntil(() => game.Focused is HighScoreScreen);
            game.Frames(2);
            Assert.Equal(tables, GameObjects.highScoreTables.Values.Sum(table => table.list.Count(h => h.name == "Tester" && h.score == GameObjects.score)));
            // Deleting again keeps Custom Levels off the main menu for tests that run later.
            DeleteSavedLevels();
        }

        [Fact]
        public void BoardsReadFromSerialBoardsStayWithinTheGrid()
        {
            // SerialBoard keeps bricks[row][column] while Board.bricks is [x, y], so
            // serial.bricks[11][15] lands at board.bricks[15, 11].
            Board board = new Board();
            SerialBoard serial = new SerialBoard(board);
            serial.bricks[11][15] = 7;
            serial.name = "Edge";
            board.populateBricksFromSerialBoard(serial);
            Assert.Equal(7, board.bricks[15, 11]);
            Assert.Equal("Edge", board.name);

            // An extra row of sixteen 3s makes the read leave [15,11] at -1 instead of 7.
            serial.bricks.Add(Enumerable.Repeat(3, 16).ToArray());
            board.populateBricksFromSerialBoard(serial);
            Assert.Equal(-1, board.bricks[15, 11]);

            // With the row at index 12 gone but row 0 seventeen long, [0,0] stays -1 while row 11
            // loads its 7 again.
            serial.bricks.RemoveAt(12);
            serial.bricks[0] = Enumerable.Repeat(5, 17).ToArray();
            board.populateBricksFromSerialBoard(serial);
            Assert.Equal(-1, board.bricks[0, 0]);
            Assert.Equal(7, board.bricks[15, 11]);
        }
    }
}
