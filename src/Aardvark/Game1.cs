using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Aardvark
{
    /// <summary>
    /// The game: a 1280x720 window whose screens the ScreenManager runs, starting with the logo.
    /// </summary>
    public class Game1 : Game
    {
        GraphicsDeviceManager graphics;

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = Utility.SafeArea.fullScreen.Width;
            graphics.PreferredBackBufferHeight = Utility.SafeArea.fullScreen.Height;
            Content.RootDirectory = "Content";

            GameObjects.screenManager = new ScreenManager(this);
            Components.Add(GameObjects.screenManager);

            GameObjects.deviceManager = new StorageDevices.Manager();
            GameObjects.deviceManager.DeviceSelected += DeviceSelected;
        }

        /// <summary>
        /// Loads the sounds and music, starts the title music and shows the logo. The first
        /// screen update then asks for a storage device.
        /// </summary>
        protected override void Initialize()
        {
            Resources.Audio.Load(Content);
            Resources.Audio.PlaySong("Aardvark-Title");

            GameObjects.promptForStorageDevice = true;
            GameObjects.screenManager.AddScreen(new LogoScreen());

            base.Initialize();
        }

        /// <summary>
        /// The options saved on the chosen device take effect at once.
        /// </summary>
        void DeviceSelected(object sender, EventArgs e)
        {
            GameTasks.LoadOptions();
            Resources.Audio.SetMusicVolume();
        }

        protected override void Update(GameTime gameTime)
        {
            Resources.Audio.Update();
            Players.Manager.Update();

            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);

            base.Draw(gameTime);
        }
    }
}
