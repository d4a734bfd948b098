using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
namespace Aardvark
{
    /// <summary>
    /// Base for vertical menus. It tracks the selected entry, wraps selection, and slides entries
    /// and title during transitions.
    /// </summary>
    abstract class MenuScreen : GameScreen	{
        #region Fields

        List<MenuEntry> menuEntries = new List<MenuEntry>();
        public int selectedEntry = 0;
        string menuTitle;
        public int positionX;
        #endregion

        #region Properties


        /// <summary>
        /// Gets the list of menu entries, so derived classes can add
        /// or change the menu contents.
        /// </summary>
        protected IList<MenuEntry> MenuEntries
        {
            get { return menuEntries; }
        }


        #endregion

        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public MenuScreen(string menuTitle)
        {
            this.menuTitle = menuTitle;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }


        #endregion

        #region Handle Input


        /// <summary>
        /// Responds to user input, changing the selected entry and accepting
        /// or cancelling the menu.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (input.IsMenuUp(null))
            {
                // Selection wraps, so up from the first entry goes to the last.
                selectedEntry--;
                Resources.Audio.Play(SoundEffects.menu);
                if (selectedEntry < 0)
                    selectedEntry = menuEntries.Count - 1;
            }

            if (input.IsMenuDown(null))
            {
                selectedEntry++;
                Resources.Audio.Play(SoundEffects.menu);
                // Down from the last entry wraps back to the first.
                if (selectedEntry >= menuEntries.Count)
                    selectedEntry = 0;
            }
            PlayerIndex pIndex;
            // Select wins over cancel when both are pressed in the same frame.
            if (input.IsMenuSelect(null, out pIndex))
            {
                OnSelectEntry(selectedEntry, pIndex);
            }
            else if (input.IsMenuCancel(null, out pIndex))
            {
                Resources.Audio.Play(SoundEffects.cancel);
                OnCancel(pIndex);
            }
        }


        /// <summary>
        /// Handler for when the user has chosen a menu entry.
        /// </summary>
        protected virtual void OnSelectEntry(int entryIndex, PlayerIndex playerIndex)
        {
            menuEntries[selectedEntry].OnSelectEntry(playerIndex);
        }


        /// <summary>
        /// Handler for when the user has cancelled the menu.
        /// </summary>
        protected virtual void OnCancel(PlayerIndex playerIndex)
        {
            ExitScreen();
        }


        /// <summary>
        /// Helper overload makes it easy to use OnCancel as a MenuEntry event handler.
        /// </summary>
        protected void OnCancel(object sender, PlayerIndexEventArgs e)
        {
            OnCancel(e.PlayerIndex);
        }


        #endregion

        #region Update and Draw


        /// <summary>
        /// Updates the menu.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Update each nested MenuEntry object.
            for (int i = 0; i < menuEntries.Count; i++)
            {
                // Only the active menu highlights an entry, so covered or exiting menus show none.
                bool isSelected = IsActive && (i == selectedEntry);

                menuEntries[i].Update(this, isSelected, gameTime);
            }


        }


        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            DrawCustom(gameTime, true, 0, 150);
        }
        public void DrawCustom(GameTime gameTime, bool center, int nonCenterX, int y)
        {
            // Make the menu slide into place during transitions, using a
            // power curve to make things look more interesting (this makes
            // the movement slow down as it nears the end).
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            Vector2 position = new Vector2(0f, y);

            // Squaring slows movement near the end, e.g. position 0.5 gives offset 0.25.
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            // Draw each menu entry in turn.
            spriteBatch.Begin();

            for (int i = 0; i < menuEntries.Count; i++)
            {
                if (center == true)
                {
                    Vector2 textSize = font.MeasureString(menuEntries[i].Text) / 2;

                    position.X = Utility.SafeArea.centerX - textSize.X;
                }
                else
                    position.X = nonCenterX;

                // Entries slide in from the left by up to 256 pixels and out to the right by up to
                // 512.
                if (ScreenState == ScreenState.TransitionOn)
                    position.X -= transitionOffset * 256;
                else
                    position.X += transitionOffset * 512;

                // After the loop this holds the last entry's X.
                positionX = (int)position.X;
                MenuEntry menuEntry = menuEntries[i];
                // Y grows before drawing, so the first entry sits one entry height below y.
                position.Y += menuEntry.GetHeight(this);

                bool isSelected = IsActive && (i == selectedEntry);

                menuEntry.Draw(this, position, isSelected, gameTime);
            }
            // Half the measured size is used as the origin so the title centres on its position.
            Vector2 titleOrigin = font.MeasureString(menuTitle) / 2;
            Vector2 titlePosition = new Vector2(Utility.SafeArea.centerX, 100);

            Color titleColor = new Color(192, 192, 192, (int)TransitionAlpha);
            float titleScale = 1.25f;

            // The title starts at y 100 and rises by up to 100 pixels as the screen transitions.
            titlePosition.Y -= transitionOffset * 100;
            
            spriteBatch.DrawString(font, menuTitle, titlePosition, titleColor, 0,
                                   titleOrigin, titleScale, SpriteEffects.None, 0);
            spriteBatch.End();



        }
        #endregion
    }
}
