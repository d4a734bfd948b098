/*
 * Ends a game by showing the current mode's high score table over an upward-scrolling tiled
 * background, or a centred "Game Over" in the two custom modes. Outside custom modes, each Update
 * first runs a sign-in step. If a pending score qualifies and any player is a guest, arcade and
 * co-op modes raise a Retry/Cancel box. Its handlers either re-check profiles or end the prompt.
 * Once promptFinished is set, the score is added under the signed-in players' names. A button
 * press then offers a continue or returns the pressing controller alone to the title screen.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace Aardvark
{
    class HighScoreScreen : GameScreen
    {
        #region Fields

        ContentManager content;
        /// <summary>
        /// Set by checkForSignIn when the score qualifies, a score is still pending and at least
        /// one player is a guest.
        /// </summary>
        private bool promptToSignIn = false;
        /// <summary>
        /// Once true, checkForSignIn stops re-checking, and Update may record the score.
        /// </summary>
        private bool promptFinished = false;
        /// <summary>
        /// Set after Retry while a guest remains, so the next Update shows the box again even
        /// though promptToSignIn alone would also allow it.
        /// </summary>
        private bool repromptSignIn = false;
        /// <summary>
        /// True while a sign-in box is open, so Update does not stack a new box every frame.
        /// </summary>
        private bool signInPromptUp = false;

        /// <summary>
        /// Decremented each Draw and halved when used, so the background scrolls up one pixel every
        /// two frames.
        /// </summary>
        int tileOffsetY = 0;
        #endregion
        public override bool IsActive
        {
            get
            {
                // Beyond the base focus and transition checks, the screen also needs at least one
                // player.
                return base.IsActive && GameObjects.players.Count > 0;
            }
        }
        #region Initialization
        /// <summary>
        /// Placeholder (0, "", 0) until a score is recorded; Draw paints in gold any row equal to
        /// it in score, name and game id.
        /// </summary>
        HighScore newHighScore = new HighScore(0, "", 0);
        /// <summary>
        /// Constructor.
        /// </summary>
        public HighScoreScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }


        /// <summary>
        /// Load graphics content for the menu.
        /// </summary>
        public override void LoadContent()
        {
            // Clears the sign-in state before Update runs its first check.
            promptToSignIn = false;
            promptFinished = false;
            signInPromptUp = false;
            GameObjects.returnToEditor = false;


            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            Resources.Textures.Load(content);

            // Profiles are assigned before Update's first sign-in check reads each player's guest
            // flag.
            GameTasks.AssignProfilesToPlayers();
            // Stops the time spent loading from counting as one large elapsed step, which would
            // jump the fade-in.
            ScreenManager.Game.ResetElapsedTime();
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Updates the screen, prompting guests to sign in and recording
        /// the high score once the prompt is finished.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Custom modes skip both the sign-in prompt and score recording.
            if (GameObjects.gameMode != GameMode.custom && GameObjects.gameMode != GameMode.customCoOp)
            {
                checkForSignIn();
                // Opens a box when none is open and either a prompt is pending and unfinished or a
                // retry was asked for.
                if (!signInPromptUp && ((promptToSignIn) && !promptFinished || repromptSignIn))
                {
                    repromptSignIn = false;
                    
                    if (GameObjects.gameMode == GameMode.arcade || GameObjects.gameMode == GameMode.coOp)
                    {
                        MessageBoxScreen signInMessageBox;
                        if (GameObjects.gameMode == GameMode.arcade)
                            signInMessageBox = new MessageBoxScreen("Please use the guide button to sign in\r\nif you wish to save your high score..", true, "Retry", "Cancel");
                        else
                        {
                            // In co-op, the cancel label names the last signed-in player in the
                            // list, or stays "Cancel" if all are guests.
                            String cancel = "Cancel";
                            foreach (Players.Player p in GameObjects.players)
                            {
                                if (p.guest == false)
                                    cancel = "Save score as " + p.name;
                            }
                            signInMessageBox = new MessageBoxScreen("Use the guide button to sign in each player\r\nif you wish to save your high score.", true, "Retry", cancel);
                        }
                        // Both handlers clear signInPromptUp, letting Update decide whether
                        // another box is needed.
                        signInMessageBox.Accepted += new EventHandler<PlayerIndexEventArgs>(signInMessageBoxAccepted);
                        signInMessageBox.Cancelled += new EventHandler<PlayerIndexEventArgs>(signInMessageBoxCancelled);
                        ScreenManager.AddScreen(signInMessageBox);
                        signInPromptUp = true;
                    }
                }
                else if (GameObjects.needToAddScoreToHighScoresMaybe && promptFinished)
                {
                    // Cleared before adding, so one game's score is recorded at most once, even
                    // when the mode has no table.
                    GameObjects.needToAddScoreToHighScoresMaybe = false;
                    HighScoreMode highScoreMode = GameTasks.getHighScoreMode();
                    if (GameObjects.highScoreTables.ContainsKey(highScoreMode))
                    {
                        // Joins only non-guest names with " & ": for players guest, A, B, guest A
                        // adds "A" without a separator, then B adds " & B", giving "A & B".
                        bool allGuests = true;
                        String playerNames = "";
                        bool isFirst = true;
                        foreach (Players.Player p in GameObjects.players)
                        {
                            if (p.guest == false)
                                allGuests = false;
                            if (!isFirst && p.guest == false)
                                playerNames += " & ";
                            if (p.guest == false)
                            {
                                isFirst = false;
                                playerNames += p.name;
                            }
                        }
                        // A game played only by guests records nothing.
                        if (allGuests == false)
                        {
                            newHighScore = new HighScore(GameObjects.score, playerNames.Trim(), GameObjects.gameId);
                            GameObjects.highScoreTables[highScoreMode].AddScore(newHighScore, true);
                        }
                    }
                }
            }
            // Runs every frame in all modes, so the game-over flag stays cleared and vibration
            // stays off while this screen is up.
            GameObjects.gameOverMan = false;
            VibratorManager.Stop();
            // The base update runs after the score logic and may remove the screen once its exit
            // transition ends.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        /// <summary>
        /// Responds to user input, changing the selected entry and accepting
        /// or cancelling the menu.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (input == null)
                throw new ArgumentNullException("input");
            PlayerIndex index;

            // Any controller's A, B, Back or Start, or Space for player one; the first matching
            // check sets index to the controller that pressed.
            if (input.IsNewButtonPress(Buttons.A, null, out index) ||
                input.IsNewButtonPress(Buttons.B, null, out index) ||
                input.IsNewButtonPress(Buttons.Back, null, out index) ||
                input.IsNewButtonPress(Buttons.Start, null, out index) ||
                input.IsNewKeyPress(Keys.Space, PlayerIndex.One, out index))
            {
                // A continue is offered from level 5 on while lives stay above -1000; otherwise
                // the screen goes straight to the title.
                if (GameObjects.currentLevel >= 5 && GameObjects.lives > -1000)
                {
                    MessageBoxScreen messageBox = new MessageBoxScreen("Continue?\n", true, "Yes", "No");

                    messageBox.Accepted += continueMessageBoxAccepted;
                    messageBox.Cancelled += continueMessageBoxCancelled;

                    ScreenManager.AddScreen(messageBox);
                }
                else
                {
                    goToTitleScreen(index);
                }
            }
        }

        void continueMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            // Yes reloads the game with the same mode and difficulty before loading a new gameplay
            // screen.
            GameTasks.LoadGame(GameObjects.gameMode, GameObjects.difficulty);
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, new GameplayScreen(true));
        }
        void continueMessageBoxCancelled(object sender, PlayerIndexEventArgs e)
        {

            // No behaves like a plain dismissal.
            goToTitleScreen(e.PlayerIndex);


        }
        /// <summary>
        /// Only the controller that dismissed the screen stays as a player; all others are cleared,
        /// and this screen closes, before the title.
        /// </summary>
        void goToTitleScreen(PlayerIndex playerIndex)
        {
            // Clearing first leaves only the dismissing controller. AddPlayer makes it a Guest and
            // fills in the profile if a non-guest gamer is signed in on that index.
            Players.Manager.ClearPlayers();
            Players.Manager.AddPlayer(playerIndex);
            // ExitScreen starts this screen's half-second fade-out while the backdrop and title
            // screen are added on top.
            ExitScreen();
            ScreenManager.AddScreen(new BackgroundScreen());
            ScreenManager.AddScreen(new TitleScreen());

            Resources.Audio.PlaySong("Aardvark-Title");


        }


        /// <summary>
        /// Draws the high score table.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Clears to black before the tiled background is drawn.
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, Color.Black, 0, 0);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            
            spriteBatch.Begin(SpriteSortMode.FrontToBack, BlendState.NonPremultiplied);
            
            // Draw level background.
        
            tileOffsetY--;
            // The offset returns to 0 when its drawn half is a whole texture height: with height
            // 64, at -128.
            if (tileOffsetY % (Resources.Textures.menuBackground.Height * 2) == 0)
                tileOffsetY = 0;
            
            // Integer division halves the scroll speed; for example, offset -7 draws at -3.
            GameTasks.TileFill(spriteBatch, Resources.Textures.menuBackground, 0, tileOffsetY / 2);

            if (GameObjects.gameMode != GameMode.custom && GameObjects.gameMode != GameMode.customCoOp)
            {
                HighScoreMode highScoreMode = GameTasks.getHighScoreMode();
                if (GameObjects.highScoreTables.ContainsKey(highScoreMode))
                {
                    int counter = 0;
                    HighScores hs = GameObjects.highScoreTables[highScoreMode];
                    Color c = Color.Silver;
                    foreach (HighScore h in hs.list)
                    {
                        // Gold marks the row just recorded; with nothing recorded, only a row
                        // equal to the placeholder would match.
                        if (h.score == newHighScore.score && h.name == newHighScore.name && h.gameId == newHighScore.gameId)
                        {
                            c = Color.Gold;
                        }
                        else
                            c = Color.Silver;
                        // Counter increments before drawing, so row 1 sits at Top + 170 and row 3
                        // at Top + 210, with names at x 400 and scores at x 700.
                        counter++;
                        GameTasks.DrawStringWithShadow(spriteBatch, h.name, new Vector2(400, Utility.SafeArea.safeArea.Top + 150 + (counter * 20)),c, 0.111f);
                        GameTasks.DrawStringWithShadow(spriteBatch, h.score.ToString(), new Vector2(700, Utility.SafeArea.safeArea.Top + 150 + (counter * 20)), c, 0.111f);
                    }
                }
            }
            else
            {
                // Custom modes have no table, so only a centred "Game Over" is shown.
                float x = Utility.Drawing.CenterStringX(Resources.Textures.gameFont, "Game Over");
                GameTasks.DrawStringWithShadow(spriteBatch, "Game Over", new Vector2(x, Utility.SafeArea.safeArea.Top + 200), Color.Gray, 0.111f);
            }

            spriteBatch.End();

            // If the game is transitioning on or off, fade it out to black.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToBlack(255 - TransitionAlpha);
        }
        /// <summary>
        /// Re-runs each frame until promptFinished. It prompts only if the mode has a table, the
        /// score qualifies, a score is pending and some player is a guest. Otherwise it ends the
        /// prompt, so later frames go straight to recording.
        /// </summary>
        private void checkForSignIn()
        {
            if (!promptFinished)
            {
                promptToSignIn = false;
                HighScoreMode highScoreMode = GameTasks.getHighScoreMode();
                if (GameObjects.highScoreTables.ContainsKey(highScoreMode))
                {
                    if (GameObjects.highScoreTables[highScoreMode].CheckForHighScore(GameObjects.score) && GameObjects.needToAddScoreToHighScoresMaybe)
                    {
                        foreach (Players.Player p in GameObjects.players)
                        {
                            if (p.guest)
                            {
                                promptToSignIn = true;
                                break;
                            }
                        }
                    }
                }
                if (!promptToSignIn)
                    promptFinished = true;
            }
        }
        /// <summary>
        /// Retry: players may have signed in from the guide, so profiles are reassigned and
        /// re-checked; an all-signed-in result finishes the prompt, and otherwise the box is shown
        /// again.
        /// </summary>
        private void signInMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            GameTasks.AssignProfilesToPlayers();
            checkForSignIn();
            if (!promptToSignIn)
                promptFinished = true;
            else
                repromptSignIn = true;
            signInPromptUp = false;
        }
        /// <summary>
        /// Cancel ends the prompt; the next Update records the score under signed-in names only, or
        /// nothing if all players are guests.
        /// </summary>
        private void signInMessageBoxCancelled(object sender, PlayerIndexEventArgs e)
        {
            promptFinished = true;
            signInPromptUp = false;
        }

        #endregion
    }
}
