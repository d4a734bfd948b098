/*
 * Shows a popup options menu whose entries cycle the music, sound and voice volumes through five
 * levels. For a player named exactly "Cheat Tester", it also offers a VelnefenMode toggle. Each
 * handler changes the value in GameObjects, plays audio feedback where it applies and rewrites
 * every entry label. OnCancel, which Back also triggers, opens a fresh main menu with its earlier
 * selection restored, saves the options and closes this screen.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Aardvark.Players;


namespace Aardvark
{
    class OptionsMenuScreen : MenuScreen
    {
        MenuEntry musicVolumeMenuEntry;
        MenuEntry soundVolumeMenuEntry;
        MenuEntry voiceVolumeMenuEntry;

        MenuEntry velnefenModeMenuEntry;

        int lastSelected;

        private bool showVelnefenCheat;

        public OptionsMenuScreen(int lastSelected)
            : base("Options")
        {
            // Profiles are assigned before the loop below reads each player's name.
            GameTasks.AssignProfilesToPlayers();
            
            foreach(Player player in GameObjects.players)
            {
                // Exact, case-sensitive comparison; one matching player is enough to show the
                // toggle.
                if(player.name == "Cheat Tester")
                {
                    showVelnefenCheat = true;
                }
            }

            IsPopup = true;
            this.lastSelected = lastSelected;


            // Created with empty text because SetMenuEntryText fills in every label, now and again
            // after each change.
            musicVolumeMenuEntry = new MenuEntry(string.Empty);
            soundVolumeMenuEntry = new MenuEntry(string.Empty);
            voiceVolumeMenuEntry = new MenuEntry(string.Empty);

            // The field stays null unless the flag is set, so every later use is guarded by the
            // same check.
            if (showVelnefenCheat)
                velnefenModeMenuEntry = new MenuEntry(string.Empty);

            SetMenuEntryText();

            MenuEntry backMenuEntry = new MenuEntry("Back");

            musicVolumeMenuEntry.Selected += musicVolumeMenuEntrySelected;
            soundVolumeMenuEntry.Selected += soundVolumeMenuEntrySelected;
            voiceVolumeMenuEntry.Selected += voiceVolumeMenuEntrySelected;
            if (showVelnefenCheat)
                velnefenModeMenuEntry.Selected += velnefenModeMenuEntrySelected;

            backMenuEntry.Selected += OnCancel;

            // The order of these adds is the on-screen order, so Back is the fourth or fifth entry
            // depending on the cheat flag.
            MenuEntries.Add(musicVolumeMenuEntry);
            MenuEntries.Add(soundVolumeMenuEntry);
            MenuEntries.Add(voiceVolumeMenuEntry);
            if (showVelnefenCheat)
                MenuEntries.Add(velnefenModeMenuEntry);
            MenuEntries.Add(backMenuEntry);
        }

        /// <summary>
        /// Indexed directly by a volume value; the GameObjects setters keep it within 0..4,
        /// matching these five labels.
        /// </summary>
        private static String[] volumeLevels = {"Off", "Soft", "Medium", "Louder", "Loudest"};

        void SetMenuEntryText()
        {
            musicVolumeMenuEntry.Text = "Music Volume: " + volumeLevels[GameObjects.musicVolume];
            soundVolumeMenuEntry.Text = "Sound Volume: " + volumeLevels[GameObjects.soundVolume];
            voiceVolumeMenuEntry.Text = "Voice Volume: " + volumeLevels[GameObjects.voiceVolume];
            if (showVelnefenCheat)
                velnefenModeMenuEntry.Text = "Velnefen Mode: " + (GameObjects.VelnefenMode ? "On" : "Off");
        }

        void velnefenModeMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            GameObjects.VelnefenMode = !GameObjects.VelnefenMode;
            SetMenuEntryText();
        }

        void musicVolumeMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Goes through the wrapping setter, so Loudest (4) becomes 5 % 5 = 0, which is Off.
            GameObjects.musicVolume++;

            // Applies the new music level right away instead of waiting for the save.
            Resources.Audio.SetMusicVolume();

            SetMenuEntryText();
        }

        void soundVolumeMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            GameObjects.soundVolume++;

            // Plays a sample sound after the change so the new sound level can be heard.
            Resources.Audio.Play(SoundEffects.ballHitBlock);


            SetMenuEntryText();
        }

        void voiceVolumeMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            GameObjects.voiceVolume++;

            // Plays a voice line after the change so the new voice level can be heard.
            Resources.Audio.Play(SoundEffects.v_Welcome);
            
            SetMenuEntryText();
        }

        protected override void OnCancel(PlayerIndex playerIndex)
        {
            Resources.Audio.Play(SoundEffects.cancel);

            // A new main menu is built rather than revealed, so lastSelected is copied in to put
            // the cursor back where it was.
            MainMenuScreen mainMenu = new MainMenuScreen(MenuType.main, 0, 0);
            mainMenu.selectedEntry = lastSelected;
            ScreenManager.AddScreen(mainMenu);

            // Saves only after the main menu is queued, and the volumes have already been applied
            // live.
            GameTasks.SaveOptions();
	
            ExitScreen();
        }

        public override void Draw(GameTime gameTime)
        {
            DrawCustom(gameTime, false, 700, 400);
        }
    }
}
