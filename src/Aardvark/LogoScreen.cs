using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace Aardvark
{
    /// <summary>
    /// Studio logo splash on white. A button press or a timeout adds the background and title
    /// screens.
    /// </summary>
    class LogoScreen : GameScreen
    {
        #region Fields
        /// <summary>
        /// Counts updates rather than time, so every duration below depends on the update rate.
        /// </summary>
        int displayTimer = 0;
        #endregion

        ContentManager content;
        /// <summary>
        /// Input, and so the timeout, is ignored until at least one player exists.
        /// </summary>
        public override bool IsActive
        {
            get
            {
                return base.IsActive && GameObjects.players.Count > 0;
            }
        }
        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public LogoScreen()
        {
            TransitionOnTime = TimeSpan.FromSeconds(1.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }


        /// <summary>
        /// Load graphics content for the menu.
        /// </summary>
        public override void LoadContent()
        {
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");

            Resources.Textures.LoadLogo(content);

            // Keeps the time spent loading the logo out of the first transition step.
            ScreenManager.Game.ResetElapsedTime();
        }


        #endregion

        #region Update and Draw
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
            displayTimer++;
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
            // Advances on its own after 20 * 21 = 420 updates.
            if (input.IsNewButtonPress(Buttons.A, null, out index) ||
                input.IsNewButtonPress(Buttons.B, null, out index) ||
                input.IsNewButtonPress(Buttons.Back, null, out index) ||
                input.IsNewButtonPress(Buttons.Start, null, out index) ||
                input.IsNewKeyPress(Keys.Space, PlayerIndex.One, out index) ||
                displayTimer >= 20 * 21)
            {
                ScreenManager.AddScreen(new BackgroundScreen());
                ScreenManager.AddScreen(new TitleScreen());
            }
        }


        /// <summary>
        /// Draws the logo.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.Clear(ClearOptions.Target, Color.White, 0, 0);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            spriteBatch.Begin(SpriteSortMode.FrontToBack, BlendState.NonPremultiplied);
            Color c = Color.White;
            // Fades in by 2 alpha per update over the first 128 updates, then holds full alpha.
            // After update 292 (20 * 14 + 12) it fades out by 2 per update, e.g. update 300 gives
            // 255 - 16 = 239, update 419 gives 1, and it stays at 0 from update 420 on.
            if (displayTimer < 128)
                c.A = (byte)(displayTimer * 2);
            else if (displayTimer > 20 * 14 + 12)
                c.A = (byte)Math.Max(0, 255 - (displayTimer - (20 * 14 + 12)) * 2);
           

            GameTasks.Draw(spriteBatch, 
                Resources.Textures.quadaVoLogo,
                Resources.Textures.TextureRectangle(
                    Resources.Textures.quadaVoLogo, 
                    Utility.SafeArea.centerX - Resources.Textures.quadaVoLogo.Width / 2, 
                    Utility.SafeArea.centerY - Resources.Textures.quadaVoLogo.Height / 2),
                    c,0.0f);
            
            spriteBatch.End();

            // If the game is transitioning on or off, fade it out to black.
            if (TransitionPosition > 0)
                ScreenManager.FadeBackBufferToWhite(255 - TransitionAlpha);

        }
        #endregion
    }
}
