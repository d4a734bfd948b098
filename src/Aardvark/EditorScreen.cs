/*
 * A level editor in which the controlling player moves a cursor over a grid of 16 columns and 12
 * rows, picks a block type, and paints or erases cells of GameObjects.board. The constructor
 * prepares game objects in the current mode. LoadContent then either starts a blank Board or,
 * after a play test, restores GameObjects.editorBoard and switches the mode to custom. Update
 * recounts how many ball cases may still be placed from a budget of 64, and HandleInput uses that
 * count to refuse extra cases. Every edit pushes an undo entry and marks the level untested and
 * unsaved, and Draw shows the board, a pulsing cursor preview, the case counter and both status
 * flags.
 */
namespace Aardvark
{
    #region using
    using System;
    using System.Linq;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using Microsoft.Xna.Framework.Storage;
    using Players;
    #endregion

    class EditorScreen : GameScreen
    {
        #region variables
            ContentManager content;
            SpriteFont gameFont;
            /// <summary>
            /// The cursor cell on the board. HandleInput clamps X to 0..15 and Y to 0..11, so both
            /// always index inside that range.
            /// </summary>
            int cursorX, cursorY;
            /// <summary>
            /// An index into GameObjects.BlockColorReorder rather than a block value. It wraps in
            /// both directions, so it stays within 0..Length-1.
            /// </summary>
            int cursorColor;
            /// <summary>
            /// The number of ball cases that may still be placed: 64 minus the case cells counted
            /// on the board, recomputed on each active Update. It goes negative if the board
            /// already holds more than 64.
            /// </summary>
            int casesLeft = 64;
            /// <summary>
            /// The phase of the cursor frame's sine pulse, advanced by 0.2 on each Draw call.
            /// </summary>
            float flashCount;

            /// <summary>
            /// While true, HandleInput does nothing until A and B are both released, so a press
            /// carried over from the previous screen or the pause menu neither paints nor erases.
            /// </summary>
            bool checkForButtonUp;
            /// <summary>
            /// Limits the error sound to once per hold of A or Space when the case budget is used
            /// up. It is cleared once both are released.
            /// </summary>
            bool buzzed;
            /// <summary>
            /// Update recounts cases only while at least one player is registered.
            /// </summary>
            public override bool IsActive { get { return base.IsActive && GameObjects.players.Count > 0; } }
        #endregion

        //constructor
        public EditorScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
            // Starts true so that the A press which opened the editor is not read as a paint.
            checkForButtonUp = true;

            // Prepares game objects in the current mode; LoadContent then uses that mode to tell a
            // fresh editor from a return after testing.
            GameObjects.InitializeAll(GameObjects.gameMode, false);
        }

        public override void LoadContent()
        {
            GameObjects.returnToEditor = false;

            // The content manager is created once and kept if LoadContent runs again;
            // UnloadContent releases everything it loaded.
            if (content == null)
            {
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            }

            gameFont = content.Load<SpriteFont>("Pericles");

            Resources.Textures.Load(content);

            // Any mode other than playTest begins a fresh session with an empty Board and no
            // unsaved changes. After a play test, the edited board comes back from editorBoard and
            // the mode is set to custom, so a later LoadContent starts a fresh board instead.
            if (GameObjects.gameMode != GameMode.playTest)
            {
                GameObjects.unsavedLevel = false;
                GameObjects.board = new Board();
            }
            else
            {
                GameObjects.board = GameObjects.editorBoard;
                GameObjects.gameMode = GameMode.custom;
            }

            // Replaces the regen timers with a zeroed grid so no countdown carries into the
            // editor.
            Regen.init();

            // Tells the game to ignore the time spent loading, so the first frame is not treated
            // as a long one.
            ScreenManager.Game.ResetElapsedTime();
            casesLeft = 64;
        }

        public override void UnloadContent()
        {
            content.Unload();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (IsActive)
            {
                // Asks for a storage device only when one is wanted and none has been chosen yet.
                if (GameObjects.promptForStorageDevice && GameObjects.deviceManager.Device == null)
                {
                    GameTasks.PromptForStorageDevice();
                }

                // The count restarts from 64 each frame and drops by one per cell equal to the
                // ball-case block value. For example, 5 case cells on the board give casesLeft 59.
                casesLeft = 64;
                for (int x = 0; x <= GameObjects.board.bricks.GetUpperBound(0); x++)
                {
                    for (int y = 0; y <= GameObjects.board.bricks.GetUpperBound(1); y++)
                    {
                        if (GameObjects.board.bricks[x, y] == GameObjects.BlockValue(GameObjects.ballCaseColor))
                        {
                            casesLeft--;
                        }
                    }
                }
            }
        }

        public override void HandleInput(InputState input)
        {
            if (input == null)
                throw new ArgumentNullException("input");
            // look up inputs for the active player profile

            if (GameObjects.players.Count > 0)
            {
                // The controlling player's index selects which pad state and connection history to
                // read.
                int i = (int)ControllingPlayer;

                GamePadState gamePadState = input.CurrentGamePadStates[i];

                bool gamePadDisconnected = !gamePadState.IsConnected && input.GamePadWasConnected[i];

                // The game pauses either if the user presses the pause button, or if
                // they unplug the active gamepad. This requires us to keep track of
                // whether a gamepad was ever plugged in, because we don't want to pause
                // on PC if they are playing with a keyboard and have no gamepad at all!
                if (input.IsPauseGame(null) || gamePadDisconnected)
                {
                    // Re-arming the guard keeps the A or B press that closes the pause menu from
                    // reaching the board. ContainsScreen stops a second pause menu from being
                    // stacked while one is open.
                    checkForButtonUp = true;
                    if (!ScreenManager.ContainsScreen("Aardvark.PauseMenuScreen"))
                    {
                        ScreenManager.AddScreen(new PauseMenuScreen(true, gamePadDisconnected));
                    }
                }
                else
                {
                    //this keeps the cursor from moving if b is pressed to exit the screen
                    if (checkForButtonUp && (input.IsButtonDown(Buttons.A, null, out PlayerIndex playerIndex)
                        || input.IsButtonDown(Buttons.B, null, out playerIndex)))
                    {
                        return;
                    }
                    // Once neither A nor B is held, the guard stays off until the next pause.
                    checkForButtonUp = false;

                    // The old position is kept so that the cursor sound plays only when the
                    // clamped position actually changed.
                    int x = cursorX, y = cursorY;
                    // Each axis moves at most one cell per new press, and the clamp undoes moves
                    // off the grid. For example, pressing left at column 0 gives -1, which is
                    // clamped back to 0; x then still equals cursorX, so no sound plays.
                    cursorX += getLeftRight(input);
                    cursorY += getUpDown(input);
                    cursorX = Utility.Limit.Int(cursorX, 0, 15);
                    cursorY = Utility.Limit.Int(cursorY, 0, 11);

                    // The shoulder buttons and PageUp/PageDown step through the block choices.
                    // With N entries, stepping up from N-1 gives N, which the modulo turns into 0.
                    // Stepping down from 0 gives -1, which is reset to N-1.
                    if (input.IsNewButtonPress(Buttons.RightShoulder, null, out playerIndex) || input.IsNewKeyPress(Keys.PageUp, null, out playerIndex))
                    {
                        cursorColor++;
                    }
                    else if (input.IsNewButtonPress(Buttons.LeftShoulder, null, out playerIndex) || input.IsNewKeyPress(Keys.PageDown, null, out playerIndex))
                    {
                        cursorColor--;
                        if (cursorColor < 0)
                        {
                            cursorColor = GameObjects.BlockColorReorder.Length - 1;
                        }
                    }
                    cursorColor %= GameObjects.BlockColorReorder.Length;

                    // Releasing both A and Space re-arms the error sound.
                    if (!input.IsButtonDown(Buttons.A, null, out playerIndex) && !input.IsKeyDown(Keys.Space, null, out playerIndex))
                    {
                        buzzed = false;
                    }

                    // A and Space are tested as held, not newly pressed, so holding one while
                    // moving paints each cell the cursor reaches. The inequality check means that
                    // holding still adds no repeated undo entries or sounds.
                    if (input.IsButtonDown(Buttons.A, null, out playerIndex) || input.IsKeyDown(Keys.Space, null, out playerIndex)) //A, space
                    {
                        if (GameObjects.board.bricks[cursorX, cursorY] != GameObjects.BlockColorReorder[cursorColor])
                        {
                            bool addBlock = true;
                            // A ball case is refused once the budget counted by Update is used up.
                            // Other block types are never limited.
                            if (GameObjects.BlockColorReorder[cursorColor] == GameObjects.BlockValue(GameObjects.ballCaseColor) && casesLeft <= 0)
                            {
                                addBlock = false;
                                if (!buzzed)
                                {
                                    buzzed = true;
                                    Resources.Audio.Play(SoundEffects.error);
                                }
                            }
                            if (addBlock)
                            {
                                // The cell's previous value and the tested and unsaved flags are
                                // captured before any of them is overwritten, so UndoManager
                                // receives the full prior state.
                                UndoManager.AddUndo(cursorX, cursorY, GameObjects.board.bricks[cursorX, cursorY], GameObjects.board.tested, GameObjects.unsavedLevel);
                                GameObjects.board.tested = false;
                                GameObjects.unsavedLevel = true;
                                GameObjects.board.bricks[cursorX, cursorY] = GameObjects.BlockColorReorder[cursorColor];
                                Resources.Audio.Play(SoundEffects.ballHitBlock);
                            }
                        }
                    }
                    else if (input.IsButtonDown(Buttons.B, null, out playerIndex) || input.IsKeyDown(Keys.Delete, null, out playerIndex)) //B, delete
                    {
                        // -1 is the empty-cell value here. Erasing only occupied cells keeps empty
                        // cells from adding undo entries.
                        if (GameObjects.board.bricks[cursorX, cursorY] != -1)
                        {
                            UndoManager.AddUndo(cursorX, cursorY, GameObjects.board.bricks[cursorX, cursorY], GameObjects.board.tested, GameObjects.unsavedLevel);
                            GameObjects.board.bricks[cursorX, cursorY] = -1;
                            GameObjects.board.tested = false;
                            GameObjects.unsavedLevel = true;
                            Resources.Audio.Play(SoundEffects.erase);
                        }
                    }
                    else if (input.IsNewButtonPress(Buttons.X, null, out playerIndex) || (input.IsKeyDown(Keys.LeftControl, null, out playerIndex) || input.IsKeyDown(Keys.RightControl, null, out playerIndex)) && input.IsNewKeyPress(Keys.Z, null, out playerIndex))
                    {
                        GameObjects.unsavedLevel = UndoManager.UndoEdit(GameObjects.unsavedLevel);
                    }
                    else if ((x != cursorX || y != cursorY))
                    {
                        //shift cursor
                        Resources.Audio.Play(SoundEffects.cursor);
                    }
                }
            }
        }

        /// <summary>
        /// Returns -1, 1 or 0 from new presses only, on the D-pad, the arrow keys or the left
        /// thumbstick. Left is checked first, so if both directions fire in the same frame, left
        /// wins.
        /// </summary>
        private int getLeftRight(InputState input)
        {
            if (input.IsNewButtonPress(Buttons.DPadLeft, null, out PlayerIndex playerIndex) || input.IsNewKeyPress(Keys.Left, null, out playerIndex))
            {
                return -1;
            }
            if (input.IsNewButtonPress(Buttons.LeftThumbstickLeft, null, out playerIndex))
            {
                return -1;
            }

            if (input.IsNewButtonPress(Buttons.DPadRight, null, out playerIndex) || input.IsNewKeyPress(Keys.Right, null, out playerIndex))
            {
                return 1;
            }
            if (input.IsNewButtonPress(Buttons.LeftThumbstickRight, null, out playerIndex))
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Works the same way for rows: up gives -1 and is checked first, so it wins over down in
        /// the same frame.
        /// </summary>
        private int getUpDown(InputState input)
        {
            if (input.IsNewButtonPress(Buttons.DPadUp, null, out PlayerIndex playerIndex) || input.IsNewKeyPress(Keys.Up, null, out playerIndex))
            {
                return -1;
            }
            if (input.IsNewButtonPress(Buttons.LeftThumbstickUp, null, out playerIndex))
            {
                return -1;
            }

            if (input.IsNewButtonPress(Buttons.DPadDown, null, out playerIndex) || input.IsNewKeyPress(Keys.Down, null, out playerIndex))
            {
                return 1;
            }
            if (input.IsNewButtonPress(Buttons.LeftThumbstickDown, null, out playerIndex))
            {
                return 1;
            }

            return 0;
        }

        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, Color.Black, 0, 0);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            // Sprites are sorted by their depth values, so the numbers passed below decide the
            // stacking: 0 for the background, .9 to .91 for the cursor, and up to 1 for the HUD.
            spriteBatch.Begin(SpriteSortMode.FrontToBack, BlendState.NonPremultiplied);

            GameTasks.Draw(spriteBatch, Resources.Textures.editorBackground, Resources.Textures.TextureRectangle(Resources.Textures.editorBackground, Utility.SafeArea.safeArea.Left, 0), Color.White, 0f);

            GameTasks.DrawBoard(spriteBatch, false, false);

            Texture2D texture;
            // The preview texture follows the block colour; ballCaseColor stands for a ball
            // case, drawn with its own texture in White.
            Color color = GameObjects.BlockColor(GameObjects.BlockColorReorder[cursorColor]);
            if (color == GameObjects.ballCaseColor)
            {
                texture = Resources.Textures.ballCase;
                color = Color.White;
            }
            else if (color == Color.Silver || color == Color.White || color == Color.Gold)
            {
                texture = Resources.Textures.brick;
            }
            else if (color == GameObjects.switchBlock1Color || color == GameObjects.switchBlock2Color || color == GameObjects.regenBlockOnColor)
            {
                texture = Resources.Textures.switchBlock;
            }
            else if (color == GameObjects.dynamiteColor)
            {
                texture = Resources.Textures.dynamiteBlockOutline;
            }
            else
            {
                texture = Resources.Textures.box;
            }

            Color frameColor = new Color(200, 190, 150);
            // delta is sin(flashCount)*63 clamped at 0, so the frame is steady for half of each
            // cycle and peaks at 63. Integer division by 3 then adds 0..21 to each channel; for
            // example, R runs from 200 to 221. One cycle takes about 31 Draw calls.
            flashCount += 0.2f;
            byte delta = (byte)Utility.Limit.Float((float)Math.Sin(flashCount) * 63, 0, 255);
            frameColor.A = 255; //this one stays the same
            frameColor.R = (byte)Utility.Limit.Int(frameColor.R + (delta / 3), 0, 255);
            frameColor.G = (byte)Utility.Limit.Int(frameColor.G + (delta / 3), 0, 255);
            frameColor.B = (byte)Utility.Limit.Int(frameColor.B + (delta / 3), 0, 255);
            // The frame is 64x29, starting 2 px up and left of the 60x25 cell, so at depth .9 it
            // shows as a border around the preview.
            GameTasks.Draw(spriteBatch, Resources.Textures.box, Resources.Textures.DrawingRectangle(
                    GameTasks.GetBoardDrawX(cursorX) - 2, GameTasks.GetBoardDrawY(cursorY) - 2, 64, 29), frameColor, .9f);
            // The dynamite fill sits at .909, between the frame and the outline at .91.
            if (color == GameObjects.dynamiteColor)
            {
                GameTasks.Draw(spriteBatch, Resources.Textures.dynamiteBlockFill, Resources.Textures.DrawingRectangle(
                    GameTasks.GetBoardDrawX(cursorX), GameTasks.GetBoardDrawY(cursorY), 60, 25), color, .909f);
            }
            GameTasks.Draw(spriteBatch, texture,
                Resources.Textures.DrawingRectangle(
                    GameTasks.GetBoardDrawX(cursorX), GameTasks.GetBoardDrawY(cursorY), 60, 25), color, .91f);
            // The controller guide is centred horizontally and rests on the bottom edge of the
            // safe area.
            GameTasks.Draw(spriteBatch, Resources.Textures.editorController,
                Resources.Textures.TextureRectangle(Resources.Textures.editorController,
                    Utility.SafeArea.centerX - (Resources.Textures.editorController.Width / 2),
                    Utility.SafeArea.safeArea.Bottom - Resources.Textures.editorController.Height), Color.White, 1f);

            // A ball-case icon at the top-left of the safe area, with the remaining count written
            // 64 px to its right.
            GameTasks.Draw(spriteBatch, Resources.Textures.ballCase,
                Resources.Textures.TextureRectangle(Resources.Textures.ballCase,
                    Utility.SafeArea.safeArea.Left,
                    Utility.SafeArea.safeArea.Top), Color.White, 1f);
            spriteBatch.DrawString(Resources.Textures.gameFont, "x" + casesLeft,
                new Vector2(Utility.SafeArea.safeArea.Left + 64, Utility.SafeArea.safeArea.Top), Color.White, 0f,
                Vector2.Zero, 1f, SpriteEffects.None, 0.11f);

            Color testedColor;
            string testedText;
            // The tested flag is cleared by every edit, so any change shows red until the level is
            // tested again.
            if (GameObjects.board.tested)
            {
                testedColor = Color.Lime;
                testedText = "Tested";
            }
            else
            {
                testedColor = Color.Red;
                testedText = "Untested";
            }
            
            Color savedColor;
            string savedText;
            if (GameObjects.unsavedLevel)
            {
                savedColor = Color.Red;
                savedText = "Unsaved";
            }
            else
            {
                savedColor = Color.Lime;
                savedText = "Saved";
            }
            // The text outline is black at half opacity.
            Color outlineColor = Color.Black;
            outlineColor.A = 128;

            GameTasks.DrawStringWithOutline(spriteBatch, testedText, new Vector2(Utility.SafeArea.safeArea.Right - Resources.Textures.gameFont.MeasureString(testedText).X, Utility.SafeArea.safeArea.Top), testedColor, outlineColor, 1, .1f, 2);
            // The saved text starts at the right edge minus the width of both words joined by a
            // space, while the tested text ends at the right edge. The saved word therefore sits
            // to the left of the tested word, about a space apart.
            GameTasks.DrawStringWithOutline(spriteBatch, savedText, new Vector2(Utility.SafeArea.safeArea.Right - Resources.Textures.gameFont.MeasureString(testedText + " " + savedText).X, Utility.SafeArea.safeArea.Top), savedColor, outlineColor, 1, .1f, 2);

            spriteBatch.End();

            // If the game is transitioning on or off, fade it out to black.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }
    }
}
