using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Aardvark
{
    /// <summary>
    /// A popup message box screen, used to display "are you sure?"
    /// confirmation messages.
    /// </summary>
    class MessageBoxScreen : GameScreen
    {
        #region Fields

        string message;
        Texture2D gradientTexture;

        #endregion

        #region Events

        public event EventHandler<PlayerIndexEventArgs> Accepted;
        public event EventHandler<PlayerIndexEventArgs> Cancelled;

        #endregion

        #region Initialization


        /// <summary>
        /// Shows the button help text with the default "ok" and "cancel" labels.
        /// </summary>
        public MessageBoxScreen(string message) : this(message, true)
        { }


        public MessageBoxScreen(string message, bool includeUsageText) : this(message, includeUsageText, "ok", "cancel")
        { }

        public MessageBoxScreen(string message, bool includeUsageText, string okText, string cancelText)
        {
            // The usage lines become part of message, so they are measured and boxed together with
            // it.
            string usageText = "\r\n" + "A button = " + okText +
                                "\r\n" + "B button = " + cancelText;

            if (includeUsageText)
                this.message = message + usageText;
            else
                this.message = message;

            // As a popup it does not mark the screens beneath as covered, so they keep drawing
            // behind the darkened overlay.
            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);
        }


        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;
            
            gradientTexture = content.Load<Texture2D>("gradient");
        }


        #endregion

        #region Handle Input


        public override void HandleInput(InputState input)
        {
            PlayerIndex playerIndex;

            // We pass in our ControllingPlayer, which may either be null (to
            // accept input from any player) or a specific index. If we pass a null
            // controlling player, the InputState helper returns to us which player
            // actually provided the input. We pass that through to our Accepted and
            // Cancelled events, so they can tell which player triggered them.
            
            if (input.IsMenuSelect(null, out playerIndex))
            {
                // Raise the accepted event, then exit the message box.
                if (Accepted != null)
                {
                    // The sound plays only when a handler is attached. The box exits either way.
                    Resources.Audio.Play(SoundEffects.select);
                    Accepted(this, new PlayerIndexEventArgs(playerIndex));
                }
                // ExitScreen runs after the Accepted handlers, so a handler may add new screens or
                // exit its own screen first.
                ExitScreen();
            }
            else if (input.IsMenuCancel(null, out playerIndex))
            {
                // Raise the cancelled event, then exit the message box.
                if (Cancelled != null)
                {
                    Resources.Audio.Play(SoundEffects.cancel);
                    Cancelled(this, new PlayerIndexEventArgs(playerIndex));
                }
                ExitScreen();
            }
        }


        #endregion

        #region Draw


        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            
            // Darken down any other screens that were drawn beneath the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // Center the message text in the viewport.
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
            Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);
            Vector2 textSize = font.MeasureString(message);
            // The text is centred on the viewport. For example, a 1280x720 viewport with 400x100
            // text gives a position of (440, 310).
            Vector2 textPosition = (viewportSize - textSize) / 2;

            // The background includes a border somewhat larger than the text itself.
            const int hPad = 32;
            const int vPad = 16;

            // The box extends 32 px left and right and 16 px above and below the text, making it
            // 64 px wider and 32 px taller.
            Rectangle backgroundRectangle = new Rectangle((int)textPosition.X - hPad,
                                                            (int)textPosition.Y - vPad,
                                                            (int)textSize.X + hPad * 2,
                                                            (int)textSize.Y + vPad * 2);

            // The background and the text use the same tint, so both fade in and out together with
            // the transition.
            Color messageBackground = new Color(255, 255, 255, (int)TransitionAlpha);


            spriteBatch.Begin();


            spriteBatch.Draw(gradientTexture, backgroundRectangle, messageBackground);
                
            //draw message text
            spriteBatch.DrawString(font, message, textPosition, messageBackground);

            spriteBatch.End();
        }
            



        #endregion
    }
}
