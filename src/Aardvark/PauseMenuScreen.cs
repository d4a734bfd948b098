using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Utility;

namespace Aardvark {
	class PauseMenuScreen : MenuScreen {

		private bool editor;
		private bool alertControllerReconnect;
		
		private MenuEntry purchaseMenuEntry;
		private MenuEntry saveMenuEntry;
		private MenuEntry loadMenuEntry;


		#region Initialization

		public PauseMenuScreen(bool editor, bool alertControllerReconnect)
			: base("Paused") {
			String disabledText = "";
			// The trial suffix is added to the save and load labels, which Update strips once the
			// game is bought.
			if (Guide.IsTrialMode || Guide.SimulateTrialMode) {
				disabledText = " - Disabled in Trial Version";
			}
			this.alertControllerReconnect = alertControllerReconnect;

			this.IsPopup = true;
			this.editor = editor;


			MenuEntry resumeMenuEntry = new MenuEntry("Resume");
			MenuEntry testMenuEntry = new MenuEntry("Test Current Level");
			saveMenuEntry = new MenuEntry("Save Level" + disabledText);
			loadMenuEntry = new MenuEntry("Load Level" + disabledText);
			MenuEntry clearMenuEntry = new MenuEntry("Clear Level");
			String menuQuitEntryText = "Quit Game";
			if (editor) {
				menuQuitEntryText = "Quit Editor";
			}
			MenuEntry quitGameMenuEntry = new MenuEntry(menuQuitEntryText);

			resumeMenuEntry.Selected += OnCancel;
			quitGameMenuEntry.Selected += QuitGameMenuEntrySelected;

			
			MenuEntries.Add(resumeMenuEntry);
			if (editor) {
				testMenuEntry.Selected += testLevelMenuEntrySelected;
				saveMenuEntry.Selected += SaveMenuEntrySelected;
				loadMenuEntry.Selected += LoadMenuEntrySelected;
				clearMenuEntry.Selected += clearMenuEntrySelected;
				MenuEntries.Add(testMenuEntry);
				MenuEntries.Add(saveMenuEntry);
				MenuEntries.Add(loadMenuEntry);
				MenuEntries.Add(clearMenuEntry);
			}
			if (Guide.IsTrialMode || Guide.SimulateTrialMode) {
				purchaseMenuEntry = new MenuEntry("Purchase Full Game!");
				purchaseMenuEntry.Selected += purchaseMenuEntrySelected;
				MenuEntries.Add(purchaseMenuEntry);
			}
			MenuEntries.Add(quitGameMenuEntry);

			// Vibration is stopped so the controller does not keep rumbling while paused.
			VibratorManager.Stop();
		}

		#endregion

		#region Handle Input
		private void purchaseGame(PlayerIndexEventArgs e) {

			if (Guide.IsTrialMode || Guide.SimulateTrialMode) {
				Resources.Audio.Play(SoundEffects.select);
				// SignedInGamers is indexed by player, so the count is checked first; a player
				// index beyond the signed-in list shows the sign-in prompt instead.
				if ((Gamer.SignedInGamers.Count > (int)e.PlayerIndex) && Gamer.SignedInGamers[e.PlayerIndex].IsSignedInToLive) {
					// ShowMarketplace can throw, for example when the guide is already open; the
					// purchase attempt is then silently dropped.
					try {
						Guide.ShowMarketplace(e.PlayerIndex);
					} catch (Exception) { }
				} else {
					MessageBoxScreen message = new MessageBoxScreen("Please use the guide button to sign into a Live account.", true, "A=Retry", "B=Cancel");
					message.Accepted += signInMessageBoxAccepted;
					message.Cancelled += signInMessageBoxCancelled;
					ScreenManager.AddScreen(message);
				}
			} else {
				Resources.Audio.Play(SoundEffects.undo);
			}
		}


		/// <summary>
		/// Event handler for when the Purchase menu entry is selected.
		/// </summary>
		void purchaseMenuEntrySelected(object sender, PlayerIndexEventArgs e) {
			purchaseGame(e);


		}
		/// <summary>
		/// Event handler for when the user selects retry on the "please sign in"
		/// message box. This tries the purchase again.
		/// </summary>
		private void signInMessageBoxAccepted(object sender, PlayerIndexEventArgs e) {
			purchaseGame(e);

		}
		/// <summary>
		/// Event handler for when the user selects cancel on the "are you sure
		/// you want to sign in?" message box.
		/// </summary>
		private void signInMessageBoxCancelled(object sender, PlayerIndexEventArgs e) { }

		private void testLevelMenuEntrySelected(object sender, PlayerIndexEventArgs e) {
			bool levelValid = false;
			for (int x = 0; x <= GameObjects.board.bricks.GetUpperBound(0); x++) {
				for (int y = 0; y <= GameObjects.board.bricks.GetUpperBound(1); y++) {
					// A level is playable only if some cell holds a brick other than gold, switch
					// on/off or regen-on; a board of only those, or empty cells (-1), is refused.
					if (GameObjects.board.bricks[x, y] > -1 && GameObjects.board.bricks[x, y] != GameObjects.BlockValue(Color.Gold) && GameObjects.board.bricks[x, y] != GameObjects.switchBlockOn && GameObjects.board.bricks[x, y] != GameObjects.switchBlockOff && GameObjects.board.bricks[x, y] != GameObjects.BlockValue(GameObjects.regenBlockOnColor)) {
						levelValid = true;
					}
				}
			}
			if (!levelValid) {
				Resources.Audio.Play(SoundEffects.v_InvalidLevel);
				return;
			}
			GameObjects.gameMode = GameMode.playTest;
			Resources.Audio.Play(SoundEffects.select);
			Players.Manager.ClearPlayers();
			Players.Manager.AddPlayer(e.PlayerIndex);
			LoadingScreen.Load(ScreenManager, true, e.PlayerIndex, new GameplayScreen(false));
			// Test play gets 99 lives so the level can be played through without ending on a loss.
			GameObjects.lives = 99;
			// The board is copied into editorBoard before play changes it, so the editor can
			// restore the level after the test.
			GameObjects.editorBoard = new Board();
			GameObjects.editorBoard.populateBricksFromSerialBoard(new SerialBoard(GameObjects.board));
			// Test play marks the level unsaved unless it was already tested and saved, so the
			// editor keeps asking to save afterwards.
			if (GameObjects.unsavedLevel || !GameObjects.board.tested) { GameObjects.unsavedLevel = true; }
		}

		/// <summary>
		/// Event handler for when the Quit Game menu entry is selected.
		/// </summary>
		void QuitGameMenuEntrySelected(object sender, PlayerIndexEventArgs e) {
			Resources.Audio.Play(SoundEffects.select);
			String text = "Are you sure you want to quit the game?";
			if (editor) {
				text = "Are you sure you want to exit the editor?\nUnsaved changes will be lost.";
			}

			MessageBoxScreen confirmQuitMessageBox = new MessageBoxScreen(text);

			confirmQuitMessageBox.Accepted += ConfirmQuitMessageBoxAccepted;

			ScreenManager.AddScreen(confirmQuitMessageBox);
		}

		/// <summary>
		/// Event handler for when the load menu entry is selected.
		/// </summary>
		private void LoadMenuEntrySelected(object sender, PlayerIndexEventArgs e) {

			// Trial players still leave the pause screen here, with only an error sound.
			if (Guide.IsTrialMode || Guide.SimulateTrialMode) {
				Resources.Audio.Play(SoundEffects.error);
			} else {
				Resources.Audio.Play(SoundEffects.select);
				ScreenManager.AddScreen(new FileMenuScreen(FileSelectMode.load));
			} 
			ExitScreen();
		}

		/// <summary>
		/// Event handler for when the save menu entry is selected.
		/// </summary>
		private void SaveMenuEntrySelected(object sender, PlayerIndexEventArgs e) {

			if (Guide.IsTrialMode || Guide.SimulateTrialMode) {
				Resources.Audio.Play(SoundEffects.error);
			} else {
				Resources.Audio.Play(SoundEffects.select);
				ScreenManager.AddScreen(new FileMenuScreen(FileSelectMode.save));
			} 
			ExitScreen();
		}

		/// <summary>
		/// Event handler for when the clear menu entry is selected.
		/// </summary>
		private void clearMenuEntrySelected(object sender, PlayerIndexEventArgs e) {
			Resources.Audio.Play(SoundEffects.select);
			MessageBoxScreen confirmClearMessageBox = new MessageBoxScreen("Are you sure you want to clear this level?\nUnsaved changes will be lost.");

			confirmClearMessageBox.Accepted += ConfirmClearMessageBoxAccepted;

			ScreenManager.AddScreen(confirmClearMessageBox);

		}
		/// <summary>
		/// Event handler for when the user selects ok on the "are you sure
		/// you want to quit" message box. This uses the loading screen to
		/// transition from the game back to the main menu screen.
		/// </summary>
		private void ConfirmQuitMessageBoxAccepted(object sender, PlayerIndexEventArgs e) {
			// Quitting from a test play goes back to the editor rather than the main menu.
			if (GameObjects.gameMode == GameMode.playTest) {
				GameObjects.levelBeat = false;
				GameObjects.returnToEditor = false;
				Resources.Audio.Play(SoundEffects.select);
				// Returning from test play to the editor without a storage device asks for one
				// again, since the editor saves and loads levels.
				if (GameObjects.deviceManager.Device == null) { GameObjects.promptForStorageDevice = true; }
				LoadingScreen.Load(ScreenManager, false, GameObjects.player.PlayerIndex, new EditorScreen());
			} else {
				Resources.Audio.Play(SoundEffects.select);
				Resources.Audio.PlaySong("Aardvark-Title");
				Players.Manager.ClearPlayers();
				LoadingScreen.Load(ScreenManager, false, null, new BackgroundScreen(), new MainMenuScreen(MenuType.main, 0, 0));
			}
		}

		/// <summary>
		/// Event handler for when the user selects ok on the "are you sure
		/// you want to clear" message box. This resets the board.
		/// </summary>
		private void ConfirmClearMessageBoxAccepted(object sender, PlayerIndexEventArgs e) {
			Resources.Audio.Play(SoundEffects.select);
			GameTasks.InitializeBoard();
		}

		#endregion

		#region update and Draw

		/// <summary>
		/// Once the game is bought while paused, the purchase entry is removed and the trial suffix
		/// dropped from save and load; purchaseMenuEntry stays set, so this repeats each frame
		/// harmlessly.
		/// </summary>
		public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen) {

			if (!Guide.IsTrialMode && !Guide.SimulateTrialMode) {
				if (purchaseMenuEntry != null) {
					MenuEntries.Remove(purchaseMenuEntry);
					saveMenuEntry.Text = "Save Level";
					loadMenuEntry.Text = "Load Level";
				}
			}
			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
		}

		public override void Draw(GameTime gameTime) {
			// Darken the screens drawn beneath the popup.
			ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);
			base.Draw(gameTime);
			if (alertControllerReconnect) {
				// While the warning shows no entry is highlighted; selection returns to the first
				// entry only when every player's pad is connected again.
				selectedEntry = -1;
				string text = "Please Reconnect the Controller";
				SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
				Vector2 textPosition = new Vector2(Drawing.CenterStringX(ScreenManager.Font, text), 130);
				spriteBatch.Begin();
				spriteBatch.DrawString(ScreenManager.Font, text, textPosition, Color.Yellow);
				spriteBatch.End();

				bool controllersConnected = true;
				// The check runs in Draw, so reconnection is detected once per drawn frame.
				foreach(Players.Player player in GameObjects.players){
					if(!GamePad.GetState(player.PlayerIndex).IsConnected){
						controllersConnected = false;
					}
				}
				if(controllersConnected){
					alertControllerReconnect = false;
					selectedEntry = 0;
				}
			}
		}

		#endregion
	}
}
