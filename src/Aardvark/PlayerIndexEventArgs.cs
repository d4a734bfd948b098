/*
 * Carries the controller that raised a menu or message box event, plus an optional integer id that
 * stays -1 when the one-argument constructor is used.
 */
using System;
using Microsoft.Xna.Framework;

namespace Aardvark
{
    class PlayerIndexEventArgs : EventArgs
    {
        PlayerIndex playerIndex;
        int id = -1;
        public PlayerIndexEventArgs(PlayerIndex playerIndex)
        {
            this.playerIndex = playerIndex;
        }
        public PlayerIndexEventArgs(PlayerIndex playerIndex, int id)
        {
            this.playerIndex = playerIndex;
            this.id = id;
        }
        public PlayerIndex PlayerIndex
        {
            get { return playerIndex; }
        }
        public int ID
        {
            get { return id; }
        }
    }
}
