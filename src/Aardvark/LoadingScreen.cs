using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Aardvark
{
    /// <summary>
    /// Load asks every screen to exit and adds this one. When it is the only screen left, Update
    /// swaps in screensToLoad. In slow mode it also waits for a button press.
    /// </summary>
    class LoadingScreen : GameScreen
    {
        bool loadingIsSlow;
        bool otherScreensAreGone;

        GameScreen[] screensToLoad;

        private int tileOffsetX;
        private int tileOffsetY;

        #region Initialization

        /// <summary>
        /// Reached only through Load. The screenManager argument is not stored.
        /// </summary>
        LoadingScreen(ScreenManager screenManager, bool loadingIsSlow, GameScreen[] screensToLoad)
        {
            this.loadingIsSlow = loadingIsSlow;
            this.screensToLoad = screensToLoad;

            this.TransitionOnTime = TimeSpan.FromSeconds(0.5);
            VibratorManager.Stop();
        }

        #endregion

        #region Load

        /// <summary>
        /// Activates the loading screen.
        /// </summary>
        public static void Load(ScreenManager screenManager, bool loadingIsSlow,
                                            PlayerIndex? controllingPlayer,
                                            params GameScreen[] screensToLoad)
        {
            // Tell all the current screens to transition off.
            foreach (GameScreen screen in screenManager.GetScreens())
                screen.ExitScreen();

            LoadingScreen loadingScreen = new LoadingScreen(screenManager,
                                                            loadingIsSlow,
                                                            screensToLoad);

            screenManager.AddScreen(loadingScreen);            
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Updates the loading screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // If all the previous screens have finished transitioning
            // off, it is time to actually perform the load.
            if (otherScreensAreGone && !loadingIsSlow)
            {
                // The loading screen is removed before the targets are added, and null targets are
                // skipped.
                ScreenManager.RemoveScreen(this);

                foreach (GameScreen screen in screensToLoad)
                {
                    if (screen != null)
                        ScreenManager.AddScreen(screen);
                }

                // Once the load has finished, we use ResetElapsedTime to tell the game's   
                // timing mechanism that we have just finished a very long frame, and that  
                // it should not try to catch up.
                ScreenManager.Game.ResetElapsedTime();
            }
        }

        public override void HandleInput(InputState input)
        {
            // A, B or Start on any joined player's controller, or Space on player one's keyboard,
            // ends the wait. The load then happens on the next Update. With no players in
            // GameObjects.players the loop never runs, so nothing here ends the wait.
            if ( loadingIsSlow && input != null ) {
                
                PlayerIndex playerIndex;

                foreach ( Players.Player player in GameObjects.players ) {
                    
                    if ( input.IsNewButtonPress(Buttons.A, player.PlayerIndex, out playerIndex)
                    || input.IsNewButtonPress(Buttons.B, player.PlayerIndex, out playerIndex)
                    || input.IsNewButtonPress(Buttons.Start, player.PlayerIndex, out playerIndex)
                    || input.IsNewKeyPress(Keys.Space, PlayerIndex.One, out playerIndex) ) {
                        loadingIsSlow = false;
                        break;
                    }    
                }            
            }     
        }

        public override void Draw(GameTime gameTime)
        {
            // If we are the only active screen, that means all the previous screens
            // must have finished transitioning off. We check for this in the Draw
            // method, rather than in Update, because it isn't enough to just test
            // whether the screens are Hidden. We also need and extra update to happen
            // after they have reached that state. This is because the screens
            // mark themselves as hidden slightly after they finish transitioning
            // off, and when we call SuppressDraw, presumably this takes effect
            // just after we have already finished drawing for the frame, so we
            // would only get one draw after they became fully hidden if we didn't
            // do it this way.
            if (this.ScreenState == ScreenState.Active &&                                // If this is the hidden screen (it remains after all are faded out), then assume
                ScreenManager.GetScreens().Length == 1)                                 // all other screens are gone, meaning we can load the level.
                otherScreensAreGone = true;

            // The gameplay screen takes a while to load, so we display a loading
            // message while that is going on, but the menus load very quickly, and
            // it would look silly if we flashed this up for just a fraction of a
            // second while returning from the game to the menus. This parameter
            // tells us how long the loading is going to take, so we know whether
            // to bother drawing the message.
            if ( loadingIsSlow ) {
                SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

                // The text fades in with the screen's transition.
                Color fontColor = new Color(255, 255, 255, (int)TransitionAlpha);

                spriteBatch.Begin();

                // The background scrolls diagonally at half a pixel per draw. Both offsets reset
                // only on a draw where each drawn half is a multiple of the texture's size.
                // Example: a 64×32 texture resets at 128.
                tileOffsetX++;
                tileOffsetY++;
                if ( tileOffsetX % (Resources.Textures.menuBackground.Width * 2) == 0 && tileOffsetY % (Resources.Textures.menuBackground.Height * 2) == 0 ) {
                    tileOffsetX = 0;
                    tileOffsetY = 0;
                }
               
                GameTasks.TileFill(spriteBatch, Resources.Textures.menuBackground, tileOffsetX / 2, tileOffsetY / 2);

                GameTasks.DrawPressAToContinue(spriteBatch, 550, fontColor);

                
                // The controller image is centred horizontally in the safe area, 100 pixels down.
                GameTasks.Draw(spriteBatch, Resources.Textures.controller,
                    Resources.Textures.TextureRectangle(Resources.Textures.controller, Utility.SafeArea.centerX - Resources.Textures.controller.Width/2, 100),
                    Color.White, 1.0f);

               spriteBatch.End();

            }
        }

        #endregion
    }
}
