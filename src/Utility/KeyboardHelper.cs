using Microsoft.Xna.Framework.Input;

namespace Utility
{
    /// <summary>
    /// Static class to handle keyboard stuff.
    /// </summary>
    public static class KeyboardHelper
    {
        /// <summary>
        /// Returns true if either left or right control key is currently pressed.
        /// </summary>
        public static bool ControlKeyDown
        {
            get
            {
                // Takes a fresh snapshot on every read, so two reads within one frame can return
                // different results.
                KeyboardState state =  Keyboard.GetState();

                return state.IsKeyDown( Keys.LeftControl ) || state.IsKeyDown( Keys.RightControl );
            }
        }

    }
}
