/*
 * Popup menu listing ten custom level slots, each row showing its slot number and tested flag,
 * with a brick preview of that slot's board drawn beside it. The constructor loads the slots into
 * Levels in slot order, so a row's id, its Levels index and its preview row all match. Picking a
 * row records the slot and opens a save or load confirmation, depending on the mode passed in.
 * Only accepting that box saves or loads and closes this menu.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Aardvark
{
    class FileMenuScreen : MenuScreen
    {
        /// <summary>
        /// The run of spaces places the second heading over the tested column of the rows.
        /// </summary>
        const string TITLE_STRING = "Custom Levels           Tested?";
        FileSelectMode fileMode;
        /// <summary>
        /// Set in DoAction and kept because the confirmation callbacks receive no slot of their
        /// own.
        /// </summary>
        int levelSelected;

        public FileMenuScreen(FileSelectMode fileMode) : base(TITLE_STRING)
        {
            this.fileMode = fileMode;
            IsPopup = true;

            List<MenuEntry> menuRows = new List<MenuEntry>();
            Levels.ClearBoards();
            SerialBoard serialBoard;
            string tested = "";
            for (int r = 0; r < 10; r++)
            {
                // A missing slot returns null and is replaced by an empty board, so Levels still
                // gets one entry per slot and its indices stay aligned with the rows.
                serialBoard = GameTasks.LoadBoard(r,false);
                if (serialBoard == null)
                {
                    serialBoard = new SerialBoard();
                }

                tested = serialBoard.tested.ToString();
                
                Levels.AddBoard(serialBoard);
                string padding = "  ";
                // Single-digit labels get two leading spaces and slot 10 gets none, e.g. "  1)"
                // versus "10)".
                if (r == 9)
                {
                    padding = "";
                }

                menuRows.Add(new MenuEntry(padding + (r + 1).ToString() + ")                               " + tested, r));
                menuRows[r].Selected += LevelSelected;
                MenuEntries.Add(menuRows[r]);

            }
            MenuEntry cancelGame = new MenuEntry("Cancel");
            cancelGame.Selected += OnCancel;
            MenuEntries.Add(cancelGame);

            // Zeros the vibration of every controller known to VibratorManager when the menu
            // opens.
            VibratorManager.Stop();

            
        }
  
        void LevelSelected(object sender, PlayerIndexEventArgs e)
        {               
            // e.ID is the row id r given in the constructor, which is the zero-based slot.
            DoAction(e.ID);
        }

        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);
        }
    
        public override void Draw(GameTime gameTime)
        {
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);
            DrawCustom(gameTime, false, 500, 150);
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            spriteBatch.Begin(SpriteSortMode.FrontToBack, BlendState.NonPremultiplied);
            for (int i = 0; i < Levels.Count; i++)
            {
                Board b = Levels.GetBoard(i);
                // Preview rows start at y 185 and step 31 pixels, so slot 3 (i = 2) draws at 185 +
                // 62 = 247.
                GameTasks.DrawBricks(b, spriteBatch, false, true, positionX + 50, 185 + (i * 31));
            }
            spriteBatch.End();
        }

        void DoAction(int level)
        {
            levelSelected = level;
            switch (fileMode)
            {
                case FileSelectMode.save:
                    MessageBoxScreen confirmSaveMessageBox = new
                        MessageBoxScreen("Are you sure you wish to save over this file?");
                    confirmSaveMessageBox.Accepted += ConfirmSaveMessageBoxAccepted;
                    ScreenManager.AddScreen(confirmSaveMessageBox);
                    break;
                case FileSelectMode.load:
                    MessageBoxScreen confirmLoadMessageBox = new
                        MessageBoxScreen("Are you sure you wish to load this file?\nUnsaved changes on the current level will be lost.");
                    confirmLoadMessageBox.Accepted += ConfirmLoadMessageBoxAccepted;
                    ScreenManager.AddScreen(confirmLoadMessageBox);
                    break;             
                // Any other mode records the slot but opens no confirmation.
                default:                    
                    break;
            }
        }
        void ConfirmSaveMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            GameTasks.SaveBoard(levelSelected);
            ExitScreen();
        }

        void ConfirmLoadMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            GameTasks.LoadBoard(levelSelected);
            ExitScreen();
        }
    }
}
