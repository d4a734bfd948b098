using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Aardvark
{
    /// <summary>
    /// Helper class represents a single entry in a MenuScreen. By default this
    /// just draws the entry text string, but it can be customized to display menu
    /// entries in different ways. This also provides an event that will be raised
    /// when the menu entry is selected.
    /// </summary>
    class MenuEntry
    {
        #region Fields

        /// <summary>
        /// The text rendered for this entry.
        /// </summary>
        string text;
        /// <summary>
        /// Passed to Selected handlers so one handler can tell entries apart. The value is -1 when
        /// no id was given.
        /// </summary>
        int id;

        /// <summary>
        /// Tracks a fading selection effect on the entry.
        /// </summary>
        float selectionFade;
        
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the text of this menu entry.
        /// </summary>
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        #endregion

        #region Events


        /// <summary>
        /// Event raised when the menu entry is selected.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> Selected;

        /// <summary>
        /// Method for raising the Selected event.
        /// </summary>
        protected internal virtual void OnSelectEntry(PlayerIndex playerIndex)
        {
            if (Selected != null)
                Selected(this, new PlayerIndexEventArgs(playerIndex, id));
        }


        #endregion

        #region Initialization


        /// <summary>
        /// Constructs a new menu entry with the specified text.
        /// </summary>
        public MenuEntry(string text, int id)
        {
            this.text = text;
            this.id = id;
        }

        public MenuEntry(string text)
        {
            this.text = text;

            // -1 marks an entry without an id.
            this.id = -1;
        }


        #endregion

        #region Update and Draw


       

        /// <summary>
        /// Updates the menu entry.
        /// </summary>
        public virtual void Update(MenuScreen screen, bool isSelected,
                                                        GameTime gameTime)
        {


                    // The fade moves 4 units per second, so 0 to 1 takes 0.25 s (about 0.067 per
                    // frame at 60 fps). It is clamped to 0 to 1.
                    float fadeSpeed = (float)gameTime.ElapsedGameTime.TotalSeconds * 4;

                    if (isSelected)
                        selectionFade = Math.Min(selectionFade + fadeSpeed, 1);
                    else
                        selectionFade = Math.Max(selectionFade - fadeSpeed, 0);
           
        }

  
        public virtual void Draw(MenuScreen screen, Vector2 position,
                                                bool isSelected, GameTime gameTime)
        {
            Color color = isSelected ? Color.Yellow : Color.White;

            // Modify the alpha to fade text out during transitions.
            color = new Color(color.R, color.G, color.B, screen.TransitionAlpha);

            // Draw text, centered on the middle of each line.
            ScreenManager screenManager = screen.ScreenManager;
            SpriteBatch spriteBatch = screenManager.SpriteBatch;
            SpriteFont font = screenManager.Font;

            Color black = Color.Black;
            // The outline uses half the text's transition alpha, so it fades along with the text.
            black.A = (byte)(screen.TransitionAlpha / 2);


            GameTasks.DrawStringWithOutline(spriteBatch, text, position, color, black, 0.5f, 0.49f, 2);

        }


        /// <summary>
        /// Queries how much space this menu entry requires.
        /// </summary>
        public virtual int GetHeight(MenuScreen screen)
        {
            // The height is one font line whatever the text holds.
            return screen.ScreenManager.Font.LineSpacing;
        }
        

        #endregion
    }
}
