/*
 * Builds one level of a nested game-start menu and moves the player through it: the main list, an
 * arcade or custom choice between single player and co-op, then a difficulty list that starts
 * play. Each choice adds a new MainMenuScreen for the next level and exits the current one,
 * passing along the selected indices of this level and the one above it so that OnCancel can
 * rebuild the parent with its cursor restored. Starting a game sets shared state in GameObjects
 * and Players.Manager, may ask whether to continue a saved game, and then hands a GameplayScreen
 * to LoadingScreen.Load. Message boxes cover sign-in, trial purchase, joining a second co-op
 * controller, credits and exit.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Resources;

namespace Aardvark
{
    class MainMenuScreen : MenuScreen
    {
        /// <summary>
        /// Index that was selected on the menu which opened this one; OnCancel restores it as the
        /// parent's cursor. Example: main cursor 0 opens arcade with lastSelected 0; arcade cursor
        /// 1 opens arcadeCoOp with lastSelected 1 and lastLastSelected 0; Back then builds arcade
        /// with lastSelected 0 and cursor 1.
        /// </summary>
        int lastSelected;
        /// <summary>
        /// Index selected two menus up; it becomes the rebuilt parent's own lastSelected, so a
        /// second Back can restore the grandparent's cursor too.
        /// </summary>
        int lastLastSelected;
        /// <summary>
        /// Set by the constructor when any player is a guest; Update consumes it to show the
        /// sign-in notice.
        /// </summary>
        bool showLogin = false;
        /// <summary>
        /// Which menu level this instance is. The constructor overwrites this default, and the
        /// handlers read it to pick the next level and the game mode.
        /// </summary>
        private MenuType menuType = MenuType.arcade;
        /// <summary>
        /// Created only on the main level while in real or simulated trial mode, and kept so Update
        /// can take it off the list once trial mode no longer holds.
        /// </summary>
        MenuEntry purchaseMenuEntry = null;

        public MainMenuScreen(MenuType menuType, int lastSelected, int lastLastSelected)
            : base("")
        {
            this.lastSelected = lastSelected;
            this.lastLastSelected = lastLastSelected;
            this.IsPopup = true;

            this.menuType = menuType;
            switch (menuType)
            {
                case MenuType.main:
                    MenuEntry arcadeGameMenuEntry = new MenuEntry("Arcade Levels");                   
                    MenuEntry customGameMenuEntry = new MenuEntry("Custom Levels");
                    MenuEntry editorMenuEntry = new MenuEntry("Level Editor");
                    MenuEntry optionsMenuEntry = new MenuEntry("Options");
                    MenuEntry creditsMenuEntry = new MenuEntry("Credits");
                    MenuEntry exitMenuEntry = new MenuEntry("Exit");

                    arcadeGameMenuEntry.Selected += PlayArcadeMenuEntrySelected;
                    customGameMenuEntry.Selected += PlayCustomMenuEntrySelected;
                    editorMenuEntry.Selected += EditorMenuEntrySelected;
                    optionsMenuEntry.Selected += OptionsMenuEntrySelected;
                    creditsMenuEntry.Selected += this.CreditMenuEntrySelected;
                    exitMenuEntry.Selected += this.QuitMenuEntrySelected;

                    this.MenuEntries.Add(arcadeGameMenuEntry);
                    SerialBoard customBoard = null;

                    // Probes board slots 0 to 9 and adds Custom Levels only if some slot loads a
                    // board with at least one brick. A load that throws is ignored and leaves
                    // customBoard at its previous value, which had already failed the test, so the
                    // loop just moves on to the next slot.
                    for (int index = 0; index < 10; index++)
                    {
                        try
                        {
                            customBoard = GameTasks.LoadBoard(index, false);
                        }
                        catch (Exception) { }
                        if (customBoard != null && customBoard.bricks.Count > 0) 
                        {
                            this.MenuEntries.Add(customGameMenuEntry);
                            break;
                        }
                    }
                    this.MenuEntries.Add(editorMenuEntry);
                    this.MenuEntries.Add(optionsMenuEntry);
                    this.MenuEntries.Add(creditsMenuEntry);
                    // The purchase entry sits between Credits and Exit, so, like Custom Levels,
                    // its presence shifts the index of every entry after it.
                    if (Guide.IsTrialMode || Guide.SimulateTrialMode)
                    {
                        purchaseMenuEntry = new MenuEntry("Purchase Full Game!");
                        purchaseMenuEntry.Selected += this.purchaseMenuEntrySelected;
                        this.MenuEntries.Add(purchaseMenuEntry);
                    }
                    this.MenuEntries.Add(exitMenuEntry);

                    // The guest scan runs after profiles are assigned, and a single guest is
                    // enough to schedule the sign-in notice.
                    GameTasks.AssignProfilesToPlayers();
                    foreach (Players.Player player in GameObjects.players)
                    {
                        if (player.guest)
                        {
                            showLogin = true;
                            break;
                        }
                    }
                    break;

                // Both mode levels share the same two entries; only the label word differs, and
                // the handlers branch on menuType to tell arcade from custom.
                case MenuType.arcade:                
                case MenuType.custom:

                    string arcadeOrCustom = "Arcade";
                    if (menuType == MenuType.custom) { arcadeOrCustom = "Custom"; }

                    MenuEntry singlePlayerGameMenuEntry = new MenuEntry("Single Player " + arcadeOrCustom + " Game");
                    MenuEntry coOpGameMenuEntry = new MenuEntry("2 Player Co-Op " + arcadeOrCustom + " Game");
                    singlePlayerGameMenuEntry.Selected += this.PlayGameSingleMenuEntrySelected;
                    coOpGameMenuEntry.Selected += this.PlayGameCoOpMenuEntrySelected;

                    MenuEntries.Add(singlePlayerGameMenuEntry);
                    MenuEntries.Add(coOpGameMenuEntry);
                    break;

                // All four single and co-op levels show the same difficulty list; the handlers
                // decide from menuType whether to start a single or co-op game and in which mode.
                case MenuType.arcadeSingle:
                case MenuType.arcadeCoOp:
                case MenuType.customSingle:
                case MenuType.customCoOp:
                    MenuEntry menuEntryEasy = new MenuEntry("Easy");                   
                    MenuEntry menuEntryNormal = new MenuEntry("Normal");
                    MenuEntry menuEntryHard = new MenuEntry("Hard");
                    menuEntryEasy.Selected += this.PlayEasyGameMenuEntrySelected;
                    menuEntryNormal.Selected += this.PlayNormalGameMenuEntrySelected;
                    menuEntryHard.Selected += this.PlayHardGameMenuEntrySelected;

                    MenuEntries.Add(menuEntryEasy);
                    MenuEntries.Add(menuEntryNormal);
                    MenuEntries.Add(menuEntryHard);
                    // Preselects Normal, the second entry.
                    this.selectedEntry = 1;        
                    break;
            }

            VibratorManager.Stop();

        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            // Drops the purchase entry once neither real nor simulated trial mode holds, such as
            // when the trial ends while this menu is open.
            if ( ! Guide.IsTrialMode && ! Guide.SimulateTrialMode && purchaseMenuEntry != null ) {
                MenuEntries.Remove(purchaseMenuEntry);
            }
            
            // Clearing the flag right after adding the box makes the notice appear once for this
            // screen instance.
            if ( showLogin ) {
                MessageBoxScreen messageBox = new MessageBoxScreen("Please use the guide button to sign in.\n Otherwise you will not"
                                                                 + " be able to save your game or high scores.\n", false, "", "");
                ScreenManager.AddScreen(messageBox);
                showLogin = false;
            }
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        #region Handle input

        void purchaseMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            this.purchaseGame(e);
        }

        /// <summary>
        /// The retry button of the sign-in prompt leads back into purchaseGame, so a player who is
        /// still not on Live gets the prompt again until the marketplace opens or they cancel.
        /// </summary>
        void signInMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {         
            this.purchaseGame(e);
        }

        void signInMessageBoxCancelled(object sender, PlayerIndexEventArgs e)
        {
            // don't do anything.
        }

        /// <summary>
        /// Outside trial mode it plays the undo sound and stops. In trial mode, a player signed in
        /// to Live at the pressing controller's index gets the marketplace, with any exception from
        /// it swallowed; every other case falls through to a retry prompt whose A button calls this
        /// method again.
        /// </summary>
        void purchaseGame(PlayerIndexEventArgs e)
        {
            if (Guide.IsTrialMode || Guide.SimulateTrialMode)
            {
                Audio.Play(SoundEffects.select);
                // Compares the pressing controller's index with the number of signed-in gamers
                // before looking one up; with too few gamers the retry prompt is shown instead.
                if (Gamer.SignedInGamers.Count > (int)e.PlayerIndex)
                {
                    SignedInGamer gamer = Gamer.SignedInGamers[e.PlayerIndex];
                    if (gamer.IsSignedInToLive)
                    {
                        try
                        {
                            Guide.ShowMarketplace(e.PlayerIndex);
                        }
                        catch (Exception) { }
                        return;
                    }
                }
            }
            else
            {
                Audio.Play(SoundEffects.undo);
                return;
            }
            MessageBoxScreen messageBox = new MessageBoxScreen("Please use the guide button to sign into a Live account.", true, "A=Retry", "B=Cancel");
            messageBox.Accepted += signInMessageBoxAccepted;
            messageBox.Cancelled += signInMessageBoxCancelled;
            this.ScreenManager.AddScreen(messageBox);
        }


        /// <summary>
        /// Opening a submenu passes this screen's cursor and its own lastSelected down, then exits
        /// this screen so only the new level remains.
        /// </summary>
        void PlayArcadeMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            Audio.Play(SoundEffects.select);
            ScreenManager.AddScreen(new MainMenuScreen(MenuType.arcade, this.selectedEntry, this.lastSelected));
            this.ExitScreen();
        }

        void PlayCustomMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            Audio.Play(SoundEffects.select);
            ScreenManager.AddScreen(new MainMenuScreen(MenuType.custom, this.selectedEntry, this.lastSelected));
            this.ExitScreen();
        }


        /// <summary>
        /// Resets the player list to the pressing controller before moving to the difficulty level,
        /// so that controller becomes player one.
        /// </summary>
        void PlayGameSingleMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            Audio.Play(SoundEffects.select);

            MenuType nextMenuType;
            if ( menuType == MenuType.arcade ) {
                nextMenuType = MenuType.arcadeSingle;
            } else {
                nextMenuType = MenuType.customSingle;
            }
            Players.Manager.ClearPlayers();
            Players.Manager.AddPlayer(e.PlayerIndex);        
            ScreenManager.AddScreen(new MainMenuScreen(nextMenuType, this.selectedEntry, this.lastSelected));
            this.ExitScreen();
        }

        /// <summary>
        /// Player one is the controller that chose co-op. This screen stays open under the join
        /// prompt until a second controller answers.
        /// </summary>
        void PlayGameCoOpMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            Players.Manager.ClearPlayers();
            Players.Manager.AddPlayer(e.PlayerIndex);

            MessageBoxScreen joinMessageBox = new MessageBoxScreen("Please press A on Player 2's controller.", false);
            joinMessageBox.Accepted += this.player2MessageBoxAccepted;
            ScreenManager.AddScreen(joinMessageBox);
        }

        void player2MessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            PlayerIndex playerIndex = e.PlayerIndex;

            // A press from player one's own controller does not count: the prompt is shown again
            // with the same handler, so this repeats until a different controller presses A.
            if (GameObjects.players[0].PlayerIndex != playerIndex)
            {
                Players.Manager.AddPlayer(playerIndex);
                GameTasks.AssignProfilesToPlayers();

                Audio.Play(SoundEffects.select);
                MenuType nextMenuType;
                // menuType here is arcade or custom, the level that offered co-op.
                if ( menuType == MenuType.arcade ) {
                    nextMenuType = MenuType.arcadeCoOp;
                } else {
                    nextMenuType = MenuType.customCoOp;
                }
                this.ScreenManager.AddScreen(new MainMenuScreen(nextMenuType, this.selectedEntry, this.lastSelected));
                this.ExitScreen();
            }
            else
            {
                MessageBoxScreen joinMessageBox = new MessageBoxScreen("Please press A on Player 2's controller.", false);
                joinMessageBox.Accepted += this.player2MessageBoxAccepted;
                ScreenManager.AddScreen(joinMessageBox);
            }
        }

        /// <summary>
        /// The three difficulty handlers differ only in the Difficulty value; the single levels
        /// start a single game and both co-op levels start a co-op game.
        /// </summary>
        void PlayEasyGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            Audio.Play(SoundEffects.select);
            if ( menuType == MenuType.customSingle || menuType == MenuType.arcadeSingle ) {
                initSingleGame(Difficulty.Easy, e.PlayerIndex);
            } else {
                initCoOpGame(Difficulty.Easy, e.PlayerIndex);
            }
        }

        void PlayNormalGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            Audio.Play(SoundEffects.select);
            if ( menuType == MenuType.customSingle || menuType == MenuType.arcadeSingle ) {
                initSingleGame(Difficulty.Normal, e.PlayerIndex);
            } else {
                initCoOpGame(Difficulty.Normal, e.PlayerIndex);
            }

        }

        void PlayHardGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            Audio.Play(SoundEffects.select);
            if ( menuType == MenuType.customSingle || menuType == MenuType.arcadeSingle ) {
                initSingleGame(Difficulty.Hard, e.PlayerIndex);
            } else {
                initCoOpGame(Difficulty.Hard, e.PlayerIndex);
            }

        }

        /// <summary>
        /// Sets the shared difficulty and mode, makes the pressing controller player one,
        /// initializes the game objects, then either offers a saved game or loads a fresh one.
        /// </summary>
        void initSingleGame(Difficulty difficulty, PlayerIndex playerIndex)
        {
            GameObjects.difficulty = difficulty;
            GameMode gameMode = GameMode.arcade;
            // Only customSingle maps to custom mode; arcadeSingle stays arcade.
            if ( menuType == MenuType.customSingle ) {
                gameMode = GameMode.custom;
            }

            Players.Manager.ClearPlayers();
            // An empty list gets a new player for the controller; otherwise the existing first
            // player is pointed at it and profiles are reassigned.
            if(GameObjects.players.Count == 0)
            {
                Players.Manager.AddPlayer(playerIndex);
            }
            else
            {
                GameObjects.players[0].PlayerIndex = playerIndex;
                GameTasks.AssignProfilesToPlayers();
            }

            GameObjects.InitializeAll(gameMode);
            // Custom mode skips the saved-game lookup; in arcade, a true result from LoadGame
            // means a save exists and the player chooses between continuing it and starting over.
            if ( gameMode != GameMode.custom && GameTasks.LoadGame(gameMode, difficulty)) {
                MessageBoxScreen loadMessageBox = new MessageBoxScreen("A saved game exists.\n" +
                    "Press A to continue this game, or B to start a new game.", false);

                loadMessageBox.Accepted += continueMessageBoxAccepted;
                loadMessageBox.Cancelled += continueMessageBoxCancelled;
                this.ScreenManager.AddScreen(loadMessageBox);
            }
            else
            {
                // A true loadingIsSlow makes LoadingScreen draw its screen and wait for a button
                // press before it adds the gameplay screen.
                LoadingScreen.Load(ScreenManager, true, playerIndex, new GameplayScreen(false));
            }
        }

        /// <summary>
        /// GameplayScreen(true) resumes the saved game; the cancel handler below passes false for a
        /// new one.
        /// </summary>
        void continueMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, new GameplayScreen(true));
        }

        void continueMessageBoxCancelled(object sender, PlayerIndexEventArgs e)
        {
            LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, new GameplayScreen(false));
        }

        /// <summary>
        /// Co-op counterpart of initSingleGame. Both players were set up by the join prompt, so
        /// only difficulty and mode are set here before the saved-game check.
        /// </summary>
        void initCoOpGame(Difficulty difficulty, PlayerIndex playerIndex)
        {
            GameObjects.difficulty = difficulty;
            GameMode gameMode = GameMode.coOp;
            if ( menuType == MenuType.customCoOp) {
                gameMode = GameMode.customCoOp;
            }
                        
            GameObjects.InitializeAll(gameMode);
            if ( gameMode != GameMode.custom ) {
                // The found player's name labels the saved co-op game in the prompt.
                Players.Player nonGuestPlayer = GameTasks.FindNonGuestPlayerToLoad();
                if (GameTasks.LoadGame(gameMode, difficulty))
                {
                    MessageBoxScreen loadMessageBox = new MessageBoxScreen("A saved co-op game exists for " + nonGuestPlayer.name + ".\n" +
                        "Press A to continue this game, or B to start a new game.", false);

                    loadMessageBox.Accepted += continueMessageBoxAccepted;
                    loadMessageBox.Cancelled += continueMessageBoxCancelled;
                    this.ScreenManager.AddScreen(loadMessageBox);

                    return; //return now
                }
            }
            // Reached when no saved game is reported, so a fresh co-op game starts.
            LoadingScreen.Load(ScreenManager, true, playerIndex, new GameplayScreen(false));
        }

        /// <summary>
        /// Clears the boards and the player list, sets the shared promptForStorageDevice flag when
        /// no storage device is selected, and hands an EditorScreen to LoadingScreen with
        /// loadingIsSlow false, so the editor appears as soon as the old screens are gone, without
        /// a button press.
        /// </summary>
        void EditorMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            Audio.Play(SoundEffects.select);
            Players.Manager.ClearPlayers();
            Players.Manager.AddPlayer(e.PlayerIndex);

            Levels.ClearBoards();
            if (GameObjects.deviceManager.Device == null) { GameObjects.promptForStorageDevice = true; }
            GameObjects.ClearPlayers();
            Players.Manager.AddPlayer(e.PlayerIndex);
            LoadingScreen.Load(ScreenManager, false, e.PlayerIndex, new EditorScreen());
        }

        /// <summary>
        /// Options replaces this menu and receives this screen's cursor index.
        /// </summary>
        void OptionsMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            Audio.Play(SoundEffects.select);
            this.ScreenManager.AddScreen(new OptionsMenuScreen(this.selectedEntry));
            this.ExitScreen();
        }

        /// <summary>
        /// The credits box is added on top without exiting this menu, so closing it returns here.
        /// </summary>
        void CreditMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            Audio.Play(SoundEffects.select);
            MessageBoxScreen messageBox = new MessageBoxScreen("CREDITS\r\n" +
                "Progamming, art, music: Alex Rowan\r\nVoice: Jamie Thorne" +
                "\r\nSpecial Thanks:\r\n" +
                "Dr. Pat Quill, Lee Quill, Morgan Vance, \r\nDrew Halden, Casey Brandt, Robin Marsh, Taylor Orwin, \r\nJordan Orwin, Avery Lyle, Quinn Rowan, Riley Rowan, " +
                "\r\nSkyler Dunmore, Reese Dunmore, Parker Wren, Hayden Kestrel, \r\nCameron Hollis, Emerson Pike, Logan Ashby, Dana Corlett, " +
                "\r\nJamie Thorne, Blake Fenn, Sidney Marlow, Kendall Tibbs, \r\nFinley Tibbs and anyone I forgot!\r\n", false, "", "");

            this.ScreenManager.AddScreen(messageBox);
        }

        /// <summary>
        /// Only Accepted is handled, so declining the confirmation runs nothing here and the menu
        /// stays.
        /// </summary>
        protected void QuitMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            MessageBoxScreen confirmExitMessageBox = new MessageBoxScreen("Are you sure you want to exit this fine game?");

            confirmExitMessageBox.Accepted += ConfirmExitMessageBoxAccepted;

            this.ScreenManager.AddScreen(confirmExitMessageBox);
        }

        void ConfirmExitMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            this.ScreenManager.Game.Exit();
        }

        #endregion

        #region OnCancel

        /// <summary>
        /// Rebuilds the parent level with lastLastSelected as its own memory and lastSelected as
        /// its cursor, then exits. For MenuType.main no case matches, so only the cancel sound
        /// plays and this screen exits with nothing added.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            Audio.Play(SoundEffects.cancel);
            MainMenuScreen mainMenu;
            switch (menuType)
            {
                case MenuType.arcade:
                case MenuType.custom:
                    mainMenu = new MainMenuScreen(MenuType.main, this.lastLastSelected, 0);
                    mainMenu.selectedEntry = this.lastSelected;
                    this.ScreenManager.AddScreen(mainMenu);
                    break;
                case MenuType.arcadeSingle:
                case MenuType.arcadeCoOp:
                    mainMenu = new MainMenuScreen(MenuType.arcade, this.lastLastSelected, 0);
                    mainMenu.selectedEntry = this.lastSelected;
                    this.ScreenManager.AddScreen(mainMenu);
                    break;
                case MenuType.customSingle:
                case MenuType.customCoOp:
                    mainMenu = new MainMenuScreen(MenuType.custom, this.lastLastSelected, 0);
                    mainMenu.selectedEntry = this.lastSelected;
                    this.ScreenManager.AddScreen(mainMenu);
                    break;
            }

            ExitScreen();      
        }

        #endregion

        #region Draw

        public override void Draw(GameTime gameTime)
        {
            this.DrawCustom(gameTime, false, 700, 400);
        }
        #endregion
    }
}
