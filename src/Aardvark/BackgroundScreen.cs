/*
 * Draws the title texture as an opaque full-screen backdrop and adds a TitleScreen whenever the
 * manager holds no screen but this one and lacks a title screen. The ContentManager is created on
 * the first LoadContent call and released in UnloadContent.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
namespace Aardvark
{
    class BackgroundScreen : GameScreen
    {
        #region Fields

        ContentManager content;
        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public BackgroundScreen()
        {
            // Half-second transitions each way; Draw ignores the transition, so these only set how
            // long base.Update takes to reach Active or finish exiting.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }


        /// <summary>
        /// Loads graphics content for this screen.
        /// </summary>
        public override void LoadContent()
        {
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");
        }
        public override void UnloadContent()
        {
            // Needs LoadContent to have run first, because content is only created there.
            content.Unload();
        }




        #endregion

        #region Update and Draw


        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            // Always passing false for coveredByOtherScreen keeps the base transition heading on,
            // so this backdrop never goes Hidden when other screens stack above it.
            base.Update(gameTime, otherScreenHasFocus, false);

            // If only the background screen is left, bring the title screen back.
            if ((ScreenManager.Count == 1) &&
                (ScreenManager.ContainsScreen("Aardvark.BackgroundScreen")) &&
                !ScreenManager.ContainsScreen("Aardvark.TitleScreen"))
            {
                ScreenManager.AddScreen(new TitleScreen());
            }            
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // Opaque blending ignores texture alpha, so the texture fully replaces the earlier
            // contents of the back buffer.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Opaque);

            GameTasks.Draw(spriteBatch, Resources.Textures.title,
                    Utility.SafeArea.fullScreen,
                    Color.White, 0.0f);

            spriteBatch.End();
        }
        #endregion
    }
}
