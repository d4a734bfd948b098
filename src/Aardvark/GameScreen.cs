using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
namespace Aardvark
{
    /// <summary>
    /// A screen normally fills the entire display; however, the isPopup enum value
    /// can indicate that a screen should overlay the existing content with its own
    /// semi-transparent output. For instance, a message box dialog would overlay a
    /// character select screen such that the character select is still visible
    /// behind the dialog.
    /// </summary>
    public abstract class GameScreen
    {
        #region Properties

        /// <summary>
        /// Normally when one screen is brought up over the top of another,
        /// the first screen will transition off to make room for the new
        /// one. This enum indicates whether the screen is only a popup, in
        /// which case it should leave the other screen active.
        /// </summary>
        public bool IsPopup
        {
            get { return isPopup; }
            protected set { isPopup = value; }
        }
        bool isPopup = false;

        /// <summary>
        /// Indicates how long the screen takes to
        /// transition on when it is activated.
        /// </summary>
        public TimeSpan TransitionOnTime
        {
            get { return transitionOnTime; }
            protected set { transitionOnTime = value; }
        }

        TimeSpan transitionOnTime = TimeSpan.Zero;

        /// <summary>
        /// Indicates how long the screen takes to
        /// transition off when it is deactivated.
        /// </summary>
        public TimeSpan TransitionOffTime
        {
            get { return transitionOffTime; }
            protected set { transitionOffTime = value; }
        }

        TimeSpan transitionOffTime = TimeSpan.Zero;

        /// <summary>
        /// Gets the current position of the screen transition, ranging
        /// from zero (fully active, no transition) to one (transitioned
        /// fully off to nothing).
        /// </summary>
        public float TransitionPosition
        {
            get { return transitionPosition; }
            protected set { transitionPosition = value; }
        }

        /// <summary>
        /// Starts at 1 so every new screen begins fully off and transitions on.
        /// </summary>
        float transitionPosition = 1;

        /// <summary>
        /// Gets the current alpha of the screen transition, ranging
        /// from 255 (fully active, no transition) to 0 (transitioned
        /// fully off to nothing).
        /// </summary>
        public byte TransitionAlpha
        {
            // Truncates toward zero, e.g. position 0.25 gives 255 - 63.75 = 191.
            get { return (byte)(255 - TransitionPosition * 255); }
        }

        /// <summary>
        /// Gets the current screen transition state.
        /// </summary>
        public ScreenState ScreenState
        {
            get { return screenState; }
            protected set { screenState = value; }
        }

        ScreenState screenState = ScreenState.TransitionOn;

        /// <summary>
        /// There are two possible reasons why a screen might be transitioning
        /// off. It could be temporarily going away to make room for another
        /// screen that is on top of it, or it could be going away for good.
        /// This enum indicates whether the screen was deactivated to make
        /// room for another screen, in which case it will transition back
        /// on when the other screen goes away, or when the screen was removed.
        /// </summary>
        public bool IsExiting
        {
            get { return isExiting; }
            protected internal set { isExiting = value; }
        }
        bool isExiting = false;

        /// <summary>
        /// Checks whether this screen is active and can respond to user input.
        /// </summary>
        public virtual bool IsActive
        {
            get
            {
                // A screen stays active while transitioning on, but stops once it is transitioning
                // off or hidden.
                return (!otherScreenHasFocus &&
                    (screenState == ScreenState.TransitionOn ||
                    screenState == ScreenState.Active));
            }
        }
        bool otherScreenHasFocus = false;

        /// <summary>
        /// Gets the manager that this screen belongs to.
        /// </summary>
        public ScreenManager ScreenManager
        {
            get { return screenManager; }
            internal set { screenManager = value; }
        }

        ScreenManager screenManager;

        /// <summary>
        /// Gets the index of the player who is currently controlling this screen,
        /// or null if it is accepting input from any player. This is used to lock
        /// the game to a specific player profile.
        /// </summary>
        public PlayerIndex? ControllingPlayer
        {
            // Follows the first player in the list; null only while no players have been added.
            get
            {
                //HandleInput takes input from all but inactive
                //users, so it's safe to just grab the first one.
                if (GameObjects.players.Count > 0)
                    return GameObjects.players[0].PlayerIndex;
                else
                    return null;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Load graphics content for the screen.
        /// </summary>
        public virtual void LoadContent()
        {

        }

        /// <summary>
        /// Unload content for the screen.
        /// </summary>
        public virtual void UnloadContent()
        {

        }


        /// <summary>
        /// Allows the screen to run logic, such as updating the transition position.
        /// Unlike HandleInput, this method is called regardless of whether the screen
        /// is active, hidden, or in the middle of a transition.
        /// </summary>
        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            // Stored every update so IsActive reflects the latest focus, even for screens that do
            // not handle input.
            this.otherScreenHasFocus = otherScreenHasFocus;

            if (isExiting)
            {
                // If the screen is going away to die, it should transition off.
                screenState = ScreenState.TransitionOff;

                // Exiting outranks being covered. The screen removes itself only after its off
                // transition reaches 1.
                if (!UpdateTransition(gameTime, transitionOffTime, 1))
                {
                    // When the transition finishes, remove the screen.
                    this.ScreenManager.RemoveScreen(this);
                }
            }

            else if (coveredByOtherScreen)
            {
                // If the screen is covered by another, it should transition off.
                if (UpdateTransition(gameTime, transitionOffTime, 1))
                {
                    // Still busy transitioning.
                    screenState = ScreenState.TransitionOff;
                }
                else
                {
                    // Transition finished!
                    screenState = ScreenState.Hidden;
                }
            }
            else
            {
                // Otherwise the screen should transition on and become active.
                if (UpdateTransition(gameTime, transitionOnTime, -1))
                {
                    // Still busy transitioning.
                    screenState = ScreenState.TransitionOn;
                }
                else
                {
                    // Transition finished!
                    screenState = ScreenState.Active;
                }
            }
            // This runs for every screen on every update, so the storage prompt is requested each
            // time while the flag is set and no device has been chosen.
            if (GameObjects.promptForStorageDevice)
            {
                if (GameObjects.deviceManager.Device == null)
                {
                    GameTasks.PromptForStorageDevice();
                }
            }
        }


        /// <summary>
        /// Helper for updating the screen transition position.
        /// </summary>
        bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction)
        {
            // How much should we move by?
            float transitionDelta;

            // A zero duration finishes the transition in one update. Otherwise the step is elapsed
            // time over duration, e.g. 16 ms over 500 ms moves 0.032 per update.
            if (time == TimeSpan.Zero)
                transitionDelta = 1;
            else
                transitionDelta = (float)
                    (gameTime.ElapsedGameTime.TotalMilliseconds /
                    time.TotalMilliseconds);

            // Update the transition position.
            transitionPosition += transitionDelta * direction;

            // Did we reach the end of the transition?
            if (((direction < 0) && (transitionPosition <= 0)) ||
                ((direction > 0) && (transitionPosition >= 1)))
            {
                // Clamps overshoot so the position stays within 0..1, e.g. 1.02 becomes 1.
                transitionPosition = MathHelper.Clamp(transitionPosition, 0, 1);
                return false;
            }

            // Otherwise we are still busy transitioning.
            return true;
        }

        /// <summary>
        /// Allows the screen to handle user input. Unlike Update, this method
        /// is only called when the screen is active, and not when some other
        /// screen has taken the focus.
        /// </summary>
        public virtual void HandleInput(InputState input)
        {
        }


        /// <summary>
        /// This is called when the screen should draw itself.
        /// </summary>

        public virtual void Draw(GameTime gameTime)
        {
        }

        /// <summary>
        /// Tells the screen to go away. Unlike Screenmanager.RemoveScreen, which
        /// instantly kills the screen, this method respects the transition timings
        /// and will give the screen a chance to gradually transition off.
        /// </summary>
        public void ExitScreen()
        {
            // With no off time the screen is removed at once, without entering the exiting state.
            if (TransitionOffTime == TimeSpan.Zero)
            {
                // If the screen has a zero transition time, remove it immediately.
                this.ScreenManager.RemoveScreen(this);
            }
            else
            {
                // Otherwise flag that it should transition off and then exit.
                isExiting = true;
            }
        }
        #endregion
    }
}
