/*
 * The opening screen. It loads the controller and title textures, plays a welcome voice line, and
 * waits for A, B, Back or Start on any pad, or Space on player one's keyboard. That press clears
 * the player list, registers the pressing player's index and pushes the main menu on top. The
 * press prompt is hidden while the main or options menu is open, and transitions fade through
 * white.
 */
namespace Aardvark
{
    #region using
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using Aardvark.Players;
    #endregion

    class TitleScreen : GameScreen
    {
        ContentManager content;
        public override bool IsActive { get { return base.IsActive && GameObjects.players.Count > 0; } }

        //constructor
        public TitleScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }

        public override void LoadContent()
        {
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            Resources.Textures.LoadController(content);
            Resources.Textures.LoadTitle(content);

            ScreenManager.Game.ResetElapsedTime();

            Resources.Audio.Play(SoundEffects.v_Welcome);
        }

        /// <summary>
        /// Nothing runs here beyond the base screen's update.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            if (IsActive)
            {
                
            }
        }

        public override void HandleInput(InputState input)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            // The pad checks pass null to accept any player, and the keyboard check looks only at
            // PlayerIndex.One. Short-circuiting leaves playerIndex set by the first check that
            // matched.
            if (input.IsNewButtonPress(Buttons.A, null, out PlayerIndex playerIndex) ||
                    input.IsNewButtonPress(Buttons.B, null, out playerIndex) ||
                    input.IsNewButtonPress(Buttons.Back, null, out playerIndex) ||
                    input.IsNewButtonPress(Buttons.Start, null, out playerIndex) ||
                    input.IsNewKeyPress(Keys.Space, PlayerIndex.One, out playerIndex))
            {
                // Clearing first leaves exactly one registered player, the one who pressed.
                Manager.ClearPlayers();
                Manager.AddPlayer(playerIndex);
                ScreenManager.AddScreen(new MainMenuScreen(MenuType.main, 0, 0));
            }
        }

        /// <summary>
        /// Draws the title screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, Color.Black, 0, 0);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            spriteBatch.Begin(SpriteSortMode.FrontToBack, BlendState.NonPremultiplied);

            GameTasks.Draw(spriteBatch, Resources.Textures.title, Utility.SafeArea.fullScreen, Color.White, 0f);
            
            // The prompt is drawn only while neither menu is on the screen stack.
            if (!ScreenManager.ContainsScreen("Aardvark.MainMenuScreen") && 
                !ScreenManager.ContainsScreen("Aardvark.OptionsMenuScreen"))
            {
                GameTasks.DrawPressAToContinue(spriteBatch, 420, Color.White);
            }
            
            spriteBatch.End();

            // If the game is transitioning on or off, fade it out to black.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToWhite(255 - TransitionAlpha);
        }
    }
}
